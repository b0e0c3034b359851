/*
 * Loading overlay driven through static state. SetFadeOut shows it in Mode.Out, and Update raises
 * the panel alpha to 1, then calls the callback and shows the tips panel and the character.
 * SetFadeIn, after an optional delay, sets Mode.In; Update lowers the alpha to 0, calls the
 * callback and the fade-in end event, and deactivates the overlay. The tips prefab is loaded once,
 * on the first enable, and placed under the UI manager. Update does nothing while no callback is
 * pending.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Panel_NowLoading_Anime_Black : SingletonMonoBehaviour<Panel_NowLoading_Anime_Black> {
	/// <summary>
	/// Seconds since SetFadeOut, counted in Update only while a callback is pending.
	/// </summary>
	public static float		_ProgressTime;
	public static float		_TIME_OUT_LIMIT = 20f;
	public static bool		_IsError;
	private static Mode		__Mode = Mode.Nothing;		//これには直接代入しないように。_Modeを通して代入を行う
	public static Mode		_Mode
	{
		get { return __Mode; }
		set
		{
			__Mode = value;
		}
	}
	/// <summary>
	/// Static and shared, so a later SetFadeOut or SetFadeIn replaces any callback that has not run
	/// yet.
	/// </summary>
	private static System.Action	_CallBack;
	public static event System.Action		_FadeOutStartAction;
	public static event System.Action		_FadeInEndAction;

	[SerializeField]	private GameObject		_BackBlackImg;
	[SerializeField]	private GameObject		_TipsPanelObj;
	private Panel_NowLoad_Tips2	_Panel_NowLoad_Tips2;

	[SerializeField]	private float			_FadeSpeed = 8;

	public	GameObject	_CharaObj;
	
	private UIPanel				_panel;
	private	float				_alphaStep = 0.3f;
	private List<SpriteRenderer>	_SpriteRendererList = new List<SpriteRenderer>();

	//ローディングが表示されているかどうかのフラグ
	public static bool	isActive {
		get { return SingletonMonoBehaviour<Panel_NowLoading_Anime_Black>.instance != null && SingletonMonoBehaviour<Panel_NowLoading_Anime_Black>.instance.gameObject.activeSelf; }
	}
	
	void Start()
	{
		_SpriteRendererList.Clear();
		_SpriteRendererList.AddRange(GetComponentsInChildren<SpriteRenderer>(true));
		
		_panel = GetComponent<UIPanel>();
		_CallBack = null;
		_IsError = false;
		// The overlay starts hidden until SetFadeOut or LoadingActivate turns it on.
		gameObject.SetActive(false);
	}
	
	//最初の1回目のみロードして、動的に生成する　tipsを表示させるためだけ　外部からは横断的に割り込ませる
	void		OnEnable()
	{
		LoadTipsPrefab();
	}
	
	void	OnDisable()
	{
		if(_TipsPanelObj != null)	_TipsPanelObj.SetActive(false);
	}
	
	void	LoadTipsPrefab()
	{
		// Once the panel exists, later enables reuse it, so the prefab is instantiated only once.
		if(_TipsPanelObj != null) return;
		
		var	prefab	= Resources.Load<GameObject>("LocalData/Loading/Panel_NowLoad_Tips2");
		_TipsPanelObj	= Instantiate(prefab);
		GameObjectExtension.ResetTransform(_TipsPanelObj, SingletonExecInEdit<UiManager>.instance.gameObject);
		_TipsPanelObj.transform.localScale	= transform.localScale;	//スケールだけはCanvasと同じにする
		_TipsPanelObj.SetActive(false);
		
		_Panel_NowLoad_Tips2	= _TipsPanelObj.GetComponent<Panel_NowLoad_Tips2>();
	}

	
	public enum Mode
	{
		In,
		Out,
		Nothing
	};

	///----------------------------------------------------------------
	///	指定時間の後にフェードインする
	///----------------------------------------------------------------
	public static void SetFadeIn(System.Action aOnFadeout = null, float aDelay = 0)
	{
		// Fading in is skipped when there is no overlay or it is already hidden; the callback is
		// then never called.
		if(SingletonMonoBehaviour<Panel_NowLoading_Anime_Black>.instance == null || SingletonMonoBehaviour<Panel_NowLoading_Anime_Black>.instance.gameObject.activeSelf == false)	return;
		
		// Mode and callback change only after the delay, so Update keeps running the current mode
		// until then.
		SingletonMonoBehaviour<Panel_NowLoading_Anime_Black>.instance.WaitThenCallbackRoutine(aDelay, ()=>{
			_Mode = Mode.In;
			_IsError = false;
			_CallBack = aOnFadeout;
		});
	}
	
	public static void SetFadeOut(System.Action aOnFadein = null)
	{
		if(SingletonMonoBehaviour<Panel_NowLoading_Anime_Black>.instance == null)
		{
			// With no overlay the callback runs at once; _FadeOutStartAction fires in both
			// branches.
			if(aOnFadein != null) aOnFadein();
		}
		else
		{
			_Mode = Mode.Out;
			_ProgressTime = 0;
			_IsError = false;
			SingletonMonoBehaviour<Panel_NowLoading_Anime_Black>.instance.gameObject.SetActive(true);
			SingletonMonoBehaviour<Panel_NowLoading_Anime_Black>.instance._CharaObj.SetActive(false);	//フェードインしたくないときは、キャラクターの表示をしない
			_CallBack = aOnFadein;
		}
		if(_FadeOutStartAction != null) _FadeOutStartAction();
	}
	
	public static void LoadingActivate()
	{
		_Mode = Mode.Nothing;
		// Mode.Nothing means Update never fades here; the tips and the character appear at once
		// without the black backdrop.
		SingletonMonoBehaviour<Panel_NowLoading_Anime_Black>.instance.gameObject.SetActive(true);
		SingletonMonoBehaviour<Panel_NowLoading_Anime_Black>.instance._Panel_NowLoad_Tips2.Activate();
		SingletonMonoBehaviour<Panel_NowLoading_Anime_Black>.instance._BackBlackImg.SetActive(false);
		SingletonMonoBehaviour<Panel_NowLoading_Anime_Black>.instance._CharaObj.SetActive(true);
	}
	
	void	Update()
	{
		if(_CallBack == null)	return;
		
		_ProgressTime	+= Time.deltaTime;
		if(_ProgressTime > _TIME_OUT_LIMIT && _IsError == false)
		{
		}

		if(_Mode == Mode.Out)	//フェードアウト　フェードインが終わったらコールバックする
		{
			if(_panel.alpha < 1f)
			{
				// Each second adds 0.3 × 8 = 2.4 alpha, so a fade from 0 to 1 takes about 0.42 s.
				_panel.alpha = _panel.alpha + (_alphaStep * Time.deltaTime * _FadeSpeed);
			}
			if(_BackBlackImg.activeSelf == false) _BackBlackImg.SetActive(true);
			if(_panel.alpha >= 1f)
			{
				// The callback runs before the tips panel activates and is then cleared, so it
				// fires only once.
				_CallBack();
				_CallBack = null;
				_Mode = Mode.Nothing;

				_Panel_NowLoad_Tips2.Activate();
				_BackBlackImg.SetActive(false);
				//キャラクターの表示
				_CharaObj.SetActive(true);
			}
		}
		else if(_Mode == Mode.In)
		{
			if(_TipsPanelObj.activeSelf)	_TipsPanelObj.SetActive(false);
			if(_BackBlackImg.activeSelf == false) _BackBlackImg.SetActive(true);
			
			//キャラクターの表示OFF
			_CharaObj.SetActive(false);
			
			if(_panel.alpha >= 0f)
			{
				// The same 2.4 alpha per second as the fade-out, so a fade from 1 to 0 takes about
				// 0.42 s.
				_panel.alpha = _panel.alpha - (_alphaStep * Time.deltaTime * _FadeSpeed);
			}
			if(_panel.alpha <= 0f)
			{
				_CallBack();
				_CallBack = null;
				if(_FadeInEndAction != null)	_FadeInEndAction();
				// Deactivating also runs OnDisable, which hides the tips panel.
				gameObject.SetActive(false);
				_Mode = Mode.Nothing;
			}
		}
	}
	
}
