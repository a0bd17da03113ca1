using System;

namespace HRMS.Enum
{
    // What of the dashboard calendar is redrawn: the day buttons (StartDate), the weekday labels (StartDay), or both.
    [Flags]
    public enum CalandarChanges
    {
        All = StartDate | StartDay,
        StartDate = 1,
        StartDay = 2
    }
}
