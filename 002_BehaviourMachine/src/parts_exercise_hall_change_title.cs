/*
 * Lists the player's owned titles as plates in a scrolling grid, lets the player pick one, and
 * sends the choice to the server. Enabling sets a state that UpdateRun acts on one frame later to
 * build the plates. Disabling destroys the plates and hides the exec button. The plate order is a
 * leading plate marked with SetTakeOver, then the currently selected title with an equip icon,
 * then every unselected title. Tapping a plate calls PushTitle, which highlights it and arms the
 * exec button. PushExecButton then sends the request and, on success, broadcasts the new name and
 * rebuilds the list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class parts_exercise_hall_change_title : UIParts2 {
	/// <summary>
	/// init means rebuild the plates on the next UpdateRun. selectMode only falls back to none.
	/// </summary>
	enum ChangeTitleState{
		none,
		init,
		selectMode,
	};
	/// <summary>
	/// This label identifies the exec button in the HalfAlphaExecButton and SetExecButton calls to
	/// TownUIManager.
	/// </summary>
	const string hideExecButtonName = "決定";

	public UIGrid grid;
	public GameObject titlePlate;
	private UIScrollView scrollView;
	List<GameObject> titlePlateList = new List<GameObject>();
	public GameObject arrowObject;
	public int selectTitleId;
	ChangeTitleState titleState = ChangeTitleState.none;
	/// <summary>
	/// Master title rows are loaded once in AwakeRun. A plate's name and about text are found here
	/// by title id.
	/// </summary>
	IList<MTitle> mtitles;

	/// <summary>
	/// Plates are built from UpdateRun, not directly from OnEnableRun or the success dialog. init
	/// runs TitlePlateInstance exactly once and then returns to none, so the grid is not rebuilt
	/// every frame.
	/// </summary>
	protected override void UpdateRun () {
		base.UpdateRun ();
		switch (titleState) {
			case ChangeTitleState.none:
				break;

			case ChangeTitleState.init:
				TitlePlateInstance ();
				titleState = ChangeTitleState.none;
				break;

			case ChangeTitleState.selectMode:
				titleState = ChangeTitleState.none;
				break;

			default:
				break;
		}
	}

	protected override void AwakeRun ()
	{
		base.AwakeRun ();
		mtitles = DatabaseHelper.GetTitles ();
		grid = _UIGridDic ["Grid"];
		scrollView = grid.GetComponent<UIScrollView>();
	}

	protected override void OnEnableRun ()
	{
		base.AwakeRun ();
		titleState = ChangeTitleState.init;
		// Clearing the pick means the exec button has nothing chosen until PushTitle runs again.
		selectTitleId = 0;
	}

	protected override void OnDisableRun ()
	{
		base.OnDisableRun ();
		// The plates are destroyed on disable so that the next enable, which rebuilds them, does
		// not add a second set.
		DeleteTitleList ();
		SingletonMonoBehaviour<TownUIManager>.instance.HideExecButton();
	}

	void DeleteTitleList(){
		// The list is emptied before the grid children are destroyed. Destroy takes effect at the
		// end of the frame, and the rebuild waits for a later UpdateRun.
		titlePlateList.Clear ();
		foreach (Transform t in grid.transform) {
			Destroy (t.gameObject);
		}	
	}

	void TitlePlateInstance (){
		// The leading plate always sits at index 0, so the title plates start at index 1.
		titlePlateList.Add (Instantiate (titlePlate)as GameObject);
		TitlePlate nowTitle = titlePlateList[0].GetComponent<TitlePlate>();
		nowTitle.SetTakeOver();
		titlePlateList [0].transform.parent = grid.transform;
		titlePlateList [0].transform.localScale = Vector3.one;
		nowTitle.changeTitleTop = this;

		var hasSelected = false;
		// The exec button starts half transparent. It is only armed once PushTitle registers its
		// handler.
		SingletonMonoBehaviour<TownUIManager>.instance.HalfAlphaExecButton(hideExecButtonName);
		for (int i = 0; i < UserDataManagerBase.t_user_title.Length; i++) {
			if (UserDataManagerBase.t_user_title [i].selected == 1) {
				hasSelected = true;
				titlePlateList.Add (Instantiate (titlePlate) as GameObject);
				// The selected title's plate is read from index 1, right after the leading plate.
				TitlePlate nowSelectPlate = titlePlateList[1].GetComponent<TitlePlate>();
				titlePlateList [1].transform.parent = grid.transform;
				titlePlateList [1].transform.localScale = Vector3.one;
				titlePlateList [1].GetComponent<TitlePlate> ().changeTitleTop = this;
				// The title's text comes from a linear search of mtitles. If the title id is not
				// in mtitles, the plate's text is left unset.
				for (int j = 0; j < mtitles.Count; j++) {
					if (mtitles [j].id == UserDataManagerBase.t_user_title [i].title_id) {
						nowSelectPlate.SetNameTextId (mtitles [j].name,mtitles [j].about, UserDataManagerBase.t_user_title [i].title_id);
						nowSelectPlate.SetEquipIcon ();
					}
				}
			}
		}

		List<TUserTitle> plusPlateList = new List<TUserTitle> ();
		for (int i = 0; i < UserDataManagerBase.t_user_title.Length; i++) {
			if (UserDataManagerBase.t_user_title [i].selected != 1) {
				plusPlateList.Add (UserDataManagerBase.t_user_title [i]);
			}
		}

		for (int i = 0; i < plusPlateList.Count; i++) {
			// k is the titlePlateList index of the plate just added: one past the leading plate,
			// plus one more when a selected plate exists. For example, with hasSelected true and i
			// = 0, k = 2.
			int k = i + 1;
			if (hasSelected) {
				k = i + 2;
			}
			if (plusPlateList [i].selected != 1) {
				titlePlateList.Add (Instantiate (titlePlate) as GameObject);
				TitlePlate titlePlateInfo = titlePlateList [k].GetComponent<TitlePlate> ();
				titlePlateList [k].transform.parent = grid.transform;
				titlePlateList [k].transform.localScale = Vector3.one;
				titlePlateList [k].GetComponent<TitlePlate> ().changeTitleTop = this;
				for (int j = 0; j < mtitles.Count; j++) {
					if (mtitles [j].id == plusPlateList [i].title_id) {
						titlePlateInfo.SetNameTextId (mtitles [j].name,mtitles [j].about, plusPlateList [i].title_id);
					}
				}
			}
		}

		grid.repositionNow = true;
		grid.repositionNow = false;
		// The plates are activated only after the coroutine's delay, together with the scroll
		// reset.
		StartCoroutine (GridRepositionNow ());
	}

	System.Collections.IEnumerator GridRepositionNow()
	{
		// After half a second the scroll view is reset, and then every plate in titlePlateList is
		// switched on.
		yield return new WaitForSeconds (0.5f);
		scrollView.ResetPosition ();

		foreach (var titlePlate in titlePlateList) {
			titlePlate.SetActive(true);
		}
	}

	/// <summary>
	/// The current titleName is sent under the key "name" through the "OnTitleChange" RPC to
	/// PhotonTargets.All, which includes the sending client.
	/// </summary>
	void CallTitleChange(PlayerCharacter character) {
		Dictionary<string, object> properties = new Dictionary<string, object>();
		properties ["name"] = UserDataManagerBase.t_user.titleName;
		character.photonView.RPC("OnTitleChange", PhotonTargets.All, properties);
	}

	/// <summary>
	/// Stores the tapped id and shows selectYesBG on each plate whose id matches and selectNoBG on
	/// every other plate. It also registers PushExecButton on the exec button, once per plate in
	/// the loop.
	/// </summary>
	public void PushTitle(int id)
	{
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 3);

		selectTitleId = id;
		for(int i = 0;i < titlePlateList.Count;i++){
			var tp = titlePlateList[i].GetComponent<TitlePlate>();
			if(id == tp.id){
				tp.selectYesBG.SetActive(true);
				tp.selectNoBG.SetActive(false);
			}else{
				tp.selectYesBG.SetActive(false);
				tp.selectNoBG.SetActive(true);
			}
			SingletonMonoBehaviour<TownUIManager>.instance.SetExecButton(hideExecButtonName, PushExecButton);
		}
	}

	public void PushExecButton()
	{
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(SoundManager.SEID.SE_button);

		// selectTitleId is sent to the server. The first callback handles success and the second
		// handles failure.
		var request = new ApiExerciseTitle();
		request.SendRequest(selectTitleId, () => {
			// Both dialog callbacks broadcast the new name, copy it into the local player's seed,
			// and set init to rebuild the list. The second callback also dims the exec button
			// again.
			DialogManager.OpenDialogOneButton(
				UserDataManagerBase.t_user.title + UserDataManagerBase.t_user.name, 
				"“称号”を変更しました",
				 "確認", () => {
					SingletonMonoBehaviour<SoundManager>.instance.PlaySE(SoundManager.SEID.SE_button);
					CallTitleChange(PlayerCharacter.LocalPlayer);
					PlayerCharacter.LocalPlayer.seed.playerName = UserDataManagerBase.t_user.titleName;

					//再描画
					DeleteTitleList();
					titleState = ChangeTitleState.init;
					return;
				}, () => {
					SingletonMonoBehaviour<SoundManager>.instance.PlaySE(SoundManager.SEID.SE_button);
					SingletonMonoBehaviour<TownUIManager>.instance.HalfAlphaExecButton (hideExecButtonName);
					CallTitleChange(PlayerCharacter.LocalPlayer);
					PlayerCharacter.LocalPlayer.seed.playerName = UserDataManagerBase.t_user.titleName;

					//再描画
					DeleteTitleList();
					titleState = ChangeTitleState.init;
					return;
			});
			return;
		}, () => {
			// On failure only a sound and a dialog are shown. selectTitleId and the highlighted
			// plate stay as they were.
			SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 2);
			DialogManager.OpenDialogOneButton("称号付け替え", "称号変更に失敗しました。", "OK", ()=>{
				SingletonMonoBehaviour<SoundManager>.instance.PlaySE(SoundManager.SEID.SE_button);
				return;
			}, () => {
				SingletonMonoBehaviour<SoundManager>.instance.PlaySE(SoundManager.SEID.SE_button);
				return;
			});
			return;
		});

	}

}
