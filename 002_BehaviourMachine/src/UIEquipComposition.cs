/*
 * Overrides UIBodyManager's title, info and background texture. The texture is fetched through the
 * ResourceManager singleton.
 */
using UnityEngine;

// 鍛冶屋。強化合成
public class UIEquipComposition : UIBodyManager {

	override public string title { get { return "強化合成"; } }
	override public string info { get { return "装備を強化します"; } }
	
	override public Texture bgTex { get { return (Texture)SingletonMonoBehaviour<ResourceManager>.instance.getResource("ui_bg", "BG_BlackSmith"); } }
}
