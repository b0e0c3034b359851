/// <summary>
/// The combined entries 5 to 7 are single values, not flags OR-ed from 1 to 4.
/// </summary>
public enum BattleParameterType{
	None					= 0,
	PhyAtk					= 1,	//物理攻撃力
	PhyDef					= 2,	//物理防御力
	MagAtk					= 3,	//魔法攻撃力
	MagDef					= 4,	//魔法防御力
	PhyAtkDef				= 5,	//物理攻撃力＋防御力
	MagAtkDef				= 6,	//魔法攻撃力＋防御力
	PhyMagAtkDef			= 7,	//物理攻撃力＋魔法攻撃力＋防御力
}
