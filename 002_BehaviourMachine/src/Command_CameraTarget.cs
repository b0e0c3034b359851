/*
 * Points the camera controller at a given object or at the local player. In a battle or tutorial
 * battle stage it waits, through OnRun, until the local player exists and its position is set.
 * Elsewhere it sets the target at once, and asking for the local player outside battle only logs
 * an error.
 */
using UnityEngine;

/**
* @class   Command_CameraTarget
* @brief   カメラのターゲットを変更するコマンドクラス
*/
public class Command_CameraTarget : CommandCompornent
{
    #region public field
    public GameObject target;

    public bool useLocalPlayer;      // ローカルのプレイヤーをターゲットにする
    #endregion

    #region public method
    /**
    * @fn     OnInit
    * @brief  初期化
    */
    public override bool OnInit()
    {
		if (TutorialBattleStage.instance != null ||
            SingletonPhotonMonoBehaviour<BattleStage>.hasInstance
            )
		{
			if( PlayerCharacter.LocalPlayer == null
			   || PlayerCharacter.LocalPlayer.seed == null
			   || !PlayerCharacter.LocalPlayer.seed._PositionSet
			   )
			{
				// Returning false moves the command to RUN, where OnRun retries each frame until
				// the player is ready.
				return false;
			}
		}
		else if( useLocalPlayer )
		{
			Debug.LogError( "useLocalPlayerはバトルシーン専用", this.gameObject );
			// Finishes without changing the camera target, so the chain goes on.
			return true;
		}

        if ( useLocalPlayer )
        {
            target = PlayerCharacter.LocalPlayer.gameObject;
        }
        CameraController.instance.target = target;
		
		return true;
    }

    /**
     * @fn OnRun
     * @brief 通常更新. true を返したら、OnFinish が呼ばれて次のコマンドが実行される。派生クラスの仕事。
     */
    public override bool OnRun()
    {
        // OnRun is only reached from the battle branch, so this readiness check applies there even
        // when useLocalPlayer is false.
        if (PlayerCharacter.LocalPlayer != null
        && PlayerCharacter.LocalPlayer.seed != null
        && PlayerCharacter.LocalPlayer.seed._PositionSet
        )
        {
            if (useLocalPlayer )
            {
                target = PlayerCharacter.LocalPlayer.gameObject;
                CameraController.instance.target = target;
            }
            else
            {
                CameraController.instance.target = target;
            }
            return true;
        }
        return false;
    }
    
    /**
    * @fn    OnFinish()
    * @brief 終了時処理
    */
    public override void OnFinish()
    {
        base.OnFinish();
    }
    #endregion
}
