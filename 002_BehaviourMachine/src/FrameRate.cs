/*
 * Debug overlay that shows frame rate, Photon ping, master-client status and room details on
 * labels, recoloring them by threshold every frame. curAve and real are static, so GetFps can be
 * read without the instance. OnClick, SetAllLabelActive and SetChatLabelActive switch the labels
 * and also set the component's enabled flag. Turning it off stops Update, which freezes the static
 * rates at their last values.
 */
using UnityEngine;

public class FrameRate : SingletonMonoBehaviour<FrameRate>
{
	public bool isShowChatLabel {
		get { return _isShowChatLabel; }
	}

	protected override void Awake()
	{
		base.Awake();

		// In release builds the BoxCollider is turned off, so touches no longer hit this object
		// and OnClick cannot toggle the labels.
		if( BuildEnvironment.buildType == BuildType.release )
		{
			GetComponent<BoxCollider>().enabled = false;
		}
	}

	public UILabel _UILabelCurAve;
	public UILabel _UILabelReal;
	public UILabel _UILabelPing;
	public UILabel _UILabelMaster;
    public UILabel _UILabelRoomPlayerCount;
	public UILabel _UILabelRoomName;
    public UILabel _UILabelTLSRemaining;

	private bool _isShowChatLabel;
	private bool _AllActive;

	// Use this for initialization
	void Start () {
		_AllActive = false;
	}

	public void OnClick(){
		SetAllLabelActive(!_AllActive);
	}

    /// <summary>
    /// Recomputed only every 30 frames from Time.smoothDeltaTime, so it lags behind real; a
    /// smoothed delta of 0.025 s gives 40.
    /// </summary>
    public static float curAve = 0;
    public static float real;

    /// <summary>
    /// Returns the FPS that Unity has already calculated.Thresholdを60としてる
    /// </summary>
    public static float GetFps()
    {
        // Capped at 60, so a curAve of 72 reports 60; before the first sample it returns 0.
        return Mathf.Min(FrameRate.curAve, 60.0f);
    }

    // Update is called once per frame
    void Update()
    {
        if (Time.frameCount % 30 == 0)
        {
            curAve = 1.0f / Time.smoothDeltaTime;
        }

        // Instant rate from the last frame alone; a 0.016 s delta gives 62.5.
        real = 1f / Time.deltaTime;

		if( _UILabelCurAve && _UILabelCurAve.isActiveAndEnabled == true ){
			// The bands use strict comparisons, so exactly 50 shows green rather than cyan. Values
			// of 20 or below get red scaled by 0.7, which also lowers alpha to 0.7.
			if (curAve > 50f)
				_UILabelCurAve.color = Color.cyan;
			else if (curAve > 40f)
				_UILabelCurAve.color = Color.green;
			else if (curAve > 30f)
				_UILabelCurAve.color = Color.yellow;
			else if (curAve > 20f)
				_UILabelCurAve.color = Color.red;
			else
				_UILabelCurAve.color = Color.red * 0.7f;
				
			_UILabelCurAve.text = "CurAve FPS : " + curAve.ToString("F");
		}

		if( _UILabelReal && _UILabelReal.isActiveAndEnabled == true ){
			if (real > 50f)
				_UILabelReal.color = Color.cyan;
			else if (real > 40f)
				_UILabelReal.color = Color.green;
			else if (real > 30f)
				_UILabelReal.color = Color.yellow;
			else if (real > 20f)
				_UILabelReal.color = Color.red;
			else
				_UILabelReal.color = Color.red * 0.7f;

			_UILabelReal.text = "Real FPS : " + real.ToString("F");
		}

		if( _UILabelPing != null && _UILabelPing.isActiveAndEnabled == true )
		{
			// Ping under 100 shows cyan, 100 to 149 shows yellow, and 150 or more shows red.
			int ping = PhotonNetwork.GetPing();
			if( ping < 100 ){
				_UILabelPing.color = Color.cyan;
			} else if( ping < 150 ){
				_UILabelPing.color = Color.yellow;
			} else {
				_UILabelPing.color = Color.red;
			}
			_UILabelPing.text = "Ping : " + ping.ToString();
		}

		if( _UILabelMaster != null && _UILabelMaster.isActiveAndEnabled == true )
		{
			bool master_flag = PhotonNetwork.isMasterClient;
			_UILabelMaster.color = master_flag ? Color.green : Color.red;
			_UILabelMaster.text = "M : " + master_flag.ToString();
		}

		if( _UILabelRoomPlayerCount != null && _UILabelRoomPlayerCount.isActiveAndEnabled == true )
		{
			_UILabelRoomPlayerCount.color = Color.cyan;
			if( PhotonNetwork.room != null )
			{
                // The prefix is (offline) when PhotonNetwork runs in offline mode, and the count
                // shows none when not in a room.
                _UILabelRoomPlayerCount.text = ( PhotonNetwork.offlineMode ? "(offline)RoomPlayers : " : "RoomPlayers : " ) + PhotonNetwork.room.playerCount;
			}
			else
			{
                _UILabelRoomPlayerCount.text = ( PhotonNetwork.offlineMode ? "(offline)RoomPlayers : " : "RoomPlayers : " ) + "none";
			}
		}

		if( _UILabelRoomName != null && _UILabelRoomName.isActiveAndEnabled == true )
		{
			_UILabelRoomName.color = Color.cyan;
			if( PhotonNetwork.room != null )
			{
				_UILabelRoomName.text = "Room : " + PhotonNetwork.room.name;
			}
			else
			{
				_UILabelRoomName.text = "Room : (none)";
			}
		}
	}



	/// <summary>
	/// Chat mode applies value only to the ping and average-FPS labels and hides room name, master
	/// and player count regardless of value; the real-FPS label is not touched.
	/// </summary>
	public void SetChatLabelActive ( bool value ) {

		_UILabelPing.gameObject.SetActive( value );
		_UILabelCurAve.gameObject.SetActive( value );
		_UILabelRoomName.gameObject.SetActive( false );
		_UILabelMaster.gameObject.SetActive( false );
		_UILabelRoomPlayerCount.gameObject.SetActive( false );
		
		_isShowChatLabel = value;
		enabled = value;
	}	

	/// <summary>
	/// Applies value to every label except real-FPS and records it in _AllActive, which OnClick
	/// flips. Each referenced label must be assigned, because none is null-checked here.
	/// </summary>
	public void SetAllLabelActive ( bool value ) {
		_UILabelCurAve.gameObject.SetActive( value );
		_UILabelRoomName.gameObject.SetActive( value );
		_UILabelMaster.gameObject.SetActive( value );
		_UILabelPing.gameObject.SetActive( value );
		_UILabelRoomPlayerCount.gameObject.SetActive( value );

		_AllActive = value;
		_isShowChatLabel = value;
		enabled = value;
	}
}
