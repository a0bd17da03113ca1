using Xamarin.Forms;

namespace HRMS.Controls
{
    /// <summary>
    /// ScrollView of the travel expense form's pickers; the page scrolls it from its tap handler.
    /// </summary>
    public class ScrollViewExdend : ScrollView
    {
    }
}
