// Stand-in for NGUI (Tasharen UI library): NGUITools, NGUIMath and EventDelegate helpers.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
	/// <summary>Instantiates the prefab under the parent, keeping its local transform and taking the parent's layer.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab);
		go.name = prefab.name;
		if (parent != null)
		{
			go.transform.SetParent(parent.transform, false);
			go.layer = parent.layer;
		}
		return go;
	}

	public static void SetActive(GameObject go, bool state)
	{
		if (go != null) go.SetActive(state);
	}

	/// <summary>Sets the layer of the object and everything under it.</summary>
	public static void SetLayer(GameObject go, int layer)
	{
		go.layer = layer;
		SetChildLayer(go.transform, layer);
	}

	/// <summary>Sets the layer of everything under t (not t itself).</summary>
	public static void SetChildLayer(Transform t, int layer)
	{
		for (int i = 0; i < t.childCount; i++)
			SetLayer(t.GetChild(i).gameObject, layer);
	}

	/// <summary>Active children of t sorted by name, as tables and grids lay them out.</summary>
	internal static List<Transform> GetChildList(Transform t)
	{
		var list = new List<Transform>();
		for (int i = 0; i < t.childCount; i++)
			if (t.GetChild(i).gameObject.activeSelf) list.Add(t.GetChild(i));
		list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		return list;
	}
}

public static class NGUIMath
{
	/// <summary>A screen point in the local space of relativeTo, through the UI camera.</summary>
	public static Vector2 ScreenToPixels(Vector2 pos, Transform relativeTo)
	{
		Camera cam = UICamera.mainCamera;
		if (cam == null) return pos;
		return relativeTo.InverseTransformPoint(cam.ScreenToWorldPoint(pos));
	}

	/// <summary>The rectangle covered by the active widgets under content, in content's local space.</summary>
	internal static void CalculateRelativeWidgetBounds(Transform content, out Vector2 min, out Vector2 max)
	{
		UIWidget[] widgets = content.GetComponentsInChildren<UIWidget>();
		min = max = Vector2.zero;
		for (int i = 0; i < widgets.Length; i++)
		{
			Vector2 c = content.InverseTransformPoint(widgets[i].transform.position);
			var half = new Vector2(widgets[i].width * 0.5f, widgets[i].height * 0.5f);
			min = i == 0 ? c - half : Vector2.Min(min, c - half);
			max = i == 0 ? c + half : Vector2.Max(max, c + half);
		}
	}
}

/// <summary>A callback kept in a widget's event list.</summary>
public class EventDelegate
{
	public delegate void Callback();

	readonly Callback mCallback;

	public EventDelegate(Callback call)
	{
		mCallback = call;
	}

	public void Execute()
	{
		if (mCallback != null) mCallback();
	}

	/// <summary>Adds the callback unless the list holds it already.</summary>
	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		foreach (EventDelegate d in list)
			if (d.mCallback == callback) return d;
		var ed = new EventDelegate(callback);
		list.Add(ed);
		return ed;
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; i++) list[i].Execute();
	}
}
