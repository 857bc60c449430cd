/*
 * Keeps in-memory caches of cleared quests, accepted-quest progress and cleared achievements, and
 * refreshes them from the server one request at a time. Callers push live changes through the On*
 * methods, which update the caches and raise the matching events, while BeginFullUpdate,
 * BeginUpdate and BeginUpdateEnumerator put refresh requests into a shared queue. A single
 * UpdateQueue coroutine, guarded by isCheckNow, works through that queue from the front. Each
 * refresh coroutine calls a CommonApi request, rewrites its cache in the response callback, then
 * invokes and removes every queued entry it satisfies. Reset, also run from Awake, stops the
 * coroutines and empties the queue, caches and load flags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// クエスト管理クラス
/// </summary>
public class QuestManager : MonoBehaviour
{
    /// <summary>
    /// Pending refresh requests in run order; index 0 is the one UpdateQueue is working on, and it
    /// stays in the list until its refresh coroutine removes it.
    /// </summary>
    private List<UpdateRoutineInfo> reservateUpdateQueue = new();
    private HashSet<int> clearedQuestCacheList = new();
    /// <summary>
    /// Maps an accepted quest id to its cached progress; AddClearedQuest moves a quest out of here
    /// into the cleared set.
    /// </summary>
    private Dictionary<int, int> questProgressCacheList = new();
    private HashSet<int> clearedAchievementCacheList = new();

    /// <summary>
    /// True while the UpdateQueue coroutine is alive; the Begin methods start a new one only when
    /// this is false, so at most one processes the queue.
    /// </summary>
    public bool isCheckNow { get; private set; }

    /// <summary>
    /// Becomes true only after all three full refreshes have loaded; each refresh clears its own
    /// flag again while it reloads.
    /// </summary>
    public bool isLoaded => isLoadedClearedQuest && isLoadedAcceptedQuest && isLoadedClearedAchievement;

    public bool isLoadedClearedQuest { get; private set; }

    public bool isLoadedAcceptedQuest { get; private set; }

    public bool isLoadedClearedAchievement { get; private set; }

    public bool ContainsClearedQuest(int questId) => clearedQuestCacheList.Contains(questId);

    public bool ContainsAcceptedQuest(int questId) => questProgressCacheList.ContainsKey(questId);

    public bool ContainsClearedAchievement(int achievementId) => clearedAchievementCacheList.Contains(achievementId);

    public event System.Action<int> OnAcceptQuestEvent;
    public event System.Action<int> OnStopQuestEvent;
    public event System.Action<int> OnClearQuestEvent;
    public event System.Action<int, int> OnProgressQuestEvent;
    public event System.Action<int> OnClearAchievementEvent;

    /// <summary>
    /// Returns a cached progress of the requested quest. Return value could possibly be inconsistent. Use the completion event instead.
    /// </summary>
    /// <param name="questId">Quest ID</param>
    /// <returns>Progress, in 0..100.</returns>
    public int GetQuestProgress(int questId)
    {
        // A cleared quest wins over an accepted one: a quest in the cleared set returns 100, one
        // accepted at 40 returns 40, and an unknown id returns 0.
        return clearedQuestCacheList.Contains(questId) ? 100 : (questProgressCacheList.ContainsKey(questId) ? questProgressCacheList[questId] : 0);
    }

    /// <summary>
    /// Either branch leaves the id in the cleared set and out of the progress map, so a cleared
    /// quest no longer reports as accepted.
    /// </summary>
    private void AddClearedQuest(int questId)
    {
        if (questProgressCacheList.ContainsKey(questId))
        {
            clearedQuestCacheList.Add(questId);
            questProgressCacheList.Remove(questId);
        }
        else if (!clearedQuestCacheList.Contains(questId))
        {
            clearedQuestCacheList.Add(questId);
        }
    }

    public void OnAcceptQuest(int questId)
    {
        // Re-accepting an already accepted quest resets its progress to 0.
        questProgressCacheList[questId] = 0;
        OnAcceptQuestEvent?.Invoke(questId);
    }

    public void OnStopQuest(int questId)
    {
        if (questProgressCacheList.ContainsKey(questId))
        {
            // The event fires before removal, so handlers still see the quest as accepted with its
            // last progress; a quest that is not accepted raises nothing.
            OnStopQuestEvent?.Invoke(questId);
            questProgressCacheList.Remove(questId);
        }
    }

    public void OnClearQuest(int questId)
    {
        // Unlike achievements, the event is raised even if the quest was already cleared.
        AddClearedQuest(questId);
        OnClearQuestEvent?.Invoke(questId);
    }

    public void OnProgressQuest(int questId, int progress)
    {
        // Also adds the quest to the accepted map if it was not there, with no range check on
        // progress.
        questProgressCacheList[questId] = progress;
        OnProgressQuestEvent?.Invoke(questId, progress);
    }

    public void OnClearAchievement(int achievementNo)
    {
        // A duplicate achievement number is ignored and raises no event.
        if (!clearedAchievementCacheList.Contains(achievementNo))
        {
            clearedAchievementCacheList.Add(achievementNo);
            OnClearAchievementEvent?.Invoke(achievementNo);
        }
    }

    public void Reset()
    {
        // Stopping the coroutines comes first: queued entries are then discarded without invoking
        // their callbacks, and isCheckNow false lets the next Begin call start a fresh
        // UpdateQueue.
        StopAllCoroutines();
        reservateUpdateQueue.Clear();
        clearedQuestCacheList.Clear();
        questProgressCacheList.Clear();
        clearedAchievementCacheList.Clear();
        isLoadedClearedQuest = false;
        isLoadedAcceptedQuest = false;
        isLoadedClearedAchievement = false;
        isCheckNow = false;
    }

    private void Awake()
    {
        Reset();
    }

    public void BeginFullUpdate()
    {
        // While a refresh runs, index 0 is in flight, so the three full refreshes go just behind
        // it instead of in front of it (in the frame after its last entry the queue is empty).
        var insertBase = isCheckNow && reservateUpdateQueue.Count > 0 ? 1 : 0;

        // Achievements, then accepted quests, then cleared quests: because the cleared refresh
        // runs after the accepted one, AddClearedQuest drops already cleared quests from the
        // freshly loaded progress map. Duplicates are not merged here, but each refresh removes
        // every entry of its type, so one request serves them all.
        reservateUpdateQueue.Insert(insertBase + 0, new(){ Type = UpdateType.ClearedAchievementFull});
        reservateUpdateQueue.Insert(insertBase + 1, new(){ Type = UpdateType.AcceptedQuestFull});
        reservateUpdateQueue.Insert(insertBase + 2, new(){ Type = UpdateType.ClearedQuestFull});

        if (!isCheckNow)
        {
            StartCoroutine(UpdateQueue());
        }
    }

    public void BeginUpdate(UpdateType type, System.Action callback, int targetId = 0)
    {
        // An entry with the same type and target, including the one in flight at index 0, absorbs
        // the new callback instead of queueing another request.
        for (var j = 0; j < reservateUpdateQueue.Count; j++)
        {
            var sameEntry = reservateUpdateQueue[j];

            if (sameEntry.Type == type && sameEntry.TargetId == targetId)
            {
                if (callback != null)
                {
                    sameEntry.Callback += callback;
                    // UpdateRoutineInfo is a struct, so the indexer returned a copy; writing it
                    // back is what makes the added callback reach the queued entry.
                    reservateUpdateQueue[j] = sameEntry;
                }

                return;
            }
        }

        var addEntry = new UpdateRoutineInfo
        {
            Type = type,
            TargetId = targetId,
        };

        if (callback != null)
        {
            addEntry.Callback += callback;
        }

        // A cleared-quest full refresh goes ahead of the first single ClearedQuest entry, because
        // it also resolves every ClearedQuest entry. Example: queue [AcceptedQuestFull,
        // ClearedQuest 5] becomes [AcceptedQuestFull, ClearedQuestFull, ClearedQuest 5].
        if (type == UpdateType.ClearedQuestFull)
        {
            int i;
            for (i = 0; i < reservateUpdateQueue.Count; i++)
            {
                var entry = reservateUpdateQueue[i];

                if (entry.Type == UpdateType.ClearedQuest)
                {
                    break;
                }
            }

            // If no ClearedQuest entry exists, i equals Count and this appends.
            reservateUpdateQueue.Insert(i, addEntry);
        }
        else
        {
            reservateUpdateQueue.Add(addEntry);
        }

        if (!isCheckNow)
        {
            StartCoroutine(UpdateQueue());
        }
    }

    /// <summary>
    /// Returns a yield instruction for coroutines that completes once the queued entry's callback
    /// runs; since the wrapper callback is never null, a matching queued entry always gets it
    /// merged in.
    /// </summary>
    public WaitUntil BeginUpdateEnumerator(UpdateType type, System.Action callback = null, int targetId = 0)
    {
        var isReceived = false;
        System.Action receiveCallback = () =>
        {
            callback?.Invoke();
            isReceived = true;
        };
        BeginUpdate(type, receiveCallback, targetId);

        return new WaitUntil(() => isReceived);
    }
    
    /// <summary>
    /// Each branch waits for a refresh coroutine that removes the head entry itself; the loop
    /// re-reads Count, so entries queued while it runs are picked up by the same coroutine.
    /// </summary>
    private IEnumerator UpdateQueue()
    {
        isCheckNow = true;

        while (reservateUpdateQueue.Count > 0)
        {
            var entry = reservateUpdateQueue[0];

            if (entry.Type == UpdateType.ClearedQuestFull)
            {
                yield return StartCoroutine(UpdateClearedQuestFull());
            }
            else if (entry.Type == UpdateType.AcceptedQuestFull)
            {
                yield return StartCoroutine(UpdateAcceptedQuestFull());
            }
            else if (entry.Type == UpdateType.ClearedAchievementFull)
            {
                yield return StartCoroutine(UpdateClearedAchievementFull());
            }
            else if (entry.Type == UpdateType.ClearedQuest)
            {
                yield return StartCoroutine(UpdateClearedQuest(entry.TargetId));
            }
            else
            {
                // Only a value outside the four named UpdateType members reaches here; it is
                // dropped without invoking its callback.
                reservateUpdateQueue.RemoveAt(0);
            }

            // Waits one frame between requests.
            yield return null;
        }

        isCheckNow = false;
    }

    private IEnumerator UpdateAcceptedQuestFull()
    {
        isLoadedAcceptedQuest = false;
        // Clearing before the request means ContainsAcceptedQuest and GetQuestProgress report
        // nothing accepted until the response arrives.
        questProgressCacheList.Clear();
        yield return CommonApi.QuestAcceptListStart(_obj =>
        {
            foreach (var info in _obj.infoS)
            {
                // A quest reserved for clearing is cached at 100, otherwise at the server's
                // progress value.
                questProgressCacheList[info.quest_id] = info.clear_reserve ? 100 : info.graid_quest_progress;
            }

            isLoadedAcceptedQuest = true;
        });

        // Invokes and removes every AcceptedQuestFull entry, including ones queued during the
        // request; i-- after RemoveAt keeps the next element from being skipped.
        for (var i = 0; i < reservateUpdateQueue.Count; i++)
        {
            var entry = reservateUpdateQueue[i];

            if (entry.Type == UpdateType.AcceptedQuestFull)
            {
                entry.Invoke();
                reservateUpdateQueue.RemoveAt(i);
                i--;
            }
        }
    }

    private IEnumerator UpdateClearedAchievementFull()
    {
        isLoadedClearedAchievement = false;
        // Same pattern as the accepted refresh: cache and flag are reset, refilled in the response
        // callback, then every ClearedAchievementFull entry is invoked and removed.
        clearedAchievementCacheList.Clear();
        yield return CommonApi.AchieveGetClearListStart(_obj =>
        {
            foreach (var achievementNo in _obj)
            {
                if (!clearedAchievementCacheList.Contains(achievementNo))
                {
                    clearedAchievementCacheList.Add(achievementNo);
                }
            }

            isLoadedClearedAchievement = true;
        });

        for (var i = 0; i < reservateUpdateQueue.Count; i++)
        {
            var entry = reservateUpdateQueue[i];

            if (entry.Type == UpdateType.ClearedAchievementFull)
            {
                entry.Invoke();
                reservateUpdateQueue.RemoveAt(i);
                i--;
            }
        }
    }

    private IEnumerator UpdateClearedQuestFull()
    {
        isLoadedClearedQuest = false;
        clearedQuestCacheList.Clear();
        yield return CommonApi.QuestClearListStart(_obj =>
        {
            foreach (var info in _obj.infoS)
            {
                if (!clearedQuestCacheList.Contains(info.quest_id))
                {
                    // AddClearedQuest also removes the quest from the progress map.
                    AddClearedQuest(info.quest_id);
                }
            }

            isLoadedClearedQuest = true;
        });

        for (var i = 0; i < reservateUpdateQueue.Count; i++)
        {
            var entry = reservateUpdateQueue[i];

            // A full refresh also answers every pending single ClearedQuest check, whatever its
            // target, without a separate request.
            if (entry.Type == UpdateType.ClearedQuestFull || entry.Type == UpdateType.ClearedQuest)
            {
                entry.Invoke();
                reservateUpdateQueue.RemoveAt(i);
                i--;
            }
        }
    }
    
    private IEnumerator UpdateClearedQuest(int questId)
    {
        yield return CommonApi.QuestClearCheckStart(_result =>
        {
            // Only an OK result counts as cleared; any other value removes the quest from the
            // cleared cache.
            var isCleared = _result == (int)ServerApiResult.GAMEAPIRESULT_OK;
            if (isCleared && !clearedQuestCacheList.Contains(questId))
            {
                AddClearedQuest(questId);
            }
            else if (!isCleared && clearedQuestCacheList.Contains(questId))
            {
                clearedQuestCacheList.Remove(questId);
            }
        }, questId);

        // Only entries for this quest are resolved; checks queued for other quest ids stay in the
        // queue.
        for (var i = 0; i < reservateUpdateQueue.Count; i++)
        {
            var entry = reservateUpdateQueue[i];

            if (entry.Type == UpdateType.ClearedQuest && entry.TargetId == questId)
            {
                entry.Invoke();
                reservateUpdateQueue.RemoveAt(i);
                i--;
            }
        }
    }

    /// <summary>
    /// One queued request: Type and TargetId identify it for merging, with TargetId 0 unless a
    /// caller passes one, and Callback collects every caller waiting on it.
    /// </summary>
    public struct UpdateRoutineInfo
    {
        public UpdateType Type;
        public int TargetId;

        /// <summary>
        /// A field-like event in a struct: += on a copy changes only that copy, which is why
        /// BeginUpdate writes the entry back into the list.
        /// </summary>
        public event System.Action Callback;

        public void Invoke()
        {
            Callback?.Invoke();
        }
    }

    /// <summary>
    /// Run order comes from queue position, not from the order of these members.
    /// </summary>
    public enum UpdateType
    {
        AcceptedQuestFull,
        ClearedQuest,
        ClearedQuestFull,
        ClearedAchievementFull,
    }
}
