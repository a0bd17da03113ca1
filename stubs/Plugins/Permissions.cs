// Stands in for Plugin.Permissions (Plugin.Permissions.Abstractions): the answer to a permission request.
namespace Plugin.Permissions.Abstractions
{
	public enum PermissionStatus
	{
		Denied,
		Granted
	}
}
