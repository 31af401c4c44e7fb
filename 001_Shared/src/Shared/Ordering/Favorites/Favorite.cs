using Shared.Transmission.Objects;

namespace Shared.Ordering.Favorites
{
    /// <summary>
    /// An item the rep marked as a favorite, sent to the service like other records.
    /// </summary>
    public class Favorite : SendableEntity
    {
    }
}
