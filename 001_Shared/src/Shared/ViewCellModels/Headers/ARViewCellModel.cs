/*
 * Home-list row for an AR header that also keeps the header under its own type.
 */
using Shared.Ordering.Headers;

namespace Shared.ViewCellModels.Headers
{
    public class ARViewCellModel : HeaderViewCellModel
    {
        public ARViewCellModel(AR ar) : base(ar)
        {
            AR = ar;
        }

        public AR AR { get; private set; }
    }
}
