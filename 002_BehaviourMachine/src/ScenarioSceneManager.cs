using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Plays a scenario prefab over the current scene, as TutorialSceneManager does for tutorials. It is
/// instantiated from Resources/ScenarioManager by SceneManager.LoadAddScenarioScene, which sets the
/// prefab, title and finish action. Update moves it one state per frame, except where a fade callback
/// advances it: fade to black, load the prefab, start its command chain, fade in, run until the last
/// command pauses the scenario, then fade out, hand back the characters, the camera and the music,
/// record a town scenario as read and call finishAction.
/// </summary>
public class ScenarioSceneManager : SingletonMonoBehaviour<ScenarioSceneManager>
{
	public enum _STEP
	{
		INIT,
		START,
		LOADSCENARIO,
		INITCOMMAND,
		COMMANDINITED,
		RUNNING,
		FINISING,
		FINISH,
	}

	/// <summary>
	/// True from LoadAddScenarioScene until the scenario has finished; the town, the battle map and
	/// the player read it to keep still and leave the camera alone meanwhile.
	/// </summary>
	public static bool isRunning = false;

	/// <summary>
	/// The town scenario (m_town_scenario id) about to be loaded; -1 for a scenario that is not
	/// recorded as read. The next scenario scene takes it and sets it back to -1.
	/// </summary>
	public static int ScenarioId = -1;

	/// <summary>
	/// Handlers that commands register to run once the scenario has ended (OnExit runs them).
	/// </summary>
	public static Action ExitEventAction;

	public _STEP _step;

	public string AssetCategory;
	public string PrefabName;
	public string Title;
	public Action finishAction;

	/// <summary>
	/// When true, the music playing before the scenario (beforeBGMID) comes back at its end.
	/// </summary>
	public bool isResumeMusic = true;
	public int beforeBGMID = -1;

	/// <summary>
	/// When true, the screen stays black after the scenario, for a scenario that follows at once.
	/// </summary>
	public bool isAfterFadeOut = false;

	public int MessageStartId = -1;
	public int MessageIdCount;
	public int currentMessageId { get { return MessageStartId + MessageIdCount; } }

	public GameObject loadScenario;
	public List<ScenarioCharacter> _charas = new List<ScenarioCharacter>();

	private int playingScenarioId = -1;
	private GameObject beforeCameraTarget;

	void Update()
	{
		switch (_step)
		{
		case _STEP.INIT:
			if (UserDataManager.ready)
			{
				playingScenarioId = ScenarioId;
				ScenarioId = -1;
				beforeBGMID = SingletonMonoBehaviour<SoundManager>.instance.GetPlayBGMID();
				beforeCameraTarget = SingletonExecInEditNoLateUpdate<CameraController>.instance.target;
				// START waits until the fade callback moves the state to LOADSCENARIO.
				_step = _STEP.START;
				FadeManager.FadeBlack(true, 0.5f, () => {
					_step = _STEP.LOADSCENARIO;
				}, false, false);
			}
			break;
		case _STEP.START:
			break;
		case _STEP.LOADSCENARIO:
			if (loadScenario == null)
			{
				var obj = SingletonMonoBehaviour<ResourceManager>.instance.getResource(AssetCategory, PrefabName);
				if (obj == null)
				{
					Debug.LogError("ScenarioSceneManager : Prefab Load Error => " + AssetCategory + "/" + PrefabName);
					_step = _STEP.FINISING;
					break;
				}
				loadScenario = (GameObject)Instantiate(obj);
			}
			loadScenario.transform.parent = transform;
			//Titleが無い場合はTitleを変更しない
			if (!string.IsNullOrEmpty(Title) && SingletonMonoBehaviour<Panel_Scenario>.hasInstance)
			{
				SingletonMonoBehaviour<Panel_Scenario>.instance.SetTitle(Title);
			}
			foreach (var chara in loadScenario.GetComponentsInChildren<ScenarioCharacter>())
			{
				AddScenarioCharacter(chara);
			}
			_step = _STEP.INITCOMMAND;
			break;
		case _STEP.INITCOMMAND:
			CommandCompornent.StartCommandChain(loadScenario);
			// A chain of instant commands can end the scenario inside StartCommandChain.
			if (_step == _STEP.INITCOMMAND)
			{
				_step = _STEP.COMMANDINITED;
			}
			break;
		case _STEP.COMMANDINITED:
			FadeManager.FadeBlack(false, 0.5f);
			_step = _STEP.RUNNING;
			break;
		case _STEP.RUNNING:
			break;
		case _STEP.FINISING:
			_step = _STEP.FINISH;
			FadeManager.FadeBlack(true, 0.5f, () => {
				CleanUp();
				if (!isAfterFadeOut)
				{
					FadeManager.FadeBlack(false, 0.5f);
				}
				if (playingScenarioId >= 0)
				{
					// The town scenario is recorded as read before the caller goes on, so it is not
					// offered again; a failed request does not hold the game.
					new ApiScenarioRegist().SendRequest(playingScenarioId, Finish, Finish);
				}
				else
				{
					Finish();
				}
			}, false, false);
			break;
		case _STEP.FINISH:
			break;
		}
	}

	/// <summary>
	/// Ends the running scenario; the last command of the main chain calls it.
	/// </summary>
	public void PaugeScenario()
	{
		if (_step != _STEP.FINISH)
		{
			_step = _STEP.FINISING;
		}
	}

	public bool isScenarioCharacter(ScenarioCharacter chara)
	{
		return _charas.Contains(chara);
	}

	public void AddScenarioCharacter(ScenarioCharacter chara)
	{
		if (chara != null && !_charas.Contains(chara))
		{
			_charas.Add(chara);
		}
	}

	/// <summary>
	/// Runs and clears the exit handlers registered during the scenario; false when there were none.
	/// </summary>
	public static bool OnExit()
	{
		if (ExitEventAction == null)
		{
			return false;
		}
		Action action = ExitEventAction;
		ExitEventAction = null;
		action();
		return true;
	}

	private void CleanUp()
	{
		foreach (var chara in _charas)
		{
			if (chara != null)
			{
				chara.PurgeChara();
			}
		}
		_charas.Clear();
		if (SingletonMonoBehaviour<Panel_Scenario>.hasInstance)
		{
			SingletonMonoBehaviour<Panel_Scenario>.instance.HideMessage(true);
			SingletonMonoBehaviour<Panel_Scenario>.instance.HideMonolog(true);
			SingletonMonoBehaviour<Panel_Scenario>.instance.HideTitle();
		}
		// The camera goes back to the local player, or else to what it followed before.
		if (PlayerCharacter.LocalPlayer != null)
		{
			SingletonExecInEditNoLateUpdate<CameraController>.instance.target = PlayerCharacter.LocalPlayer.gameObject;
		}
		else if (beforeCameraTarget != null)
		{
			SingletonExecInEditNoLateUpdate<CameraController>.instance.target = beforeCameraTarget;
		}
		if (isResumeMusic && beforeBGMID > 0 && !SingletonMonoBehaviour<SoundManager>.instance.isPlayingBGMID(beforeBGMID))
		{
			SingletonMonoBehaviour<SoundManager>.instance.PlayBGMAfterFadeOut(beforeBGMID);
		}
	}

	private void Finish()
	{
		// The singleton is released before finishAction, which may load the next scenario at once.
		if (_instance == this)
		{
			_instance = null;
		}
		isRunning = false;
		Destroy(gameObject);
		if (finishAction != null)
		{
			Action action = finishAction;
			finishAction = null;
			action();
		}
	}
}
