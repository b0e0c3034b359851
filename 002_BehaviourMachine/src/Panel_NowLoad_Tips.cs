/*
 * Each time it is enabled, it hides every tip object and shows one at random. One extra slot shows
 * the Rengeki1 object instead, which after _TransitionTime is replaced by a random Rengeki2
 * object.
 */
using System;
using UnityEngine;

public class Panel_NowLoad_Tips : LordaVik
{
	public GameObject[] _TipsObjs;
	public GameObject _Rengeki1Obj;
	public GameObject[] _Rengeki2Objs;
	public float _TransitionTime;

	private void	OnEnable()
	{
		_TipsObjs.Each(o => o.SetActive(false));
		_Rengeki1Obj.SetActive(false);
		_Rengeki2Objs.Each(o => o.SetActive(false));
		
		// Range(0, 99) gives 0 to 98. With 3 tips the value is taken % 4, so index 3 picks the
		// extra Rengeki slot.
		var index = UnityEngine.Random.Range(0, 99) % (_TipsObjs.Length + 1);
		if(index == _TipsObjs.Length){
			_Rengeki1Obj.SetActive(true);
			this.WaitThenCallbackRoutine(_TransitionTime, () => {
				_Rengeki1Obj.SetActive(false);
				
				index = UnityEngine.Random.Range(0, 99) % _Rengeki2Objs.Length;
				_Rengeki2Objs[index].SetActive(true);
			});
		}
		else{
			_TipsObjs[index].SetActive(true);
		}
	}
}
