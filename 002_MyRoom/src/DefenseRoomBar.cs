/*
 * Shows one room row. Assigning element looks up the room's mission in the defense data to fill
 * the name label and writes the join count as current/maximum. A click passes the stored room on
 * through onClick.
 */
using UnityEngine;

public class DefenseRoomBar : MonoBehaviour {
	[SerializeField]
	private UILabel _roomNameLabel;
	private UILabel roomNameLabel
	{
		get { return this._roomNameLabel; }
	}
	
	[SerializeField]
	private UILabel _memberLabel;
	
	private UILabel memberLabel
	{
		get { return this._memberLabel; }
	}
	
	private PvpRoomInfo? _element = null;
	public PvpRoomInfo? element
	{
		get{ return this._element; }
	
		set
		{
			this._element = value;
			PvpRoomInfo? roomInfo = this.element;
			
			DefenseElement defense = null;
			if( roomInfo.HasValue )
			{
				PvpRoomInfo info = roomInfo.Value;
				defense = GlobalResources.GLOBAL_RESOURCES.defenseData.find(info.mission_no);
			}
		
			this.roomNameLabel.text = defense != null ? defense.name : string.Empty;
			// Two joined out of four shows "2/4". A null element clears both labels, and an
			// unknown mission clears only the name.
			this.memberLabel.text = roomInfo.HasValue ? roomInfo.Value.current_join + "/" + roomInfo.Value.maximum_join : string.Empty;
		}
	}
	
	private DefenseTopWindow.RoomClickEvent _onClick = new DefenseTopWindow.RoomClickEvent();
	public DefenseTopWindow.RoomClickEvent onClick
	{
		get{ return this._onClick; }
	}
	
	private void OnClick()
	{
		PvpRoomInfo? element = this.element;
		// A row with no room assigned raises nothing when clicked.
		if( element != null )
		{
			this.onClick.Invoke(element.Value);
		}
	}
	
	public void SetNonLabel()
	{
		this.element = null;
		// This must come after the null assignment, because that setter empties the name label and
		// would overwrite this text.
		this.roomNameLabel.text = StringTable.GetStringTable(StringTable.TableData.CommonNone);
	}
}
