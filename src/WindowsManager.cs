/*
 * Opens windows from the prefabs Windows/NAME under one holder kept across scenes, and keeps
 * track of them until they are destroyed. The list of opened windows follows their sibling order.
 */
using System.Collections.Generic;
using UnityEngine;

public class WindowsManager
{
	static Transform holder;
	static List<Window> windows = new List<Window>();

	public static int openedWindowsCount
	{
		get { return windows.Count; }
	}

	public static bool isAllWindowsClosed
	{
		get { return windows.Count == 0; }
	}

	public static Window ShowWindow(string name, bool immediate = false)
	{
		if (holder == null)
		{
			windows.Clear();
			holder = new GameObject("Windows").transform;
			Object.DontDestroyOnLoad(holder.gameObject);
		}
		GameObject obj = Object.Instantiate(Resources.Load<GameObject>("Windows/" + name));
		obj.name = name;
		obj.transform.SetParent(holder, false);
		Window window = obj.GetComponent<Window>();
		windows.Add(window);
		window.Show(immediate);
		return window;
	}

	public static List<Window> GetOpenedWindows()
	{
		List<Window> result = new List<Window>(windows);
		result.Sort((a, b) => a.transform.GetSiblingIndex().CompareTo(b.transform.GetSiblingIndex()));
		return result;
	}

	public static void HideAllWindows(bool immediate)
	{
		foreach (Window window in windows.ToArray())
		{
			window.Hide(immediate);
		}
	}

	public static void DestroyWindow(Window window)
	{
		if (windows.Remove(window))
		{
			Object.Destroy(window.gameObject);
		}
	}
}
