using UnityEngine;

/// <summary>
/// サウンド名一覧を記載したPrefab
/// Prefab内のサウンドデータはビルド前に出力制御されている
/// </summary>
public class SoundListPrefab : MonoBehaviour
{
    public string categoryName;
    public AudioClip[] dataList;
}
