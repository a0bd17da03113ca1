using System;
using Xamarin.Forms;

namespace HRMS.MenuController
{
    /// <summary>
    /// The check-in part of the dashboard.
    /// </summary>
    public static class MapSection
    {
        // The check-in button: opens the check-in page over the page the button sits on.
        public static EventHandler btn_CheckIn_Clicked = async (sender, e) =>
        {
            Element element = sender as Element;
            while (element != null && !(element is Page))
            {
                element = element.Parent;
            }
            Page page = element as Page;
            if (page != null)
            {
                await page.Navigation.PushAsync(new CheckInOut());
            }
        };
    }
}
