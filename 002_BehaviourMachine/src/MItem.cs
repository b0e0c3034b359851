/*
 * Item record with extra count and data fields plus icon helpers: textures are fetched from the
 * item_icon resource group by id plus a size suffix, and path helpers build strings under
 * ItemIcon/.
 */
using System;

[Serializable]
public class MItem : BaseMItem
{
	public int rarity = 1;//ダミー描画用
	public int num;
	public StData stData;
	public UnityEngine.Texture2D LoadIconImage48()
	{
		// The as cast yields null if the fetched resource is not a Texture2D, so callers must
		// handle null.
		return SingletonMonoBehaviour<ResourceManager>.instance.getResource("item_icon", this.id.ToString()+"_48") as UnityEngine.Texture2D;
	}
	
	public UnityEngine.Texture2D LoadIconImage128()
    {
		return SingletonMonoBehaviour<ResourceManager>.instance.getResource("item_icon", this.id.ToString()+"_128") as UnityEngine.Texture2D;
	}
	
	public UnityEngine.Texture2D LoadIconImage256()
    {
		return SingletonMonoBehaviour<ResourceManager>.instance.getResource("item_icon", this.id.ToString()+"_128") as UnityEngine.Texture2D;
	}
	
	public string GetPathLoadIconImage128()
    {
		// For id 42 this gives "ItemIcon/42_128".
		return "ItemIcon/" +this.id.ToString()+"_128";
	}
	public string GetPathLoadIconImage256()
    {
		return "ItemIcon/" +this.id.ToString()+"_128";
	}
}
