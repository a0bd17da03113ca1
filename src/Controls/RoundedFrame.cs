using Xamarin.Forms;

namespace HRMS.Controls
{
    /// <summary>
    /// Frame with rounded corners (the corners are drawn by the platform renderer).
    /// </summary>
    public class RoundedFrame : Frame
    {
    }
}
