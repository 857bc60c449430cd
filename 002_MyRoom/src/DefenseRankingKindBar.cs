/*
 * Shows one defense element's name and the top score from its ranking packet. Clicking passes both
 * the element and the packet to onClick listeners.
 */
using UnityEngine;

public class DefenseRankingKindBar : MonoBehaviour
{
	[SerializeField]
	private UILabel _titleLabel;

	[SerializeField]
	private UILabel _scoreLabel;

	private DefenseElement _element;

	private DefenseRankingResponsePacket _packet;

	private DefenseRankingTopWindow.BarClickEvent _onClick = new DefenseRankingTopWindow.BarClickEvent();

	private UILabel titleLabel
	{
		get
		{
			return _titleLabel;
		}
	}

	private UILabel scoreLabel
	{
		get
		{
			return _scoreLabel;
		}
	}

	public DefenseElement element
	{
		get
		{
			return _element;
		}
		set
		{
			_element = value;
			// A null element clears the title instead of throwing.
			titleLabel.text = ((_element != null) ? _element.name : string.Empty);
		}
	}

	public DefenseRankingResponsePacket packet
	{
		get
		{
			return _packet;
		}
		set
		{
			_packet = value;
			// The score comes from the first entry of dataS; a null packet or an empty dataS shows
			// the no-data text instead.
			if (_packet != null && _packet.dataS.Length > 0)
			{
				scoreLabel.text = _packet.dataS[0].score.ToString();
			}
			else
			{
				scoreLabel.text = StringTable.GetStringTable(StringTable.TableData.Common_NoData);
			}
		}
	}

	public virtual DefenseRankingTopWindow.BarClickEvent onClick
	{
		get
		{
			return _onClick;
		}
	}

	private void OnClick()
	{
		onClick.Invoke(element, packet);
	}
}
