/*
 * Builder for a PermissionEditWindow with a permission manager, an approved list, a max count and
 * a back command.
 */
namespace MyRoom
{
	public interface IPermissionEditWindowBuilder
	{
		void CreateWindow();
		void SetPermissionManager();
		void SetApprovedListAcquisition();
		void SetMaxCount();
		void SetBackButtonCommand();
		PermissionEditWindow GetWindow();
	}
}
