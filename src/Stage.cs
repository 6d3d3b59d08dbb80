/*
 * Runs one memory-match round. Set records the card count, and Refresh deals shuffled pairs onto a
 * grid of CardItem children, lays out the grid for that count, and applies language sprites and
 * sound. CompareCard is fed one card index at a time and settles each pair of picks. Once every
 * pair is matched, Finished shows the end panel, and Back hands control back to the main menu.
 */
using UnityEngine;
using System.Collections.Generic;

public class Stage : MonoBehaviour {
	
	[SerializeField] UIGrid m_grid;
	[SerializeField] CardItem m_item;

	[SerializeField] UISprite m_reset;
	[SerializeField] GameObject m_finished;
	[SerializeField] GameObject m_efinished;
	[SerializeField] UISprite m_back;
	
	Main m_main;

	/// <summary>
	/// compareIdx is -1 while no card is waiting for its partner; compareCnt counts matched pairs.
	/// </summary>
	int compareCnt = 0;
	int compareIdx = -1;
	int maxCount;
	// The grid's own row height, put back for the layouts that don't set one.
	float cellHeight;
	
	List<int> m_idxList = new List<int>();
	List<CardItem> m_itemList = new List<CardItem>();
	
	public void Set(int cnt)
	{
		m_main = this.gameObject.GetComponentInParent<Main>();
		
		maxCount = cnt;
		// Captured only on the first Set, before Refresh can overwrite the grid value with 150.
		if(cellHeight == 0f)
			cellHeight = m_grid.cellHeight;

		m_main.MoveBG(false);
		
		Refresh();
	}
	
	void Refresh()
	{
		m_finished.SetActive(false);
		m_efinished.SetActive(false);
		compareIdx = -1;
		compareCnt = 0;
		
		SetIndex();
		
		// Ensures at least maxCount active grid children, so GetChild(i) below stays in range.
		Util.SetGrid(m_grid, m_item.gameObject, maxCount);
		m_itemList.Clear();
		for(int i = 0; i < maxCount; i++)
		{
			CardItem card = m_grid.transform.GetChild(i).GetComponent<CardItem>();
			card.Set(i, m_idxList[i]);
			m_itemList.Add(card);
			card.gameObject.name = m_idxList[i].ToString();
		}
		
		m_grid.cellHeight = cellHeight;
		// Any count other than 4, 8, 12, 16 or 20 keeps the grid's previous position and column
		// count.
		if(maxCount == 4)
		{
			m_grid.transform.localPosition = new Vector3(-180f, -85, 1);
			m_grid.maxPerLine = 4;
		}
		else if(maxCount == 8)
		{
			m_grid.transform.localPosition = new Vector3(-186, 17, 1);
			m_grid.maxPerLine = 4;
		}
		else if(maxCount == 12)
		{
			m_grid.transform.localPosition = new Vector3(-186, 117, 1);
			m_grid.maxPerLine = 4;
		}
		else if(maxCount == 16)
		{
			m_grid.transform.localPosition = new Vector3(-186, 143, 1);
			m_grid.maxPerLine = 4;
			m_grid.cellHeight = 150;
		}
		else if(maxCount == 20)
		{
			m_grid.transform.localPosition = new Vector3(-292, 140, 1);
			m_grid.maxPerLine = 5;
			m_grid.cellHeight = 150;
		}
		
		m_grid.repositionNow = true;
		
		if(Main.language == 0)
		{
			m_reset.spriteName = "reset_p 1";
			m_back.spriteName = "backbutton_p 1";
		}
		else
		{
			m_reset.spriteName = "ereset_p 1";
			m_back.spriteName = "ebackbutton_p 1";
		}

		int volume = 0;
		if(Main.bSound)
			volume = 100;
		UIButtonSound[] temps = this.gameObject.GetComponentsInChildren<UIButtonSound>();
		foreach(UIButtonSound temp in temps)
		{
			temp.volume = volume;			
		}
		
		AudioSource[] arrAudio = this.gameObject.GetComponentsInChildren<AudioSource>();
		foreach(AudioSource temp in arrAudio)
		{
			temp.mute = ! Main.bSound;
		}
	}
	
	/// <summary>
	/// First picks maxCount/2 distinct picture ids from 0 to Book.pictureCount-1. It then draws
	/// among them at random, keeping a draw only while that id appears fewer than twice, until
	/// maxCount entries exist. With maxCount 4 and ids 7 and 2, a result could be 2,7,7,2. maxCount
	/// must be even and Book.pictureCount at least maxCount/2, or one of the loops never ends.
	/// </summary>
	void SetIndex()
	{
		m_idxList.Clear();
		
		List<int> dataList = new List<int>();
		while(dataList.Count < maxCount / 2)
		{
			int rnd = Random.Range(0, Book.pictureCount);
			if(! dataList.Contains(rnd))
				dataList.Add(rnd);
		}

		while(true)
		{
			int rnd = Random.Range(0, dataList.Count);

			int count = 0;
			for(int i=0; i < m_idxList.Count; i++)
			{	
				if(m_idxList[i] == dataList[rnd])
					count ++;
			}
			
			if(count < 2)
			{
				m_idxList.Add(dataList[rnd]);
			}
			
			if(m_idxList.Count >= maxCount)
				break;
			
			
		}
	}
	
	/// <summary>
	/// Takes a card's grid index. The first call parks it. The second call compares the two cards'
	/// nData, marks both correct or closes both, then clears the waiting index. The round ends
	/// after maxCount/2 matches, for example 6 with 12 cards.
	/// </summary>
	public void CompareCard(int nIdx)
	{
		if(compareIdx == -1)
		{
			compareIdx = nIdx;
		}
		else
		{
			if(m_itemList[compareIdx].nData == m_itemList[nIdx].nData)
			{
				m_itemList[compareIdx].SetCorrect();
				m_itemList[nIdx].SetCorrect();
				compareCnt ++;
				
				if(compareCnt >= maxCount / 2)
				{
					Finished();
				}
			}
			else
			{
				m_itemList[compareIdx].SetCloseCard();
				m_itemList[nIdx].SetCloseCard();
			}
			
			compareIdx = -1;
		}
	}
	
	void Finished()
	{
		if(Main.language == 0)
			m_finished.SetActive(true);
		else
			m_efinished.SetActive(true);
		
		AudioSource[] arrAudio = this.gameObject.GetComponentsInChildren<AudioSource>();
		foreach(AudioSource temp in arrAudio)
		{
			temp.mute = ! Main.bSound;
		}
	}

	/// <summary>
	/// Restores the background and reruns MainUI.Awake so its panels return to the menu. Then it
	/// reactivates the main UI, fades it in with no callback, and fades the stage-size selector
	/// out.
	/// </summary>
	void Back()
	{
		m_main.MoveBG(true);
		m_main.main.GetComponent<MainUI>().Awake();
		m_main.SetActiveMainUI();
		m_main.main.GetComponent<MainUI>().FadeIn(m_main.main, null);
		
		TweenAlpha tweenAlpha = m_main.main.GetComponent<MainUI>().stage.GetComponent<TweenAlpha>();
		tweenAlpha.from = 1f;
		tweenAlpha.to = 0f;
		tweenAlpha.Play(true);
	}
}
