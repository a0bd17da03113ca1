using Xamarin.Forms;

namespace HRMS.CustomControl
{
    /// <summary>
    /// Base page of the login screen. The platform renderer resizes a page of this type when the
    /// on-screen keyboard shows, so the fields stay visible; the shared code adds nothing to ContentPage.
    /// </summary>
    public class KeyboardResizingAwareContentPage : ContentPage
    {
    }
}
