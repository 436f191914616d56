/*
 * A fixed-size stack of prefab copies created up front with hidden renderers, parked at (50, 50,
 * −50). Pop hands out a copy with its renderer enabled, and Push disables the renderer and returns
 * the copy. The pool never grows.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpritePool
{
    public GameObject prefab;
    private Stack<GameObject> stack;
    public int maxCapacity;
    private Color activeColor;
    private Color inactiveColor = Color.clear;

    public SpritePool(GameObject _prefab, int capacity, Color _activeColor)
    {
        maxCapacity = capacity;
        prefab = _prefab;
        activeColor = _activeColor;

        stack = new Stack<GameObject>(maxCapacity);

        for (int i = 0; i < maxCapacity; ++i)
        {
            GameObject obj = GameObject.Instantiate(prefab) as GameObject;
            obj.GetComponent<SpriteRenderer>().enabled = false;
            obj.transform.position = new Vector3(50f, 50f, -50f);
            stack.Push(obj);
        }
    }

    public GameObject Pop()
    {
        // When every copy is out, Pop returns null instead of instantiating a new one.
        if (stack.Count == 0)
            return null;

        GameObject top = stack.Pop();
        top.GetComponent<SpriteRenderer>().enabled = true;
        return top;
    }

    public void Push(GameObject obj)
    {
        obj.GetComponent<SpriteRenderer>().enabled = false;
        stack.Push(obj);
    }
}
