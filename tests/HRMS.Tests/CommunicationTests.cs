// Events, documents, opinion poll, newsletters, vacancies, suggestions, awards and memos, FAQ, my profile: one
// test a job, from log in through the side menu; the rule: poll percentages from the stored votes, on the page and its chart.
using HRMS.View.CompanyCommunication;
using OxyPlot.Series;
using OxyPlot.Xamarin.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Headless;
using static HRMS.Tests.Phone;
using Xunit;

namespace HRMS.Tests
{
	/// <summary>
	/// Each test logs in on its own Phone, reaches pages through Open (imported statically from
	/// Phone), and reads either the printed screen or the items a list is bound to.
	/// </summary>
	public class CommunicationTests
	{
		/// <summary>
		/// The flavour defaults to braleren; the FAQ test passes newage, under which the menu shows
		/// the FAQ entry.
		/// </summary>
		static Phone LogIn(string user = "asha", string password = "Asha@123", string pname = "braleren")
		{
			var phone = new Phone("PNAME", pname);
			phone.LogIn(user, password);
			return phone;
		}

		// The rows a list shows, as the screen prints them.
		static List<string> Rows(string list) =>
			Screen.Describe().Split('\n').Select(l => l.Trim()).SkipWhile(l => !l.StartsWith(list + " [ListView]")).Skip(1)
				.TakeWhile(l => l.Length > 2 && l[0] == '[' && char.IsDigit(l[1])).ToList();

		// The items a list is bound to (classes of ServiceClasses.cs, which the server also compiles).
		static List<dynamic> Items(string list) =>
			((System.Collections.IEnumerable)Screen.FindView<ListView>(list).ItemsSource).Cast<dynamic>().ToList();

		/// <summary>
		/// Checks only the view's own IsVisible, not whether its parents are visible.
		/// </summary>
		static bool Shown(string name) => Screen.FindView<VisualElement>(name).IsVisible;

		// The percentages the opinion poll page shows (its OpinionPoolLst.Value) and the slices of its chart.
		static Dictionary<string, double> PollValue() => ((dynamic)Screen.CurrentPage.BindingContext).Value;
		/// <summary>
		/// Only the first series of the chart's model is read, as a pie whose slices are the
		/// options plus any remainder slice.
		/// </summary>
		static List<PieSlice> ChartSlices() => ((PieSeries)Screen.FindView<PlotView>("plotResult").Model.Series[0]).Slices.ToList();

		[Fact]
		public void EventsListOpensTheTappedEventWithItsDescriptionAndImages()
		{
			using var phone = LogIn();
			Open("LblCompanyCommunication", "LblEventlist");
			Assert.IsType<ListOfEvent_New>(Screen.CurrentPage);
			// Row 1 is the second event; a printed row joins its fields with ' | '.
			Assert.Contains("Annual Day Celebration | 19 December 2026", Rows("lstEvents")[1]);

			Screen.Tap("Annual Day Celebration");
			Assert.IsType<EventListDetail>(Screen.CurrentPage);
			Assert.StartsWith("Cultural programme", Screen.TextOf("lblEventDetail"));
			Assert.Equal("19/12/2026", Screen.TextOf("lblEventDate"));
			// The bound items are read as dynamic, so a renamed property fails only at run time,
			// with a binder exception, and never at compile time.
			var images = Items("CarouselView").Select(i => (string)i.EventImage).ToList();
			Assert.Equal(2, images.Count);
			Assert.EndsWith("/files/annual-day-1.png", images[0]);
			Assert.False(Shown("lblForNoImages"));

			Screen.Back();
			// The first event's name is read from its bound item, so the check holds whichever
			// event comes first.
			string first = Items("lstEvents")[0].EventName_Left;
			Screen.TapItem("lstEvents", 0);
			Assert.Equal(first, Screen.TextOf("lblEventLabel"));
			Screen.Back();
			Screen.Tap("Cricket Tournament");
			Assert.Equal("Cricket Tournament", Screen.TextOf("lblEventLabel"));
			// This event has no images, so the placeholder label is shown.
			Assert.True(Shown("lblForNoImages"));
		}

		[Fact]
		public void DocumentsShowTheirTypeIconAndOpenTheTappedLinkOnlyWhenTheUserSaysYes()
		{
			using var phone = LogIn();
			Open("LblCompanyCommunication", "LblDocuments");
			var docs = Items("lstDocumentList");
			Assert.Equal("Leave Policy 2026", (string)docs[0].DocumentSubject);
			Assert.All(docs, d => Assert.Equal("pdf.png", (string)d.ImageSourceURL));

			// The count taken before the taps lets the check below look only at URIs this test
			// opened.
			int opened = Screen.OpenedUris.Count;
			Screen.TapItem("lstDocumentList", 1);
			// Answering No must open nothing, so the count stays the same.
			Screen.Answer("No");
			Assert.Equal(opened, Screen.OpenedUris.Count);
			Screen.TapItem("lstDocumentList", 0);
			Screen.Answer("Yes");
			// The Yes adds exactly one URI; Single fails if none or more than one were opened.
			Assert.EndsWith("/files/leave-policy-2026.pdf", Screen.OpenedUris.Skip(opened).Single().ToString());
		}

		[Fact]
		public void OpinionPollCountsTheChosenOptionOnceAndAsksForAChoiceFirst()
		{
			using var phone = LogIn();
			Open("LblCompanyCommunication", "LblOpinionPoll");
			Assert.Equal("Which day suits the monthly team lunch best?", Screen.TextOf("lblQues"));

			// Submitting with no option chosen shows the resource-text alert and records nothing.
			Screen.Tap("btnSubmit");
			Assert.Equal(AppResources.VOpinionPoll, Screen.PendingAlert.Message);
			Screen.Answer("OK");

			Screen.Tap("Saturday");
			Screen.Tap("btnSubmit");
			Assert.Contains("'Saturday' is recorded", Screen.PendingAlert.Message);
			// 40% follows from the stored votes the next test reads, two, one and one for Friday,
			// Saturday and Wednesday: adding this vote gives Saturday two of five.
			Assert.Contains("Saturday - 40%", Screen.PendingAlert.Message);
			Screen.Answer("OK");
			// A second submit by the same user is refused instead of being counted.
			Screen.Tap("btnSubmit");
			Assert.Contains("already voted", Screen.PendingAlert.Message);
		}

		[Fact]
		public void PollPercentagesFollowTheStoredVotesOnThePageAndItsChart()
		{
			using var phone = LogIn();
			Open("LblCompanyCommunication", "LblOpinionPoll");
			// 50, 25 and 25 percent: two, one and one votes out of four. These are the only counts
			// for which one added Saturday vote yields the 40/40/20 asserted below.
			Assert.Equal(new Dictionary<string, double> { ["Friday"] = 50, ["Saturday"] = 25, ["Wednesday"] = 25 }, PollValue());
			Assert.Equal(new[] { "50%", "25%", "25%" }, ChartSlices().Select(s => s.Label));
			Screen.Tap("Saturday");
			Screen.Tap("btnSubmit");
			Screen.Answer("OK");

			// Another employee on another phone sees asha's vote, and adds one: three equal shares round to 33% each,
			// and the chart shows the 1% (3.6 degrees) left over.
			Environment.SetEnvironmentVariable("HRMS_DB", Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db3"));
			phone.Restart();
			phone.LogIn("ravi", "Ravi@123");
			Open("LblCompanyCommunication", "LblOpinionPoll");
			// Two, two and one votes out of five give 40, 40 and 20.
			Assert.Equal(new Dictionary<string, double> { ["Friday"] = 40, ["Saturday"] = 40, ["Wednesday"] = 20 }, PollValue());
			Screen.Tap("Wednesday");
			Screen.Tap("btnSubmit");
			Screen.Answer("OK");
			Screen.Back();
			Open("LblCompanyCommunication", "LblOpinionPoll");
			// Two votes each out of six is 33.33 per option, shown as 33, so the three values sum
			// to 99.
			Assert.Equal(new double[] { 33, 33, 33 }, PollValue().Values);
			Assert.Equal(new[] { "33%", "33%", "33%" }, ChartSlices().Take(3).Select(s => s.Label));
			// The remainder slice is 1% of 360 degrees. The third argument compares to six decimal
			// places, which absorbs floating-point error.
			Assert.Equal(3.6, ChartSlices()[3].Value, 6);
		}

		[Fact]
		public void NewsLetterHeadlinesExpandOneAtATimeAndOfflineTheCachedRowsDoTheSame()
		{
			using var phone = LogIn();
			Open("LblCompanyCommunication", "LblNewsLetter");
			// A collapsed row prints only the headline and the date.
			Assert.Equal("[0] New Pune branch inaugurated | 01/12/2026", Rows("ListNewsLetter")[0]);
			Screen.Tap("Q2 results");
			// The tapped headline's row grows to end with its body text.
			Assert.EndsWith("Revenue grew 12% over last year; thanks to every team for the effort.", Rows("ListNewsLetter")[1]);
			Screen.Tap("Health check-up camp");
			// Tapping another headline collapses the one that was open before.
			Assert.Equal("[1] Q2 results | 15/11/2026", Rows("ListNewsLetter")[1]);
			Screen.Tap("Health check-up camp");
			// A second tap on the open headline collapses it as well.
			Assert.Equal("[2] Health check-up camp | 01/11/2026", Rows("ListNewsLetter")[2]);

			// The variable stays 0 for the rest of the test. Reopening the page binds the cached
			// table rows, which must expand the same way.
			Environment.SetEnvironmentVariable("HRMS_ONLINE", "0");
			Screen.Back();
			Open("LblCompanyCommunication", "LblNewsLetter");
			Assert.IsAssignableFrom<IEnumerable<HRMS.TableAttributes.NewsLetterDetail>>(Screen.FindView<ListView>("ListNewsLetter").ItemsSource);
			Screen.Tap("Q2 results");
			Assert.EndsWith("Revenue grew 12% over last year; thanks to every team for the effort.", Rows("ListNewsLetter")[1]);
		}

		[Fact]
		public void VacanciesAreListedAndOfflineComeFromTheCache()
		{
			using var phone = LogIn();
			Open("LblCompanyCommunication", "LblCareer");
			Assert.Equal("[0] Software Engineer | IT | B.E. / B.Tech | 2-4 years | 3", Rows("lstVacancyList")[0]);

			Environment.SetEnvironmentVariable("HRMS_ONLINE", "0");
			Screen.Back();
			Open("LblCompanyCommunication", "LblCareer");
			// Offline, the list is bound to the cached table type instead of the service class,
			// which shows the cache path was taken.
			Assert.IsAssignableFrom<IEnumerable<HRMS.TableAttributes.VacancyDetail>>(Screen.FindView<ListView>("lstVacancyList").ItemsSource);
			Assert.Equal(3, Rows("lstVacancyList").Count);
			Assert.Equal("[2] Field Sales Officer | Sales | Any graduate | 0-2 years | 5", Rows("lstVacancyList")[2]);
		}

		[Fact]
		public void SuggestionIsSavedWithAToastAndAnEmptySubjectGetsThePagesAlert()
		{
			using var phone = LogIn();
			Open("LblMiscellanous", "LblSuggestionBox");
			Screen.Pick("pickerSuggestionBox", "Process Improvement");
			Screen.Type("txtDescription", "A salad counter in the canteen.");
			Screen.Tap("btnsave");
			// The picker and description are filled but the subject is empty, so the page's own
			// check rejects the save.
			Assert.Equal("Please add valid subject.", Screen.PendingAlert.Message);
			Screen.Answer("OK");

			Screen.Type("txtSubject", "Canteen menu");
			Screen.Tap("btnsave");
			// After a save the form resets: the subject is cleared and the picker goes back to -1,
			// meaning no selection.
			Assert.Equal("Suggestion no. 1 submitted successfully.", Screen.Toasts.Last());
			Assert.Equal("", Screen.TextOf("txtSubject"));
			Assert.Equal(-1, Screen.FindView<Picker>("pickerSuggestionBox").SelectedIndex);
		}

		[Fact]
		public void AwardsAndMemosListOnlyTheEmployeesOwn()
		{
			using var phone = LogIn();
			Open("LblMiscellanous", "LblAwardMemo");
			Screen.Pick("PckrType", "Award");
			// The picker filters the list by type; each row prints a title and a date.
			Assert.Equal(new[] { "[0] Star Performer of the Quarter | 31/03/2026", "[1] Customer Delight Award | 15/08/2025" }, Rows("lstAwardMemo"));
			Screen.Pick("PckrType", "Memo");
			Assert.Equal(new[] { "[0] Late coming - three instances in a month | 18/09/2026" }, Rows("lstAwardMemo"));

			// A new database file and a different user, so nothing cached from the first user can
			// fill the list.
			Environment.SetEnvironmentVariable("HRMS_DB", Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db3"));
			phone.Restart();
			phone.LogIn("vikram", "Vikram@123");
			Open("LblMiscellanous", "LblAwardMemo");
			Screen.Pick("PckrType", "Award");
			// With no records, the list itself is hidden and the no-record panel is shown in its
			// place.
			Assert.False(Shown("lstAwardMemo"));
			Assert.True(Shown("stkForNoRecordFound"));
		}

		[Fact]
		public void EveryFaqQuestionExpandsItsAnswerAloneAndCollapsesOnTheNextTap()
		{
			using var phone = LogIn(pname: "newage");
			Open("LFaq");
			// There are 21 questions, indices 0 to 20. The first question's views carry no number
			// and the rest end in their index, for example FAQStack5 for index 5.
			for (int i = 0; i <= 20; i++)
			{
				string n = i == 0 ? "" : i.ToString();
				Screen.Tap("FAQ_StackTap" + n);
				Assert.True(Shown("FAQStack" + n), "question " + i);
				// The icon source prints as the image name: minus marks an open answer and
				// plus_white a closed one.
				Assert.Equal("minus", Screen.FindView<Image>("Expnd_FAQImg" + n).Source.ToString());
				Assert.False(string.IsNullOrEmpty(Screen.TextOf("FAQlbl" + n)));
				// After one answer is opened, exactly one of the 21 answer panels may be visible,
				// so opening one never leaves another expanded.
				Assert.Single(Enumerable.Range(0, 21), k => Shown("FAQStack" + (k == 0 ? "" : k.ToString())));
				Screen.Tap("FAQ_StackTap" + n);
				Assert.False(Shown("FAQStack" + n), "question " + i);
				Assert.Equal("plus_white", Screen.FindView<Image>("Expnd_FAQImg" + n).Source.ToString());
			}
		}

		[Fact]
		public void MyProfileShowsPersonalDataLeaveBalancesAndTheAssignedAssets()
		{
			using var phone = LogIn();
			Open("LblMyProfile");
			Assert.Equal("Asha Patil", Screen.TextOf("LblEmployeeName"));
			Assert.Contains("[1] REPORTING TO | Ravi Kumar", Rows("ListPersonal"));
			// Tapping a tab label switches the list that is shown. Row 3 of ListLeave is the PL
			// balance, the same value the dashboard shows in lblPL.
			Screen.Tap("LblLeave");
			Assert.Equal("[3] PL BALANCE | 12.50", Rows("ListLeave")[3]);
			Screen.Tap("LblAsset");
			// Both assets must appear in this order, and nothing else may be listed.
			Assert.Equal(new[] { "[0] Laptop Dell Latitude 5440 | IT-LAP-0231 | 1 | 15/06/2019", "[1] Access Card | ADM-AC-1188 | 1 | 15/06/2019" },
				Rows("ListAsset"));
		}
	}
}
