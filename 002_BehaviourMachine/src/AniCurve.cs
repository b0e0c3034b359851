using System;
using UnityEngine;

/// <summary>
/// A curve set in the inspector for a BM movement node; the nodes evaluate _Curve over the
/// normalized time of the motion.
/// </summary>
[Serializable]
public class AniCurve
{
	public AnimationCurve _Curve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
}
