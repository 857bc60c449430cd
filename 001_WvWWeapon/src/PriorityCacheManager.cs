/*
 * Interface for a cache with a settable max whose lowest-priority entry can be removed.
 */
using UnityEngine;
public interface PriorityCacheManager<T>
{
	bool empty { get; }
	int count { get; }
	int max { get; set; }
	bool Add(T t);
	T RemoveLowestPriority();
	void Clear();
}
