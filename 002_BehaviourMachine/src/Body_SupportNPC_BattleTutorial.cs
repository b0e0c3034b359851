using UnityEngine;

/// <summary>
/// ヘルプ　バトルチュートリアル説明
/// </summary>
public class Body_SupportNPC_BattleTutorial : UIBody
{
}
