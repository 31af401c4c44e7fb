/*
 * Holds one order-type choice of the type prompt, taken from the given prompt item.
 */
using Shared.Ordering.Headers.Architects;
using Shared.WebApi.Objects;
using Type = Shared.Ordering.Auxiliary.Type;

namespace Shared.ViewModels.Creation
{
    /// <summary>
    /// One choice of the order type prompt.
    /// </summary>
    public class TypeItemViewCellModel
    {
        public TypeItemViewCellModel(HeaderArchitect architect, TypePromptItem item)
        {
            Type = item.Type;
        }

        public Type Type { get; }
        /// <summary>
        /// Read from Type on each access, so it shows that type's current description.
        /// </summary>
        public string Text => Type.Description;
    }
}
