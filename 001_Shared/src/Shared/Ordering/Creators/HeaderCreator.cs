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

        /// <summary>
        /// Not written yet: the creation steps come with the customer and order type screens.
        /// </summary>
        public void Next()
        {
        }

        /// <summary>
        /// Not written yet: it comes with the order type lookup; until then no header is made.
        /// </summary>
        public Task<Header> AutomateCreation(Settings settings, string[] orderTypes)
        {
            return Task.FromResult<Header>(null);
        }
    }
}
