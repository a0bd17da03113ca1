// Book a resource and see its bookings: ResourceBookingForm and BookedResources, from log in through the side menu.
using HRMS;
using Xamarin.Forms.Headless;
using Xunit;

namespace HRMS.Tests
{
	public class ResourceBookingTests
	{
		/// <summary>
		/// Twenty days from today, computed once for the class, so every booking and search in a
		/// test uses the same day.
		/// </summary>
		static readonly DateTime Day = DateTime.Today.AddDays(20);

		/// <summary>
		/// The resource group is expanded only while its stack is hidden, because another tap on it
		/// would collapse the group.
		/// </summary>
		static void Open(string item)
		{
			Screen.Menu();
			if (!Screen.FindView<Xamarin.Forms.VisualElement>("StackResourceBooking").IsVisible)
				Screen.Tap("LblResourceBooking");
			Screen.Tap(item);
		}

		/// <summary>
		/// The resource is chosen by picker index and the reason is always entry 1; times are given
		/// as "HH:mm" strings and parsed to TimeSpan.
		/// </summary>
		static void Book(int resource, string from, string to, string purpose)
		{
			Screen.Pick("PckrResourceName", resource);
			Screen.Pick("PckrResourceReason", 1);
			Screen.SetDate("DatePickerRequesDate", Day);
			Screen.SetTime("TimePickerFrom", TimeSpan.Parse(from));
			Screen.SetTime("TimePickerTo", TimeSpan.Parse(to));
			Screen.Type("EditorPurpose", purpose);
			Screen.Tap("btnSubmit");
		}

		[Fact]
		public void ABookingIsStoredTheSameSlotAgainIsRefusedAndAnEmptyResourceGetsThePagesAlert()
		{
			using var phone = new Phone("PNAME", "braleren");
			phone.LogIn("asha", "Asha@123");
			Open("LblResourceBooking1");
			Assert.IsType<ResourceBookingForm>(Screen.CurrentPage);

			// Submitting without a resource stops at the page's own alert.
			Screen.Tap("btnSubmit");
			Assert.Equal("Please select resource name.", Screen.PendingAlert.Message);
			Screen.Answer("OK");

			Screen.Type("LblVisitorName", "Meera Rao");
			Screen.Type("lblContact", "9876543210");
			Book(0, "10:00", "11:30", "Sprint planning");
			Assert.Null(Screen.PendingAlert);
			Assert.Contains("Conference Room A booked successfully", Screen.Toasts[^1]);
			// After a successful booking the resource picker is cleared to -1, so the next Book
			// picks again.
			Assert.Equal(-1, ((Xamarin.Forms.Picker)Screen.FindView("PckrResourceName")).SelectedIndex);

			// The same resource, day and slot again is refused with an alert.
			Book(0, "10:00", "11:30", "Sprint planning");
			Assert.Contains("already booked", Screen.PendingAlert.Message);
		}

		[Fact]
		public void TheBookingIsListedForItsResourceAndDateAndOfflineFromTheCache()
		{
			using var phone = new Phone("PNAME", "braleren");
			phone.LogIn("asha", "Asha@123");
			Open("LblResourceBooking1");
			Book(2, "14:00", "15:00", "Induction");

			Open("LblBookedResourceStatus");
			Assert.IsType<BookedResources>(Screen.CurrentPage);
			Screen.Pick("PckrResourceName", 2);
			Screen.SetDate("DatePickerRequestDate", Day);
			Screen.Tap("BtnSearch");
			Assert.Single(Screen.FindView<Xamarin.Forms.ListView>("LstBookedResources").ItemsSource.Cast<object>());
			// Each row reads resource, booker, then date and time for the start and again for the
			// end, with dates formatted by App.GetDate.
			Assert.Contains("Training Hall Pune | Asha Patil | " + App.GetDate(Day) + " | 14:00 | " + App.GetDate(Day) + " | 15:00", Screen.Describe());

			// Offline, the search is answered from the cached bookings, picked by resource name
			// this time, and the next day finds none.
			Environment.SetEnvironmentVariable("HRMS_ONLINE", "0");
			Open("LblBookedResourceStatus");
			Screen.Pick("PckrResourceName", "Training Hall Pune");
			Screen.SetDate("DatePickerRequestDate", Day);
			Screen.Tap("BtnSearch");
			Assert.Single(Screen.FindView<Xamarin.Forms.ListView>("LstBookedResources").ItemsSource.Cast<object>());
			Screen.SetDate("DatePickerRequestDate", Day.AddDays(1));
			Screen.Tap("BtnSearch");
			Assert.True(Screen.FindView<Xamarin.Forms.VisualElement>("NoRecordFound").IsVisible);
		}

		[Fact]
		public void OverlappingSlotsOfOneResourceAreRefusedTouchingOrOtherResourcesNotAndToMustFollowFrom()
		{
			using var phone = new Phone("PNAME", "braleren");
			phone.LogIn("asha", "Asha@123");
			Open("LblResourceBooking1");

			// A slot whose end is before its start, or equal to it, is refused with the same
			// alert.
			Book(0, "12:00", "11:00", "Backwards");
			Assert.Equal("Please select valid time.", Screen.PendingAlert.Message);
			Screen.Answer("OK");
			Book(0, "11:00", "11:00", "Empty");
			Assert.Equal("Please select valid time.", Screen.PendingAlert.Message);
			Screen.Answer("OK");

			Book(0, "10:00", "12:00", "Review");
			Assert.Contains("Conference Room A booked successfully", Screen.Toasts[^1]);
			// Booked from 10:00 to 12:00, a slot from 11:30 to 13:00 overlaps it, and the alert
			// names the existing slot.
			Book(0, "11:30", "13:00", "Partly inside");
			Assert.Contains("from 10:00 to 12:00", Screen.PendingAlert.Message);
			Screen.Answer("OK");
			// A slot from 09:00 to 13:00 that encloses the booking is refused too.
			Book(0, "09:00", "13:00", "Around it");
			Assert.Contains("already booked", Screen.PendingAlert.Message);
			Screen.Answer("OK");

			// 12:00 to 13:00 only touches the end of the booking, so it is accepted.
			Book(0, "12:00", "13:00", "Right after");
			Assert.Null(Screen.PendingAlert);
			Assert.Contains("Conference Room A booked successfully", Screen.Toasts[^1]);
			// The same times on another resource do not clash.
			Book(1, "10:00", "12:00", "Other resource");
			Assert.Null(Screen.PendingAlert);
			Assert.Contains("Company Car MH01AB1234", Screen.Toasts[^1]);
		}

		[Fact]
		public void TheBookingsOfADayComeTenAPageAndTheNextPageLoadsAtTheEndOfTheList()
		{
			using var phone = new Phone("PNAME", "braleren");
			phone.LogIn("asha", "Asha@123");
			Open("LblResourceBooking1");
			// Hours 8 to 18 give eleven one-hour bookings of resource 2, from 8:00 to 19:00.
			for (int hour = 8; hour < 19; hour++)
				Book(2, hour + ":00", hour + 1 + ":00", "Batch " + hour);

			Open("LblBookedResourceStatus");
			Screen.Pick("PckrResourceName", 2);
			Screen.SetDate("DatePickerRequestDate", Day);
			Screen.Tap("BtnSearch");
			var list = Screen.FindView<Xamarin.Forms.ListView>("LstBookedResources");
			// The first page shows ten of the eleven bookings, and scrolling to the end loads the
			// eleventh.
			Assert.Equal(10, list.ItemsSource.Cast<object>().Count());
			Screen.ScrollToEnd("LstBookedResources");
			Assert.Equal(11, list.ItemsSource.Cast<object>().Count());
		}
	}
}
