using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Shared.Views.Help
{
    /// <summary>
    /// Shown when startup fails: the step that failed and, when showTrace is set, every step that
    /// ran with the error.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageSafeView : ContentPage
    {
        public PageSafeView(bool showTrace, string trace, string failedStep)
        {
            InitializeComponent();
            lblStep.Text = "Failed while " + failedStep;
            lblTrace.Text = trace;
            lblTrace.IsVisible = showTrace;
        }
    }
}
