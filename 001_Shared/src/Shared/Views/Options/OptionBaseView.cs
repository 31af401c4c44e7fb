using System;
using System.Collections.Generic;
using System.Windows.Input;
using Shared.Commands;
using Shared.Controls.Buttons;
using Shared.Controls.Pages;
using Shared.Controls.Panels;
using Shared.Ordering.Elements;
using Shared.Ordering.Elements.Auxiliary;
using Shared.Views.Options.Interfaces;
using Xamarin.Forms;

namespace Shared.Views.Options
{
    /// <summary>
    /// What the option editors share: the option's prompt above the editor (under the item's
    /// description and number when the tile is visible), BACK and DONE below it. Done stores the
    /// value on the item's option and saves the item; the page then closes unless
    /// keepViewAliveOnDone.
    /// </summary>
    public abstract class OptionBaseView : ELRANEXContentPage, IOptionView
    {
        protected Item item;
        protected Option option;
        private bool keepViewAliveOnDone;
        private bool isTileVisible;

        protected OptionBaseView(Item item, Option option, bool keepViewAliveOnDone, bool isTileVisible)
        {
            this.item = item;
            this.option = option;
            this.keepViewAliveOnDone = keepViewAliveOnDone;
            this.isTileVisible = isTileVisible;
            NavigationPage.SetHasNavigationBar(this, false);
            BackCommand = new TapCommand(() => Navigation.PopAsync(false), tapThresholdMillis: 1000);
        }

        public Page Page
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// The value DONE stores.
        /// </summary>
        protected virtual string Value
        {
            get
            {
                return option.Value;
            }
        }

        protected void Build(View editor, string doneText = "DONE")
        {
            Grid grid = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 0,
                RowDefinitions = { new RowDefinition { Height = 50 }, new RowDefinition(), new RowDefinition { Height = 60 } },
                ColumnDefinitions = { new ColumnDefinition(), new ColumnDefinition() },
            };
            grid.Children.Add(new HeaderPanel { TopLine = option.Description ?? option.Key, BottomLine = option.Required ? "REQUIRED" : "" }, 0, 2, 0, 1);
            StackLayout content = new StackLayout();
            if (isTileVisible)
                content.Children.Add(new Label { Text = item.Details?.Description + " (" + item.Number + ")", FontAttributes = FontAttributes.Bold });
            content.Children.Add(editor);
            grid.Children.Add(new ScrollView { Content = content, Padding = 6 }, 0, 2, 1, 2);
            grid.Children.Add(button("BACK", BackCommand), 0, 2);
            if (doneText != null)
                grid.Children.Add(button(doneText, new TapCommand(() => Done(Value), tapThresholdMillis: 1000)), 1, 2);
            Content = grid;
        }

        /// <summary>
        /// One tappable row per text; a tap gives the row's index.
        /// </summary>
        protected StackLayout Rows(IList<string> texts, Action<int> tapped)
        {
            StackLayout rows = new StackLayout();
            for (int i = 0; i < texts.Count; i++)
            {
                int index = i;
                Label row = new Label { Text = texts[i], FontSize = 18, Padding = new Thickness(0, 6) };
                row.GestureRecognizers.Add(new TapGestureRecognizer { Command = new TapCommand(() => tapped(index), tapThresholdMillis: 300) });
                rows.Children.Add(row);
            }
            return rows;
        }

        protected async void Done(string value)
        {
            option.Value = value;
            item.Save(true);

            if (!keepViewAliveOnDone)
                await Navigation.PopAsync(false);
        }

        private static NavigationButton button(string text, ICommand command)
        {
            NavigationButton button = new NavigationButton { Text = text, Command = command };
            button.SetDynamicResource(NavigationButton.BackColorProperty, "colorBackgroundDark");
            return button;
        }
    }
}
