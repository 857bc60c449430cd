/*
 * Splits items of type T between a candidate list and a selected list, moving an item from one to
 * the other on each successful add or remove. Selection can be capped by max_select_amount, and
 * the callback overloads report the outcome together with snapshots of both lists.
 */
using System.Collections.Generic;
using System;

/// <summary>
/// リスト選択メソッド(String型選別の内部ロジック。リストとセレクトリストの管理など)
/// </summary>
public class ListSelecter<T>
{
    private List<T> m_list_datas = new List<T>();
    private List<T> m_select_datas = new List<T>();
    /// <summary>
    /// Any negative value means unlimited, because AddSelect only enforces the cap when it is 0 or
    /// more; a cap of 0 blocks every add.
    /// </summary>
    private int m_max_select_amount = -1;

    /// <summary>
    /// リスト表示用のデータ
    /// </summary>
    public T[] list_datas
    {
        // Both getters build a new array on each call, so changing the result does not alter the
        // stored lists.
        get { return m_list_datas.ToArray(); }
        set
        {
            m_list_datas.Clear();
            m_list_datas.AddRange(value);
        }
    }

    /// <summary>
    /// 選択済みデータ
    /// </summary>
    public T[] select_datas
    {
        get { return m_select_datas.ToArray(); }
    }

    /// <summary>
    /// 最大選択数(-1で無限)
    /// </summary>
    public int max_select_amount
    {
        get { return m_max_select_amount; }
        set { m_max_select_amount = value; }
    }

    /// <summary>
    /// リスト設定
    /// </summary>
    /// <param name="list_datas">候補リスト</param>
    /// <param name="select_datas">選択済みデータ</param>
    public void SetListSelect(T[] list_datas, T[] select_datas)
    {
        m_list_datas.Clear();
        m_list_datas.AddRange(list_datas);
        m_select_datas.Clear();
        m_select_datas.AddRange(select_datas);
    }

    /// <summary>
    /// 選択リストへ追加(最大数を超えていたら追加しないでfalseを返す)
    /// </summary>
    /// <param name="Data">明示する要素</param>
    public bool AddSelect(T data)
    {
        /// 最大数を超えていたらfalse
        if (0 <= m_max_select_amount && m_max_select_amount <= m_select_datas.Count)
        {
            // With a cap of 3 and 3 items already selected, the check 3 <= 3 is true and nothing
            // changes.
            return false;
        }

        // The item is added even if it was not a candidate; Remove then drops only its first match
        // in the candidate list, if any.
        m_select_datas.Add(data);
        m_list_datas.Remove(data);

        return true;
    }

    /// <summary>
    /// 選択リストへ追加(dstは選択表示に成功した後実行)
    /// </summary>
    /// <param name="Data">明示する要素</param>
    /// <param name="action">成功したら実行</param>
    public void AddSelect(T data, Action<bool, T[], T[]> dst)
    {
        bool isSucceeded = AddSelect(data);

        if (dst != null)
        {
            // The callback also runs on failure, receiving false and the unchanged lists.
            dst(isSucceeded, list_datas, select_datas);
        }
    }

    /// <summary>
    /// 選択リストから取り除く(検索して発見できなかったらfalse)
    /// </summary>
    /// <param name="Data">消したい要素</param>
    public bool RemoveSelect(T data)
    {
        /// m_select_datasに無かったら何もしない
        if (m_select_datas.Contains(data) == false) {
            return false;
        }

        /// m_select_datasから消してm_list_datasに追加
        m_select_datas.Remove(data);
        // The item is appended to the end of the candidate list, so its earlier position is not
        // restored.
        m_list_datas.Add(data);
        return true;
    }

    /// <summary>
    /// 選択リストから取り除く(dstは選択表示に成功した後実行)
    /// </summary>
    /// <param name="Data">消したい要素</param>
    /// <param name="action">成功したら実行</param>
    public void RemoveSelect(T data, Action<bool, T[], T[]> dst)
    {
        bool isSucceeded = RemoveSelect(data);

        if (dst != null) {
            dst(isSucceeded, list_datas, select_datas);
        }
    }

    /// <summary>
    /// リストを全て捨てて空の状態に
    /// </summary>
    public void ClearAll()
    {
        m_list_datas.Clear();
        m_select_datas.Clear();
    }
}
