using Xamarin.Forms;

namespace Shared.Views.Instructions.Interfaces
{
    /// <summary>
    /// The editor of one instruction; Page is what is pushed to show it.
    /// </summary>
    public interface IInstructionView
    {
        Page Page { get; }
    }
}
