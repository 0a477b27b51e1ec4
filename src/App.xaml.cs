using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Markup;

namespace MiningTimer
{
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            // Makes bindings format numbers and dates with the user's current culture instead of
            // the WPF default en-US. This must run before any FrameworkElement is created, so it
            // comes before base.OnStartup raises Startup, whose handler creates the main window.
            FrameworkElement.LanguageProperty.OverrideMetadata(
                typeof(FrameworkElement),
                new FrameworkPropertyMetadata(
                    XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag)));
            base.OnStartup(e);
        }

        private static Mutex mutex;
        private bool ownsMutex;

        /// <summary>
        /// A named system mutex limits the app to one running copy. Only the first copy creates the
        /// main window; a later copy shows an error and shuts down.
        /// </summary>
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            mutex = new Mutex(true, "C5BB38E8-702D-4F73-964A-5CDEB2751B03", out ownsMutex);
            if (ownsMutex)
            {
                new MainWindow().Show();
                return;
            }
            else
            {
                MessageBox.Show("Another Instance of MiningTimer is running!",
                "Error",
                MessageBoxButton.OK,
                MessageBoxImage.Hand);
            }

            Current.Shutdown();
        }

        /// <summary>
        /// Release only if this process owns the mutex, because releasing an unowned mutex throws.
        /// It must be released on the thread that acquired it.
        /// </summary>
        private void Application_Exit(object sender, ExitEventArgs e)
        {
            // Have to be on STA state
            if (mutex != null)
            {
                if (ownsMutex)
                {
                    mutex.ReleaseMutex();
                }
                mutex.Close();
            }
        }
    }
}
