// --------------------------------
// Namespace
// --------------------------------
using UnityEngine;


/// <summary>
/// Empty UIBody subclass; all behaviour comes from the UIBody base.
/// </summary>
public class Body_SkillComposition : UIBody
{
}
