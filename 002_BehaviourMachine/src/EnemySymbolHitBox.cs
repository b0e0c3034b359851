/*
 * Adds nothing to HitBoxBase; it uses the inherited rectangle bounds, point tests and gizmos.
 */
using UnityEngine;

public class EnemySymbolHitBox : HitBoxBase
{
}
