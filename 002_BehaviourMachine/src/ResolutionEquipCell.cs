/*
 * Resolution cell that shows a max-power label on Start, and on touch adds itself to or removes
 * itself from ResolutionSceneManager's selected list.
 */
using UnityEngine;

public class ResolutionEquipCell : EquipBaseCell
{
	public GameObject _PowerMaxLabel;	//強化上げられるか否か
	[HideInInspector]
	public bool _isMaxPowerUp = false;

	public override void Start()
	{
		base.Start();
		_PowerMaxLabel.SetActive(_isMaxPowerUp);
	}

	public override void OnTouch()
	{
		// Selection is read from the selected background's active state; deselecting also clears
		// and hides the count.
		if(!_selected.activeSelf)
		{
			SingletonMonoBehaviour<ResolutionSceneManager>.instance.AddSelectedList(gameObject);
		}
		else
		{
			_selectedNum.GetComponentInChildren<UILabel>().text = string.Empty;
			_selectedNum.SetActive(false);
			SingletonMonoBehaviour<ResolutionSceneManager>.instance.DeleteSelectedList(gameObject);
		}
	}
}
