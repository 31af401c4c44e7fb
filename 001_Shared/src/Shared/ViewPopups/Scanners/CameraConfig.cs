/*
 * Shows an editable page for an order's three camera scan values, starting from
 * ScanConfiguration.Get(order). SAVE checks that every entry is a whole number, writes each value
 * as text into the order's parameters under its Scan… key, and refreshes the order's
 * ParameterReader. It then saves the order and goes back. BACK goes back without writing anything.
 */
using System.Linq;
using Shared.Commands;
using Shared.Controls.Buttons;
using Shared.Controls.Pages;
using Shared.Controls.Panels;
using Shared.Ordering.Auxiliary;
using Shared.Ordering.Headers;
using Shared.Setup.Config;
using Xamarin.Forms;

namespace Shared.ViewPopups.Scanners
{
    /// <summary>
    /// The camera's scan settings of an order (ScanConfiguration): the shortest value read, the
    /// identical reads in a row that make a result and how long a repeat is dropped. SAVE stores
    /// them in the order's parameters; BACK leaves them.
    /// </summary>
    public class CameraConfig : ELRANEXContentPage
    {
        private readonly Order order;

        public CameraConfig(Order order)
        {
            this.order = order;
            NavigationPage.SetHasNavigationBar(this, false);
            BackCommand = new TapCommand(() => Navigation.PopAsync(false), tapThresholdMillis: 1000);

            var config = ScanConfiguration.Get(order);
            // The StyleId names only tag the entries; the values shown start from the order's
            // current configuration.
            var length = entry("minimumLength", config.MinimumLength);
            var redundancy = entry("readRedundancy", config.ReadRedundancy);
            var rejection = entry("duplicateRejectionMillis", config.DuplicateRejectionMillis);

            // The entries' Text is read when SAVE is tapped, so the values saved are the ones on
            // screen then.
            var saveButton = new NavigationButton { Text = "SAVE", Command = new TapCommand(() => save(length.Text, redundancy.Text, rejection.Text), tapThresholdMillis: 1000) };
            saveButton.SetDynamicResource(NavigationButton.BackColorProperty, "colorBackgroundDark");

            // The header spans both columns of row 0 and the fields span both columns of row 1.
            // BACK and SAVE share the 60-high row 2.
            Content = new Grid
            {
                RowSpacing = 0,
                RowDefinitions = { new RowDefinition { Height = 50 }, new RowDefinition(), new RowDefinition { Height = 60 } },
                ColumnDefinitions = { new ColumnDefinition(), new ColumnDefinition() },
                Children =
                {
                    { new HeaderPanel { TopLine = "CAMERA SETUP", BottomLine = order.HumanRedableId }, 0, 2, 0, 1 },
                    { new StackLayout { Padding = new Thickness(12), Children =
                        {
                            new Label { Text = "Minimum length" }, length,
                            new Label { Text = "Identical reads in a row" }, redundancy,
                            new Label { Text = "Repeat rejection (ms)" }, rejection,
                        } }, 0, 2, 1, 2 },
                    { new BackButton { Command = BackCommand }, 0, 2 },
                    { saveButton, 1, 2 },
                },
            };
        }

        private static Entry entry(string name, double value)
        {
            // The double is shown through ToString, so a value of 4 shows as "4".
            return new Entry { StyleId = name, Keyboard = Keyboard.Numeric, Text = value.ToString() };
        }

        private async void save(string length, string redundancy, string rejection)
        {
            // All three must pass int.TryParse, so "4.5" or an empty entry stops the save and
            // changes no parameter. The entered text, not the parsed number, is what gets stored.
            if (!int.TryParse(length, out _) || !int.TryParse(redundancy, out _) || !int.TryParse(rejection, out _))
            {
                await DisplayAlert("Camera Setup", "Please enter whole numbers.", "Okay");
                return;
            }

            set("ScanMinimumLength", length);
            set("ScanReadRedundancy", redundancy);
            set("ScanDuplicateRejectionMillis", rejection);
            // A new ParameterReader is built over the updated Parameters before the order is
            // saved.
            order.ParameterReader = new ParameterReader(order.Parameters);
            order.Save(true);
            await Navigation.PopAsync(false);
        }

        private void set(string key, string value)
        {
            // Keys match without regard to case, and the first match is overwritten. A missing key
            // is added with the casing given here.
            var parameter = order.Parameters.FirstOrDefault(x => string.Equals(x.Key, key, System.StringComparison.OrdinalIgnoreCase));
            if (parameter == null)
                order.Parameters.Add(parameter = new Parameter { Key = key });
            parameter.Value = value;
        }
    }
}
