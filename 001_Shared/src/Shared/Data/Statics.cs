/*
 * Process-wide alert time, which is DateTime.MinValue until it is assigned.
 */
using System;

namespace Shared.Data
{
    public class Statics
    {
        public static DateTime LastVersionAlert;
    }
}
