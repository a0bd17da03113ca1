// Part of the stand-in for the HRMS web API: section C, the reporting officer's pending applications, approval and
// rejection with their effects on balances and attendance, and the notifications derived from pending approvals.
using Newtonsoft.Json.Linq;
using static HRMS.ServiceLayer.ServiceClasses;

namespace HrmsServer
{
	public static class Approvals
	{
		static readonly Dictionary<string, string> ListNames = new Dictionary<string, string>
		{
			["LA"] = "LeaveLst", ["OD"] = "OnDutyLst", ["COFF"] = "COFFLst", ["MP"] = "MissPunchLst", ["LCEG"] = "LCEGLst",
		};

		/// <summary>Notification titles (AppMsgDtl.AppTypeTitle); NotificationDetailsPage sends them back without spaces as AprvType.
		/// Only the types that page has a list for (leave, on-duty, comp-off, miss punch) are notified.</summary>
		static readonly Dictionary<string, string> Titles = new Dictionary<string, string>
		{
			["LA"] = "Leave", ["OD"] = "On Duty", ["COFF"] = "COFF", ["MP"] = "Miss Punch",
		};

		static string TypeFromAprvType(string t)
		{
			t = (t ?? "").Replace(" ", "").ToUpperInvariant();
			switch (t)
			{
				case "LEAVE": case "LA": return "LA";
				case "ONDUTY": case "OD": return "OD";
				case "COFF": case "COMPOFF": return "COFF";
				case "MISSPUNCH": case "MP": return "MP";
				case "LATEEARLY": case "LCEG": return "LCEG";
				default: return null;
			}
		}

		public static List<AppRecord> PendingFor(Store s, string approver, string type, string status = "P")
			=> s.S.applications.Where(a => a.ApproverCd == approver && (type == null || a.Type == type) && a.Status == status)
				.OrderBy(a => a.AppNo).ToList();

		public static void Map(Routes r)
		{
			var s = r.Store;

			r.On("/FillApplication", q => new RootObjectLeaveType
			{
				Flag = true, Message = "",
				lstListComboData = s.S.applicationTypes.Select(c => new LstListComboData { Text = c.Text, Value = c.Value }).ToList(),
			});

			r.On("/GetApplicationData", q =>
			{
				string approver = q.Q("UserId") != "" ? q.Q("UserId") : q.Q("EmpCd");
				string type = q.Q("Application").ToUpperInvariant();
				string status = q.Q("Status") == "" ? "P" : q.Q("Status").ToUpperInvariant();
				if (!ListNames.ContainsKey(type)) return new RootObject_ApprovalList { Flag = false, Message = "Unknown application type." };
				var rows = PendingFor(s, approver, type, status);
				if (int.TryParse(q.Q("AppNo"), out int appNo) && appNo > 0) rows = rows.Where(a => a.AppNo == appNo).ToList();
				if (int.TryParse(q.Q("Count"), out int count) && count > 0) rows = rows.Take(count).ToList();
				if (rows.Count == 0) return new RootObject_ApprovalList { Flag = false, Message = "No record found." };
				var res = new RootObject_ApprovalList { Flag = true, Message = "" };
				switch (type)
				{
					case "LA": res.LeaveLst = rows.Select(a => Leave(s, a)).ToList(); break;
					case "OD": res.OnDutyLst = rows.Select(a => OnDuty(s, a)).ToList(); break;
					case "COFF": res.COFFLst = rows.Select(a => COff(s, a)).ToList(); break;
					case "MP": res.MissPunchLst = rows.Select(a => MissPunch(s, a)).ToList(); break;
					case "LCEG": res.LCEGLst = rows.Select(a => LateEarly(s, a)).ToList(); break;
				}
				return res;
			});

			r.On("/ApproveApplication", q =>
			{
				var body = q.BodyToken() as JObject;
				if (body == null) return new RootObject { Flag = false, Message = "Invalid request." };
				string approver = (string)body["UserId"] ?? (string)body["EmpCd"] ?? "";
				string type = ((string)body["Application"] ?? "").ToUpperInvariant();
				string status = ((string)body["Status"] ?? "").ToUpperInvariant();
				if (!ListNames.ContainsKey(type)) return new RootObject { Flag = false, Message = "Unknown application type." };
				if (status != "A" && status != "R") return new RootObject { Flag = false, Message = "Status must be A (approve) or R (reject)." };
				var items = body[ListNames[type]] as JArray;
				if (items == null || items.Count == 0) return new RootObject { Flag = false, Message = "Please select at least one application." };
				var apps = new List<AppRecord>();
				foreach (var it in items)
				{
					int no = it["AppNo"] != null && it["AppNo"].Type != JTokenType.Null ? (int)it["AppNo"] : 0;
					if (no == 0 && it["SeqNo"] != null) int.TryParse((string)it["SeqNo"], out no);
					var a = s.S.applications.FirstOrDefault(x => x.Type == type && x.AppNo == no);
					if (a == null) return new RootObject { Flag = false, Message = "Application no. " + no + " not found." };
					if (a.ApproverCd != approver) return new RootObject { Flag = false, Message = "You are not the approver of application no. " + no + "." };
					if (a.Status != "P") return new RootObject { Flag = false, Message = "Application no. " + no + " is already " + Applications.StatusWord(a.Status).ToLowerInvariant() + "." };
					if (!apps.Contains(a)) apps.Add(a);
				}
				if (status == "A")
					foreach (var a in apps.Where(x => x.Type == "LA" && x.LeaveCd != "LWP"))
					{
						var e = s.Emp(a.EmpCd);
						double bal = Applications.Balance(e, a.LeaveCd);
						double need = apps.Where(x => x.Type == "LA" && x.EmpCd == a.EmpCd && x.LeaveCd == a.LeaveCd).Sum(x => x.Days);
						if (need > bal) return new RootObject { Flag = false, Message = "Application no. " + a.AppNo + ": " + e.EmpName + " has only " + Store.Money(bal) + " " + Applications.LeaveName(s, a.LeaveCd) + " left." };
					}
				foreach (var a in apps) Decide(s, a, status, approver);
				string word = status == "A" ? "approved" : "rejected";
				return new RootObject { Flag = true, Message = apps.Count + " application(s) " + word + " successfully." };
			});

			r.On("/GetNotificationMessage", q =>
			{
				string approver = q.Q("EmpCd") != "" ? q.Q("EmpCd") : q.Q("UserId");
				var list = new List<AppMsgDtl>();
				foreach (var type in Titles.Keys)
				{
					int n = PendingFor(s, approver, type).Count;
					if (n == 0) continue;
					list.Add(new AppMsgDtl
					{
						AppType = type, AppCount = n.ToString(), AppTypeTitle = Titles[type],
						ApprovalMessage = n + " " + Applications.TypeNames[type].ToLowerInvariant() + " application(s) pending for your approval.",
					});
				}
				if (list.Count == 0) return new RootObject_NotificationMain { Flag = false, Message = "No notification found." };
				return new RootObject_NotificationMain { Flag = true, Message = "", AppMsgDtl = list };
			});

			r.On("/GetNotificationDetails", q =>
			{
				string approver = q.Q("EmpCd") != "" ? q.Q("EmpCd") : q.Q("UserId");
				string type = TypeFromAprvType(q.Q("AprvType"));
				if (type == null) return new RootObject_NotificationDetail { Flag = false, Message = "Unknown application type." };
				var rows = PendingFor(s, approver, type);
				if (int.TryParse(q.Q("LeaveCount"), out int count) && count > 0) rows = rows.Take(count).ToList();
				if (rows.Count == 0) return new RootObject_NotificationDetail { Flag = false, Message = "No record found." };
				return new RootObject_NotificationDetail
				{
					Flag = true, Message = "",
					NotcDtl = rows.Select(a => new NotcDtl
					{
						AppNo = a.AppNo.ToString(), AppType = a.Type, EmpCd = a.EmpCd, Emp_Nm = s.EmpName(a.EmpCd),
						FromDt = a.FromDate, ToDt = a.ToDate, Reason = a.Reason, AttnDt = a.AttnDate, LeaveCd = a.LeaveCd,
						NoOfLeave = a.Type == "LA" ? a.Days.ToString("0.0", Store.Inv) : null,
						NoofDays = a.Type == "OD" ? a.Days.ToString("0.0", Store.Inv) : null,
						NoOfCOff = a.Type == "COFF" ? a.NoofCoff.ToString("0.0", Store.Inv) : null,
						TotalOTHrs = a.Type == "COFF" ? Store.Hm(TimeSpan.FromHours(a.OTHours)) : null,
						InOutTime = a.Type == "MP" ? a.InOutTime : null,
					}).ToList(),
				};
			});
		}

		/// <summary>Sets the decision and applies its effects: approved leave leaves the balance, approved comp-off credits it,
		/// an approved miss punch corrects the day's punch (on-duty and late/early show through the attendance rows).</summary>
		public static void Decide(Store s, AppRecord a, string status, string approver)
		{
			a.Status = status; a.AprvBy = approver; a.AprvDt = Store.D(DateTime.Today);
			if (status != "A") return;
			var e = s.Emp(a.EmpCd);
			switch (a.Type)
			{
				case "LA":
					if (a.LeaveCd != "LWP" && e != null) e.Balances[a.LeaveCd] = Applications.Balance(e, a.LeaveCd) - a.Days;
					break;
				case "COFF":
					if (e != null) e.Balances["COFF"] = Applications.Balance(e, "COFF") + a.NoofCoff;
					break;
				case "MP":
					var d = Store.ParseDate(a.AttnDate).Value;
					var p = s.PunchOn(a.EmpCd, d);
					if (p == null) { p = new Punch { EmpCd = a.EmpCd, Date = d, In = "", Out = "" }; s.Punches.Add(p); }
					if (a.AppFor == "IT") p.In = a.InOutTime; else p.Out = a.InOutTime;
					break;
			}
		}

		static LeaveLst Leave(Store s, AppRecord a)
		{
			var e = s.Emp(a.EmpCd);
			return new LeaveLst
			{
				AppNo = a.AppNo, EmpCd = a.EmpCd, EmpNm = e?.EmpName, FromDate = a.FromDate, ToDate = a.ToDate, NoOfLeave = a.Days,
				Reason = a.Reason, LeaveCd = a.LeaveCd, AprvStatus = a.Status, ChkEmp = 1, CompCd = "01", IpAddress = "",
				LocCd = e?.LocCd, UserId = a.EmpCd, LastUpdate = a.AppDate, SeqNo = a.AppNo, Application = "LA",
			};
		}

		static OnDutyLst OnDuty(Store s, AppRecord a)
		{
			var e = s.Emp(a.EmpCd);
			return new OnDutyLst
			{
				AppNo = a.AppNo, AppDt = a.AppDate, AppEmpCd = a.EmpCd, EmpNm = e?.EmpName, AppFromDt = a.FromDate, AppTodt = a.ToDate,
				NoOfDays = a.Days, PlaceNm = a.Place, Reason = a.Reason, AppStatus = a.Status, ChkEmp = 1,
				Loc_Cd = e?.LocCd, Branch_Cd = e?.BranchCd, Ip_Address = "", User_Id = a.EmpCd,
			};
		}

		static COFFLst COff(Store s, AppRecord a)
		{
			var e = s.Emp(a.EmpCd);
			return new COFFLst
			{
				AppNo = a.AppNo, AppDt = a.AppDate, AppEmpCd = a.EmpCd, Emp_Nm = e?.EmpName, AppFromDt = a.FromDate, AppToDate = a.ToDate,
				TotlOTHrs = Store.Hm(TimeSpan.FromHours(a.OTHours)), NoofCoff = a.NoofCoff, Reason = a.Reason, AppStatus = a.Status,
				ChkEmp = 1, Loc_Cd = e?.LocCd, Branch_Cd = e?.BranchCd, Ip_Address = "", User_Id = a.EmpCd,
			};
		}

		static MissPunchLst MissPunch(Store s, AppRecord a)
		{
			var e = s.Emp(a.EmpCd);
			return new MissPunchLst
			{
				AppNo = a.AppNo, AppDt = a.AppDate, Emp_Cd = a.EmpCd, Emp_Nm = e?.EmpName, AttnDt = a.AttnDate, AppFor = Applications.AppForText(a),
				InOutTime = a.InOutTime, PunchTime = a.InOutTime, Reason = a.Reason, AprvStatus = a.Status, ChkEmp = 1, CompCd = "01",
				LocCd = e?.LocCd, IP_Address = "", User_Id = a.EmpCd, Last_Update = a.AppDate,
			};
		}

		static LCEGLst LateEarly(Store s, AppRecord a)
		{
			var e = s.Emp(a.EmpCd);
			return new LCEGLst
			{
				AppNo = a.AppNo, AutoID = a.AppNo, AppDt = a.AppDate, Emp_Cd = a.EmpCd, Emp_Nm = e?.EmpName, AttnDt = a.AttnDate,
				AppFor = Applications.AppForText(a), Reason = a.Reason, AprvStatus = a.Status, ChkEmp = 1,
				Loc_Cd = e?.LocCd, Branch_Cd = e?.BranchCd, IP_Address = "", User_Id = a.EmpCd, Last_Update = a.AppDate,
			};
		}
	}
}
