/*
 * Drives the guild hall detail panel for one selected hall bar, in one of two modes: use mode,
 * where the user picks a day count and the cost is computed, or running mode, where the remaining
 * days are counted down and a stop button is offered. InfoUpdate is the entry point: it clears
 * state through ResetInfo, stores the bar, fills the level, experience, description and cost
 * labels, and picks the mode from the bar's enable info. Update then repeats day steps while a day
 * button is held, and refreshes the remaining days, rebuilding the panel through InfoUpdate when
 * they reach zero. Clicks and presses arrive through the OnChildClick and OnChildPress overrides,
 * which run coroutines that confirm with a dialog, call the server and end with
 * GuildStyleMenuExec's InitInfo. The instance that ran Awake last is published through a static
 * field.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// ギルド道場の道場使用UI.
/// </summary>
public class GuildStyleDetailExec : UiPanelControl
{
	#region SerializeField
        /// <summary>
        /// ギルド道場詳細用Windowのタイトル
        /// </summary>
        [SerializeField]
        private UILabel m_TitleLabel = null;
        /// <summary>
        /// 「使用期間」の説明文用ラベル
        /// </summary>
        [SerializeField]
        private UILabel m_useTimeTitleLabel = null;

        /// <summary>
        /// 「使用金額」の説明文用ラベル
        /// </summary>
        [SerializeField]
        private UILabel m_useCostTitleLabel = null;
        /// <summary>
        /// 「導入」の説明文用ラベル
        /// </summary>
        [SerializeField]
        private UILabel m_useButtonLabel = null;

        /// <summary>
        /// 「残り稼働時間」の説明文用ラベル
        /// </summary>
        [SerializeField]
        private UILabel m_restTimeTitleLabel = null;
        /// <summary>
        /// 「キャンセル」の説明文用ラベル
        /// </summary>
        [SerializeField]
        private UILabel m_cancelButtonLabel = null;
        /// <summary>
        /// ドラッグ用パネル
        /// </summary>
        [SerializeField]
        private UIDraggablePanel m_styleDetailPanel = null;
        /// <summary>
        /// 詳細説明文が入るラベル
        /// </summary>
        [SerializeField]
        private UILabel m_styleDetailLabel = null;

        /// <summary>
        /// 使用期間の値が入るラベル
        /// </summary>
        [SerializeField]
        private UILabel m_useTimeLabel = null;
        /// <summary>
        /// 使用金額の値が入るラベル
        /// </summary>
        [SerializeField]
        private UILabel m_useCostLabel = null;
        /// <summary>
        /// 使用ボタンのオブジェクト.状態変化でボタンの表示を変えるため、
        /// 子供オブジェクトがラベルだけのときはUIButtonを使わないようにする
        /// </summary>
        [SerializeField]
        private GameObject m_useBtnObj = null;
        /// <summary>
        /// 使用ボタンの背景オブジェクト
        /// </summary>
        [SerializeField]
        private UISlicedSprite m_useBtnBack = null;
        /// <summary>
        /// ボタンのラベル
        /// </summary>
        [SerializeField]
        private UILabel m_useBtnLabel = null;

        /// <summary>
        /// 残り稼働日数の値が入るラベル
        /// </summary>
        [SerializeField]
        private UILabel m_restTimeLabel = null;
        /// <summary>
        /// キャンセルボタンのオブジェクト.状態変化でボタンの表示を変えるため、
        /// 子供オブジェクトがラベルだけのときはUIButtonを使わないようにする
        /// </summary>
        [SerializeField]
        private GameObject m_cancelBtnObj = null;
        /// <summary>
        /// 背景オブジェクト
        /// </summary>
        [SerializeField]
        private UISlicedSprite m_cancelBtnBack = null;
        /// <summary>
        /// ボタンのラベル
        /// </summary>
        [SerializeField]
        private UILabel m_cancelBtnLabel = null;
        /// <summary>
        /// 道場の中でのレベルが表示されるラベル
        /// </summary>
        [SerializeField]
        private UILabel m_styleLevelLabel = null;
        /// <summary>
        /// 道場の熟練度が表示されるラベル
        /// </summary>
        [SerializeField]
        private UILabel m_styleExpLabel = null;

        /// <summary>
        /// 使用ボタンの親オブジェクト. クリックした時の処理を行うオブジェクトを指定するオブジェクトにセットしているもの
        /// </summary>
        [SerializeField]
        private GameObject m_UseObjectParent = null;
        /// <summary>
        /// キャンセルボタンの親オブジェクト プッシュした時の処理を行うオブジェクトを指定するオブジェクトにセットしているもの
        /// </summary>
        [SerializeField]
        private GameObject m_CancelObjectParent = null;
        #endregion

        /// <summary>
        /// プッシュ中であるかを示すフラグ
        /// </summary>
        bool m_isPress = false;

        /// <summary>
        /// プッシュしてる時間持つ変数
        /// </summary>
        float m_PressTime = 0.0f;

        /// <summary>
        /// プッシュした時の日付カウント 数値が増加するときは「1」を減るときは「-1」をセットする
        /// </summary>
        int m_dayCount = 0;

        /// <summary>
        /// シングルトン用のインスタンス.
        /// </summary>
        static GuildStyleDetailExec s_instance = null;

        /// <summary>
        /// 選択したバーの情報
        /// </summary>
        GuildStyleBar m_selectBar = null;

        /// <summary>
        /// キャンセルオブジェクトを使うかどうかのフラグ
        /// </summary>
        bool m_cancelDisp = false;

        /// <summary>
        /// 日付の情報を持つ
        /// </summary>
        int m_day = 1;

        /// <summary>
        /// 使用コストのストック
        /// </summary>
        int m_useCost = 9000;

        /// <summary>
        /// 使用オブジェクトを使用フラグ
        /// </summary>
        bool m_useDisp = true;
 
        /// <summary>
        /// 第２効用の使用料金倍率
        /// </summary>
        float m_secondChoiceRate = 1.2f;

        /// <summary>
        /// 第３効果の使用料金倍率
        /// </summary>
        float m_thirdChoiceRate = 1.4f;

        /// <summary>
        /// 決めた定数値
        /// </summary>
        readonly float PRESS_INTERVAL_TIME = 0.25f;

        /// <summary>
        /// Both the background and the label of a locked button get this grey, while
        /// ON_BUTTON_COLOR (opaque white) marks an unlocked one; the collider is switched in the
        /// same step, so colour and clickability change together.
        /// </summary>
        readonly Color32 OFF_BUTTON_COLOR = new Color32(141,141,141,255);
        readonly Color32 ON_BUTTON_COLOR = new Color32(255,255,255,255);

        /// <summary>
        /// インスタンスプロパティ
        /// </summary>
        public static GuildStyleDetailExec instance
        {
            // Holds whichever instance ran Awake last; nothing in this class clears it, so it is
            // null until the first Awake.
            get { return s_instance; }
        }

        #region MonoBehaviour
        /// <summary>
        /// Awake.
        /// </summary>
        protected override void Awake()
        {
            // The instance is set before anything else in Awake; the caption labels below are
            // filled once from the string table, while the value labels are filled later by
            // InfoUpdate.
            s_instance = this;
            m_useTimeTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.GuildStyle_DetailUseTimeTitle);
            m_useCostTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.GuildStyle_DetailUseCostTitle);
            m_useButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GuildStyle_DetailUseButton);


            m_restTimeTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.GuildStyle_DetailUseTimeTitle);
            m_cancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GuildStyle_UseStopButtonLabel);

            // When a rate constant is absent, the field initialisers (1.2 and 1.4) stay in effect;
            // when it is present, float.Parse throws on text that is not a number, which would
            // stop the rest of Awake.
            var constData = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.GUILD_STYLE_SECOND_CHOICE_RATE);
            if (constData != null)
            {
                //第２効能の倍率取得時は配列の先頭のみ使う
                m_secondChoiceRate = float.Parse(constData.value[0]);
            }

            constData = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.GUILD_STYLE_THIRD_CHOICE_RATE);
            if (constData != null)
            {
                //第３効能の倍率取得時も配列の先頭のみ使う
                 m_thirdChoiceRate = float.Parse(constData.value[0]);
            }
			
			// Both button parents are registered through the base class before base.Awake is
			// called; the comments on these fields describe them as the objects that direct clicks
			// to a handler.
			base.AddRedirectComponentToChild(m_UseObjectParent);
            base.AddRedirectComponentToChild(m_CancelObjectParent);

            base.Awake();
        }

        /// <summary>
        /// Update.
        /// </summary>
        private void Update()
        {
            // Hold-to-repeat only runs in use mode with a selected bar; m_useDisp starts true, so
            // the check on m_selectBar keeps this idle before the first InfoUpdate.
            if (m_useDisp && m_selectBar != null)
            {

                if(m_selectBar.StyleElement != null)
                {
                    //使用、プッシュした時の処理
                    if(m_isPress == true)
                    {
                        // SetPressStatus zeroes the timer, so the first frame of a hold already
                        // drops below zero and steps at once; later steps come every
                        // PRESS_INTERVAL_TIME seconds. Example: holding the up button from day 5
                        // with max_day 7 gives 6 at once, then 7 about 0.25 s later; after that
                        // the day stays at 7, but the labels are still rewritten every interval.
                        m_PressTime -= Time.deltaTime;

                        if(m_PressTime < 0.0f)
                        {
                            m_PressTime = PRESS_INTERVAL_TIME;
                            // m_dayCount is +1 or -1, depending on the button held, and the clamp
                            // keeps m_day within the element's min_day..max_day.
                            m_day = Mathf.Clamp(m_day + m_dayCount, m_selectBar.StyleElement.min_day, m_selectBar.StyleElement.max_day);

                            m_useCost = CalcCost(m_day);

                            m_useTimeLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.GuildStyle_DetailDayFormat), m_day);
                            m_useCostLabel.text = m_useCost.ToString();
                        }
                    }
                }
            }

            // In running mode the remaining-days label is rewritten every frame from the bar's
            // enable info.
            if(m_cancelDisp)
            {
                if(m_selectBar != null && m_selectBar.StyleEnableInfo != null)
                {
                    //情報の更新
                    GuildStyleEnableInfo infoEnable = m_selectBar.StyleEnableInfo.Value;

                    //残り日数を算出
                    int restDay =  infoEnable.RestDay;

                    m_restTimeLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.GuildStyle_DetailRestDayFormat), restDay);

                    //残日数があるかどうか
                    if(restDay <= 0)
                    {
                        // Once no days are left, InfoUpdate rebuilds the panel; because the same
                        // bar's RestDay is now zero or less, it switches to use mode and clears
                        // m_cancelDisp, so this branch stops firing.
                        InfoUpdate(m_selectBar);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// UIの情報を更新する用処理
        /// </summary>
        /// <param name="_select_bar">表示すべき道場の情報</param>
        public void InfoUpdate(GuildStyleBar _select_bar)
        {
            //初期化
            ResetInfo();

			// ResetInfo has just nulled m_selectBar and set m_day to 1, so each call starts from
			// one day; the argument must not be null, because it is dereferenced below without a
			// check.
			m_selectBar = _select_bar;

			// A bar without an element or status still gets a level line: style number 0 and
			// experience 0 are looked up instead.
			int styleNo = m_selectBar.StyleElement != null ? m_selectBar.StyleElement.style_no : 0; 
			int curExp = m_selectBar.StyleStatusInfo != null ? m_selectBar.StyleStatusInfo.Value.exp : 0; 
			int lv, nowExp, nextExp;
			// Negative nowExp or nextExp values from this lookup are shown as the SystemUI0 string
			// instead of a number.
			CalcStyleLevelInfo(styleNo, curExp, out lv, out nowExp, out nextExp);

			//詳細の道場レベル
			if(m_styleLevelLabel != null)
			{
				m_styleLevelLabel.text = string.Format(StringTable.SystemUI1 + "{0}", lv);
			}

			if(m_styleExpLabel != null)
			{
				m_styleExpLabel.text = string.Format(StringTable.SystemUI2 + "{0}/{1}",
					( nowExp >= 0 ? nowExp.ToString() : StringTable.SystemUI0),
					( nextExp >= 0 ? nextExp.ToString() : StringTable.SystemUI0) );
			}

			// Description, title and cost are only filled when the bar has an element; otherwise
			// those labels keep their previous text.
			if(m_selectBar.StyleElement != null)
			{
				//道場作成要素の説明文を格納する
                m_styleDetailLabel.text = GuildUtil.CreateGuildStyleDescription(m_selectBar.StyleElement, m_selectBar.StyleStatusInfo);

				m_TitleLabel.text = m_selectBar.StyleElement.style_name;

				//使用料を求める
				m_day = Mathf.Clamp(m_day, m_selectBar.StyleElement.min_day, m_selectBar.StyleElement.max_day);
				// The clamp above lifts the reset day of 1 to min_day when that is larger.
				// Example: min_day 3 and base_cost 1000 give day 3 and a cost of 3000 - floor(3000
				// * 3/70) = 3000 - 128 = 2872.
				m_useCost = CalcCost(m_day);

				// The period and cost shown are those of this hall's reset day, which the use sends.
				m_useTimeLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.GuildStyle_DetailDayFormat), m_day);
				m_useCostLabel.text = m_useCost.ToString();
			}


            //表示すべき情報の取得
            var enableInfo = m_selectBar.StyleEnableInfo;

            //稼働中でないときの設定
			if (enableInfo == null || m_selectBar.StyleEnableInfo.Value.RestDay <= 0)
			{
				// Use mode covers a hall that is not running or has no days left; the use button
				// is only unlocked while isStyleUseEnable reports a free hall slot.
				m_useDisp = true;
				m_cancelDisp = false;
    				
				if( isStyleUseEnable() )	//導入できる道場数に空きがあるかを確認する
				{
					//ボタンのロック解除
					m_useBtnObj.GetComponent<Collider>().enabled = true;
					m_useBtnBack.color = ON_BUTTON_COLOR;
					m_useBtnLabel.color = ON_BUTTON_COLOR;
					
				}
				else
				{
					//ボタンのロック
					m_useBtnObj.GetComponent<Collider>().enabled = false;
					m_useBtnBack.color = OFF_BUTTON_COLOR;
					m_useBtnLabel.color = OFF_BUTTON_COLOR;
				}
			}
			else
			{
				// In running mode the cancel section replaces the use section, and its button is
				// locked when the enable info's isCancel is set.
				m_useDisp = false;
				m_cancelDisp = true;

				var infoEnable = m_selectBar.StyleEnableInfo.Value;
				if(!infoEnable.isCancel)
				{
					m_cancelBtnObj.GetComponent<Collider>().enabled = true;
					m_cancelBtnBack.color = ON_BUTTON_COLOR;
					m_cancelBtnLabel.color = ON_BUTTON_COLOR;
				}
				else
				{
					m_cancelBtnObj.GetComponent<Collider>().enabled = false;
					m_cancelBtnBack.color = OFF_BUTTON_COLOR;
					m_cancelBtnLabel.color = OFF_BUTTON_COLOR;
				}

				// In running mode the title gets the DetailTitle string appended to the hall name,
				// overwriting the plain name set above.
				m_TitleLabel.text = m_selectBar.StyleElement.style_name + StringTable.GetStringTable(StringTable.TableData.GuildStyle_DetailTitle);
			}

			// Exactly one section ends up active, because both branches above always set the two
			// flags as opposites.
			CommonUtilBase.SetActiveRecursively(m_UseObjectParent, m_useDisp);
			CommonUtilBase.SetActiveRecursively(m_CancelObjectParent, m_cancelDisp);

            //ドラッグ用のパネルも元の位置に戻す
            m_styleDetailPanel.ResetPosition();
        }

        /// <summary>
        /// 情報のリセット
        /// </summary>
        public void ResetInfo()
        {
            // These defaults match the field initialisers; 9000 is also what CalcCost returns for
            // a bar without an element.
            m_day = 1;

            // Clearing the press flag stops any hold-to-repeat that was running for the previous
            // bar.
            m_isPress = false;
            m_PressTime = 0.0f;


            m_dayCount = 0;

            m_useCost = 9000;

            m_selectBar= null;
        }

        /// <summary>
        /// 道場を導入できるかどうか
        /// ギルドLvによって
        ///   １以下　：　導入不可
        ///   ２　　　：　１つの道場のみ導入可
        ///   ３　　　：　２つの道場を導入可
        ///   ４以上　：　３つの道場導入可
        /// 導入できる数をオーバーしていたら道場が導入できない
        /// </summary>
        bool isStyleUseEnable()
        {
            // The guild level and the count of halls in use are read from the menu panel's
            // instance, which must exist. Example: level 3 with two halls in use gives false,
            // which locks the use button.
            if( GuildStyleMenuExec.instance.GuildLevel <= 1)
            {
                return false;
            }
            else if(GuildStyleMenuExec.instance.GuildLevel == 2)
            {
                return (GuildStyleMenuExec.instance.StyleUseCnt < 1);
            }
            else if(GuildStyleMenuExec.instance.GuildLevel == 3)
            {
                return (GuildStyleMenuExec.instance.StyleUseCnt < 2);
            }
            else
            {
                return (GuildStyleMenuExec.instance.StyleUseCnt < 3);
            }

        }

        /// <summary>
        /// 道場のランク情報を取得
        /// 道場の表示番号から経験値を元にランクを計算する
        /// </summary>
        /// <param name="_styleNo">道場番号</param>
        /// <param name="_currentExp">経験値</param>
        /// <param name="_styleLv">ランク</param>
        /// <param name="_nowExp">現在の経験値</param>
        /// <param name="_nextExp">次ランクの経験値</param>
        void CalcStyleLevelInfo(int _styleNo, int _currentExp, out int _styleLv, out int _nowExp, out int _nextExp)
        {
            // When the level table returns no entry, the level falls back to 1; nowExp and nextExp
            // are whatever the lookup wrote to its out parameters.
            GuildStyleLevelElement item = GlobalResources.GLOBAL_RESOURCES.guildStyleLevelData.find(_styleNo, _currentExp, out _nowExp, out _nextExp);
            _styleLv = (item != null ? item.style_lv : 1);
        }



        /// <summary>
        /// 日数を入力して使用料を求める
        /// </summary>
        /// <returns>コスト</returns>
        int CalcCost(int _day)
        {
            //戻り値用の値
            int resCost = 9000;

            // m_selectBar must already be set; InfoUpdate, Update and the click handlers all make
            // sure of that before calling. A bar without an element keeps the 9000 default.
            if (m_selectBar.StyleElement != null)
            {
                resCost = m_selectBar.StyleElement.base_cost;

                // A one-day use is priced by how many halls are already in use: none gives
                // base_cost, one multiplies it by the second rate, two or more by the third,
                // rounded down. Example: base_cost 1000 with one hall in use and rate 1.2 costs
                // 1200.
                if (_day == 1)
                {
                    if (GuildStyleMenuExec.instance.StyleUseCnt < 1)
                    {
                        //通常
                    }
                    else if (GuildStyleMenuExec.instance.StyleUseCnt == 1)
                    {
                        //二つ目なら、第２効能の倍率をかける
                        resCost = Mathf.FloorToInt(resCost * m_secondChoiceRate);
                    }
                    else
                    {
                        //三つ目なら、第３効能の倍率をかける
                        resCost = Mathf.FloorToInt(resCost * m_thirdChoiceRate);
                    }

                }
                else
                {

                    // Longer uses ignore the in-use count: the plain total base_cost * days is
                    // reduced by the fraction days/70 of itself, rounded down. Example: base_cost
                    // 1000 for 7 days gives 7000 - floor(7000 * 0.1) = 6300; for 35 days, 35000 -
                    // 17500 = 17500; at 70 days the cost is 0.
                    int after =  m_selectBar.StyleElement.base_cost * _day;
                    //処理が特殊なので説明
                    //70日を超えるとマイナスになるようになっている.
                    int tenBenefit = Mathf.FloorToInt(after* (_day / 70.0f));

                    resCost = after - tenBenefit;
                }
            }

            //戻り値
            return resCost;
        }





        /// <summary>
        /// ボタンがクリックされたときの処理
        /// </summary>
        /// <param name="component"></param>
        public override void OnChildClick(GameObject component)
        {
            // Each click starts its own coroutine, and OnClickTask picks the action from the
            // clicked object's name.
            StartCoroutine(OnClickTask(component));
        }

		///<summary>
		/// ボタンがクリックされたときの処理 実体
		/// </summary>
		private IEnumerator OnClickTask(GameObject component)
		{
			// _yesno stays false unless the dialog callback reports yes, so an unconfirmed dialog
			// leads to InitInfo(true) at the end.
			bool _yesno = false;
			string name = component.name;
			
			// Names other than the two matched here only reach the final yield.
			if(name == "UseButton")
			{
				// The slot check runs again at click time, because the count may have changed
				// since InfoUpdate set the button state; when it fails, nothing else happens, not
				// even InitInfo.
				if(isStyleUseEnable())
				{
					var title = StringTable.GetStringTable(StringTable.TableData.GuildStyle_UseOkButtonYesNoTitle);
					var desc= string.Format(StringTable.GetStringTable(StringTable.TableData.GuildStyle_UseOkButtonYesNoDescription), m_selectBar.StyleElement.style_name);

					// The panel's children and the menu window are hidden before the dialog opens,
					// and this method does not show them again.
					CommonUtilBase.SetChildActiveRecursively(gameObject, false);
					GuildStyleMenuExec.instance.WindowOFF();
					yield return GuildManager.CreateYesNoWindowTask((_flag) => { _yesno = _flag; }, title, desc);	//選択ダイアルログへの移行
                
					//はい
					if(_yesno)
					{
						//通信処理
						string title_1 = string.Empty;
                        string desc_1 = string.Empty;
                        // The request below sends the hall number and the day count currently in
                        // m_day, the same value whose cost the panel showed.
                        CommonUtilBase.CreateConnectDialog();
                        // Because the result defaults to FAIL, a request whose callback never runs
                        // is treated as an error.
                        ServerApiResult result = ServerApiResult.GAMEAPIRESULT_FAIL;
                        // Only an OK result shows the success message; any other shows the error
                        // text.
                        yield return CommonApi.GuildStyleUseStart((GuildStyleUseResponse _obj)=> { result = _obj.result; }, m_selectBar.StyleElement.style_no, m_day);
                        // The connect dialog is closed right after the request returns, before any
                        // result dialog appears.
                        CommonUtilBase.DeleteConnectDialog();

                        if(ServerApiResult.GAMEAPIRESULT_OK != result)
                        {
                            title_1 = StringTable.GetStringTable(StringTable.TableData.GuildStyle_UseErrorTitle);
                            desc_1 = StringTable.GetStringTable(StringTable.TableData.GuildStyle_UseErrorDescription);
                        }
                        else
                        {
                            title_1 = StringTable.GetStringTable(StringTable.TableData.GuildStyle_UseOkButtonTitle);
                            desc_1 = string.Format(StringTable.GetStringTable(StringTable.TableData.GuildStyle_UseOkButtonDescription), m_selectBar.StyleElement.style_name);
                        }
                        
						yield return GuildManager.CreateOkWindowTask(title_1, desc_1 );
					}

					// This runs whether or not a request was sent: it passes true when the user
					// declined and false after a confirmed request.
					yield return GuildStyleMenuExec.instance.InitInfo(!_yesno);
				}
			}
			else if(name == "CancelUseButton")
			{
                //確認ダイアログを出す処理
				var title = StringTable.GetStringTable(StringTable.TableData.GuildStyle_UseStopButtonYesNoTitle);
				// The stop path has no slot check and reads the element's name and number
				// directly.
				var desc= string.Format(StringTable.GetStringTable(StringTable.TableData.GuildStyle_UseStopButtonYesNoDescription), m_selectBar.StyleElement.style_name);

				CommonUtilBase.SetChildActiveRecursively(gameObject, false);
				GuildStyleMenuExec.instance.WindowOFF();
				yield return GuildManager.CreateYesNoWindowTask((_flag) => { _yesno = _flag; }, title, desc);	//選択ダイアルログへの移行

                //使用停止処理
				if(_yesno)
				{
                    //通信処理

                    string title_1 = string.Empty;
                    string desc_1 = string.Empty;
                    CommonUtilBase.CreateConnectDialog();
                    ServerApiResult result = ServerApiResult.GAMEAPIRESULT_FAIL;
                    // Here the callback returns a raw int code that is cast to ServerApiResult;
                    // only the FAIL value gets the error text, and any other code, OK or not, gets
                    // the stop message.
                    yield return CommonApi.GuildStyleCancelStart((int _code) => { result = (ServerApiResult)_code; }, m_selectBar.StyleElement.style_no);
                    CommonUtilBase.DeleteConnectDialog();

                    if(result == ServerApiResult.GAMEAPIRESULT_FAIL)
                    {
                        title_1 = StringTable.GetStringTable(StringTable.TableData.GuildStyle_UseStopButtonYesNoTitle);
                        desc_1 = StringTable.SystemUI1;
                    }
                    else
                    {
                        title_1 = StringTable.GetStringTable(StringTable.TableData.GuildStyle_UseStopButtonTitle);
                        desc_1 = string.Format(StringTable.GetStringTable(StringTable.TableData.GuildStyle_UseStopButton), m_selectBar.StyleElement.style_name);
                    }
                    
					yield return GuildManager.CreateOkWindowTask(title_1, desc_1 );
				}

				// As in the use path, InitInfo is called in every case once the dialog closes.
				yield return GuildStyleMenuExec.instance.InitInfo(!_yesno);
			}

			yield return null;
		}        

        /// <summary>
        /// ボタンが押された、または離されたときの処理
        /// </summary>
        /// <param name="component"></param>
        /// <param name="isPressed">押されているかどうか</param>
        public override void OnChildPress(GameObject component, bool isPressed)
        {
            // Both presses and releases come through here; a release is what stops the
            // hold-to-repeat in Update.
            StartCoroutine(OnPressTask(component, isPressed));
        }

		///<summary>
		/// ボタンが押された、または離されたときの処理 実体
		/// </summary>
		private IEnumerator OnPressTask(GameObject component, bool isPressed)
		{
			string name = component.name;

			// The down button steps by -1 and the up button by +1; releasing either clears the
			// same press flag, since only one direction is tracked at a time.
			if(name == "DayDownButton")
			{
				SetPressStatus(isPressed, -1);
			}
			else if(name == "DayUpButton")
			{
				SetPressStatus(isPressed, 1);
			}

			yield return null;
		}

        /// <summary>
        /// 時間経過があるボタンの処理が始まった時にフラグを変える処理
        /// </summary>
        /// <param name="_isPressed">押されているかどうか</param>
        /// <param name="_countDelta">日付の増減値</param>
        void SetPressStatus(bool _isPressed, int _countDelta)
        {
            // Zeroing the timer makes Update step on the very next frame instead of waiting a full
            // interval.
            if(_isPressed)
            {
                m_isPress = true;
                m_PressTime = 0.0f;

                m_dayCount = _countDelta;
            }
            else
            {
                // A release keeps m_dayCount; it is only read while m_isPress is true, and the
                // next press overwrites it.
                m_isPress = false;
            }
        }

        /// <summary>
        /// 通信中に操作させないオブジェクトのリストを返す処理
        /// </summary>
        /// <returns>操作させないオブジェクト</returns>
        public List<GameObject> GetFocusObjList()
        {
            // transform.Find returns null when a path is missing, and reading .gameObject then
            // throws, so these child paths must exist under the panel; the two button objects come
            // from serialized fields instead.
            List<GameObject> resobj = new List<GameObject>();
            resobj.Add(transform.Find("UseObject/HelpButton").gameObject);
            resobj.Add(transform.Find("UseObject/CloseButton").gameObject);
            resobj.Add(transform.Find("CancelUseButton/background").gameObject);
            resobj.Add(m_cancelBtnObj);
            resobj.Add(m_useBtnObj);

            return resobj;
        }

        /// <summary>
        /// 日付加算ボタンをクリックしたときの処理
        /// </summary>
        public void ClickUp()
        {
            // Steps the day once, outside the hold-to-repeat path. It only acts in use mode with
            // an element, clamps to the element's day range and refreshes cost and labels as
            // Update does. Setting m_PressTime to the interval delays the next repeat step of an
            // active hold by a full 0.25 s.
            if(m_useDisp)
            {
                if (m_selectBar != null && m_selectBar.StyleElement != null)
                {
                    //プッシュのリセット
                    m_PressTime = PRESS_INTERVAL_TIME;
                
                    //日付の変更
                    m_day = Mathf.Clamp(m_day + 1, m_selectBar.StyleElement.min_day, m_selectBar.StyleElement.max_day);

                    m_useCost = CalcCost(m_day);

                    m_useTimeLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.GuildStyle_DetailDayFormat), m_day);
                    m_useCostLabel.text = m_useCost.ToString();
                }
            }
        }

        /// <summary>
        /// 日付減算ボタンをクリックしたときの処理
        /// </summary>
        public void ClickDown()
        {
            // Does the same as ClickUp with a step of -1; at min_day the clamp leaves the day and
            // cost unchanged.
            if(m_useDisp)
            {
                if (m_selectBar != null && m_selectBar.StyleElement != null)
                {
                    //プッシュのリセット
                    m_PressTime = PRESS_INTERVAL_TIME;
                
                    //日付の変更
                    m_day = Mathf.Clamp(m_day - 1, m_selectBar.StyleElement.min_day, m_selectBar.StyleElement.max_day);

                    m_useCost = CalcCost(m_day);

                    m_useTimeLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.GuildStyle_DetailDayFormat), m_day);
                    m_useCostLabel.text = m_useCost.ToString();
                }
            }
        }

}
