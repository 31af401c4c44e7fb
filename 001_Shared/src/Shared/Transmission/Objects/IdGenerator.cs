using System;
using System.Text;

namespace Shared.Transmission.Objects
{
    /// <summary>
    /// Short ids that a person can read out: letters and digits that cannot be mistaken for
    /// each other.
    /// </summary>
    public static class IdGenerator
    {
        private const string characters = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
        private static readonly Random random = new Random();

        public static string CreateHumanReadable()
        {
            StringBuilder builder = new StringBuilder();

            lock (random)
            {
                for (int i = 0; i < 8; i++)
                {
                    if (i == 4) builder.Append('-');
                    builder.Append(characters[random.Next(characters.Length)]);
                }
            }

            return builder.ToString();
        }
    }
}
