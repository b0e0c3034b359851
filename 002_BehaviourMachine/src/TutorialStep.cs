/// <summary>
/// Town tutorial progress, held in t_user.tutorial (the server's status): 1 after making the
/// character up to 15 after the soul composition, 16 when the tutorial quests are over; 999
/// (TUser.isTutorialUser false) is a finished tutorial and has no name here.
/// </summary>
public enum TutorialStep
{
	none = 0,
	start = 1,			// キャラ作成後
	prologue,			// ムービー後
	after1stBattle,		// 強制チュートリアルバトル後
	loginBounus,		// ログボ受け取り後
	afterThreeYears,	// 3年後ストーリー後
	afterQuest1,		// クエスト0-1後
	equipResolve,		// 装備分解後
	equipPowerUp,		// 装備強化後
	afterQuest2,		// クエスト0-2後 (9: ApiEquipChange moves it to switchEquip)
	switchEquip,		// 装備変更後
	afterQuest3,		// クエスト0-3後
	equipEvolve,		// 装備進化後
	afterQuest4,		// クエスト0-4後
	skillAttach,		// ソウルセット後
	skillCompose,		// ソウル合成後 (15)
	done,				// クエスト終了
}
