using UnityEngine;

/// <summary>
/// Holds a room label and a city number; it has no behaviour of its own.
/// </summary>
public class RoomButton : MonoBehaviour {
    /// <summary>
    /// ルーム名表示
    /// </summary>
    public UILabel _UlabelRoomNo;
    /// <summary>
    /// 都市No
    /// </summary>
    public int _ctiyno;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
