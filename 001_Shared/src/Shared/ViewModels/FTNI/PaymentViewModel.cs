/*
 * Wraps one Account as a bindable list row that exposes its bank name, account mask and ABA
 * number, along with a selection flag. IsUnselected and BackgroundColor are derived from that
 * flag. Setting IsSelected to a new value raises change events for all three properties, so
 * bindings refresh together; setting the same value raises nothing.
 */
using Shared.WebApi.FTNI;
using Xamarin.Forms;

namespace Shared.ViewModels.FTNI
{
    public class PaymentViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        #region private properties

        private bool isSelected;
        private Account account;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region public properties

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                // The guard suppresses events when the value is unchanged; three events are needed
                // because IsUnselected and BackgroundColor are computed from isSelected.
                if(isSelected != value)
                {
                    isSelected = value;
                    this.PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(IsSelected)));
                    this.PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(IsUnselected)));
                    this.PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(BackgroundColor)));
                }
            }
        }

        public bool IsUnselected
        {
            get { return !IsSelected; }
        }

        public Color BackgroundColor
        {
            get
            {
                if(IsSelected)
                {
                    // A selected row is LimeGreen at half alpha; every other row is white.
                    return Color.LimeGreen.MultiplyAlpha(.5);
                }

                return Color.White;
            }
        }

        public string Name
        {
            // Each getter reads through to the Account passed to the constructor; no copy is taken
            // here.
            get { return account.BankName; }
        }

        public string AccountMask
        {
            get { return account.AccountMask;  }
        }

        public string ABANumber
        {
            get { return account.ABANumber; }
        }

        /// <summary>
        /// A plain auto-property, so assigning it after construction raises no PropertyChanged and
        /// bound views are not told.
        /// </summary>
        public bool AllowSelection { get; set; }

        public Account Account
        {
            get { return account; }
        }

        #endregion

        #region constructors

        public PaymentViewModel(Account account, bool allowSelection):base()
        {
            this.account = account;
            this.AllowSelection = allowSelection;
        }

        #endregion
    }
}
