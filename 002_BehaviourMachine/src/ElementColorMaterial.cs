/*
 * Recolors a set of sprite renderers to match a battle damage element. Each ElementMaterial entry
 * pairs one renderer with its own color for each element, and ChangeElement gives every entry the
 * color for the requested element.
 */
using UnityEngine;

[System.Serializable]
public class ElementMaterial{
	public SpriteRenderer material;
	public Color fireColor;
	public Color iceColor;
	public Color voltColor;
	public Color lightColor;
	public Color darkColor;
}
public class ElementColorMaterial : MonoBehaviour {
	public ElementMaterial[] materials;

	public void ChangeElement(BattleDamageType type)
	{
		foreach(ElementMaterial mat in materials)
		{
			// A damage type other than these five leaves the renderer's color as it was.
			switch(type)
			{
				case BattleDamageType.fire:
					mat.material.color = mat.fireColor;
					break;
				case BattleDamageType.ice:
					mat.material.color = mat.iceColor;
					break;
				case BattleDamageType.volt:
					mat.material.color = mat.voltColor;
					break;
				case BattleDamageType.light:
					mat.material.color = mat.lightColor;
					break;
				case BattleDamageType.dark:
					mat.material.color = mat.darkColor;
					break;
			}
		}
	}
	public void Update()
	{
		
	}
}
