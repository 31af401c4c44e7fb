using System.Windows.Input;
using Xamarin.Forms;
using Type = Shared.Ordering.Auxiliary.Type;

namespace Shared.ViewCellModels.Dashboards
{
    /// <summary>
    /// An order type among the listed orders, with how many there are; a tap runs
    /// itemTappedCommand with this model.
    /// </summary>
    public class DashboardTypeViewCellModel
    {
        public ICommand itemTappedCommand;

        public DashboardTypeViewCellModel(Type type, int count, bool selected)
        {
            Type = type;
            Count = count;
            IsSelected = selected;
        }

        public Type Type { get; private set; }
        public int Count { get; private set; }
        public bool IsSelected { get; private set; }

        public string Text => Type.Description + " (" + Count + ")";

        public Color Backcolor => IsSelected ? Color.LightSkyBlue : Color.White;
    }
}
