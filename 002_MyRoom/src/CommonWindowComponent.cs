/*
 * Abstract base for common windows that implements ICommonWindow with empty virtual members.
 * Subclasses override only the operations their window supports, and the other calls do nothing.
 */
using UnityEngine;

public abstract class CommonWindowComponent : UiPanelControl, ICommonWindow
{
	public virtual void SetText(int index, string text)
	{
		
	}
	
	public virtual void AddButtonCommand(string button_name, ICommand command)
	{
		
	}
	
	public virtual void SetBars(int index, object[] meta_datas)
	{
		
	}
	
	public virtual void SetBarCommand(int index, IBarCommand bar_command)
	{
		
	}
	
	public virtual void SetUpdateCommand(ICommand update_command)
	{
		
	}
	
	public virtual void SetObjectActive(string object_name, bool flag)
	{
		
	}
}
