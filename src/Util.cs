/*
 * Resizes a grid's child pool to a requested count without destroying any child.
 */
using UnityEngine;

public class Util : MonoBehaviour {

	public delegate void Func();
	
	/// <summary>
	/// Activates the first nCnt children and hides the rest, then clones item for any shortfall.
	/// With 8 children, nCnt 12 adds 4 clones and nCnt 5 adds none.
	/// </summary>
	public static void SetGrid(UIGrid grid, GameObject item, int nCnt)
	{
		int cnt = grid.transform.childCount;
		for(int i = 0; i < cnt; i ++)
		{
			if(i < nCnt)
				grid.transform.GetChild(i).gameObject.SetActive(true);
			else
				grid.transform.GetChild(i).gameObject.SetActive(false);
		}
		
		nCnt = nCnt - cnt;
		
		for(int i = 0; i < nCnt; i++)
		{
			GameObject go = GameObject.Instantiate(item) as GameObject;
			go.transform.parent = grid.transform;
			go.transform.localScale = item.transform.localScale;
			go.gameObject.SetActive(true);
		}
	}
}
