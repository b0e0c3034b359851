/*
 * Counts the current user's holdings of material_id with a linear scan, first match winning and
 * zero when absent; before and after materials are looked up by base_materila_id and by that id
 * plus 10000.
 */
using System;

[Serializable]
public class MMaterialCompositeJewel : BaseMMaterialCompositeJewel
{
	public int haveCnt
	{
		get {
			var l_tUserMaterials = (UserDataManager.instance._UserDataCur.t_user_material);
			for(int i =0;i<l_tUserMaterials.Length;i++){
				if(l_tUserMaterials[i].material_id == base.material_id){
					return l_tUserMaterials[i].num;	
				}
			}
			return 0;
		}
	}
	public MMaterial beforeMaterial {
		
		get{
			return DatabaseHelper.GetMaterialById(base_materila_id);
		}
	}
	public MMaterial afterMaterial{
		
		get{
			return DatabaseHelper.GetMaterialById(base_materila_id + 10000);
		}
	}
}
