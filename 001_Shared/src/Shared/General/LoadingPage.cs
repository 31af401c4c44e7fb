/*
 * Keeps a single busy screen in a static field. Show pushes it modally or, when one is already up,
 * only changes its text. Hide clears the field and pops the page only if it is still the top
 * modal.
 */
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Shared.General
{
    /// <summary>
    /// The busy screen: a modal page with a spinner and a text, shown over the current page.
    /// </summary>
    public class LoadingPage : ContentPage
    {
        private static LoadingPage current;

        private Label label;

        private LoadingPage(string text)
        {
            label = new Label { Text = text, HorizontalTextAlignment = TextAlignment.Center };
            Content = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                Children = { new ActivityIndicator { IsRunning = true }, label }
            };
        }

        protected override bool OnBackButtonPressed()
        {
            return true;
        }

        public static async Task Show(string text)
        {
            // A second Show reuses the open page, so nested Show calls are closed by a single
            // Hide.
            if (current != null)
            {
                SetText(text);
                return;
            }

            current = new LoadingPage(text);
            await Application.Current.MainPage.Navigation.PushModalAsync(current, false);
        }

        public static void SetText(string text)
        {
            if (current != null)
                current.label.Text = text;
        }

        public static async Task Hide()
        {
            LoadingPage page = current;
            // The field is cleared before the await, so a Show during the pop builds a fresh page.
            // If another modal was pushed above this one, nothing is popped.
            current = null;

            INavigation navigation = Application.Current.MainPage.Navigation;
            if (page != null && navigation.ModalStack.LastOrDefault() == page)
                await navigation.PopModalAsync(false);
        }
    }
}
