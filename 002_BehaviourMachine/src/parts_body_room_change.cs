/*
 * Room-change panel. On enable it shows the city room instance count and registers a move button
 * with TownUIManager. The button handler accepts only an integer from 0 to 9999, and any other
 * input opens an error dialog. It then sends a "playercount" command naming the target room and
 * starts the room-change loading panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class parts_body_room_change : UIParts2 {
	public static int _TryInstanceCount =-1; //移動数
	public UILabel _lblInstanceCount; //インスタンス数
    public UIInput _inpMoveCount; //移動数入力
	
	public void ShowRooMList(Dictionary<string,System.Object> dic){
	}
	
	protected override void OnEnableRun () {
        base.OnEnableRun();

		_TryInstanceCount = -1; //移動数
		
        //体インスタンス数表示
        _lblInstanceCount.text = UserDataManager._CityRoomInstanceCount.ToString();
        SingletonMonoBehaviour<TownUIManager>.instance.SetExecButton("移動する", OnclicMoveButton);

	}

    /// <summary>
    /// 移動ボタンクリックイベントハンドラ
    /// </summary>
    public void OnclicMoveButton()
    {
        // TryParse accepts a sign, so "-5" parses and is then rejected by the range check.
        if(int.TryParse(_inpMoveCount.value,out _TryInstanceCount)){ //イベントハンドラー + 数値チェック
	        if (_TryInstanceCount < 0 || _TryInstanceCount > 9999 ) {
	            DialogManager.OpenDialog(string.Empty, "0から" + 9999.ToString() + "までの半角数値を入力して下さい。", "OK", string.Empty, null, null, null);
	            return;
	        }
        }else{
            //数値以外が入力されています。
            DialogManager.OpenDialog(string.Empty, "0から" + 9999.ToString() + "までの半角数値を入力して下さい。", "OK", string.Empty, null, null, null);
            return;
        }

        // The room name uses the raw text, so "0042" gives "c_0042_" followed by the build name,
        // while the stored count is 42.
        string to_room = "c_" + _inpMoveCount.value + "_" + BuildEnvironment.Buildname;
		
		_TryInstanceCount = StringExtention.ToInt(_inpMoveCount.value);
		//ルーム移動
        PhotonManager.SendCommand("playercount" + ":" + to_room);
        Panel_NowLoad_Tips2.RoomChange();
    }

    public static void OnMoveOK(){
    }
    /// <summary>
    /// Tells the user the target room is crowded.
    /// </summary>
    public static void OnMoveNg() {
		DialogManager.OpenDialog(string.Empty, "対象のルームは混雑しております。", "OK", string.Empty, null, null, null);
    }
}
