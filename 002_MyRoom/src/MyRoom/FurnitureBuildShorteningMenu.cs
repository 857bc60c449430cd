/*
 * A panel for choosing how many shortening items to use. It exposes write-only setters for its
 * labels, the use button's collider and colors, and the count spinner, so a caller can fill it and
 * attach callbacks. Child clicks go to the back or use callback according to the clicked object's
 * name, and the back key goes to its own callback. Update runs an optional callback every frame. A
 * callback left null makes its event do nothing.
 */
using System;
using UnityEngine;

namespace MyRoom
{
	/// <summary>
	/// 家具制作短縮メニュー.
	/// </summary>
	public class FurnitureBuildShorteningMenu : UiPanelControl
	{
		[SerializeField] private UILabel titleLabel;
		[SerializeField] private UILabel msgLabel;
		[SerializeField] private UILabel possessionTextLabel;
		[SerializeField] private UILabel possessionNumLabel;
		[SerializeField] private UILabel useTextLabel;
		[SerializeField] private UILabel useNumLabel;
		[SerializeField] private UILabel beforNameLabel;
		[SerializeField] private UILabel beforTimeLabel;
		[SerializeField] private UILabel afterNameLabel;
		[SerializeField] private UILabel afterTimeLabel;
		[SerializeField] private UILabel useButtonLabel;
		[SerializeField] private UILabel cancelButtonLabel;
		
		[SerializeField] private CountUpDown countInput;
		
		/// <summary>
		/// Set through the public write-only properties below; each may stay null.
		/// </summary>
		private Action clickBackExec;
		private Action clickUseExec;
		private Action clickBackKeyExec;

		/// <summary>
		/// Run once per frame by Update while set, for example to keep a countdown label current.
		/// </summary>
		private Action _updateExec;
		
		[SerializeField] private Collider useButtonCollider;
		[SerializeField] private UISprite useButtonSprite;
		
		public string titleLabelText { set { titleLabel.text = value; } }

		public string msgLabelText { set { msgLabel.text = value; } }
		
		public string possessionTextLabelText { set { possessionTextLabel.text = value; } }
		
		public string possessionNumLabelText { set { possessionNumLabel.text = value; } }
		
		public string useTextLabelText { set { useTextLabel.text = value; } }
		
		public string useNumLabelText { set { useNumLabel.text = value; } }
		
		public string beforNameLabelText { set { beforNameLabel.text = value; } }
		
		public string beforTimeLabelText { set { beforTimeLabel.text = value; } }
		
		public string afterNameLabelText { set { afterNameLabel.text = value; } }
		
		public string afterTimeLabelText { set { afterTimeLabel.text = value; } }
		
		public string useButtonLabelText { set { useButtonLabel.text = value; } }
		
		public Color useButtonTextColor { set { useButtonLabel.color = value; } }
		
		public string cancelButtonLabelText { set { cancelButtonLabel.text = value; } }
		
		/// <summary>
		/// Reads and writes the spinner's current value directly, so writing it does not go through
		/// the clamp that countMaxValue sets.
		/// </summary>
		public int countNowValue { get { return countInput.now_value; } set { countInput.now_value = value; } }
		
		public int countMaxValue{ set { countInput.max = value; } }

		public Action ClickBackExec { set { clickBackExec = value; } }

		public Action ClickUseExec { set { clickUseExec = value; } }
		
		public Action ClickBackKey { set { clickBackKeyExec = value; } }
		
		/// <summary>
		/// Stored on the spinner itself; the spinner calls it with the new count.
		/// </summary>
		public Action<int> CountUpdateExec { set { countInput.call_back = value; } }

		public Action updateExec { set { _updateExec = value; } }
		
		public bool useButtonColliderEnable { set { useButtonCollider.enabled = value; } }
		
		public Color useButtonColor { set { useButtonSprite.color = value; } }
		
		protected override void Awake()
		{
			base.Awake();
			// Furniture shortening: the window holds no focus; the back key reaches it by its inputEvent.
			inputEvent += BackEvent;
		}

		private void Update()
		{
			// Stops Update from calling a callback that was never set.
			if( _updateExec == null ){ return; };
			_updateExec();
		}

		public override void OnBackKey()
		{
			if( clickBackKeyExec == null ){ return; }
			clickBackKeyExec();
		}
		
		/// <summary>
		/// Matches on the clicked GameObject's name, so renaming the buttons in the scene breaks
		/// this routing. Any other name is ignored.
		/// </summary>
		public override void OnChildClick( GameObject component )
		{
			var name = component.name;
			
			if( name == null ){ return; }
			
			if( name == "BackButton" )
			{
				if( clickBackExec == null ){ return; }
				clickBackExec();
				return;
			} 
			
			if( name == "UseButton" )
			{
				if( clickUseExec == null ){ return; }
				clickUseExec();
				return;
			}
		}
	}
}
