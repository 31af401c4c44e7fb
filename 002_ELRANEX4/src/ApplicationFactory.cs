/*
 * Builds the app for this brand by passing a new BrandEltetia to App, with null as its second
 * constructor argument.
 */
using Shared;
using Shared.Customization;

namespace ELRANEX4
{
    public class ApplicationFactory : IApplicationFactory
    {
        public App Create()
        {
            return new App(new BrandEltetia(), null);
        }
    }
}
