// Travel applications: create, edit, list and find; expense summary; expense-statement PDF, from log in
// through the side menu's Travel Management group (shown for the newage flavour).
using System.Text;
using HRMS;
using Xamarin.Forms;
using Xamarin.Forms.Headless;
using Xunit;

namespace HRMS.Tests
{
	public class TravelApplicationTests
	{
		/// <summary>
		/// Five days ahead of today, so every application made here lies in the future, and a
		/// search from Day to Day picks out the one that starts on Day.
		/// </summary>
		static readonly DateTime Day = DateTime.Today.AddDays(5);

		/// <summary>
		/// Opens an item of the Travel Management group. The group label is tapped only while
		/// StackTravelManagement is hidden, so the item is on screen when it is tapped.
		/// </summary>
		static void Open(string item)
		{
			Screen.Menu();
			if (!Screen.FindView<VisualElement>("StackTravelManagement").IsVisible)
				Screen.Tap("LblTravelManagement");
			Screen.Tap(item);
		}

		/// <summary>
		/// Unlike the expense tests' helper, this one throws when the list has no ItemsSource.
		/// </summary>
		static List<object> Rows(string list) => Screen.FindView<ListView>(list).ItemsSource.Cast<object>().ToList();

		// The named properties of a list row (the app's ServiceClasses type), joined by " | ".
		static string Of(object row, params string[] names) => string.Join(" | ", names.Select(n => row.GetType().GetProperty(n).GetValue(row)));

		// On EditTravelApplication: New, a purpose, the dates, a city of the profile's state (India / Maharashtra), Save.
		static void Apply(int purpose, DateTime from, DateTime to, int city)
		{
			Screen.Tap("btnNewTravelApp");
			Screen.Tap("FrmPurpose");
			// Suggestion indexes count from 0. As the tests below read them, purpose 1 is Training
			// and 2 is Conference, and city 0 is Mumbai and 1 is Pune.
			Screen.TapItem("LstSuggestions", purpose);
			Screen.SetDate("DatePickerFrom", from);
			Screen.SetDate("DatePickerTo", to);
			Screen.Tap("FrmCity");
			Screen.TapItem("LstSuggestions", city);
			Screen.Tap("btnODsave");
		}

		static void Search(DateTime from, DateTime to, string appNo = "")
		{
			Screen.SetDate("DPickerFrom", from);
			Screen.SetDate("DPickerTo", to);
			// The number box is typed on every search, with an empty string when no number is
			// given.
			Screen.Type("txtAppNo", appNo);
			Screen.Tap("Search");
		}

		[Fact]
		public void ANewTravelApplicationIsStoredAndListed()
		{
			using var phone = new Phone("PNAME", "newage");
			phone.LogIn("asha", "Asha@123");
			Open("LblTravelApplication");
			Assert.IsType<EditTravelApplication>(Screen.CurrentPage);

			Screen.Tap("btnNewTravelApp");
			Screen.Tap("FrmPurpose");
			Screen.TapItem("LstSuggestions", 1);
			Screen.SetDate("DatePickerFrom", Day);
			Screen.SetDate("DatePickerTo", Day.AddDays(2));
			// State index 1 is Karnataka. That replaces the profile's Maharashtra, and typing "my"
			// narrows its cities to Mysuru alone.
			Screen.Tap("FrmState");
			Screen.TapItem("LstSuggestions", 1);
			Screen.Tap("FrmCity");
			Screen.Type("txtSearch", "my");
			Assert.Equal("Mysuru", Of(Assert.Single(Rows("LstSuggestions")), "Text"));
			Screen.TapItem("LstSuggestions", 0);
			Screen.Type("EditorAddress", "Infosys campus, Hebbal");
			// Picker index 1 comes back in the row as currency code 2.
			Screen.Pick("PickerCurrency", 1);
			Screen.Type("EditorRemarks", "Customer training");
			Screen.Tap("btnODsave");

			Assert.IsType<EditTravelApplication>(Screen.CurrentPage);
			Assert.Contains("saved successfully", Screen.Toasts[^1]);
			Search(Day, Day);
			// The expected dates go through App.GetDate, so this text follows whatever date format
			// the app writes into the row.
			Assert.Equal("Training | " + App.GetDate(Day) + " | " + App.GetDate(Day.AddDays(2)) + " | Karnataka | Mysuru | Infosys campus, Hebbal | 2 | Customer training",
				Of(Assert.Single(Rows("lst")), "TravelPurpose", "TravelFromDate", "TravelToDate", "State", "City", "Address", "CurrencyCode", "Remarks"));
		}

		[Fact]
		public void TheEditIconOpensTheApplicationFilledInAndSaveUpdatesIt()
		{
			using var phone = new Phone("PNAME", "newage");
			phone.LogIn("asha", "Asha@123");
			Open("LblTravelApplication");
			Apply(2, Day, Day.AddDays(1), 1);
			Search(Day, Day);
			string no = Of(Assert.Single(Rows("lst")), "ApplicationID");

			// The row's application number is also the name of its edit view. Tapping it opens
			// TravelApplicationForm in update mode.
			Screen.Tap(no);
			Assert.IsType<TravelApplicationForm>(Screen.CurrentPage);
			// Apply types no address, yet EditorAddress shows Pune, the same as lblCity.
			Assert.Equal(("UPDATE", "Conference", "Pune", "Pune"), (Screen.TextOf("btnODsave"), Screen.TextOf("lblTravelPurpose"), Screen.TextOf("lblCity"), Screen.TextOf("EditorAddress")));
			Assert.Equal(Day.AddDays(1), Screen.FindView<DatePicker>("DatePickerTo").Date);
			Screen.SetDate("DatePickerTo", Day.AddDays(3));
			Screen.Type("EditorRemarks", "Extended");
			Screen.Tap("btnODsave");

			Assert.Contains("Travel application " + no + " updated", Screen.Toasts[^1]);
			// The row keeps its number, and only the to date and the remarks change.
			Assert.Equal(no + " | " + App.GetDate(Day.AddDays(3)) + " | Extended", Of(Assert.Single(Rows("lst")), "ApplicationID", "TravelToDate", "Remarks"));
		}

		[Fact]
		public void TheListIsSearchedByDateRangeAndNumberAndOfflineShowsTheCachedRows()
		{
			using var phone = new Phone("PNAME", "newage");
			phone.LogIn("asha", "Asha@123");
			Open("LblTravelApplication");
			Apply(0, Day, Day.AddDays(1), 0);
			// The first application runs from Day to Day+1 and the second from Day+10 to Day+12. A
			// range ending at Day+3 holds only the first, a range ending at Day+20 holds both, and
			// the number narrows the list back to one row.
			Apply(1, Day.AddDays(10), Day.AddDays(12), 2);

			Search(Day, Day.AddDays(3));
			string first = Of(Assert.Single(Rows("lst")), "ApplicationID");
			Search(Day, Day.AddDays(20));
			Assert.Equal(2, Rows("lst").Count);
			Search(Day, Day.AddDays(20), first);
			Assert.Equal(first, Of(Assert.Single(Rows("lst")), "ApplicationID"));

			// HRMS_ONLINE set to 0 takes the app offline. The variable is set for the whole
			// process.
			Environment.SetEnvironmentVariable("HRMS_ONLINE", "0");
			Open("LblTravelApplication");
			// Offline, a search over today alone still lists the Mumbai row found by its number,
			// although its dates lie five days ahead. The offline alert is raised as a toast.
			Search(DateTime.Today, DateTime.Today, first);
			Assert.Equal(AppResources.OffLineModeAlert, Screen.Toasts[^1]);
			Assert.Equal("Mumbai", Of(Assert.Single(Rows("lst")), "City"));
		}

		[Fact]
		public void FindListsTheApplicationsOpenForExpensesAndATapOpensTheSummary()
		{
			using var phone = new Phone("PNAME", "newage");
			phone.LogIn("asha", "Asha@123");
			// Nothing in the app opens TravelApplicationList: the test opens it on the side menu's detail page.
			UiLoop.Current.Run(() => ((MasterDetailPage)Application.Current.MainPage).Detail.Navigation.PushAsync(new TravelApplicationList()));
			// The list shows 5002 before 5001. Find then lists only 5001, the one that has expense
			// application 7001.
			Assert.Equal(new[] { "5002", "5001" }, Rows("lst").Select(a => Of(a, "ApplicationID")));

			Screen.Tap("BtnFind");
			Assert.IsType<TravelFindApplication>(Screen.CurrentPage);
			Assert.Equal("5001 | 7001", Of(Assert.Single(Rows("lst_find")), "ApplicationID", "TravelExpenseApplicationID"));
			Screen.Tap("7001");
			Assert.IsType<TravelApplicationSummary>(Screen.CurrentPage);
			Assert.Equal("5001", Screen.TextOf("lblAppNumber"));
		}

		[Fact]
		public void TheSummaryShowsEachCategorysTotalsAndLinesAndTheGrandTotal()
		{
			using var phone = new Phone("PNAME", "newage");
			phone.LogIn("asha", "Asha@123");
			Open("LblTravelExpense");
			// This range covers seeded application 5001. Tapping its expense application number,
			// 7001, opens the summary.
			Screen.SetDate("DPickerFrom", new DateTime(2026, 11, 1));
			Screen.SetDate("DPickerTo", new DateTime(2026, 11, 30));
			Screen.Tap("Search");
			Screen.Tap("7001");

			Assert.IsType<TravelApplicationSummary>(Screen.CurrentPage);
			Assert.Equal(("16/11/2026", "18/11/2026"), (Screen.TextOf("LblFromDate"), Screen.TextOf("LblToDate")));
			// Only A and C have seeded lines, so the grand total is 5400 + 6400 = 11800. Tapping C
			// reveals its single line.
			Assert.Equal(("5400.00", "0.00", "6400.00", "0.00"), (Screen.TextOf("ATotalExpenseAmount"), Screen.TextOf("BTotalExpenseAmount"), Screen.TextOf("CTotalExpenseAmount"), Screen.TextOf("FTotalExpenseAmount")));
			Assert.Equal("Grand Total : 11800.00 ₹", Screen.TextOf("lblGrandTotal"));
			Screen.Tap("C");
			Assert.True(Screen.FindView<VisualElement>("LstC").IsVisible);
			Assert.Equal("18/11/2026 | 6400.00", Of(Assert.Single(Rows("LstC")), "ExpenseDate", "ExpenseAmount"));
		}

		[Fact]
		public void TheStatementOfAnApplicationIsMadeAsAPdfAndDownloadOpensIt()
		{
			using var phone = new Phone("PNAME", "newage");
			phone.LogIn("asha", "Asha@123");
			Open("LblTravelStatementpdf");
			// A search with no from application is refused with an alert.
			Screen.Tap("ImgSearch");
			Assert.Equal("Please Select From Application Number", Screen.PendingAlert.Message);
			Screen.Answer("OK");

			Screen.Tap("frmFromApp");
			// This picker lists 5001 before 5002. Picking 5002 fills both the from number and the
			// to number.
			Assert.Equal(new[] { "5001", "5002" }, Rows("ListApplicationDetail").Select(a => Of(a, "AppNo")));
			Screen.Tap("5002");
			Assert.Equal(("5002", "5002"), (Screen.TextOf("lblFromAppNo"), Screen.TextOf("lblToAppNo")));
			Screen.Tap("ImgSearch");
			Assert.Equal("Travel expense pdf generated successfully", Screen.PendingAlert.Message);
			Screen.Answer("OK");
			Screen.Tap("btnDownloadpdf");

			// Download records its link in Screen.OpenedUris. The test fetches that link itself
			// and decodes the bytes as Latin1, which maps each byte to one character, so the PDF
			// header and its parenthesised text strings can be searched as text.
			byte[] pdf = new HttpClient().GetByteArrayAsync(Screen.OpenedUris[^1]).Result;
			string text = Encoding.Latin1.GetString(pdf);
			Assert.StartsWith("%PDF", text);
			Assert.Contains("(Application 5002: Domestic, Training, Pune", text);
			Assert.DoesNotContain("Application 5001", text);
		}

		[Fact]
		public void ToDateBeforeFromDateGetsThePagesAlertOnTheFormAndOnTheList()
		{
			using var phone = new Phone("PNAME", "newage");
			phone.LogIn("asha", "Asha@123");
			Open("LblTravelApplication");
			// A to date before the from date is refused on the form with one wording, and the form
			// stays open after OK.
			Apply(0, Day.AddDays(2), Day, 0);
			Assert.Equal("To date should be greater than from date.", Screen.PendingAlert.Message);
			Screen.Answer("OK");
			Assert.IsType<TravelApplicationForm>(Screen.CurrentPage);

			Screen.Back();
			Open("LblTravelApplication");
			Search(Day, Day.AddDays(-1));
			// The list's search raises the same check with its own, different wording.
			Assert.Equal("To Date should be grater than the From Date", Screen.PendingAlert.Message);
		}

		[Fact]
		public void StatesAreThoseOfTheChosenCountryCitiesThoseOfTheStateAndANewCountryClearsBoth()
		{
			using var phone = new Phone("PNAME", "newage");
			phone.LogIn("asha", "Asha@123");
			Open("LblTravelApplication");
			Screen.Tap("btnNewTravelApp");
			Assert.Equal(("India", "Maharashtra"), (Screen.TextOf("lblCountry"), Screen.TextOf("lblState")));

			Screen.Tap("FrmCountry");
			Screen.Type("txtSearch", "uni");
			Screen.TapItem("LstSuggestions", 0);
			// Choosing a country resets the state and the city. With no state chosen, tapping the
			// city opens no list.
			Assert.Equal(("United States", "Select State", "Select City"), (Screen.TextOf("lblCountry"), Screen.TextOf("lblState"), Screen.TextOf("lblCity")));
			Screen.Tap("FrmCity");
			Assert.IsType<TravelApplicationForm>(Screen.CurrentPage);

			Screen.Tap("FrmState");
			// Only the states of the chosen country are offered, and New York has a single city.
			Assert.Equal(new[] { "California", "New York" }, Rows("LstSuggestions").Select(s => Of(s, "Text")));
			Screen.TapItem("LstSuggestions", 1);
			Screen.Tap("FrmCity");
			Assert.Equal("New York City", Of(Assert.Single(Rows("LstSuggestions")), "Text"));
			Screen.TapItem("LstSuggestions", 0);
			Assert.Equal(("New York", "New York City"), (Screen.TextOf("lblState"), Screen.TextOf("lblCity")));

			Screen.Tap("FrmCountry");
			// Country index 0 is India. Choosing it again clears the state and the city once more.
			Screen.TapItem("LstSuggestions", 0);
			Assert.Equal(("India", "Select State", "Select City"), (Screen.TextOf("lblCountry"), Screen.TextOf("lblState"), Screen.TextOf("lblCity")));
		}
	}
}
