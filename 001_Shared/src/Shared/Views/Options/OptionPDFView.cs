using Shared.Ordering.Elements;
using Shared.Ordering.Elements.Auxiliary;
using Xamarin.Forms;

namespace Shared.Views.Options
{
    /// <summary>
    /// Shows the document at the option's Url; DONE records that it was viewed.
    /// </summary>
    public class OptionPDFView : OptionBaseView
    {
        public OptionPDFView(Item item, Option option, bool keepViewAliveOnDone, bool isTileVisible) : base(item, option, keepViewAliveOnDone, isTileVisible)
        {
            Build(new StackLayout { Children = { new Label { Text = option.Url }, new WebView { Source = option.Url, HeightRequest = 400 } } });
        }

        protected override string Value => "viewed";
    }
}
