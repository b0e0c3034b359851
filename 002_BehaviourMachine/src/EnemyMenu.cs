/*
 * Toggles the enemy menu GameObject's active state on each click.
 */
using UnityEngine;

public class EnemyMenu : MonoBehaviour
{
	public void OnClick()
	{
		if (!this._GoEnemyMenu.activeSelf)
		{
			this._GoEnemyMenu.SetActive(true);
		}
		else
		{
			this._GoEnemyMenu.SetActive(false);
		}
	}

	public GameObject _GoEnemyMenu;
}
