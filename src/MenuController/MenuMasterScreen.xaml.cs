/*
 * Builds a side-menu screen whose groups come from one static list, built once, in which each
 * group is also a collection of child entries. A display copy of that list is rebuilt whenever
 * expansion changes: only expanded groups keep their children, and the copy is bound to the
 * grouped list. Tapping a group header either navigates or toggles the group's Expanded flag and
 * rebuilds the copy. To navigate, the code sets Detail to a new NavigationPage around a page
 * created from the group's target type, or logs out when that type is the login page. Tapping a
 * child entry creates its target page the same way, and the constructor fills the profile header
 * from the stored record and shows the app version.
 */
using HRMS.Login;
using HRMS.View;
using HRMS.View.Attendance_PaySlip;
using HRMS.View.CompanyCommunication;
using HRMS.View.Miscellaneous;
using HRMS.View.Notification;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using HRMS.Interface;

namespace HRMS.MenuController
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuMasterScreen : MasterDetailPage
    {
        public MenuMasterScreen(bool FromNotification = false)
        {
            // Must run first, because every later step here uses named elements such as
            // GroupedView, lblVersion and ImgProfilePhoto.
            InitializeComponent();
            // Holds the same static collection, not a copy, so Expanded toggles are written onto
            // the shared group objects and persist across instances of this screen.
            this._allGroups = FoodGroup.All;
            this.BindProfileFromDatabase();
            // Depends on _allGroups being assigned on the line above, since it iterates that list.
            this.UpdateListContent();
            // The version text comes from the platform-specific implementation registered with
            // DependencyService.
            IGetAppVersion appVersion = DependencyService.Get<IGetAppVersion>();
            lblVersion.Text = "App Version : V" + appVersion.GetMyAppVersion();
        }

        /// <summary>
        /// The sender's CommandParameter is a group from the display copy, so its index is looked
        /// up in _expandedGroups. Both collections are built in the same order, so that index also
        /// addresses the original group in _allGroups.
        /// </summary>
        private void HeaderTapped(object sender, EventArgs args)
        {
            var indexHeader = _expandedGroups.IndexOf((FoodGroup)((Button)sender).CommandParameter);
           
            // The flag is toggled before Show is checked, so it flips for groups that navigate as
            // well as for those that expand.
            _allGroups[indexHeader].Expanded = !_allGroups[indexHeader].Expanded;
            var temp = _expandedGroups.ElementAt(indexHeader);
            if (temp != null && !temp.Show)
            {
                // Closing the menu pane before switching Detail makes the new page appear
                // uncovered.
                IsPresented = false;
                // The login type is handled by SideMenu.LogOut instead of being created like the
                // other pages.
                if (temp.TargetType == typeof(LoginPage))
                    SideMenu.LogOut();
                else
                    Detail = new NavigationPage((Page)Activator.CreateInstance(temp.TargetType));
            }
            this.UpdateListContent();
        }


        /// <summary>
        /// The group index is parsed from the Grid's ClassId string, so ClassId "3" selects the
        /// fourth group. Unlike HeaderTapped, only groups with Show true are toggled here; the rest
        /// navigate. Any exception, from parsing, an out-of-range index or page construction, is
        /// caught and discarded.
        /// </summary>
        void GridHeader_Pressed(object sender, EventArgs args)
        {
            try
            {
                var indexHeader = Convert.ToInt32((sender as Grid).ClassId);
                var temp = _expandedGroups.ElementAt(indexHeader);
                if (temp != null && !temp.Show)
                {
                    IsPresented = false;
                    if (temp.TargetType == typeof(LoginPage))
                        SideMenu.LogOut();
                    else
                        Detail = new NavigationPage((Page)Activator.CreateInstance(temp.TargetType));
                }
                else if (temp != null && temp.Show)
                {
                    // The index was taken against _expandedGroups, but the toggle is applied to
                    // the matching original in _allGroups so it survives the rebuild below.
                    _allGroups[indexHeader].Expanded = !_allGroups[indexHeader].Expanded;
                    this.UpdateListContent();
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Creates a fresh display group for every original, copying its header properties, and
        /// adds children only when the original is expanded, so a collapsed group shows as an empty
        /// section header. For example, with only group "1" expanded the list shows 12 headers and
        /// only that group's entries. Reassigning ItemsSource makes the ListView redraw from the
        /// new collection.
        /// </summary>
        private void UpdateListContent()
        {
            this._expandedGroups = new ObservableCollection<FoodGroup>();
            foreach (var group in this._allGroups)
            {
                // Expanded is passed through so each copy's StateIcon arrow matches the original's
                // state.
                var newGroup = new FoodGroup(group.FoodCount, group.Title, group.Menuimage, group.Show, group.TargetType, group.menushow, group.Expanded);
                if (group.Expanded)
                {
                    foreach (var food in group)
                    {
                        newGroup.Add(food);
                    }
                }
                this._expandedGroups.Add(newGroup);
            }
            GroupedView.ItemsSource = this._expandedGroups;
        }

        /// <summary>
        /// An image cell that reads its binding context as a Food each time the context changes,
        /// after the base handler has run.
        /// </summary>
        private class FoodImageCell : ImageCell
        {
            protected override void OnBindingContextChanged()
            {
                base.OnBindingContextChanged();

                var actor = (Food)BindingContext;
            }
        }
        /// <summary>
        /// The master list with all children; it is the list the toggles write to.
        /// </summary>
        ObservableCollection<FoodGroup> _allGroups;
        /// <summary>
        /// The display copy that UpdateListContent replaces on each change; header handlers index
        /// into it.
        /// </summary>
        ObservableCollection<FoodGroup> _expandedGroups;

        /// <summary>
        /// Acts both as a section header and as the list of its child entries. Because the class
        /// lists INotifyPropertyChanged again, bindings that subscribe through that interface
        /// attach to the PropertyChanged event declared below, which is raised only for Expanded
        /// and StateIcon.
        /// </summary>
        public class FoodGroup : ObservableCollection<Food>, System.ComponentModel.INotifyPropertyChanged
        {
            public string Title { get; set; }

            /// <summary>
            /// Returns Title unchanged; the static setup compares menu titles against this
            /// property.
            /// </summary>
            public string TitleWithItemCount
            {
                get { return this.Title; }
            }
            public bool Show { get; set; }
            public string Menuimage { get; set; }

            bool _expanded;
            /// <summary>
            /// Notifies only on a real change, and also raises StateIcon because that arrow is
            /// derived from this flag.
            /// </summary>
            public bool Expanded
            {
                get { return this._expanded; }
                set
                {
                    if (this._expanded != value)
                    {
                        this._expanded = value;
                        this.OnPropertyChanged("Expanded");
                        this.OnPropertyChanged("StateIcon");
                    }
                }
            }
            public string StateIcon
            {
                // Has no field of its own; it is recomputed from Expanded whenever bindings reread
                // it after the notification.
                get { return this.Expanded ? "gray_arrow_down.png" : "gray_arrow.png"; }
            }

            /// <summary>
            /// Built once by the static constructor the first time FoodGroup is touched, here
            /// through the screen's constructor.
            /// </summary>
            public static ObservableCollection<FoodGroup> All { private set; get; }

            /// <summary>
            /// Holds the group's position as a string from "0" to "11"; the per-pname branches
            /// below select groups by this value.
            /// </summary>
            public string FoodCount { get; set; }

            /// <summary>
            /// Declares twelve groups in order. Every group with Show true has children and only
            /// expands, while every group with Show false has none and navigates to its TargetType.
            /// App.pname is read only here, once, so a later change to it does not alter the menu.
            /// </summary>
            static FoodGroup()
            {
                var groups = new ObservableCollection<FoodGroup>
                    {
                    new FoodGroup ("0","Home", "home_icon.png",false,typeof(Home),"45",false),

                         new FoodGroup ("1",AppResources.LAttendancePaySlip, "attendance_payslip_icon.png", true, typeof(Home),"45",false)
                        {
                                new Food { Name = AppResources.LAttendanceCalendar, Icon = "attendance_cale_icon.png", TargetType = typeof(AttendanceCalendar) },
                                new Food { Name = AppResources.LAttendanceTable, Icon = "attendance_table_icon.png", TargetType = typeof(AttendanceTable_New) },
                                new Food { Name = AppResources.LPaySlip, Icon = "payslip_icon.png", TargetType = typeof(Payslip) },
                                new Food { Name = AppResources.LTimeSheetSubMenu, Icon = "timesheet_entryform_icon.png", TargetType = typeof(TimeSheetEntryForm) },
                                new Food { Name = AppResources.LTimeSheetRecordSubMenu, Icon = "timesheet_rec_icon.png", TargetType = typeof(TimeSheetRecord_New) },
                                new Food { Name = AppResources.TitleHolidayList, Icon = "holiday_list_icon.png", TargetType = typeof(HolidayList) },
                                
                        },
                          new FoodGroup ("2",AppResources.LMyProfile,"profile_icon.png",false,typeof(MyProfile),"45",false),
                        new FoodGroup ("3",AppResources.LApplicationStatus, "app_status_icon.png",true,null,"45",false)
                       {
                                new Food { Name = AppResources.LStatus, Icon = "appform_icon.png",TargetType = typeof(ApplicationStatus) },
                                new Food { Name = AppResources.LApplication, Icon = "status_icon.png",TargetType = typeof(ApplicationForms) },
                                new Food { Name = AppResources.TitleApplicationApproval, Icon = "application_approval.png", TargetType = typeof(ApplicationApproval) },
                        },
                            new FoodGroup ("4",AppResources.TitleResourceManagement, "resources_management_icon.png",true,null,"45",false)
                        {
                                new Food { Name = AppResources.LResourceBookingSubMenu, Icon = "resource_bookingform_icon.png",TargetType = typeof(ResourceBookingForm) },
                                new Food { Name = AppResources.LResourceBookedSubMenu, Icon = "resource_booking_icon.png",TargetType = typeof(BookedResources) },

                        },
                           new FoodGroup ("5",AppResources.LTravelManagementMainMenu, "travel_management_icon.png",true,null,"45",false)
                        {
                                new Food { Name = "Travel Application", Icon = "travel_appform_icon.png", TargetType = typeof(TravelApplicationForm) },
                                new Food { Name = "Expense Application", Icon = "travel_applist_icon.png", TargetType = typeof(TravelExpenseList) },
                                new Food { Name = "Expense Statement PDF", Icon = "expense_pdf.png", TargetType = typeof(TravelExpenseStatementPdf) },

                        },
                        new FoodGroup ("6",AppResources.LCompanyCommunication,"comp_commu_icon.png" ,true,null,"45",false)
                        {
                                new Food { Name = AppResources.LEventList, Icon = "listof_events_icon.png" ,TargetType = typeof(ListOfEvent_New) },
                                new Food { Name = AppResources.LDocument, Icon = "document_icon.png",TargetType = typeof(document_New) },
                                new Food { Name = AppResources.LOpinionPoll, Icon = "opinion_poll_icon.png",TargetType = typeof(Opinion_Poll) },
                                new Food { Name = AppResources.LNewsLetter, Icon = "newsletter_icon.png" ,TargetType = typeof(NewsLetter) },
                                new Food { Name = AppResources.LCareer, Icon = "career_icon.png",TargetType = typeof(Career_New) },
                        },
                        new FoodGroup ("7",AppResources.LMiscellaneous, "miscellaneous_icon.png",true, null,"45",false)
                        {
                                new Food { Name = AppResources.LSuggestionBox, Icon = "suggestion_box_icon.png" ,TargetType = typeof(SuggestionBox) },
                                new Food { Name = AppResources.LAwardMemo, Icon = "award_memo_icon.png" ,TargetType = typeof(AwardMemo) },
                        },
                        new FoodGroup ("8",AppResources.LNotification,"notification_icon.png",false,typeof(NotificationMainPage),"45",false),
                        new FoodGroup ("9",AppResources.TitleFavorite,"favorite_icon.png",false,typeof(FavoritePage),"45",false),

                        new FoodGroup ("10",AppResources.LChangePassword,"change_pass_icon.png",false,typeof(ChangePassword),"45",false),
                        new FoodGroup ("11",AppResources.LLogout,"logout_icon.png",false,typeof(LoginPage),"45",false),
                    };
                // Both names refer to the same collection, so the edits below change the declared
                // groups in place.
                var allGroup = groups;
                // For "newage", group "5" gets menushow "0", and two entries are appended to the
                // group whose title equals LAttendancePaySlip, giving it eight children instead of
                // six.
                if (App.pname == "newage")
                {
                    for (int i = 0; i < allGroup.Count; i++)
                    {
                        if (allGroup.ElementAt(i).FoodCount == "5")
                        {
                            allGroup.ElementAt(i).menushow = "0";

                        }
                        // The group is matched by its localized title, read from the same resource
                        // used when it was declared, so the match holds in any language.
                        if (allGroup.ElementAt(i).TitleWithItemCount == AppResources.LAttendancePaySlip)
                        {
                            var zz = new Food { Name = AppResources.LOdCheckInout, Icon = "holiday_list_icon.png", TargetType = typeof(CheckInOut) };
                            allGroup.ElementAt(i).Add(zz);
                            var zz2 = new Food { Name = AppResources.LOdCheckInoutstatus, Icon = "holiday_list_icon.png", TargetType = typeof(CheckInOut_Status) };
                            allGroup.ElementAt(i).Add(zz2);
                        }
                    }
                }
                // For "ge", groups "4" through "7" get menushow "0", and the pay slip and holiday
                // list entries are removed from the attendance group.
                if (App.pname == "ge")
                {
                    for (int i = 0; i < allGroup.Count; i++)
                    {
                        if (allGroup.ElementAt(i).FoodCount == "4" || allGroup.ElementAt(i).FoodCount == "5" || allGroup.ElementAt(i).FoodCount == "6" || allGroup.ElementAt(i).FoodCount == "7")
                        {
                            allGroup.ElementAt(i).menushow = "0";

                        }
                        if (allGroup.ElementAt(i).TitleWithItemCount == AppResources.LAttendancePaySlip)
                        {
                            // Removing at index j shifts the next entry into j before j advances,
                            // so that entry is not tested. In the declared order, pay slip (index
                            // 2) and holiday list (index 5, then 4) are not adjacent, so both go
                            // and four entries remain.
                            for (int j = 0; j < allGroup.ElementAt(i).Count; j++)
                            {
                                if (allGroup.ElementAt(i).ElementAt(j).Name == AppResources.LPaySlip || allGroup.ElementAt(i).ElementAt(j).Name == AppResources.TitleHolidayList)
                                {
                                    allGroup.ElementAt(i).Remove(allGroup.ElementAt(i).ElementAt(j));

                                }
                            }
                        }
                    }
                }
                // Publishes the tailored list; all screens then read this same collection.
                All = allGroup;
            }

            /// <summary>
            /// Argument order: cnt sets FoodCount, shortName sets the header image file Menuimage,
            /// targt sets TargetType and menu sets menushow. Expanded defaults to true, but every
            /// declared group passes false. Setting Expanded here raises the notification while no
            /// handler is attached yet.
            /// </summary>
            public FoodGroup(string cnt, string title,string shortName, bool show,Type targt,string menu, bool expanded = true)
            {
                FoodCount = cnt;
                this.Title = title;
                Menuimage = shortName;
                Expanded = expanded;
                Show = show;
                TargetType = targt;
                menushow = menu;
            }
            /// <summary>
            /// Raises this class's own event with the given property name; nothing is raised when
            /// no one has subscribed.
            /// </summary>
            protected virtual void OnPropertyChanged(string propertyName)
            {
                if (this.PropertyChanged != null)
                    this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
            public Type TargetType { get; set; }
            /// <summary>
            /// Holds "45" or "0" as set in the static constructor, and is carried into each display
            /// copy by UpdateListContent.
            /// </summary>
            public string menushow { get; set; }
        }

        /// <summary>
        /// A child menu entry. Its TargetType must be a Page type with a public parameterless
        /// constructor, because the tap handlers build it with Activator.CreateInstance and cast
        /// the result to Page.
        /// </summary>
        public class Food
        {
            public string Name { get; set; }
            public string Description { get; set; }
            public string Icon { get; set; }
            public Type TargetType { get; set; }

        }

        /// <summary>
        /// Fills the header only when exactly one stored record exists; zero or several records
        /// leave the header as declared in XAML. Any failure shows an alert and writes the stack
        /// trace to Log.txt through a platform service.
        /// </summary>
        private void BindProfileFromDatabase()
        {
            try
            {
                //This function binds all the profile information from the device database to the page.
                List<TableAttributes.StorageList> listOfStorageData = new List<TableAttributes.StorageList>();
                listOfStorageData = App.repoStorage.GetAllData();
                if (listOfStorageData.Count == 1)
                {
                    if (listOfStorageData[0].Photo != null)
                    {
                        // FromStream takes a factory, so each time the image loads, a new
                        // MemoryStream is created over the stored photo bytes.
                        ImgProfilePhoto.Source = ImageSource.FromStream(
                            () => { return new System.IO.MemoryStream(listOfStorageData[0].Photo); });
                    }
                    else
                    {
                        ImgProfilePhoto.Source = "user_profile.png";
                    }
                    if (!string.IsNullOrEmpty(listOfStorageData[0].EmpName))
                    {
                        // Code 1001 with a non-empty name gives "1001 - " followed by the name. An
                        // empty name shows the placeholder even when a code is present.
                        lblUserName.Text = listOfStorageData[0].EmpCode + " - " + listOfStorageData[0].EmpName;
                    }
                    else
                    {
                        lblUserName.Text = "00000" + " - " + "No Name";
                    }
                    if (!string.IsNullOrEmpty(listOfStorageData[0].Designation))
                    {
                        lblDesignation.Text = listOfStorageData[0].Designation;
                    }
                    else
                    {
                        lblDesignation.Text = "Not Available";
                    }
                }
            }
            catch (Exception salert)
            {
                DisplayAlert(AppResources.LAlert, AppResources.LNotResponding, "OK");
                DependencyService.Get<ISaveException>().SaveTextAsync("Log.txt", salert.StackTrace);
            }
        }

        /// <summary>
        /// Reads the ListView's SelectedItem rather than the event's item. A selected value that is
        /// not a Food casts to null, so nothing happens, and exceptions are discarded.
        /// </summary>
        private void GroupedView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                var temp = (sender as ListView).SelectedItem as Food;
                if (temp != null)
                {
                    IsPresented = false;
                    Detail = new NavigationPage((Page)Activator.CreateInstance(temp.TargetType));
                }
            }
            catch(Exception ex)
            {

            }
        }

        void GridTapped(object sender, EventArgs args)
        {
            try
            {
                // The child entry's button carries its Food in CommandParameter; a missing or
                // different parameter casts to null and the tap is ignored.
                Food temp = (sender as Button).CommandParameter as Food;
                if (temp != null)
                {
                    IsPresented = false;
                    Detail = new NavigationPage((Page)Activator.CreateInstance(temp.TargetType));
                }
            }
            catch(Exception ex)
            {

            }
        }

        public void Handle_IsPresentedChanged(object sender, EventArgs e)
        {
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Each read of this property returns a new Command that forwards its parameter to
        /// onTabPressed, whose body is empty.
        /// </summary>
        public ICommand TabButtonPressed { get { return new Command(delegate (object componentIdentifier) { onTabPressed(componentIdentifier); }); } }
        void onTabPressed(object componentIdentifier) { }
    }
}
