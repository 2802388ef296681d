// Stand-in for NGUI (Tasharen UI library): tables, grids, scroll views, panels, popup lists, the UI root and camera.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Lays active children out in rows of 'columns' cells (0: one row; 3 as the game's prefabs set it), sorted by name, each cell as big as its widgets.</summary>
public class UITable : MonoBehaviour
{
	public int columns = 3;
	public Vector2 padding = Vector2.zero;

	public void Reposition()
	{
		List<Transform> list = NGUITools.GetChildList(transform);
		int n = list.Count;
		if (n == 0) return;
		int cols = columns > 0 ? Mathf.Min(columns, n) : n;
		var min = new Vector2[n];
		var max = new Vector2[n];
		var colWidth = new float[cols];
		var rowHeight = new float[(n + cols - 1) / cols];
		for (int i = 0; i < n; i++)
		{
			NGUIMath.CalculateRelativeWidgetBounds(list[i], out min[i], out max[i]);
			colWidth[i % cols] = Mathf.Max(colWidth[i % cols], max[i].x - min[i].x);
			rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], max[i].y - min[i].y);
		}
		float x = 0f, y = 0f;
		for (int i = 0; i < n; i++)
		{
			if (i > 0 && i % cols == 0)
			{
				x = 0f;
				y += rowHeight[i / cols - 1] + padding.y * 2f;
			}
			Vector3 pos = list[i].localPosition;
			pos.x = x + padding.x - min[i].x;
			pos.y = -y - padding.y - max[i].y;
			list[i].localPosition = pos;
			x += colWidth[i % cols] + padding.x * 2f;
		}
	}
}

/// <summary>Lays active children out on fixed cells, sorted by name, 'maxPerLine' a line (0: one line).</summary>
public class UIGrid : MonoBehaviour
{
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	public void Reposition()
	{
		int x = 0, y = 0;
		foreach (Transform t in NGUITools.GetChildList(transform))
		{
			float z = t.localPosition.z;
			t.localPosition = new Vector3(cellWidth * x, -cellHeight * y, z);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
	}
}

public class UIPanel : MonoBehaviour
{
	public Vector2 clipOffset;
	public float height;
}

public class UIProgressBar : MonoBehaviour
{
	public float value;
}

/// <summary>Moves its content by moving itself while shifting the panel's clip the other way.</summary>
[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
	public UIProgressBar verticalScrollBar;
	Vector3 mMoved;

	public UIPanel panel
	{
		get { return GetComponent<UIPanel>(); }
	}

	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		Vector2 co = panel.clipOffset;
		co.x -= relative.x;
		co.y -= relative.y;
		panel.clipOffset = co;
		mMoved += relative;
	}

	/// <summary>Back to the start of the content.</summary>
	public void ResetPosition()
	{
		MoveRelative(-mMoved);
	}
}

public class UIPopupList : MonoBehaviour
{
	/// <summary>The list whose onChange is running.</summary>
	public static UIPopupList current;

	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	string mSelectedItem;

	/// <summary>The chosen item; a change runs onChange.</summary>
	public string value
	{
		get { return mSelectedItem; }
		set
		{
			if (mSelectedItem == value) return;
			mSelectedItem = value;
			if (value == null) return;
			UIPopupList old = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = old;
		}
	}

	public void Clear()
	{
		items.Clear();
	}
}

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;

	/// <summary>The UI's virtual screen height in pixels.</summary>
	public int activeHeight
	{
		get { return manualHeight; }
	}

	/// <summary>Sends a message to every object under every UI root.</summary>
	public static void Broadcast(string funcName)
	{
		foreach (UIRoot root in FindObjectsOfType<UIRoot>())
			root.BroadcastMessage(funcName, null, SendMessageOptions.DontRequireReceiver);
	}
}

/// <summary>
/// Turns the mouse (button 0) into NGUI events on the colliders of its own layer: OnPress(bool),
/// OnDrag(Vector2 delta), OnLongPress once a press is held half a second without a drag, OnClick when
/// released over the pressed object without a drag.
/// </summary>
[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 delta;
		public GameObject pressed;
		public bool dragged;
		public float pressTime;
	}

	public static GameObject selectedObject;
	public static MouseOrTouch currentTouch = new MouseOrTouch();
	static UICamera mMain;

	public bool allowMultiTouch = true;

	public static Camera mainCamera
	{
		get { return mMain != null ? mMain.GetComponent<Camera>() : null; }
	}

	void OnEnable()
	{
		mMain = this;
	}

	void Update()
	{
		MouseOrTouch t = currentTouch;
		Vector2 pos = Input.mousePosition;
		t.delta = pos - t.pos;
		t.pos = pos;
		if (Input.GetMouseButtonDown(0))
		{
			t.pressed = Raycast(pos);
			t.dragged = false;
			t.pressTime = Time.time;
			selectedObject = t.pressed;
			Notify(t.pressed, "OnPress", true);
		}
		else if (t.pressed != null && Input.GetMouseButton(0) && t.delta != Vector2.zero)
		{
			t.dragged = true;
			Notify(t.pressed, "OnDrag", t.delta);
		}
		else if (t.pressed != null && Input.GetMouseButton(0) && !t.dragged && Time.time - t.pressTime >= 0.5f)
		{
			t.pressTime = float.MaxValue;
			Notify(t.pressed, "OnLongPress", null);
		}
		if (Input.GetMouseButtonUp(0) && t.pressed != null)
		{
			GameObject go = t.pressed;
			t.pressed = null;
			Notify(go, "OnPress", false);
			if (!t.dragged && Raycast(pos) == go) Notify(go, "OnClick", null);
		}
	}

	static void Notify(GameObject go, string funcName, object obj)
	{
		if (go != null && go.activeInHierarchy) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>The hit widget with the highest depth, the nearest among equals.</summary>
	GameObject Raycast(Vector2 pos)
	{
		GameObject best = null;
		int bestDepth = int.MinValue;
		float bestDist = float.MaxValue;
		Camera cam = GetComponent<Camera>();
		foreach (RaycastHit hit in Physics.RaycastAll(cam.ScreenPointToRay(pos), cam.farClipPlane - cam.nearClipPlane, 1 << gameObject.layer))
		{
			UIWidget[] w = hit.collider.gameObject.GetComponents<UIWidget>();
			int depth = w.Length > 0 ? w[0].depth : 0;
			if (depth > bestDepth || (depth == bestDepth && hit.distance < bestDist))
			{
				best = hit.collider.gameObject;
				bestDepth = depth;
				bestDist = hit.distance;
			}
		}
		return best;
	}
}
