using System.Collections.Generic;

namespace HRMS.MenuController
{
    /// <summary>
    /// What the dashboard shows under the balances: the employee's latest applications (Treenode)
    /// and, for a reporting officer, the leave applications waiting for approval (Treenode1).
    /// A list is null when it has no rows.
    /// </summary>
    public class SqlLiteAttendanceDtlViewModel
    {
        public List<ApplicationStatusNode> Treenode { get; set; }
        public List<PendingApprovalNode> Treenode1 { get; set; }
    }

    // One of the employee's applications with its status.
    public class ApplicationStatusNode
    {
        public string App_FrmDt { get; set; }
        public string App_ToDt { get; set; }
        public string App_Reason { get; set; }
        public string Status { get; set; }
    }

    // A team member's leave application waiting for the officer.
    public class PendingApprovalNode
    {
        public int App_No { get; set; }
        public string Emp_Nm { get; set; }
        public string App_FrmDt { get; set; }
        public string App_ToDt { get; set; }
        public double App_NoOfLeave { get; set; }
        public string App_Reason { get; set; }
    }
}
