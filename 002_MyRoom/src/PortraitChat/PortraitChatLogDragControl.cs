/*
 * Lets the user resize the chat log's height by dragging its extension button, keeping every page
 * the same height as the background. Awake sets the page widths to the canvas width and sets the
 * height limit before registering the drag listener.
 */
using UGUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace PortraitChat
{
	public class PortraitChatLogDragControl : MonoBehaviour
	{
		private const float LogWindowHeightMin = 0;
		private const float LogWindowHeightDefault = 675;
		private float LogWindowHeightMax = 1665;
		
		private ChatLogExtensionButton	extensionButton	{ get { return _extensionButton; } }
		private RectTransform			logBackground	{ get { return _logBackground; } }
		private RectTransform[]			pages			{ get { return _pages; } }
		
		[SerializeField]
		private ChatLogExtensionButton	_extensionButton;
		[SerializeField]
		private RectTransform			_logBackground;
		[SerializeField]
		private RectTransform[]			_pages;
		
		private void Awake()
		{
			var screenSize = CanvasManager.instance.canvasSize;
			// The upper limit is the canvas height less a fixed 255 units, which replaces the
			// field's initial value.
			LogWindowHeightMax = screenSize.y - 255;
			for( int i = 0 ; i < pages.Length ; i++ )
			{
				pages[i].SetSizeDeltaX( screenSize.x );
			}
			extensionButton.onClick.AddListener( OnClick );
			extensionButton.onDrag.AddListener( OnDrag );
		}
		
		public void OnClick()
		{

		}
		
		private void OnDrag( PointerEventData eventData )
		{
			// The pointer delta is in screen pixels and is scaled to canvas units, and only the
			// vertical movement is used.
			var movement = eventData.delta * CanvasManager.instance.screenToCanvasScale;
			movement.x = 0;

			// Subtracting means an upward drag shrinks the log: for example, height 675 with a
			// delta y of -100 at scale 1 becomes 775, and the result is then clamped to the range
			// 0 to max.
			var size = logBackground.sizeDelta - movement;
			if( size.y < 0 )
			{
				size.y = 0;
			}
			else if( size.y > LogWindowHeightMax )
			{
				size.y = LogWindowHeightMax;
			}
			logBackground.sizeDelta = size;
			
			for( int i = 0 ; i < pages.Length ; i++ )
			{
				pages[i].SetSizeDeltaY( size.y );
			}
		}
	}
}
