/*
 * A dropped healing item that bounces like any DropItemFx and is picked up when the local player
 * comes close. On enable it registers in DropManager's list and, after 1.2 seconds, checks the
 * player's distance every frame. On contact it plays a sound, shows a pooled pickup effect and
 * destroys itself, and the base OnDisable then fires the get action that DropManager attached.
 */
using UnityEngine;
using System.Collections;

public class CureDropItemFx : DropItemFx
{
	[HideInInspector]
	public GameObjectPool _ItemGetFxPool;
	public float _checkDistance;
	public System.Action<GameObject> _gotAction;

	protected override void Start ()
	{
		base.Start();

		_ItemGetFxPool = GameObjectPool.GetPool("item_get_fx");
	}

	protected override void OnEnable ()
	{
		base.OnEnable ();

		DropManager.instance._DropItemList.Add(this);

		StartCoroutine(CheckPlayerPos());
	}

	IEnumerator CheckPlayerPos()
	{
		yield return new WaitForSeconds(1.2f);

		var player = PlayerCharacter.LocalPlayer;
		var player_transform = player.transform;

		while(true)
		{
			var diff = Vector2.Distance(this.transform.position, player_transform.position);
			if(diff < _checkDistance)
			{
				ShowGetFx();
				
				yield break;
			}
			yield return null;

		}
	}

	void ShowGetFx()
	{
		SoundManager.instance.PlaySE(2, 26, notPlaySoundTime : 0.05f);

		var fxObj = _ItemGetFxPool.GetInstance(this.transform.position);
		fxObj.transform.parent = this.transform.parent;
		var fx = fxObj.GetComponent<ItemGetFx>();
		fx.Show(()=>{
			_ItemGetFxPool.ReleaseInstance(fxObj, true);
		});

		this.WaitThenCallbackRoutine(0, ()=>{
			//DestroyはjumpEnd (_endAction)キャンセルしていないので、すると_gotAction読んでしまう。。。
			OnDestroy();
		});
	}

	void OnDestroy()
	{
		if(DropManager.instance)
		{
			DropManager.instance._DropItemList.Remove(this);
		}
		Destroy(gameObject);
	}
	
	public void SilentDestroy()//取られた瞬間以外で消す時用
	{
		// Clearing _endAction first keeps the base OnDisable from running the get action when the
		// object is destroyed.
		ResetAction();

		OnDestroy();
	}
}
