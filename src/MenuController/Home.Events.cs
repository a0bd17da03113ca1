/*
 * Fills the Home page's events strip and pending leave-approval list from web service calls, and
 * sends one bulk status change for the loaded leave items. GetEventList fetches events for
 * App.MyEmployeeId, sorts them, keeps the first five and builds a tappable card for each in
 * StkForEvents. GetRecievedData replaces the local repository rows for an application key with the
 * server's items and binds them to lstLeaveApplicationForApproval through objLstLeaveLst.
 * changeStatus works on that same objLstLeaveLst, so it acts on whatever GetRecievedData last
 * loaded, and on success it deletes those items from the local repository. Each method shows an
 * alert on a null response, and on a caught exception it also writes the stack trace to Log.txt.
 */
using HRMS.ServiceLayer;
using HRMS.Interface;
using static HRMS.ServiceLayer.ServiceClasses;
using HRMS.TableAttributes;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace HRMS.MenuController
{
    [XamlFilePath("MenuController\\Home.xaml")]
    public partial class Home : ContentPage
    {
        /// <summary>
        /// Only WebException is caught here, so any other failure leaves this method to its caller,
        /// for example an EventDate that does not match dd/MM/yyyy.
        /// </summary>
        private async Task GetEventList()
        {
            try
            {
                // Hidden up front so an earlier empty result does not stay on screen when this
                // call returns events. The Flag-false branch below shows it again.
                stkForNoRecordFound_event.IsVisible = false;
                #region Web Api call and Get Event list

                // listEventCount goes out as the Count parameter, and the server decides how many
                // events come back. The code below keeps at most five of them.
                string uri = ServiceURL.GetEventList + "EmpCd=" + App.MyEmployeeId + "&Count=" + listEventCount;
                RootObject_EventList rootObjforEvent = await GetResponseFromWebService.GetResponse<RootObject_EventList>(uri);

                // A null result from GetResponse is treated as a server error. Flag false is
                // handled separately as an answer with no events.
                if (rootObjforEvent != null)
                {
                    if (rootObjforEvent.Flag == true)
                    {
                        lstEventList = new ObservableCollection<SbEventLst>();
                        // Clearing first makes each call rebuild the strip instead of adding cards
                        // after the ones from the previous call.
                        StkForEvents.Children.Clear();
                        // OrderBy is stable, so the three passes below give year descending, then
                        // month ascending, then day ascending within a month. Example: day 20 of
                        // month 1 and day 2 of month 3 in the same year come out in that order,
                        // and both come before any item from an earlier year. Only the first five
                        // after this ordering are kept. Every EventDate must match dd/MM/yyyy
                        // exactly or ParseExact throws FormatException.
                        List<SbEventLst> newlst = new List<SbEventLst>();
                        /*First order by day*/
                        newlst = rootObjforEvent.SbEventLst.OrderBy(c => DateTime.ParseExact(c.EventDate, "dd/MM/yyyy", CultureInfo.InvariantCulture).Day).ToList();
                        /*then order by month*/
                        newlst = newlst.OrderBy(c => DateTime.ParseExact(c.EventDate, "dd/MM/yyyy", CultureInfo.InvariantCulture).Month).ToList();
                        /*last order by year, latest first, and take five*/
                        newlst = newlst.OrderByDescending(c => DateTime.ParseExact(c.EventDate, "dd/MM/yyyy", CultureInfo.InvariantCulture).Year).Take(5).ToList();
                        // Builds one card per kept event: a grey-bordered container holding the
                        // image grid with its date badge, and below it the upper-cased event name.
                        for (int i = 0; i < newlst.Count; i++)
                        {
                            SbEventLst eventLstObj = new SbEventLst();
                            // Parsed again because newlst keeps the raw string. DateLabel becomes
                            // the day with no leading zero ("5", not "05"), and MonthLabel becomes
                            // the month abbreviation in the current culture.
                            DateTime _date = DateTime.ParseExact(newlst[i].EventDate, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                            eventLstObj.DateLabel = _date.Day.ToString();/*Convert the DateTime type to String Type*/
                            eventLstObj.MonthLabel = _date.ToString("MMM");
                            #region Calender Image
                            // Date badge: a square 8% of the device width, half-transparent black,
                            // with the day above the month. The month label's -10 top margin pulls
                            // it up toward the day.
                            StackLayout objStack = new StackLayout()//StkCalender
                            {
                                HeightRequest = App.DeviceWidth * 0.08,
                                WidthRequest = App.DeviceWidth * 0.08,
                                BackgroundColor = Color.Black,
                                Opacity = 0.5,
                                HorizontalOptions = LayoutOptions.Start,
                                VerticalOptions = LayoutOptions.Start,
                                Children =
                                {
                                    new Label()
                                    {
                                        Text = eventLstObj.DateLabel,
                                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                                        VerticalOptions = LayoutOptions.CenterAndExpand,
                                        HorizontalTextAlignment=TextAlignment.Center,
                                        VerticalTextAlignment=TextAlignment.Center,
                                        TextColor = Color.FromHex("#f15a23"),
                                        FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
                                    },
                                    new Label()
                                    {
                                        Margin=new Thickness(0,-10,0,0),
                                        Text = eventLstObj.MonthLabel,
                                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                                        VerticalOptions = LayoutOptions.CenterAndExpand,
                                        HorizontalTextAlignment=TextAlignment.Center,
                                        VerticalTextAlignment=TextAlignment.Center,
                                        TextColor = Color.White,
                                        FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label))
                                    }
                                }
                            };
                            // Grid children with no row or column set all share cell 0,0, and
                            // later children draw on top. So the placeholder image lies under the
                            // event image and shows wherever the event image draws nothing, and
                            // the date badge overlays both.
                            Grid objGrid = new Grid()
                            {
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                VerticalOptions = LayoutOptions.FillAndExpand,
                                Children =
                                {
                                    new Image()//imgEvent
                                    {
                                        Source="no_img_ava.png",
                                        Aspect=Aspect.AspectFill
                                    },
                                    new Image()//imgEvent
                                    {
                                        Source= newlst[i].EventPrimaryImage,
                                        Aspect=Aspect.AspectFill
                                    },
                                    objStack
                                }
                            };
                            // White panel with the image grid above one tail-truncated line of
                            // name text. ClassId holds the EventID on the view the tap recognizer
                            // is attached to, so that view, passed as sender to StackTap_Tapped,
                            // carries the event's ID.
                            StackLayout objStackForImage = new StackLayout()
                            {
                                BackgroundColor = Color.White,
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                VerticalOptions = LayoutOptions.FillAndExpand,
                                Children =
                                {
                                    objGrid,
                                    new Label()
                                    {
                                        LineBreakMode=LineBreakMode.TailTruncation,
                                        Text = newlst[i].EventName.ToUpper(),
                                        HorizontalTextAlignment=TextAlignment.Center,
                                        VerticalOptions=LayoutOptions.Center,
                                        VerticalTextAlignment=TextAlignment.Center,
                                        TextColor=Color.Black,
                                        FontAttributes=FontAttributes.None,
                                        FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label))
                                    }
                                },
                                ClassId = newlst[i].EventID
                            };
                            #endregion
                            // Outer square 25% of the device height. Its #e5e5e5 background and
                            // 1-unit padding show as a thin grey border around the white panel.
                            StackLayout objStackForContainer = new StackLayout()//Stk_column_2
                            {
                                BackgroundColor = Color.FromHex("#e5e5e5"),
                                Padding = 1,
                                WidthRequest = App.DeviceHeight * 0.25,
                                HeightRequest = App.DeviceHeight * 0.25,
                                HorizontalOptions = LayoutOptions.Start,
                                VerticalOptions = LayoutOptions.FillAndExpand,
                                Children =
                                {
                                    objStackForImage
                                }
                            };
                            // The recognizer is attached to the inner panel, not the container, so
                            // StackTap_Tapped is raised for taps on the panel itself.
                            var tapForEvent = new TapGestureRecognizer();
                            tapForEvent.Tapped += StackTap_Tapped;
                            objStackForImage.GestureRecognizers.Add(tapForEvent);
                            StkForEvents.Children.Add(objStackForContainer);
                        }
                    }
                    else
                    {
                        // Flag false is the service's answer for no events: the no-record panel is
                        // shown and no cards are built.
                        stkForNoRecordFound_event.IsVisible = true;
                    }
                }
                else
                {
                    await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
                }

                #endregion
            }
            catch (WebException webEx)
            {
                // DisplayAlert's task completes only when the alert is dismissed, so the stack
                // trace is written to Log.txt through the platform ISaveException service after
                // the user closes it.
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                await (DependencyService.Get<ISaveException>()).SaveTextAsync("Log.txt", webEx.StackTrace);
            }
        }
        /// <summary>
        /// key selects the application type sent to the service. Only "LA" has a case below, so for
        /// any other key the response is fetched but nothing local or on screen changes.
        /// </summary>
        private async Task GetRecievedData(string key)
        {
            try
            {
                #region  Web Api call and Get All Application Data
                // UserId and EmpCd are both App.MyEmployeeId, Status is fixed to P, and
                // listRecordsCount is sent as Count.
                RootObject_ApprovalList rootObjforApprovalList = await GetResponseFromWebService.GetResponse<RootObject_ApprovalList>(ServiceURL.GetLeaveApplication + "UserId=" + App.MyEmployeeId + "&EmpCd=" + App.MyEmployeeId + "&Application=" + key + "&Status=P&Count=" + listRecordsCount);

                if (rootObjforApprovalList != null)
                {
                    switch (key)
                    {
                        case "LA":
                            {
                                #region Remove All LA Data
                                // Every stored row for this key is deleted before Flag is checked.
                                // After a Flag-true response the repository holds exactly the
                                // server's items, and after a Flag-false response it holds none
                                // for this key.
                                foreach (var obj in objApplicationApprovalRepository.GetData(key))
                                {
                                    objApplicationApprovalRepository.DeleteData(obj);
                                }
                                #endregion
                                // A fresh list on each call. ApproveButton_Click,
                                // RejectButton_Click and changeStatus all read objLstLeaveLst, so
                                // from here on it holds only the current response.
                                objLstLeaveLst = new List<LeaveLst>();
                                if (rootObjforApprovalList.Flag == true)
                                {
                                    btnViewAllApplications.IsVisible = true;
                                    lstLeaveApplication.IsVisible = false;
                                    stkForNoRecordFound.IsVisible = false;
                                    lstLeaveApplicationForApproval.IsVisible = true;
                                    // The index i ties each item to its row buttons: TapId is i,
                                    // Approve_tapid is "A" + i and Reject_tapid is "R" + i. For
                                    // the third item (i = 2), the click handlers look for a button
                                    // ClassId of "A2" or "R2".
                                    for (int i = 0; i < rootObjforApprovalList.LeaveLst.Count; i++)
                                    {
                                        // The approver fields are filled in advance: Aprvby is
                                        // App.MyEmployeeId, AprvDt is now and the remark is empty.
                                        // The other data fields are copied from the server item,
                                        // and the colours and the unselected image set the row's
                                        // starting look.
                                        LeaveLst obj = new LeaveLst()
                                        {
                                            TapId = i,
                                            EmpNm = rootObjforApprovalList.LeaveLst[i].EmpNm,
                                            FromDate = rootObjforApprovalList.LeaveLst[i].FromDate,
                                            ToDate = rootObjforApprovalList.LeaveLst[i].ToDate,
                                            NoOfLeave = rootObjforApprovalList.LeaveLst[i].NoOfLeave,
                                            Reason = rootObjforApprovalList.LeaveLst[i].Reason,
                                            BgMainStackColor = Color.FromHex("#DDDDDD"),
                                            BgColor = Color.FromHex("#FFFFFF"),
                                            CheckSelect = AppResources.ImgNotificationSelectionFalse,
                                            AppNo = rootObjforApprovalList.LeaveLst[i].AppNo,
                                            Aprvby = App.MyEmployeeId,
                                            AprvDt = App.GetDate(DateTime.Now),
                                            AprvRemark = string.Empty,
                                            AprvStatus = rootObjforApprovalList.LeaveLst[i].AprvStatus,
                                            ChkEmp = rootObjforApprovalList.LeaveLst[i].ChkEmp,
                                            CompCd = rootObjforApprovalList.LeaveLst[i].CompCd,
                                            IpAddress = rootObjforApprovalList.LeaveLst[i].IpAddress,
                                            LeaveCd = rootObjforApprovalList.LeaveLst[i].LeaveCd,
                                            LocCd = rootObjforApprovalList.LeaveLst[i].LocCd,
                                            LastUpdate = DateTime.Now.ToString(),
                                            EmpCd = rootObjforApprovalList.LeaveLst[i].EmpCd,
                                            Approve_tapid="A" + i,
                                            Reject_tapid = "R" + i,
                                            Enable=true
                                        };
                                        // Each item is saved locally as it is built, so the
                                        // repository and objLstLeaveLst hold the same items in the
                                        // same order.
                                        objApplicationApprovalRepository.Save(obj);
                                        objLstLeaveLst.Add(obj);
                                    }
                                    // Assigned after the loop, so the list view binds once to the
                                    // complete list.
                                    lstLeaveApplicationForApproval.ItemsSource = objLstLeaveLst;
                                }
                                else
                                {
                                    // The no-record panel replaces both lists, and the third grid
                                    // row is centred. The view-all button is visible in both
                                    // branches.
                                    btnViewAllApplications.IsVisible = true;
                                    stkForNoRecordFound.IsVisible = true;
                                    lstLeaveApplicationForApproval.IsVisible = false;
                                    lstLeaveApplication.IsVisible = false;
                                    GrdThirdGridRow.HorizontalOptions = LayoutOptions.Center;
                                    GrdThirdGridRow.VerticalOptions = LayoutOptions.Center;
                                }
                            }
                            break;
                    }
                }
                else
                {
                    await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
                }
                #endregion
            }
            catch (WebException webEx)
            {
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                await (DependencyService.Get<ISaveException>()).SaveTextAsync("Log.txt", webEx.StackTrace);
            }
        }

        /// <summary>
        /// Sets Status on every item of objLstLeaveLst and sends the whole list in one request.
        /// Unlike the two methods above, this one catches every Exception.
        /// </summary>
        private async Task changeStatus(string Status)
        {
            try
            {
                // Select runs its lambda only when the sequence is enumerated. ToList forces that,
                // so every item's AprvStatus equals Status before serialization.
                objLstLeaveLst = objLstLeaveLst.Select(c => { c.AprvStatus = Status; return c; }).ToList();

                // The list goes as JSON in the Lst query parameter of a GET request. The
                // serialized text is trimmed, every backslash is removed, and the result is
                // URL-escaped with Uri.EscapeDataString.
                RootObject rootObj_Accept = await GetResponseFromWebService.GetResponse<RootObject>("http://service.example/Service1.asmx/Application_Approval?Lst=" + Uri.EscapeDataString(Newtonsoft.Json.JsonConvert.SerializeObject(objLstLeaveLst).Trim().Replace(@"\", string.Empty)));

                if (rootObj_Accept != null)
                {
                    // Success is upper-cased before comparing, so "True" and "true" both count. A
                    // null Success throws here and ends in the catch below.
                    if (rootObj_Accept.Success.ToUpper() == "TRUE")
                    {
                        /*Delete Data from local Db*/
                        for (int i = 0; i < objLstLeaveLst.Count; i++)
                        {
                            // Removes each item just sent from the local repository, then passes
                            // "PE" to App.UpdateHomeScreensData.
                            objApplicationApprovalRepository.DeleteData(objLstLeaveLst[i]);
                        }
                        App.UpdateHomeScreensData("PE");
                    }
                    else if (rootObj_Accept.Message == "Somge thing went wrong")
                    {
                        // Only this exact message swaps the middle grid for the status-details
                        // grid. Any other non-success message leaves the screen as it is, with no
                        // alert.
                        GrdMID.IsVisible = false;
                        GrdStatusDetails.IsVisible = true;
                    }
                }
                else
                {
                    await DisplayAlert(AppResources.LError, AppResources.LServerError, "OK");
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                await (DependencyService.Get<ISaveException>()).SaveTextAsync("Log.txt", ex.StackTrace);

            }
        }
    }
}
