/*
 * Shows a popup over TravelExpenseForm where the user picks an attachment source, and passes the
 * result back through static fields on that form. A tap on a source option sets
 * FromAttachmentPopup and AttachmentType, then removes every open popup. Cancel, a background tap
 * and the back button also close all popups, but set FromAttachmentPopup to false so the form can
 * tell that no source was chosen. All paths set FromPopUp to true.
 */
using System;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;

namespace HRMS
{
    public partial class AttachementPopup : PopupPage
    {
        public AttachementPopup()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            //Set values to run animation;
            FrameContainer.HeightRequest = -1;
            CloseImage.Rotation = 30f;
            CloseImage.Scale = 0.3;
            CloseImage.Opacity = 0;
        }

        protected override async Task OnAppearingAnimationEnd()
        {
        }
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // The frame is always half the width the page receives.
            FrameContainer.WidthRequest = width * 0.5;
        }

        protected override async Task OnDisappearingAnimationBegin()
        {
            var taskSource = new TaskCompletionSource<bool>();

            var animationHeight = FrameContainer.Height;

            //Run closing animation once the animation is ended, then set value true to taskSource.
            this.FrameContainer.Animate("HideAnimation", (d) =>
            {
                FrameContainer.HeightRequest = d;
            }, animationHeight, animationHeight, 16, 250, null, async (d, b) =>
            {
                await Task.Delay(300);
                taskSource.TrySetResult(true);
            }, null);

            await taskSource.Task;
        }

        /// <summary>
        /// Each option is a StackLayout whose ClassId names it; "Photo" is stored as "Gallery". An
        /// unmatched ClassId still sets both flags but leaves AttachmentType as it was.
        /// </summary>
        void OnCloseButtonTapped(object sender, EventArgs e)
        {
            var source = sender as StackLayout;
            if (!string.IsNullOrEmpty(source.ClassId))
            {
                TravelExpenseForm.FromAttachmentPopup = true;
                TravelExpenseForm.FromPopUp = true;
                switch (source.ClassId)
                {
                    case "Camera":
                        TravelExpenseForm.AttachmentType = "Camera";
                        break;
                    case "Photo":
                        TravelExpenseForm.AttachmentType = "Gallery";
                        break;
                    case "PDF":
                        TravelExpenseForm.AttachmentType = "PDF";
                        break;
                }
                CloseAllPopup();
            }
        }

        void btnCancelClicked(object sender, EventArgs e)
        {
            CloseAllPopup();
            TravelExpenseForm.FromPopUp = true;
            TravelExpenseForm.FromAttachmentPopup = false;
        }

        //Close when BackgroundClicked is fired
        protected override bool OnBackgroundClicked()
        {
            CloseAllPopup();
            TravelExpenseForm.FromPopUp = true;
            TravelExpenseForm.FromAttachmentPopup = false;
            return false;
        }

        /// <summary>
        /// async void: callers go on without waiting, so the flags that follow a call are set while
        /// the pop is still running.
        /// </summary>
        async void CloseAllPopup()
        {
            await Navigation.PopAllPopupAsync();
        }

        protected override bool OnBackButtonPressed()
        {
            CloseAllPopup();
            TravelExpenseForm.FromPopUp = true;
            TravelExpenseForm.FromAttachmentPopup = false;
            // Returning true tells Xamarin.Forms the back press was handled, so no default back
            // navigation follows.
            return true;
        }
    }
}
