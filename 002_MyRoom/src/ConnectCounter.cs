/// <summary>
/// Single, lazily created count of pending connections. The connect dialog is created when the
/// count goes from zero to one. It is deleted when the count drops to zero or below, and the count
/// is then clamped at zero. Reset always deletes the dialog.
/// </summary>
public class ConnectCounter
{
	private static ConnectCounter instance;
	private int m_count;

	private ConnectCounter(){}

	public static ConnectCounter GetInstance()
	{
		if(instance == null)
		{
			instance = new ConnectCounter();
		}
		return instance;
	}

	public void PlusCount()
	{
		if( ++m_count == 1 )
		{
			CommonUtilBase.CreateConnectDialog();
		}
	}
	
	public void MinusCount()
	{
		if( --m_count <= 0 )
		{
			m_count = 0;
			CommonUtilBase.DeleteConnectDialog();
		}
	}

	public void ResetCount()
	{
		m_count = 0;
		CommonUtilBase.DeleteConnectDialog();
	}
}
