/*
 * Wraps a user material for a countable icon, builds its count label and redraws the bound
 * material icon from that icon's stored object.
 */
using UnityEngine;

public class MaterialIconData : CountableIconData
{
	public TUserMaterial _TUserMaterial;
	public bool _ExpUp;
	public parts_material_icon _PartsMaterialIcon;

	public MaterialIconData(TUserMaterial aTUserMaterial)
	{
		_TUserMaterial = aTUserMaterial;
	}

	public string GetLabel()
	{
		// With nothing selected the label is just the owned count, e.g. num 12 gives "x 12";
		// otherwise it shows the selected count in the town highlight colour, then a white "/
		// owned".
		if (selectCnt == 0)
		{
			return "x " + _TUserMaterial.num.ToString();
		}
		return "[" + SingletonMonoBehaviour<TownUIManager>.instance._ColorChange.ToHex() + "]" +
				selectCnt.ToString() + 
				" [ffffff]/ " +
				_TUserMaterial.num.ToString(); 
	}

	public void Update()
	{
		if(_PartsMaterialIcon)
		{
			_PartsMaterialIcon.Substantiate(_PartsMaterialIcon._Obj);
		}
	}
}
