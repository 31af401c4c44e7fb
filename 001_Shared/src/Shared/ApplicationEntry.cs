using Shared.Views.Startup;

namespace Shared
{
    /// <summary>
    /// Starts the app's flow: the startup page, which opens activation or the home screen.
    /// </summary>
    public class ApplicationEntry
    {
        public void Start(App app)
        {
            app.MainPage = new StartupSplashView();
        }
    }
}
