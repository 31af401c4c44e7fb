using Shared.Ordering.Auxiliary;
using Shared.Ordering.Headers;

namespace Shared.Setup.Config
{
    /// <summary>
    /// How the camera filters its reads, from the order's parameters: the shortest value taken,
    /// how many identical reads in a row make a result, and how long a repeat of the last result
    /// is dropped.
    /// </summary>
    public class ScanConfiguration
    {
        public int MinimumLength { get; set; }
        public int ReadRedundancy { get; set; }
        public double DuplicateRejectionMillis { get; set; }

        public static ScanConfiguration Get(Order order)
        {
            ParameterReader reader = order?.ParameterReader ?? new ParameterReader();
            return new ScanConfiguration
            {
                MinimumLength = reader.ScanMinimumLength,
                ReadRedundancy = reader.ScanReadRedundancy,
                DuplicateRejectionMillis = reader.ScanDuplicateRejectionMillis
            };
        }
    }
}
