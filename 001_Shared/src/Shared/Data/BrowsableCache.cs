/*
 * Names Cache<BrowsableItems>, so its static members share that type's dictionary.
 */
using Shared.WebApi.Objects;

namespace Shared.Data
{
	public class BrowsableCache : Cache<BrowsableItems>
	{
		public BrowsableCache()
		{
		}
	}
}
