// Stands in for Photon PUN classic: PhotonHandler, the hidden object whose Update runs PUN's
// service loop; here it delivers the queued callbacks to every live Photon.MonoBehaviour by name,
// the way PUN sends its messages.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

internal class PhotonHandler : UnityEngine.MonoBehaviour
{
	static PhotonHandler s_Instance;
	static readonly Queue<Action> s_Queue = new Queue<Action>();

	internal static void Post(Action action)
	{
		s_Queue.Enqueue(action);
		if (s_Instance == null)
		{
			var go = new GameObject("PhotonMono");
			DontDestroyOnLoad(go);
			s_Instance = go.AddComponent<PhotonHandler>();
		}
	}

	/// <summary>Calls the named callback, with its arguments, on every live Photon.MonoBehaviour that has it.</summary>
	internal static void Send(string method, params object[] args)
	{
		foreach (var target in Photon.MonoBehaviour.Live())
		{
			for (var t = target.GetType(); t != null && t != typeof(object); t = t.BaseType)
			{
				var m = Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
					x => x.Name == method && x.GetParameters().Length == args.Length);
				if (m == null) continue;
				m.Invoke(target, args);
				break;
			}
		}
	}

	void Update()
	{
		int count = s_Queue.Count;
		for (int i = 0; i < count && s_Queue.Count > 0; i++) s_Queue.Dequeue()();
	}
}
