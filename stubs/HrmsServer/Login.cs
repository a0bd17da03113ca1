// Part of the stand-in for the HRMS web API: section A, log in, device binding, passwords, profile and assets.
using static HRMS.ServiceLayer.ServiceClasses;

namespace HrmsServer
{
	public static class Login
	{
		public const string BadCredentials = "Invalid user name or password.";
		public const string OtherDevice = "This user is registered on another device. Use 'Update device and login' to log in from this device.";

		public static void Map(Routes r)
		{
			var s = r.Store;

			r.On("/GetUserDetail", q =>
			{
				var e = Check(s, q, out string msg);
				if (e == null) return new UserLogin_check_Up { Flag = false, Message = msg };
				string device = q.Q("DeviceId");
				if (!string.IsNullOrEmpty(e.DeviceId) && device != "" && e.DeviceId != device)
					return new UserLogin_check_Up { Flag = false, Message = OtherDevice };
				if (string.IsNullOrEmpty(e.DeviceId) && device != "") e.DeviceId = device;
				return new UserLogin_check_Up { Flag = true, Message = "Login successful.", Emp_Cd = e.EmpCode };
			});

			r.On("/UpdateNewDeviceId", q =>
			{
				var e = Check(s, q, out string msg);
				if (e == null) return new Userlogin_Updatedevice { Flag = false, Message = msg };
				string device = q.Q("DeviceId");
				if (device == "") return new Userlogin_Updatedevice { Flag = false, Message = "Device id is missing." };
				e.DeviceId = device;
				return new Userlogin_Updatedevice { Flag = true, Message = "Device updated successfully.", Emp_Cd = e.EmpCode };
			});

			r.On("/ForgetPassword", q =>
			{
				string user = q.Q("UserName");
				if (user == "") return new ForgotPasswordCheck { Flag = false, Message = "Please enter user name or employee code." };
				var e = s.EmpByUser(user);
				if (e == null) return new ForgotPasswordCheck { Flag = false, Message = "User not found." };
				// No e-mail is sent here, although the reply says the password was mailed. The
				// stub only appends the time and the sent device id to the employee's in-memory
				// PasswordResets list, then returns the masked address in the message.
				e.PasswordResets.Add(DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + " " + q.Q("DeviceId"));
				return new ForgotPasswordCheck { Flag = true, Emp_Cd = e.EmpCode, Message = "Your password has been sent to your registered e-mail address " + Mask(e.Email) + "." };
			});

			r.On("/ChangePassword", q =>
			{
				var e = s.Emp(q.Q("UserId"));
				if (e == null) return new UserLogin_check_Up { Flag = false, Message = "User not found." };
				string oldP = q.Query.TryGetValue("OldPassword", out var o) ? o : "", newP = q.Query.TryGetValue("NewPassword", out var n) ? n : "";
				if (oldP != e.Password) return new UserLogin_check_Up { Flag = false, Message = "Old password is incorrect.", Emp_Cd = e.EmpCode };
				if (string.IsNullOrWhiteSpace(newP)) return new UserLogin_check_Up { Flag = false, Message = "New password cannot be empty.", Emp_Cd = e.EmpCode };
				if (newP == oldP) return new UserLogin_check_Up { Flag = false, Message = "New password must differ from the old password.", Emp_Cd = e.EmpCode };
				e.Password = newP;
				return new UserLogin_check_Up { Flag = true, Message = "Password changed successfully.", Emp_Cd = e.EmpCode };
			});

			r.On("/GetUserProfile", q =>
			{
				var e = s.Emp(q.Q("UserId") != "" ? q.Q("UserId") : q.Q("EmpCd"));
				if (e == null) return new Profile_RootObject { Flag = false, Message = "Employee not found." };
				return new Profile_RootObject { Flag = true, Message = "", PrInfoList = new List<Profile> { ProfileOf(s, e) } };
			});

			r.On("/GetCompanyAssetsList", q =>
			{
				var list = s.S.companyAssets.Where(a => a.EmpCd == q.Q("EmpCd")).Select(a => new SbCompanyAsset
				{
					Asset = a.Asset, AssetCode = a.AssetCode, AssetQty = a.AssetQty, IssueDate = a.IssueDate,
					IssuedBy = a.IssuedBy, ReceivedFlag = a.ReceivedFlag, Remarks = a.Remarks,
				}).ToList();
				if (list.Count == 0) return new RootobjectAssets { Flag = false, Message = "No record found." };
				return new RootobjectAssets { Flag = true, Message = "", SbCompanyAssets = list };
			});
		}

		static Employee Check(Store s, Req q, out string msg)
		{
			msg = BadCredentials;
			string user = q.Q("UserName");
			string pass = q.Query.TryGetValue("Password", out var p) ? p : "";
			if (user == "" || pass == "") { msg = "Please enter user name and password."; return null; }
			var e = s.S.employees.FirstOrDefault(x => string.Equals(x.UserName, user, StringComparison.OrdinalIgnoreCase));
			if (e == null || e.Password != pass) return null;
			return e;
		}

		static string Mask(string email)
		{
			if (string.IsNullOrEmpty(email) || !email.Contains('@')) return "";
			int at = email.IndexOf('@');
			return email.Substring(0, 1) + new string('*', Math.Max(1, at - 1)) + email.Substring(at);
		}

		public static Profile ProfileOf(Store s, Employee e)
		{
			string Bal(string code) => Store.Money(e.Balances.TryGetValue(code, out var v) ? v : 0);
			return new Profile
			{
				EmpCode = e.EmpCode, EmpName = e.EmpName, Designation = e.Designation, Grade = e.Grade, HOD = e.HOD,
				ReportingTo = e.ReportingTo ?? s.EmpName(e.ReportingToCd), Unit = e.Unit, BranchCd = e.BranchCd, LocCd = e.LocCd,
				Join_Dt = e.Join_Dt, RoleID = e.RoleID, StateCd = e.StateCd, StateName = e.StateName, CountryCd = e.CountryCd,
				CountryName = e.CountryName, CLBalance = Bal("CL"), SLBalance = Bal("SL"), PLBalance = Bal("PL"), COFFBalance = Bal("COFF"),
				Photo = null, DeviceId = string.IsNullOrEmpty(e.DeviceId) ? null : e.DeviceId,
			};
		}
	}
}
