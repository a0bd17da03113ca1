/*
 * A tappable option whose checked state raises CheckedChanged only when the value actually
 * changes. A tap can only check it, so unchecking is left to its owner, such as
 * BindableRadioGroup.
 */
using System;
using Xamarin.Forms;

namespace HRMS.Controls.CustomRadioButton
{
    /// <summary>
    /// One option of a BindableRadioGroup. A tap checks it.
    /// </summary>
    public class CustomRadioButton : Xamarin.Forms.View
    {
        string text;
        bool isChecked;

        public event EventHandler CheckedChanged;

        public CustomRadioButton()
        {
            // This replaces the base Id, which is hidden by the new declaration below.
            Id = -1;
            TapGestureRecognizer tapGesture = new TapGestureRecognizer();
            // Tapping a button that is already checked changes nothing, because the setter returns
            // early on an equal value.
            tapGesture.Tapped += (sender, e) => IsChecked = true;
            GestureRecognizers.Add(tapGesture);
        }

        // Index of the option in the group (-1: not in a group).
        public new int Id { get; set; }

        public string Text
        {
            get { return text; }
            set
            {
                text = value;
                OnPropertyChanged(nameof(Text));
            }
        }

        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                // Skipping equal values keeps the property and CheckedChanged notifications from
                // firing twice.
                if (isChecked == value)
                    return;
                isChecked = value;
                OnPropertyChanged(nameof(IsChecked));
                CheckedChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
