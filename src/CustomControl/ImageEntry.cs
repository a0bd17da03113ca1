using System;
using Xamarin.Forms;

namespace HRMS.CustomControl
{
    /// <summary>
    /// Entry of the app's forms: re-raises Completed and TextChanged as EntryCompleted and EntryTextChanged,
    /// the events the pages subscribe to.
    /// </summary>
    public class ImageEntry : Entry
    {
        public event EventHandler EntryCompleted;
        public event EventHandler<TextChangedEventArgs> EntryTextChanged;

        public ImageEntry()
        {
            Completed += (sender, e) => EntryCompleted?.Invoke(this, e);
            TextChanged += (sender, e) => EntryTextChanged?.Invoke(this, e);
        }
    }
}
