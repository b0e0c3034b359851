using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Panel_NowLoad_Tips2 : LordaVik
{
	public enum	TipsType
	{
		none =-1,
		quest_start,
		gamestart_to_town,
		quest_failed,
		room_change,
		assetbundle_download,
		other,
		tutorial,
	}
	public static	Panel_NowLoad_Tips2 instance;
	
	[SerializeField] UIPanel _UIPanel;
	[SerializeField] protected Panel_NowLoad_Tips2Child _Template1;
	[SerializeField] protected Panel_NowLoad_Tips2Child _Template2;
	[SerializeField] protected Panel_NowLoad_Tips2Child _Template3;
	Panel_NowLoad_Tips2Child _currentTemplate;
	[SerializeField] GameObject _NormalFrameObj;
	[SerializeField] GameObject _SpecialFrameObj;
	
	#if(_DEBUGLOGFATAL)
		[SerializeField] [ReadOnlyAttribute] TipsType _type = TipsType.other;
	#else
		[SerializeField] TipsType _type = TipsType.other;
	#endif
	
	[SerializeField] float _tipsTransitionTime = 10f;	//何秒置きにTIPSを切り替えるか
	float _tipsWidgetFadeTime = 0.5f;					//上記と同時にTIPSを切り替えるフェードの速度
	Dictionary<string, Texture2D> firstTipsTexDic = new Dictionary<string, Texture2D>();
	
	void	Awake()
	{
		instance	= this;
	}
	void	OnDestroy()
	{
		if(instance == this) instance	= null;
	}

	void	OnEnable()
	{
		_UIPanel.alpha	= 1f;
		_Template1.gameObject.SetActive(false);
	}

	///------------------------------------------------------------------------
	///	ロード中の1フレーム目に呼ぶ
	///------------------------------------------------------------------------
	public void		Activate()
	{
		if(gameObject.activeSelf)	gameObject.SetActive(false);
		gameObject.SetActive(true);		//rebuildされ、Tipsは必ず表示される
		
		int quest_id	= UserDataManager._QuestId;
		var tipsInfoList	= DatabaseHelper.GetTipsInfoList((int)_type, quest_id);
		if(tipsInfoList == null || tipsInfoList.Count == 0)
		{
			string read_format = "no tips data :" + 
				" type : " + ((int)_type) +
				" : quest id : " + quest_id;
			throw new UnityException(read_format);
		}
		var weightTotal = 0;
		tipsInfoList.Each(tg=> weightTotal += tg.weight);
		
		var random	= UnityEngine.Random.Range(1, weightTotal + 1);
		MTipsGroup selected = null;
		for(int i=0; i<tipsInfoList.Count; i++)
		{
			MTipsGroup tg	= tipsInfoList[i];
			if(random <= tg.weight)
			{
				selected	= tg;
				break;
			}
			random	-= tg.weight;
		}
		//baseTemplateを表示
		SetCurrentTemplate(selected.template_id);
		//異常に重くなるので、プレハブから作成するのはやめて
		//baseTemplateにSetして表示する
		//文字データをセットする
		string path = "TipsTexture_02/";
		bool isFirst = false;
		if(selected.name.Contains("FirstTips")) {
			path = "LocalData/FirstTips/";
			isFirst = true;
		}
		Texture2D tex = SingletonMonoBehaviour<ResourceManager>.instance.getResource<Texture2D>("prefab_nowload", path + selected.name, isFirst);
		if(tex == null) throw new UnityException("requried texture is null : " + selected.name);
		_currentTemplate.gameObject.SetActive(true);
		_currentTemplate.SetData(selected.title, selected.description, tex, 1f);
	}
	
	void	SetCurrentTemplate(int templateId)
	{
		if(_currentTemplate != null) _currentTemplate.gameObject.SetActive(false);
		switch(templateId)
		{
			case 0:
			case 1:
				_currentTemplate	= _Template1;
				_NormalFrameObj.SetActive(false);
				_SpecialFrameObj.SetActive(true);
				break;
			case 2:
				_currentTemplate	= _Template2;
				_SpecialFrameObj.SetActive(false);
				_NormalFrameObj.SetActive(true);
				break;
			case 3:
				_currentTemplate	= _Template3;
				_SpecialFrameObj.SetActive(false);
				_NormalFrameObj.SetActive(true);
				break;
		}
	}
	
	///------------------------------------------------------------------------
	///	ロード開始から使えるこの関数でTipsを表示する
	///------------------------------------------------------------------------
	public void		ActivateForDownload()
	{
		if(gameObject.activeSelf)	gameObject.SetActive(false);
		gameObject.SetActive(true);		//rebuildされ、Tipsは必ず表示される
		StartCoroutine(ActivateForDownloadRoutine());
	}
	IEnumerator		ActivateForDownloadRoutine()
	{
		_type = TipsType.assetbundle_download;
		
		//テキストとTextureデータ取得
		var tipsInfoList	= DatabaseHelper.GetTipsInfoList((int)_type, 0);
		if(tipsInfoList == null || tipsInfoList.Count == 0)
		{
			throw new UnityException("no tips data : download phase");
		}
		
		//テキストをセットして、アニメーションを延々と切り替える
		int i=0;
		while(true)
		{
			var target	= tipsInfoList[i];
			
			SetCurrentTemplate(target.template_id);
			
			Texture2D tex = null;
			if(!firstTipsTexDic.ContainsKey(target.name)) {
				tex = Resources.Load<Texture2D>("LocalData/FirstTips/" + target.name);
				if(tex == null) throw new UnityException("requried texture is null : " + target.name);
				firstTipsTexDic.Add(target.name, tex);
			}
			else {
				tex = firstTipsTexDic[target.name];
			}
			_currentTemplate.gameObject.SetActive(true);
			_currentTemplate.SetData(target.title, target.description, tex, 0f);
			UITexture tt = _currentTemplate._Texture;
			LeanTween.value(gameObject, (f) => {
				tt.alpha = f;
			}, 0f, 1f, _tipsWidgetFadeTime);
			
			yield return new WaitForSeconds(_tipsTransitionTime);
			
			LeanTween.value(gameObject, (f) => {
					tt.alpha = f;
			}, 1f, 0f, _tipsWidgetFadeTime);
			
			yield return new WaitForSeconds(_tipsWidgetFadeTime);
			
			i++;
			if(i >= tipsInfoList.Count)	i=0;
		}
	}
	
	void	OnDisable()
	{
		firstTipsTexDic.Clear();
		
		if(_currentTemplate != null) _currentTemplate.gameObject.SetActive(false);
		
		if(SingletonExecInEdit<UserDataManagerBase>.hasInstance && UserDataManagerBase.t_user.id > 0 && TutorialManager.IsTutorial() == false)
		{
			_type = TipsType.other;
		}
		else
		{
			_type = TipsType.tutorial;
		}
	}
	
	///------------------------------------------------------------------------
	///	Tipsの設定用関数
	///------------------------------------------------------------------------
	public static void	QuestStart()
	{
		instance._type	= TipsType.quest_start;
	}
	public static void	QuestFailed()
	{
		instance._type	= TipsType.quest_failed;
	}
	public static void	GameStartToTown()
	{
		instance._type	= TipsType.gamestart_to_town;
	}
	public static void		RoomChange()
	{
		instance._type	= TipsType.room_change;
	}
}
