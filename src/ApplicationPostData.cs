/*
 * Holds a user id, an employee code, application and status strings, and five typed lists as plain
 * settable properties, with no checks or logic.
 */
using System.Collections.Generic;
using static HRMS.ServiceLayer.ServiceClasses;

namespace HRMS
{
    public class ApplicationPostData
    {
        public string UserId { set; get; }
        public string EmpCd { set; get; }
        public string Application { set; get; }
        public string Status { set; get; }
        /// <summary>
        /// None of the lists is initialized, so each stays null until a caller assigns it.
        /// </summary>
        public List<LCEGLst> LCEGLst { set; get; }
        public List<COFFLst> COFFLst { set; get; }
        public List<LeaveLst> LeaveLst { set; get; }
        public List<MissPunchLst> MissPunchLst { set; get; }
        public List<OnDutyLst> OnDutyLst { set; get; }
    }
}
