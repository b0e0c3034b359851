/*
 * Plays the wave progress banner between stages through a state field polled in Update. Each state
 * does one step and resets to none, and tween or coroutine completions set the next state.
 * StartWaveUI leads to a fade-in showing area and quest names, wave numbers, slider and marker for
 * fromNum. The animation state advances them to toNum. The end state fades out, resets the marker
 * and calls nextStageAction, then the per-player end actions for players 1 to 4 in order.
 */
using UnityEngine;
using System.Collections;
using System;

public class WaveUIController : MonoBehaviour {
    public UIWidget waveRoot;
    public UITexture bgWorldMap;
    public UILabel areaNameLabel;
    public UILabel questNameLabel;

    public UITexture areaIcon;
    public UILabel waveNumSon;
    public UILabel waveNumMom;

    public GameObject goalIcon;
    public GameObject bossIcon;
    public GameObject nowIcon;
    public UISlider waveSlider;

    public Action nextStageAction;

    //endActionが保存用 終了時順に呼ぶ
    private Action endAction1;
    private Action endAction2;
    private Action endAction3;
    private Action endAction4;

    MQuestMap mQuestMap;
    MQuest mQuest;

    /// <summary>
    /// The slider shows fromNum / bunboNum and waveNumMom shows bunboNum; e.g. 2 and 5 give 0.4.
    /// </summary>
    public float fromNum;
    public float toNum;
    public float bunboNum;
    public bool bossFlag;

    WaveController waveController;

    float addNowPositionX;

    enum WaveController
    {
        none,
        init,
        start,
        animation,
        end
    }


	// Use this for initialization
	void Start () {
     waveController = WaveController.none;
     waveRoot.alpha = 0.0f;

    }
	
	// Update is called once per frame
	void Update () {
        // Resetting to none in the same frame makes each step run only once.
        switch (this.waveController)
        {
            case WaveController.none:
                break;
            case WaveController.init:
                this.waveRoot.alpha = 0;
                waveController = WaveController.none;
                break;
            case WaveController.start:
                WaveUIAlphaStart();
                waveController = WaveController.none;
                break;
            case WaveController.animation:
                this.StartCoroutine(WaveAnimationStart());
                waveController = WaveController.none;
                break;
            case WaveController.end:
                WaveUIAlphaEnd();
                waveController = WaveController.none;
                break;
            default:
                break;
        }
	}


    IEnumerator WaveAnimationStart() {
        yield return new WaitForSeconds(0.7f);


        // The marker moves 400 / bunboNum per wave, 80 units when bunboNum is 5, over 0.5 s in
        // step with the slider.
        LeanTween.moveLocalX(this.nowIcon.gameObject, this.nowIcon.transform.localPosition.x + (400 / bunboNum), 0.5f);


        // On completion the shown number becomes toNum, and WaitSecGoEnd sets the end state half a
        // second later.
        LeanTween.value(waveSlider.gameObject, (float val) => { waveSlider.value = val; }, (fromNum / bunboNum), (toNum / bunboNum), 0.5f).setOnComplete(() => {

            this.waveNumSon.text = toNum.ToString();
            this.StartCoroutine(WaitSecGoEnd());
        });
        // The coroutine ends after one more frame; the tweens it started run on their own.
        yield return 0;
    }

    IEnumerator WaitSecGoEnd()
    {
        
        yield return new WaitForSeconds(0.5f);
        waveController = WaveController.end;
    }


    private void WaveUIAlphaStart()
    {
        this.waveNumSon.text = fromNum.ToString();
        this.waveNumMom.text = bunboNum.ToString();

        // Map and quest records are looked up once from the user data ids and reused on later
        // waves.
        if (mQuestMap == null)
        {
            mQuestMap = DatabaseHelper.GetQuestMap(UserDataManager._MapId);
        }
        
        areaNameLabel.text = mQuestMap.name;

        if (mQuest == null)
        {
            mQuest = DatabaseHelper.GetQuest(UserDataManager._AreaId, UserDataManager._QuestId);
        }

        questNameLabel.text = mQuest.name;


        if (bossFlag)
        {
            bossIcon.SetActive(true);
        }else
        {
            goalIcon.SetActive(true);
        }

       


        waveSlider.value = (fromNum / bunboNum);

        // Offset from the marker's current position: with bunboNum 5 and fromNum 2 it moves 160
        // units. The end fade resets it to (-200, 30.42, 0), so later waves start from that point.
        addNowPositionX = (400 / bunboNum) * fromNum;
        nowIcon.transform.localPosition = new Vector3(
            nowIcon.transform.localPosition.x + addNowPositionX,
            nowIcon.transform.localPosition.y,
            nowIcon.transform.localPosition.z);

        LeanTween.value(gameObject, delegate (float val) {
            waveRoot.alpha = val;
        }, 0.0f, 1.0f, 0.5f).setOnComplete(delegate () {
            waveController = WaveController.animation;
        });
    }
    private void WaveUIAlphaEnd()
    {
        LeanTween.value(gameObject, delegate (float val) {
            waveRoot.alpha = val;
        }, 1.0f, 0.0f, 0.5f).setOnComplete(delegate () {
            nowIcon.transform.localPosition = new Vector3(-200.0f, 30.42f, 0.0f);

            // ここにステージ1毎の演出を入れます
            if (nextStageAction != null)
            {
                nextStageAction();
            }

            if (endAction1 != null)
            {
                endAction1();
            }
            if (endAction2 != null)
            {
                endAction2();
            }
            if (endAction3 != null)
            {
                endAction3();
            }
            if (endAction4 != null)
            {
                endAction4();
            }
        });
    }

    public void StartWaveUI()
    {
        this.waveRoot.alpha = 0.0f;
        waveController = WaveController.start;
    }




    public void SetDelegate(Action endAction, PlayerCharacter player) {

        // Only player numbers 1 to 4 are stored; any other number is ignored, and a repeat call
        // for the same player replaces its earlier action.
        switch (player.playerNumber) {
            case 1:
                this.endAction1 = endAction;
                break;
            case 2:
                this.endAction2 = endAction;
                break;
            case 3:
                this.endAction3 = endAction;
                break;
            case 4:
                this.endAction4 = endAction;
                break;
            default:
                break;
        }
    }

}
