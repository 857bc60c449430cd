/// <summary>
/// A platform's run-time permission check; PermissionControl waits until IsAllowed.
/// </summary>
public interface ICheckPermission
{
	bool IsAllowed { get; }
}
