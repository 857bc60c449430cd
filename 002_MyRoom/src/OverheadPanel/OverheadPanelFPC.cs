using UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace OverheadPanel
{
	public class OverheadPanelFPC : OverheadPanelAbstract
	{
		[SerializeField]
		OverheadLifebar _lifebar;
		public OverheadLifebar lifebar { get { return this._lifebar; } }

		[SerializeField]
		OverheadIconCtrl _iconCtrl;
		public OverheadIconCtrl iconCtrl { get { return this._iconCtrl; } }

		[SerializeField]
		private CanvasGroup _canvasGroup;
		private CanvasGroup canvasGroup { get { return this._canvasGroup; } }

		FieldPlayerController controller;

		RectTransform rectTra;

		bool displayLifebar;

		bool displayNameLabel;

		public override bool   existOwner  { get { return   controller; } }
		public override bool   dispEnable  { get {
			bool dispEnable = controller.isRendering &&
			                  ! controller.IsDead &&
			                  ! controller.isHiding &&
			                  SceneManager.currentField != null ? SceneManager.currentField.disp_bar_info : false;
			if (controller.IsMob)
			{
				dispEnable &= ! controller.IsBoarding;
				dispEnable &= controller.isInHpBarViewDist || controller.isInBarShowTime;
			}
			else if (controller.isOwnPC)
			{
				dispEnable &= ! PlayerController.inst.is_camera_man;
				dispEnable &= ! PlayerController.inst.IsBoarding;
			}
			return dispEnable;
		} }
		public override bool   lerpPosition{ get { return controller.isOwnPC; } }
		public override Vector3 position3D { get {
			Vector3 add3D = this.controller.transform.position;
			if (controller.fieldPlayer) add3D.y += controller.fieldPlayer.tall * (1f + controller.ScaleAdd);
			return add3D;
		} }
		public override RectTransform rectTransform { get { return rectTra; } }

		private bool displayLifebarOPC { get {
			if (this.controller.EventstaffType > 0 && NetManager.inst.mapSpcState.show_staff_hitpoint) return true;
			if (controller.IsPartyMember) return true;
			if ( SceneManager.roomDetailInfo != null &&
			    (SceneManager.roomDetailInfo.Value.rule == FieldVsRule.StaffEvent ||
			     SceneManager.roomDetailInfo.Value.rule.IsRankingRule()) ) return true;
			if (this.controller.fieldPlayer.teamType != PlayerController.inst.fieldPlayer.teamType) return false;
			if (GameSystem.inst.dungeonController && GameSystem.inst.dungeonController.enableNameColorChange) return true;

			return GameConstants.IsWvWServer(ServerInfo.currentServerInfo.serverGroupNo);
		} }
		private bool displayNameOPC   { get {
			var displayNameLabel = this.controller.EventstaffType > 0 ? true : 
			                                                            FieldPlayerManager.inst.nameDispKind == (int)OptionGraphicSettingWindow.NameNum.ALL ? true :
			                                                            FieldPlayerManager.inst.nameDispKind == (int)OptionGraphicSettingWindow.NameNum.PARTY ? 
			                                                                  controller.IsPartyMember : false;
			return displayNameLabel;
		} }
		private bool displayLifebarPC { get { return FieldPlayerManager.inst.ownNameDisp; } }
		private bool displayNamePC    { get { return FieldPlayerManager.inst.ownNameDisp; } }

		private bool displayLifebarMob  { get { return true; } }
		private bool displayNameMob   { get { return true; } }


		private bool IconEnableCheck(OverheadIconCtrl.IconType type)
		{
			return (displayNameLabel || type == OverheadIconCtrl.IconType.NICO_EVENT);
		}


		private bool IconEnableCheckPC(OverheadIconCtrl.IconType type)
		{
			return (FieldPlayerManager.inst.ownIconDisp ||type == OverheadIconCtrl.IconType.NICO_EVENT || type == OverheadIconCtrl.IconType.WVW);
		}


		private void SetAutoEnable(bool enable)
		{
			canvasGroup.alpha = enable ? 0.5f : 1f;
		}


		public void InitAll()
		{
			lifebar.parentCtrl = controller;
			InitLifebar();
			InitIcon();
		}
		public void InitIcon()
		{
			if (controller.IsMob)
			{
				iconCtrl.AddElementIcon(controller);
				iconCtrl.AddTypeIcon(controller);
			}
			else if (NetManager.inst.isLogin)
			{
				iconCtrl.Ev201509RewardIconUpdate(controller);
				iconCtrl.PvPRankingIconUpdate(controller);
				iconCtrl.SiegeIconUpdate(controller);
				iconCtrl.TeamDeathMatchIconUpdate(controller);
				iconCtrl.WvWForceIconUpdate(controller);
				iconCtrl.PvpLeaderIconUpdate(controller);
			}

			iconCtrl.UpdateNicoEventIcon(controller);
			if (controller.isOwnPC)
			{
				iconCtrl.SetAllEnable(IconEnableCheckPC);
			}
			else
			{
				iconCtrl.SetAllEnable(IconEnableCheck);
			}
			iconCtrl.initialized = true;
		}
		public void InitLifebar()
		{
			displayLifebar = controller.isOwnPC ? displayLifebarPC : controller.IsOPC ? displayLifebarOPC : displayLifebarMob;
			displayNameLabel = controller.isOwnPC ? displayNamePC : controller.IsOPC ? displayNameOPC : displayNameMob;
			lifebar.InitDisplay(displayLifebar, displayNameLabel);
		}

		public void UpdateDisplay()
		{
			displayNameLabel = controller.isOwnPC ? displayNamePC : controller.IsOPC ? displayNameOPC : displayNameMob;
			displayLifebar = (controller.isOwnPC ? displayLifebarPC : controller.IsOPC ? displayLifebarOPC : displayLifebarMob) && displayNameLabel;
			lifebar.UpdateDisplay(displayLifebar, displayNameLabel);
			if (controller.isOwnPC)
			{
				iconCtrl.SetAllEnable(IconEnableCheckPC);
			}
			else
			{
				iconCtrl.SetAllEnable(IconEnableCheck);
			}
			SetAutoEnable(controller.autoEnabled);
		}

		public void ResetPanel()
		{
			controller = null;
			iconCtrl.ClearIcon();
			lifebar.ResetDisplay();
		}

		public static OverheadPanelFPC Create(FieldPlayerController controller, RectTransform parent)
		{
			OverheadPanelFPC panel = null;
			var pcName = controller.name;

			if (!controller.IsMob)
			{
#if GIANT_FALL
				panel = UIUtil.CreateUI<OverheadPanelFPC>(COP("9KTREgtWCwQREgtS"),parent);
#else
				panel = UIUtil.CreateUI<OverheadPanelFPC>(COP(@"ouWkq.VzljxdJNZ4f."),parent);
#endif
			}
			else
			{
				var type = controller.monster.hp_bar_type;
				#if ROR
				if (type ==  2) panel = UIUtil.CreateUI<OverheadPanelFPC>(COP(@"r{~Vhm8gI{r\Or8MsyxO{j\xWdgs"), parent);
				else
				#endif
				if (type == 1) 	panel = UIUtil.CreateUI<OverheadPanelFPC>(COP(@"s|~WixM}yx[mrkyf{I"), parent);
				else {
				#if GIANT_FALL
					panel = UIUtil.CreateUI<OverheadPanelFPC>(COP("+QhmaI|oXBIWh0!)*)"), parent);
				#else
				    panel = UIUtil.CreateUI<OverheadPanelFPC>(COP(@"mrkyfRrkxw{pZ}RhsprkxsL"), parent);
				#endif
				}
			}

			panel.name = pcName;
			panel.controller = controller;
			panel.rectTra = panel.RectTransform();
			return panel;
		}
	}
}
