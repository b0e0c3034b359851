/*
 * Runs one scripted tutorial as a state machine that advances at most one state per Update. It
 * waits for user data and may fade to black, then loads the prefab named by the static
 * AssetCategory and PrefabName. Next it applies temporary equipment, starts the prefab's command
 * chain and idles in RUNNING until PaugeTutorial or Skip sets FINISING. Finishing purges
 * characters, restores equipment and the camera target, runs the static finishAction once, ends
 * any battle stage and destroys this object. Keyed dictionaries let commands share objects and
 * callbacks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TutorialSceneManager : SingletonMonoBehaviour<TutorialSceneManager> 
{
	public enum _STEP
	{
		INIT,
		START,
		LOADTUTORIAL,
		INITCOMMAND,
		COMMANDINITED,
		RUNNING,
		FINISING,
		FINISH,
	}
	
	public int ScenarioId = -1 ;
	
	public int MessageStartId = -1 ;
	
	public static string AssetCategory = null;

	public _STEP _step ;
	
	public GameObject loadScenario ;
	
	public GameObject TutorialObject ;
	public GameObject DummyUIRoot ;
	
	public List<CommandCompornent> _commands = new List<CommandCompornent>();
	public List<ScenarioCharacter> _charas = new List<ScenarioCharacter>();

	protected Dictionary<string, UnityEngine.Object> _instanceDistionry = new Dictionary<string, UnityEngine.Object>();
	protected Dictionary<string, Action> _actionDistionry = new Dictionary<string, Action>();

	
	public static string PrefabName;
	public string Title;
	public int MessageIdCount ;
	/// <summary>
	/// Example: a start of 100 and a count of 3 give message 103.
	/// </summary>
	public int currentMessageId { get{ return MessageStartId + MessageIdCount ;}}
	
	public bool isInOutFade = true ;
	
	public GameObject uiroot;
	public Camera uicamera;
	
	public GameObject backsceneUIroot;
	public Camera backuicamera;
	
	protected GameObject isCameraTargetPlayer;
	
	/// <summary>
	/// Static, so it must be set before finishing; it is cleared after running so it fires once and
	/// does not carry into the next tutorial.
	/// </summary>
	public static Action  finishAction ;

	public BoxCollider skipButtonCollider;

	// Use this for initialization
	void Start () {
		
	}
	
	GameObject chatroot ;
	Vector3 backBackGroundPosition ;
	
	// Update is called once per frame
	void Update () {
		switch( _step )
		{
		case _STEP.INIT :
			if( UserDataManager.ready )
			{
				if( isInOutFade )
				{
					FadeManager.FadeBlack( true ,0.5f, ()=>{
						_step = _STEP.LOADTUTORIAL ;
					}
					, false , false		);
					// START idles until the fade callback moves the machine on to LOADTUTORIAL.
					_step = _STEP.START ;
				}
				else
				{
					_step = _STEP.LOADTUTORIAL ;
				}
				// The camera target is remembered only when it is the local player, so finishing
				// can point the camera back at the player.
				if( PlayerCharacter.LocalPlayer != null && SingletonExecInEditNoLateUpdate<CameraController>.instance.target == PlayerCharacter.LocalPlayer.gameObject )
				{
					isCameraTargetPlayer = SingletonExecInEditNoLateUpdate<CameraController>.instance.target ;
				}
			}

			break ;
		case _STEP.START :
		{
				
		}
			break ;
		case _STEP.LOADTUTORIAL :
		{
			SingletonMonoBehaviour<Panel_Scenario>.instance.SetFadeColor(Color.black);
			// A TutorialObject assigned beforehand is used as is; otherwise the prefab is loaded
			// and instantiated.
			if( TutorialObject == null )
			{
				var obj = SingletonMonoBehaviour<ResourceManager>.instance.getResource( AssetCategory, PrefabName );
				TutorialObject = (GameObject)Instantiate( obj );
				//Titleが無い場合はTitleを変更しない
				if (!string.IsNullOrEmpty(Title)) {
					SingletonMonoBehaviour<Panel_Scenario>.instance.SetTitle (Title);
				}
			}

			TutorialObject.transform.parent = transform;
			
			//----チュートリアル中の仮装備！----//
			_currentTutorialObjectParam = TutorialObject.GetComponent<TutorialObjectParam>();
			if(_currentTutorialObjectParam != null){
				_currentTutorialObjectParam.OnStartTutorial();
			}
			foreach( var chara in TutorialObject.GetComponentsInChildren<ScenarioCharacter>() )
			{
				_charas.Add( chara );
			}
			transform.localPosition = new Vector3( 0.0f,0.0f,13.5f );

			if(uiroot != null){
				uiroot.transform.position = new Vector3( 0.0f,0.0f, 0.0f);
			}
			
			_step = _STEP.INITCOMMAND ;
		}
			break ;
		case _STEP.INITCOMMAND :
		{
			CommandCompornent.StartCommandChain( TutorialObject );
			_step = _STEP.COMMANDINITED ;	
		}
			break ;
		case _STEP.COMMANDINITED :
			if( isInOutFade )
			{
				FadeManager.FadeBlack( false ,0.5f );
			}
			_step = _STEP.RUNNING ;
			break ;
		case _STEP.RUNNING :
				break ;
		case _STEP.FINISING :
			if( isInOutFade )
			{
				// Teardown runs inside the fade-to-black callback so it happens behind a black
				// screen; with isAfterFadeOutOff set, the screen fades back in at once.
				FadeManager.FadeBlack( true ,0.5f,()=>{
					if(isAfterFadeOutOff){
						FadeManager.FadeBlack( false , 0.5f);
					}
					foreach( var chara in _charas )
					{
						chara.PurgeChara();
					}
					if(_currentTutorialObjectParam != null)
					{
						_currentTutorialObjectParam.OnEndTutorial();
					}
					if( isCameraTargetPlayer != null )
					{
						SingletonExecInEditNoLateUpdate<CameraController>.instance.target = PlayerCharacter.LocalPlayer.gameObject ;
						
						isCameraTargetPlayer = null ;
					}
					if(finishAction != null){
						finishAction();
						finishAction = null;
					}
					if (TutorialBattleStage.instance != null)
					{
						TutorialBattleStage.instance.TutorialBattleEnd();
					}
					
					Destroy( SingletonMonoBehaviour<TutorialSceneManager>.instance.gameObject );
				}, false , false );
			}
			else
			{
				foreach( var chara in _charas )
				{
					chara.PurgeChara();
				}
				if( _currentTutorialObjectParam != null )
				{
					_currentTutorialObjectParam.OnEndTutorial();
				}
				// Unlike the faded path, the battle stage is ended here only when no finishAction
				// was set.
				if(finishAction != null)
				{
					finishAction();
					finishAction = null;
				}
				else if (TutorialBattleStage.instance != null)
				{
					TutorialBattleStage.instance.TutorialBattleEnd();
				}
				
				Destroy( SingletonMonoBehaviour<TutorialSceneManager>.instance.gameObject );
			}
			
			// Set on both paths right away, so the finishing work starts once even while the faded
			// teardown is still pending.
			_step = _STEP.FINISH ;
			break ;
		case _STEP.FINISH :
			break ;
		}
	}
	
	public void NextCommand()
	{
	}
	
	// 現在のチュートリアルを終了させる
	public void PaugeTutorial()
	{
		_step = _STEP.FINISING ;
	}
	
	public bool isAfterFadeOutOff = false;
	/// <summary>
	/// Skip and PaugeTutorial only request finishing; the teardown runs on the next Update.
	/// </summary>
	public void Skip()
	{
		PaugeTutorial();
	}
	
	public TutorialObjectParam _currentTutorialObjectParam;
	public UITutorialObjectParam _currentUITutorialObjectParam;
	
	public Vector3 _playerStartPosition;
	
	
	public void AddInstanceDistionary( string key, UnityEngine.Object instance)
	{
		// The first value stored under a key is kept; duplicate keys and null instances are
		// ignored.
		if (_instanceDistionry.ContainsKey(key))
		{
			return;
		}
		if (instance == null)
		{
			return;
		}
		_instanceDistionry.Add( key, instance);
	}
	
	public void DeleteInstanceDistionary( string key)
	{
		if (_instanceDistionry.ContainsKey(key))
		{
			_instanceDistionry.Remove(key);
		}
	}
	
	public T GetInstanceDictionary<T> (string key) where T : UnityEngine.Object
	{
		if (_instanceDistionry.ContainsKey(key))
		{
			// A missing key returns null; a stored object of another type makes the cast throw.
			return (T)_instanceDistionry[key];
		}		
		return null;
	}
	
	
	public void AddActionDistionary( string key, Action action)
	{
		if (_actionDistionry.ContainsKey(key))
		{
			return;
		}
		if (action == null)
		{
			return;
		}
		_actionDistionry.Add( key, action);
	}
	
	public void ExecuteActionDictionary (string key) 
	{
		// A missing key is a no-op.
		if (_actionDistionry.ContainsKey(key))
		{
			_actionDistionry[key]();
		}else{
			return;
		}
	}
	
	public bool ExistActionDictionary (string key) 
	{
		return _actionDistionry.ContainsKey (key);
	}
	
	
}
