using System;
using Xamarin.Forms;

namespace HRMS.Controls
{
    /// <summary>
    /// Round button of the dashboard calendar; Date is the day the button stands for.
    /// </summary>
    public class ButtonRound : Button
    {
        public DateTime Date { get; set; }
    }
}
