/*
 * Numbered selection marker for equipment picked in multi-select. SetSelect plays a sound and
 * records the original parent once. It makes sure a UIWidget exists at depth 6 and reparents the
 * marker under the target's parent at the reset transform. Then it deactivates and reactivates the
 * object after enabling the widget. Dispose returns the marker to the original parent and hides
 * it. The label shows either the list size when SetNumber is called, or, through
 * UpdateSelectNumber, the one-based position of setSelectId in the shared list.
 */
using UnityEngine;
using System.Collections.Generic;

public class parts_multiple_select_icon : UIParts2 {
	public Transform _TraParentOri;
	public Transform _TraTarget;
	UIWidget _UIWidget;

	public int number = 0;
	public long setSelectId = 0;

	public UILabel selectNumberLabel;
	public List<TUserEquip> selectTUserEquipList = new List<TUserEquip>();

	protected override void AwakeRun(){
		base.AwakeRun ();

		// The index is parsed from the GameObject name after a wait on GameCoreRoot; for example,
		// "parts_multiple_select_icon_3" gives 3.
		CoroutineExtensions.WaitThenCallbackRoutine( SingletonExecInEditNoUpdate<GameCoreRoot>.instance, () => {
			number = ( gameObject.name.Replace( "parts_multiple_select_icon_", string.Empty ) ).ToInt();
		} );
	}

	public void SetSelectTUserEquipList(List<TUserEquip> selectTUserEquipList){
		// Stores the caller's list reference, so later changes to that list show up in SetNumber
		// and UpdateSelectNumber.
		this.selectTUserEquipList = selectTUserEquipList;
	}

	public void SetSelect( UIParts2 aUIParts2 ) {
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 3);

		if( ! _TraParentOri ) _TraParentOri = transform.parent;
		enabled = true;

		if( ! _UIWidget )  _UIWidget = GetComponent<UIWidget>();
		if( ! _UIWidget )  _UIWidget = gameObject.AddComponent<UIWidget>();

		_UIWidget.depth = 6;
		_TraTarget = aUIParts2.transform.parent;
		transform.parent = _TraTarget;
		transform.ResetTransform();
		gameObject.SetActive( false );
		_UIWidget.enabled = true;
		gameObject.SetActive( true );
	}

	public void Dispose() {
		if( _TraParentOri != null ) transform.parent = _TraParentOri;
		gameObject.SetActive( false );
	}

	public void SetNumber(long id){
		setSelectId = id;
		SetSelectNumberLabel( selectTUserEquipList.Count );
	}

	public void SetSelectNumberLabel(int selectNumber){
		selectNumberLabel.text = selectNumber.ToString();
	}

	public void UpdateSelectNumber(){
		for( int i=0; i < selectTUserEquipList.Count; ++i ){
			// For example, an id at index 2 makes the label read 3. If the id is absent, the label
			// stays as it was.
			if( selectTUserEquipList[i].id == setSelectId ){
				selectNumberLabel.text = (i+1).ToString();
			}
		}
	}
}
