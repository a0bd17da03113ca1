// Part of the stand-in for the HRMS web API: section G, travel masters, travel applications (insert/update, lists,
// find mode), expense applications with lines of six categories A-F and their attachments, the expense summary and
// the expense-statement PDF.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using static HRMS.ServiceLayer.ServiceClasses;

namespace HrmsServer
{
	public static class Travel
	{
		public const int MaxAttachmentBytes = 5 * 1024 * 1024;

		public static readonly Dictionary<string, string> CategoryTitles = new Dictionary<string, string>
		{
			["A"] = "A - Travel Mode Expense",
			["B"] = "B - Conveyance \u2013 Auto / Taxi Expense",
			["C"] = "C - Travel Lodging Expense",
			["D"] = "D - Travel Meals Expense",
			["E"] = "E - Travel Personal Conveyance Expense",
			["F"] = "F - Travel Other Expense",
		};

		static readonly Dictionary<string, string> ModeNames = new Dictionary<string, string> { ["AT"] = "Air", ["RR"] = "Railway", ["BS"] = "Bus", ["LC"] = "Local Conveyance" };

		static string Name(List<Combo> list, string value) => list.FirstOrDefault(c => c.Value == value)?.Text ?? "";
		static string Name(List<LocatedCombo> list, string value) => list.FirstOrDefault(c => c.Value == value)?.Text ?? "";

		// ---- expense arithmetic ----
		static GradeLimit Limit(Store s, string grade) => grade != null && s.S.gradeLimits.TryGetValue(grade, out var g) ? g : new GradeLimit { LodgingPerDay = 3000, MealsPerDay = 800 };

		public static double Rate(Store s, string vehicle) => vehicle != null && s.S.perKmRates.TryGetValue(vehicle, out var r) ? r : 0;

		/// <summary>The amount of a line: personal conveyance (E) is distance x the rate per km of the vehicle type.</summary>
		public static double AmountOf(Store s, ExpenseLine l) => l.Category == "E" ? Math.Round(l.Distance * Rate(s, l.VehicleTypeID), 2) : l.Amount;

		/// <summary>What the grade allows for a line (lodging per day, meals per day, half without bill), never more than the amount.</summary>
		public static double EligibleOf(Store s, ExpenseLine l)
		{
			double amount = AmountOf(s, l);
			var app = s.S.expenseApplications.FirstOrDefault(x => x.TravelExpenseApplicationID == l.TravelExpenseApplicationID);
			var lim = Limit(s, s.Emp(app?.EmpCd)?.Grade);
			switch (l.Category)
			{
				case "C": return Math.Min(amount, lim.LodgingPerDay * Math.Max(1, l.Days));
				case "D": return Math.Min(amount, l.WithBill == "0" ? lim.MealsPerDay / 2 : lim.MealsPerDay);
				default: return amount;
			}
		}

		static string Warning(Store s, ExpenseLine l)
		{
			double a = AmountOf(s, l), e = EligibleOf(s, l);
			return a > e ? "Claim exceeds the eligible amount of " + Store.Money(e) + "." : "";
		}

		public static List<ExpenseLine> Lines(Store s, string expId, string cat = null)
			=> s.S.expenseLines.Where(l => l.TravelExpenseApplicationID == expId && (cat == null || l.Category == cat))
				.OrderByDescending(l => Store.ParseDate(l.ExpenseDate)).ThenByDescending(l => int.TryParse(l.LineID, out int n) ? n : 0).ToList();

		public static double GrandTotal(Store s, string expId) => Lines(s, expId).Sum(l => AmountOf(s, l));

		static ExpenseApp ExpenseOf(Store s, TravelApp t) => s.S.expenseApplications.FirstOrDefault(x => x.TravelApplicationID == t.ApplicationID);

		// ---- travel application rows ----
		static SbFindMode FindRow(Store s, TravelApp t)
		{
			var e = s.Emp(t.EmpCd); var x = ExpenseOf(s, t);
			return new SbFindMode
			{
				ApplicationID = t.ApplicationID, TravelAppId = t.ApplicationID, TravelAppDate = t.TravelAppDate, Emp_Cd = t.EmpCd, Emp_Nm = e?.EmpName,
				EmpGrade = e?.Grade, TravelFromDate = t.FromDate, TravelToDate = t.ToDate, TravelTypeId = t.TravelTypeId, TravelTypeNm = Name(s.S.travelTypes, t.TravelTypeId),
				TravelPurpose = Name(s.S.travelPurposes, t.TravelPurposeId), TravelPurposeId = t.TravelPurposeId, Country = Name(s.S.countries, t.CountryId),
				CountryID = t.CountryId, State = Name(s.S.states, t.StateId), StateId = t.StateId, City = Name(s.S.cities, t.CityId), CityId = t.CityId,
				Address = t.Address, CurrencyCode = t.CurrencyCode, Remarks = t.Remarks, BudgetAmount = Store.Money(x == null ? 0 : GrandTotal(s, x.TravelExpenseApplicationID)),
				ApprovalStatus = x != null && x.Approved ? "Already Approved" : "Pending", TravelExpenseApplicationID = x?.TravelExpenseApplicationID ?? "",
				GrandTotal = Store.Money(x == null ? 0 : GrandTotal(s, x.TravelExpenseApplicationID)), Last_Update = t.LastUpdate,
			};
		}

		static RootObjectTravelFindAppList Paged(List<TravelApp> rows, Store s, Req q)
		{
			if (rows.Count == 0) return new RootObjectTravelFindAppList { Flag = false, Message = "No record found.", TotalCount = "0" };
			var page = rows.Skip((q.Index() - 1) * Applications.PageSize).Take(Applications.PageSize).Select(t => FindRow(s, t));
			return new RootObjectTravelFindAppList
			{
				Flag = true, Message = "", TotalCount = rows.Count.ToString(),
				SbFindMode = new System.Collections.ObjectModel.ObservableCollection<SbFindMode>(page),
			};
		}

		static IEnumerable<TravelApp> Newest(IEnumerable<TravelApp> apps) => apps.OrderByDescending(t => int.TryParse(t.ApplicationID, out int n) ? n : 0);

		public static void Map(Routes r)
		{
			var s = r.Store;

			// ---- masters ----
			r.On("/FillCountry", q => new RootObjectCountry { Flag = true, Message = "", lstListComboData = s.S.countries.Select(c => new LstCountryData { Text = c.Text, Value = c.Value }).ToList() });

			r.On("/FillState", q =>
			{
				var list = s.S.states.Where(c => c.CountryCd == q.Q("CountryCd")).Select(c => new LstState { Text = c.Text, Value = c.Value }).ToList();
				return list.Count == 0 ? new RootObjectState { Flag = false, Message = "No state found." } : new RootObjectState { Flag = true, Message = "", lstListComboData = list };
			});

			r.On("/FillCity", q =>
			{
				var list = s.S.cities.Where(c => c.CountryCd == q.Q("CountryCd") && c.StateCd == q.Q("StateCd")).Select(c => new LstCity { Text = c.Text, Value = c.Value }).ToList();
				return list.Count == 0 ? new RootObjectCity { Flag = false, Message = "No city found." } : new RootObjectCity { Flag = true, Message = "", lstListComboData = list };
			});

			r.On("/FillTravelType", q => new RootObjectCityTravelType { Flag = true, Message = "", lstListComboData = s.S.travelTypes.Select(c => new LstTravelType { Text = c.Text, Value = c.Value }).ToList() });

			r.On("/FillTravelPurpose", q => new RootObjectTravelPurpose { Flag = true, Message = "", lstListComboData = s.S.travelPurposes.Select(c => new LstTravelPurpose { Text = c.Text, Value = c.Value }).ToList() });

			r.On("/FillCurrency", q => new RootObjectCurrency { Flag = true, Message = "", lstListComboData = s.S.currencies.Select(c => new LstCurrency { Text = c.Text, Value = c.Value }).ToList() });

			r.On("/OnTravelModeFillTravelClass", q =>
			{
				if (!s.S.travelClasses.TryGetValue(q.Q("TravelBy").ToUpperInvariant(), out var list) || q.Q("TravelBy").ToUpperInvariant() == "LC")
					return new RootobjectTravelClass_A { Flag = false, Message = "No travel class found." };
				return new RootobjectTravelClass_A { Flag = true, Message = "", lstListComboData = list.Select(c => new TravelClass_A { Text = c.Text, Value = c.Value }).ToList() };
			});

			r.On("/LocalConveyanceFillTravelClass", q => new RootobjectTravelClass_A
			{
				Flag = true, Message = "",
				lstListComboData = (s.S.travelClasses.TryGetValue("LC", out var l) ? l : new List<Combo>()).Select(c => new TravelClass_A { Text = c.Text, Value = c.Value }).ToList(),
			});

			r.On("/TravelOtherTypeDetails", q => new RootObjectTravelOtherType
			{
				Flag = true, Message = "", lstListComboData = s.S.otherExpenseTypes.Select(c => new LstListTravelOtherType { Text = c.Text, Value = c.Value }).ToList(),
			});

			// ---- travel applications ----
			r.On("/PostTravelApplication", q =>
			{
				var p = q.BodyAs<TravelPostClass>();
				RootObjectTravelForm No(string m) => new RootObjectTravelForm { Flag = false, Message = m };
				if (p == null) return No("Invalid request.");
				var e = s.Emp(p.EmpCd);
				if (e == null) return No("Employee not found.");
				if (!s.S.travelTypes.Any(c => c.Value == p.TravelTypeId)) return No("Please select the travel type.");
				if (!s.S.travelPurposes.Any(c => c.Value == p.TravelPurposeId)) return No("Please select the travel purpose.");
				var from = Store.ParseDate(p.FromDate); var to = Store.ParseDate(p.ToDate);
				if (from == null || to == null) return No("Please enter valid from and to dates.");
				if (to < from) return No("To date must not be before from date.");
				if (!s.S.countries.Any(c => c.Value == p.CountryId)) return No("Please select the country.");
				if (!s.S.states.Any(c => c.Value == p.StateId && c.CountryCd == p.CountryId)) return No("Please select a state of the selected country.");
				if (!s.S.cities.Any(c => c.Value == p.CityId && c.StateCd == p.StateId && c.CountryCd == p.CountryId)) return No("Please select a city of the selected state.");
				if (!s.S.currencies.Any(c => c.Value == p.CurrencyCode)) return No("Please select the currency.");
				TravelApp t;
				bool update = (p.AppStatus ?? "I").Trim().ToUpperInvariant() == "U";
				if (update)
				{
					t = s.S.travelApplications.FirstOrDefault(x => x.ApplicationID == (p.TravelAppID ?? "").Trim());
					if (t == null) return No("Travel application " + p.TravelAppID + " not found.");
					if (t.EmpCd != e.EmpCode) return No("Only the applicant can change travel application " + t.ApplicationID + ".");
					var x = ExpenseOf(s, t);
					if (x != null && x.Approved) return No("Travel application " + t.ApplicationID + " has an approved expense claim and cannot be changed.");
				}
				else
				{
					t = new TravelApp { ApplicationID = (s.NextTravelAppId++).ToString(), EmpCd = e.EmpCode, TravelAppDate = Store.D(DateTime.Today) };
					s.S.travelApplications.Add(t);
				}
				t.TravelTypeId = p.TravelTypeId; t.TravelPurposeId = p.TravelPurposeId; t.FromDate = Store.D(from.Value); t.ToDate = Store.D(to.Value);
				t.CountryId = p.CountryId; t.StateId = p.StateId; t.CityId = p.CityId; t.Address = p.Address ?? ""; t.CurrencyCode = p.CurrencyCode;
				t.Remarks = p.Remarks ?? ""; t.IsAutoApproved = string.IsNullOrEmpty(p.IsAutoApproved) ? "Y" : p.IsAutoApproved;
				t.LastUpdate = DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss", Store.Inv);
				return new RootObjectTravelForm { Flag = true, Message = update ? "Travel application " + t.ApplicationID + " updated successfully." : "Travel application " + t.ApplicationID + " saved successfully." };
			});

			r.On("/ListTravelApplication", q =>
			{
				var rows = Newest(s.S.travelApplications.Where(t => t.EmpCd == q.Q("Emp_Cd"))).ToList();
				if (rows.Count == 0) return new RootObjectTravelAppList { Flag = false, Message = "No record found." };
				return new RootObjectTravelAppList
				{
					Flag = true, Message = "",
					SbTravelApplication = rows.Select(t => { var f = FindRow(s, t); return new SbTravelApplication
					{
						ApplicationID = f.ApplicationID, EmpCd = f.Emp_Cd, EmpNm = f.Emp_Nm, EmpGrade = f.EmpGrade, TravelFromDate = f.TravelFromDate,
						TravelToDate = f.TravelToDate, TravelType = f.TravelTypeNm, TravelTypeId = f.TravelTypeId, TravelPurpose = f.TravelPurpose,
						TravelPurposeId = f.TravelPurposeId, Country = f.Country, CountryID = f.CountryID, State = f.State, StateId = f.StateId, City = f.City,
						CityId = f.CityId, Address = f.Address, CurrencyCode = f.CurrencyCode, BudgetAmount = f.BudgetAmount, Remarks = f.Remarks,
					}; }).ToList(),
				};
			});

			r.On("/ListOfFindMode", q => Paged(Newest(s.S.travelApplications.Where(t => t.EmpCd == q.Q("Emp_Cd") && !(ExpenseOf(s, t)?.Approved ?? false))).ToList(), s, q));

			r.On("/GetAllTravelDetailsList", q =>
			{
				var from = Store.ParseDate(q.Q("FromDate")); var to = Store.ParseDate(q.Q("ToDate"));
				string appNo = q.Q("AppNo"), approved = q.Q("IsApproved").ToUpperInvariant(), applied = q.Q("IsExpenseApplied").ToUpperInvariant();
				var rows = Newest(s.S.travelApplications.Where(t =>
				{
					if (t.EmpCd != q.Q("Emp_Cd")) return false;
					if (appNo != "" && t.ApplicationID != appNo) return false;
					if (from != null && Store.ParseDate(t.ToDate) < from) return false;
					if (to != null && Store.ParseDate(t.FromDate) > to) return false;
					var x = ExpenseOf(s, t);
					if (approved == "A" && !(x?.Approved ?? false)) return false;
					if (approved == "P" && (x?.Approved ?? false)) return false;
					if (applied == "Y" && x == null) return false;
					if (applied == "N" && x != null) return false;
					return true;
				})).ToList();
				return Paged(rows, s, q);
			});

			r.On("/FillTravelApplicationId", q =>
			{
				var rows = s.S.travelApplications.Where(t => t.EmpCd == q.Q("UserId") && ExpenseOf(s, t) != null)
					.OrderBy(t => int.TryParse(t.ApplicationID, out int n) ? n : 0).ToList();
				if (rows.Count == 0) return new RootObject_LstListAppData { Flag = false, Message = "No travel application with expenses found." };
				return new RootObject_LstListAppData
				{
					Flag = true, Message = "",
					lstListAppData = rows.Select(t => new LstListAppData
					{
						AppNo = t.ApplicationID, CityName = Name(s.S.cities, t.CityId), FromDate = t.FromDate, ToDate = t.ToDate, TravelType = Name(s.S.travelTypes, t.TravelTypeId),
					}).ToList(),
				};
			});

			r.On("/GetExpenseStatement", q =>
			{
				var e = s.Emp(q.Q("EmpCd"));
				if (e == null) return new RootObject_ExpenseStatementpdf { Flag = false, Message = "Employee not found." };
				if (!int.TryParse(q.Q("FromApplication"), out int a) || !int.TryParse(q.Q("ToApplication"), out int b))
					return new RootObject_ExpenseStatementpdf { Flag = false, Message = "Please select from and to application numbers." };
				if (a > b) (a, b) = (b, a);
				var apps = s.S.travelApplications.Where(t => t.EmpCd == e.EmpCode && int.TryParse(t.ApplicationID, out int n) && n >= a && n <= b)
					.OrderBy(t => int.Parse(t.ApplicationID)).ToList();
				if (apps.Count == 0) return new RootObject_ExpenseStatementpdf { Flag = false, Message = "No travel application found between " + a + " and " + b + "." };
				string name = "expense-statement-" + e.EmpCode + "-" + a + "-" + b + "-" + (s.NextStatementNo++) + ".pdf";
				s.PutFile(name, StatementPdf(s, e, apps));
				return new RootObject_ExpenseStatementpdf { Flag = true, Message = "Expense statement generated.", AttachementLink = q.FileUrl(name) };
			});

			// ---- expense application and lines ----
			r.On("/InsertTravelExpenseApplication", q =>
			{
				var p = q.BodyAs<ExpenseId>();
				if (p == null) return new RootObjectExpenseId { Flag = false, Message = "Invalid request." };
				var t = s.S.travelApplications.FirstOrDefault(x => x.ApplicationID == (p.TravelApplicationID ?? "").Trim());
				if (t == null) return new RootObjectExpenseId { Flag = false, Message = "Travel application not found." };
				if (t.EmpCd != p.EmpCd) return new RootObjectExpenseId { Flag = false, Message = "Only the applicant can claim expenses of travel application " + t.ApplicationID + "." };
				var x = ExpenseOf(s, t);
				if (x != null) return new RootObjectExpenseId { Flag = true, Message = "Expense application " + x.TravelExpenseApplicationID + " already exists.", TravelExpenseApplicationID = x.TravelExpenseApplicationID };
				x = new ExpenseApp { TravelExpenseApplicationID = (s.NextExpenseAppId++).ToString(), TravelApplicationID = t.ApplicationID, EmpCd = t.EmpCd };
				s.S.expenseApplications.Add(x);
				return new RootObjectExpenseId { Flag = true, Message = "Expense application " + x.TravelExpenseApplicationID + " created.", TravelExpenseApplicationID = x.TravelExpenseApplicationID };
			});

			r.On("/InsertATravelModeExpense", q => PostMode(s, q, "A"));
			r.On("/InsertLocalConveyanceExpense", q => PostMode(s, q, "B"));

			r.On("/InsertTravelLodgingExpense", q =>
			{
				var p = q.BodyAs<TravelLodging>();
				if (p == null) return Res<RootObjectExpenseId>(false, "Invalid request.");
				var from = Store.ParseDate(p.LodgingExpenseFromDate); var to = Store.ParseDate(p.LodgingExpenseToDate);
				if (from == null || to == null) return Res<RootObjectExpenseId>(false, "Please enter valid lodging from and to dates.");
				if (to < from) return Res<RootObjectExpenseId>(false, "Lodging to date must not be before the from date.");
				if (!s.S.cities.Any(c => c.Value == p.LodgingCityID)) return Res<RootObjectExpenseId>(false, "Please select the lodging city.");
				var res = Save(s, q, "C", p.OperationFlag, p.PTravelLoadgingExpenseID, p.TravelApplicationID, p.TravelExpenseApplicationID, p.ExpenseDate ?? p.LodgingExpenseToDate,
					p.LodgingAmount, p.HasAttachmentFile, p.AttachFileName, p.AttachFileExt, p.AttachmentFileBytes, l =>
					{
						l.FromDate = Store.D(from.Value); l.ToDate = Store.D(to.Value); l.Days = Math.Max(1, (to.Value - from.Value).TotalDays); l.CityID = p.LodgingCityID;
						l.Details = p.LodgingDetails;
					}, new[] { from.Value, to.Value });
				return new RootObjectExpenseId { Flag = res.Flag, Message = res.Message, TravelExpenseApplicationID = res.ExpenseId };
			});

			r.On("/InsertTravelMealsExpense", q =>
			{
				var p = q.BodyAs<TravelMeals>();
				if (p == null) return Res<RootObjectTravelForm>(false, "Invalid request.");
				if (!s.S.cities.Any(c => c.Value == p.MealCityID)) return Res<RootObjectTravelForm>(false, "Please select the city.");
				var res = Save(s, q, "D", p.OperationFlag, p.PTravelMealExpenseID, p.TravelApplicationID, p.TravelExpenseApplicationID, p.ExpenseDate,
					p.MealsAmount, p.HasAttachmentFile, p.AttachFileName, p.AttachFileExt, p.AttachmentFileBytes, l =>
					{
						l.CityID = p.MealCityID; l.WithBill = p.drpMealsWithBill == "0" ? "0" : "1"; l.ExpenseType = p.drpMealsExpenseType ?? ""; l.Details = p.MealDetails;
					});
				return Res<RootObjectTravelForm>(res.Flag, res.Message);
			});

			r.On("/InsertTravelPersonalConveyance", q =>
			{
				var p = q.BodyAs<PersonalConveyance>();
				if (p == null) return Res<RootObjectTravelForm>(false, "Invalid request.");
				if (!s.S.perKmRates.ContainsKey(p.drpVehicleType ?? "")) return Res<RootObjectTravelForm>(false, "Please select the vehicle type.");
				double km = Store.Num(p.VehicleDistance);
				if (km <= 0) return Res<RootObjectTravelForm>(false, "Please enter the distance.");
				string amount = Store.Money(km * Rate(s, p.drpVehicleType));
				var res = Save(s, q, "E", p.OperationFlag, p.PTravelPersonalExpenseID, p.TravelApplicationID, p.TravelExpenseApplicationID, p.ExpenseDate,
					amount, p.HasAttachmentFile, p.AttachFileName, p.AttachFileExt, p.AttachmentFileBytes, l =>
					{
						l.VehicleTypeID = p.drpVehicleType; l.Distance = km; l.Details = p.PersonalConveyanceDetails;
					});
				return Res<RootObjectTravelForm>(res.Flag, res.Flag ? res.Message + " Amount " + amount + " (" + km + " km x " + Store.Money(Rate(s, p.drpVehicleType)) + ")." : res.Message);
			});

			r.On("/InsertTravelOtherExpense", q =>
			{
				var p = q.BodyAs<TravelOther>();
				if (p == null) return Res<RootObjectTravelForm>(false, "Invalid request.");
				if (!s.S.otherExpenseTypes.Any(c => c.Value == p.TourOtherId)) return Res<RootObjectTravelForm>(false, "Please select the expense type.");
				var res = Save(s, q, "F", p.OperationFlag, p.PTourOtherExpenseID, p.TravelApplicationID, p.TravelExpenseApplicationID, p.ExpenseDate,
					p.TourOtherExpenseAmount, p.HasAttachmentFile, p.AttachFileName, p.AttachFileExt, p.AttachmentFileBytes, l =>
					{
						l.OtherTypeID = p.TourOtherId; l.Details = p.TourOtherDetails;
					});
				return Res<RootObjectTravelForm>(res.Flag, res.Message);
			});

			r.On("/ListTravelModeAttachement", q => ListModes(s, q, "A"));
			r.On("/ListLocalConveyanceExpenseAttachement", q => ListModes(s, q, "B"));

			r.On("/ListTravelLodgingExpenseExpenseAttachement", q =>
			{
				string id = ExpId(q);
				var lines = Lines(s, id, "C");
				var res = new RootObjectTravelLoadging { Flag = lines.Count > 0, Message = lines.Count > 0 ? "" : "No record found.", GrandTotal = Store.Money(GrandTotal(s, id)) };
				res.SbTravelLoadgingExpenseList = lines.Select(l => new SbTravelLoadgingExpenseList
				{
					TravelLoadgingExpenseID = l.LineID, ExpenseDate = l.ExpenseDate, ExpenseFromDate = l.FromDate, ExpenseToDate = l.ToDate, CityID = l.CityID,
					CityName = Name(s.S.cities, l.CityID), ExpenseAmount = Store.Money(AmountOf(s, l)), ApproveAmount = Store.Money(l.ApprovedAmount),
					EligibleAmount = Store.Money(EligibleOf(s, l)), ClaimAmount = Store.Money(AmountOf(s, l)), Warning = Warning(s, l), Details = l.Details ?? "",
					AttachmentLink = Link(q, l), AttachmentFileName = FileBase(l), AttachmentFileExt = FileExt(l),
				}).ToList();
				return res;
			});

			r.On("/ListTravelMealAttachement", q =>
			{
				string id = ExpId(q);
				var lines = Lines(s, id, "D");
				var res = new RootObjectTravelMeal { Flag = lines.Count > 0, Message = lines.Count > 0 ? "" : "No record found.", GrandTotal = Store.Money(GrandTotal(s, id)) };
				res.SbTravelMealExpenseList = lines.Select(l => new SbTravelMealExpenseList
				{
					TravelMealExpenseID = l.LineID, ExpenseDate = l.ExpenseDate, CityID = l.CityID, CityName = Name(s.S.cities, l.CityID), ExpenseType = l.ExpenseType ?? "",
					withBill = l.WithBill, ExpenseAmount = Store.Money(AmountOf(s, l)), ApproveAmount = Store.Money(l.ApprovedAmount),
					EligibleAmount = Store.Money(EligibleOf(s, l)), ClaimAmount = Store.Money(AmountOf(s, l)), Warning = Warning(s, l), Details = l.Details ?? "",
					AttachementLink = Link(q, l), AttachementFileName = FileBase(l), AttachementFileExt = FileExt(l),
				}).ToList();
				return res;
			});

			r.On("/ListTravelOtherAttachement", q =>
			{
				string id = ExpId(q);
				var lines = Lines(s, id, "E");
				var res = new RootObjectPersonalConvayance { Flag = lines.Count > 0, Message = lines.Count > 0 ? "" : "No record found.", GrandTotal = Store.Money(GrandTotal(s, id)) };
				res.SbTravelOtherExpenseList = lines.Select(l => new SbTravelOtherExpenseList
				{
					TravelOtherlExpenseID = l.LineID, ExpenseDate = l.ExpenseDate, VehicleTypeID = l.VehicleTypeID, Distance = l.Distance.ToString("0.##", Store.Inv),
					ExpenseAmount = Store.Money(AmountOf(s, l)), ApprovedAmount = Store.Money(l.ApprovedAmount), EligibleAmount = Store.Money(EligibleOf(s, l)),
					ClaimAmount = Store.Money(AmountOf(s, l)), Warning = Warning(s, l), Details = l.Details ?? "",
					AttachementLink = Link(q, l), AttachementFileName = FileBase(l), AttachementFileExt = FileExt(l),
				}).ToList();
				return res;
			});

			r.On("/ListTravelTourAttachement", q =>
			{
				string id = ExpId(q);
				var lines = Lines(s, id, "F");
				var res = new RootObjectTravelOther { Flag = lines.Count > 0, Message = lines.Count > 0 ? "" : "No record found.", GrandTotal = Store.Money(GrandTotal(s, id)) };
				res.SbTravelTourExpenseLst = lines.Select(l => new SbTravelTourExpenseLst
				{
					TourOtherlExpenseID = l.LineID, ExpenseDate = l.ExpenseDate, OtherTypeID = l.OtherTypeID, ExpenseAmount = Store.Money(AmountOf(s, l)),
					ApprovedAmount = Store.Money(l.ApprovedAmount), EligibleAmount = Store.Money(EligibleOf(s, l)), ClaimAmount = Store.Money(AmountOf(s, l)),
					Details = l.Details ?? "", AttachementLink = Link(q, l), AttachementFileName = FileBase(l), AttachementFileExt = FileExt(l),
				}).ToList();
				// One caller posts the bare id and reads PsTravelOtherExpense[i].TourOtherExpenseAmount: give it that list as well.
				var json = JObject.FromObject(res, JsonSerializer.Create(Json.Settings));
				json["PsTravelOtherExpense"] = new JArray(lines.Select(l => new JObject
				{
					["PTourOtherExpenseID"] = l.LineID, ["ExpenseDate"] = l.ExpenseDate, ["TourOtherId"] = l.OtherTypeID,
					["TourOtherExpenseAmount"] = AmountOf(s, l), ["TourOtherDetails"] = l.Details ?? "",
				}));
				return json;
			});

			r.On("/DeleteTravelModeExpense", q => Delete(s, q, "A"));
			r.On("/DeleteTravelLocalConveyanceExpense", q => Delete(s, q, "B"));
			r.On("/DeleteTravelLoadgingExpense", q => Delete(s, q, "C"));
			r.On("/DeleteTravelMealExpense", q => Delete(s, q, "D"));
			r.On("/DeleteTravelOtherExpense", q => Delete(s, q, "E"));
			r.On("/DeleteTravelTourExpense", q => Delete(s, q, "F"));

			r.On("/GetExpenseSummary", q =>
			{
				string id = ExpId(q);
				var x = s.S.expenseApplications.FirstOrDefault(a => a.TravelExpenseApplicationID == id);
				if (x == null) return new RootExpenseSummary { Flag = false, Message = "Expense application not found." };
				var t = s.S.travelApplications.FirstOrDefault(a => a.ApplicationID == x.TravelApplicationID);
				var cats = CategoryTitles.Select(c =>
				{
					var lines = Lines(s, id, c.Key);
					return new ExpenseSummaryLst
					{
						Title = c.Value,
						TotalExpenseAmount = Store.Money(lines.Sum(l => AmountOf(s, l))),
						TotalEligibleAmount = Store.Money(lines.Sum(l => EligibleOf(s, l))),
						TotalApproveAmount = Store.Money(lines.Sum(l => l.ApprovedAmount)),
						ExpenseLst = lines.Select(l => new ExpenseLst
						{
							ExpenseDate = l.ExpenseDate, ExpenseAmount = Store.Money(AmountOf(s, l)), EligibleAmount = Store.Money(EligibleOf(s, l)), ApproveAmount = Store.Money(l.ApprovedAmount),
						}).ToList(),
					};
				}).ToList();
				return new RootExpenseSummary
				{
					Flag = true, Message = "", GrandTotal = Store.Money(GrandTotal(s, id)), AppNo = x.TravelApplicationID,
					FromDate = t?.FromDate, ToDate = t?.ToDate, ExpenseSummaryLst = cats,
				};
			});
		}

		static T Res<T>(bool flag, string msg) where T : new()
		{
			var o = new T();
			typeof(T).GetProperty("Flag").SetValue(o, flag);
			typeof(T).GetProperty("Message").SetValue(o, msg);
			return o;
		}

		/// <summary>The expense application id from the query (TravelExpenseApplicationID) or a raw body (bare or JSON-quoted id).</summary>
		static string ExpId(Req q)
		{
			string id = q.Q("TravelExpenseApplicationID");
			if (id == "" && !string.IsNullOrWhiteSpace(q.Body))
			{
				var tok = q.BodyToken();
				id = tok is JValue v ? Convert.ToString(v.Value, Store.Inv) : tok is JObject o ? (string)o["TravelExpenseApplicationID"] : q.Body.Trim().Trim('"');
			}
			return (id ?? "").Trim();
		}

		static string BareId(string id)
		{
			id = (id ?? "").Trim();
			int u = id.LastIndexOf('_');
			return u >= 0 ? id.Substring(u + 1) : id;
		}

		static string Link(Req q, ExpenseLine l) => string.IsNullOrEmpty(l.AttachName) ? "" : q.FileUrl("att-" + l.LineID + "-" + l.AttachName);

		// The app shows an attachment as name + extension: the name without its extension, the extension with its dot.
		static string FileBase(ExpenseLine l) => Path.GetFileNameWithoutExtension(l.AttachName ?? "");
		static string FileExt(ExpenseLine l) => string.IsNullOrEmpty(l.AttachExt) ? "" : "." + l.AttachExt;

		static object PostMode(Store s, Req q, string cat)
		{
			var p = q.BodyAs<PostTravelMode>();
			if (p == null) return Res<RootObjectTravelForm>(false, "Invalid request.");
			string mode = (p.TravelTypeId ?? "").Trim().ToUpperInvariant();
			if (cat == "B") mode = "LC";
			else if (mode == "LC" || !ModeNames.ContainsKey(mode)) return Res<RootObjectTravelForm>(false, "Please select the travel mode.");
			if (!s.S.travelClasses.TryGetValue(mode, out var classes) || !classes.Any(c => c.Value == p.TravelClassID))
				return Res<RootObjectTravelForm>(false, "Please select the travel class.");
			var res = Save(s, q, cat, p.OperationFlag, p.PTravelModeExpenseID, p.TravelApplicationID, p.TravelExpenseApplicationID, p.ExpenseDate,
				p.TicketAmount, p.HasAttachmentFile, p.AttachFileName, p.AttachFileExt, p.AttachmentFileBytes, l =>
				{
					l.TravelTypeId = mode; l.TravelClassID = p.TravelClassID; l.Details = p.Remarks;
				});
			return Res<RootObjectTravelForm>(res.Flag, res.Message);
		}

		class SaveResult { public bool Flag; public string Message, ExpenseId; }

		/// <summary>Insert (OperationFlag I) or update (U, by line id) a line: checks the expense application, the date within the
		/// travel dates and the amount, stores the attachment (base64, at most 5 MB) to be served under /files.</summary>
		static SaveResult Save(Store s, Req q, string cat, string op, string lineId, string travelAppId, string expId, string expenseDate, string amount,
			string hasFile, string fileName, string fileExt, string fileBase64, Action<ExpenseLine> fill, DateTime[] extraDates = null)
		{
			SaveResult No(string m) => new SaveResult { Flag = false, Message = m };
			var x = s.S.expenseApplications.FirstOrDefault(a => a.TravelExpenseApplicationID == (expId ?? "").Trim());
			if (x == null && !string.IsNullOrWhiteSpace(travelAppId))
			{
				var ta = s.S.travelApplications.FirstOrDefault(a => a.ApplicationID == travelAppId.Trim());
				if (ta != null)
				{
					x = ExpenseOf(s, ta);
					if (x == null)
					{
						x = new ExpenseApp { TravelExpenseApplicationID = (s.NextExpenseAppId++).ToString(), TravelApplicationID = ta.ApplicationID, EmpCd = ta.EmpCd };
						s.S.expenseApplications.Add(x);
					}
				}
			}
			if (x == null) return No("Expense application not found.");
			if (x.Approved) return No("This expense claim is already approved and cannot be changed.");
			var t = s.S.travelApplications.First(a => a.ApplicationID == x.TravelApplicationID);
			var date = Store.ParseDate(expenseDate);
			if (date == null) return No("Please enter a valid expense date.");
			var tf = Store.ParseDate(t.FromDate).Value; var tt = Store.ParseDate(t.ToDate).Value;
			foreach (var d in new[] { date.Value }.Concat(extraDates ?? new DateTime[0]))
				if (d < tf || d > tt) return No("Expense dates must be within the travel dates " + t.FromDate + " to " + t.ToDate + ".");
			double amt = Store.Num(amount);
			if (amt <= 0) return No("Please enter the amount.");
			byte[] bytes = null;
			if ((hasFile ?? "").Trim().ToUpperInvariant() == "Y" && !string.IsNullOrWhiteSpace(fileBase64))
			{
				try { bytes = Convert.FromBase64String(fileBase64.Trim()); }
				catch (FormatException) { return No("The attachment could not be read."); }
				if (bytes.Length > MaxAttachmentBytes) return No("The attachment must not be larger than 5 MB.");
			}
			bool update = (op ?? "I").Trim().ToUpperInvariant() == "U";
			ExpenseLine l;
			if (update)
			{
				string bare = BareId(lineId);
				l = s.S.expenseLines.FirstOrDefault(e => e.Category == cat && e.LineID == bare && e.TravelExpenseApplicationID == x.TravelExpenseApplicationID);
				if (l == null) return No("Expense line " + lineId + " not found.");
			}
			else
			{
				l = new ExpenseLine { Category = cat, LineID = (s.NextLineId++).ToString(), TravelExpenseApplicationID = x.TravelExpenseApplicationID };
				s.S.expenseLines.Add(l);
			}
			l.ExpenseDate = Store.D(date.Value); l.Amount = amt;
			fill(l);
			if (bytes != null)
			{
				if (!string.IsNullOrEmpty(l.AttachName)) s.Files.Remove("att-" + l.LineID + "-" + l.AttachName);
				string ext = (fileExt ?? "").Trim().TrimStart('.');
				string name = Path.GetFileName(string.IsNullOrWhiteSpace(fileName) ? "attachment" : fileName.Trim());
				if (ext != "" && !name.EndsWith("." + ext, StringComparison.OrdinalIgnoreCase)) name += "." + ext;
				l.AttachName = name; l.AttachExt = ext != "" ? ext : Path.GetExtension(name).TrimStart('.');
				s.PutFile("att-" + l.LineID + "-" + name, bytes);
			}
			string what = CategoryTitles[cat].Substring(4);
			return new SaveResult
			{
				Flag = true, ExpenseId = x.TravelExpenseApplicationID,
				Message = (update ? what + " line " + l.LineID + " updated." : what + " line " + l.LineID + " saved.") + (bytes != null ? " Attachment stored." : ""),
			};
		}

		static object ListModes(Store s, Req q, string cat)
		{
			string id = ExpId(q);
			var lines = Lines(s, id, cat);
			return new RootObjectTravelExpense
			{
				Flag = lines.Count > 0, Message = lines.Count > 0 ? "" : "No record found.", GrandTotal = Store.Money(GrandTotal(s, id)),
				SbTravelExpenseList = lines.Select(l => new SbTravelExpenseList
				{
					TravelModeExpenseID = l.LineID, ExpenseDate = l.ExpenseDate, Amount = Store.Money(AmountOf(s, l)), ApproveAmount = Store.Money(l.ApprovedAmount),
					EligibleAmount = Store.Money(EligibleOf(s, l)), ClaimAmount = Store.Money(AmountOf(s, l)), Warning = Warning(s, l),
					TravelMode = ModeNames.TryGetValue(l.TravelTypeId ?? "", out var m) ? m : "", TravelClass = Name(s.S.travelClasses.TryGetValue(l.TravelTypeId ?? "", out var cl) ? cl : new List<Combo>(), l.TravelClassID),
					TicketNo = l.TicketNo ?? "", Details = l.Details ?? "", AttachementLink = Link(q, l), AttachFileName = FileBase(l), AttachFileExt = FileExt(l),
				}).ToList(),
			};
		}

		static object Delete(Store s, Req q, string cat)
		{
			string id = BareId(q.Q(cat == "C" ? "TravelLoadgingExpenseID" : "TravelExpenseAppId"));
			if (id == "") id = BareId(q.Q("TravelExpenseAppId") != "" ? q.Q("TravelExpenseAppId") : q.Q("TravelLoadgingExpenseID"));
			var l = s.S.expenseLines.FirstOrDefault(e => e.Category == cat && e.LineID == id);
			if (l == null) return new RootObjectDeleteMsg { Flag = false, Message = "Expense line " + id + " not found." };
			var x = s.S.expenseApplications.FirstOrDefault(a => a.TravelExpenseApplicationID == l.TravelExpenseApplicationID);
			if (x != null && x.Approved) return new RootObjectDeleteMsg { Flag = false, Message = "This expense claim is already approved; its lines cannot be deleted." };
			s.S.expenseLines.Remove(l);
			if (!string.IsNullOrEmpty(l.AttachName)) s.Files.Remove("att-" + l.LineID + "-" + l.AttachName);
			return new RootObjectDeleteMsg { Flag = true, Message = "Expense line " + id + " deleted successfully." };
		}

		static byte[] StatementPdf(Store s, Employee e, List<TravelApp> apps)
		{
			var lines = new List<string> { "Employee: " + e.EmpName + " (" + e.EmpCode + ")   Grade: " + e.Grade, "Generated on " + DateTime.Now.ToString("dd/MM/yyyy HH:mm", Store.Inv), "" };
			double grand = 0;
			foreach (var t in apps)
			{
				var x = ExpenseOf(s, t);
				lines.Add("Application " + t.ApplicationID + ": " + Name(s.S.travelTypes, t.TravelTypeId) + ", " + Name(s.S.travelPurposes, t.TravelPurposeId) + ", "
					+ Name(s.S.cities, t.CityId) + ", " + t.FromDate + " to " + t.ToDate);
				if (x == null) { lines.Add("   No expense claimed."); lines.Add(""); continue; }
				lines.Add("   Expense application " + x.TravelExpenseApplicationID + (x.Approved ? " (approved)" : " (pending)"));
				foreach (var c in CategoryTitles)
				{
					var ls = Lines(s, x.TravelExpenseApplicationID, c.Key);
					if (ls.Count == 0) continue;
					lines.Add("   " + c.Value);
					foreach (var l in ls.OrderBy(l => Store.ParseDate(l.ExpenseDate)))
						lines.Add("      " + l.ExpenseDate + "   " + (l.Details ?? "").PadRight(40).Substring(0, 40) + "  amount " + Store.Money(AmountOf(s, l)).PadLeft(10)
							+ "  eligible " + Store.Money(EligibleOf(s, l)).PadLeft(10));
				}
				double total = GrandTotal(s, x.TravelExpenseApplicationID);
				grand += total;
				lines.Add("   Total: " + Store.Money(total));
				lines.Add("");
			}
			lines.Add("Grand total: " + Store.Money(grand));
			return Pdf.Make("Travel Expense Statement " + apps.First().ApplicationID + " - " + apps.Last().ApplicationID, lines);
		}
	}
}
