/*
 * Shows up to five rarity stars: slots up to aRareMax are visible, on up to aRare and off beyond
 * it. For example, 3 of 4 gives on, on, on, off, with the fifth hidden.
 */
using UnityEngine;

public class parts_icon_rare_star_128 : UIParts2
{
	public int _Rare;
	public int _RareMax;

	public void SetRare(int aRare, int aRareMax)
	{
		_Rare = aRare;
		_RareMax = aRareMax;

		for(int i = 0; i < 5; ++i)
		{
			if(i + 1 <= _RareMax)
			{
				_SwitcherRootDic["rare" + (i + 1)].gameObject.SetActive(true);
				if(i + 1 <= _Rare)
				{
					_SwitcherRootDic["rare" + (i + 1)].Activate("on");
				}
				else
				{
					_SwitcherRootDic["rare" + (i + 1)].Activate("off");
				}
			}
			else 
			{
				_SwitcherRootDic["rare" + (i + 1)].gameObject.SetActive(false);
			}
		}
	}
}
