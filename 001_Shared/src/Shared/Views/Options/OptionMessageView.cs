using Shared.Ordering.Elements;
using Shared.Ordering.Elements.Auxiliary;
using Xamarin.Forms;

namespace Shared.Views.Options
{
    /// <summary>
    /// Shows the message; OK records that it was read.
    /// </summary>
    public class OptionMessageView : OptionBaseView
    {
        public OptionMessageView(Item item, Option option, bool keepViewAliveOnDone, bool isTileVisible) : base(item, option, keepViewAliveOnDone, isTileVisible)
        {
            Build(new Label { Text = option.Description, FontSize = 18 }, "OK");
        }

        protected override string Value => "read";
    }
}
