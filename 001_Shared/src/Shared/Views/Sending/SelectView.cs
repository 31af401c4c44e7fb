/*
 * Lets the rep choose among the non-deleted orders passed in, then sends the chosen ones in
 * sequence. Each Row pairs an order with its selection flag, label and latest status text, and
 * Show redraws the label from them. The sender field doubles as a busy flag: while it is set, row
 * taps and further SEND presses are ignored, and BACK cancels the current send instead of leaving.
 * After each send the order's alerts are shown, a success clears the row's tick, and a cancel ends
 * the loop.
 */
using System.Collections.Generic;
using System.Windows.Input;
using System.Linq;
using Shared.Background.Tasks;
using Shared.Commands;
using Shared.Controls.Buttons;
using Shared.Controls.Pages;
using Shared.Controls.Panels;
using Shared.Ordering.Headers;
using Shared.Ordering.Headers.Base;
using Shared.Ordering.Senders;
using Shared.Setup;
using Xamarin.Forms;

namespace Shared.Views.Sending
{
    /// <summary>
    /// Picks which of the unsent orders to send; selected is chosen to begin with and a tap on a
    /// row toggles it. SEND sends the chosen ones one after another, each row showing its status,
    /// and returns once all of them are sent. Alerts from the service's check are shown; BACK
    /// during a send cancels it.
    /// </summary>
    public class SelectView : ELRANEXContentPage
    {
        private class Row
        {
            public Order Order;
            public bool Selected;
            public Label Label = new Label { FontSize = 16, Padding = new Thickness(6) };
            public string Status = "";

            public void Show()
            {
                // An order without customers shows no name, since FirstOrDefault gives null. A
                // status, when there is one, goes on a second line.
                Label.Text = (Selected ? "[X] " : "[ ] ") + Order.Customers.FirstOrDefault()?.Name + " " + Order.HumanRedableId + (Status.Length > 0 ? "\n" + Status : "");
            }
        }

        private List<Row> rows;
        protected IHeaderSender sender;

        public SelectView(List<Header> headers, Order selected)
        {
            NavigationPage.SetHasNavigationBar(this, false);

            // Only the order whose ID matches selected starts ticked, and when selected is null,
            // no order does.
            rows = headers.OfType<Order>().Where(x => !x.Deleted).Select(x => new Row { Order = x, Selected = selected != null && x.ID == selected.ID }).ToList();
            StackLayout list = new StackLayout();
            foreach (Row row in rows)
            {
                row.Show();
                row.Label.GestureRecognizers.Add(new TapGestureRecognizer { Command = new TapCommand(() => toggle(row), tapThresholdMillis: 300) });
                list.Children.Add(row.Label);
            }

            BackCommand = new TapCommand(back, tapThresholdMillis: 1000);
            Grid grid = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 0,
                RowDefinitions = { new RowDefinition { Height = 50 }, new RowDefinition(), new RowDefinition { Height = 60 } },
                ColumnDefinitions = { new ColumnDefinition(), new ColumnDefinition() },
            };
            grid.Children.Add(new HeaderPanel { TopLine = "SEND ORDERS", BottomLine = rows.Count + " UNSENT" }, 0, 2, 0, 1);
            grid.Children.Add(new ScrollView { Content = list }, 0, 2, 1, 2);
            grid.Children.Add(button("BACK", BackCommand), 0, 2);
            grid.Children.Add(button("SEND", new TapCommand(send, tapThresholdMillis: 1000)), 1, 2);
            Content = grid;
        }

        private static NavigationButton button(string text, ICommand command)
        {
            NavigationButton button = new NavigationButton { Text = text, Command = command };
            button.SetDynamicResource(NavigationButton.BackColorProperty, "colorBackgroundDark");
            return button;
        }

        private void toggle(Row row)
        {
            // The selection cannot change while a send is running.
            if (sender != null) return;

            row.Selected = !row.Selected;
            row.Show();
        }

        protected virtual async void back()
        {
            if (sender != null)
                await sender.Cancel();
            else
                await Navigation.PopAsync(false);
        }

        protected async void send()
        {
            if (sender != null) return;

            int sent = 0;
            // ToList copies the chosen rows first, so clearing Selected during the loop does not
            // alter the set being walked. Orders already marked Sent are skipped.
            foreach (Row row in rows.Where(x => x.Selected && !x.Order.Sent).ToList())
            {
                sender = new OrderSender(Settings.Instance, row.Order);
                sender.OnStatusTextChanged = text => { row.Status = text; row.Show(); };

                string confirmation = await sender.Send();
                bool cancelled = sender.Cancelled;
                // cancelled is read before sender is cleared, because the flag lives on the sender
                // object.
                sender = null;

                var alerts = row.Order.Alerts.Where(x => !string.IsNullOrEmpty(x.Message)).ToList();
                if (alerts.Any())
                    await DisplayAlert(row.Order.HumanRedableId + " ALERTS", string.Join("\n", alerts.Select(x => x.Message)), "Okay");

                // An empty confirmation means the order did not go. A cancel ends the loop, while
                // any other failure moves on to the next chosen order and leaves the row ticked.
                if (string.IsNullOrEmpty(confirmation))
                {
                    if (cancelled) break;
                }
                else
                {
                    sent++;
                    row.Selected = false;
                    row.Show();
                }
            }

            // A send stops the background queue once it has flushed it; the queue runs on after.
            BackgroundTaskHandler.Start();

            // The page closes itself only when at least one order went and no row remains ticked.
            // Example: with 3 chosen, 2 sent and 1 failed, the page stays open with the failed row
            // ticked.
            if (sent > 0 && !rows.Any(x => x.Selected))
                back();
        }
    }
}
