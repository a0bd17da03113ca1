using HRMS.Controls;
using HRMS.Interface;
using Xamarin.Forms;

namespace HRMS.MenuController
{
    /// <summary>
    /// Reports problems with the web service for the dashboard. One instance is kept in
    /// Application.Current.Properties["ServiceConnectionError"] (set by App).
    /// </summary>
    public class ServiceConnError
    {
        // Writes the message, with the page and the method it came from, to the app's log file.
        public void GetStackRecord(string message, string className, string method)
        {
            DependencyService.Get<ISaveException>().SaveTextAsync(App.FileName, className + "." + method + ": " + message);
        }

        // Tells the user.
        public void msg(string message)
        {
            HelperToast.ShortMessage(message);
        }
    }
}
