/*
 * Builds one radio button per string of ItemsSource and keeps at most one of them checked. Every
 * button's CheckedChanged goes to one shared handler, which unchecks the rest and then raises the
 * group's CheckedChanged with the button's position. Setting ItemsSource again unhooks and removes
 * the old buttons before the new ones are built.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace HRMS.Controls.CustomRadioButton
{
    /// <summary>
    /// A group of radio buttons, one per item of ItemsSource. Checking one unchecks the others
    /// and raises CheckedChanged with the checked button as sender and its index.
    /// </summary>
    public class BindableRadioGroup : StackLayout
    {
        IEnumerable<string> itemsSource;
        readonly List<CustomRadioButton> radioButtons = new List<CustomRadioButton>();

        public event EventHandler<int> CheckedChanged;

        public IEnumerable<string> ItemsSource
        {
            get { return itemsSource; }
            set
            {
                itemsSource = value;
                CreateButtons();
            }
        }

        void CreateButtons()
        {
            foreach (CustomRadioButton radioButton in radioButtons)
            {
                // Unhooked first so that buttons from the old list can no longer call back into
                // the group.
                radioButton.CheckedChanged -= RadioButton_CheckedChanged;
            }
            radioButtons.Clear();
            Children.Clear();

            if (itemsSource == null)
                return;

            int index = 0;
            foreach (string item in itemsSource)
            {
                // Id is the button's position in the list, so equal texts still get distinct
                // indexes; for example, the third item gets 2.
                CustomRadioButton radioButton = new CustomRadioButton { Id = index, Text = item };
                radioButton.CheckedChanged += RadioButton_CheckedChanged;
                radioButtons.Add(radioButton);
                Children.Add(radioButton);
                index++;
            }
        }

        void RadioButton_CheckedChanged(object sender, EventArgs e)
        {
            CustomRadioButton checkedButton = (CustomRadioButton)sender;
            // Unchecking events end here, including the ones raised by the loop below when it
            // clears the other buttons.
            if (!checkedButton.IsChecked)
                return;

            foreach (CustomRadioButton radioButton in radioButtons)
            {
                if (radioButton != checkedButton)
                    radioButton.IsChecked = false;
            }
            CheckedChanged?.Invoke(checkedButton, checkedButton.Id);
        }
    }
}
