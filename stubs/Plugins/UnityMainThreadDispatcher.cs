// Stand-in for the UnityMainThreadDispatcher plugin: actions queued from any thread run in its
// Update on the main thread. The scene must hold one, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UnityMainThreadDispatcher : MonoBehaviour
{
	static readonly Queue<Action> queue = new Queue<Action>();
	static UnityMainThreadDispatcher instance;

	public static UnityMainThreadDispatcher Instance()
	{
		if (instance == null)
			throw new Exception("UnityMainThreadDispatcher could not find the UnityMainThreadDispatcher object. Please ensure you have added it to your scene.");
		return instance;
	}

	public void Enqueue(Action action)
	{
		lock (queue) queue.Enqueue(action);
	}
	public void Enqueue(IEnumerator action) { Enqueue(() => StartCoroutine(action)); }

	void Awake()
	{
		if (instance == null)
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
		}
	}

	void Update()
	{
		while (true)
		{
			Action next;
			lock (queue)
			{
				if (queue.Count == 0) return;
				next = queue.Dequeue();
			}
			try { next(); } catch (Exception e) { Debug.LogException(e); }
		}
	}

	void OnDestroy()
	{
		if (instance == this) instance = null;
		lock (queue) queue.Clear();
	}
}
