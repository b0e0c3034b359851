/*
 * Holds references to three labels, for time, room damage and player damage, with no logic.
 */
using UnityEngine;

public class parts_damage_contest_counter : MonoBehaviour
{
	public UILabel time;

	public UILabel roomDamage;

	public UILabel playerDamage;
}
