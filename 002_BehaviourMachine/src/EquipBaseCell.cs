/*
 * Base equipment list cell. Awake routes its UIButton click to the virtual OnTouch and sets the
 * widget depth to 200. Start loads the 128 icon from _tUserEquip. The helpers show the selection
 * count, toggle the selected background and mark the item as equipped, skipping any marker left
 * unassigned.
 */
using UnityEngine;

public class EquipBaseCell : MonoBehaviour {

	public TUserEquip _tUserEquip;
	public UITexture _iconImage;
	public GameObject _equippedImage;	//装備中と表示しているImgObj
	public GameObject _selectedNum;		//選択した時の選択数のトコA
	public GameObject _selected;		//選択した時の背景画像の名前

	void Awake() 
	{
		UIButton button = gameObject.GetComponent<UIButton>();
		
		if (button != null && button is UIButton) 
		{
			EventDelegate.Add(button.onClick, OnTouch);
		}
		
		gameObject.GetComponent<UIWidget>().depth = 200;
	}

	public virtual void Start()
	{
		_iconImage.mainTexture = _tUserEquip.LoadIconImage128();
	}

	public virtual void OnTouch()
	{
		
	}

	public void SetSelectedNum(int num)
	{
		if(_selectedNum != null)
		{
			_selectedNum.SetActive(true);
			_selectedNum.GetComponentInChildren<UILabel>().text = num.ToString();
		}
	}

	public void ChangeSelectImage()
	{
		if(_selected != null)
		{
			// Flips the current state, so two calls restore the original look.
			_selected.SetActive(!_selected.activeSelf);
		}
	}

	public void SetEquippedImage(bool isTouch = false)
	{
		if(_equippedImage != null)
		{
			_equippedImage.SetActive(true);
			// Equipped cells become untouchable unless isTouch is passed as true.
			gameObject.GetComponent<BoxCollider>().enabled = isTouch;
		}
	}

	public void SetEquipIcon()
	{
		_iconImage.mainTexture = _tUserEquip.LoadIconImage128();
	}
}
