/*
 * One fixed element bonus: fixed_type picks the parameter and fixed_rising its amount, returned on
 * a matching type or set into a new Element. The abnormal status record is fetched by abnormal_id
 * once and cached.
 */
using System;

[Serializable]
public class MSkillEffect : BaseMSkillEffect
{
	public int GetElementVal(SkillElementParamType elementType)
	{
		// Only the single parameter named by fixed_type carries a value; every other element type
		// gives 0.
		if(this.fixed_type == (int)elementType)
			return fixed_rising;
		return 0;
	}
	
	public Element GetElement()
	{
		Element element = new Element();
		element[(SkillElementParamType)fixed_type] = fixed_rising;
		return element;
	}
	
	public MAbnomal GetBadStatus()
	{
		// A null lookup result is not cached, so the lookup repeats on the next call.
		if(this._badStatusData == null)
			this._badStatusData = DatabaseHelper.GetAbnomal(this.abnormal_id);
		return this._badStatusData;
	}
	private MAbnomal _badStatusData = null;
}
