/*
 * Pins the object to the world position it had when enabled by writing that position back every
 * LateUpdate, overriding any movement made earlier in the frame.
 */
using UnityEngine;

public class PositionFix : LordaVik
{
  public  Vector3  _BasePosition;

  void OnEnable()
  {
    _BasePosition = this.transform.position;
  }

  void LateUpdate()
  {
    this.transform.position = _BasePosition;
  }
}
