/*
 * Wraps an invoice for display in a list cell. Amounts are formatted with two decimals and dates
 * as month/day/year. It also tracks a selection flag, and changing it raises notices for the flag,
 * its inverse and the background colour.
 */
using Shared.WebApi.FTNI;
using System.ComponentModel;
using Xamarin.Forms;

namespace Shared.ViewModels.FTNI
{
  public class InvoiceViewCellModel : INotifyPropertyChanged
  {
    bool isSelected = false;
    public bool IsSelected
    {
      get => isSelected;
      set
      {
        // Notices fire only when the value actually changes, so setting the same value again
        // raises nothing.
        if (this.isSelected != value)
        {
          this.isSelected = value;
          PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsSelected)));
          PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsUnselected)));
          PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(BackgroundColor)));
        }
      }
    }
    public bool IsUnselected { get => !IsSelected; }
    public event PropertyChangedEventHandler PropertyChanged;
    public Color BackgroundColor { get => IsSelected ? Color.LimeGreen.MultiplyAlpha(0.5) : Color.White; }
    public Invoice Invoice { get; private set; }
    public string Number { get => Invoice.InvoiceNumber; }
    public float OpenAmountValue
    {
      get
      {
        float amount = 0;
        // Parses the two-decimal text back into a number, so totals use the rounded open amount.
        // Text that fails to parse leaves amount at 0.
        float.TryParse(OpenAmount, out amount);
        return amount;
      }
    }
    public string OpenAmount { get => Invoice.OpenAmount.ToString("F2"); }
    public string PaymentAmount { get => Invoice.PaymentAmount.ToString("F2"); }
    public string InvoiceDate { get => Invoice.InvoiceDate.ToString("MM/dd/yyyy"); }
    public string DueDate { get => Invoice.DueDate.ToString("MM/dd/yyyy"); }
    public string Status { get => Invoice.StatusFlag; }
    public string Reason { get => Invoice.Reason; }
    public string OtherReason { get => Invoice.OtherReason; }
    public InvoiceViewCellModel(Invoice invoice)
    {
      Invoice = invoice;
    }
  }
}
