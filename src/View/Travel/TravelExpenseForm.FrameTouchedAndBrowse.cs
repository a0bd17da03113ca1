/*
 * Handles taps on a travel expense page. Tapping a city frame pushes an AutoCompleteView scoped by
 * AppFindObj's country and state. A browse button opens an attachment popup. Both handlers do
 * nothing while MainIndicator is running, and browsing also waits until no text field has focus.
 */
using static HRMS.ServiceLayer.ServiceClasses;
using Plugin.Media;
using System;
using System.Threading.Tasks;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;
using Plugin.Geolocator;
using System.ComponentModel;
using System.Net.NetworkInformation;
using Rg.Plugins.Popup.Extensions;

namespace HRMS
{
    [DesignTimeVisible(false)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TravelExpenseForm : ContentPage
    {
        /// <summary>
        /// ALL TouchEffect to Open The 
        /// AutoCompleteView by All MODE(Non Visited) Page
        /// </summary>
        async void OnFrameTouched_A_B_C_D_E_F(object sender, EventArgs e)
        {
            if (MainIndicator.IsRunning)
                return;
            var _Sender = sender as Frame;
            // The tapped frame stays disabled until the push finishes, so repeated taps cannot
            // stack pages.
            _Sender.IsEnabled = false;

            if (_Sender.ClassId != null && _Sender.ClassId == "Select Travel City")
            {
                // Checks the top of the navigation stack so a second AutoCompleteView is not
                // pushed over one already showing.
                if ((Navigation.NavigationStack[Navigation.NavigationStack.Count - 1]).GetType() != typeof(AutoCompleteView))
                    await Navigation.PushAsync(new AutoCompleteView(_Sender.ClassId, AppFindObj.CountryID, AppFindObj.StateId)).ConfigureAwait(true);
            }

            _Sender.IsEnabled = true;

            _Sender = null;

        }

        async void OnBrowse_A_B_C_D_E_F(object sender, EventArgs e)
        {
            // Browsing is skipped while busy or while any details, amount, lodging-days or
            // distance field has focus.
            if (MainIndicator.IsRunning || EditorDetails_A.IsFocused
                || EditorDetails_B.IsFocused || EditorDetails_C.IsFocused
                || EditorDetails_D.IsFocused || EditorDetails_E.IsFocused
                || EditorDetails_F.IsFocused || TxtAmount_A.IsFocused
                || TxtAmount_B.IsFocused || TxtExpenseAmount_C.IsFocused
                || TxtExpenseAmount_D.IsFocused || TxtAmount_E.IsFocused
                || TxtExpenseAmount_F.IsFocused || TxtLodgingDays_C.IsFocused || TxtDistance_E.IsFocused)
                return;

            // All six browse buttons are disabled together, so no second popup can be pushed
            // during this push.
            BtnBrowse_A.IsEnabled = false;
            BtnBrowse_B.IsEnabled = false;
            BtnBrowse_C.IsEnabled = false;
            BtnBrowse_D.IsEnabled = false;
            BtnBrowse_E.IsEnabled = false;
            BtnBrowse_F.IsEnabled = false;

            _AttachmentPopup = new AttachementPopup();

            // The handlers are crossed: showing the popup runs the page's OnDisappearing, and
            // closing it runs OnAppearing.
            _AttachmentPopup.Disappearing += delegate { OnAppearing(); };
            _AttachmentPopup.Appearing += delegate { OnDisappearing(); };

            await Navigation.PushPopupAsync(_AttachmentPopup, false);
            

            // The buttons are re-enabled when the push returns, not when the popup closes.
            BtnBrowse_A.IsEnabled = true;
            BtnBrowse_B.IsEnabled = true;
            BtnBrowse_C.IsEnabled = true;
            BtnBrowse_D.IsEnabled = true;
            BtnBrowse_E.IsEnabled = true;
            BtnBrowse_F.IsEnabled = true;
        }
    }
}
