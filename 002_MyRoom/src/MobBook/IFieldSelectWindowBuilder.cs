/*
 * Declares the build steps and the result of the mob book's field selection window.
 */
namespace MobBook
{
	public interface IFieldSelectWindowBuilder
	{
		void CreateWindow();
		void SetFieldBarCommand();
		void SetBackButtonCommand();
		void SetFields();
		FieldSelectWindow GetWindow();
	}
}
