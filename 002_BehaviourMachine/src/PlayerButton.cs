/*
 * Singleton base for each player button type; Awake caches the ButtonPrefabStorage on the same
 * object.
 */
using UnityEngine;

public class PlayerButton<T>: SingletonMonoBehaviour<T>  where T : SingletonMonoBehaviour<T>
{

	[HideInInspector]
	public ButtonPrefabStorage _Button;

	protected override void Awake()
	{
		base.Awake();

		_Button = GetComponent<ButtonPrefabStorage>();
	}

}
