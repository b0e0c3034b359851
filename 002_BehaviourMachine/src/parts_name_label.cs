/*
 * A floating name label that follows a player object. Assigning playerSeed points the
 * LinkUIToWorld component at that object's transform, and SetName writes the text. Each
 * LateUpdateRun shows the text only while a player is assigned, toggling it only when its state
 * differs. Dispose hands this label to NameLabelManager.
 */
using UnityEngine;

/**
	parts_name_label
*/
public class parts_name_label
	: UIParts2 {

	PlayerSeed _PlayerSeed;
	public PlayerSeed playerSeed {
		set {
			_PlayerSeed = value;
			// ターゲットを変更
			if ( value != null ) {
				// A null assignment keeps the previous target, but LateUpdateRun then hides the
				// text.
				_LinkUIToWorld._TraLinkWorldTarget = value.transform;
			}
		}
	}

	[SerializeField] float	_OffsetY;
	[SerializeField] LinkUIToWorld	_LinkUIToWorld;

	[ReadOnly]
	[SerializeField]
	protected	string			_StrName;
	public void SetName ( string aLabel ) {

		_UILabelDic[ "lbl_txt" ].text = aLabel;

		if ( ( SceneManager._isTownScene ) || ( SceneManager._isBattleMapScene ) || ( TutorialBattleStage.instance ) ) {
			gameObject.SetActive( !false );
		}
	}

	/** override LateUpdate */
	protected override void LateUpdateRun () {
		base.LateUpdateRun();

		if ( _PlayerSeed == null ) {
			if ( _UILabelDic[ "lbl_txt" ].gameObject.activeSelf ) {
				_UILabelDic[ "lbl_txt" ].gameObject.SetActive( false );
			}
		}else {
			if ( !_UILabelDic[ "lbl_txt" ].gameObject.activeSelf ) {
				_UILabelDic[ "lbl_txt" ].gameObject.SetActive( true );
			}
		}
	}

	public void Dispose () {
		NameLabelManager.Dispose(this);
	}
}
