/*
 * Opens windows from the prefabs Windows/NAME under one holder in the current scene, and keeps
 * track of them until they are destroyed. The list of opened windows follows their sibling order.
 */
using System.Collections.Generic;
using UnityEngine;

public class WindowsManager
{
	static Transform holder;
	static List<Window> windows = new List<Window>();

	// A scene load destroys the holder and the windows in it.
	static List<Window> opened
	{
		get
		{
			if (holder == null)
			{
				windows.Clear();
			}
			return windows;
		}
	}

	public static int openedWindowsCount
	{
		get { return opened.Count; }
	}

	public static bool isAllWindowsClosed
	{
		get { return opened.Count == 0; }
	}

	public static Window ShowWindow(string name, bool immediate = false)
	{
		if (holder == null)
		{
			holder = new GameObject("Windows").transform;
		}
		GameObject obj = Object.Instantiate(Resources.Load<GameObject>("Windows/" + name));
		obj.name = name;
		obj.transform.SetParent(holder, false);
		Window window = obj.GetComponent<Window>();
		opened.Add(window);
		window.Show(immediate);
		return window;
	}

	public static List<Window> GetOpenedWindows()
	{
		List<Window> result = new List<Window>(opened);
		result.Sort((a, b) => a.transform.GetSiblingIndex().CompareTo(b.transform.GetSiblingIndex()));
		return result;
	}

	public static void HideAllWindows(bool immediate)
	{
		foreach (Window window in opened.ToArray())
		{
			window.Hide(immediate);
		}
	}

	public static void DestroyWindow(Window window)
	{
		if (opened.Remove(window))
		{
			Object.Destroy(window.gameObject);
		}
	}
}
