// Part of the stand-in for the HRMS web API: section D, attendance rows from punches and shift, payslips, time sheets,
// holidays, check-in/out, GPS points, and the reverse-geocoding answer (/geocode/xml) the check-in pages read.
using System.Globalization;
using System.Security;
using Newtonsoft.Json.Linq;
using static HRMS.ServiceLayer.ServiceClasses;

namespace HrmsServer
{
	public class DayInfo
	{
		public DateTime Date;
		public string In = "", Out = "", Remark = "", Reason = "";
		public TimeSpan Worked, Late, Early, OverTime;
	}

	public static class Attendance
	{
		/// <summary>One day of an employee: punches against the shift, overlaid with holidays, weekly offs and approved leave / on-duty.</summary>
		public static DayInfo Day(Store s, string emp, DateTime date)
		{
			date = date.Date;
			var info = new DayInfo { Date = date };
			var p = s.PunchOn(emp, date);
			var tin = Store.ParseTime(p?.In); var tout = Store.ParseTime(p?.Out);
			info.In = tin == null ? "" : Store.Hm(tin.Value);
			info.Out = tout == null ? "" : Store.Hm(tout.Value);
			if (tin != null && tout != null && tout > tin) info.Worked = tout.Value - tin.Value;

			var shiftIn = Store.ParseTime(s.S.shift.In) ?? new TimeSpan(9, 30, 0);
			var shiftOut = Store.ParseTime(s.S.shift.Out) ?? new TimeSpan(18, 0, 0);
			bool weekly = s.IsWeeklyOff(date);
			var hol = s.HolidayOn(date);
			var mine = s.S.applications.Where(a => a.EmpCd == emp && a.Status == "A").ToList();
			var leave = mine.FirstOrDefault(a => a.Type == "LA" && Store.Covers(a, date));
			var od = mine.FirstOrDefault(a => a.Type == "OD" && Store.Covers(a, date));

			if (weekly || hol != null) info.OverTime = info.Worked;
			else
			{
				if (tin != null && tin > shiftIn && leave == null && od == null) info.Late = tin.Value - shiftIn;
				if (tin != null && tout != null && tout < shiftOut && leave == null && od == null) info.Early = shiftOut - tout.Value;
				if (tout != null && tout > shiftOut && tin != null) info.OverTime = tout.Value - (tin > shiftOut ? tin.Value : shiftOut);
				if (info.OverTime < TimeSpan.FromMinutes(30)) info.OverTime = TimeSpan.Zero; // overtime counts from half an hour
			}

			string dow = date.DayOfWeek.ToString();
			if (hol != null) info.Remark = weekly && date.DayOfWeek == DayOfWeek.Sunday ? "Weekly Off : Sunday Paid Holiday." : hol.Name + " Paid Holiday.";
			else if (weekly) info.Remark = "Weekly Off : " + dow;
			else if (leave != null)
			{
				if (date == Store.ParseDate(leave.FromDate) && leave.FromSession == "2") info.Remark = "First Half Present";
				else if (date == Store.ParseDate(leave.ToDate) && leave.ToSession == "1") info.Remark = "Second Half  Present";
				else info.Remark = "Full Day Leave";
				info.Reason = Applications.LeaveName(s, leave.LeaveCd);
			}
			else if (od != null) { info.Remark = "OD Full Day Present"; info.Reason = "On duty: " + od.Place; }
			else if (info.Worked >= TimeSpan.FromHours(6)) info.Remark = "Full Day Present";
			else if (info.Worked > TimeSpan.Zero) info.Remark = tin < new TimeSpan(13, 0, 0) ? "First Half Present" : "Second Half  Present";
			else info.Remark = "Absent";

			var regularised = mine.Where(a => (a.Type == "LCEG" || a.Type == "MP") && a.AttnDate == Store.D(date)).ToList();
			if (regularised.Count > 0 && info.Reason == "")
				info.Reason = string.Join(", ", regularised.Select(a => Applications.AppForText(a) + " approved"));
			return info;
		}

		/// <summary>Comp-offs earned by overtime: a full day from 8 hours, half a day from 4 hours.</summary>
		public static double COffFor(TimeSpan ot) => ot.TotalHours >= 8 ? 1 : ot.TotalHours >= 4 ? 0.5 : 0;

		static string H(TimeSpan t) => Store.Hm(t);

		public static void Map(Routes r)
		{
			var s = r.Store;

			r.On("/GetAttendanceDtl", q =>
			{
				var e = s.Emp(q.Q("EmpCd"));
				if (e == null) return new RootObject_AttendanceTable { Flag = false, Message = "Employee not found." };
				if (!int.TryParse(q.Q("Month"), out int m) || m < 1 || m > 12 || !int.TryParse(q.Q("Year"), out int y) || y < 1900)
					return new RootObject_AttendanceTable { Flag = false, Message = "Please select a valid month and year." };
				var list = new List<LstAttendanceDtl>();
				for (var d = new DateTime(y, m, 1); d.Month == m; d = d.AddDays(1))
				{
					var day = Day(s, e.EmpCode, d);
					list.Add(new LstAttendanceDtl
					{
						AttendanceDt = Store.D(d), InTime = day.In, OutTime = day.Out, LateArrival = H(day.Late), EarlyDeparture = H(day.Early),
						OverTime = H(day.OverTime), WorkingHrs = H(day.Worked), Shift = s.S.shift.Name, Reason = day.Reason, Remark = day.Remark,
					});
				}
				return new RootObject_AttendanceTable { Flag = true, Message = "", lstAttendanceDtl = list };
			});

			r.On("/GetPaySlip", q =>
			{
				var e = s.Emp(q.Q("EmpCd"));
				int.TryParse(q.Q("PayYear"), out int y); int.TryParse(q.Q("PayMonth"), out int m);
				var slip = e == null ? null : s.S.payslips.FirstOrDefault(p => p.EmpCd == e.EmpCode && p.Year == y && p.Month == m);
				if (slip == null) return new RootObject_Payslip { Flag = false, Message = "Payslip for selected month is not available" };
				string name = "payslip-" + e.EmpCode + "-" + y + "-" + m.ToString("00") + ".pdf";
				if (!s.Files.ContainsKey(name)) s.PutFile(name, PayslipPdf(s, e, slip));
				return new RootObject_Payslip { Flag = true, Message = "Payslip has been sent to " + e.Email + ".", AttachementLink = q.FileUrl(name) };
			});

			r.On("/FillActivityType", q => new RootObject_LstListComboData
			{
				Flag = true, Message = "", lstListComboData = s.S.activityTypes.Select(c => new LstListComboData { Text = c.Text, Value = c.Value }).ToList(),
			});

			r.On("/FillSelfActivity", q =>
			{
				if (!s.S.selfActivities.TryGetValue(q.Q("ActivityTypeCd"), out var list) || list.Count == 0)
					return new RootObject_LstListComboData { Flag = false, Message = "No self activity found." };
				return new RootObject_LstListComboData { Flag = true, Message = "", lstListComboData = list.Select(c => new LstListComboData { Text = c.Text, Value = c.Value }).ToList() };
			});

			r.On("/PostDailyTimeSheet", q =>
			{
				var p = q.BodyAs<TimeSheetEntryFormClass>();
				RootObject_PostTimeSheetEntry No(string m) => new RootObject_PostTimeSheetEntry { Flag = false, Message = m };
				if (p == null) return No("Invalid request.");
				var e = s.Emp(p.EmpCd);
				if (e == null) return No("Employee not found.");
				var d = Store.ParseDate(p.ActivityDate);
				if (d == null) return No("Please select a valid date.");
				if (!s.S.activityTypes.Any(a => a.Value == p.ActivityTypeCd)) return No("Please select the activity type.");
				if (!s.S.selfActivities.TryGetValue(p.ActivityTypeCd, out var selfs) || !selfs.Any(a => a.Value == p.SelfActivityCd)) return No("Please select the self activity.");
				var from = Store.ParseTime(p.FromTime); var to = Store.ParseTime(p.ToTime);
				if (from == null || to == null) return No("Please enter valid from and to times.");
				if (to <= from) return No("To time must be after from time.");
				if (string.IsNullOrWhiteSpace(p.WorkDetail)) return No("Please enter the work detail.");
				bool update = (p.OpFlag ?? "I").Trim().ToUpperInvariant() == "U";
				int.TryParse(p.pdailyId, out int id);
				TimeSheet row = null;
				if (update)
				{
					row = s.TimeSheets.FirstOrDefault(t => t.DailyId == id && t.EmpCd == e.EmpCode);
					if (row == null) return No("Time sheet entry " + p.pdailyId + " not found.");
				}
				var clash = s.TimeSheets.FirstOrDefault(t => t != row && t.EmpCd == e.EmpCode && t.ActivityDate == Store.D(d.Value)
					&& Store.ParseTime(t.FromTime) < to && Store.ParseTime(t.ToTime) > from);
				if (clash != null) return No("This time overlaps the entry from " + clash.FromTime + " to " + clash.ToTime + ".");
				if (row == null) { row = new TimeSheet { DailyId = s.NextDailyId++, EmpCd = e.EmpCode }; s.TimeSheets.Add(row); }
				row.ActivityDate = Store.D(d.Value); row.ActivityTypeCd = p.ActivityTypeCd; row.SelfActivityCd = p.SelfActivityCd;
				row.Flag = string.IsNullOrWhiteSpace(p.Flag) ? "Productive" : p.Flag.Trim();
				row.FromTime = Store.Hm(from.Value); row.ToTime = Store.Hm(to.Value); row.WorkHr = Store.Hm(to.Value - from.Value);
				row.WorkDetail = p.WorkDetail.Trim();
				return new RootObject_PostTimeSheetEntry { Flag = true, Message = update ? "Time sheet entry updated successfully." : "Time sheet entry saved successfully." };
			});

			r.On("/GetDailyTimeSheet", q =>
			{
				var d = Store.ParseDate(q.Q("DailyDate"));
				var rows = d == null ? new List<TimeSheet>() : s.TimeSheets.Where(t => t.EmpCd == q.Q("EmpCd") && t.ActivityDate == Store.D(d.Value))
					.OrderBy(t => Store.ParseTime(t.FromTime)).ToList();
				if (rows.Count == 0) return new RootObject_LstTimeSheetDtl { Flag = false, Message = "No record found." };
				return new RootObject_LstTimeSheetDtl
				{
					Flag = true, Message = "",
					lstTimeSheetDtl = rows.Select(t => new LstTimeSheetDtl
					{
						dailyId = t.DailyId.ToString(), ActivityDate = t.ActivityDate, ActivityTypeCd = t.ActivityTypeCd,
						ActivityTypeNm = s.S.activityTypes.FirstOrDefault(a => a.Value == t.ActivityTypeCd)?.Text,
						SelfActivityCd = t.SelfActivityCd,
						SelfActivityNm = s.S.selfActivities.TryGetValue(t.ActivityTypeCd, out var l) ? l.FirstOrDefault(a => a.Value == t.SelfActivityCd)?.Text : null,
						Flag = t.Flag, FromTime = t.FromTime, ToTime = t.ToTime, WorkHr = t.WorkHr, WorkDetail = t.WorkDetail, BtnVisibility = true,
					}).ToList(),
				};
			});

			r.On("/GetHolidayInformation", q =>
			{
				int year = int.TryParse(q.Q("Year"), out int y) ? y : DateTime.Today.Year;
				var list = s.S.holidays.Where(h => Store.ParseDate(h.Date)?.Year == year).OrderBy(h => Store.ParseDate(h.Date))
					.Select(h => new LstHolidayDtl { EmpCd = q.Q("EmpCd"), Holiday = h.Name, HolidayDate = h.Date }).ToList();
				if (list.Count == 0) return new RootObject_LstHolidayDtl { Flag = false, Message = "No holiday found for " + year + "." };
				return new RootObject_LstHolidayDtl { Flag = true, Message = "", LstHolidayDtl = list };
			});

			r.On("/PostODCheckIO", q =>
			{
				var tok = q.BodyToken();
				var items = tok is JArray arr ? arr.ToObject<List<Post_checkiodata>>() : tok is JObject o ? new List<Post_checkiodata> { o.ToObject<Post_checkiodata>() } : null;
				if (items == null || items.Count == 0) return new Postcheckioresponse { Flag = false, Message = "Nothing to post." };
				var now = DateTime.Now;
				string stamp = now.ToString("dd/MM/yyyy HH:mm:ss", Store.Inv);
				foreach (var p in items)
				{
					var e = s.Emp(p.Emp_Cd);
					if (e == null) return new Postcheckioresponse { Flag = false, Message = "Employee not found." };
					string type = (p.Type ?? "").Replace(" ", "").IndexOf("out", StringComparison.OrdinalIgnoreCase) >= 0 ? "CheckOut" : "CheckIn";
					var last = s.CheckIOs.LastOrDefault(c => c.EmpCd == e.EmpCode && c.DateTime.StartsWith(Store.D(now)));
					if (type == "CheckIn" && last != null && last.Type == "CheckIn") return new Postcheckioresponse { Flag = false, Message = "You are already checked in since " + last.DateTime + "." };
					if (type == "CheckOut" && (last == null || last.Type != "CheckIn")) return new Postcheckioresponse { Flag = false, Message = "Please check in before checking out." };
					string place = string.IsNullOrWhiteSpace(p.PlaceName) ? s.NearestPlace(p.Latitude, p.Longitude)?.Name ?? "" : p.PlaceName.Trim();
					s.CheckIOs.Add(new CheckIO { EmpCd = e.EmpCode, Type = type, DateTime = stamp, Lat = p.Latitude, Lng = p.Longitude, PlaceName = place, DeviceId = p.DeviceId });
					s.S.gpsPoints.Add(new GpsPoint { EmpCd = e.EmpCode, DateTime = stamp, Lat = p.Latitude, Lng = p.Longitude, PlaceName = place, DeviceId = p.DeviceId });
				}
				return new Postcheckioresponse { Flag = true, Message = "Check-In/Out saved successfully.", PostedDateTime = stamp };
			});

			r.On("/GetODCheckIO", q =>
			{
				var e = s.Emp(q.Q("EmpCd"));
				var from = Store.ParseDate(q.Q("FromDate")); var to = Store.ParseDate(q.Q("ToDate"));
				if (e == null) return new RootObjectLstODCheckIODtl { Flag = false, Message = "Employee not found.", TotalCount = "0" };
				if (from != null && to != null && to < from) return new RootObjectLstODCheckIODtl { Flag = false, Message = "From date must not be after to date.", TotalCount = "0" };
				var rows = s.CheckIOs.Select((c, i) => (c, i)).Where(x => x.c.EmpCd == e.EmpCode && InRange(x.c.DateTime, from, to))
					.OrderByDescending(x => x.i).Select(x => x.c).ToList();
				if (rows.Count == 0) return new RootObjectLstODCheckIODtl { Flag = false, Message = "No record found.", TotalCount = "0" };
				var page = rows.Skip((q.Index() - 1) * Applications.PageSize).Take(Applications.PageSize).Select(c => new LstODCheckIODtl
				{
					Emp_Cd = c.EmpCd, Type = c.Type, Track_DateTime = c.DateTime, Latitude = c.Lat, Longitude = c.Lng, PlaceName = c.PlaceName,
					DeviceId = c.DeviceId, Branch_Cd = e.BranchCd, Loc_Cd = e.LocCd,
				}).ToList();
				return new RootObjectLstODCheckIODtl { Flag = true, Message = "", TotalCount = rows.Count.ToString(), LstODCheckIODtl = page };
			});

			r.On("/GetGPSInformation", q =>
			{
				var e = s.Emp(q.Q("EmpCd"));
				var from = Store.ParseDate(q.Q("FromDate")); var to = Store.ParseDate(q.Q("ToDate"));
				if (e == null) return new RootObjectGPSTracker { Flag = false, Message = "Employee not found." };
				if (from != null && to != null && to < from) return new RootObjectGPSTracker { Flag = false, Message = "From date must not be after to date." };
				var rows = s.S.gpsPoints.Select((g, i) => (g, i)).Where(x => x.g.EmpCd == e.EmpCode && InRange(x.g.DateTime, from, to))
					.OrderByDescending(x => DateTime.ParseExact(x.g.DateTime, "dd/MM/yyyy HH:mm:ss", Store.Inv)).ThenByDescending(x => x.i).Select(x => x.g).ToList();
				if (rows.Count == 0) return new RootObjectGPSTracker { Flag = false, Message = "No record found." };
				return new RootObjectGPSTracker
				{
					Flag = true, Message = "",
					LstGPSDtl = rows.Skip((q.Index() - 1) * Applications.PageSize).Take(Applications.PageSize).Select(g => new LstGPSDtl
					{
						CompCd = "01", DeviceId = g.DeviceId, EmpCd = g.EmpCd, GPS_Track_DateTime = g.DateTime, Latitude = g.Lat, Longitude = g.Lng,
						LocCd = e.LocCd, PlaceName = g.PlaceName,
					}).ToList(),
				};
			});

			r.On("/PostGPS", q =>
			{
				var tok = q.BodyToken();
				var items = tok is JArray arr ? arr.ToObject<List<GPSTrackingLocationClass>>() : tok is JObject o ? new List<GPSTrackingLocationClass> { o.ToObject<GPSTrackingLocationClass>() } : null;
				if (items == null || items.Count == 0) return new RootObject { Flag = false, Message = "Nothing to post." };
				foreach (var g in items)
				{
					if (s.Emp(g.EmpCd) == null) return new RootObject { Flag = false, Message = "Employee not found." };
					var when = DateTime.TryParseExact(g.GPS_Track_DateTime ?? "", new[] { "dd/MM/yyyy HH:mm:ss", "dd/MM/yyyy HH:mm" }, Store.Inv, DateTimeStyles.None, out var t) ? t : DateTime.Now;
					s.S.gpsPoints.Add(new GpsPoint
					{
						EmpCd = g.EmpCd, DateTime = when.ToString("dd/MM/yyyy HH:mm:ss", Store.Inv), Lat = g.Latitude, Lng = g.Longitude,
						PlaceName = string.IsNullOrWhiteSpace(g.PlaceName) ? s.NearestPlace(g.Latitude, g.Longitude)?.Name ?? "" : g.PlaceName, DeviceId = g.DeviceId ?? "",
					});
				}
				return new RootObject { Flag = true, Message = items.Count + " location(s) saved." };
			});

			// Reverse geocoding in the XML shape of the maps geocode API: GeocodeResponse/status and result/formatted_address.
			r.App.MapGet("/geocode/xml", (HttpContext ctx) =>
			{
				// Only latlng is read. Any key or other parameter is ignored and no request is
				// refused, unlike the Google Maps Geocoding API, which answers REQUEST_DENIED
				// without a valid key.
				string latlng = ctx.Request.Query["latlng"].ToString();
				var parts = latlng.Split(',');
				string xml;
				if (parts.Length != 2 || !double.TryParse(parts[0], NumberStyles.Float, Store.Inv, out double lat) || !double.TryParse(parts[1], NumberStyles.Float, Store.Inv, out double lng))
					xml = "<GeocodeResponse><status>INVALID_REQUEST</status></GeocodeResponse>";
				else
				{
					Place p;
					lock (s.Lock) p = s.NearestPlace(lat, lng);
					// At most one result comes back: the nearest stored place, always typed
					// street_address, with its name as formatted_address and its own coordinates.
					// The Google Maps Geocoding API can return several results, each with
					// address_component entries, location_type, a viewport and a place_id, none of
					// which appear here.
					xml = p == null ? "<GeocodeResponse><status>ZERO_RESULTS</status></GeocodeResponse>"
						: "<GeocodeResponse><status>OK</status><result><type>street_address</type><formatted_address>" + SecurityElement.Escape(p.Name)
						  + "</formatted_address><geometry><location><lat>" + p.Lat.ToString(Store.Inv) + "</lat><lng>" + p.Lng.ToString(Store.Inv)
						  + "</lng></location></geometry></result></GeocodeResponse>";
				}
				return Results.Content("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n" + xml, "application/xml; charset=utf-8");
			});
		}

		static bool InRange(string stamp, DateTime? from, DateTime? to)
		{
			var d = Store.ParseDate(stamp.Length >= 10 ? stamp.Substring(0, 10) : stamp);
			return d != null && (from == null || d >= from) && (to == null || d <= to);
		}

		static byte[] PayslipPdf(Store s, Employee e, Payslip p)
		{
			string month = new DateTime(p.Year, p.Month, 1).ToString("MMMM yyyy", Store.Inv);
			var lines = new List<string>
			{
				"Employee: " + e.EmpName + " (" + e.EmpCode + ")", "Designation: " + e.Designation + "   Grade: " + e.Grade, "Unit: " + e.Unit, "",
				"Earnings",
			};
			lines.AddRange(p.Earnings.Select(x => "   " + x.Key.PadRight(30) + Store.Money(x.Value)));
			lines.Add("   " + "Gross earnings".PadRight(30) + Store.Money(p.Earnings.Values.Sum()));
			lines.Add("");
			lines.Add("Deductions");
			lines.AddRange(p.Deductions.Select(x => "   " + x.Key.PadRight(30) + Store.Money(x.Value)));
			lines.Add("   " + "Total deductions".PadRight(30) + Store.Money(p.Deductions.Values.Sum()));
			lines.Add("");
			lines.Add("Net pay: " + Store.Money(p.Earnings.Values.Sum() - p.Deductions.Values.Sum()));
			return Pdf.Make("Payslip for " + month, lines);
		}
	}
}
