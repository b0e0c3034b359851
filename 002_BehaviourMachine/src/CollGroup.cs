/*
 * Holds the colliders that WeaponCollGroup.HitCheck tests pairwise between a weapon and a body.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class CollGroup : MonoBehaviour
{
	public List<HitCollider> _CollList = new List<HitCollider>();
}
