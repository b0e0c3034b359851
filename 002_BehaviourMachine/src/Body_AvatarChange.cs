using UnityEngine;

/// <summary>
/// Body_AvatarChange.
/// </summary>
public class Body_AvatarChange : UIBody
{
}
