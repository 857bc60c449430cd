/*
 * Holds static touch-button and analog-stick state shared across the game. Callers mark buttons
 * held this frame with SetNow. ButtonRefresh then compares that against the previous frame to
 * derive newly-down, released and held bits, and clears the pending mask. It must therefore run
 * once per frame, after input is gathered and before On, Off or Press are read. Analog values are
 * stored per stick index and zeroed by AnalogRefresh or Reset.
 */
using UnityEngine;
using UGUI;

public class TouchButtonManager : MonoBehaviour 
{
	#region ButtonSwitch

	private struct ButtonSwitch
	{
		public uint on;
		public uint off;
		public uint press;
		public uint now;
		public uint before;
	}

	#endregion

	#region ButtonType

	public enum ButtonType
	{
		ShortCutChange,
		ShortCut1,
		ShortCut2,
		ShortCut3,
		ShortCut4,
		ShortCut5,
		ShortCut6,
		CameraReset
	}

	#endregion

	#region StyckTipe

	public enum StyckTipe
	{
		Styck0,
        Styck1,
        Styck2,
		MAX
	};
	
	#endregion

	/// <summary>
	/// One bit per ButtonType, in enum order; the eight entries match the eight button types.
	/// </summary>
	private static uint[] button_bitmasks = new uint[]
	{
		(uint)1<<0,
		(uint)1<<1,
		(uint)1<<2,
		(uint)1<<3,
		(uint)1<<4,
		(uint)1<<5,
		(uint)1<<6,
		(uint)1<<7,
	};

	private static ButtonSwitch m_Button = new ButtonSwitch();
    private static Vector2[] m_analog = new Vector2[(int)StyckTipe.MAX];


	static public bool On(ButtonType inNo)    { return (m_Button.on & button_bitmasks[(int)inNo]) != 0; }
	static public bool Off(ButtonType inNo)   { return (m_Button.off & button_bitmasks[(int)inNo]) != 0; }
	static public bool Press(ButtonType inNo) { return (m_Button.press & button_bitmasks[(int)inNo]) != 0; }
	static public void SetNow(ButtonType inNo){ m_Button.now |= button_bitmasks[(int)inNo];}

	static public void SetAnalogData(int index,Vector2 v2)
	{
		// Only the upper bound is checked: indices of MAX or more are ignored here, and
		// GetAnalogData returns zero for them.
		if(index < (int)StyckTipe.MAX)
		{
			m_analog[index] = v2;
		}
	}
	
	static public Vector2 GetAnalogData(int index)
	{
		Vector2 data = Vector2.zero;
		if(index < (int)StyckTipe.MAX)
		{
			data = m_analog[index];
		}
		return data;
	}
	
	static public void Reset()
	{
		m_Button.on = 0;
		m_Button.off = 0;
		m_Button.press = 0;
		m_Button.now = 0;
		m_Button.before = 0;

		for(int i=0;i<(int)StyckTipe.MAX;i++)
		{
			m_analog[i] = Vector2.zero;
		}
	}
	
	static public void ButtonRefresh()
	{
		// Example: before 0b011 and now 0b110 give press 0b010 (held both frames), off 0b001
		// (released) and on 0b100 (newly down).
		m_Button.press = m_Button.before & m_Button.now;
		m_Button.off = m_Button.before ^ m_Button.press;
		m_Button.on = m_Button.now ^ m_Button.press;
		m_Button.before = m_Button.now;
		m_Button.now = 0;
	}
	
	static public void AnalogRefresh(int index)
	{
		if(index < (int)StyckTipe.MAX)
		{
			m_analog[index] = Vector2.zero;
		}
	}
}
