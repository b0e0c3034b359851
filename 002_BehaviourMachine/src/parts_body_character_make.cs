/*
 * Runs the avatar creation and change screen: the player picks gender, face, hair and voice,
 * previews the look on one of two skeletons, enters a name and submits. Each gender keeps its own
 * selections in separate fields, so switching gender brings back that gender's earlier picks, and
 * _gender decides which set is sent. UICharacterMake.TOWN_CHARAMAKE_OPEN_FLAG chooses between two
 * flows. When it is set, the current character is loaded and the request ends in the login bonus
 * check scene. When it is clear, the tutorial creation path runs and ends in the tutorial scenario
 * scene.
 */
using System;
using UnityEngine;

public class parts_body_character_make : UIParts2
{
	/// <summary>
	/// True from OnEnableRun until OnDisableRun, so other code can tell whether this screen is
	/// showing.
	/// </summary>
	public static bool isOpen = false;

	/// <summary>
	/// Option counts per category; the buttons use Clump to wrap each selection within 1 to these
	/// values.
	/// </summary>
	private const int FACE_NUM_M = 14;

	private const int FACE_NUM_W = 14;

	private const int HAIR_NUM_M = 9;

	private const int HAIR_NUM_W = 9;

	private const int VOICE_NUM_MAN = 3;

	private const int VOICE_NUM_WOMAN = 4;

	private string _name = string.Empty;

	/// <summary>
	/// 1 selects the M skeleton and the _m_ fields; any other value (2 here) selects the W ones.
	/// </summary>
	private int _gender = 1;

	/// <summary>
	/// Starts at type 1; the buttons keep it within 1 to its count through Clump.
	/// </summary>
	private int _m_face = 1;

	private int _m_hair = 1;

	private int _m_voice = 1;

	private int _w_face = 1;

	private int _w_hair = 1;

	private int _w_voice = 1;

	public UILabel topLabel;

	public UILabel infoLabel;

	public UIInput input_area;

	public GameObject leftCamera;

	public UIButton _RunButton;

	public UIButton _BackButton;

	public UIButton _ToTownButton;

	public PlayerSkeletonAtlasChanger _SkeletonAtlasChangerM;

	public PlayerSkeletonAtlasChanger _SkeletonAtlasChangerW;

	private SlotColorController _SlotColorControllerM;

	private SlotColorController _SlotColorControllerW;

	public UITexture _UITexture;

	public SwitcherRoot SwitcherRootExecButton;

	private IDisposable nameObservar;

	/// <summary>
	/// Kept so that a voice still playing can be stopped before the next preview starts.
	/// </summary>
	private SoundManager.PlayHandle _voicePlayHandle;

	/// <summary>
	/// Last random voice index played, so the preview never plays the same line twice in a row; it
	/// is 0 before the first play.
	/// </summary>
	private int oldvoice;

	public UIInput _InputName;

	protected override void AwakeRun()
	{
		base.AwakeRun();
		// Tutorial users are creating a new avatar. Others are changing an existing one, and their
		// hardware back key leaves through BackTown.
		if (UserDataManagerBase.t_user.isTutorialUser)
		{
			topLabel.text = "アバター作成";
			infoLabel.text = "新しいアバターを作成します。";
			// Deletes the key built from the hash code of the uuid, if it exists, whenever a
			// tutorial user opens this screen.
			if (PlayerPrefs.HasKey("TUTORIAL_DONE" + SingletonExecInEditNoLateUpdate<UuIdManager>.instance.uuid.GetHashCode().ToString()))
			{
				PlayerPrefs.DeleteKey("TUTORIAL_DONE" + SingletonExecInEditNoLateUpdate<UuIdManager>.instance.uuid.GetHashCode().ToString());
			}
		}
		else
		{
			SingletonMonoBehaviour<InputManager>.instance.SetAndroidBackButtonDelegate((Action)delegate
			{
				BackTown();
			});
			topLabel.text = "アバター変更";
			infoLabel.text = "アバターを変更します。";
		}
	}

	/// <summary>
	/// Shows the M skeleton and pushes its stored selections to the labels and atlas. Alpha is
	/// zeroed before SyncAtlas so the swap stays hidden until the callback fades to white over 0.5.
	/// Ids are two-digit strings, e.g. face 3 becomes "03". The voice only updates its label.
	/// </summary>
	private void ChangeGenderM()
	{
		_SkeletonAtlasChangerM.gameObject.SetActive(true);
		_SkeletonAtlasChangerW.gameObject.SetActive(false);
		_gender = 1;
		_UILabelDic["lbl_face_type"].text = "タイプ" + _m_face;
		_UILabelDic["lbl_hair_type"].text = "タイプ" + _m_hair;
		_UILabelDic["lbl_voice_type"].text = "タイプ" + _m_voice;
		_SlotColorControllerM.SetAlphaAll(0f);
		_SkeletonAtlasChangerM.Face = _m_face.ToString("D2");
		_SkeletonAtlasChangerM.Hair = _m_hair.ToString("D2");
		_SkeletonAtlasChangerM.SyncAtlas(delegate
		{
			_SlotColorControllerM.SetFadeAll(Color.white, 0.5f, null);
		});
	}

	/// <summary>
	/// Mirror of ChangeGenderM for the W skeleton and _w_ fields; it sets _gender to 2.
	/// </summary>
	private void ChangeGenderW()
	{
		_SkeletonAtlasChangerM.gameObject.SetActive(false);
		_SkeletonAtlasChangerW.gameObject.SetActive(true);
		_gender = 2;
		_UILabelDic["lbl_face_type"].text = "タイプ" + _w_face;
		_UILabelDic["lbl_hair_type"].text = "タイプ" + _w_hair;
		_UILabelDic["lbl_voice_type"].text = "タイプ" + _w_voice;
		_SlotColorControllerW.SetAlphaAll(0f);
		_SkeletonAtlasChangerW.Face = _w_face.ToString("D2");
		_SkeletonAtlasChangerW.Hair = _w_hair.ToString("D2");
		_SkeletonAtlasChangerW.SyncAtlas(delegate
		{
			_SlotColorControllerW.SetFadeAll(Color.white, 0.5f, null);
		});
	}

	/// <summary>
	/// Updates the label, then applies the hair id to whichever skeleton is active, with a shorter
	/// 0.2 fade. Before a gender is first shown, both skeletons are inactive and only the label
	/// changes.
	/// </summary>
	public void ChangeHair(int hairNum)
	{
		_UILabelDic["lbl_hair_type"].text = "タイプ" + hairNum;
		if (_SkeletonAtlasChangerM.gameObject.activeSelf)
		{
			_SkeletonAtlasChangerM.Hair = hairNum.ToString("D2");
			_SlotColorControllerM.SetAlphaAll(0f);
			_SkeletonAtlasChangerM.SyncAtlas(delegate
			{
				_SlotColorControllerM.SetFadeAll(Color.white, 0.2f, null);
			});
		}
		if (_SkeletonAtlasChangerW.gameObject.activeSelf)
		{
			_SkeletonAtlasChangerW.Hair = hairNum.ToString("D2");
			_SlotColorControllerW.SetAlphaAll(0f);
			_SkeletonAtlasChangerW.SyncAtlas(delegate
			{
				_SlotColorControllerW.SetFadeAll(Color.white, 0.2f, null);
			});
		}
	}

	/// <summary>
	/// Same flow as ChangeHair, applied to the face id.
	/// </summary>
	public void ChangeFace(int faceNum)
	{
		_UILabelDic["lbl_face_type"].text = "タイプ" + faceNum;
		if (_SkeletonAtlasChangerM.gameObject.activeSelf)
		{
			_SkeletonAtlasChangerM.Face = faceNum.ToString("D2");
			_SlotColorControllerM.SetAlphaAll(0f);
			_SkeletonAtlasChangerM.SyncAtlas(delegate
			{
				_SlotColorControllerM.SetFadeAll(Color.white, 0.2f, null);
			});
		}
		if (_SkeletonAtlasChangerW.gameObject.activeSelf)
		{
			_SkeletonAtlasChangerW.Face = faceNum.ToString("D2");
			_SlotColorControllerW.SetAlphaAll(0f);
			_SkeletonAtlasChangerW.SyncAtlas(delegate
			{
				_SlotColorControllerW.SetFadeAll(Color.white, 0.2f, null);
			});
		}
	}

	/// <summary>
	/// Both skeletons start hidden, and the delayed callback in StartRun picks which one to show.
	/// The colour controllers are fetched here because every gender, face and hair change uses
	/// them, so those calls rely on this running first.
	/// </summary>
	protected override void OnEnableRun()
	{
		base.OnEnableRun();
		_UITexture.mainTexture = SingletonMonoBehaviour<ResourceManager>.instance.getResource("ui_bg","BG_Home") as Texture;
		isOpen = true;
		_SkeletonAtlasChangerM.gameObject.SetActive(false);
		_SkeletonAtlasChangerW.gameObject.SetActive(false);
		_SlotColorControllerM = _SkeletonAtlasChangerM.GetComponent<SlotColorController>();
		_SlotColorControllerW = _SkeletonAtlasChangerW.GetComponent<SlotColorController>();
		FadeManager.FadeBlack(false, 0.5f, null, false, false);
		UIButtonExtension.SetOnClick(_RunButton, new Action(ConfirmButton), false, false);
		UIButtonExtension.SetOnClick(_BackButton, new Action(BackTown), false, false);
		UIButtonExtension.SetOnClick(_ToTownButton, new Action(BackTown), false, false);
	}

	/// <summary>
	/// Shared by the back button, the to-town button and the hardware back key. It disables the
	/// left camera before loading the login bonus check scene.
	/// </summary>
	private void BackTown()
	{
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(SoundManager.Root.Button, 2);
		leftCamera.SetActive(false);
		SceneManager.LoadLoginBonusCheck();
	}

	/// <summary>
	/// Hides the exit buttons for tutorial users, wires the selection buttons and starts BGM, then
	/// sets up the initial view after a delay of 1.
	/// </summary>
	protected override void StartRun()
	{
		base.StartRun();
		if (UserDataManagerBase.t_user.isTutorialUser)
		{
			_BackButton.gameObject.SetActive(false);
			_ToTownButton.gameObject.SetActive(false);
		}
		UIButtonExtension.SetOnClick(_UIButtonDic["btn_male"], new Action(MaleButton), false, false);
		UIButtonExtension.SetOnClick(_UIButtonDic["btn_female"], new Action(FemaleButton), false, false);
		UIButtonExtension.SetOnClick(_UIButtonDic["btn_face_l"], new Action(FaceTypeLeftButton), false, false);
		UIButtonExtension.SetOnClick(_UIButtonDic["btn_face_r"], new Action(FaceTypeRightButton), false, false);
		UIButtonExtension.SetOnClick(_UIButtonDic["btn_hair_l"], new Action(HairLeftButton), false, false);
		UIButtonExtension.SetOnClick(_UIButtonDic["btn_hair_r"], new Action(HairRightButton), false, false);
		UIButtonExtension.SetOnClick(_UIButtonDic["btn_voice_l"], new Action(VoiceLeftButton), false, false);
		UIButtonExtension.SetOnClick(_UIButtonDic["btn_voice_r"], new Action(VoiceRightButton), false, false);
		UIButtonExtension.SetOnClick(_UIButtonDic["btn_play_voice"], new Action(VoiceListenerButton), false, false);
		SingletonMonoBehaviour<SoundManager>.instance.PlayBGM(3);
		CoroutineExtensions.WaitThenCallbackRoutine(this, 1, delegate
		{
			// Change flow: the saved character's face, hair and voice are loaded into the matching
			// gender's fields, so the screen opens on the current look, and the confirm button is
			// enabled.
			if (UICharacterMake.TOWN_CHARAMAKE_OPEN_FLAG)
			{
				SwitcherRootExecButton.Activate("Abled");
				TUserCharacter t_user_character = UserDataManager.instance._UserDataCur.t_user_character;
				_UILabelDic["lbl_tap_me"].text = UserDataManagerBase.t_user.name.Clone() as string;
				// Any gender value other than 1 is loaded into the W set.
				if (t_user_character.gender == 1)
				{
					_m_hair = t_user_character.hair;
					_m_face = t_user_character.face;
					_m_voice = t_user_character.voice;
					ChangeGenderM();
				}
				else
				{
					_w_hair = t_user_character.hair;
					_w_face = t_user_character.face;
					_w_voice = t_user_character.voice;
					ChangeGenderW();
				}
				// The name input is filled after a further delay of 1 rather than straight away.
				CoroutineExtensions.WaitThenCallbackRoutine(this, 1, delegate
				{
					input_area.value = UserDataManagerBase.t_user.name;
					input_area.label.text = input_area.value;
				});
			}
			else
			{
				// Creation flow: confirm stays disabled until OnChangeInput sees a name, the M
				// view is shown, and the exit buttons are hidden.
				SwitcherRootExecButton.Activate("Disabled");
				ChangeGenderM();
				_BackButton.gameObject.SetActive(false);
				_ToTownButton.gameObject.SetActive(false);
			}
		});
	}

	protected override void OnDisableRun()
	{
		base.OnDisableRun();
		isOpen = false;
	}

	public void MaleButton()
	{
		ChangeGenderM();
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(SoundManager.Root.Button, 6);
	}

	public void FemaleButton()
	{
		ChangeGenderW();
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(SoundManager.Root.Button, 6);
	}

	/// <summary>
	/// Steps the active gender's face down one and wraps it, e.g. male face 1 goes to 0 and Clump
	/// turns that into 14.
	/// </summary>
	public void FaceTypeLeftButton()
	{
		if (_gender == 1)
		{
			_m_face--;
			_m_face = Clump(_m_face, FACE_NUM_M);
			ChangeFace(_m_face);
		}
		else
		{
			_w_face--;
			_w_face = Clump(_w_face, FACE_NUM_W);
			ChangeFace(_w_face);
		}
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(SoundManager.Root.Button, 6);
	}

	public void FaceTypeRightButton()
	{
		if (_gender == 1)
		{
			_m_face++;
			_m_face = Clump(_m_face, FACE_NUM_M);
			ChangeFace(_m_face);
		}
		else
		{
			_w_face++;
			_w_face = Clump(_w_face, FACE_NUM_W);
			ChangeFace(_w_face);
		}
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(SoundManager.Root.Button, 6);
	}

	public void HairLeftButton()
	{
		if (_gender == 1)
		{
			_m_hair--;
			_m_hair = Clump(_m_hair, HAIR_NUM_M);
			ChangeHair(_m_hair);
		}
		else
		{
			_w_hair--;
			_w_hair = Clump(_w_hair, HAIR_NUM_W);
			ChangeHair(_w_hair);
		}
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(SoundManager.Root.Button, 6);
	}

	/// <summary>
	/// Same pattern for hair going up: male hair 9 steps to 10, which Clump turns into 1.
	/// </summary>
	public void HairRightButton()
	{
		if (_gender == 1)
		{
			_m_hair++;
			_m_hair = Clump(_m_hair, HAIR_NUM_M);
			ChangeHair(_m_hair);
		}
		else
		{
			_w_hair++;
			_w_hair = Clump(_w_hair, HAIR_NUM_W);
			ChangeHair(_w_hair);
		}
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(SoundManager.Root.Button, 6);
	}

	/// <summary>
	/// Voice steps only change the stored type and its label; the sound is heard through
	/// VoiceListenerButton. Wrapping uses 3 types for gender 1 and 4 otherwise.
	/// </summary>
	public void VoiceLeftButton()
	{
		if (_gender == 1)
		{
			_m_voice--;
			_m_voice = Clump(_m_voice, VOICE_NUM_MAN);
			_UILabelDic["lbl_voice_type"].text = "タイプ" + _m_voice;
		}
		else
		{
			_w_voice--;
			_w_voice = Clump(_w_voice, VOICE_NUM_WOMAN);
			_UILabelDic["lbl_voice_type"].text = "タイプ" + _w_voice;
		}
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(SoundManager.Root.Button, 6);
	}

	public void VoiceRightButton()
	{
		if (_gender == 1)
		{
			_m_voice++;
			_m_voice = Clump(_m_voice, VOICE_NUM_MAN);
			_UILabelDic["lbl_voice_type"].text = "タイプ" + _m_voice;
		}
		else
		{
			_w_voice++;
			_w_voice = Clump(_w_voice, VOICE_NUM_WOMAN);
			_UILabelDic["lbl_voice_type"].text = "タイプ" + _w_voice;
		}
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(SoundManager.Root.Button, 6);
	}

	/// <summary>
	/// Picks a random line from 1 to 21 (Random.Range excludes the int max of 22) and rerolls until
	/// it differs from oldvoice.
	/// </summary>
	public void VoiceListenerButton()
	{
		int voiceIndex = UnityEngine.Random.Range(1, 22);
		for (; voiceIndex == oldvoice; voiceIndex = UnityEngine.Random.Range(1, 22))
		{
		}
		// Stops the previous preview so that lines never overlap.
		if (_voicePlayHandle != null && _voicePlayHandle.isPlaying)
		{
			_voicePlayHandle.Stop();
		}
		if (_gender == 1)
		{
			_voicePlayHandle = SingletonMonoBehaviour<SoundManager>.instance.PlayVoice(SoundManager.GenderVoiceTypeId(true, _m_voice), voiceIndex);
		}
		else
		{
			_voicePlayHandle = SingletonMonoBehaviour<SoundManager>.instance.PlayVoice(SoundManager.GenderVoiceTypeId(false, _w_voice), voiceIndex);
		}
		oldvoice = voiceIndex;
	}

	/// <summary>
	/// Wraps a value into 1..aMax by adding or subtracting aMax once, e.g. Clump(0, 9) is 9 and
	/// Clump(10, 9) is 1. A value more than aMax outside the range stays outside it. The ±1 buttons
	/// never produce such values, but the values loaded in StartRun do not pass through here.
	/// </summary>
	private int Clump(int aNum, int aMax)
	{
		if (aNum > aMax)
		{
			aNum -= aMax;
		}
		if (aNum < 1)
		{
			aNum += aMax;
		}
		return aNum;
	}

	/// <summary>
	/// Reads the name from the lbl_tap_me label, trims it, and stores it in _name for the send
	/// methods. It then validates the name locally and runs GameLibHelper.CheckWord before opening
	/// the confirm dialog.
	/// </summary>
	private void ConfirmButton()
	{
		_name = _UILabelDic["lbl_tap_me"].text.Trim();
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(SoundManager.Root.Button, 1);
		if (_name == string.Empty)
		{
			DialogManager.OpenDialogOneButton(string.Empty, "名前を入力して下さい\n\n", "OK", delegate
			{
				DialogManager.Close();
				SingletonMonoBehaviour<SoundManager>.instance.PlaySE(SoundManager.Root.Button, 1);
			}, delegate
			{
				DialogManager.Close();
				SingletonMonoBehaviour<SoundManager>.instance.PlaySE(SoundManager.Root.Button, 1);
			});
			return;
		}
		// A backslash anywhere in the name is refused before the word check runs.
		if (_name.Contains("\\"))
		{
			DialogManager.OpenDialogOneButton("使用できない文字が含まれています", "テキストの再入力をして下さい。\n\n", "OK", delegate
			{
				DialogManager.Close();
				SingletonMonoBehaviour<SoundManager>.instance.PlaySE(SoundManager.Root.Button, 1);
			}, delegate
			{
				DialogManager.Close();
				SingletonMonoBehaviour<SoundManager>.instance.PlaySE(SoundManager.Root.Button, 1);
			});
			return;
		}
		// Names that begin with GM in any of these ten bracket styles, full- or half-width, are
		// refused. Only the start of the name is checked.
		string[] gmPrefixes = new string[10] { "【GM】", "「GM」", "（GM）", "(GM)", "[GM]", "{GM}", "<GM>", "＜GM＞", "≪GM≫", "《GM》" };
		foreach (string value in gmPrefixes)
		{
			if (_name.StartsWith(value))
			{
				DialogManager.OpenDialogOneButton("使用できない文字が含まれています", "テキストの再入力をして下さい。\n\n", "OK", delegate
				{
					DialogManager.Close();
					SingletonMonoBehaviour<SoundManager>.instance.PlaySE(SoundManager.Root.Button, 1);
				}, delegate
				{
					DialogManager.Close();
					SingletonMonoBehaviour<SoundManager>.instance.PlaySE(SoundManager.Root.Button, 1);
				});
				return;
			}
		}
		// Blocks UI input while the word check runs; both callbacks release the block after 0.5
		// rather than at once.
		SingletonExecInEdit<UiManager>.instance.SetBlocker(true);
		GameLibHelper.CheckWord(_name, delegate
		{
			CoroutineExtensions.WaitThenCallbackRoutine(this, 0.5f, delegate
			{
				SingletonExecInEdit<UiManager>.instance.SetBlocker(false);
			});
			int face;
			int hair;
			int voice;
			if (_gender == 1)
			{
				face = _m_face;
				hair = _m_hair;
				voice = _m_voice;
			}
			else
			{
				face = _w_face;
				hair = _w_hair;
				voice = _w_voice;
			}
			// The sixth argument is the inverse of the town flag. Yes leads to SendAPI. The third
			// callback closes the dialog and resets the hardware back key: to a no-op for tutorial
			// users and to BackTown for everyone else.
			DialogManager.OpenCharaMakeConfirm(_name, _gender, face, hair, voice, !UICharacterMake.TOWN_CHARAMAKE_OPEN_FLAG, delegate
			{
				SendAPI();
			}, delegate
			{
			}, delegate
			{
				DialogManager.Close();
				SingletonMonoBehaviour<SoundManager>.instance.PlaySE(SoundManager.Root.Button, 2);
				if (UserDataManagerBase.t_user.isTutorialUser)
				{
					SingletonMonoBehaviour<InputManager>.instance.SetAndroidBackButtonDelegate((Action)delegate
					{
					});
				}
				else
				{
					SingletonMonoBehaviour<InputManager>.instance.SetAndroidBackButtonDelegate((Action)delegate
					{
						BackTown();
					});
				}
			});
			// Keeps the confirm dialog open after yes, so SendAPI and its requests decide when it
			// closes.
			DialogManager.gLastCreatedDialog._AutoCloseYes = false;
		}, delegate
		{
			CoroutineExtensions.WaitThenCallbackRoutine(this, 0.5f, delegate
			{
				SingletonExecInEdit<UiManager>.instance.SetBlocker(false);
			});
			SingletonMonoBehaviour<SoundManager>.instance.PlaySE(SoundManager.Root.Button, 4);
			DialogManager.OpenDialogOneButton("使用できない文字が含まれています", "テキストの再入力をして下さい。\n\n", "OK", delegate
			{
				DialogManager.Close();
				SingletonMonoBehaviour<SoundManager>.instance.PlaySE(SoundManager.Root.Button, 1);
			}, delegate
			{
				DialogManager.Close();
				SingletonMonoBehaviour<SoundManager>.instance.PlaySE(SoundManager.Root.Button, 1);
			});
		});
	}

	/// <summary>
	/// Change flow: sends the new look, and on success returns to the login bonus check scene; on
	/// failure it shows the API error and stays. Creation flow: closes the confirm dialog and, for
	/// users whom TutorialManager.CheckReactiveTutorialUser accepts, asks about skipping the
	/// tutorial before calling SendCharaCreateAPI.
	/// </summary>
	private void SendAPI()
	{
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(SoundManager.Root.Button, 1);
		if (UICharacterMake.TOWN_CHARAMAKE_OPEN_FLAG)
		{
			ApiCharacterImageChange api_ = new ApiCharacterImageChange();
			int face;
			int hair;
			int voice;
			if (_gender == 1)
			{
				face = _m_face;
				hair = _m_hair;
				voice = _m_voice;
			}
			else
			{
				face = _w_face;
				hair = _w_hair;
				voice = _w_voice;
			}
			// SendRequest takes hair before face, the reverse of the order used by
			// OpenCharaMakeConfirm.
			api_.SendRequest(_name, _gender, hair, face, voice, delegate
			{
				SceneManager.LoadLoginBonusCheck();
				DialogManager.Close();
				leftCamera.SetActive(false);
			}, delegate
			{
				SingletonMonoBehaviour<SoundManager>.instance.PlaySE(SoundManager.Root.Button, 4);
				int errorCode = api_.GetErrorCode();
				DialogManager.OpenDialogOneButton(string.Empty, SystemStrings.GetApiError(errorCode), "OK", delegate
				{
					SingletonMonoBehaviour<SoundManager>.instance.PlaySE(SoundManager.Root.Button, 1);
					DialogManager.Close();
				}, delegate
				{
					SingletonMonoBehaviour<SoundManager>.instance.PlaySE(SoundManager.Root.Button, 1);
					DialogManager.Close();
				});
			}, false);
			return;
		}
		DialogManager.Close();
		if (TutorialManager.CheckReactiveTutorialUser())
		{
			DialogManager.OpenDialogTwoButton("チュートリアルのスキップ", "スキップしてもよろしいですか？", "はい", "いいえ", delegate
			{
				SingletonMonoBehaviour<SoundManager>.instance.PlaySE(SoundManager.Root.Button, 1);
				DialogManager.Close();
				SendCharaCreateAPI(true);
			}, delegate
			{
				SingletonMonoBehaviour<SoundManager>.instance.PlaySE(SoundManager.Root.Button, 1);
				SendCharaCreateAPI(false);
			}, null);
		}
		else
		{
			SendCharaCreateAPI(false);
		}
	}

	/// <summary>
	/// Sends the chosen look together with the skip flag. On success it saves the character through
	/// TutorialManager, marks the user ready, clears gTrueDeviceEntry, advances the tutorial step
	/// and loads the tutorial scenario scene. Every failure ends on a one-button dialog whose OK
	/// returns to the title scene.
	/// </summary>
	public void SendCharaCreateAPI(bool skip)
	{
		int hair;
		int face;
		int voice;
		if (_gender == 1)
		{
			face = _m_face;
			hair = _m_hair;
			voice = _m_voice;
		}
		else
		{
			face = _w_face;
			hair = _w_hair;
			voice = _w_voice;
		}
		ApiCharacterImageChange api_ = new ApiCharacterImageChange();
		api_.SendRequest(_name, _gender, hair, face, voice, delegate
		{
			DialogManager.Close();
			TutorialManager.SaveTutorialCharacterData(_name, _gender, hair, face, voice);
			UserDataManager.gUserReady = true;
			UserDataManager.gTrueDeviceEntry = false;
			TutorialManager.UpTutorialStep();
			SceneManager.LoadTutorialScenarioScene();
			leftCamera.SetActive(false);
		}, delegate
		{
			int errorCode = api_.GetErrorCode();
			// For error 1040102 with a positive status, the tutorial step is restored from that
			// status and a fixed message is shown. A status of 0 or below falls back to the
			// generic API error text.
			if (errorCode == 1040102)
			{
				int status = api_.GetStatus();
				if (status > 0)
				{
					TutorialManager.LoadTutorialStepFromStatus(status);
					SingletonMonoBehaviour<SoundManager>.instance.PlaySE(SoundManager.Root.Button, 4);
					DialogManager.OpenDialogOneButton(string.Empty, "このアカウントでは現在この操作は行えません。\nタイトルに戻ります。", "OK", delegate
					{
						SingletonMonoBehaviour<SoundManager>.instance.PlaySE(SoundManager.Root.Button, 1);
						SceneManager.LoadTitleScene();
						leftCamera.SetActive(false);
					}, null);
				}
				else
				{
					DialogManager.OpenDialogOneButton(string.Empty, SystemStrings.GetApiError(errorCode), "OK", delegate
					{
						SingletonMonoBehaviour<SoundManager>.instance.PlaySE(SoundManager.Root.Button, 1);
						SceneManager.LoadTitleScene();
						leftCamera.SetActive(false);
					}, null);
				}
			}
			else
			{
				DialogManager.OpenDialogOneButton(string.Empty, SystemStrings.GetApiError(errorCode), "OK", delegate
				{
					SingletonMonoBehaviour<SoundManager>.instance.PlaySE(SoundManager.Root.Button, 1);
					SceneManager.LoadTitleScene();
					leftCamera.SetActive(false);
				}, null);
			}
		}, skip);
	}

	/// <summary>
	/// Removes CR and LF so the name stays on one line and mirrors it to the label.
	/// Util.OnUIInputChange then enables the confirm button only for a non-empty keyword.
	/// </summary>
	public void OnChangeInput()
	{
		_InputName.value = _InputName.value.Replace("\r", string.Empty).Replace("\n", string.Empty);
		_InputName.label.text = _InputName.value;
		Util.OnUIInputChange(_InputName, delegate(string keyword)
		{
			if (string.IsNullOrEmpty(keyword))
			{
				SwitcherRootExecButton.Activate("Disabled");
			}
			else
			{
				SwitcherRootExecButton.Activate("Abled");
			}
		});
	}
}
