/*
 * Keeps at most one action per id in a CompactDictionary. Every public method first runs
 * CheckAction, which drops an entry whose component is destroyed or no longer playing. Adding over
 * a live id clears the old action first. ClearAction stops an action and forgets it, while
 * RemoveAction only forgets it.
 */
using System.Collections.Generic;
using UnityEngine;

public class SwitchActionManager
{
	// ID,に設定されたアクションを保管しておく場所
	CompactDictionary<int, ISwitchAction> m_actions = new CompactDictionary<int, ISwitchAction>();

	// 終了済みのアクションを手動で確認して削除する
	public void CheckAction(int id)
	{
		if (!m_actions.ContainsKey(id))
		{
			return;
		}
		// 破棄済みなら削除する
		if (m_actions[id] == null)
			m_actions.Remove(id);
		// 稼働していなければ削除する
		else if (!m_actions[id].IsPlaying())
			m_actions.Remove(id);
	}
	// 新しい条件を追加する
	public void AddAction(int id,ISwitchAction action)
	{
		// 新しい条件を入れる前に古い奴を検閲する
		CheckAction(id);
		if(m_actions.ContainsKey(id))
		{
			// 重複してたら前のやつを解除してから新しいの登録する
			ClearAction(id);
		}
		// Add cannot hit an existing key here, because CheckAction or ClearAction above has
		// already removed any entry for this id.
		m_actions.Add(id, action);
	}
	// 稼働状況チェック用
	public bool IsPlayingAction(int id)
	{
		// 古い奴を検閲する
		CheckAction(id);
		if(m_actions.ContainsKey(id))
		{
			return m_actions[id].IsPlaying();
		}
		return false;
	}
	// 条件を解除する
	public void ClearAction(int id)
	{
		// 古い奴を検閲する
		CheckAction(id);
		// 常駐アクションが設定されてたら
		if (m_actions.ContainsKey(id))
		{
			m_actions[id].ClearAction();
			m_actions.Remove(id);
		}
	}
	// 指定した条件の削除を命令する
	public void RemoveAction(int id)
	{
		// 古い奴を検閲する
		CheckAction(id);
		// 常駐アクションが設定されてたら
		if (m_actions.ContainsKey(id))
		{
			// 解除せずに削除する
			m_actions.Remove(id);
		}
	}
}
