// Stand-in for NGUI (Tasharen UI library): widgets, labels, sprites, textures, buttons, inputs, alpha tween.
using UnityEngine;

/// <summary>Base of NGUI rectangles: the anchors the code writes.</summary>
public abstract class UIRect : MonoBehaviour
{
	[System.Serializable]
	public class AnchorPoint
	{
		public float relative;
		public int absolute;

		public void Set(float relative, float absolute)
		{
			this.relative = relative;
			this.absolute = Mathf.FloorToInt(absolute + 0.5f);
		}
	}

	public AnchorPoint topAnchor = new AnchorPoint();
	public AnchorPoint bottomAnchor = new AnchorPoint();
}

/// <summary>A rectangle of the given size centred on its transform.</summary>
public class UIWidget : UIRect
{
	public int width = 100;
	public int height = 100;
	public int depth;
	public Color color = Color.white;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}

	/// <summary>Fits the widget's box collider to its size.</summary>
	public void ResizeCollider()
	{
		foreach (BoxCollider box in GetComponents<BoxCollider>())
		{
			box.center = Vector3.zero;
			box.size = new Vector3(width, height, box.size.z);
		}
	}
}

public class UILabel : UIWidget
{
	public string text = "";
	public int fontSize = 16;
}

public class UISprite : UIWidget
{
	public string spriteName;
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UIButton : MonoBehaviour
{
	string mNormalSprite;

	/// <summary>The idle sprite; the button's own sprite shows it.</summary>
	public string normalSprite
	{
		get { return mNormalSprite; }
		set
		{
			mNormalSprite = value;
			UISprite sprite = GetComponent<UISprite>();
			if (sprite != null) sprite.spriteName = value;
		}
	}
}

public class UIInput : MonoBehaviour
{
	public string value = "";

	/// <summary>Sets the text, as typing would.</summary>
	public void Set(string value)
	{
		this.value = value;
	}
}

/// <summary>Fades the widget's alpha from 'from' to 'to' over 'duration' seconds once enabled, then disables itself.</summary>
public class TweenAlpha : MonoBehaviour
{
	public float from = 1f;
	public float to = 1f;
	public float duration = 1f;
	float mFactor;

	public void ResetToBeginning()
	{
		mFactor = 0f;
		Sample();
	}

	void Update()
	{
		mFactor = duration > 0f ? Mathf.Min(1f, mFactor + Time.deltaTime / duration) : 1f;
		Sample();
		if (mFactor >= 1f) enabled = false;
	}

	void Sample()
	{
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) w.alpha = Mathf.Lerp(from, to, mFactor);
	}
}
