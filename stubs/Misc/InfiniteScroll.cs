// Stand-in for the InfiniteScroll list view: a small working replacement. InitData(count) makes count copies of
// the item template Prefab under Content (or under this object) and asks for each one's contents with FillItem.
using System;
using System.Collections.Generic;
using UnityEngine;

public class InfiniteScroll : MonoBehaviour
{
    public enum Direction
    {
        Top,
        Bottom
    }

    public GameObject Prefab;
    public Transform Content;

    public event Action<int, GameObject> FillItem;
    public event Action<Direction> PullLoad;

    private readonly List<GameObject> items = new List<GameObject>();

    public void InitData(int count)
    {
        foreach (GameObject item in items)
        {
            Destroy(item);
        }
        items.Clear();
        Transform parent = Content != null ? Content : transform;
        for (int i = 0; i < count; i++)
        {
            GameObject item = Instantiate(Prefab, parent);
            item.SetActive(true);
            items.Add(item);
            if (FillItem != null)
            {
                FillItem(i, item);
            }
        }
    }
}
