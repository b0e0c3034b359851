/*
 * Shows one material in the breakdown summary with a running count. The manager names each icon
 * with the material id, and SetIconImage parses that name to load the image. When the count drops
 * to zero or below, the icon removes itself through the manager after 0.3 seconds, unless a later
 * add brings the count back above zero first.
 */
using System.Collections;
using UnityEngine;

/// - ResolutionSelectInfoIcon
//--------------------------------------
public class ResolutionSelectInfoIcon : MonoBehaviour
{
	// Attach

	///m_cellImage
	public UITexture _cellImage;
	///m_countLabel
	public UILabel _countLabel;

	// MonoBehaviourメソッドのオーバーライド

	///- 初期化
	///------------------------------------------------------------------
	void Awake()
	{
	}

	public void AddMatelialCount(int num)
	{
		_count += num;
		if(_count > 0)
		{
			// Cancels a pending removal, so a material that is selected again within 0.3 seconds
			// keeps its icon.
			StopCoroutine("DestroyWait");
		}
		_countLabel.text = _count.ToString();
	}
	public void MinusMatelialCount(int num)
	{
		_count -= num;
		if(_count <= 0)
		{
			// The label is left as it was, since the icon is about to be removed.
			StartCoroutine("DestroyWait");
			return;
		}
		_countLabel.text = _count.ToString();
	}
	private IEnumerator DestroyWait()
	{
		yield return new WaitForSeconds(0.3f);
        SingletonMonoBehaviour<ResolutionSelectInfoManager>.instance.DestroyObject(gameObject);
    }
	public void SetIconImage()
	{
		var id		= int.Parse(this.name);
		var mat		= DatabaseHelper.GetMaterialById(id);
		_cellImage.mainTexture   = mat.LoadIconImage128();
	}

	/*-------------------------------------------------------
	 * privateメンバ変数群
	 *-------------------------------------------------------*/
	/// Note: 分解で得る素材
	private MEquipResolution			_mEquipResolution;    

	/// Note: 分解で得る素材の数
	private int							_count = 0;

}
