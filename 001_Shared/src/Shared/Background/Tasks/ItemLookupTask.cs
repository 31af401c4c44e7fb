/*
 * A high-priority background task that looks up one order item through the web API and applies the
 * answer. Each call to Process that passes the deleted check increments attempts, which lengthens
 * the lookup timeout. A single returned detail can be merged into another item, or can switch the
 * item to its substitute number and report false. Otherwise the details are applied to the item, a
 * label may be printed over Bluetooth, the item is saved, and an audio file may be played. Process
 * returns true only for a deleted item or a lookup that was applied or merged.
 */
using IxvoNix.DTO.Responses;
using Shared.Background.Abstracts;
using Shared.Background.Enums;
using Shared.Helpers.Printing;
using Shared.ServiceInterfaces;
using Shared.Ordering.Elements;
using Shared.Ordering.Elements.Helpers;
using Shared.Ordering.Headers;
using Shared.Setup;
using Xamarin.Essentials;
using Xamarin.Forms;
using Shared.Audio;
using Shared.Ordering.Auxiliary;
using Shared.WebApi;
using System;
using System.Threading.Tasks;

namespace Shared.Background.Tasks
{
    public class ItemLookupTask : BackgroundTask
    {
        private Settings settings;
        private Order order;
        private Item item;
        private MergeHelper mergeHelper;
        private double milliseconds;
        /// <summary>
        /// Persists across Process calls on the same instance, so each new attempt gets a longer
        /// timeout.
        /// </summary>
        private int attempts = 0;

        private bool saveOnComplete = true;

        public ItemLookupTask(Settings settings, Order order, Item item, double milliseconds)
        {
            this.settings = settings;
            this.order = order;
            this.item = item;
            this.milliseconds = milliseconds;

            mergeHelper = new MergeHelper(order, item);
        }
        public override bool ReadyToProcess
        {
            get
            {
                return true;
            }
        }

        public override string Key
        {
            get
            {
                // An item with ID 42 gives the key "IL-42".
                return "IL-" + item.ID.ToString();
            }
        }

        public override BackgroundTaskPriority Priority
        {
            get
            {
                return BackgroundTaskPriority.High;
            }
        }

        public override void Complete()
        {
            
        }

        public override async Task<bool> Process()
        {
            bool successful = false;

            try
            {
                // A deleted item or deleted order counts as done, with no lookup.
                if (item.Deleted || item.OrderDeleted)
                {
                    saveOnComplete = false;
                    return true;
                }

                attempts++;

                // The timeout grows with attempts: the first call gets 5000, the third 15000.
                var webApiItem = new WebApiItem(settings)
                {
                    lookupTimeoutOverride = 5000 * attempts
                };

                ItemDetailResponseRev response = await webApiItem.Lookup(settings.User, order, item, milliseconds);

                // An empty detail list leaves successful false. A null response throws, and the
                // catch below then returns false.
                if (response.ItemDetails.Count > 0)
                {
                    successful = true;

                    // A merge is only considered when exactly one detail came back.
                    var itemToMerge = response.ItemDetails.Count == 1 ? mergeHelper.ItemToMergeWith(response.ItemDetails[0]) : null;

                    if (itemToMerge != null)
                    {
                        mergeHelper.Merge(itemToMerge);
                    }
                    else if (response.ItemDetails[0].HasSubstitute && response.ItemDetails.Count == 1
                             && !("," + item.SubstitutionChain).Contains("," + response.ItemDetails[0].Substitute + ","))
                    {
                        // This branch runs only when there is one detail whose substitute is not
                        // already in the chain. For example, a chain "A,B," is checked as ",A,B,"
                        // against ",B,", so substitute B is skipped and the details are applied
                        // below instead. The detail's own Number, not item.Number, is appended
                        // here.
                        item.SubstitutionChain += response.ItemDetails[0].Number + ",";
                        // This must run before Number is overwritten below, or the original number
                        // is lost; a later substitute in the chain keeps the first original.
                        if (string.IsNullOrEmpty(item.OriginalItem))
                        {
                            item.OriginalItem = item.Number;
                            item.OriginalDescription = response.ItemDetails[0].Description;
                        }
                        item.Number = response.ItemDetails[0].Substitute;
                        item.Save(true);
                        // The item is saved under its new number, but the task still reports not
                        // done.
                        successful = false;
                    }

                    else
                    {
                        // This path also covers several details, and a single detail whose
                        // substitute would repeat the chain.
                        item.ApplyDetails(response.ItemDetails);

                        if (settings.Bluetooth.PrintOnDemand)
                        {
                            if (settings.Bluetooth.LabelFormat != null)
                            {
                                if (new PrintHelper(item).CanPrintTag())
                                {
                                    // The delay stays at 800 when reading the parameter throws.
                                    int delay = 800;
                                    try
                                    {
                                        delay = new ParameterReader(order.Parameters).PrintingDelayMillis;
                                    }
                                    catch { }

                                    string tsplData = settings.Bluetooth.LabelFormat.Construct(item);
                                    try
                                    {
                                        await DependencyService.Get<IBluetooth>().SendData(settings.Bluetooth.PrinterName, tsplData, delay);
                                        // The printed flags are set only after SendData returns; a
                                        // printer that fails leaves the item unprinted and saved.
                                        item.PrintedLabel = settings.Bluetooth.LabelFormat.Name;
                                        item.Printed = true;
                                    }
                                    catch { }
                                }
                            }
                        }

                        // The item is saved whether or not printing ran or succeeded.
                        item.Save(true);

                        //Play an audio file if specified

                        if (!string.IsNullOrEmpty(item.Details.Audio))
                        {
                            // The audio name is played as given, with no camera or rescan mapping.
                            // This also creates a new player, which copies its resources again.
                            new AudioPlayer(settings, order.ParameterReader).Play(item.Details.Audio);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is swallowed. If it is thrown after successful became true, for
                // example during Save, the task still returns true.
                var ex1 = ex.Message;
            }

            return successful;
        }
    }
}
