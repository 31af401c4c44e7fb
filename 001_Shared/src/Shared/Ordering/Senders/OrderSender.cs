/*
 * Sends one order to the web API in two phases and reports progress through optional status,
 * status-text and counter callbacks. Prepare either uploads the whole order in one batch call, or
 * queues the order and its items on the shared background task handler and waits for them. It then
 * checks connectivity, refreshes the order's alerts from a check call and stops if any alert needs
 * attention. Finish optionally submits statistics, calls the finish endpoint and returns the
 * confirmation number, or an empty string on failure or cancellation. Cancel raises a flag that
 * both phases check between steps, then waits for one of them to reach an end state.
 */
using System;
using System.Threading.Tasks;
using Shared.Background.Factories;
using Shared.Background.Tasks;
using Shared.Connectivity;
using Shared.Ordering.Auxiliary;
using Shared.Ordering.Headers;
using Shared.Ordering.Headers.Base;
using Shared.Setup;
using Shared.WebApi;
using Shared.Delegates;
using System.Collections.Generic;
using Shared.Ordering.Elements;
using System.Linq;
using Microsoft.AppCenter.Analytics;
using IxvoNix.DTO.Responses;

namespace Shared.Ordering.Senders
{
    /// <summary>
    /// Per-send state lives in three flags: cancelling is raised by Cancel, cancelled marks that a
    /// checkpoint honoured it, and complete marks that the send ended in success or failure.
    /// </summary>
    public class OrderSender : IHeaderSender
    {
        private Settings settings;
        private Order order;

        private bool cancelling;
        private bool cancelled;
        private bool complete;
        public Shared.Delegates.Delegates.OnStatusTextChangedDelegate OnStatusTextChanged { get; set; }
        public Shared.Delegates.Delegates.OnStatusChangedDelegate OnStatusChanged { get; set; }
        public Shared.Delegates.Delegates.OnCounterChangedDelegate OnCounterChanged { get; set; }

        public Header Header
        {
            get
            {
                return this.order;
            }
        }

        public bool Cancelled
        {
            get
            {
                return this.cancelled;
            }
        }

        public bool Cancelling
        {
            get
            {
                return this.cancelling;

            }
        }

        public OrderSender(Settings settings, Order order)
        {
            this.settings = settings;
            this.order = order;
        }

        /// <summary>
        /// Raises the status first and the text second; an unset callback is skipped by the
        /// null-conditional call.
        /// </summary>
        private void reportStatus(Shared.Enums.Status status, string text)
        {
            this.OnStatusChanged?.Invoke(status);
            this.OnStatusTextChanged?.Invoke(text);
        }

        /// <summary>
        /// When Prepare returns false the result is the empty string, the same value Finish returns
        /// for a failed or cancelled send, so callers that need the reason read Cancelled or the
        /// reported status.
        /// </summary>
        public async Task<string> Send()
        {
            var prepared = await this.Prepare();

            string confirmationNumber = "";
            if (prepared)
            {
                confirmationNumber = await this.Finish();
            }

            return confirmationNumber;
        }
        
        /// <summary>
        /// Returns true only when the order passed the server's check with no alert needing
        /// attention. Each false path either reports a failure and sets complete, or sets cancelled
        /// after a cancel request.
        /// </summary>
        public async Task<bool> Prepare()
        {
            // Resetting the flags here lets the same sender run a new attempt after an earlier one
            // was cancelled or finished.
            this.cancelled = false;
            this.cancelling = false;
            this.complete = false;

            bool successful = false;

            try
            {
                var settingsReader = new SettingsReader(this.settings);

                // The send method is compared in lower case, so any casing of zipbatch takes the
                // batch path and every other value takes the background-task path.
                if (settingsReader.SendMethod.ToLower() == "zipbatch")
                {
                    this.reportStatus(Shared.Enums.Status.None, "BATCH SENDING ORDER...\r\n\r\nFOR LARGE ORDERS, THIS COULD TAKE A LITTLE WHILE...");
                    await Task.Delay(1000);

                    var proxy = new WebApiSend();

                    var batchResponse = await proxy.Batch(this.settings.User, this.order);
                    // A batch Status of 0 is treated as failure; any other value lets preparation
                    // go on to the cancel and connectivity checks.
                    if (batchResponse.Status == 0)
                    {
                        this.reportStatus(Shared.Enums.Status.Failed, "ERROR ENCOUNTERED");
                        this.complete = true;
                        return false;
                    }
                }
                else
                {
                    this.reportStatus(Shared.Enums.Status.None, "PREPARING ITEMS TO SEND...");
                    await Task.Delay(1000);

                    // These switches are static, so while they are set they apply to every task on
                    // the shared handler, not just this order's; they are reset once the queue has
                    // been drained.
                    BackgroundTaskHandler.Aggressive = true;
                    BackgroundTaskFactory.TemporaryAllowTaskCreation = true;

                    // The order itself is queued ahead of its items.
                    BackgroundTaskHandler.Enqueue(this.order);

                    // Items are added for prepping
                    var items = order.All().FindAll(x => x.RequiresSync);
                    foreach (var item in items)
                    {

                        BackgroundTaskHandler.Enqueue(item);
                    }

                    // The handler is started only when something was queued. Progress goes out
                    // through OnCounterChanged, and Cancel calls StopAwaiting on this same handler
                    // while this wait may be running.
                    if (BackgroundTaskHandler.TasksInQueue)
                    {
                        BackgroundTaskHandler.Start();
                        await BackgroundTaskHandler.AwaitCompletion(this.OnCounterChanged);
                        await BackgroundTaskHandler.Stop(10000);
                    }

                    BackgroundTaskFactory.TemporaryAllowTaskCreation = false;
                    BackgroundTaskHandler.Aggressive = false;
                }

                // First cancel checkpoint, reached only after the upload or the queued work has
                // ended.
                if (this.cancelling)
                {
                    this.cancelled = true;
                    return false;
                }

                // Uses the same Assess arguments as Finish; without a connection the send ends as
                // a failure.
                if (!(await ConnectionV2.Assess(false, true, false)).HasConnection)
                {
                    this.reportStatus(Shared.Enums.Status.Failed, "LOST CONNECTION");
                    this.complete = true;
                    return false;
                }

                this.reportStatus(Shared.Enums.Status.None, "CHECKING CURRENT ORDER...");
                await Task.Delay(1000);

                // Error alerts are dropped and the rest are marked inactive, so after the check
                // only alerts the server returns again are active.
                this.order.Alerts.RemoveAll(x => x.Type.ToLower() == "error");
                this.order.Alerts.ForEach(x => x.Active = false);

                // Compare the alerts (already in the header) to the ones received by CheckOrder
                // Remove the stale ones and add the new ones
                var sendProxy = new WebApiSend();
                var response = await sendProxy.CheckOrder(this.settings.User, this.order);
                // Example: stored alerts A (bypassed) and B, response with A and C. A is removed
                // and not re-added, B stays inactive and is removed below as stale, and C is added
                // as active, so only C remains. For a matched alert the stored object is kept, not
                // the response's copy, so its Bypassed flag survives; re-adding moves it to the
                // end of the list.
                foreach (var alert in response.Alerts)
                {
                    var existingAlert = this.order.Alerts.FirstOrDefault(x => x.AlertID == alert.AlertID);

                    if (existingAlert == null)
                    {
                        alert.Active = true;
                        this.order.Alerts.Add(alert);
                    }
                    else
                    {
                        existingAlert.Active = true;
                        this.order.Alerts.Remove(existingAlert);

                        if (existingAlert.Bypassed == false)
                        {
                            this.order.Alerts.Add(existingAlert);
                        }
                    }

                    // The order is saved once per returned alert, inside the loop.
                    this.order.Save(false);
                }

                // Second cancel checkpoint, after the alert merge and before the stale alerts are
                // removed.
                if (this.cancelling)
                {
                    this.cancelled = true;
                    return false;
                }

                // Remove all stale alerts
                this.order.Alerts.RemoveAll(x => !x.Active);

                this.order.Save(false);

                // Any remaining active alert that requires attention blocks the send, and the user
                // must resolve it before another attempt.
                if (this.order.Alerts.Any(x => x.AttentionRequired))
                {
                    this.reportStatus(Shared.Enums.Status.Failed, "ATTENTION NEEDED");
                    await Task.Delay(500);
                    this.complete = true;
                    return false;
                }

                // If we get all the way here, successful is true
                successful = true;
            }
            catch
            {
                // Any exception above ends preparation as a failure with a generic message, and
                // successful stays false.
                this.reportStatus(Shared.Enums.Status.Failed, "UNKNOWN ERROR OCCURRED");
                this.complete = true;
            }

            return successful;
        }

        /// <summary>
        /// Send calls this only after Prepare succeeds. Returns the server's confirmation number,
        /// or an empty string when the send is cancelled, offline, rejected or throws.
        /// </summary>
        public async Task<string> Finish()
        {
            string confirmationNumber = "";

            // The cancel checkpoints sit before and after the connectivity check. Once the order
            // is locked there is none, so a cancel issued later waits for complete instead.
            if (this.cancelling)
            {
                this.cancelled = true;
                return "";
            }

            try
            {
                if (!(await ConnectionV2.Assess(false, true, false)).HasConnection)
                {
                    this.reportStatus(Shared.Enums.Status.Failed, "LOST CONNECTION");
                    this.complete = true;
                    return "";
                }

                if (this.cancelling)
                {
                    this.cancelled = true;
                    return "";
                }

                this.reportStatus(Shared.Enums.Status.None, "SENDING ORDER...");
                await Task.Delay(1000);

            // The order is locked before anything is submitted to the server.
            this.order.Lock();

                // Statistics are tagged with the order's key and submitted before the order is
                // finished, only when the order's parameters enable stat tracking.
                if(this.order.ParameterReader.EnableStatTracking)
                {
                    var statsProxy = new WebApiStats();

                    order.Statistics.OrderKey = order.Key;

                    await statsProxy.Submit(this.settings.User, order.Statistics);

                }

                var sendProxy = new WebApiSend();

                var response = await sendProxy.Finish(this.settings.User, this.order);
                // A nonzero Status takes the response's confirmation number, and 0 leaves it
                // empty. Success below is judged by the string, so a nonzero status with an empty
                // number still counts as a failure.
                if (response.Status != 0)
                {
                    confirmationNumber = response.ConfirmationNumber;
                }

            // The number is stored on the order in both outcomes, so a failed send leaves an empty
            // confirmation number on it.
            order.ConfirmationNumber = confirmationNumber ;
                
                if (string.IsNullOrEmpty(confirmationNumber))
                {
                    // Track order failed
                    try
                    {
                        // Properties are the first customer's number if there is one, one entry
                        // per order type keyed Order Type 1, Order Type 2 and so on, and the item
                        // count. Errors are swallowed so tracking can't change the send's outcome.
                        var analyticsProps = new Dictionary<string, string>();

                        if (order.Customers.Count > 0)
                        {
                            analyticsProps.Add("Customer", order.Customers[0].Number);
                        }

                        for (int i = 0; i < order.Types.Count; i++)
                        {
                            analyticsProps.Add($"Order Type {i + 1}", $"{order.Types[i].Value} - {order.Types[i].Description}");
                        }

                        analyticsProps.Add("Items", order.All().Count.ToString());

                        Analytics.TrackEvent("Order Send Failed", analyticsProps);
                    }
                    catch
                    {
                        // Just don't track it
                    }

                    this.reportStatus(Shared.Enums.Status.Failed, "FAILED TO SEND");
                }
                else
                {
                    // Track order successful
                    try
                    {
                        // Same properties as the failure event, plus the confirmation number.
                        var analyticsProps = new Dictionary<string, string>();

                        if (order.Customers.Count > 0)
                        {
                            analyticsProps.Add("Customer", order.Customers[0].Number);
                        }

                        for (int i = 0; i < order.Types.Count; i++)
                        {
                            analyticsProps.Add($"Order Type {i + 1}", $"{order.Types[i].Value} - {order.Types[i].Description}");
                        }

                        analyticsProps.Add("Items", order.All().Count.ToString());
                        analyticsProps.Add("Confirmation Number", order.ConfirmationNumber);

                        Analytics.TrackEvent("Order Send Successful", analyticsProps);
                    }
                    catch
                    {
                        // Just don't track it
                    }

                    // SentOn is set only on success and feeds the status text, shown as two-digit
                    // month, day and year with a 12-hour time.
                    order.SentOn = DateTime.Now;

                    // A message alert reports a warning instead of the confirmation, but the
                    // number is still returned.
                    if (order.Alerts.Any(x => x.IsMessage))
                    {
                        this.reportStatus(Shared.Enums.Status.Warning, "MESSAGE RECEIVED");
                    }
                    else
                    {
                        this.reportStatus(Shared.Enums.Status.Success, "SENT " + order.SentOn.ToString("MM/dd/yy hh:mm tt") + " - CONFIRM:" + order.ConfirmationNumber);
                    }

                    // Check to see if we need to stop OFFLINE mode
                    var sr = new SettingsReader(this.settings);

                    // Leaving offline mode uses the shared Settings.Instance, not the settings
                    // given to this sender, then saves it and announces the mode change.
                    if (sr.OfflineStopPostSend == true)
                    {
                        Settings.Instance.IsOffline = false;
                        Settings.Instance.Save();

                        ConnectionV2.ReportModeChange();
                    }
                }

                await Task.Delay(1000);

                // ForceSave runs after either outcome, persisting the confirmation number and, on
                // success, SentOn.
                this.order.ForceSave();
            }
            catch
            {
                // The value returned after an exception is whatever confirmationNumber held at
                // that point.
                this.reportStatus(Shared.Enums.Status.Failed, "UNKNOWN ERROR OCCURRED");
            }
            
            // complete is set after every outcome, including exceptions, except the cancel
            // returns, which set cancelled instead. Prepare sets it too when it fails.
            this.complete = true;

            return confirmationNumber;
        }

        /// <summary>
        /// Reports nothing itself; callers read Cancelled afterwards to learn whether a checkpoint
        /// honoured the request or the send ended first.
        /// </summary>
        public async Task Cancel()
        {
            // cancelled is cleared so the wait can end only on a new checkpoint or on complete.
            this.cancelled = false;
            this.cancelling = true;

            // Asks the shared background handler to stop awaiting, for the case where Prepare is
            // waiting on queued tasks.
            BackgroundTaskHandler.StopAwaiting();

            // The loop polls every 100 ms until a cancel checkpoint is reached, Prepare fails or
            // Finish completes.
            while (!this.cancelled && !this.complete)
            {
                await Task.Delay(100);
            }
        }
    }
}
