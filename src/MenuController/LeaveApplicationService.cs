/*
 * Picks one of two web queries by App.Role_Id and maps the rows of the answer into the dashboard
 * model. A reporting officer gets pending approvals in Treenode1; anyone else gets their own
 * application statuses in Treenode. Only one of the two lists is ever filled. A null, failed or
 * empty answer leaves both lists null.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using HRMS.ServiceLayer;
using static HRMS.ServiceLayer.ServiceClasses;

namespace HRMS.MenuController
{
    /// <summary>
    /// Fetches the applications the dashboard lists: a reporting officer (RoleID RPTTO) sees the leave
    /// applications waiting for approval, every other employee the status of his own latest applications.
    /// </summary>
    public class LeaveApplicationService
    {
        /// <summary>
        /// Row limit sent as Count in both queries.
        /// </summary>
        const int Count = 10;

        public static async Task<SqlLiteAttendanceDtlViewModel> GetAttendenceDTLTableus(string empNo)
        {
            SqlLiteAttendanceDtlViewModel model = new SqlLiteAttendanceDtlViewModel();
            if (App.Role_Id == "RPTTO")
            {
                // The same empNo is sent as both UserId and EmpCd.
                RootObject_ApprovalList approvals = await GetResponseFromWebService.GetResponse<RootObject_ApprovalList>(ServiceURL.GetLeaveApplication + "UserId=" + empNo + "&EmpCd=" + empNo + "&Application=LA&Status=P&Count=" + Count);
                if (approvals != null && approvals.Flag && approvals.LeaveLst != null && approvals.LeaveLst.Count > 0)
                {
                    model.Treenode1 = approvals.LeaveLst.Select(s => new PendingApprovalNode
                    {
                        App_No = s.AppNo,
                        Emp_Nm = s.EmpNm,
                        App_FrmDt = s.FromDate,
                        App_ToDt = s.ToDate,
                        App_NoOfLeave = s.NoOfLeave,
                        App_Reason = s.Reason
                    }).ToList();
                }
            }
            else
            {
                DateTime today = DateTime.Now;
                // The window runs from five years before now up to today, with both ends formatted
                // by App.GetDate.
                LeaveApplication_RootObject status = await GetResponseFromWebService.GetResponse<LeaveApplication_RootObject>(ServiceURL.GetLeaveApplicationStatus + "EmpCd=" + empNo + "&FromDate=" + App.GetDate(today.AddYears(-5)) + "&ToDate=" + App.GetDate(today) + "&Count=" + Count);
                if (status != null && status.Flag && status.LstLvAppDtl != null && status.LstLvAppDtl.Count > 0)
                {
                    model.Treenode = status.LstLvAppDtl.Select(s => new ApplicationStatusNode
                    {
                        App_FrmDt = s.FromDate,
                        App_ToDt = s.ToDate,
                        App_Reason = s.Reason,
                        Status = s.Status
                    }).ToList();
                }
            }
            // Exceptions from the web calls are not caught here and reach the caller.
            return model;
        }
    }
}
