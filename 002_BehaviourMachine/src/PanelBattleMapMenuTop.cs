/*
 * Runs a map menu made of a main panel and two sub-panels by switching GameObjects on and off.
 * Awake wires each button's NGUI onClick to a handler. A background trigger object is shown with
 * the main menu, and its button runs the same toggle as the back-game button. Closing the main
 * menu also hides both sub-panels, so reopening it shows only the main panel. The yes button of
 * the back-to-town panel sends a quest retire request, and on success it exits the quest and loads
 * a scene.
 */
using UnityEngine;

public class PanelBattleMapMenuTop : MonoBehaviour {

    //ボタン。
    public UIButton _showMenuButton;
    public UIButton _showRewordMenuButton;
    public UIButton _rewordMenuBackButton;
    public UIButton _showPasswordButton;
    public UIButton _showbackTownMenuButton;
    public UIButton _backTownMenuYesButton;
    public UIButton _backTownMenuNoButton;
    public UIButton _backGameButton;
    public UIButton _backgroundTriggerButton;

    public GameObject _menuObject;
    public GameObject _backTownMenuObject;
    public GameObject _rewordMenuObject;
    public GameObject _backgroundTriggerObject;

    void Awake() {
        // Buttons left unassigned in the inspector are skipped by AddBtnDelegate, so they simply
        // get no handler.
        AddBtnDelegate(_showMenuButton, OnShowMenuButton);
        AddBtnDelegate(_showRewordMenuButton, OnShowRewordMenuButton);
        AddBtnDelegate(_rewordMenuBackButton, OnRewordMenuBackButton);
        AddBtnDelegate(_showPasswordButton, OnShowPasswordButton);
        AddBtnDelegate(_showbackTownMenuButton, OnShowbackTownMenuButton);
        AddBtnDelegate(_backTownMenuYesButton, OnBackTownMenuYesButton);
        AddBtnDelegate(_backTownMenuNoButton, OnBackTownMenuNoButton);
        AddBtnDelegate(_backGameButton, OnBackGameButton);
        AddBtnDelegate(_backgroundTriggerButton, OnBackgroundTriggerButton);
    }

    public void OnShowMenuButton() {
        SoundManager.instance.PlaySE(1, 1);
        ChangeMenuActive();
    }

    private void OnShowRewordMenuButton() {
        SoundManager.instance.PlaySE(1, 1);
        ChangeSecondMenuActive(_rewordMenuObject);
    }

    private void OnRewordMenuBackButton() {
        // This uses the same toggle as the open button, without the sound, so it hides the reward
        // panel when it is shown and shows it otherwise.
        ChangeSecondMenuActive(_rewordMenuObject);
    }

    private void OnShowPasswordButton() {
    }

    private void OnShowbackTownMenuButton() {
        ChangeSecondMenuActive(_backTownMenuObject);
    }

    private void OnBackTownMenuYesButton() {
        //ここにタウンに帰る処理。
        new ApiQuestRetire().SendRequest(
            delegate() {
                UserDataManager.instance.ExitQuest();
                SceneManager.LoadLoginBonusCheck(null);
            },
            delegate() {
            });
    }

    private void OnBackTownMenuNoButton() {
        // This hides just the sub-panel; the main menu and the background trigger stay open.
        HideMenu(_backTownMenuObject);
    }

    private void OnBackGameButton() {
        ChangeMenuActive();
    }

    private void OnBackgroundTriggerButton() {
        ChangeMenuActive();
    }

    private void ChangeMenuActive() {
        // The main menu's own active flag decides the direction, so the show button, the back-game
        // button and the background trigger all open or close it in turn.
        if (_menuObject.activeSelf) {
            _backgroundTriggerObject.SetActive(false);
            HideMenu(_rewordMenuObject);
            HideMenu(_backTownMenuObject);
            HideMenu(_menuObject);
        } else {
            _backgroundTriggerObject.SetActive(true);
            ShowMenu(_menuObject);
        }
    }

    private void ChangeSecondMenuActive(GameObject menu) {
        if (menu.activeSelf) {
            HideMenu(menu);
        } else {
            ShowMenu(menu);
        }
    }

    private void ShowMenu(GameObject menu) {
        menu.SetActive(true);
    }

    private void HideMenu(GameObject menu) {
        menu.SetActive(false);
    }

    private void AddBtnDelegate(UIWidgetContainer wiget, EventDelegate.Callback callback) {
        // Null or non-button widgets are passed over without error.
        if (wiget != null && wiget is UIButton) {
            UIButton button = (UIButton)wiget;
            EventDelegate.Add(button.onClick, callback);
        }
    }
}
