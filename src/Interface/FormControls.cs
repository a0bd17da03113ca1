using Xamarin.Forms;

namespace HRMS.Interface
{
    // Form controls used in the pages' XAML (xmlns:controls="clr-namespace:HRMS.Interface").
    // Their look is drawn by the platform renderers; in the shared code they behave as their base controls.

    public class MyPicker : Picker
    {
    }

    public class DPPicker : DatePicker
    {
    }

    public class TPPicker : TimePicker
    {
    }

    public class MyEditor : Editor
    {
    }
}
