// Part of the stand-in for the HRMS web API: section F, resource masters, booking with the overlap refusal, and the
// bookings of a resource on a date.
using static HRMS.ServiceLayer.ServiceClasses;

namespace HrmsServer
{
	public static class Resources
	{
		public static void Map(Routes r)
		{
			var s = r.Store;

			r.On("/FillResourcePremises", q => new RootObjectPremises
			{
				Flag = true, Message = "", lstListComboData = s.S.resourcePremises.Select(c => new PremisesList { Text = c.Text, Value = c.Value }).ToList(),
			});

			r.On("/FillResourceReason", q => new RootObjectReason
			{
				Flag = true, Message = "", lstListComboData = s.S.resourceReasons.Select(c => new ReasonList { Text = c.Text, Value = c.Value }).ToList(),
			});

			r.On("/FillResourceName", q => new RootObjectName
			{
				Flag = s.S.resources.Count > 0, Message = s.S.resources.Count > 0 ? "" : "No resource found.",
				SbResourceName = s.S.resources.Select(x => new SbResourceName
				{
					ResourceID = x.ResourceID, ResourceCode = x.ResourceCode, ResourceNm = x.ResourceNm, Description = x.Description,
					ResourcePreID = x.ResourcePreID, SelfApproval = x.SelfApproval, EffectDt = x.EffectDt, ExpireDt = x.ExpireDt,
				}).ToList(),
			});

			r.On("/OnSelectResourceName", q =>
			{
				var res = s.S.resources.FirstOrDefault(x => x.ResourceID == q.Q("ResourceID"));
				var date = Store.ParseDate(q.Q("FromDate"));
				if (res == null) return new RootObjectBookedResourceList { Flag = false, Message = "Resource not found.", TotalCount = "0" };
				var rows = s.S.bookings.Where(b => b.ResourceId == res.ResourceID && b.Status != "Rejected" && (date == null || Store.ParseDate(b.RequestDate) == date))
					.OrderBy(b => Store.ParseTime(b.InFromTime)).ToList();
				if (rows.Count == 0) return new RootObjectBookedResourceList { Flag = false, Message = "No booking found.", TotalCount = "0" };
				var page = rows.Skip((q.Index() - 1) * Applications.PageSize).Take(Applications.PageSize).Select(b =>
				{
					var from = Store.ParseTime(b.InFromTime) ?? TimeSpan.Zero; var to = Store.ParseTime(b.InToTime) ?? TimeSpan.Zero;
					var arrive = Combine(b.ArrivedDate, b.ArrivedTime); var leave = Combine(b.LeavedDate, b.LeaveTime);
					return new SbOnSelectResourceName
					{
						RequestAppNo = b.RequestAppNo, ResourceId = b.ResourceId, ResourceName = res.ResourceNm, ResourceDescription = res.Description,
						ResourcePremisesID = res.ResourcePreID, ResourceReasonID = b.ResourceReasonId, SelfApprove = res.SelfApproval,
						RequestBy = s.EmpName(b.EmpCd), CurrentDate = Store.D(DateTime.Today), FromDate = b.RequestDate, ToDate = b.InToDate ?? b.RequestDate,
						FromTime = b.InFromTime, ToTime = b.InToTime, TotalHours = Store.Hm(to - from),
						TotalStayHours = arrive != null && leave != null && leave > arrive ? Store.Hm(leave.Value - arrive.Value) : "00:00",
						ResourceAvailability = b.Status,
					};
				}).ToList();
				return new RootObjectBookedResourceList
				{
					Flag = true, Message = "", TotalCount = rows.Count.ToString(),
					SbOnSelectResourceName = new System.Collections.ObjectModel.ObservableCollection<SbOnSelectResourceName>(page),
				};
			});

			r.On("/PostResourceBooking", q =>
			{
				var b = q.BodyAs<BookResource>();
				RootObjectODApplicationForm No(string m) => new RootObjectODApplicationForm { Flag = false, Message = m };
				if (b == null) return No("Invalid request.");
				var e = s.Emp(b.EmpCd);
				if (e == null) return No("Employee not found.");
				var res = s.S.resources.FirstOrDefault(x => x.ResourceID == b.ResourceId);
				if (res == null) return No("Please select a resource.");
				var date = Store.ParseDate(b.RequestDate);
				if (date == null) return No("Please select a valid request date.");
				if (date < DateTime.Today) return No("A resource cannot be booked for a past date.");
				var from = Store.ParseTime(b.InFromTime); var to = Store.ParseTime(b.InToTime);
				if (from == null || to == null) return No("Please select valid from and to times.");
				if (to <= from) return No("To time must be after from time.");
				if (!s.S.resourceReasons.Any(x => x.Value == b.ResourceReasonId)) return No("Please select the reason.");
				if (string.IsNullOrWhiteSpace(b.Purpose)) return No("Please enter the purpose.");
				var clash = s.S.bookings.FirstOrDefault(x => x.ResourceId == res.ResourceID && x.Status != "Rejected" && Store.ParseDate(x.RequestDate) == date
					&& Store.ParseTime(x.InFromTime) < to && Store.ParseTime(x.InToTime) > from);
				if (clash != null)
					return No(res.ResourceNm + " is already booked on " + clash.RequestDate + " from " + clash.InFromTime + " to " + clash.InToTime + " (request no. " + clash.RequestAppNo + ").");
				var nb = new Booking
				{
					RequestAppNo = (s.NextBookingNo++).ToString(), ResourceId = res.ResourceID, EmpCd = e.EmpCode, ApplicationDt = Store.D(DateTime.Today),
					RequestDate = Store.D(date.Value), InFromTime = Store.Hm(from.Value), InToDate = Store.D(date.Value), InToTime = Store.Hm(to.Value),
					Purpose = b.Purpose.Trim(), ResourceReasonId = b.ResourceReasonId, EstimatedCost = b.EstimatedCost, Remarks = b.Remarks,
					OtherInformation = b.OtherInformation, VisitorName = b.VisitorName, Address = b.Address, ArrivedDate = b.ArrivedDate,
					ArrivedTime = b.ArrivedTime, LeavedDate = b.LeavedDate, LeaveTime = b.LeaveTime, ContactNo = b.ContactNo, Reason = b.Reason,
					Status = res.SelfApproval == "Y" ? "Approved" : "Pending",
				};
				s.S.bookings.Add(nb);
				return new RootObjectODApplicationForm
				{
					Flag = true,
					Message = nb.Status == "Approved" ? res.ResourceNm + " booked successfully (request no. " + nb.RequestAppNo + ")."
						: "Booking request no. " + nb.RequestAppNo + " for " + res.ResourceNm + " sent for approval.",
				};
			});
		}

		static DateTime? Combine(string date, string time)
		{
			var d = Store.ParseDate(date); var t = Store.ParseTime(time);
			return d == null || t == null ? (DateTime?)null : d.Value + t.Value;
		}
	}
}
