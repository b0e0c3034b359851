/*
 * Keeps the list of coins lying on the field and spawns new ones. Scatter pulls coins from the
 * "coin" pool and registers each one. Coins leave the list through Coin.Collected, either when
 * CoinSuction picks them up or when RemoveScatteredCoins clears them all.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// コインを管理するマネージャー。
/// </summary>
public class CoinManager : SingletonMonoBehaviour<CoinManager>
{
    /// <summary>
    /// プレイヤーの周囲にばら撒かれているコイン
    /// </summary>
    public List<Coin> _ScatteredCoins = new List<Coin>();

    /// <summary>
    /// 指定地点からコインをばら撒きます。
    /// </summary>
    /// <param name="position">指定位置</param>
    /// <param name="height">高さ</param>
    /// <param name="count">コインを出す量</param>
    public void Scatter(Vector3 position, float height, int count)
    {
        for (int i = 0; i < count; i++)
        {
			GameObject obj = GameObjectPool.GetPool("coin").GetInstance(position);
            obj.transform.AddPositionY(Random.Range(-0.5f, 0.5f));
            obj.transform.localScale = Vector3.zero;
            Coin coin = obj.GetComponent<Coin>();
            // With count 4, the coins start jumping at 0, 0.12, 0.24 and 0.36 seconds.
            coin.delay = i * 0.12f;        //コイン間でバラけるように
            coin.Height = height+1f;

            _ScatteredCoins.Add(coin);
        }
    }

    public void RemoveScatteredCoins()
    {
        // Coin.Collected removes the coin from this list, so index 0 moves on with each pass. A
        // destroyed entry compares equal to null and ends the loop.
        while (_ScatteredCoins.Count != 0)
        {
            var coin = _ScatteredCoins[0];

            if (coin == null)
                break;

            coin.Collected();
            coin.Remove();
        }
    }
}
