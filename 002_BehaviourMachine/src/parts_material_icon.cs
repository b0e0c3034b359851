/*
 * Material icon that fills itself from one of three data kinds passed to Substantiate:
 * MaterialIconData, TUserMaterial or MMaterial. Every path first hides the bottom, count-circle,
 * new and exp-up sprites through Init, then draws the master material's texture and rarity frame.
 * The owned path adds an "x count" label. The icon-data path sets the exp-up mark and replaces
 * that label with the data's own. MaterialIconData is linked to this icon and given a count-change
 * callback that plays the label scale effect, and UnSubstantiate clears the link. OnEnableRun
 * drops cached data, so a reused icon starts empty.
 */
using UnityEngine;

public class parts_material_icon : parts_icon<parts_material_icon> {
	public MMaterial _MMaterial;  
	public TUserMaterial _TUserMaterial;

	public MaterialIconData _MaterialIconData;

	public parts_material_small_description _PartsMaterialSmallDescription;

	protected override void OnEnableRun() {
		base.OnEnableRun();

		_MMaterial = null;
		_TUserMaterial = null;

		_MaterialIconData = null;
	}
	

	public override parts_popup GetPopup() {
		return _PartsMaterialSmallDescription;
	}

	public void TogglePopUp(parts_material_small_description aPartsMaterialSmallDescription) {
		// The popup is placed at the widget panel's depth plus 5. It is remembered only when
		// TogglePopup returns true, so GetPopup returns null after the other outcome.
		if (aPartsMaterialSmallDescription.TogglePopup(this, _UIWidgetMaxDepth.panel.depth + 5, false)) {
			_PartsMaterialSmallDescription = aPartsMaterialSmallDescription;
			aPartsMaterialSmallDescription.SetDescription(_MMaterial);
			aPartsMaterialSmallDescription.SetPivot(GetDir(transform.position, new Vector2(0.6f, 0.0f)));
		}
		else {
			_PartsMaterialSmallDescription = null;
		}
	}

	public override void Substantiate(object aObj) {
		_Obj = aObj;

		if (aObj is MaterialIconData) {
			_MaterialIconData = (MaterialIconData)aObj;

			// Every count change on the data replays the label scale effect on this icon.
			_MaterialIconData._OnChangeCnt = () => {
				LabelScaleStart();
			};

			_TUserMaterial = _MaterialIconData._TUserMaterial;
			_MMaterial = _TUserMaterial.Material;

			// Back link lets code holding the data reach the icon currently showing it.
			_MaterialIconData._PartsMaterialIcon = this;

			Init();

			SetMaterialIconDataInternal();
		}

		if (aObj is TUserMaterial) {
			_TUserMaterial = (TUserMaterial)aObj;
			_MMaterial = _TUserMaterial.Material;
			Init();
			SetTUserMaterialInternal();
		}
		if (aObj is MMaterial) {
			_MMaterial = (MMaterial)aObj;
			Init();
			SetMMaterialInternal();
		}
	}

	public override void UnSubstantiate(object aObj) {
		if (aObj is MaterialIconData) {
			_MaterialIconData = (MaterialIconData)aObj;

			_MaterialIconData._PartsMaterialIcon = null;
		}
	}

	//マスターロード後に使う
	public void SetTUserMaterial(TUserMaterial aTUserMaterial) {
		//マスター情報あり前提
		_Obj = aTUserMaterial;
		Substantiate(_Obj);
	}
	public void SetMMaterial(MMaterial aMMaterial) {
		_Obj = aMMaterial;
		//マスター情報あり前提
		Substantiate(_Obj);
	}

	public void SetMMaterialNum(MMaterial aMMaterial, int aMaterialNum) {
		_Obj = aMMaterial;
		//マスター情報あり前提
		Substantiate(_Obj);

		// The MMaterial path sets no count label, so this adds one; for example, 3 gives "x 3".
		SetLabel("x " + aMaterialNum);
	}

	void Init() {
		_UISpriteDic["spr_bottom"].gameObject.SetActive(false);

		_UISpriteDic["spr_num_circle"].gameObject.SetActive(false);

		_UISpriteDic["spr_new"].gameObject.SetActive(false);

		_UISpriteDic["spr_exp_up"].gameObject.SetActive(false);
	}
	
	public void SetMMaterialInternal() {
		Texture iconTex = _MMaterial.LoadIconImage128();
		// A null texture keeps whatever texture was shown before.
		if(iconTex) {
			_UITextureDic["tex_material_icon"].mainTexture = iconTex;
		}

		// The frame child is chosen by name; for example, rare 4 activates "rare4".
		_SwitcherRootDic["swt_frame"].Activate("rare" + _MMaterial.rare);
	}
  
  	public void SetExpUpActive(bool aActive){
		_UISpriteDic["spr_exp_up"].gameObject.SetActive(aActive);
  	}

	public void SetTUserMaterialInternal() {
		SetMMaterialInternal();
		SetLabel("x " + _TUserMaterial.num);
	}

	public void SetMaterialIconDataInternal() {
		// The exp-up mark follows the data flag on every draw, so a reused icon does not keep an
		// old mark.
		if(_MaterialIconData._ExpUp){
			SetExpUpActive(true);
		} else {
			SetExpUpActive(false);
		}
		SetTUserMaterialInternal();
		// Replaces the "x num" label just set by SetTUserMaterialInternal.
		SetLabel(_MaterialIconData.GetLabel());
	}
}
