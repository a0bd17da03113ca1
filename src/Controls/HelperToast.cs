using System;

namespace HRMS.Controls
{
    /// <summary>
    /// Shows a short text to the user for a moment (a toast).
    /// Xamarin.Forms has no toast, so the message is handed to the platform head,
    /// which subscribes to Shown and shows it in its own way.
    /// </summary>
    public static class HelperToast
    {
        public static event Action<string> Shown;

        public static void LongMessage(string message)
        {
            Show(message);
        }

        public static void ShortMessage(string message)
        {
            Show(message);
        }

        static void Show(string message)
        {
            Shown?.Invoke(message);
        }
    }
}
