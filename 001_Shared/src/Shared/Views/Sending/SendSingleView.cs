using System.Collections.Generic;
using Shared.Ordering.Headers;
using Shared.Ordering.Headers.Base;
using static Shared.Delegates.Delegates;

namespace Shared.Views.Sending
{
    /// <summary>
    /// Sends one order as SelectView does, with the order chosen; sendOnAppearing sends it as soon
    /// as the page shows. onBack runs when the page is left.
    /// </summary>
    public class SendSingleView : SelectView
    {
        private OnBackDelegate onBack;
        private bool sendOnAppearing;

        public SendSingleView(Order order, OnBackDelegate onBack, bool sendOnAppearing) : base(new List<Header> { order }, order)
        {
            this.onBack = onBack;
            this.sendOnAppearing = sendOnAppearing;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (sendOnAppearing)
            {
                sendOnAppearing = false;
                send();
            }
        }

        protected override void back()
        {
            bool leaving = sender == null;
            base.back();
            if (leaving)
                onBack?.Invoke();
        }
    }
}
