/*
 * Finds the current user's skill entry matching both skill_id and lv by linear scan, giving its
 * num or zero when absent.
 */
using System;

[Serializable]
public class MMaterialCompositeSkill : BaseMMaterialCompositeSkill
{
	public int haveCnt{
		get{
			if(tUserSkill==null)
			{
				return 0;
			}else{
				return tUserSkill.num;
			}
		}
	}
	
	public TUserSkill tUserSkill{
		get{
			var l_tUserMaterials = (UserDataManager.instance._UserDataCur.t_user_skill);
			for(int i=0;i<l_tUserMaterials.Length;i++){
				// Both skill_id and lv must match; the same skill at another level is not counted.
				if(l_tUserMaterials[i].skill_id == skill_id && l_tUserMaterials[i].lv == lv){
					return l_tUserMaterials[i];	
				}
			}
			return null;
			
		}
	}
	public MSkill skill{
		get{
			// Both this and skillNextLevel look up base_skill_id converted to text.
			return DatabaseHelper.GetMSkillById(base_skill_id.ToString());
		}
	}

	public MSkill skillNextLevel{
		get{
			return DatabaseHelper.GetMSkillById(base_skill_id+string.Empty);
		}
	}
}
