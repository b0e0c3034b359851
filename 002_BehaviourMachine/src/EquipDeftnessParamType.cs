/// <summary>
/// The numbering differs from BattleParameterType: PhyAtk is 2 here but 1 there.
/// </summary>
public enum EquipDeftnessParamType {
 None = 0,		//補正なし
 PhyMagAtk = 1,	//物魔攻
 PhyAtk = 2,	//物攻
 MagAtk = 3,	//魔攻
}
