/*
 * Keeps a box collider sized to its background sprite's scale on every frame (also in the editor),
 * and on click sends its own GameObject to a target object under a configured method name.
 * Disabling it blocks clicks, turns off the collider and greys the background and label.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CustomButton : MonoBehaviour
{	
	public GameObject m_target;
	public string m_functionName;
	public bool m_perfectPixel;
	public UISprite m_background;
	public UILabel m_text;
	public string m_backgroundName;
	public BoxCollider m_collider;
	
	public bool m_playButtonSound = true;
	private bool m_enable = true;

	public void Start()
	{
		// add UIButtonScale
		if (GetComponent<UIButtonScale>() == null)
			gameObject.AddComponent<UIButtonScale>();
	}
	
	private void Update()
    {
		RefreshProperty();
	}

	/// <summary>
	/// re-calculate property
	/// </summary>
    public virtual void RefreshProperty()
    {
        if (m_perfectPixel)
        {
			// Cleared before the call, so ticking the flag makes the sprite pixel-perfect once
			// rather than every frame.
			m_perfectPixel = false;
            m_background.MakePixelPerfect();
        }

        if (m_collider != null)
        {
            float width = m_background.transform.localScale.x;
            float height = m_background.transform.localScale.y;
            if (m_collider.size.x != width || m_collider.size.y != height)
            {
                // The new vector's z stays 0, so any collider depth is reset whenever width or
                // height changes.
                Vector3 size = new Vector3();
                size.x = width;
                size.y = height;
                m_collider.size = size;
            }
        }

    }
	
	/// <summary>
	/// onclick callback
	/// </summary>
    void OnClick()
    {
		if (!m_enable)
			return;

        Send();
    }
	
	/// <summary>
	/// send self to target
	/// </summary>
    public bool Send()
    {
        if (string.IsNullOrEmpty(m_functionName))
        {
            return false;
        }

        if (m_target == null)
        {
			Debug.Log(m_functionName);
        }

        if (m_target == null)
        {
			return false;
        }

        // With DontRequireReceiver, a target without that method raises no error, and Send still
        // returns true.
        m_target.SendMessage(m_functionName, this.gameObject, SendMessageOptions.DontRequireReceiver);
        return true;
    }

    public void SetActive(bool active)
    {
        this.gameObject.SetActive(active);
    }

	public void SetEnable(bool enable)
	{
		m_enable = enable;
        // This is whatever Collider sits on this object, not necessarily m_collider.
        GetComponent<Collider>().enabled = enable;
		if (enable)
		{
			m_background.color = Color.white;
			m_text.color = Color.white;
		}
		else
		{
			m_background.color = new Color(0.4f, 0.4f, 0.4f);
			m_text.color = new Color(0.4f, 0.4f, 0.4f);
		}
	}

	public bool IsEnable()
	{
		return m_enable;
	}

	public string GetText()
	{
		if (m_text == null)
			return string.Empty;
		return m_text.text;
	}
}
