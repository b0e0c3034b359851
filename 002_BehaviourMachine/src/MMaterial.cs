/*
 * Material record with count and data fields, icon loaders reading the material_icon group by id
 * plus _128 or _256, matching MaterialIcon/ path builders, and a typed view of the raw type
 * number.
 */
using System;

[Serializable]
public class MMaterial : BaseMMaterial
{
	public int num;
	public StData stData;
	
	public UnityEngine.Texture2D LoadIconImage128()
    {
		return SingletonMonoBehaviour<ResourceManager>.instance.getResource("material_icon", this.id.ToString()+"_128") as UnityEngine.Texture2D;
	}
	public string GetPathLoadIconImage128()
    {
		return "MaterialIcon/" +this.id.ToString()+"_128";
	}
	
	
	public UnityEngine.Texture2D LoadIconImage256()
    {
		return SingletonMonoBehaviour<ResourceManager>.instance.getResource("material_icon", this.id.ToString()+"_256") as UnityEngine.Texture2D;
	}
	public string GetPathLoadIconImage256()
    {
		return "MaterialIcon/" +this.id.ToString()+"_256";
	}
	
	public MaterialType GetMaterialType()
	{
		// Casts the stored number directly, so a value with no MaterialType member still comes
		// back unchecked.
		return (MaterialType)this.type;
	}
}
