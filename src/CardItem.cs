using UnityEngine;
using System.Collections;

/// <summary>
/// One card of a round. It lies face down until clicked, then shows the picture named by its data
/// and reports its index to the Stage above it.
/// </summary>
public class CardItem : MonoBehaviour {

	[SerializeField] UISprite m_sprite;

	int m_idx;
	public int nData;
	/// <summary>
	/// True while the card is face up or matched. Such a card ignores clicks.
	/// </summary>
	bool m_open;

	public void Set(int idx, int data)
	{
		m_idx = idx;
		nData = data;
		// A close still pending from the last deal would turn this card down after a new click.
		StopAllCoroutines();
		Close();
	}

	void OnClick()
	{
		if(m_open)
			return;

		m_open = true;
		m_sprite.spriteName = nData.ToString();
		this.gameObject.GetComponentInParent<Stage>().CompareCard(m_idx);
	}

	public void SetCorrect()
	{
		m_open = true;
	}

	public void SetCloseCard()
	{
		StartCoroutine(CloseCard());
	}

	/// <summary>
	/// Waits a moment so that the player sees the second picture, then turns the card face down.
	/// </summary>
	IEnumerator CloseCard()
	{
		yield return new WaitForSeconds(0.5f);
		Close();
	}

	void Close()
	{
		m_open = false;
		m_sprite.spriteName = "back";
	}
}
