/*
 * Debug display of boss hate tables. Each frame it reads the boss list from BattleCharacterList
 * and writes each boss's name and current target, followed by players with their hate values, into
 * one of four label groups. Groups left without a boss are reset to placeholder text.
 */
using UnityEngine;
using System.Collections.Generic;

public class HateLists : MonoBehaviour
{
	public List<UILabel> _UILabelBossHate1;
	public List<UILabel> _UILabelBossHate2;
	public List<UILabel> _UILabelBossHate3;
	public List<UILabel> _UILabelBossHate4;
    List<List<UILabel>> UILabelBossHateLists;

	// Use this for initialization
	void Start () {
		// Each of the four inspector lists must hold at least five labels, one header and four
		// player rows, because InitText writes indices 0 to 4.
		UILabelBossHateLists = new List<List<UILabel>>();
		UILabelBossHateLists.Add(_UILabelBossHate1);
		UILabelBossHateLists.Add(_UILabelBossHate2);
		UILabelBossHateLists.Add(_UILabelBossHate3);
		UILabelBossHateLists.Add(_UILabelBossHate4);

		foreach(var list in UILabelBossHateLists)
		{
			InitText(list);
		}
	}
	
	// Update is called once per frame
	void Update () {
		List<BossCharacter> bossEnemies = SingletonMonoBehaviour<BattleCharacterList>.instance._bossenemies;
		int i = 0;
		foreach(var bossEnemy in bossEnemies){
			// Only the first two bosses are shown, so groups 3 and 4 are always reset by the loop
			// after this one.
			if(i >= 2){
				break;
			}

			List<UILabel> list = UILabelBossHateLists[i];
			int j = 0;
			// Carriage returns and newlines are stripped from player names so each label keeps its
			// two-line layout.
			list[j].text = "BName : " + bossEnemy.name + 
				"\r\nBTarget : " + ( bossEnemy._targetPlayerChara != null ? bossEnemy._targetPlayerChara._playerName.Replace( "\r", string.Empty ).Replace( "\n", string.Empty ) : "None" );					
			
			foreach(KeyValuePair<string, int> dic in bossEnemy.GetHatePlayers){
				BattleCharacter chara = BattleCharacterList.GetCharacterByObjectId(dic.Key);
				PlayerCharacter player = chara is PlayerCharacter ? chara as PlayerCharacter : null;
				// j counts every hate entry, player or not. Only player entries reached while j is
				// below 4 are written, into rows 1 to 4.
				if(player != null && j < 4){
					list[j+1].text = 
						"P" + (j+1) + "Name : " + player._playerName.Replace( "\r", string.Empty ).Replace( "\n", string.Empty ) + 
						"\r\nP" + (j+1) + "Hate : " + dic.Value;
				}
				j++;
			}
			i++;
		}
		for(int k = i; k < 4; k++){
			InitText(UILabelBossHateLists[k]);
		}
	}

	/// <summary>
	/// 渡されたテキストリストの初期化
	/// </summary>
	private void InitText(List<UILabel> inUILabelList){
		// The header shows the no-boss message and the four player rows are cleared.
		inUILabelList[0].text = "ボスがいない！";
		inUILabelList[1].text = "";
		inUILabelList[2].text = "";
		inUILabelList[3].text = "";
		inUILabelList[4].text = "";
	}
}
