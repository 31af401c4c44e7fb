/*
 * Edits the Bluetooth print settings. The constructor copies the saved printer name and formats
 * into fields. Each appearance asks the web API for the formats available to the order's customers
 * and types, and lists them as tick rows. SAVE writes the fields back to the settings and closes
 * the page, so choices exist only in the page's fields until then, and BACK drops them. If the
 * formats cannot be loaded, an alert is shown and the lists stay as they were.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Shared.Commands;
using Shared.Controls.Buttons;
using Shared.Controls.Pages;
using Shared.Controls.Panels;
using Shared.Helpers.Printing;
using Shared.Ordering.Headers;
using Shared.Setup;
using Shared.WebApi;
using Xamarin.Forms;

namespace Shared.Views.Printing
{
    /// <summary>
    /// The rep names the Bluetooth printer and picks a label and a receipt format among those the
    /// service gives for the order's customers and types; SAVE keeps them in the settings.
    /// </summary>
    public class PrintSetupView : ELRANEXContentPage
    {
        private Order order;
        private Settings settings = Settings.Instance;
        private Entry printer;
        private StackLayout labels = new StackLayout();
        private StackLayout receipts = new StackLayout();
        private LabelFormat label;
        private ReceiptFormat receipt;

        public PrintSetupView(Order order)
        {
            this.order = order;
            // The current choices start as the saved ones, so once the lists load, the saved
            // formats show as ticked.
            label = settings.Bluetooth.LabelFormat;
            receipt = settings.Bluetooth.ReceiptFormat;
            NavigationPage.SetHasNavigationBar(this, false);
            BackCommand = new TapCommand(() => Navigation.PopAsync(false), tapThresholdMillis: 1000);

            printer = new Entry { StyleId = "entryPrinterName", Placeholder = "Printer name", Text = settings.Bluetooth.PrinterName };
            Grid buttons = new Grid { HeightRequest = 60, ColumnSpacing = 0 };
            buttons.Children.Add(button("BACK", BackCommand), 0, 0);
            buttons.Children.Add(button("SAVE", new TapCommand(save, tapThresholdMillis: 1000)), 1, 0);
            Content = new StackLayout
            {
                Children =
                {
                    new HeaderPanel { TopLine = "PRINT SETUP", BottomLine = order.HumanRedableId },
                    new ScrollView
                    {
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        Content = new StackLayout { Padding = 6, Children = { printer, new Label { Text = "LABEL FORMAT", FontAttributes = FontAttributes.Bold }, labels, new Label { Text = "RECEIPT FORMAT", FontAttributes = FontAttributes.Bold }, receipts } }
                    },
                    buttons
                }
            };
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // This runs on each appearance, so returning to the page reloads both lists. A null
            // response is treated as no connection.
            var response = await new WebApiPrint().Formats(settings.User, order.Customers, order.Types);
            if (response == null)
            {
                await DisplayAlert("No Connection", "The print formats cannot be loaded.", "Okay");
                return;
            }

            // Rows are matched to the current choice by Name, so a saved format is ticked even
            // when it is a different object from the loaded one. With no choice, chosen gives null
            // and no row is ticked.
            fill(labels, response.LabelFormats, x => x.Name, () => label?.Name, x => label = x);
            fill(receipts, response.ReceiptFormats, x => x.Name, () => receipt?.Name, x => receipt = x);
        }

        /// <summary>
        /// One row per format, the chosen one marked; a tap chooses it.
        /// </summary>
        private void fill<T>(StackLayout rows, List<T> formats, System.Func<T, string> name, System.Func<string> chosen, System.Action<T> choose)
        {
            rows.Children.Clear();
            foreach (T format in formats)
            {
                Label row = new Label { FontSize = 18, Padding = new Thickness(0, 6) };
                // chosen is a function, so each rebuild reads the latest choice. Example: picking
                // B after A redraws the rows as "[ ] A" and "[X] B".
                row.Text = (chosen() == name(format) ? "[X] " : "[ ] ") + name(format);
                row.GestureRecognizers.Add(new TapGestureRecognizer { Command = new TapCommand(() =>
                {
                    choose(format);
                    // The whole list is rebuilt after a pick, because each row's text is fixed
                    // when the row is made.
                    fill(rows, formats, name, chosen, choose);
                }, tapThresholdMillis: 300) });
                rows.Children.Add(row);
            }
        }

        private async void save()
        {
            // If the lists never loaded, label and receipt still hold the saved formats, so saving
            // keeps them unchanged.
            settings.Bluetooth.PrinterName = printer.Text;
            settings.Bluetooth.LabelFormat = label;
            settings.Bluetooth.ReceiptFormat = receipt;
            settings.Save();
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
