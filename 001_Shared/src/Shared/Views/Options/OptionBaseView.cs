using Shared.Controls.Pages;
using Shared.Ordering.Elements;
using Shared.Ordering.Elements.Auxiliary;
using Shared.Views.Options.Interfaces;
using Xamarin.Forms;

namespace Shared.Views.Options
{
    /// <summary>
    /// An option's editor: the option's prompt above it, under the item's description and number
    /// when the tile is visible. Done stores the value on the item's option and saves the item.
    /// </summary>
    public abstract class OptionBaseView : EditorPage, IOptionView
    {
        protected Item item;
        protected Option option;
        private bool isTileVisible;

        protected OptionBaseView(Item item, Option option, bool keepViewAliveOnDone, bool isTileVisible) : base(keepViewAliveOnDone)
        {
            this.item = item;
            this.option = option;
            this.isTileVisible = isTileVisible;
        }

        protected override string Value
        {
            get
            {
                return option.Value;
            }
        }

        protected void Build(View editor, string doneText = "DONE")
        {
            StackLayout content = new StackLayout();
            if (isTileVisible)
                content.Children.Add(new Label { Text = item.Details?.Description + " (" + item.Number + ")", FontAttributes = FontAttributes.Bold });
            content.Children.Add(editor);
            Build(option.Description ?? option.Key, option.Required, content, doneText);
        }

        protected override void Store(string value)
        {
            option.Value = value;
            item.Save(true);
        }
    }
}
