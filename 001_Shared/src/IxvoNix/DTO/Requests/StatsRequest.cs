/*
 * Pairs the user with a Stats object in one request body.
 */
using Shared.Data;
using Shared.Setup.Config;

namespace IxvoNix.DTO.Requests
{
    public class StatsRequest
    {
        public User User { get; set; }
        public Stats Stats { get; set; }
    }
}
