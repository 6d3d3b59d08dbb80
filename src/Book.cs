using UnityEngine;

/// <summary>
/// The card book: one picture for each picture id that Stage deals from.
/// </summary>
public class Book : MonoBehaviour {

	public const int pictureCount = 26;

	[SerializeField] UIGrid m_grid;
	[SerializeField] GameObject m_item;

	public void Set()
	{
		Util.SetGrid(m_grid, m_item, pictureCount);
		for(int i = 0; i < pictureCount; i++)
		{
			m_grid.transform.GetChild(i).GetComponent<UISprite>().spriteName = i.ToString();
		}
		m_grid.repositionNow = true;
	}
}
