/*
 * Pairs a millisecond count with a free-form JSON object of lookup flags.
 */
using Newtonsoft.Json.Linq;

namespace Shared.WebApi.Objects
{
    public class LookupParameters
    {
        public int Millis { get; set; }

        public JObject LookupFlags { get; set; }
    }
}
