using Xamarin.Forms;

namespace HRMS.Controls
{
    /// <summary>
    /// Editor of the travel expense remarks (its border is drawn by the platform renderer).
    /// </summary>
    public class CustomEditor1 : Editor
    {
    }
}
