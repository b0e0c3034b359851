/*
 * Handlers for a developer-only button panel. Start deactivates the panel's GameObject unless the
 * build is a development build. Most handlers load a scene or open a UI body, web page or dialog.
 * The event handler queries the server first and branches on its answer. The numbered battle
 * handlers forward to the current BattleStage only when one exists.
 */
using UnityEngine;

/// <summary>
/// デバッグ用
/// </summary>
public class DebugButtons : MonoBehaviour
{
    public void Start()
    {
		if ( !BuildEnvironment.isDevelopBuild )
		{
			gameObject.SetActive( false );
		}
	}

    public void OnToTitle()
    {
        SceneManager.LoadTitleScene();
    }

    public void OnToShop()
    {
        SingletonMonoBehaviour<TownUIManager>.instance.Open("UIShop", false);
    }

    public void OnItemShop()
    {
        Application.LoadLevel("ItemShopScene");
    }

    //素材直売画面へ
    public UIPanel _Panel_MaterialSelling;
    public void OnMaterialSell()
    {
        Application.LoadLevel("MaterialSellingScene");
    }

    public void OnWeaponShop()
    {
        Application.LoadLevel("WeaponShopScene");
    }

    public void OnGacha()
    {
        Application.LoadLevel("GachaScene");
    }

    public void OnEvolution()
    {
        Application.LoadLevel("EvolutionScene");
    }

    public void OnResolution()
    {
        Application.LoadLevel("ResolutionScene");
    }


    public void OnBattleTest()
    {
        Application.LoadLevel("BattleSceneTest");
    }

    public void OnRefreshUserData()
    {
        // Both callbacks are empty, so the request is sent and neither its success nor its failure
        // is reported here.
        ApiUserData api = new ApiUserData();

        api.SendRequest(() => { }, () => { });
    }

    public void OnHelp()
    {
        SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0f, false, -1, 0.05f);
        SingletonMonoBehaviour<WebView>.instance.OpenPage("/information", null);
    }

    public void OnUserMigration()
    {
        DialogManager.OpenTakeoverCore_Publisher();
    }
    public void OnInvitationCode()
    {
        SingletonMonoBehaviour<WebView>.instance.OpenPage("/invitation", null);
    }

    public void OnSerialCode()
    {
        SingletonMonoBehaviour<WebView>.instance.OpenPage("/serial", null);
    }


    //イベントへ
    public void OnClickEvent()
    {
        // The quest counter is looked up under the fixed key npc005, and its event id is stored in
        // UserDataManager before sending, so the id is set whether the request succeeds or fails.
        var questCounter = DatabaseHelper.GetQuestCounter("npc005");

        UserDataManager.gEventId = questCounter.event_id;

        ApiEventQuestActive api = new ApiEventQuestActive();

        api.SendRequest(questCounter.event_id
            , () =>
             {
                // On success, the server time is copied for the event body before the UIEvent body
                // is opened.
                parts_body_event_New.gApiServerTime = ApiServerTime.Time;
                SingletonMonoBehaviour<TownUIManager>.instance.GetBodyManager("UIEvent").Open(false);
             }
            , () =>
             {
                // On failure, a one-button dialog reports that no event is currently running.
                DialogManager.OpenDialogOneButton("イベント"
                                                  , "開催中のイベントはありません。"
                                                  , "OK"
                                                  , null
                                                  , null);
             });
    }

    public void OnClickCharaMake()
    {
        // The flag is set before the scene load, so the character-make scene starts with it
        // already true.
        UICharacterMake.TOWN_CHARAMAKE_OPEN_FLAG = true;
        SceneManager.LoadCharaMake();
    }


    public void OnClickButton1()
    {
        // Each battle handler checks hasInstance first, so pressing these buttons outside a battle
        // does nothing.
        if( SingletonPhotonMonoBehaviour<BattleStage>.hasInstance == true )
        {
            SingletonPhotonMonoBehaviour<BattleStage>.instance.GetMaster();
        }
    }
    public void OnClickButton2()
    {
     
    }
    public void OnClickButton3()
    {
    
    }
    public void OnClickButton4()
    {
        // A scale of exactly zero resumes at 1, while any other scale, such as a slowed 0.5, is
        // set to 0 rather than restored.
        if( Time.timeScale == 0.0f )
        {
            Time.timeScale = 1;
        }
        else
        {
            Time.timeScale = 0;
        }
    }

    public void OnClickButton5()
    {
        if( SingletonPhotonMonoBehaviour<BattleStage>.hasInstance == true )
        {
            SingletonPhotonMonoBehaviour<BattleStage>.instance.Button5();
        }
    }
    public void OnClickButton6()
    {
        if( SingletonPhotonMonoBehaviour<BattleStage>.hasInstance == true )
        {
            SingletonPhotonMonoBehaviour<BattleStage>.instance.Button6();
        }
    }
    public void OnClickButton7()
    {
        if( SingletonPhotonMonoBehaviour<BattleStage>.hasInstance == true )
        {
            SingletonPhotonMonoBehaviour<BattleStage>.instance.Button7();
        }
    }
    public void OnClickButton8()
    {
        if( SingletonPhotonMonoBehaviour<BattleStage>.hasInstance == true )
        {
            SingletonPhotonMonoBehaviour<BattleStage>.instance.Button8();
        }
    }

}
