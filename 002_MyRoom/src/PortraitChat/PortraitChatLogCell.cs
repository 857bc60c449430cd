/*
 * Fills one chat line with a message's name and text and tints its graphics with the chat type's
 * colour.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PortraitChat
{
	public class PortraitChatLogCell : MonoBehaviour
	{
		public enum Type
		{
			Own,
			Other
		}
		public Type type	{ get { return _type; } }
		private Text		nameText { get { return _nameText; } }
		private Text		messText { get { return _messText; } }
		private Graphic[]	graphics { get { return _graphics; } }
		
		[SerializeField]
		private Type		_type;
		[SerializeField]
		private Text		_nameText;
		[SerializeField]
		private Text		_messText;
		[SerializeField]
		private Graphic[]	_graphics;
		
		public ChatElement data{ get; private set; }
		
		public void SetData( ChatElement data )
		{
			this.data = data;
			
			nameText.text = data.name;
			messText.text = data.message;
			
			var graphColor = data.chat_type.color;
			
			for( int i = 0 ; i < graphics.Length ; i++ )
			{
				var color = graphics[i].color;
				// Each graphic keeps its own alpha: for example, type colour (1,0,0,1) on a
				// graphic with alpha 0.5 gives (1,0,0,0.5).
				graphColor.a = color.a;
				graphics[i].color = graphColor;
			}
		}
	}
}
