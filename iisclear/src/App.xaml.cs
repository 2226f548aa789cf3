using System.Windows;

namespace iisclear
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        private void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            // Shown instead of closing unseen, e.g. without IIS or administrator rights.
            AppUtil.msgWarning(e.Exception.Message);
            e.Handled = true;
        }
    }
}
