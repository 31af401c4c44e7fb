using System.Windows.Input;
using Shared.ViewModels.Base;
using Xamarin.Forms;

namespace Shared.Controls.Pages
{
    /// <summary>
    /// Base of the app's pages: tells the view model each time the page appears, and sends the
    /// hardware back button to BackCommand.
    /// </summary>
    public class ELRANEXContentPage : ContentPage
    {
        public static readonly BindableProperty BackCommandProperty = BindableProperty.Create(nameof(BackCommand), typeof(ICommand), typeof(ELRANEXContentPage));

        private bool appeared;

        /// <summary>
        /// On by default: the page starts white. Pages that colour themselves turn it off.
        /// </summary>
        public bool SetWhiteDefaultColor
        {
            get { return setWhiteDefaultColor; }
            set
            {
                setWhiteDefaultColor = value;
                if (value)
                    BackgroundColor = Color.White;
            }
        }
        private bool setWhiteDefaultColor;

        /// <summary>
        /// Whether the busy screen shows while the page loads; pages that load nothing turn it off.
        /// </summary>
        public bool ShowWaitScreenOnLoad { get; set; } = true;

        public ELRANEXContentPage()
        {
            SetWhiteDefaultColor = true;
        }

        public ICommand BackCommand
        {
            get { return (ICommand)GetValue(BackCommandProperty); }
            set { SetValue(BackCommandProperty, value); }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            (BindingContext as BaseViewModel)?.ViewAppearing(!appeared);
            appeared = true;
        }

        protected override bool OnBackButtonPressed()
        {
            if (BackCommand == null)
                return base.OnBackButtonPressed();

            BackCommand.Execute(null);
            return true;
        }
    }
}
