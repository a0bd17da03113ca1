namespace HRMS.MenuController
{
    // Whether the HRMS server answers (App.ServerAccessibilityStatus).
    public enum ServerAccessibility
    {
        ServerAccessible
    }
}
