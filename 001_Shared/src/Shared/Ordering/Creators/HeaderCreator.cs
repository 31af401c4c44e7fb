using System.Threading.Tasks;
using Shared.Ordering.Headers.Architects;
using Shared.Ordering.Headers.Base;
using Shared.Setup;
using Xamarin.Forms;
using static Shared.Delegates.Delegates;

namespace Shared.Ordering.Creators
{
    /// <summary>
    /// Leads the rep through creating a header: the customer, the order types, then the order.
    /// </summary>
    public class HeaderCreator
    {
        private INavigation navigation;
        private Settings settings;
        private HeaderArchitect architect;
        private OnHeaderCreatedDelegate onHeaderCreated;

        public HeaderCreator(INavigation navigation, Settings settings, HeaderArchitect architect, OnHeaderCreatedDelegate onHeaderCreated = null)
        {
            this.navigation = navigation;
            this.settings = settings;
            this.architect = architect;
            this.onHeaderCreated = onHeaderCreated;
        }

        public void Next()
        {
        }

        public Task<Header> AutomateCreation(Settings settings, string[] orderTypes)
        {
            return Task.FromResult<Header>(null);
        }
    }
}
