/*
 * Sends the player back to the home field and finishes once the current field is the home field.
 * If a HomeReturn menu icon exists, OnStart starts its countdown with the main UI hidden and then
 * waits in OnUpdate. Otherwise it stops the running nodes, looks up the home field's entrance, and
 * splices a MoveActionNode to that position in front of the old NextNode.
 */
using UnityEngine;

namespace Torrelix.AutoGuide.ActionNode
{
	public class ReturnHomeActionNode : IActionNode
	{
		public bool IsFinish { get; private set; }
		[SerializeField]
		public IActionNode NextNode { get; set; }

        public void OnStart()
        {
            // When the player is already at home, nothing is started here, and OnUpdate ends the
            // node once game play is valid.
            if (NetManager.inst.homeFieldNo != SceneManager.currentField.field_no)
            {
                if (MenuIconExec.IsExistsIcon(MenuIconDatas.IconKind.HomeReturn))
                {
                    MenuIconExec.ReturnHomeCountDown(
                        delegate ()
                        {
                            // The countdown callback restores the main UI that is hidden just
                            // below.
                            UIManager.MainUIVisible = true;
                        }
                    );
                    UIManager.MainUIVisible = false;
                    return;
                }

                AutoGuidePlayerController playerController = AutoGuideStatus.Current.Controller as AutoGuidePlayerController;
                if (playerController != null)
                    playerController.StopNodeForced();
                AutoGuideStatus.Current.StopNode();
                FieldEntranceElement targetElem = GlobalResources.GLOBAL_RESOURCES.fieldEntranceData.find(NetManager.inst.homeFieldNo, 0);
                if(targetElem!=null)
                {
                    MoveActionNode prevMoveNode;
                    MoveActionNode newMoveNode = new MoveActionNode();
                    IActionNode tempnode = NextNode;
                    prevMoveNode = newMoveNode;
                    newMoveNode.TargetFieldNo = targetElem.field_no;
                    newMoveNode.TargetPosition = new Vector3(targetElem.position_x, targetElem.position_y, targetElem.position_z);
                    newMoveNode.NextNode = tempnode;
                    NextNode = prevMoveNode;
                    IsFinish = true;
                }
            }
        }

        public void OnUpdate ()
		{
            if (SceneManager.currentField == null)
                return;

            // Finishing also waits for SceneManager.invalidGamePlay to be false.
            if(NetManager.inst.homeFieldNo == SceneManager.currentField.field_no && !SceneManager.invalidGamePlay)
            {
                IsFinish = true;
            }
        }
		
		public void OnFinish ()
		{
		}
		
		public void OnFinally ()
		{
		}
	}
}
