/*
 * Controls the in-battle menu dialog. Awake looks up its buttons and count labels by child path,
 * then shows the four debug buttons only in development builds. Enabling the dialog sets the drop
 * count label to zero. Its handlers hide the dialog, play a sound, toggle the SHOW_CHAIN
 * preference, or call QuestManager.BattleClear with false and then load the battle map scene.
 */
using UnityEngine;

public class BattleMenuDialog : MonoBehaviour
{
    private UIButton _UIButtonBackToGame;
    private UIButton _UIButtonCheckDropItem;

    private UILabel _UILabelCoinCount;
    private UILabel _UILabelDropCount;

    public GameObject _GoRetireDialog;

    public GameObject _GoBtnChain;
    public GameObject _GoBtnSmokeFx;
    public GameObject _GoBtnHitFx;
    public GameObject _GoBtnForceClear;
    //==========================================================================
    private void Awake()
    {
        // Child paths must match the prefab hierarchy; a missing child makes Find return null and
        // the GetComponent call throw.
        _UIButtonBackToGame = transform.Find("btn_back_to_game").GetComponent<UIButton>();

        _UIButtonCheckDropItem = transform.Find("drop_root/btn_check_drop_item").GetComponent<UIButton>();

        _UILabelCoinCount = transform.Find("coin_root/count").GetComponent<UILabel>();
        _UILabelDropCount = transform.Find("drop_root/count").GetComponent<UILabel>();

        if (BuildEnvironment.isDevelopBuild)
        {
            SetBtnActive(true);
        }
        else
        {
            SetBtnActive(false);
        }
    }
    //==========================================================================
    private void OnEnable()
    {
        // Runs on every activation, so the drop count reads 0 each time the dialog opens.
        _UILabelDropCount.text = "0";
    }
    //==========================================================================
    public void OnClickBackToGame()
    {
        SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 2);

        gameObject.SetActive(false);
    }
    //==========================================================================
    private void OnClickRetire()
    {
        SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);

        QuestManager.Instance.BattleClear(false);
        SceneManager.LoadBattleMapScene();
    }
    //==========================================================================
    private void OnClickCheckDropItem()
    {
        gameObject.SetActive(false);
    }
    //==========================================================================
    public void OnClickChain()
    {
        // An unset preference defaults to 1, so the first click stores 0; any positive value
        // becomes 0, and zero or below becomes 1.
        int value = PlayerPrefs.GetInt("SHOW_CHAIN", 1);
        if (value > 0)
        {
            value = 0;
        }
        else
        {
            value = 1;
        }

        PlayerPrefs.SetInt("SHOW_CHAIN", value);
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    private void SetBtnActive(bool active)
    {
        // All four references must be assigned in the Inspector; a null one throws here during
        // Awake.
        _GoBtnChain.SetActive(active);
        _GoBtnSmokeFx.SetActive(active);
        _GoBtnHitFx.SetActive(active);
        _GoBtnForceClear.SetActive(active);
    }
}
