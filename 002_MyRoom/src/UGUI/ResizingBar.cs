/*
 * Tells a tap apart from a drag on a selectable bar and reports each through its own action.
 * OnPointerDown starts a press: it saves the pointer position, in the local space of the
 * CanvasManager instance's rect, and the time. OnDrag marks the press as a drag and passes
 * DragFunc the offset from that start point. On release, PointerUpTask calls TapFunc for a short
 * press with no drag, and PointerUpFunc otherwise. Init then clears the state, and until the next
 * press, drag and release events do nothing. ForcedPointerUp ends a press from code, and OnSubmit
 * treats the submit key as a tap.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace UGUI
{
	public class ResizingBar : Selectable
		                         , IDragHandler
		                         , IPointerDownHandler
		                         , IPointerUpHandler
		                         , ISubmitHandler
	{
         //=======================================
         // 定数
         //======================================
         /// <summary>
         /// タップと判定する時間
         /// </summary>
         private const float tapJudgeSeconds = 0.15f;

         //=======================================
         // プロパティ（private）
         //======================================
         /// <summary>
         /// タップしている
         /// </summary>
         private bool isPressing = false;

         /// <summary>
         /// ドラッグの開始位置
         /// </summary>
         private Vector2 pressStartPos = Vector2.zero;

         /// <summary>
         /// プレス開始時間
         /// </summary>
         private float pressStartTime = 0.0f;

         /// <summary>
         /// ドラッグしている
         /// </summary>
         private bool isDragging = false;

         //=======================================
         // プロパティ（private）
         //======================================
         /// <summary>
         /// キャンバスマネージャー
         /// </summary>
         private CanvasManager uiManager
         {
             // The instance is looked up again on every access, so the conversions always use the
             // current CanvasManager and its uiCamera.
             get { return CanvasManager.instance; }
         }

         //=======================================
         // プロパティ
         //======================================
         /// <summary>
         /// ドラッグの検出
         /// </summary>
         public System.Action<Vector2> DragFunc { get;set; }
                                        
         /// <summary>
         /// ドラッグ終了の検出
         /// </summary>
         public System.Action PointerUpFunc { get;set; }
        
         /// <summary>
         /// タップ
         /// </summary>
         public System.Action TapFunc { get; set; }
        
     
         //============================================
         // <summary>
         // マウスを押してるかどうか
         // </summary>
         // <param name="eventData"></param>
         //============================================
         public override void OnPointerDown(PointerEventData eventData)
         {
             // A second pointer-down while a press is under way is ignored, so the start position
             // and time still belong to the first press.
             if (!isPressing) {
                 isPressing = true;

                 pressStartPos = Vector2.zero;
                 // The position is saved in the same local space OnDrag uses, so their difference
                 // is a distance on the canvas rather than in screen pixels.
                 RectTransformUtility.ScreenPointToLocalPointInRectangle
                     ( UIExtension.RectTransform(uiManager), 
                         eventData.position, 
                         uiManager.uiCamera, 
                         out pressStartPos );

                 // The press length is measured against this value when the pointer is released.
                 pressStartTime = Time.time;
             }
         }

         //============================================
         // <summary>
         // ドラッグしている
         // </summary>
         // <param name="eventData"></param>
         //============================================
         public void OnDrag(PointerEventData eventData)
         {
             // Drag events that arrive without a recorded press, such as after Init, are dropped.
             if( isPressing ) {
                 // Once set, this stays true until Init, so the release counts as a drag even if
                 // the pointer returns to where it started.
                 isDragging = true;

                 Vector2 pos = Vector2.zero;
                 RectTransformUtility.ScreenPointToLocalPointInRectangle
                     ( UIExtension.RectTransform(uiManager), 
                         eventData.position, 
                         uiManager.uiCamera, 
                         out pos );

                 if( DragFunc != null ) {
                     // The offset is measured from the press start, not from the last frame. For
                     // example, a start at (0,100) and a pointer now at (0,160) give (0,60) on
                     // every call until the pointer moves again.
                     DragFunc.Invoke( pos - pressStartPos );
                 }
             }
         }

         //============================================
         // <summary>
         // マウスを押すの終了時の処理
         // </summary>
         // <param name="eventData"></param>
         //============================================
         public override void OnPointerUp(PointerEventData eventData)
         {
             // Real releases and ForcedPointerUp share one path, so both end a press in the same
             // way.
             PointerUpTask();
         }

         //============================================
         // <summary>
         // 強制的にタップ終業時の処理
         // </summary>
         //============================================
         public void ForcedPointerUp()
         {
             // Lets code end a press as if the pointer had been released, firing TapFunc or
             // PointerUpFunc and clearing the state.
             PointerUpTask();
         }

         //============================================
         // <summary>
         // マウスを押すの終了時の処理
         // </summary>
         //============================================
         private void PointerUpTask()
         { 
             // Without an active press this does nothing, so a second release or ForcedPointerUp
             // after Init has no effect.
             if( isPressing ) {
                 // A drag always ends with PointerUpFunc, however short it was.
                 if( isDragging ) {
                     if( PointerUpFunc != null ) {
                         PointerUpFunc.Invoke();
                     }
                 }
                 else {
                     // タップと判定する時間判定
                     if( Time.time - pressStartTime <= tapJudgeSeconds ) {
                         // For example, a press at 3.00 released at 3.12 lasts 0.12, which is at
                         // most 0.15, so TapFunc runs. Released at 3.40, it lasts 0.40 and
                         // PointerUpFunc runs instead.
                         if( TapFunc != null ) {
                             TapFunc.Invoke();
                         }

                     }
                     else {
                         // A long press with no movement is reported like the end of a drag, not
                         // as a tap.
                         if( PointerUpFunc != null ) {
                             PointerUpFunc.Invoke();
                         }
                     }
                 }

                 // The state is cleared only after the callbacks run, so the next press starts
                 // fresh.
                 Init();
             }
         }

         //============================================
         // <summary>
         // 決定キーが押下された時
         // </summary>
         // <param name="eventData"></param>
         //============================================
         public void OnSubmit(BaseEventData eventData)
         {
             // 確定した時
             if (TapFunc != null) {
                 // Submit counts as a tap whether or not a press is under way.
                 TapFunc.Invoke();
             }

             // Any press under way is discarded here, so its later release fires nothing.
             Init();
         }

         //============================================
         // <summary>
         // プロパティ初期化
         // </summary>
         //============================================
         private void Init()
         { 
             // All four fields go back to their starting values, and both isPressing and
             // isDragging must be false for the next press to be read correctly.
             isPressing = false;
             pressStartPos = Vector2.zero;
             pressStartTime = 0.0f;

             isDragging = false;
         }
    }
}
