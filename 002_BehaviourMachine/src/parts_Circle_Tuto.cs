/*
 * Pointer that hovers above the local player in UI space and turns its arrow toward a target
 * object, looked up as an NPC by name; a guide element follows the arrow at a fixed offset. It
 * starts hidden and shows itself only once a target is set, and Update does nothing while hidden.
 */
using UnityEngine;

public class parts_Circle_Tuto : SingletonMonoBehaviour<parts_Circle_Tuto> {

	
	public Transform _guide_root;
	public UILabel _guide_label;
	public Transform _arrow;
	public GameObject _target;
	Vector3 _arrow_guide_pos_diff;

	void Start()
	{
		if(_arrow != null && _guide_root != null)
		{
			Transform myt = _arrow.transform;
			Transform guidet = _guide_root.transform;
			// Stores the guide's offset from the arrow so Update can move both together.
			_arrow_guide_pos_diff   = guidet.position - myt.position;
		}

		Hide();
	}

	void Update()
	{
		if(_target != null && _arrow != null)
		{
			Transform myt = _arrow.transform;
			Transform guidet = _guide_root.transform;
			if(PlayerCharacter.LocalPlayer != null)
			{
				Transform player_t = PlayerCharacter.LocalPlayer.transform;
				Vector3 player_ui_pos = FukidashiButton.WorldToUI( player_t.position, null );
				// Places the arrow 200 units above the player, scaled by the UI root's x scale.
				myt.position = player_ui_pos + new Vector3(0f, 200f * UIRootScale.scale.x, 0f );
				guidet.position = myt.position + _arrow_guide_pos_diff;
				Transform target_t = _target.transform;
				Vector3 my_pos = myt.position;
				Vector3 target_ui_pos = FukidashiButton.WorldToUI( target_t.position, null );
				float xDiff = my_pos.x -  target_ui_pos.x;
				float yDiff = my_pos.y - target_ui_pos.y;
				// Angle of the vector from target to arrow plus 90: with the target straight
				// below, atan2 gives 90, so the arrow's z angle becomes 180.
				float myDegree = Mathf.Atan2(yDiff, xDiff) * Mathf.Rad2Deg +90;

				_arrow.transform.SetLocalEulerAnglesZ(myDegree);
			}
		}
	}

	public void SetNpcTarget( string npcName )
	{
		if( SingletonMonoBehaviour<TownCreateNpc>.instance != null )
		{
			// Without a TownCreateNpc instance the previous _target is kept.
			_target = SingletonMonoBehaviour<TownCreateNpc>.instance.GetNpcByName( npcName );
		}

		//targetがnullならHideして始まるべき処理。
		if( _target != null )
		{
			Show();
		}
		else
		{
			Hide();
		}
	}

	public void Show()
	{
		gameObject.SetActive( true );
	}
	public void Hide()
	{
		gameObject.SetActive( false );
	}
}
