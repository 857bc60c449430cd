/*
 * Shows the most recent chat messages as a scrolling list of pooled cells. OnAddLog and
 * OnRemoveLog only queue data, and OnLogChanged replaces the whole queue. Every second frame,
 * Update applies the queued removals and then the queued additions, capping the list at
 * LogCountMax cells. Cells are never destroyed: they are deactivated into poolList and reused by
 * CreateCell. A click on any cell is re-raised through onClickLog with that cell's data.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;

namespace UGUI
{
    public class ChatLog : MonoBehaviour
    {
        #region inner class
        public class LogSelectEvent : UnityEvent<ChatElement> { };
        #endregion
        #region serialize fileld
        [SerializeField]
        private ChatLogDrawerControl _logDrawerControl = null;
        [SerializeField]
        private ChatLogCell _cellPrefab = null;
        [SerializeField]
        private ScrollRect _scrollView = null;
        [SerializeField]
        private Image _backgroundImage = null;

        #endregion
        #region private fileld
        /// <summary>
        /// cellList holds the active cells, oldest first. poolList holds inactive cells that are
        /// ready for reuse.
        /// </summary>
        List<ChatLogCell> _cellList = new List<ChatLogCell>();
        List<ChatLogCell> _poolList = new List<ChatLogCell>();

        List<ChatElement> _tempAddDatas = new List<ChatElement>();
        List<ChatElement> _tempRemoveDatas = new List<ChatElement>();

        private LogSelectEvent _onClickLog = new LogSelectEvent();

        /// <summary>
        /// Flips every frame, so UpdateLog runs on alternate frames.
        /// </summary>
        bool halfUpdateFlg;
        private const int LogCountMax = 30;
        #endregion
        #region property
        private ChatLogDrawerControl logDrawerControl { get { return this._logDrawerControl; } }
        private ChatLogCell cellPrefab { get { return this._cellPrefab; } }
        private ScrollRect scrollView { get { return this._scrollView; } }
        private Image backgroundImage { get { return this._backgroundImage; } }
        private List<ChatLogCell> cellList { get { return this._cellList; } }
        private List<ChatLogCell> poolList { get { return this._poolList; } }

        private List<ChatElement> tempAddDatas { get { return this._tempAddDatas; } }
        private List<ChatElement> tempRemoveDatas { get { return this._tempRemoveDatas; } }

        public LogSelectEvent onClickLog { get { return this._onClickLog; } }
        #endregion
        #region unity event methods
        //処理が重い可能性があるのでフレームをまたいで処理
        private void Update()
        {
            halfUpdateFlg = !halfUpdateFlg;

            if (halfUpdateFlg)
                this.UpdateLog();
        }
        #endregion
        #region public methods
        //ログ追加
        public void OnAddLog(ChatElement data)
        {
            // Data whose isDisp is false is never queued, so it never gets a cell.
            if (data.isDisp)
                tempAddDatas.Add(data);
        }

        //ログ削除
        public void OnRemoveLog(ChatElement data)
        {
            if (data.isDisp)
                tempRemoveDatas.Add(data);
        }

        //全ログ差し替え
        public void OnLogChanged(ChatElement[] data)
        {
            //ログの取得
            this.tempAddDatas.Clear();
            // Any additions still queued from before are dropped. Only the new array is shown.
            this.tempAddDatas.AddRange(data);

            //全て破棄のためのリスト生成
            this.tempRemoveDatas.Clear();
            // Pools every shown cell at once. Queued removals are cleared first because none of
            // their cells remain.
            for (int i = 0; i < this.cellList.Count; i++)
                this.DestroyCell(this.cellList[i]);

            //表示中リストのクリア
            this.cellList.Clear();
        }

        //ログ欄のサイズ変更
        public void SetSize(MainUISetting.ChatLogSizeType size)
        {
        }
        #endregion
        #region static methods

        #endregion
        #region private methods
        private void OnLogClick(ChatLogCell cell)
        {
            //ログClick用イベントの実行
            this.onClickLog.Invoke(cell.data);
        }

        //ログ欄の表示更新
        private void UpdateLog()
        {
            //削除処理
            if (this.tempRemoveDatas.Count > 0)
            {
                // Matching is by reference to the ChatElement, and each cell is removed for at
                // most one entry.
                for (int i = 0; i < this.cellList.Count; i++)
                {
                    //削除リストに掛かっていたら、そこのセルを破棄
                    for (int j = 0; j < this.tempRemoveDatas.Count; j++)
                        if (this.cellList[i].data == this.tempRemoveDatas[j])
                        {
                            this.DestroyCell(this.cellList[i]);
                            this.cellList.RemoveAt(i);
                            // Steps back so the element that slid into index i after RemoveAt is
                            // checked too.
                            i--;
                            break;
                        }
                }
                this.tempRemoveDatas.Clear();
            }

            //追加処理
            if (this.tempAddDatas.Count > 0)
            {
                //表示最大数に収まる分だけ追加
                if(this.tempAddDatas.Count>LogCountMax)
                    this.tempAddDatas.RemoveRange(0,this.tempAddDatas.Count-LogCountMax);

                //表示最大数を超えていたら古いログを削除
                int max = this.cellList.Count + this.tempAddDatas.Count;
                int remove = max - LogCountMax;
                if (remove > 0)
                {
                    for (int i = 0; i < remove; i++)
                        this.DestroyCell(this.cellList[i]);
                    // For example, 25 shown cells plus 10 new ones give 35. The 5 oldest cells are
                    // pooled and dropped from the front of cellList.
                    this.cellList.RemoveRange(0, remove);
                }

                //ログの生成
                int count = LogCountMax;
                for (int i = 0; i < this.tempAddDatas.Count; i++)
                {
                    //セルの作成して追加
                    ChatLogCell cell = this.CreateCell();
                    cell.SetData(this.tempAddDatas[i]);
                    cell.gameObject.SetActive(true);
                    // Sibling indices start at LogCountMax and increase, so each new cell is asked
                    // to sit after the one added before it.
                    cell.transform.SetSiblingIndex(count);

                    this.cellList.Add(cell);

                    count++;
                }

                this.tempAddDatas.Clear();
            }
        }

        //ログセルの生成，取得
        private ChatLogCell CreateCell()
        {
            ChatLogCell cell = null;

            int count=this.poolList.Count;
            if (count > 0)
            {
                // Takes the last pooled cell. A reused cell already has its click listener, so no
                // listener is added again.
                cell = this.poolList[count - 1];
                this.poolList.RemoveAt(count - 1);
            }
            else
            {
                // A new cell is cloned under the same parent as the prefab. Its click listener is
                // registered only here, once per instance.
                cell= GameObject.Instantiate(this.cellPrefab, this.cellPrefab.transform.parent);
                cell.onClick.AddListener(this.OnLogClick);
            }

            return cell;
        }
        //ログセルの破棄，保存
        private void DestroyCell(ChatLogCell cell)
        {
            // Deactivating rather than destroying keeps the object for CreateCell to hand out
            // again.
            cell.gameObject.SetActive(false);
            this.poolList.Add(cell);
        }
        #endregion




    }
}
