/*
 * Decides whether a new entry of a header type should go to an existing unsent one, and opens that
 * entry. The first constructor takes a type, so that UseExisting can search for a match; the
 * second takes the header directly. Navigate needs existing to be set, either by UseExisting
 * returning true or by the second constructor. It tries a customizer's starter first, then picks a
 * starter by header kind: AR, check-in, survey or ordinary order.
 */
using System.Linq;
using Shared.Customization;
using Shared.Ordering.Auxiliary;
using Shared.Ordering.Containers;
using Shared.Ordering.Enums;
using Shared.Ordering.Headers;
using Shared.Ordering.Headers.Base;
using Shared.Ordering.Starters;
using Shared.Setup;
using Xamarin.Forms;

namespace Shared.Ordering.Helpers
{
    public class OrderTypeHelper
    {
        private Customer customer;
        private Type type;
        private Settings settings;
        private Header existing;
        public bool ForceUseOnlyOne = false;
        public bool ShowAlertBeforeNavigating = true;

        public OrderTypeHelper(Customer customer, Type type, Settings settings)
        {
            this.customer = customer;
            this.type = type;
            this.settings = settings;
        }

        public OrderTypeHelper(Customer customer, Settings settings, Header headerToUse)
        {
            this.customer = customer;
            this.settings = settings;
            this.existing = headerToUse;
        }

        public bool UseExisting()
        {
            if (type != null)
            {
                // A search runs only when the type allows one entry or ForceUseOnlyOne is set. A
                // match must be neither deleted nor sent and must match both customer and type.
                // Without a type, as with the second constructor, the result is false.
                if (ForceUseOnlyOne || type.OnlyOne)
                {
                    existing = HeaderContainer.All.FirstOrDefault(x => !x.Deleted && !x.Sent && x.HasCustomerLike(customer) && x.HasTypeLike(type));

                    return existing != null;
                }
            }

            return false;
        }

        /// <summary>
        /// Being async void, it gives control back to the caller at the alert, and the caller
        /// cannot await the starter.
        /// </summary>
        public async void Navigate(INavigation navigation)
        {
            if (ShowAlertBeforeNavigating)
            {
                await Application.Current.MainPage.DisplayAlert("Single Type Allowed", "Only a single entry of this type is allowed.  Taking you to the existing entry now.", "Okay");
            }

            if (App.Customizer != null)
            {
                // A starter returned by the customizer replaces every built-in one; "as Order"
                // passes null for a header that is not an Order.
                var customStarter = App.Customizer?.GetStarter(navigation, settings, existing as Order);

                if (customStarter != null)
                {
                    customStarter.Start(false);
                    return;
                }
            }

            // The type comparison is exact, so a subclass of AR takes the parameter-based route
            // below.
            if (existing.GetType() == typeof(AR))
            {
                var arStarter = new ARStarter(navigation, settings, existing as AR);
                arStarter.Start();
            }
            else
            {
                var reader = new ParameterReader(existing.Parameters);

                if (reader.TypeOfHeader == TypeOfHeader.CheckIn)
                {
                    var checkInStarter = new CheckInStarter(navigation, settings, existing as Order);
                    checkInStarter.Start(false);
                }
                else if (reader.TypeOfHeader == TypeOfHeader.Survey)
                {
                    var surveyStarter = new SurveyStarter(navigation, settings, existing as Order);
                    surveyStarter.Start();
                }
                else
                {
                    var orderStarter = new OrderStarter(navigation, settings, existing as Order);
                    orderStarter.Start(false);
                }
            }
        }
    }
}
