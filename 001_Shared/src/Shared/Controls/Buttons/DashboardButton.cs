using System.Windows.Input;
using Shared.ViewCellModels.Dashboards;
using Xamarin.Forms;

namespace Shared.Controls.Buttons
{
    /// <summary>
    /// A dashboard tile in the item's colours: its text, and its line and quantity count once the
    /// order has items of it. A tap runs Command (else the model's itemTappedCommand) with the
    /// DashboardViewCellModel it is bound to.
    /// </summary>
    public class DashboardButton : Grid
    {
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(DashboardButton));

        public ICommand Command { get { return (ICommand)GetValue(CommandProperty); } set { SetValue(CommandProperty, value); } }

        public DashboardButton()
        {
            var button = new Button { FontAttributes = FontAttributes.Bold, CornerRadius = 3, Margin = new Thickness(3) };
            button.SetBinding(Button.TextProperty, "Text");
            button.SetBinding(BackgroundColorProperty, "Backcolor");
            button.SetBinding(Button.TextColorProperty, "Forecolor");
            button.Clicked += (s, e) => Run();
            Children.Add(button);

            var count = new Label { FontSize = 10, HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Start, Margin = new Thickness(6), InputTransparent = true };
            count.SetBinding(Label.TextProperty, "ItemCountString");
            count.SetBinding(IsVisibleProperty, "HasItems");
            Children.Add(count);
        }

        protected void Run()
        {
            var command = Command ?? (BindingContext as DashboardViewCellModel)?.itemTappedCommand;
            if (command != null && command.CanExecute(BindingContext))
                command.Execute(BindingContext);
        }
    }
}
