using UnityEngine;

/// <summary>
/// ヘルプ　トップ
/// </summary>
public class Body_SupportNPC_Top : UIBody
{
}
