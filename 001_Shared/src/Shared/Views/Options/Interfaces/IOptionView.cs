using Xamarin.Forms;

namespace Shared.Views.Options.Interfaces
{
    /// <summary>
    /// The editor of one item option; Page is what is pushed to show it.
    /// </summary>
    public interface IOptionView
    {
        Page Page { get; }
    }
}
