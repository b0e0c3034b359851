/*
 * Pulls scattered coins toward this object and into the header coin counter. Each frame it scans
 * CoinManager's list for coins that are within _CheckDistance on the XY plane and whose lifeTime
 * exceeds _CheckLifeTime. Each such coin gets a two-stage LeanTween flight, which ends by
 * returning the coin to its pool and counting it.
 */
using UnityEngine;
using System.Collections.Generic;

public class CoinSuction : LordaVik
{
	List<Coin> _scatteredCoins;
	public float _CheckDistance = 5f;
	public float _CheckLifeTime = 1f;

	void Update()
	{
		if(CoinManager.instance != null)
		{
			_scatteredCoins = CoinManager.instance._ScatteredCoins;
		}

		if(_scatteredCoins != null && _scatteredCoins.Count>0)
		{
			for (int i = 0; i < _scatteredCoins.Count; i++)
			{
				var coin = _scatteredCoins[i];
				var diff = Vector2.Distance(transform.position, coin.transform.position);
				if (diff < _CheckDistance && coin.lifeTime > _CheckLifeTime)
				{
                    CollectCoin(coin);
				}
			}
		}
	}

	void CollectCoin(Coin coin)
	{
        // Taking the coin off the scattered list first keeps later frames from collecting it a
        // second time.
        coin.Collected();

		float delay = 0.5f;
		Vector3 start_coin_pos = coin.transform.position;
		Camera ngui_camera = UICamera.currentCamera;
		Camera maincamera = Camera.main;
		// The label position is converted to screen space once here and back to world space on
		// every frame below, so the coin heads for the label's spot on screen even if the main
		// camera moves.
		Vector3 target_screen_pos = ngui_camera.WorldToScreenPoint(DropManager.instance._HeaderCoinLbl.transform.position);

		LeanTween
			.value(coin.gameObject, (float moveRate)=>
		{
			// The aim point rises with the square of progress: at 0.5 it is 0.5 above this object,
			// at 1 it is 2 above. It also follows this object as it moves.
			Vector3 parabola_pos = transform.position + new Vector3(0, 2 * moveRate * moveRate , 0);
			coin.transform.position = Vector3.Lerp(start_coin_pos, parabola_pos, moveRate);
			
		}, 0f, 1f, delay).setEase(LeanTweenType.easeInQuad).setOnComplete(()=>{
			// ここでサウンド
			SoundManager.instance.PlaySE(2, 18, notPlaySoundTime : 0.05f);

			Vector3 startPos = coin.transform.position;


			LeanTween
				.value(coin.gameObject, (float moveRate)=>
				{

			Vector3 target_point = maincamera.ScreenToWorldPoint(target_screen_pos);
			Vector3 target_pos = new Vector3(target_point.x, target_point.y, -10);
					coin.transform.position = Vector3.Lerp(startPos, target_pos, moveRate);//スクリーン座標から出てきたターゲットのワールド座標に引き寄せ

				}, 0f, 1f, 0.3f).setOnComplete(() =>
				{
			coin.Remove();
			DropManager.instance._CoinIconFx.Show();
            PanelBattleContoroller.instance.CoinCountUp();
				});
		});
	}
}
