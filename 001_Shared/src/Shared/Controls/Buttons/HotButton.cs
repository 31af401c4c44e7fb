using System.Windows.Input;
using Shared.WebApi.Objects;

namespace Shared.Controls.Buttons
{
    /// <summary>
    /// A quick filter shown as a button above a list: a filter the service marked with a
    /// HotAction.
    /// </summary>
    public class HotButton
    {
        public ItemBrowseFilter Filter { get; set; }
        public string Description => Filter.Description;
        public ICommand TappedCommand { get; set; }
    }
}
