/*
 * A name label for a non-player object: SetNpc points the world-follow link at the given object's
 * transform and writes the name.
 */
using UnityEngine;


/**
	parts_name_npc_label
*/

public class parts_name_npc_label
	: UIParts2 {

	public LinkUIToWorld _LinkUIToWorld;
 	protected UILabel _name_label;



	/** ギミック用の表示ラベル登録. */
	public void SetNpc (GameObject npcObject, string name) {

		this._LinkUIToWorld._TraLinkWorldTarget = npcObject.transform;

		// ラベルの表示
		_UILabelDic[ "lbl_txt" ].text = name;
	}



}
