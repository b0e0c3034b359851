/*
 * Shows one evolution material's icon and a "needed / X owned" label. When the user owns fewer
 * than needed, the icon turns grey and the lack overlay is switched on.
 */
using UnityEngine;
using System.Linq;

/// - 進化に使う素材の画像と必要数を管理する
///---------------------------
public class EvolutionMaterialCell : MonoBehaviour 
{
	// Attach

	/// - 素材アイコン
	public UITexture _Image;

	/// - 素材フレーム
	public UISprite _FrameSp;

	/// - 未所持
	public UISprite _DisableSp;
	
	/// - 必要素材数
	public UILabel _Num;

	public void SetData(MEquipEvolutionMaterial evolution_material)
	{
		TUserMaterial user_material = UserDataManagerBase.t_user_material.Where ( d => d.material_id == evolution_material.material_id ).FirstOrDefault();
		int haveNum = user_material != null ? user_material.num : 0;
		// Owning exactly the needed count passes; need 5 and own 3 gives "[cb3c3d]5[-] / X 3" with
		// the overlay on.
		if ( haveNum >= evolution_material.num )
		{
			this._Num.text = "[ffbe5a]" + evolution_material.num.ToString() + "[-] / X " + haveNum.ToString();
			_DisableSp.enabled = false;
			_Image.color = Color.white;
		}
		else
		{
			this._Num.text = "[cb3c3d]" + evolution_material.num.ToString() + "[-] / X " + haveNum.ToString();
			_DisableSp.enabled = true;
			_Image.color = Color.gray;
		}
		_Image.mainTexture = evolution_material.Material.LoadIconImage128();
	}
}
