// Stand-in for NGUI, the UI kit: the widgets, grid, tween and button parts that the game's
// scripts call, written from those calls. Nothing is drawn; the widgets keep what they show.
using System;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}
}

public class UISprite : UIWidget
{
	public string spriteName;

	/// <summary>
	/// No atlas exists here, so this rounds the widget's local position and scale to whole pixels.
	/// </summary>
	public void MakePixelPerfect()
	{
		transform.localPosition = Round(transform.localPosition);
		transform.localScale = Round(transform.localScale);
	}

	static Vector3 Round(Vector3 v)
	{
		return new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z));
	}
}

public class UILabel : UIWidget
{
	public string text;
}

public class UITexture : UIWidget
{
}

/// <summary>
/// Lays its active children out on the frame after repositionNow is set: maxPerLine to a row
/// (0: one row), cellWidth apart, each row cellHeight below the one before.
/// </summary>
public class UIGrid : MonoBehaviour
{
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool repositionNow;

	void Update()
	{
		if (!repositionNow)
			return;
		repositionNow = false;
		int i = 0;
		for (int c = 0; c < transform.childCount; c++)
		{
			Transform child = transform.GetChild(c);
			if (!child.gameObject.activeSelf)
				continue;
			int row = maxPerLine > 0 ? i / maxPerLine : 0;
			int column = maxPerLine > 0 ? i % maxPerLine : i;
			child.localPosition = new Vector3(column * cellWidth, -row * cellHeight, 0f);
			i++;
		}
	}
}

/// <summary>
/// While enabled, takes the alpha of the widget on its own object from `from` to `to` (the other
/// way when played backwards) over duration, then disables itself.
/// </summary>
public class TweenAlpha : MonoBehaviour
{
	public float from = 1f;
	public float to = 1f;
	public float duration = 1f;
	float m_factor;
	bool m_forward = true;

	public void Play(bool forward)
	{
		m_forward = forward;
		m_factor = 0f;
		enabled = true;
	}

	void Update()
	{
		m_factor = Math.Min(1f, m_factor + EngineHost.deltaTime / duration);
		float f = m_forward ? m_factor : 1f - m_factor;
		GetComponent<UIWidget>().alpha = from + (to - from) * f;
		if (m_factor >= 1f)
			enabled = false;
	}
}

public class UIButtonScale : MonoBehaviour
{
}

public class UIButtonSound : MonoBehaviour
{
	public float volume = 1f;
}
