// Stand-in for the UnityMainThreadDispatcher script: Instance() makes it on first use, on a DontDestroyOnLoad
// GameObject; Enqueue(Action) queues an action that its Update runs on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UnityMainThreadDispatcher : MonoBehaviour
{
    private static UnityMainThreadDispatcher instance;

    private readonly Queue<Action> queue = new Queue<Action>();

    public static UnityMainThreadDispatcher Instance()
    {
        // Made on first use; the public script throws when the scene has none.
        if (instance == null)
        {
            GameObject host = new GameObject("UnityMainThreadDispatcher");
            UnityEngine.Object.DontDestroyOnLoad(host);
            instance = host.AddComponent<UnityMainThreadDispatcher>();
        }
        return instance;
    }

    public void Enqueue(Action action)
    {
        lock (queue)
        {
            queue.Enqueue(action);
        }
    }

    private void Update()
    {
        Action[] actions;
        lock (queue)
        {
            actions = queue.ToArray();
            queue.Clear();
        }
        foreach (Action action in actions)
        {
            action();
        }
    }
}
