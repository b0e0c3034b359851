/*
 * Drives the world-map area selection screen. Button handlers store the chosen quest type in
 * parts_body_area_select.SELECT_QUEST_TYPE, and the title, info text and player pin position are
 * all read from it. SetWorldMap fades the map in and registers a fade-out that TownUIManager runs
 * when everything closes. SetSelectAreaSymbol looks up a symbol by its numeric name and slides the
 * map so that symbol sits under the pin. It then calls SetLocationIconAnimation, which enlarges
 * the new icon and shrinks the one enlarged before it.
 */
using UnityEngine;
using System.Collections;

public class UIAreaQuestSelect : UIBodyManager
{
	/// <summary>
	/// Serves two roles: the fade duration in seconds for worldMapRoot, and the x/y scale that
	/// ResetIconScale gives every area symbol.
	/// </summary>
	private const float worldMapFeedTime = 0.3f;

	public UIPanel worldMapRoot;

	public GameObject worldMap;	//ワールドマップのゲームオブジェクト
	public GameObject playerMaker; 	//現在地のピン
	public LeanTweenType easeType;  //現在地点へ移動するときのeasetype
	public GameObject[] areaSymbol;	//エリアのシンボル（World_symoblの子供）
	public Vector3 map_loaclPosition;
	public GameObject blocker;
	[Header("Map Icon Animation")]
	[Space(10)]
	public float mapIconTweenTime;
	public Vector3 mapIconSize;
	public LeanTweenType mapIconTweenType;
	public Vector3 mapIconSmallerSize;
	public LeanTweenType mapIconSmallerTweenType;
	/// <summary>
	/// The icon that is currently enlarged. SetWorldMap clears it, so the first selection after
	/// opening enlarges one icon and shrinks none.
	/// </summary>
	GameObject prevLocationIcon;

	protected override void OnUpdateFirstRun()
	{
		base.OnUpdateFirstRun();

		ResetIconScale();
	}

	//プレイヤーのピンの位置変更
	public void SetPlayerMakerPosition()
	{
		// Quest types without a case here (special, free, arena) leave the pin wherever it already
		// is.
		switch (parts_body_area_select.SELECT_QUEST_TYPE) {
		case QuestType.normal:

			playerMaker.gameObject.transform.localPosition = new Vector3 (-115f, 97.97608f, 0.0f);
			break;
		case QuestType.weekly:

			playerMaker.gameObject.transform.localPosition = new Vector3 (-115f, 97.97608f, 0.0f);
			break;
		case QuestType.eventQuest:

			playerMaker.gameObject.transform.localPosition = new Vector3 (-115f, 130.0f, 0.0f);
			break;
		case QuestType.mission:

			playerMaker.gameObject.transform.localPosition = new Vector3 (-115f, 97.97608f, 0.0f);
			break;
		default:
			break;
		}
	}

	//アイコンのスケールを0.3にする
	public void ResetIconScale()
	{
		foreach (GameObject icon in areaSymbol) {

			// Every symbol is set back to 0.3 on x and y on the first update, so later selections
			// grow from that size.
			icon.transform.localScale = new Vector3 (worldMapFeedTime, worldMapFeedTime);
		}

	}

	//エリア選択時に表示するタイトル
	public override string title
	{
		get
		{
			// Any quest type not listed falls back to the generic area-select title.
			switch (parts_body_area_select.SELECT_QUEST_TYPE)
			{
			case QuestType.normal:
				return "シナリオクエスト";
			case QuestType.weekly:
				return "曜日クエスト";
			case QuestType.special:
				return "期間限定クエスト";
			case QuestType.eventQuest:
				return "討伐イベント";
			case QuestType.mission:
				return "ミッション";
			case QuestType.free:
				return "フリークエスト";	
			case QuestType.arena:
				return "闘技場";	
			default:
				return "エリア選択";
			}
		}
	}

	//エリア選択時に表示する説明文
	public override string info
	{
		get 
		{
			// A quest type not listed leaves the info text empty.
			string infoText = string.Empty; 
			switch (parts_body_area_select.SELECT_QUEST_TYPE)
			{
			case QuestType.normal:
				infoText = "ストーリーを楽しむクエストです\n遊びたい章とクエストを選んで下さい";
				break;
			case QuestType.weekly:
				infoText = "日毎に内容が入れ替わるクエストです\nクエストと階級を選んで下さい";
				break;
			case QuestType.special:
				infoText = "開催期間が限定されたクエストです\nクエストと階級を選んで下さい";
				break;
			case QuestType.eventQuest:
				infoText = "期間限定スペシャルイベントです\nクエストを選んで下さい";
				break;
			case QuestType.mission:
				infoText = "目標を達成する必要のあるクエストです\n遊びたい章とクエストを選んで下さい";
				break;
			case QuestType.free:
				infoText = "フリークエスト";
				break;
			case QuestType.arena:
				infoText = "数々の強敵が登場する高難易度クエストです\n激闘チケットはレアモンスターから入手できます";
				break;
			default:
				break;
			}
			return infoText;
		}
	}

	/// <summary>
	/// This screen supplies no background texture.
	/// </summary>
	public override Texture bgTex { get { return null; } }

	//ノーマルクエストのワールドマップを表示　ボタンイベントに設定
	public void SetNormalQuest ()
	{
		parts_body_area_select.SELECT_QUEST_TYPE = QuestType.normal;
		SetPlayerMakerPosition ();
	
	}
	//曜日クエストのワールドマップを表示　ボタンイベントに設定
	public void SetDayOfTheWeek ()
	{
		parts_body_area_select.SELECT_QUEST_TYPE = QuestType.weekly;
		SetPlayerMakerPosition();
	}
	//イベントクエストのワールドマップを表示　ボタンイベントに設定
	public void SetEventQuest ()
	{
		parts_body_area_select.SELECT_QUEST_TYPE = QuestType.eventQuest;
		SetPlayerMakerPosition();
	}
	//フリークエストのワールドマップを表示　ボタンイベントに設定
	public void SetFreeQuest ()
	{
		parts_body_area_select.SELECT_QUEST_TYPE = QuestType.mission;
		SetPlayerMakerPosition();
	}

	//特別クエストのワールドマップを表示　ボタンイベントに設定
	public void SetSpecialQuest ()
	{
		parts_body_area_select.SELECT_QUEST_TYPE = QuestType.special;
		SetPlayerMakerPosition();
	}

	//闘技場クエストのワールドマップを表示　ボタンイベントに設定
	public void SetArenaQuest ()
	{
		parts_body_area_select.SELECT_QUEST_TYPE = QuestType.arena;
		SetPlayerMakerPosition();
	}

	//ワールドマップを表示
	public void SetWorldMap ()
	{
		// Clearing this here means no stale icon from an earlier visit gets shrunk.
		prevLocationIcon = null;

		worldMapRoot.gameObject.SetActive(true);
		// The alpha starts at 0 and is tweened to 1 over worldMapFeedTime, so the map fades in
		// instead of popping on.
		worldMapRoot.alpha = 0f;
		LeanTween.value(worldMapRoot.gameObject, (float val) => worldMapRoot.alpha = val, 0f, 1f, worldMapFeedTime);

		//全て閉じたときにワールドマップをフェードアウト
		SingletonMonoBehaviour<TownUIManager>.instance.SetOnCloseAll(() => {
			parts_body_area_select.AREA_SELECT_FIRST_FLAG = false;
			LeanTween.value(worldMapRoot.gameObject, (float val) => worldMapRoot.alpha = val, 1f, 0f, worldMapFeedTime).setOnComplete(() => {
				worldMapRoot.gameObject.SetActive(false);
			});
		});
		
		//現在地を中央に
		map_loaclPosition = worldMap.transform.localPosition;
		// The break means only areaSymbol[0] is centred. If the array is empty, the map stays
		// where it was.
		foreach (GameObject symbol in areaSymbol) {
			
			worldMap.transform.localPosition = MapSymbolPosition(symbol);
			break;
		}
	}

	//ワールドマップを閉じる
	public void CloseWorldMapRoot ()
	{
		SingletonMonoBehaviour<TownUIManager>.instance.HideExecButton ();
		parts_body_area_select.AREA_SELECT_FIRST_FLAG = false;	
		// The fade-out only runs while worldMap is active. Otherwise the root's alpha and active
		// state are left alone.
		if (worldMap.activeSelf) {
			LeanTween.value(worldMapRoot.gameObject,(float val) => worldMapRoot.alpha = val, 1f, 0f, worldMapFeedTime).setOnComplete(()=>{
				worldMapRoot.gameObject.SetActive(false);
			});
		}
	}

	//選択したエリアのシンボルのアイコンを表示
	public void SetSelectAreaSymbol (int locationId, bool firstFlag = false)
	{
		GameObject icon = null;

		// A symbol matches when its GameObject name, converted with ToInt, equals locationId.
		// Every match is handled, and if nothing matches, nothing happens.
		for (int i = 0; i < areaSymbol.Length; i++) 
		{
			if (locationId == areaSymbol[i].name.ToInt()) {

				icon = areaSymbol[i];

				// On a first open the map jumps into place after one frame with no animation.
				// Otherwise it slides over 0.25 s, and the icon is animated only once the slide
				// completes.
				if(firstFlag)
				{
					StartCoroutine(SetWorldMapPosition(areaSymbol[i]));

				}else{

					LeanTween.moveLocal (worldMap, MapSymbolPosition (areaSymbol [i]), 0.25f).setEase (easeType).setOnComplete(() => {
						SetLocationIconAnimation(icon);
					});
				}

			}
		}
	}

	IEnumerator SetWorldMapPosition (GameObject areaId)
	{
		// Waits one frame before the map is positioned.
		yield return 0;

		worldMap.transform.localPosition = MapSymbolPosition (areaId);
	}

	//場所アイコンのアニメーションを設定
	public void SetLocationIconAnimation(GameObject locationIcon)
	{
		// Selecting the same icon again does nothing. Running tweens are cancelled before each new
		// scale so that two tweens never fight over one transform.
		if (prevLocationIcon != locationIcon) {
			
			LeanTween.cancel(locationIcon);
			LeanTween.scale(locationIcon, mapIconSize, mapIconTweenTime).setEase(mapIconTweenType);

			if (prevLocationIcon != null) {

				LeanTween.cancel(prevLocationIcon);
				LeanTween.scale(prevLocationIcon, mapIconSmallerSize, mapIconTweenTime).setEase(mapIconSmallerTweenType);

			}

			prevLocationIcon = locationIcon;
		}
	}

	public Vector3 MapSymbolPosition(GameObject symbol)
	{
		// Offsets the map by the negated symbol position plus the pin position. For example, a
		// symbol at (200, 50) with the pin at (-115, 97.98) puts the map at (-315, 47.98), which
		// brings that symbol under the pin.
		return symbol.transform.localPosition*-1f + playerMaker.transform.localPosition;
	}
}
