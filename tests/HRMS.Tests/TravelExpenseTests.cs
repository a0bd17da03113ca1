// Claim travel expenses in six categories, with attachments: from log in through the side menu's Expense
// Application (Travel Management group, shown for the newage flavour) to TravelExpenseForm, its category and attachment
// popups and the city list; the rules of the per-km amount, the attachment size and the totals.
using System.Net.Http;
using HRMS;
using Xamarin.Forms;
using Xamarin.Forms.Headless;
using Xunit;

namespace HRMS.Tests
{
	/// <summary>
	/// Each test logs in on a fresh Phone, whose extra pairs name the file the camera and the
	/// gallery return (PHOTO_FILE) and the file the PDF picker returns (PICK_FILE). Most claims go
	/// on seeded application 5001, whose lines total 11800. The 11800 comes from 12300 − 500 after
	/// A's 5400 line is raised to 5900. So each grand total below is 11800 plus the test's own
	/// changes.
	/// </summary>
	public class TravelExpenseTests
	{
		/// <summary>
		/// One temporary folder is shared by all tests of the class, so a bill written under a name
		/// already used replaces the earlier file.
		/// </summary>
		static readonly string Folder = Directory.CreateTempSubdirectory("hrms-expense").FullName;

		// A file of this many bytes under the test's folder (a bill the camera, the gallery or the file picker returns).
		static string Bill(string name, int bytes)
		{
			string path = Path.Combine(Folder, name);
			// The byte values run from 0 to 250 and then repeat. Comparing served bytes therefore
			// checks the bill's content along its whole length, not only its size.
			File.WriteAllBytes(path, Enumerable.Range(0, bytes).Select(i => (byte)(i % 251)).ToArray());
			return path;
		}

		static void Open(string item)
		{
			Screen.Menu();
			if (!Screen.FindView<VisualElement>("StackTravelManagement").IsVisible)
				Screen.Tap("LblTravelManagement");
			Screen.Tap(item);
		}

		static void Search(DateTime from, DateTime to, string appNo = "")
		{
			Screen.SetDate("DPickerFrom", from);
			Screen.SetDate("DPickerTo", to);
			Screen.Type("txtAppNo", appNo);
			Screen.Tap("Search");
		}

		// The expense list, the seeded travel application 5001 (16-18/11/2026, expense application 7001) and its expense form.
		static void OpenClaim5001()
		{
			Open("LblTravelExpense");
			Search(new DateTime(2026, 11, 1), new DateTime(2026, 11, 30));
			// Tapping the travel application number opens the expense form. The summary opens only
			// from the expense application number.
			Screen.Tap("5001");
			Assert.IsType<TravelExpenseForm>(Screen.CurrentPage);
		}

		// The category chosen in ExpensePickerPopup ("A - Travel Mode Expense" ...).
		static void Category(string title)
		{
			Screen.Tap("lblExpenseType");
			Screen.Tap(title);
		}

		// Browse on the form of a category, then Camera, Photo (gallery) or PDF in AttachementPopup.
		static void Attach(string form, string source)
		{
			Screen.Tap("BtnBrowse_" + form);
			Screen.Tap(source);
		}

		// The airport taxi, Mysuru hotel and airport parking lines of a claim, each with a bill from the source given (null: none).
		static void Taxi(string bill)
		{
			Category("B - Conveyance – Auto / Taxi Expense");
			Screen.Pick("pckrTravelClass_B", "Taxi");
			Screen.Type("TxtAmount_B", "340");
			Screen.Type("EditorDetails_B", "Airport taxi");
			if (bill != null) Attach("B", bill);
			Screen.Tap("btnSubmit_B");
		}

		static void HotelMysuru(string bill)
		{
			Category("C - Travel Lodging Expense");
			Screen.Tap("lblCity");
			// City index 1 is Mysuru, as the lodging row check in the first test reads it.
			Screen.TapItem("LstSuggestions", 1);
			Screen.SetDate("DPckrFromDate_C", new DateTime(2026, 11, 16));
			Screen.SetDate("DPckrToDate_C", new DateTime(2026, 11, 17));
			Screen.Type("TxtExpenseAmount_C", "2800");
			Screen.Type("EditorDetails_C", "Hotel Mysuru");
			if (bill != null) Attach("C", bill);
			Screen.Tap("btnSubmit_C");
		}

		static void AirportParking(string bill)
		{
			Category("F - Travel Other Expense");
			Screen.Pick("OtherType_F", "Toll / Parking");
			Screen.Type("TxtExpenseAmount_F", "120");
			Screen.Type("EditorDetails_F", "Airport parking");
			if (bill != null) Attach("F", bill);
			Screen.Tap("btnSubmit_F");
		}

		/// <summary>
		/// A list with no ItemsSource counts as empty instead of throwing.
		/// </summary>
		static List<object> Rows(string list) => Screen.FindView<ListView>(list).ItemsSource?.Cast<object>().ToList() ?? new List<object>();

		static string Of(object row, params string[] names) => string.Join(" | ", names.Select(n => row.GetType().GetProperty(n).GetValue(row)));

		// The bytes the server serves for the attachment of a listed line (a PDF's link is kept in PdfAttachMent).
		static byte[] Served(object row)
		{
			// The property names are tried in order, and the first value that is an http link
			// wins. A missing property yields null and is skipped. A row with no link at all
			// throws from First.
			string link = new[] { "PdfAttachMent", "AttachementLink", "AttachmentLink" }.Select(n => row.GetType().GetProperty(n)?.GetValue(row) as string)
				.First(l => l != null && l.StartsWith("http"));
			return new HttpClient().GetByteArrayAsync(link).Result;
		}

		[Fact]
		public void ALineOfEachOfTheSixCategoriesIsStoredWithItsBill()
		{
			// Camera and Photo both return the photo file, and PDF returns the pdf file.
			string photo = Bill("taxi.jpg", 3000), pdf = Bill("hotel.pdf", 5000);
			using var phone = new Phone("PNAME", "newage", "PHOTO_FILE", photo, "PICK_FILE", pdf);
			phone.LogIn("asha", "Asha@123");
			OpenClaim5001();

			Category("A - Travel Mode Expense");
			Screen.SetDate("DpckrTravelDate_A", new DateTime(2026, 11, 18));
			Screen.Pick("PckrTravelMode_A", "Railway");
			Screen.Pick("pckrTravelClass_A", "Second AC");
			Screen.Type("TxtAmount_A", "1250");
			Screen.Type("EditorDetails_A", "Return train");
			Attach("A", "Camera");
			Screen.Tap("btnSubmit_A");

			Taxi("Photo");

			HotelMysuru("PDF");

			Category("D - Travel Meals Expense");
			Screen.Tap("lblCity_D");
			Screen.TapItem("LstSuggestions", 0);
			Screen.Type("TxtExpenseAmount_D", "450");
			Screen.Type("EditorDetails_D", "Lunch with client");
			Attach("D", "Camera");
			Screen.Tap("btnSubmit_D");

			Category("E - Travel Personal Conveyance Expense");
			Screen.Pick("PckVehicalType_E", "Two Wheeler");
			Screen.Type("TxtDistance_E", "12");
			Screen.Type("TxtAmount_E", "48");
			Screen.Type("EditorDetails_E", "Scooter to site");
			Attach("E", "PDF");
			Screen.Tap("btnSubmit_E");

			AirportParking("Photo");

			Assert.Null(Screen.PendingAlert);
			// A list may hold other rows, so each line is found by its details text before its
			// served bill is compared byte for byte with the file attached.
			var saved = new[] { ("lst_A", "Return train", photo), ("lst_B", "Airport taxi", photo), ("lst_C", "Hotel Mysuru", pdf),
				("lst_D", "Lunch with client", photo), ("lst_E", "Scooter to site", pdf), ("lst_F", "Airport parking", photo) };
			foreach (var (list, details, file) in saved)
				Assert.Equal(File.ReadAllBytes(file), Served(Assert.Single(Rows(list), r => Of(r, "Details") == details)));
			Assert.Equal("Mysuru | 16/11/2026 | 17/11/2026 | 2800.00", Of(Rows("lst_C").Single(r => Of(r, "Details") == "Hotel Mysuru"), "CityName", "ExpenseFromDate", "ExpenseToDate", "ExpenseAmount"));
			// The new lines add 1250 + 340 + 2800 + 450 + 48 + 120 = 5008, and 11800 + 5008 =
			// 16808. The 48 also equals 12 km at the two-wheeler rate of 4 a km.
			Assert.Equal("Grand Total : 16808.00 ₹", Screen.TextOf("GrandTotalAmount"));
		}

		[Fact]
		public void TheEditIconUpdatesALineAndTheDeleteIconRemovesOneWithTheTotalsFollowing()
		{
			using var phone = new Phone("PNAME", "newage");
			phone.LogIn("asha", "Asha@123");
			OpenClaim5001();
			Assert.Equal("Travel Mode Expense Amount : 5400.00 ₹", Screen.TextOf("TotalAmount_A"));

			// Edit views are named by category and line id. The form refills the line and its
			// button reads Update, then returns to Save after the submit.
			Screen.Tap("A_1_Edit");
			Assert.Equal(("Update", "Air", "Economy", "Mumbai - Bengaluru flight"),
				(Screen.TextOf("btnSubmit_A"), Screen.TextOf("PckrTravelMode_A"), Screen.TextOf("pckrTravelClass_A"), Screen.TextOf("EditorDetails_A")));
			Screen.Type("TxtAmount_A", "5900");
			Screen.Tap("btnSubmit_A");
			Assert.Equal("Air | 5900.00", Of(Assert.Single(Rows("lst_A")), "TravelMode", "Amount"));
			// Raising A by 500 lifts the grand total from 11800 to 12300.
			Assert.Equal(("Save", "Travel Mode Expense Amount : 5900.00 ₹", "Grand Total : 12300.00 ₹"),
				(Screen.TextOf("btnSubmit_A"), Screen.TextOf("TotalAmount_A"), Screen.TextOf("GrandTotalAmount")));

			Category("C - Travel Lodging Expense");
			// C_2 deletes the only lodging line, worth 6400. After Yes, NoRecordFoundC shows and
			// the grand total drops to 12300 − 6400 = 5900.
			Screen.Tap("C_2");
			Screen.Answer("Yes");
			Assert.Empty(Rows("lst_C"));
			Assert.True(Screen.FindView<VisualElement>("NoRecordFoundC").IsVisible);
			Assert.Equal(("Travel Lodging Expense Amount : 0.00 ₹", "Grand Total : 5900.00 ₹"), (Screen.TextOf("TotalAmount_C"), Screen.TextOf("GrandTotalAmount")));
		}

		[Fact]
		public void ALodgingIsSavedWhileAConveyanceEditIsOpenAndARefusedEditKeepsItsBillsName()
		{
			string photo = Bill("parking.jpg", 2000);
			using var phone = new Phone("PNAME", "newage", "PHOTO_FILE", photo);
			phone.LogIn("asha", "Asha@123");
			OpenClaim5001();

			Taxi(null);
			// The conveyance edit is left open while a lodging line is entered. The lodging still
			// saves as its own row.
			Screen.Tap(Of(Assert.Single(Rows("lst_B")), "TravelModeExpenseID") + "_Edit");
			HotelMysuru(null);
			Assert.Contains(Rows("lst_C"), r => Of(r, "Details") == "Hotel Mysuru");

			AirportParking("Photo");
			Screen.Tap(Of(Assert.Single(Rows("lst_F")), "TourOtherlExpenseID") + "_Edit");
			// A negative amount gets the same alert as an empty one. The corrected save still
			// carries the bill, with name and extension held apart.
			Screen.Type("TxtExpenseAmount_F", "-5");
			Screen.Tap("btnSubmit_F");
			Assert.Equal("Please enter the amount.", Screen.PendingAlert.Message);
			Screen.Answer("OK");
			Screen.Type("TxtExpenseAmount_F", "150");
			Screen.Tap("btnSubmit_F");
			// The line is picked by its new amount, which is written with two decimals.
			Assert.Equal("parking | .jpg", Of(Rows("lst_F").First(r => Of(r, "ExpenseAmount") == "150.00"), "AttachementFileName", "AttachementFileExt"));
		}

		[Fact]
		public void TheExpenseListIsFilteredByStatusAndSearchedByNumberAndDate()
		{
			using var phone = new Phone("PNAME", "newage");
			phone.LogIn("asha", "Asha@123");
			Open("LblTravelExpense");
			var from = new DateTime(2026, 9, 1);
			var to = new DateTime(2026, 12, 31);
			// A hidden list counts as empty even if it still holds rows from an earlier search.
			List<string> Listed() => Screen.FindView<VisualElement>("lst").IsVisible ? Rows("lst").Select(r => Of(r, "ApplicationID")).ToList() : new List<string>();

			Search(from, to);
			// Over this range, with no status chosen, both applications are listed. Pending gives
			// 5001, approval gives 5002, not applied gives none and shows NoRecordFound, and
			// applied gives both.
			Assert.Equal(new[] { "5001", "5002" }, Listed());
			Screen.Tap("imgForPending");
			Search(from, to);
			Assert.Equal(new[] { "5001" }, Listed());
			Screen.Tap("imgForApproval");
			Search(from, to);
			Assert.Equal(new[] { "5002" }, Listed());
			Screen.Tap("imgForApproval");
			Screen.Tap("imgForNotApplied");
			Search(from, to);
			Assert.Empty(Listed());
			Assert.True(Screen.FindView<VisualElement>("NoRecordFound").IsVisible);
			Screen.Tap("imgForApplied");
			Search(from, to);
			Assert.Equal(new[] { "5001", "5002" }, Listed());
			Screen.Tap("imgForApplied");

			Search(from, to, "5002");
			Assert.Equal(new[] { "5002" }, Listed());
			// A later from date leaves out 5002 and keeps 5001.
			Search(new DateTime(2026, 11, 1), to);
			Assert.Equal(new[] { "5001" }, Listed());
		}

		[Fact]
		public void SaveWithAnEmptyAmountAndABillOver5MBGetThePagesOwnAlerts()
		{
			// The camera returns a 6 MB photo, over the limit.
			using var phone = new Phone("PNAME", "newage", "PHOTO_FILE", Bill("big.jpg", 6 * 1024 * 1024));
			phone.LogIn("asha", "Asha@123");
			OpenClaim5001();
			Screen.Pick("PckrTravelMode_A", "Bus");
			Screen.Pick("pckrTravelClass_A", 0);
			Screen.Type("EditorDetails_A", "Night bus");
			Screen.Tap("btnSubmit_A");
			// With no amount typed, the save is refused with the ticket-amount alert.
			Assert.Equal("Please add valid Ticket Amount.", Screen.PendingAlert.Message);
			Screen.Answer("OK");

			Attach("A", "Camera");
			Assert.Equal("Please upload image with size less than 5MB", Screen.PendingAlert.Message);
			Screen.Answer("OK");
			// The refused photo leaves the placeholder showing, and nothing new is saved: lst_A
			// still holds only its seeded line.
			Assert.True(Screen.FindView<VisualElement>("ImgAttachment_A_PlaceHolder").IsVisible);
			Assert.Single(Rows("lst_A"));
		}

		[Fact]
		public void PersonalConveyanceIsTheDistanceTimesTheRatePerKmOfTheVehicleType()
		{
			using var phone = new Phone("PNAME", "newage");
			phone.LogIn("asha", "Asha@123");
			OpenClaim5001();
			Category("E - Travel Personal Conveyance Expense");
			Screen.Pick("PckVehicalType_E", "Two Wheeler");
			Screen.Type("TxtDistance_E", "10");
			// The typed amount 1 is not what gets stored. 10 km on a two wheeler is saved as
			// 40.00, at 4 a km.
			Screen.Type("TxtAmount_E", "1");
			Screen.Type("EditorDetails_E", "Bike to client");
			Screen.Tap("btnSubmit_E");
			var line = Assert.Single(Rows("lst_E"));
			Assert.Equal("Two Wheeler | 10 | 40.00", Of(line, "VehicleTypeID", "Distance", "ExpenseAmount"));

			// TravelOtherlExpenseID names this category's edit view. At 25 km, Four Wheeler(AC)
			// gives 300.00, that is 12 a km, and the grand total becomes 11800 + 300 = 12100.
			Screen.Tap(Of(line, "TravelOtherlExpenseID") + "_Edit");
			Screen.Pick("PckVehicalType_E", "Four Wheeler(AC)");
			Screen.Type("TxtDistance_E", "25");
			Screen.Tap("btnSubmit_E");
			Assert.Equal("Four Wheeler(AC) | 25 | 300.00", Of(Assert.Single(Rows("lst_E")), "VehicleTypeID", "Distance", "ExpenseAmount"));
			Assert.Equal("Grand Total : 12100.00 ₹", Screen.TextOf("GrandTotalAmount"));
		}

		[Fact]
		public void ABillOfAtMost5MBIsStoredAndALargerOneIsRefusedFromTheGalleryAndAsPdf()
		{
			// The gallery photo is 5 MB plus 60 KB and the PDF is 6 MB. Both are over the limit,
			// and each source raises its own alert wording.
			using var phone = new Phone("PNAME", "newage", "PHOTO_FILE", Bill("big.png", 5 * 1024 * 1024 + 60 * 1024), "PICK_FILE", Bill("big.pdf", 6 * 1024 * 1024));
			phone.LogIn("asha", "Asha@123");
			OpenClaim5001();
			Category("F - Travel Other Expense");
			Attach("F", "Photo");
			Assert.Equal("Please upload image with size less than 5MB", Screen.PendingAlert.Message);
			Screen.Answer("OK");
			Attach("F", "PDF");
			Assert.Equal("Please pdf image with size less than 5MB", Screen.PendingAlert.Message);
			Screen.Answer("OK");

			// A file of exactly 5 × 1024 × 1024 bytes is accepted. From here on the PDF picker
			// returns this file.
			string limit = Bill("limit.pdf", 5 * 1024 * 1024);
			Environment.SetEnvironmentVariable("HRMS_PICK_FILE", limit);
			Attach("F", "PDF");
			Screen.Type("TxtExpenseAmount_F", "900");
			Screen.Type("EditorDetails_F", "Visa");
			Screen.Tap("btnSubmit_F");
			Assert.Null(Screen.PendingAlert);
			var line = Assert.Single(Rows("lst_F"));
			Assert.Equal(5 * 1024 * 1024, Served(line).Length);

			// Editing the line shows its bill by name and keeps it.
			Screen.Tap(Of(line, "TourOtherlExpenseID") + "_Edit");
			Assert.Equal("limit.pdf", Screen.TextOf("ImgAttachment_F_Name"));
			Screen.Type("TxtExpenseAmount_F", "950");
			Screen.Tap("btnSubmit_F");
			line = Assert.Single(Rows("lst_F"));
			Assert.Equal("950.00", Of(line, "ExpenseAmount"));
			Assert.Equal(File.ReadAllBytes(limit), Served(line));
		}

		[Fact]
		public void TheFirstLineOfANewClaimMakesItsExpenseApplicationAndTheTotalsFollowTheGradesLimits()
		{
			// A new application starting five days ahead, with purpose and city index 0, gives an
			// application that has no expense lines yet.
			var day = DateTime.Today.AddDays(5);
			using var phone = new Phone("PNAME", "newage");
			phone.LogIn("asha", "Asha@123");
			Open("LblTravelApplication");
			Screen.Tap("btnNewTravelApp");
			Screen.Tap("FrmPurpose");
			Screen.TapItem("LstSuggestions", 0);
			Screen.SetDate("DatePickerFrom", day);
			Screen.SetDate("DatePickerTo", day.AddDays(2));
			Screen.Tap("FrmCity");
			Screen.TapItem("LstSuggestions", 0);
			Screen.Tap("btnODsave");
			Open("LblTravelExpense");
			Search(day, day);
			var app = Assert.Single(Rows("lst"));
			// Before any line is saved, the row's TravelExpenseApplicationID is empty.
			Assert.Equal("", Of(app, "TravelExpenseApplicationID"));
			Screen.Tap(Of(app, "ApplicationID"));

			// Lodging for 2 nights of 9000 (grade E2 allows 3500 a night), meals without a bill of 800 (half of 900 a day).
			Category("C - Travel Lodging Expense");
			Screen.Tap("lblCity");
			Screen.TapItem("LstSuggestions", 0);
			Screen.SetDate("DPckrFromDate_C", day);
			Screen.SetDate("DPckrToDate_C", day.AddDays(2));
			Screen.Type("TxtExpenseAmount_C", "9000");
			Screen.Type("EditorDetails_C", "Hotel");
			Screen.Tap("btnSubmit_C");
			Category("D - Travel Meals Expense");
			Screen.Tap("lblCity_D");
			Screen.TapItem("LstSuggestions", 0);
			Screen.Pick("PckrIsBill_D", "No");
			Screen.Type("TxtExpenseAmount_D", "800");
			Screen.Type("EditorDetails_D", "Dinner");
			Screen.Tap("btnSubmit_D");

			// Lodging is warned against its eligible 2 × 3500 = 7000, but the claimed 9000 still
			// counts in full: 9000 + 800 = 9800.
			Assert.Equal("Claim exceeds the eligible amount of 7000.00.", Of(Assert.Single(Rows("lst_C")), "Warning"));
			Assert.Equal("Grand Total : 9800.00 ₹", Screen.TextOf("GrandTotalAmount"));
			// GrandTotalMaxMin shows each category's claimed amount beside its eligible amount.
			Screen.Tap("GrandTotalMaxMin");
			Assert.Equal(("9000.00", "7000.00", "800.00", "450.00"),
				(Screen.TextOf("CTotalExpenseAmount"), Screen.TextOf("CTotalEligibleAmount"), Screen.TextOf("DTotalExpenseAmount"), Screen.TextOf("DTotalEligibleAmount")));

			Screen.Back();
			// A fresh search after Back shows that saving the first line gave the application an
			// expense application number and a grand total.
			Search(day, day);
			app = Assert.Single(Rows("lst"));
			Assert.NotEqual("", Of(app, "TravelExpenseApplicationID"));
			Assert.Equal("9800.00 ₹", Of(app, "GrandTotal"));
		}
	}
}
