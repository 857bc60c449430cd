/*
 * Starts the mob book by building the operations and window factory, then waiting for the full mob
 * list to load before it fills the field, race and element lists and opens the menu.
 */
using System;

namespace MobBook
{
	public class UIClient
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public UIClient(){}

		public void Start(Action dst)
		{
			var operations		= new Operations();
			operations.CreateOperations(new OperationFactory());
			
			var factory			= new UIFactory(dst);
			factory.operations	= operations;
			
			ConnectCounter.GetInstance().ResetCount();
			// The lists need loaded mob data, so they are built only inside the completion
			// callback.
			operations.mob_list_acquisition.UpdateStart(()=>
			{
				operations.field_list_acquisition.Update();
				operations.race_list_acquisition.Update();
				operations.element_list_acquisition.Update();
				factory.CreateMenuWindow();
			});
		}
	}
}
