/*
 * An item box drop that bounces through DropItemFx, then opens and flies into the header drop
 * counter. Show picks the normal or rare look, sets the start height and queues an end callback.
 * When the bounce settles, the handler added in OnEnable starts StartBoxOpenFx, which plays the
 * open animation, waits for the Get_itemBox02 state and then runs ItemBoxSuction. The suction arcs
 * the box to the local player and then to the header label, shows the icon effect, counts the drop
 * and triggers the animator's next step.
 */
using UnityEngine;
using System.Collections;

public class ItemBoxFx : DropItemFx
{
	#region Sub Object
	public GameObject _uiNormal;
	public GameObject _uiRare;
	public GameObject _shadow; //影
	#endregion

	public Animator _fxAnim;

	public enum BoxType
	{
		normal = 0,
		rare,
	}

	public BoxType _type;

	public void Show(BoxType type, float height, System.Action endCallback = null)
	{
		_type = type;
		_y = height;
		
		if(type == BoxType.rare) 
		{
			_uiNormal.SetActive(false);
			_uiRare.SetActive(true);
			_shadow.SetActive(true);
		} 
		else 
		{
			_uiNormal.SetActive(true);
			_uiRare.SetActive(false);
			_shadow.SetActive(true);
		}

		_fxAnim.gameObject.SetActive(false);

		if(endCallback != null)
		{
			_endAction += endCallback;
		}

		SoundManager.instance.PlaySE(2, 17, notPlaySoundTime : 0.05f);
	}

	protected override void OnEnable()
	{
		base.OnEnable ();

		// The base OnDisable clears _jumpEndAction, so each enable leaves exactly one open
		// handler.
		_jumpEndAction += ()=>{StartCoroutine(StartBoxOpenFx());};
	}

	IEnumerator StartBoxOpenFx()
	{
		//Boxが一息つくまで待つ
		yield return new WaitForSeconds(0.5f);

		_fxAnim.gameObject.SetActive(true);
		
		if(_type == BoxType.rare)
		{
			_fxAnim.Play("Get_itemBoxRare_start");

			_uiRare.SetActive(false);
			_shadow.SetActive(false);
		}
		else
		{
			_fxAnim.Play("Get_itemBox");

			_uiNormal.SetActive(false);
			_shadow.SetActive(false);
		}

		int checkNameHash = Animator.StringToHash("Base Layer.Get_itemBox02");
		// Checks once per frame until the Base Layer.Get_itemBox02 state is current. If that state
		// is never reached, the suction never starts.
		while(_fxAnim.GetCurrentAnimatorStateInfo(0).nameHash != checkNameHash)
		{
			yield return null;
		}
		
		ItemBoxSuction();
	}
	
	void ItemBoxSuction()
	{
		float delay = 0.5f;
		Vector3 start_box_pos = transform.position;
		var chara_transform = PlayerCharacter.LocalPlayer.transform;
		Camera ngui_camera = UICamera.currentCamera;
		Camera maincamera = Camera.main;
		Vector3 target_screen_pos = ngui_camera.WorldToScreenPoint(DropManager.instance._HeaderDropItemLbl.transform.position);

		LeanTween
			.value(gameObject, (float moveRate)=>
		       {
					// The aim point rises 2·t² above the player and follows the player as they
					// move; at t = 0.5 it is 0.5 above.
					Vector3 parabola_pos = chara_transform.position + new Vector3(0f, 2 * moveRate * moveRate , 0f);
					transform.position = Vector3.Lerp(start_box_pos, parabola_pos, moveRate);

				}, 0f, 1f, delay).setEase(LeanTweenType.easeInQuad).setOnComplete(()=>{

					Vector3 startPos = transform.position;

					LeanTween
							.value(gameObject, (float moveRate)=>
							{
								Vector3 target_point = maincamera.ScreenToWorldPoint(target_screen_pos);
								Vector3 target_pos = new Vector3(target_point.x, target_point.y, -10);          
								transform.position = Vector3.Lerp(startPos, target_pos, moveRate);//スクリーン座標から出てきたターゲットのワールド座標に引き寄せ

							}, 0f, 1f, 0.3f).setOnComplete(() =>
								{
									DropManager.instance._DropItemIconFx.Show();
                                    PanelBattleContoroller.instance.DropCountUp();
                                    _fxAnim.SetTrigger("go_next");
								});
		});
	}
}
