/*
 * Starts the application. The constructor stores the platform values, opens the local storage
 * table and picks the first page from the stored login row. It falls back to the login page when
 * there is no row or anything inside its try block throws. Static fields hold session state that
 * other pages read and write, such as employee details, leave balances and notification fields.
 * Lifecycle overrides reset the dashboard flag on start and rebuild the menu on Android resume.
 * Static helpers wrap platform services obtained through DependencyService and format dates and
 * colours as strings.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using SQLite.Net;
using SQLite.Net.Interop;
using HRMS.MenuController;
using HRMS.Login;
using HRMS.TableAttributes;
using HRMS.TableRepository;
using HRMS.Interface;

namespace HRMS
{
	public partial class App : Application
	{

		public static bool IsLoginSuccessfull = false;
		public static ISQLitePlatform _sqlitePlatform { get; set; }
		public static string _DeviceToken = "";
		public static bool IsHomeFirst = true;

		/// <summary>
		/// Read in OnResume: when true and GPS is still off on Android, the menu page is rebuilt.
		/// </summary>
		public static bool IsPressYesInLocation = false;

		/// <summary>
		/// Leave balances kept as display strings; the constructor overwrites them from the first
		/// stored row.
		/// </summary>
		public static string SLBalance = "0.00",COFFBalance="0.00",CLBalance="0.00",PLBalance="0.00";



		public static string DeviceId = string.Empty;
		/// <summary>
		/// Copied from the stored row's NewDeviceId; the value "N" takes the app past the login
		/// page to the menu.
		/// </summary>
		public static string UpdateDeviceID;
		public static int ExpenseType=0;

		// used by the travel expense form (TravelExpenseForm)
		public static LoginInfo LoginData = new LoginInfo();
		public static string selectedExpense = string.Empty;
		public static string BusTravelModeCode = "BS";
		public static string PageType = string.Empty;
		public static string GlobalLanguage = "en";
		public static System.Resources.ResourceManager Strings
		{
			get { return AppResources.ResourceManager; }
		}

		public static bool IsAppResumeFlag = false;

		public static string BaseURL = string.Empty;
		public static string pname = string.Empty;

		public static int DeviceHeight,DeviceWidth;
		/// <summary>
		/// Filled on iOS from the '~'-separated notification detail: N_flag from field 0, N_AppId
		/// from field 1, N_AppType from field 2.
		/// </summary>
		public static string N_AppId;
		public static string N_flag, N_AppType;

		/// <summary>
		/// File that the constructor's exception handler writes the stack trace to.
		/// </summary>
		public const string FileName = "Log.txt";
		private string DeviceID = string.Empty;

		public static string _dbpath
		{
			get;
			set;
		}

		/// <summary>
		/// Created once in the constructor from _sqlitePlatform and _dbpath, which are assigned
		/// just before it.
		/// </summary>
		public static StorageRepository repoStorage
		{
			get;
			private set;
		}

		public static double User_lat = 0.0;
		public static double User_long = 0.0;
		public static int GeoStart=0;
		public static string MyEmployeeId;
		public static string Role_Id;
		public static string EmployeeGrade;
		public static string Designation;
        public static string Join_Dt;
        public static bool checkLogin;

		// used by the dashboard (Home): the favourite pages (name -> page) and whether the server answers
		public static System.Collections.Hashtable hashFavourites = new System.Collections.Hashtable();
		public static ServerAccessibility ServerAccessibilityStatus = ServerAccessibility.ServerAccessible;

		public App(int width, int Height,ISQLitePlatform sqlitePlatform,string dbPath, string url,string PName)
		{

			InitializeComponent();

			_sqlitePlatform = sqlitePlatform;
			_dbpath = dbPath;
			DeviceHeight=Height;
			DeviceWidth = width;
			BaseURL = url;
			pname = PName;
			Properties["ServiceConnectionError"] = new ServiceConnError();

			IDevice ivedio = DependencyService.Get<IDevice> ();
			DeviceID = ivedio.GetIdentifier ();
			DeviceId = DeviceID;

			try
			{

			repoStorage= new StorageRepository(_sqlitePlatform, _dbpath);
			repoStorage.CreateStorageTable();
			List<StorageList> lstData=new List<StorageList>();
			lstData = repoStorage.GetAllData();
				if (lstData != null)
				{
					// Only the first stored row is used; with no rows the login page is shown.
					if (lstData.Count > 0)
					{
						MyEmployeeId = lstData[0].EmpCode;
						SLBalance = lstData[0].SLBalance;
						PLBalance = lstData[0].PLBalance;
						COFFBalance = lstData[0].COFFBalance;
						CLBalance = lstData[0].CLBalance;
						Designation = lstData[0].Designation;
						Role_Id =lstData[0].RoleID;
						UpdateDeviceID= lstData[0].NewDeviceId;
					    // On iOS a stored "N" also reads pending notification details to choose
					    // the menu's mode. Other platforms open either the menu in its false mode
					    // or the login page.
					    if (Device.OS == TargetPlatform.iOS)
					    {
					        if (UpdateDeviceID == "N")
					        {
					            IGetNotificationDetail gn =
					                DependencyService.Get<IGetNotificationDetail>();
					            if (!string.IsNullOrEmpty(gn.GetAllNotificationDetail()))
					            {
					                // The split needs at least three fields. With fewer, the
					                // indexing throws, and the catch below shows the login page.
					                string[] Data = gn.GetAllNotificationDetail().Split('~');
					                N_AppId = Data[1];
					                N_AppType = Data[2];
					                N_flag = Data[0];
					                // Only the exact string "True" opens the menu in its true
					                // mode.
					                if (Data[0] == "True")
					                {
					                    MainPage = new SideMenu(true);
					                }
					                else
					                {
					                    MainPage = new SideMenu(false);
					                }
					            }
					            else
					            {
					                MainPage = new SideMenu(false);
					            }
					        }
					        else
					        {
					            MainPage = new NavigationPage(new LoginPage());
					        }
					    }
					    else
					    {
					        if (UpdateDeviceID == "N")
					        {
					            MainPage = new SideMenu(false);
					        }
					        else
					        {
					            MainPage = new NavigationPage(new LoginPage());
					        }
					    }
					}
					else
					{
						MainPage = new NavigationPage(new LoginPage());
					}
				}
				else
				{
					MainPage = new NavigationPage(new LoginPage());
				}
				}
			catch(Exception ex)
			{
				// A failure anywhere inside the try is logged to Log.txt by its stack trace, and
				// the login page is shown instead.
				DependencyService.Get<ISaveException>().SaveTextAsync (FileName,ex.StackTrace);
				MainPage = new NavigationPage(new LoginPage());
			}

		}

		protected override void OnStart ()
		{
			// Reset on every start; OnResume also sets it before rebuilding the menu.
			IsHomeFirst = true;
		}

		protected override void OnSleep ()
		{
		}

		protected override void OnResume ()
		{
			// Set on every resume on any platform. The rebuild below runs on Android only, and
			// only when the location prompt was answered yes and GPS is still off.
			IsAppResumeFlag = true;
			if (Device.OS == TargetPlatform.Android) 
			{
				if (IsPressYesInLocation == true) 
				{
					if (!CheckGPSConnection ()) 
					{
						IsHomeFirst = true;
						MainPage = new SideMenu (false);
					}
				}
			}
		}

		// the data behind the dashboard changed (e.g. "PE": pending approvals): the dashboard shown loads its applications again
		public static void UpdateHomeScreensData(string key)
		{
			// Works only when the main page is a MasterDetailPage whose Detail is a
			// NavigationPage; otherwise nothing happens. Every Home page in that stack reloads,
			// not only the top one.
			NavigationPage detail = (Current.MainPage as MasterDetailPage)?.Detail as NavigationPage;
			if (detail != null)
			{
				foreach (Page page in detail.Navigation.NavigationStack)
				{
					if (page is Home)
					{
						((Home)page).CallWebServiceForLeaveApplication();
					}
				}
			}
		}

		public static bool CheckInternetConnection()
		{
			bool isInternetConnected=DependencyService.Get<IInternetConnectivity>().IsInternetConnected();
			return isInternetConnected;
		}

		public static bool CheckGPSConnection()
		{
			return DependencyService.Get<IGPSConnectivity> ().CheckGPSConnection ();
		}

		// shows or hides the busy state of a page while it waits for the server
		public static System.Threading.Tasks.Task BusyIndicator(bool isBusy, Page page)
		{
			page.IsBusy = isBusy;
			// Sets IsBusy at once and returns an already completed task, so awaiting it never
			// waits.
			return System.Threading.Tasks.Task.CompletedTask;
		}

		/// <summary>
		/// Day and month are padded to two digits by hand: day 5 of month 3 gives "05/03/" followed
		/// by the year.
		/// </summary>
		public static string GetDate(DateTime date)
		{
			string day = "";
			string month = "";
			if (date.Day.ToString().Length == 1)
			{
				day = "0" + date.Day.ToString();
			}
			else
			{
				day = date.Day.ToString();
			}
			if (date.Month.ToString().Length == 1)
			{
				month = "0" + date.Month.ToString();
			}
			else
			{
				month = date.Month.ToString();
			}
			return day + "/" + month + "/" + date.Year.ToString();
		}

		/// <summary>
		/// Same padding as GetDate, but year first with dashes; the result is the same string
		/// GetSqlDate returns.
		/// </summary>
		public static string GetDate_ForOffline(DateTime date)
		{
			string day = "";
			string month = "";
			if (date.Day.ToString().Length == 1)
			{
				day = "0" + date.Day.ToString();
			}
			else
			{
				day = date.Day.ToString();
			}
			if (date.Month.ToString().Length == 1)
			{
				month = "0" + date.Month.ToString();
			}
			else
			{
				month = date.Month.ToString();
			}
			return  date.Year.ToString() + "-" + month + "-" + day.ToString();
		}

		/// <summary>
		/// The GetDate form followed by a space and the time as 24-hour hours, minutes and seconds.
		/// </summary>
		public static string GetDateTime(DateTime date)
		{
			string day = "";
			string month = "";
			if (date.Day.ToString().Length == 1)
			{
				day = "0" + date.Day.ToString();
			}
			else
			{
				day = date.Day.ToString();
			}
			if (date.Month.ToString().Length == 1)
			{
				month = "0" + date.Month.ToString();
			}
			else
			{
				month = date.Month.ToString();
			}
			return day + "/" + month + "/" + date.Year.ToString() + " " + date.ToString("HH:mm:ss");
		}

		/// <summary>
		/// Year, month and day joined by dashes, with month and day padded to two digits: month 3,
		/// day 5 ends in "-03-05".
		/// </summary>
		public static string GetSqlDate(DateTime date)
		{
			string day = "";
			string month = "";
			if (date.Day.ToString().Length == 1)
			{
				day = "0" + date.Day.ToString();
			}
			else
			{
				day = date.Day.ToString();
			}
			if (date.Month.ToString().Length == 1)
			{
				month = "0" + date.Month.ToString();
			}
			else
			{
				month = date.Month.ToString();
			}
			return date.Year.ToString() + "-" + month + "-" + day;
		}

		/// <summary>
		/// Scales each 0–1 channel to 0–255, truncating, and drops alpha. For example, R 1, G 0.5,
		/// B 0 gives 255, 127, 0 and "#FF7F00".
		/// </summary>
		public static string GetHexCode(Color color)
		{
			int red = (int)(color.R * 255);
			int green = (int)(color.G * 255);
			int blue = (int)(color.B * 255);
			return string.Format("#{0:X2}{1:X2}{2:X2}", red, green, blue);
		}
	}
}
