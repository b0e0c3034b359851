/*
 * Plays one novel line in a speech balloon and reports back when the player taps past it. Play
 * stores the MTownNovel entry and sets the init state. Update then runs one step per state,
 * resetting the state first so each step runs once. Init hides and positions the balloon, and
 * PlayingCoroutine polls touches every frame. On its first pass it calls FukidashiLogic, which
 * picks the tail, grows the balloon and starts FukidashiRoutine to type the text. A first tap
 * shows the full text, a later tap sets the end state, and End stops both coroutines and fires the
 * completion callback.
 */
using System.Collections;
using UnityEngine;

public class NovelTalkMessage : MonoBehaviour
{
	/// <summary>
	/// ステートの種類
	/// </summary>
	private enum NovelTalkMessageState
    {
		none,
		init,
		playing,
		skip,
		end,
	}

	/// <summary>
	/// しっぽ
	/// </summary>
	public GameObject leftTail;
	public GameObject rightTail;

	public GameObject fukidashiParent;

    public GameObject serifBG;

    /// <summary>
    /// npcの名前ラベル
    /// </summary>
    public UILabel npcNameLabel;

	/// <summary>
	/// 吹き出しラベル
	/// </summary>
	public UILabel speechLabel;

    /// <summary>
    /// 文章表示速度
    /// </summary>
    private float textSpeed = 0.05f;

	/// <summary>
	/// ステート
	/// </summary>
	private NovelTalkMessageState talkMessageState = NovelTalkMessageState.none;
	/// <summary>
	/// ノベルClass
	/// </summary>
	private MTownNovel execMTownNovel;

	/// <summary>
	/// 一文字ずつ喋る実行Coroutine
	/// </summary>
	private Coroutine playingRoutine;

	/// <summary>
	/// ふきだしの出現表示Coroutine
	/// </summary>
	private Coroutine fukidashiRoutine;

	/// <summary>
	/// タッチした回数
	/// </summary>
	private int touchCount = 0;

	/// <summary>
	/// 文章表示が終わったかどうか
	/// </summary>
	private bool textStreamEnd;

	/// <summary>
	/// この吹き出し終了時のイベント
	/// </summary>
	private System.Action onComplete;

	/// <summary>
	/// Runs Init before any Play, while execMTownNovel is still null, so only the hiding part
	/// applies.
	/// </summary>
	private void Awake()
	{
		Init();
	}

    /// <summary>
    /// ステート別ロジック
    /// </summary>
    private void Update()
	{
		switch (talkMessageState)
		{
			case NovelTalkMessageState.none:
				break;
			case NovelTalkMessageState.init:
				Init();
				// Playing starts on the frame after Init.
				talkMessageState = NovelTalkMessageState.playing;
				break;
			case NovelTalkMessageState.playing:
				talkMessageState = NovelTalkMessageState.none;
				Playing();
				break;
			case NovelTalkMessageState.skip:
				talkMessageState = NovelTalkMessageState.none;
				break;
			case NovelTalkMessageState.end:
				talkMessageState = NovelTalkMessageState.none;
				End();
				break;
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	private void Init()
	{
        // The balloon starts hidden at scale zero so the tail tweens can grow it from nothing.
        fukidashiParent.gameObject.SetActive(false);
        leftTail.gameObject.SetActive(false);
        rightTail.gameObject.SetActive(false);
        fukidashiParent.transform.localScale = new Vector3(0f, 0f, 1);
        npcNameLabel.text = string.Empty;

        touchCount = 0;
		textStreamEnd = false;

        if(execMTownNovel != null)
        {
            // Both left positions share one layout and both right positions share another. An
            // unknown value reports an error and leaves the layout unset.
            switch ((NovelNpcPosition)execMTownNovel.position)
            {
                case NovelNpcPosition.off_screen_left:
                    fukidashiParent.transform.localPosition = new Vector3(0, 470, 0);
                    serifBG.transform.localPosition = new Vector3(260, 0f, 0f);
                    break;
                case NovelNpcPosition.in_screen_left:
                    fukidashiParent.transform.localPosition = new Vector3(0, 470, 0);
                    serifBG.transform.localPosition = new Vector3(260, 0f, 0f);
                    break;
                case NovelNpcPosition.in_screen_right:
                    fukidashiParent.transform.localPosition = new Vector3(320, 470, 0);
                    serifBG.transform.localPosition = new Vector3(-240, 0f, 0f);
                    break;
                case NovelNpcPosition.off_screen_right:
                    fukidashiParent.transform.localPosition = new Vector3(320, 470, 0);
                    serifBG.transform.localPosition = new Vector3(-240, 0f, 0f);
                    break;
                default:
                    Debug.LogError("TownNovelNpc SetMovePosition 規定外のposition = " + execMTownNovel.position);
                    TownNovelManager.ErrorNovel();
                    return;
            }
        }
    }

    /// <summary>
    /// 一文字ずつ喋る実行
    /// </summary>
    private void Playing()
    {
        // Only End clears playingRoutine, so a second start without End is treated as an error and
        // stops the novel.
        if(playingRoutine == null)
        {
            playingRoutine = StartCoroutine(PlayingCoroutine());
        }
        else
        {
            Debug.LogError("NovelTalkMessage playingRoutine がnullじゃ無かった");
            talkMessageState = NovelTalkMessageState.none;
            TownNovelManager.ErrorNovel();
            StopCoroutine(playingRoutine);
            playingRoutine = null;
            return;
        }
    }
	
	private IEnumerator PlayingCoroutine()
	{
		var firstFlag = false;
		while (true)
		{

			// Only a single-finger touch counts. Each touch that ends adds one, and once the text
			// has finished streaming it requests End.
			if (Input.touchCount == 0x1)
			{
				foreach (Touch touch in Input.touches)
				{
                    if (touch.phase == TouchPhase.Ended)
                    {
                        ++touchCount;
                        if (textStreamEnd)
                        {
                            talkMessageState = NovelTalkMessageState.end;
                        }
                    }
				}
			}

			// The balloon logic runs once, on the coroutine's first frame; after that the loop
			// only polls touches.
			if (firstFlag == false)
			{
				firstFlag = true;
				FukidashiLogic();
			}
			yield return 0;
		}
	}
	
	/// <summary>
	/// 吹き出しの出現ロジック
	/// </summary>
	private void FukidashiLogic()
    {
        switch ((NovelNpcPosition)execMTownNovel.position)
        {
            case NovelNpcPosition.off_screen_left:
                SetLeftTail();
                break;
            case NovelNpcPosition.in_screen_left:
                SetLeftTail();
                break;
            case NovelNpcPosition.in_screen_right:
                SetRightTail();
                break;
            case NovelNpcPosition.off_screen_right:
                SetRightTail();
                break;
            default:
                break;
        }

        // A null or empty speech skips the balloon and ends the line on the next Update.
        if (execMTownNovel.speech == null || execMTownNovel.speech == string.Empty)
        {
            talkMessageState = NovelTalkMessageState.end;
            return;
        }

        var speechFixText = SpeechTextFix(execMTownNovel.speech);
		
		npcNameLabel.text = execMTownNovel.npc_name;

		fukidashiRoutine = StartCoroutine(FukidashiRoutine(speechFixText));
        fukidashiParent.SetActive(true);
    }

    /// <summary>
    /// Shows prefixes of growing length, one per textSpeed wait, until every prefix is shown or a
    /// touch is counted. Either way the full text is then set, and textStreamEnd marks it done.
    /// </summary>
    private IEnumerator FukidashiRoutine(string speechFixText)
    {
        var fixTextLength = speechFixText.Length;
        var messageCount = 1;
        while (fixTextLength >= messageCount && touchCount == 0)
        {
            speechLabel.text = speechFixText.Substring(0, messageCount);
            ++messageCount;
            yield return new WaitForSeconds(textSpeed);
        }

        speechLabel.text = speechFixText;
        textStreamEnd = true;
    }
	
	/// <summary>
	/// 同じページ内の改行を戻す
	/// </summary>
	private string SpeechTextFix(string speechText)
	{
		return Command_SetMessage.ReplaceFunction(speechText, false, false);
	}

	/// <summary>
	/// Sets novelEndFlag on the entry and hides the object. Stops and clears both coroutines so a
	/// later Play starts fresh, then calls onComplete at most once.
	/// </summary>
	private void End()
    {
        execMTownNovel.novelEndFlag = true;
        gameObject.SetActive(false);
        fukidashiParent.SetActive(false);
		npcNameLabel.text = string.Empty;

		if (playingRoutine != null)
		{
			StopCoroutine(playingRoutine);
			playingRoutine = null;
		}

		if (fukidashiRoutine != null)
		{
			StopCoroutine(fukidashiRoutine);
			fukidashiRoutine = null;
		}

		if (onComplete != null)
		{
			onComplete();
			onComplete = null;
		}
	}

	/// <summary>
	/// 再生
	/// </summary>
	public void Play(MTownNovel mTownNovel, System.Action onComplete = null)
    {
		// Activating the object lets Update run the init state on the next frame; the callback
		// replaces any earlier one.
		execMTownNovel = mTownNovel;
		talkMessageState = NovelTalkMessageState.init;
		this.onComplete = onComplete;
		gameObject.SetActive(true);
    }

    /// <summary>
    /// Grows X to 1.05 over 0.2 s, then settles it to 1 over 0.15 s. Y follows the same curve but
    /// negative, so the balloon is drawn flipped vertically.
    /// </summary>
    private void SetLeftTail()
    {
        leftTail.gameObject.SetActive(true);
        rightTail.gameObject.SetActive(false);
        LeanTween.value(fukidashiParent, (float val) =>
        {
            fukidashiParent.transform.SetLocalScaleX(val);
        }, 0f, 1.05f, .2f).setOnComplete(() =>
        {
            LeanTween.value(fukidashiParent, (float val) =>
            {
                fukidashiParent.transform.SetLocalScaleX(val);
            }, 1.05f, 1f, .15f);
        });

        LeanTween.value(fukidashiParent, (float val) =>
        {
            fukidashiParent.transform.SetLocalScaleY(val);
        }, 0f, -1.05f, .2f).setOnComplete(() =>
        {
            LeanTween.value(fukidashiParent, (float val) =>
            {
                fukidashiParent.transform.SetLocalScaleY(val);
            }, -1.05f, -1f, .15f);
        });
    }

    /// <summary>
    /// Same scale animation as SetLeftTail; only the active tail differs.
    /// </summary>
    private void SetRightTail()
    {
        leftTail.gameObject.SetActive(false);
        rightTail.gameObject.SetActive(true);
        LeanTween.value(fukidashiParent, (float val) =>
        {
            fukidashiParent.transform.SetLocalScaleX(val);
        }, 0f, 1.05f, .2f).setOnComplete(() =>
        {
            LeanTween.value(fukidashiParent, (float val) =>
            {
                fukidashiParent.transform.SetLocalScaleX(val);
            }, 1.05f, 1f, .15f);
        });

        LeanTween.value(fukidashiParent, (float val) =>
        {
            fukidashiParent.transform.SetLocalScaleY(val);
        }, 0f, -1.05f, .2f).setOnComplete(() =>
        {
            LeanTween.value(fukidashiParent, (float val) =>
            {
                fukidashiParent.transform.SetLocalScaleY(val);
            }, -1.05f, -1f, .15f);
        });
    }
}
