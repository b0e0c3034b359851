/*
 * Shows a run of speech lines as a balloon or a monologue in Panel_Scenario. OnInit loads
 * speechCount lines from the database, starting at the current message id of the scenario manager,
 * or of the tutorial manager when there is no scenario manager. It falls back to d_speechs when no
 * database lines were loaded, and shows the first line. OnRun advances after a click, or
 * automatically with AutoEnd, once OnReadMessageFinish has cleared reading, optionally through a
 * fade, and returns true after the last line. With ManuallyEnd the command ends in OnInit and
 * leaves the text on screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Command_SetMessage : CommandCompornent
{
	public GameObject target;
	public int[] speechIds;
	public bool AutoEnd;				// 送り機能オフ
	public bool Monolog;				// モノローグ表示
	public bool ManuallyEnd;			// 手動で送け機能
	public bool isUpTalker;			// 発言者の画像を画面外にて移動してくる
	public bool isFadeOutMessage;	// 送り機能フェードアウト

	public float fadeTime = 1.0f; 			// GUIフェード時間

	/// <summary>
	/// True while a line is still being displayed. It is also set at the start of a fade, to block
	/// further advances until the fade callback runs.
	/// </summary>
	bool reading;
	/// <summary>
	/// Emptied at the start of each OnInit, so a second run shows only the lines it loads.
	/// </summary>
	List<MScenarioSpeech> speechs = new List<MScenarioSpeech>();
	/// <summary>
	/// Index of the next line nextMessage will show.
	/// </summary>
	int currentIndex;
	/// <summary>
	/// Set when nextMessage finds no line left; OnRun returns it as completion.
	/// </summary>
	bool readEnd;

	public int speechCount;
	public string d_speeker;
	/// <summary>
	/// Lines used only when no database line was loaded. Unlike database lines, they get no default
	/// colour.
	/// </summary>
	public string[] d_speechs;

	public override void OnSetup()
	{
	}

	public override bool OnInit()
	{
		speechs.Clear();
		if (SingletonMonoBehaviour<ScenarioSceneManager>.instance != null)
		{
			// A negative MessageStartId loads nothing. A missing record is skipped, but
			// MessageIdCount still advances, so speechCount 3 with one missing shows 2 lines and
			// moves the counter by 3.
			if (speechCount > 0 && SingletonMonoBehaviour<ScenarioSceneManager>.instance.MessageStartId >= 0)
			{
				for (int i = 0; i < speechCount; i++)
				{
					MScenarioSpeech speech = DatabaseHelper.GetScenarioSpeech(SingletonMonoBehaviour<ScenarioSceneManager>.instance.currentMessageId);

					if (speech != null)
					{
						speechs.Add(speech);
					}
					SingletonMonoBehaviour<ScenarioSceneManager>.instance.MessageIdCount++;
				}
			}
		}
		else if (SingletonMonoBehaviour<TutorialSceneManager>.instance != null)
		{
			if (speechCount > 0 && SingletonMonoBehaviour<TutorialSceneManager>.instance.MessageStartId >= 0)
			{
				for (int i = 0; i < speechCount; i++)
				{
					MScenarioSpeech speech = DatabaseHelper.GetScenarioSpeech(SingletonMonoBehaviour<TutorialSceneManager>.instance.currentMessageId);
					
					if (speech != null)
					{
						speechs.Add(speech);
					}
					SingletonMonoBehaviour<TutorialSceneManager>.instance.MessageIdCount++;
				}
			}
		}
		
		
		if (target != null)
		{
			var scharacter = target.GetComponent<ScenarioCharacter>();
			// The balloon's target is assigned even when it has no ScenarioCharacter (it becomes
			// null); the message position is moved only when one exists.
			SingletonMonoBehaviour<Panel_Scenario>.instance._fukidashi.targetCharacter = scharacter;
			if (scharacter != null)
			{
				SingletonMonoBehaviour<Panel_Scenario>.instance.SetMessageAddPosition(scharacter.CharacterMessagePoint);
			}
		}
		
		currentIndex = 0;
		this.reading = false;
		readEnd = false;
		// The result is ignored here, so with no lines readEnd stays false until OnRun calls
		// nextMessage again after a click or via AutoEnd.
		nextMessage();

		if (this.ManuallyEnd)
		{
			// OnReadThread yields each frame until the monologue or balloon object is active or
			// missing.
			StartCoroutine(OnReadThread());
			if (this.isFadeOutMessage)
			{
				if (this.Monolog)
				{
					SingletonMonoBehaviour<Panel_Scenario>.instance.SetMonologFadeOutStatus(fadeTime);
				}
				else
				{
					SingletonMonoBehaviour<Panel_Scenario>.instance.SetMessageFadeOutStatus(fadeTime);
				}
			}
			return true;
		}
		else
		{
			return false;
		}
	}

	public override bool OnRun()
	{
		if (!this.reading)
		{
			// With AutoEnd, the command advances on the first frame after reading clears;
			// otherwise it waits for the left mouse button.
			if (AutoEnd || Input.GetMouseButtonDown(0))
			{
				if (!this.isFadeOutMessage)
				{
					readEnd = nextMessage();
				}
				else
				{
					// When the last line has already been shown, the fade callback returns true
					// and reading stays set, so no further advance is started.
					this.reading = true;
					if (this.Monolog)
					{
						SingletonMonoBehaviour<Panel_Scenario>.instance.SetMonologFadeOutStatus(fadeTime, () => {
							readEnd = nextMessage();
						});
					}
					else
					{
						SingletonMonoBehaviour<Panel_Scenario>.instance.SetMessageFadeOutStatus(fadeTime, () => {
							readEnd = nextMessage();
						});
					}
				}
			}
		}
		else
		{
		}

		return readEnd;
	}

	/// <summary>
	/// Turns literal backslash-n into newlines and [PLAYER] into the user's name. With
	/// defaultcolor, each "[-]" becomes the default colour tag and that tag is also prefixed:
	/// colour C turns "A[-]B" into "[C]A[C]B".
	/// </summary>
	public static string ReplaceFunction(string value, bool defaultcolor = true, bool monolog = false)
	{
		string prevString = value;
		prevString = prevString.Replace("\\n", "\n");
		prevString = prevString.Replace ("[PLAYER]", UserDataManagerBase.t_user.name);
		if (defaultcolor)
		{
			string color = 	monolog ? SingletonMonoBehaviour<Panel_Scenario>.instance.GetMonologDefaultColor() :
															SingletonMonoBehaviour<Panel_Scenario>.instance.GetMessageDefaultColor();
			prevString = prevString.Replace("[-]", "[" + color + "]");
			return "[" + color + "]" + prevString;
		}
		return prevString;
	}

	/// <summary>
	/// Returns true when nothing is left to show. Otherwise it shows the line at currentIndex, sets
	/// reading, advances the index and returns false. Database lines take priority over d_speechs.
	/// </summary>
	bool nextMessage()
	{
		if (this.speechs != null && this.speechs.Count > 0)
		{
			if (speechs.Count > currentIndex)
			{
				string prevSpeaker = string.Empty;
				string prevSpeech = string.Empty;
				MScenarioSpeech speech = speechs[currentIndex];
				if (speech != null)
				{
					// Only the speech text gets the default colour; the speaker name does not.
					prevSpeaker = ReplaceFunction(speech.speaker, false, Monolog);
					prevSpeech = ReplaceFunction(speech.speech, true, Monolog);
				}

				if (Monolog)
				{
					SingletonMonoBehaviour<Panel_Scenario>.instance.StartMonolog(prevSpeech, prevSpeaker, target, OnReadMessageFinish);
				}
				else
				{
					SingletonMonoBehaviour<Panel_Scenario>.instance.StartMessage(prevSpeech, prevSpeaker, target, isUpTalker, OnReadMessageFinish);
				}
				reading = true;
			}
			else
			{
				return true;
			}
		}
		else if (this.d_speechs != null && this.d_speechs.Length > 0)
		{
			if (this.d_speechs.Length > currentIndex)
			{
				string prevSpeeker = d_speeker;	
				prevSpeeker = ReplaceFunction(prevSpeeker, false, Monolog);
				string prevSpeech = ReplaceFunction(this.d_speechs[currentIndex], false, Monolog);
				
				if (Monolog)
				{
					SingletonMonoBehaviour<Panel_Scenario>.instance.StartMonolog(prevSpeech, prevSpeeker, target, OnReadMessageFinish);
				}
				else
				{
					SingletonMonoBehaviour<Panel_Scenario>.instance.StartMessage(prevSpeech, prevSpeeker, target, isUpTalker, OnReadMessageFinish);
				}
				reading = true;
			}
			else
			{
				return true;
			}
		}
		else
		{
			return true;
		}
		currentIndex++;
		return false;
	}
	
	public override void OnFinish()
	{
		// A manually ended message stays visible, because it is hidden here only when ManuallyEnd
		// is off.
		if (!this.ManuallyEnd)
		{
			if (Monolog)
			{
				SingletonMonoBehaviour<Panel_Scenario>.instance.HideMonolog(false);
			}
			else
			{
				SingletonMonoBehaviour<Panel_Scenario>.instance.HideMessage(false);
			}
		}
		base.OnFinish();
	}

	// メッセージ読み終わり時のコールバック
	public void OnReadMessageFinish()
	{
		reading = false;
	}

	// 任意終了時
	public IEnumerator OnReadThread()
	{
		bool isEnd = false;

		while (isEnd == false)
		{
			if (Monolog)
			{
				if (SingletonMonoBehaviour<Panel_Scenario>.instance._monolog != null)
				{
					if (SingletonMonoBehaviour<Panel_Scenario>.instance._monolog.gameObject.activeSelf)
					{
						isEnd = true;
					}
				}
				else
				{
					isEnd = true;
				}
			}
			else
			{
				if (SingletonMonoBehaviour<Panel_Scenario>.instance._fukidashi != null)
				{
					if (SingletonMonoBehaviour<Panel_Scenario>.instance._fukidashi.gameObject.activeSelf)
					{
						isEnd = true;
					}
				}
				else
				{
					isEnd = true;
				}
			}
			yield return true;
		}
	}
}
