/*
 * Holds an order and exposes an apply command for a payment screen. The command wraps applyMethod
 * in a TapCommand with a 1000 ms tap threshold. Appearing adds nothing beyond the base view model.
 */
using Shared.Commands;
using Shared.Ordering.Auxiliary;
using Shared.Ordering.Headers;
using Shared.Setup;
using Shared.ViewModels;
using Shared.ViewModels.Base;
using Shared.WebApi.FTNI;
using System;
using Xamarin.Forms;

namespace Shared.ViewModels.FTNI
{
  public class FTNIAddPaymentViewModel : BaseViewModel
  {
    Order order = null;

    public TapCommand ApplyCommand { get; set; }

    public FTNIAddPaymentViewModel(INavigation navigation, Order order) : base(navigation)
    {
      this.order = order;

      this.ApplyCommand = new TapCommand(applyMethod, tapThresholdMillis: 1000);
    }
    public override void ViewAppearing(bool firstAppearance)
    {
      base.ViewAppearing(firstAppearance);
    }
    private async void applyMethod()
    {

    }
  }
}
