// Part of the stand-in for the HRMS web API: section B, posting leave, on-duty, comp-off, miss-punch and late/early
// applications, leave balances, and the employee's own application lists.
using Newtonsoft.Json.Linq;
using static HRMS.ServiceLayer.ServiceClasses;

namespace HrmsServer
{
	public static class Applications
	{
		public const int PageSize = 10;

		public static readonly Dictionary<string, string> TypeNames = new Dictionary<string, string>
		{
			["LA"] = "Leave", ["OD"] = "On Duty", ["COFF"] = "Comp Off", ["MP"] = "Miss Punch", ["LCEG"] = "Late Coming / Early Going",
		};

		public static string StatusWord(string code) => code == "A" ? "Approved" : code == "R" ? "Rejected" : "Pending";

		/// <summary>Days of a leave or on-duty span: session 1 = first half, 2 = second half (as the app counts them).</summary>
		public static double SpanDays(DateTime from, DateTime to, string fromSession, string toSession)
		{
			double d = (to - from).TotalDays + 1;
			if (fromSession == "2") d -= 0.5;
			if (toSession == "1") d -= 0.5;
			return d;
		}

		public static double Balance(Employee e, string code) => e.Balances.TryGetValue(code, out var v) ? v : 0;

		/// <summary>Balance of a leave type less the days pending leave applications already hold.</summary>
		public static double Available(Store s, Employee e, string code)
			=> Balance(e, code) - s.S.applications.Where(a => a.EmpCd == e.EmpCode && a.Type == "LA" && a.LeaveCd == code && a.Status == "P").Sum(a => a.Days);

		static AppRecord NewApp(Store s, Employee e, string type)
			=> new AppRecord { AppNo = s.NextAppNo++, Type = type, EmpCd = e.EmpCode, ApproverCd = e.ReportingToCd, AppDate = Store.D(DateTime.Today), Status = "P" };

		static object Ok(string msg) => new RootObjectLeaveApplicationForm { Flag = true, Message = msg };
		static object No(string msg) => new RootObjectLeaveApplicationForm { Flag = false, Message = msg };

		static AppRecord Overlapping(Store s, string emp, DateTime from, DateTime to)
			=> s.S.applications.FirstOrDefault(a => a.EmpCd == emp && (a.Type == "LA" || a.Type == "OD") && a.Status != "R"
				&& Store.ParseDate(a.FromDate) <= to && Store.ParseDate(a.ToDate) >= from);

		public static void Map(Routes r)
		{
			var s = r.Store;

			r.On("/FillLeaveCombo", q =>
			{
				if (s.Emp(q.Q("EmpCd")) == null) return new RootObjectLeaveType { Flag = false, Message = "Employee not found." };
				return new RootObjectLeaveType { Flag = true, Message = "", lstListComboData = s.S.leaveTypes.Select(c => new LstListComboData { Text = c.Text, Value = c.Value }).ToList() };
			});

			r.On("/GetAvailableLeaveBalance", q =>
			{
				var e = s.Emp(q.Q("EmpCd"));
				string code = q.Q("LeaveValue");
				if (e == null) return new RootObjectLeaveBalance { Flag = false, Message = "Employee not found." };
				if (!s.S.leaveTypes.Any(t => t.Value == code && t.Value != "0")) return new RootObjectLeaveBalance { Flag = false, Message = "Unknown leave type." };
				if (code == "LWP") return new RootObjectLeaveBalance { Flag = true, Message = "", AvailableBalance = 0 };
				return new RootObjectLeaveBalance { Flag = true, Message = "", AvailableBalance = (float)Available(s, e, code) };
			});

			r.On("/PostLeaveApplication", q =>
			{
				var p = q.BodyAs<LeaveApplicationFormClass>();
				if (p == null) return No("Invalid request.");
				var e = s.Emp(p.EmpCd);
				if (e == null) return No("Employee not found.");
				var type = s.S.leaveTypes.FirstOrDefault(t => t.Value == p.LeaveCd && t.Value != "0");
				if (type == null) return No("Please select a valid leave type.");
				var from = Store.ParseDate(p.FromDt); var to = Store.ParseDate(p.ToDt);
				if (from == null || to == null) return No("Please enter valid from and to dates.");
				if (to < from) return No("To date must not be before from date.");
				if (string.IsNullOrWhiteSpace(p.Reason)) return No("Please enter the reason.");
				string fs = p.FromSession == "2" ? "2" : "1", ts = p.ToSession == "1" ? "1" : "2";
				double days = SpanDays(from.Value, to.Value, fs, ts);
				if (days <= 0) return No("Please select valid sessions.");
				var clash = Overlapping(s, e.EmpCode, from.Value, to.Value);
				if (clash != null) return No("You have already applied for " + TypeNames[clash.Type].ToLowerInvariant() + " from " + clash.FromDate + " to " + clash.ToDate + " (application no. " + clash.AppNo + ").");
				if (p.LeaveCd != "LWP")
				{
					double avail = Available(s, e, p.LeaveCd);
					if (days > avail) return No("Insufficient " + type.Text + " balance: " + Store.Money(Math.Max(0, avail)) + " available, " + days.ToString("0.0#", Store.Inv) + " applied.");
				}
				var a = NewApp(s, e, "LA");
				a.LeaveCd = p.LeaveCd; a.FromDate = Store.D(from.Value); a.ToDate = Store.D(to.Value); a.FromSession = fs; a.ToSession = ts;
				a.Days = days; a.Reason = p.Reason.Trim(); a.Contact = p.ContactDtl;
				s.S.applications.Add(a);
				return Ok("Leave application no. " + a.AppNo + " submitted for approval.");
			});

			r.On("/COffAppDtlFromDateChange", q =>
			{
				var e = s.Emp(q.Q("EmpCd"));
				var d = Store.ParseDate(q.Q("FromDate"));
				if (e == null) return new Get_C_Off_ByDate { Flag = false, Message = "Employee not found." };
				if (d == null) return new Get_C_Off_ByDate { Flag = false, Message = "Please select a valid date." };
				var day = Attendance.Day(s, e.EmpCode, d.Value);
				double coff = Attendance.COffFor(day.OverTime);
				if (coff <= 0) return new Get_C_Off_ByDate { Flag = false, Message = "No overtime eligible for comp-off on " + Store.D(d.Value) + "." };
				return new Get_C_Off_ByDate { Flag = true, Message = "", NoofLeave = coff.ToString("0.0", Store.Inv), TotalOTHours = Store.Hm(day.OverTime) };
			});

			r.On("/PostCOffApplication", q =>
			{
				var p = q.BodyAs<COffApplicationFormClass>();
				if (p == null) return No("Invalid request.");
				var e = s.Emp(p.EmpCd);
				if (e == null) return No("Employee not found.");
				var d = Store.ParseDate(p.FromDt);
				if (d == null) return No("Please select a valid date.");
				if (string.IsNullOrWhiteSpace(p.Reason)) return No("Please enter the reason.");
				var day = Attendance.Day(s, e.EmpCode, d.Value);
				double eligible = Attendance.COffFor(day.OverTime);
				if (eligible <= 0) return No("No overtime eligible for comp-off on " + Store.D(d.Value) + ".");
				var dup = s.S.applications.FirstOrDefault(a => a.EmpCd == e.EmpCode && a.Type == "COFF" && a.Status != "R" && a.FromDate == Store.D(d.Value));
				if (dup != null) return No("Comp-off for " + Store.D(d.Value) + " is already applied (application no. " + dup.AppNo + ").");
				double asked = Store.Num(p.NoofCOff);
				if (asked > eligible) return No("Only " + eligible.ToString("0.0", Store.Inv) + " comp-off can be claimed for " + Store.D(d.Value) + ".");
				var app = NewApp(s, e, "COFF");
				app.FromDate = app.ToDate = Store.D(d.Value); app.NoofCoff = asked > 0 ? asked : eligible; app.OTHours = day.OverTime.TotalHours;
				app.Reason = p.Reason.Trim();
				s.S.applications.Add(app);
				return Ok("Comp-off application no. " + app.AppNo + " submitted for approval.");
			});

			r.On("/PostOnDutyApplication", q =>
			{
				var p = q.BodyAs<ODApplicationFormClass>();
				if (p == null) return No("Invalid request.");
				var e = s.Emp(p.EmpCd);
				if (e == null) return No("Employee not found.");
				var from = Store.ParseDate(p.AppFromDt); var to = Store.ParseDate(p.AppToDt);
				if (from == null || to == null) return No("Please enter valid from and to dates.");
				if (to < from) return No("To date must not be before from date.");
				if (string.IsNullOrWhiteSpace(p.PlaceNm)) return No("Please enter the place.");
				if (string.IsNullOrWhiteSpace(p.ReasonTxt)) return No("Please enter the reason.");
				string fs = p.FromSession == "2" ? "2" : "1", ts = p.ToSession == "1" ? "1" : "2";
				double days = SpanDays(from.Value, to.Value, fs, ts);
				if (days <= 0) return No("Please select valid sessions.");
				var clash = Overlapping(s, e.EmpCode, from.Value, to.Value);
				if (clash != null) return No("You have already applied for " + TypeNames[clash.Type].ToLowerInvariant() + " from " + clash.FromDate + " to " + clash.ToDate + " (application no. " + clash.AppNo + ").");
				var a = NewApp(s, e, "OD");
				a.FromDate = Store.D(from.Value); a.ToDate = Store.D(to.Value); a.FromSession = fs; a.ToSession = ts; a.Days = days;
				a.Place = p.PlaceNm.Trim(); a.Reason = p.ReasonTxt.Trim();
				s.S.applications.Add(a);
				return Ok("On-duty application no. " + a.AppNo + " submitted for approval.");
			});

			r.On("/PostMissPunchApplication", q =>
			{
				var p = q.BodyAs<MissPunchApplicationFormClass>();
				if (p == null) return No("Invalid request.");
				var e = s.Emp(p.EmpCd);
				if (e == null) return No("Employee not found.");
				var d = Store.ParseDate(p.AttnDt);
				if (d == null) return No("Please select a valid date.");
				if (d > DateTime.Today) return No("Miss punch cannot be applied for a future date.");
				string appFor = (p.AppFor ?? "").Trim().ToUpperInvariant();
				if (appFor != "IT" && appFor != "OT") return No("Please select IN or OUT.");
				var t = Store.ParseTime(p.InOutTime);
				if (t == null) return No("Please enter a valid time.");
				if (string.IsNullOrWhiteSpace(p.Reason)) return No("Please enter the reason.");
				var dup = s.S.applications.FirstOrDefault(a => a.EmpCd == e.EmpCode && a.Type == "MP" && a.Status != "R" && a.AttnDate == Store.D(d.Value) && a.AppFor == appFor);
				if (dup != null) return No("Miss punch for " + Store.D(d.Value) + " is already applied (application no. " + dup.AppNo + ").");
				var a2 = NewApp(s, e, "MP");
				a2.AttnDate = a2.FromDate = a2.ToDate = Store.D(d.Value); a2.AppFor = appFor; a2.InOutTime = Store.Hm(t.Value); a2.Reason = p.Reason.Trim();
				s.S.applications.Add(a2);
				return new MissPunchFormRootObject { Flag = true, Message = "Miss punch application no. " + a2.AppNo + " submitted for approval." };
			});

			r.On("/GetAttendanceData", q =>
			{
				var e = s.Emp(q.Q("EmpCd"));
				var from = Store.ParseDate(q.Q("FromDate")); var to = Store.ParseDate(q.Q("ToDate"));
				if (e == null) return new LateEarlyRootObject { Flag = false, Message = "Employee not found." };
				if (from == null || to == null || to < from) return new LateEarlyRootObject { Flag = false, Message = "Please select a valid date range." };
				string want = q.Q("AppliedFor").ToUpperInvariant();
				if (want == "") want = "ALL";
				var list = new List<LstAttendanceDataDtl>();
				for (var d = from.Value; d <= to.Value && d < DateTime.Today.AddDays(1); d = d.AddDays(1))
				{
					var day = Attendance.Day(s, e.EmpCode, d);
					foreach (var kind in new[] { "LC", "EG" })
					{
						if (want != "ALL" && want != kind) continue;
						var span = kind == "LC" ? day.Late : day.Early;
						if (span <= TimeSpan.Zero) continue;
						if (s.S.applications.Any(a => a.EmpCd == e.EmpCode && a.Type == "LCEG" && a.Status != "R" && a.AttnDate == Store.D(d) && a.AppFor == kind)) continue;
						list.Add(new LstAttendanceDataDtl
						{
							AppFor = kind, EmpCd = e.EmpCode, MoveDt = Store.D(d), InTime = day.In, Out_Time = day.Out,
							Late_Arr = kind == "LC" ? Store.Hm(day.Late) : "00:00", Early_Dept = kind == "EG" ? Store.Hm(day.Early) : "00:00",
							Shift_Nm = s.S.shift.Name, shift_Cd = s.S.shift.Code, Reason = "",
						});
					}
				}
				if (list.Count == 0) return new LateEarlyRootObject { Flag = false, Message = "No late coming or early going found in the selected period." };
				return new LateEarlyRootObject { Flag = true, Message = "", LstAttendanceDataDtl = list };
			});

			r.On("/PostLCEGApplication", q =>
			{
				var tok = q.BodyToken();
				var items = tok is JArray arr ? arr.ToObject<List<LateEarlyPost>>() : tok is JObject o ? new List<LateEarlyPost> { o.ToObject<LateEarlyPost>() } : null;
				if (items == null || items.Count == 0) return new MissPunchFormRootObject { Flag = false, Message = "Nothing to submit." };
				var made = new List<int>();
				foreach (var p in items)
				{
					var e = s.Emp(p.EmpCd);
					var d = Store.ParseDate(p.MoveDt ?? p.AppDt);
					string kind = (p.AppFor ?? "").Trim().ToUpperInvariant();
					if (e == null || d == null || (kind != "LC" && kind != "EG"))
						return new MissPunchFormRootObject { Flag = false, Message = "Invalid late coming / early going entry." };
					if (string.IsNullOrWhiteSpace(p.Reason)) return new MissPunchFormRootObject { Flag = false, Message = "Please add valid reason for " + Store.D(d.Value) + "." };
					if (s.S.applications.Any(a => a.EmpCd == e.EmpCode && a.Type == "LCEG" && a.Status != "R" && a.AttnDate == Store.D(d.Value) && a.AppFor == kind))
						continue;
					var a2 = NewApp(s, e, "LCEG");
					a2.AttnDate = a2.FromDate = a2.ToDate = Store.D(d.Value); a2.AppFor = kind; a2.Reason = p.Reason.Trim();
					s.S.applications.Add(a2);
					made.Add(a2.AppNo);
				}
				if (made.Count == 0) return new MissPunchFormRootObject { Flag = false, Message = "These days are already applied for." };
				return new MissPunchFormRootObject { Flag = true, Message = made.Count + " late coming / early going application(s) submitted for approval (no. " + string.Join(", ", made) + ")." };
			});

			r.On("/GetApplicationStatusDetails", q =>
			{
				var e = s.Emp(q.Q("EmpCd"));
				if (e == null) return new RootObject_LstApplicationStatusDtl { Flag = false, Message = "Employee not found.", TotalCount = "0" };
				var from = Store.ParseDate(q.Q("FromDate")); var to = Store.ParseDate(q.Q("ToDate"));
				string status = q.Q("Status").ToUpperInvariant(), type = q.Q("LeaveType").ToUpperInvariant();
				var rows = s.S.applications.Where(a => a.EmpCd == e.EmpCode
						&& (status == "" || a.Status == status) && (type == "" || a.Type == type)
						&& (from == null || Store.ParseDate(a.AppDate) >= from) && (to == null || Store.ParseDate(a.AppDate) <= to))
					.OrderByDescending(a => Store.ParseDate(a.AppDate)).ThenByDescending(a => a.AppNo).ToList();
				if (rows.Count == 0) return new RootObject_LstApplicationStatusDtl { Flag = false, Message = "No record found.", TotalCount = "0" };
				var page = rows.Skip((q.Index() - 1) * PageSize).Take(PageSize).Select(a => StatusRow(s, a)).ToList();
				return new RootObject_LstApplicationStatusDtl { Flag = true, Message = "", TotalCount = rows.Count.ToString(), LstApplicationStatusDtl = page };
			});

			r.On("/GetLeaveApplication", q =>
			{
				var e = s.Emp(q.Q("EmpCd"));
				if (e == null) return new LeaveApplication_RootObject { Flag = false, Message = "Employee not found.", TotalCount = "0" };
				var from = Store.ParseDate(q.Q("FromDate")); var to = Store.ParseDate(q.Q("ToDate"));
				var rows = s.S.applications.Where(a => a.EmpCd == e.EmpCode && a.Type == "LA"
						&& (from == null || Store.ParseDate(a.AppDate) >= from) && (to == null || Store.ParseDate(a.AppDate) <= to))
					.OrderByDescending(a => Store.ParseDate(a.AppDate)).ThenByDescending(a => a.AppNo).ToList();
				if (rows.Count == 0) return new LeaveApplication_RootObject { Flag = false, Message = "No record found.", TotalCount = "0" };
				int count = int.TryParse(q.Q("Count"), out int c) && c > 0 ? c : rows.Count;
				var list = rows.Take(count).Select(a => new LeaveApplication
				{
					AppNo = a.AppNo.ToString(), AppDate = a.AppDate, FromDate = a.FromDate, ToDate = a.ToDate,
					Leave = LeaveName(s, a.LeaveCd), Status = StatusWord(a.Status), Reason = a.Reason,
				});
				return new LeaveApplication_RootObject { Flag = true, Message = "", TotalCount = rows.Count.ToString(), LstLvAppDtl = new System.Collections.ObjectModel.ObservableCollection<LeaveApplication>(list) };
			});
		}

		public static string LeaveName(Store s, string code) => s.S.leaveTypes.FirstOrDefault(t => t.Value == code)?.Text ?? code;

		public static string AppForText(AppRecord a)
		{
			switch (a.AppFor)
			{
				case "IT": return "In Time";
				case "OT": return "Out Time";
				case "LC": return "Late Coming";
				case "EG": return "Early Going";
				default: return "";
			}
		}

		static LstApplicationStatusDtl StatusRow(Store s, AppRecord a) => new LstApplicationStatusDtl
		{
			AppDate = a.AppDate, AppNo = a.AppNo.ToString(), Type = a.Type, TypeName = TypeNames[a.Type], Status = StatusWord(a.Status),
			Reason = a.Reason ?? "", FromDate = a.FromDate ?? "", ToDate = a.ToDate ?? "",
			AttnDate = a.AttnDate ?? (a.Type == "COFF" ? a.FromDate : ""),
			ApplicationFor = a.Type == "OD" ? a.Place : AppForText(a),
			Leave = a.Type == "LA" ? LeaveName(s, a.LeaveCd) : "",
			NoOfDays = a.Type == "LA" || a.Type == "OD" ? a.Days.ToString("0.0", Store.Inv) : "",
			NoofCoff = a.Type == "COFF" ? a.NoofCoff.ToString("0.0", Store.Inv) : "",
			PunchTime = a.Type == "MP" ? a.InOutTime : "",
		};
	}
}
