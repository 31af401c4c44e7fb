/*
 * Base page for the editors of a record's value. A subclass fills the page by calling Build with
 * its prompt and content, which can be made with Rows. DONE reads Value when tapped and hands it
 * to Done, which calls Store and then closes the page unless keepViewAliveOnDone. BACK and the
 * hardware back button both close the page without storing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Shared.Commands;
using Shared.Controls.Buttons;
using Shared.Controls.Panels;
using Xamarin.Forms;

namespace Shared.Controls.Pages
{
    /// <summary>
    /// What the instruction and option editors share: the prompt above the editor, BACK and DONE
    /// below it. DONE stores Value; the page then closes unless keepViewAliveOnDone.
    /// </summary>
    public abstract class EditorPage : ELRANEXContentPage
    {
        private bool keepViewAliveOnDone;

        protected EditorPage(bool keepViewAliveOnDone)
        {
            this.keepViewAliveOnDone = keepViewAliveOnDone;
            NavigationPage.SetHasNavigationBar(this, false);
            // The base page's OnBackButtonPressed runs this same command, so the hardware back
            // button behaves like the BACK button.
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
        protected abstract string Value { get; }

        /// <summary>
        /// Keeps the value where the editor's record holds it and saves the record.
        /// </summary>
        protected abstract void Store(string value);

        protected void Build(string prompt, bool required, View content, string doneText)
        {
            // The rows are a 50-high header, the content filling the rest, and a 60-high button
            // row; the two columns split that button row.
            Grid grid = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 0,
                RowDefinitions = { new RowDefinition { Height = 50 }, new RowDefinition(), new RowDefinition { Height = 60 } },
                ColumnDefinitions = { new ColumnDefinition(), new ColumnDefinition() },
            };
            // The header and the content span both columns.
            grid.Children.Add(new HeaderPanel { TopLine = prompt, BottomLine = required ? "REQUIRED" : "" }, 0, 2, 0, 1);
            grid.Children.Add(new ScrollView { Content = content, Padding = 6 }, 0, 2, 1, 2);
            // BACK sits in column 0 of row 2. With doneText null, column 1 stays empty and BACK
            // keeps half the width.
            grid.Children.Add(button("BACK", BackCommand), 0, 2);
            if (doneText != null)
                grid.Children.Add(button(doneText, new TapCommand(() => Done(Value), tapThresholdMillis: 1000)), 1, 2);
            Content = grid;
        }

        /// <summary>
        /// One tappable row per text; a tap gives the row's index.
        /// </summary>
        protected StackLayout Rows(IList<string> texts, Action<int, Label> tapped, TextType textType = TextType.Text)
        {
            StackLayout rows = new StackLayout();
            for (int i = 0; i < texts.Count; i++)
            {
                // The loop variable is copied because a for-loop variable is shared by every
                // lambda. Without the copy, each tap would give texts.Count; with it, tapping the
                // second of three rows gives 1.
                int index = i;
                Label row = new Label { Text = texts[i], TextType = textType, FontSize = 18, Padding = new Thickness(0, 6) };
                row.GestureRecognizers.Add(new TapGestureRecognizer { Command = new TapCommand(() => tapped(index, row), tapThresholdMillis: 300) });
                rows.Children.Add(row);
            }
            return rows;
        }

        protected async void Done(string value)
        {
            Store(value);

            if (!keepViewAliveOnDone)
                await Navigation.PopAsync(false);
        }

        private static NavigationButton button(string text, ICommand command)
        {
            NavigationButton button = new NavigationButton { Text = text, Command = command };
            // A dynamic resource lets the colour follow later changes to colorBackgroundDark.
            button.SetDynamicResource(NavigationButton.BackColorProperty, "colorBackgroundDark");
            return button;
        }
    }
}
