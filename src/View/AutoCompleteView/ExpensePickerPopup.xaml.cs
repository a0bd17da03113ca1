/*
 * Shows a popup where the user picks an expense category by tapping one of several tagged layouts,
 * and records the choice in App.ExpenseType. A tap on ClassId "A" through "F" maps to type 0
 * through 5. Static flags on TravelExpenseForm record whether the popup closed without a new
 * choice. A tap, a background click and the back button each pop all popups. Before the popup
 * disappears, its frame shrinks in height.
 */
using FFImageLoading.Forms;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace HRMS
{
    public partial class ExpensePickerPopup : PopupPage
    {
        public ExpensePickerPopup()
        {
            InitializeComponent();
        }

        protected override async Task OnAppearingAnimationEnd()
        {
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // A HeightRequest of -1 clears the fixed height left by the hide animation, so the
            // frame sizes to its content again when the popup reappears.
            FrameContainer.HeightRequest = -1;
            // The close image starts rotated, shrunk and fully transparent.
            CloseImage.Rotation = 30;
            CloseImage.Scale = 0.3;
            CloseImage.Opacity = 0;
        }

        protected override async Task OnDisappearingAnimationBegin()
        {
            var taskSource = new TaskCompletionSource<bool>();
            var heightRequest = FrameContainer.Height;
            // Animates the frame from its rendered height down to 170 over 250 ms, updating every
            // 16 ms. The completion waits 300 ms more before finishing the task, so the
            // disappearance waits until the shrink has ended.
            FrameContainer.Animate("HideAnimation",
            d => { FrameContainer.HeightRequest = d; },
            heightRequest, 170, 16, 250, null, async (d, b) =>
            {
                await Task.Delay(300);
                taskSource.TrySetResult(true);
            });
            await taskSource.Task;
        }

        void OnCloseButtonTapped(object sender, EventArgs e)
        {
            // The cast assumes the tapped element is a StackLayout whose ClassId names the
            // category.
            var imageButton = sender as StackLayout;
            if (!String.IsNullOrEmpty(imageButton.ClassId))
            {
                // Both flags are reset first, and FromPopUp is set again only when the tapped type
                // is already current. For example, with ExpenseType 2, tapping "C" leaves the type
                // at 2 and sets FromPopUp to true. Tapping "D" changes the type to 3 and leaves
                // FromPopUp false. An unmatched ClassId leaves both flags false, while an empty
                // ClassId leaves them untouched.
                TravelExpenseForm.FromPopUp = false;
                TravelExpenseForm.FromAttachmentPopup = false;
                switch (imageButton.ClassId)
                {
                    case "A":
                        if (!App.ExpenseType.Equals(0))
                        {
                            App.ExpenseType = 0;

                        }
                        else
                        {
                            TravelExpenseForm.FromPopUp = true;
                        }
                        break;
                    case "B":
                        if (!App.ExpenseType.Equals(1))
                        {
                            App.ExpenseType = 1;
                        }
                        else
                        {
                            TravelExpenseForm.FromPopUp = true;
                        }

                        break;
                    case "C":
                        if (!App.ExpenseType.Equals(2))
                        {
                            App.ExpenseType = 2;
                        }
                        else
                        {
                            TravelExpenseForm.FromPopUp = true;
                        }

                        break;
                    case "D":
                        if (!App.ExpenseType.Equals(3))
                        {
                            App.ExpenseType = 3;
                        }
                        else
                        {
                            TravelExpenseForm.FromPopUp = true;
                        }
                        break;
                    case "E":
                        if (!App.ExpenseType.Equals(4))
                        {
                            App.ExpenseType = 4;
                        }
                        else
                        {
                            TravelExpenseForm.FromPopUp = true;
                        }
                        break;
                    case "F":
                        if (!App.ExpenseType.Equals(5))
                        {
                            App.ExpenseType = 5;
                        }
                        else
                        {
                            TravelExpenseForm.FromPopUp = true;
                        }

                        break;
                    default:
                        break;

                }
            }
            // Closes the popup whether or not a category matched.
            CloseAllPopup();
        }


        protected override bool OnBackgroundClicked()
        {
            CloseAllPopup();
            TravelExpenseForm.FromAttachmentPopup = false;
            // Dismissing without a choice is flagged the same way as re-picking the current type.
            TravelExpenseForm.FromPopUp = true;
            return false;
        }

        async void CloseAllPopup()
        {

            // Callers do not await this, so the flags they set afterwards are written while the
            // pop may still be running.
            await Navigation.PopAllPopupAsync();
        }

        protected override bool OnBackButtonPressed()
        {
            CloseAllPopup();
            TravelExpenseForm.FromAttachmentPopup = false;
            TravelExpenseForm.FromPopUp = true;
            // Returning true marks the back press as handled, so the platform performs no back
            // navigation of its own.
            return true;
        }
    }
}
