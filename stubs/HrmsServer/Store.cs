// Part of the stand-in for the HRMS web API: the server's state, loaded from seed.json at start and kept in memory.
using System.Globalization;
using Newtonsoft.Json;

namespace HrmsServer
{
	public class Combo { public string Text { get; set; } public string Value { get; set; } }

	public class Employee
	{
		public string EmpCode, UserName, Password, DeviceId, EmpName, Designation, Grade, HOD, ReportingToCd, ReportingTo,
			Unit, BranchCd, LocCd, Join_Dt, RoleID, StateCd, StateName, CountryCd, CountryName, Email;
		public Dictionary<string, double> Balances = new Dictionary<string, double>();
		[JsonIgnore] public List<string> PasswordResets = new List<string>();
	}

	/// <summary>One application of any kind: LA leave, OD on-duty, COFF comp-off, MP miss-punch, LCEG late/early.</summary>
	public class AppRecord
	{
		public int AppNo;
		public string Type, EmpCd, ApproverCd, AppDate, FromDate, ToDate, FromSession, ToSession, LeaveCd, Reason, Contact,
			Place, AttnDate, AppFor, InOutTime, Status = "P", AprvBy, AprvDt, AprvRemark;
		public double Days, NoofCoff, OTHours;
	}

	public class Punch { public string EmpCd; public DateTime Date; public string In, Out; }

	public class SeedPunch { public string EmpCd, In, Out, Date; public int? daysAgo, workdaysAgo, sundaysAgo; }

	public class AttendanceSeed { public int generateDays = 90; public string regularIn = "09:20", regularOut = "18:05"; public List<SeedPunch> punches = new List<SeedPunch>(); }

	public class Shift { public string Code, Name, In, Out; }

	public class Holiday { public string Date, Name; }

	public class AssetRow { public string EmpCd, Asset, AssetCode, AssetQty, IssueDate, IssuedBy, ReceivedFlag, Remarks; }

	public class AwardMemo { public string EmpCd, TranDt, TypeName, TypeShortCode, Award_Puni; }

	public class Payslip { public string EmpCd; public int Year, Month; public Dictionary<string, double> Earnings, Deductions; }

	public class Place { public string Name; public double Lat, Lng; }

	public class GpsPoint { public string EmpCd, Time, DateTime, PlaceName, DeviceId; public int? daysAgo; public double Lat, Lng; }

	public class CheckIO { public string EmpCd, Type, DateTime, PlaceName, DeviceId; public double Lat, Lng; }

	public class EventImage { public string Name, Color; }

	public class Event { public string EventID, EventName, EventDate, EventDtl; public List<EventImage> Images = new List<EventImage>(); }

	public class Document { public string DocumentSubject, DocumentType, FileName; public List<string> Content = new List<string>(); }

	public class News { public string NewsDate, NewsHeadline, NewsDetails; }

	public class Vacancy { public string VcnNo, DesgNm, DeptNm, EduNm, VcnEdu, VcnPosts, VcnExpReq; }

	public class SuggestionType { public string SuggestionTypeCd, SuggestionTypeNm; }

	public class Suggestion { public int Id; public string EmpCd, SuggestionCode, Subject, Description, Date; }

	public class Vote { public string EmpCd; public int Option; }

	public class Poll { public string QuestionID, Question, OpiDateRange; public List<string> Options = new List<string>(); public List<Vote> Votes = new List<Vote>(); }

	public class TimeSheet { public int DailyId; public string EmpCd, ActivityDate, ActivityTypeCd, SelfActivityCd, Flag, FromTime, ToTime, WorkHr, WorkDetail; }

	public class Resource { public string ResourceID, ResourceCode, ResourceNm, Description, ResourcePreID, SelfApproval, EffectDt, ExpireDt; }

	public class Booking
	{
		public string RequestAppNo, ResourceId, EmpCd, ApplicationDt, RequestDate, InFromTime, InToDate, InToTime, Purpose, ResourceReasonId,
			EstimatedCost, Remarks, OtherInformation, VisitorName, Address, ArrivedDate, ArrivedTime, LeavedDate, LeaveTime, ContactNo, Reason, Status;
	}

	public class LocatedCombo { public string CountryCd, StateCd, Text, Value; }

	public class GradeLimit { public double LodgingPerDay, MealsPerDay; }

	public class TravelApp
	{
		public string ApplicationID, EmpCd, TravelAppDate, TravelTypeId, TravelPurposeId, FromDate, ToDate, CountryId, StateId, CityId,
			Address, CurrencyCode, Remarks, IsAutoApproved, LastUpdate;
	}

	public class ExpenseApp { public string TravelExpenseApplicationID, TravelApplicationID, EmpCd; public bool Approved; }

	/// <summary>One expense line; Category A travel mode, B local conveyance, C lodging, D meals, E personal conveyance, F other.</summary>
	public class ExpenseLine
	{
		public string Category, LineID, TravelExpenseApplicationID, ExpenseDate, TravelTypeId, TravelClassID, TicketNo, Details,
			FromDate, ToDate, CityID, WithBill, ExpenseType, VehicleTypeID, OtherTypeID, AttachName, AttachExt;
		public double Amount, Days, Distance, ApprovedAmount;
	}

	public class ServedFile { public byte[] Bytes; public string ContentType; }

	public class SeedData
	{
		public List<Employee> employees = new List<Employee>();
		public List<Combo> leaveTypes = new List<Combo>(), applicationTypes = new List<Combo>();
		public Shift shift = new Shift { Code = "GS", Name = "General Shift", In = "09:30", Out = "18:00" };
		public List<string> weeklyOff = new List<string> { "Sunday" };
		public List<Holiday> holidays = new List<Holiday>();
		public AttendanceSeed attendance = new AttendanceSeed();
		public List<AppRecord> applications = new List<AppRecord>();
		public List<AssetRow> companyAssets = new List<AssetRow>();
		public List<AwardMemo> awards = new List<AwardMemo>(), memos = new List<AwardMemo>();
		public List<Combo> activityTypes = new List<Combo>();
		public Dictionary<string, List<Combo>> selfActivities = new Dictionary<string, List<Combo>>();
		public List<Payslip> payslips = new List<Payslip>();
		public List<Place> places = new List<Place>();
		public List<GpsPoint> gpsPoints = new List<GpsPoint>();
		public List<Event> events = new List<Event>();
		public List<Document> documents = new List<Document>();
		public List<News> newsletters = new List<News>();
		public List<Vacancy> vacancies = new List<Vacancy>();
		public List<SuggestionType> suggestionTypes = new List<SuggestionType>();
		public Poll opinionPoll = new Poll();
		public List<Combo> resourcePremises = new List<Combo>(), resourceReasons = new List<Combo>();
		public List<Resource> resources = new List<Resource>();
		public List<Booking> bookings = new List<Booking>();
		public List<Combo> countries = new List<Combo>();
		public List<LocatedCombo> states = new List<LocatedCombo>(), cities = new List<LocatedCombo>();
		public List<Combo> travelTypes = new List<Combo>(), travelPurposes = new List<Combo>(), currencies = new List<Combo>();
		public Dictionary<string, List<Combo>> travelClasses = new Dictionary<string, List<Combo>>();
		public List<Combo> otherExpenseTypes = new List<Combo>(), vehicleTypes = new List<Combo>();
		public Dictionary<string, double> perKmRates = new Dictionary<string, double>();
		public Dictionary<string, GradeLimit> gradeLimits = new Dictionary<string, GradeLimit>();
		public List<TravelApp> travelApplications = new List<TravelApp>();
		public List<ExpenseApp> expenseApplications = new List<ExpenseApp>();
		public List<ExpenseLine> expenseLines = new List<ExpenseLine>();
	}

	/// <summary>All the server's data. Every request runs under <see cref="Lock"/>.</summary>
	public class Store
	{
		public readonly object Lock = new object();
		public readonly DateTime Today;
		public SeedData S;
		public List<Punch> Punches = new List<Punch>();
		public List<CheckIO> CheckIOs = new List<CheckIO>();
		public List<Suggestion> Suggestions = new List<Suggestion>();
		public List<TimeSheet> TimeSheets = new List<TimeSheet>();
		public Dictionary<string, ServedFile> Files = new Dictionary<string, ServedFile>(StringComparer.OrdinalIgnoreCase);
		public int NextAppNo, NextDailyId = 1, NextSuggestionId = 1, NextBookingNo, NextTravelAppId, NextExpenseAppId, NextLineId, NextStatementNo = 1;

		public Store(string seedJson)
		{
			Today = DateTime.Today;
			S = JsonConvert.DeserializeObject<SeedData>(seedJson);
			foreach (var a in S.applications)
			{
				var e = Emp(a.EmpCd);
				if (a.ApproverCd == null && e != null) a.ApproverCd = e.ReportingToCd;
			}
			NextAppNo = S.applications.Count == 0 ? 101 : S.applications.Max(a => a.AppNo) + 1;
			NextBookingNo = MaxInt(S.bookings.Select(b => b.RequestAppNo), 300) + 1;
			NextTravelAppId = MaxInt(S.travelApplications.Select(t => t.ApplicationID), 5000) + 1;
			NextExpenseAppId = MaxInt(S.expenseApplications.Select(t => t.TravelExpenseApplicationID), 7000) + 1;
			NextLineId = MaxInt(S.expenseLines.Select(t => t.LineID), 0) + 1;
			foreach (var b in S.bookings) if (b.Status == null) b.Status = "Approved";
			foreach (var t in S.travelApplications) if (t.LastUpdate == null) t.LastUpdate = t.TravelAppDate;
			BuildPunches();
			foreach (var g in S.gpsPoints)
			{
				if (g.DateTime == null) g.DateTime = D(Today.AddDays(-(g.daysAgo ?? 0))) + " " + (g.Time ?? "10:00") + ":00";
				if (g.PlaceName == null) g.PlaceName = NearestPlace(g.Lat, g.Lng)?.Name ?? "";
				if (g.DeviceId == null) g.DeviceId = "";
			}
		}

		static int MaxInt(IEnumerable<string> values, int floor)
		{
			int max = floor;
			foreach (var v in values) if (int.TryParse(v, out int n) && n > max) max = n;
			return max;
		}

		void BuildPunches()
		{
			var a = S.attendance;
			var explicitDays = new HashSet<(string, DateTime)>();
			foreach (var p in a.punches)
			{
				DateTime date;
				if (p.Date != null) date = ParseDate(p.Date).Value;
				else if (p.sundaysAgo != null)
				{
					date = Today.AddDays(-1);
					while (date.DayOfWeek != DayOfWeek.Sunday) date = date.AddDays(-1);
					date = date.AddDays(-7 * (p.sundaysAgo.Value - 1));
				}
				else if (p.workdaysAgo != null)
				{
					date = Today;
					for (int n = 0; n < p.workdaysAgo.Value; )
					{
						date = date.AddDays(-1);
						if (!IsWeeklyOff(date) && HolidayOn(date) == null) n++;
					}
				}
				else date = Today.AddDays(-(p.daysAgo ?? 0));
				explicitDays.Add((p.EmpCd, date));
				if (!string.IsNullOrEmpty(p.In) || !string.IsNullOrEmpty(p.Out))
					Punches.Add(new Punch { EmpCd = p.EmpCd, Date = date, In = p.In ?? "", Out = p.Out ?? "" });
			}
			foreach (var e in S.employees)
				for (var d = Today.AddDays(-a.generateDays); d < Today; d = d.AddDays(1))
				{
					if (explicitDays.Contains((e.EmpCode, d)) || IsWeeklyOff(d) || HolidayOn(d) != null) continue;
					if (S.applications.Any(x => x.EmpCd == e.EmpCode && x.Status == "A" && (x.Type == "LA" || x.Type == "OD") && Covers(x, d))) continue;
					Punches.Add(new Punch { EmpCd = e.EmpCode, Date = d, In = a.regularIn, Out = a.regularOut });
				}
		}

		// ---- lookups ----
		public Employee Emp(string code) => code == null ? null : S.employees.FirstOrDefault(e => e.EmpCode == code.Trim());
		public Employee EmpByUser(string user) => user == null ? null : S.employees.FirstOrDefault(e => string.Equals(e.UserName, user.Trim(), StringComparison.OrdinalIgnoreCase) || e.EmpCode == user.Trim());
		public string EmpName(string code) => Emp(code)?.EmpName ?? "";
		public bool IsWeeklyOff(DateTime d) => S.weeklyOff.Any(w => string.Equals(w, d.DayOfWeek.ToString(), StringComparison.OrdinalIgnoreCase));
		public Holiday HolidayOn(DateTime d) => S.holidays.FirstOrDefault(h => ParseDate(h.Date) == d.Date);
		public Punch PunchOn(string emp, DateTime d) => Punches.FirstOrDefault(p => p.EmpCd == emp && p.Date == d.Date);

		public static bool Covers(AppRecord a, DateTime d)
		{
			var f = ParseDate(a.FromDate); var t = ParseDate(a.ToDate ?? a.FromDate);
			return f != null && t != null && d.Date >= f && d.Date <= t;
		}

		public Place NearestPlace(double lat, double lng)
		{
			Place best = null; double bestD = double.MaxValue;
			foreach (var p in S.places)
			{
				double dLat = (p.Lat - lat) * Math.PI / 180, dLng = (p.Lng - lng) * Math.PI / 180;
				double h = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(lat * Math.PI / 180) * Math.Cos(p.Lat * Math.PI / 180) * Math.Sin(dLng / 2) * Math.Sin(dLng / 2);
				double km = 6371 * 2 * Math.Atan2(Math.Sqrt(h), Math.Sqrt(1 - h));
				if (km < bestD) { bestD = km; best = p; }
			}
			return best;
		}

		// ---- formats ----
		public static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
		public static string D(DateTime d) => d.ToString("dd/MM/yyyy", Inv);

		public static DateTime? ParseDate(string s)
		{
			if (string.IsNullOrWhiteSpace(s)) return null;
			s = s.Trim();
			string[] formats = { "dd/MM/yyyy", "d/M/yyyy", "dd/MM/yyy", "dd-MM-yyyy", "yyyy-MM-dd", "dd/MM/yyyy HH:mm:ss", "dd/MM/yyyy HH:mm", "MM/dd/yyyy HH:mm:ss" };
			if (DateTime.TryParseExact(s, formats, Inv, DateTimeStyles.None, out var d)) return d.Date;
			return null;
		}

		public static TimeSpan? ParseTime(string s)
		{
			if (string.IsNullOrWhiteSpace(s)) return null;
			if (TimeSpan.TryParseExact(s.Trim(), new[] { @"hh\:mm", @"h\:mm", @"hh\:mm\:ss" }, Inv, out var t)) return t;
			return null;
		}

		public static string Hm(TimeSpan t) => ((int)t.TotalHours).ToString("00", Inv) + ":" + t.Minutes.ToString("00", Inv);

		public static double Num(string s)
		{
			if (string.IsNullOrWhiteSpace(s)) return 0;
			return double.TryParse(s.Trim().Replace(",", ""), NumberStyles.Float, Inv, out var v) ? v : 0;
		}

		public static string Money(double v) => v.ToString("0.00", Inv);

		// ---- served files ----
		public string PutFile(string name, byte[] bytes, string contentType = null)
		{
			Files[name] = new ServedFile { Bytes = bytes, ContentType = contentType ?? ContentTypeOf(name) };
			return name;
		}

		public static string ContentTypeOf(string name)
		{
			switch (Path.GetExtension(name).ToLowerInvariant())
			{
				case ".pdf": return "application/pdf";
				case ".png": return "image/png";
				case ".jpg": case ".jpeg": return "image/jpeg";
				case ".gif": return "image/gif";
				case ".txt": return "text/plain";
				case ".doc": return "application/msword";
				case ".docx": return "application/vnd.openxmlformats-officedocument.wordprocessingml.document";
				case ".xls": return "application/vnd.ms-excel";
				case ".xlsx": return "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
				default: return "application/octet-stream";
			}
		}
	}
}
