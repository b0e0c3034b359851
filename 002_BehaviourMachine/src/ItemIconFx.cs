/*
 * A header icon flash that hides itself at startup. Each time it is enabled, it turns on its glow
 * animation and hides itself again after one second.
 */
using UnityEngine;
using System.Collections;

public class ItemIconFx : LordaVik
{
	public Animator _MaruAnim;		//アイコンの周りの光がキラっいる
	public ParticleSystem _StarPS;	//羽をまとったたくさんの星が左下から右上に飛んでいく

	void Awake()
	{
		gameObject.SetActive(false);
	}

	void OnEnable()
	{
		_MaruAnim.gameObject.SetActive(true);

		StartCoroutine(CheckEnd());
	}

	IEnumerator CheckEnd()
	{
		yield return new WaitForSeconds(1f);

		gameObject.SetActive(false);
	}

	/// <summary>
	/// 表示させます。表示中だった場合、途中から再生させます。
	/// </summary>
	public void Show()
	{
		//OnDisableで変わらなかったので
		if(gameObject.activeSelf)
		{
			// Deactivating stops the running one-second coroutine, so reactivating restarts both
			// the flash and its timer.
			gameObject.SetActive(false);
		}

		gameObject.SetActive(true);
	}
}
