/*
 * Runs the battle HUD's attack and skill buttons as a singleton. Buttons are shown or hidden from
 * the equipped main and sub weapons and tinted with one shared alpha. Button callbacks (On*Button)
 * store pressed flags, and gameplay code reads them through the pressed, KeyDown and KeyPress
 * queries; the pressed checks are gated by battle start or by a restriction timer. A coroutine
 * started on enable counts that timer down and clears the swipe flag once per frame. ShowChain
 * lays out combo chain chips relative to the previously shown chip, and ChainFadeOut hides what it
 * switched on.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattleInput : SingletonMonoBehaviour<BattleInput>
{
	public UIButton _mainAtkBtn;
	public UIButton _subAtkBtn;
	public UIButton _skillBtn;
    
	public SwitcherRoot _mainWeaponSw;
	public SwitcherRoot _subWeaponSw;
	public SwitcherRoot _skillIconSw;
    public SwitcherRoot _skillElementSw;

    public UISprite _spBtnA;
    public UISprite _spBtnB;

    /// <summary>
    /// ShowChain appends every object it switches on through a SwitcherRoot, so ChainFadeOut can
    /// hide them all in one pass and then empty the list.
    /// </summary>
    private List<GameObject> _activateSwitcherList = new List<GameObject>();


    /// <summary>
    /// Filled once per slot by SetSkillBtnData; while a slot's texture is null its data has not
    /// been loaded yet, and ChangeAlpha does nothing.
    /// </summary>
    private UITexture _SkillMainTexture;
    private UITexture _SkillSubTexture;
    /// <summary>
    /// Switch names chosen by SetSkillBtnData and passed to _skillElementSw.Activate by
    /// SetSkillBtn.
    /// </summary>
    private string _MainSkillElementName;
    private string _SubSkillElementName;

	// 공격 표시 마커. 버튼 위치에 맞게 자동으로 조정됨.
	public GameObject _marker;

	// 콤보 체인
	public GameObject[] _chainObjs;
	/// <summary>
	/// State of the last chip shown: ShowChain places the next chip relative to these, and
	/// ChainFadeOut nulls the object and info but leaves _curchipBackRoot.
	/// </summary>
	public GameObject _curChainObj;
	public GameObject chainRootObj;
	public SwitcherRoot _curchipBackRoot;
	public ChainInfo _curChainInfo;
	/// <summary>
	/// Captured in Awake before any ShowChain call moves the root; ShowChain resets to it on the
	/// first chip and offsets from it when a new sequence starts.
	/// </summary>
	private float defaultChainRootY;


	// default : 75% | range : 0 ~ 1
	public float btnAlpha = 0.75f;

	// 키보드 키 바인딩 name
	public string _mainAtkKeyBind = "z";
	public string _subAtkKeyBind = "x";
	public string _exKeyBind = "c";
	public string _skillKeyBind = "v";
	public string _cWeaponKeyBind = "b";
    /// <summary>
    /// Written by the On*Button callbacks and read by pressed(); exPressed and cWeaponPressed are
    /// only written.
    /// </summary>
    protected bool mainAtkPressed;
	protected bool subAtkPressed;
	protected bool exPressed;
	protected bool cWeaponPressed;
    protected bool skillPressed;
	/// <summary>
	/// Holds for at most one frame: UpdateRoutine resets it to false after each end of frame.
	/// </summary>
	[System.NonSerialized] public bool swiped;

	/// <summary>
	/// Seconds during which pressed(ButtonType) returns false. It is counted down with unscaled
	/// time, so a timeScale of zero does not freeze it, and the 0.001 threshold keeps a tiny float
	/// leftover from holding the lock.
	/// </summary>
	public float _pressedRestrictTime;
    public bool IsPressedRestrict { get { return _pressedRestrictTime > 0.001f; } }	

	// 스와이프로 트리거 되는 기능들의 리스너
	[System.NonSerialized] public DodgeFlickListener dodgeFlickListener;

	// Player Reference
	private PlayerCharacter player;

	public UIButton _exBtn;
	public UIButton _cWeaponBtn;

	protected override void Awake()
	{
		base.Awake();

	    _mainAtkBtn.gameObject.SetActive(DefConst.usingJoystick);
		// The marker starts over the main attack button; ChangeWeapon moves it later.
		_marker.transform.position = _mainAtkBtn.transform.position;

	    _spBtnA.gameObject.SetActive(false);
        _spBtnB.gameObject.SetActive(false);

        _mainAtkBtn.gameObject.SetActive(false);
        _subAtkBtn.gameObject.SetActive(false);

		if (chainRootObj != null) {
			this.defaultChainRootY = this.chainRootObj.transform.localPosition.y;
		}

		// 스와이프로 동작하는 기능들의 리스너
		if (dodgeFlickListener == null) {
			dodgeFlickListener = GetComponent<DodgeFlickListener> ();
		}

        // Leaves the HUD hidden, including the marker and skill group, until something calls
        // ActiveButtons(true).
        ActiveButtons(false);
	}

	private void OnEnable()
	{
		// Unity stops a component's coroutines when its GameObject is deactivated, so starting the
		// loop here brings the countdown back after re-activation.
		StartCoroutine(UpdateRoutine());
	}

	public void ActiveButtons(bool isShow) {
        _mainAtkBtn.gameObject.SetActive(isShow);
        // Toggles the object two levels above the skill button, so the whole group holding the
        // skill button shows or hides together.
        var skillBtnSwitchObj = _skillBtn.transform.parent.parent.gameObject;
        skillBtnSwitchObj.SetActive(isShow);

	    _marker.SetActive(isShow);

        if (isShow)
        {
            // SetAtkIcon also re-activates the main button and _spBtnA.
            SetAtkIcon(UserDataManager.equipMain);
            // The sub button appears only when the sub slot is equipped with something other than
            // the empty-sub placeholder id.
            if (UserDataManager.equipSub.isEquipped && UserDataManager.equipSub.equip_id != (int)TUserEquip.eEmptyId.SUB)
            {
                _subAtkBtn.gameObject.SetActive(true);
                _spBtnB.gameObject.SetActive(true);
                SetAtkIcon(UserDataManager.equipSub);
            }
            else
            {
                _subAtkBtn.gameObject.SetActive(false);
                _spBtnB.gameObject.SetActive(false);
            }

            SetBtnAlpha();
            SetSkillBtn();
        }
        else
        {
            _subAtkBtn.gameObject.SetActive(false);
            _spBtnA.gameObject.SetActive(false);
            _spBtnB.gameObject.SetActive(false);
        }
	}

    /// <summary>
    /// Maps the weapon type to a switcher child name, then activates it on the main or sub switcher
    /// according to equip.position_id and shows that slot's button and sprite. Unknown types pass
    /// null to Activate, and positions other than main or sub change nothing.
    /// </summary>
    private void SetAtkIcon(TUserEquip equip)
    {
        var weaponType = equip.GetEquipWeaponType();

        var switchName = string.Empty;

        switch (weaponType)
        {
            case EquipWeaponType.sword:
                switchName = "01_Sword";
                break;
            case EquipWeaponType.hammer:
                switchName = "02_Hummer";
                break;
            case EquipWeaponType.lance:
                switchName = "03_Lance";
                break;
            case EquipWeaponType.knuckle:
                switchName = "04_Knuckle";
                break;
            case EquipWeaponType.wand:
                switchName = "05_Wand";
                break;
            default:
                switchName = null;
                break;
        }

        if (equip.position_id == (int)EquipPosition.main)
        {
            _mainWeaponSw.Activate(switchName);
            _mainAtkBtn.gameObject.SetActive(true);
            _spBtnA.gameObject.SetActive(true);
        }
        else if (equip.position_id == (int)EquipPosition.sub)
        {
            _subWeaponSw.Activate(switchName);
            _subAtkBtn.gameObject.SetActive(true);
            _spBtnB.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Waits until the local player exists and has an active skill effect, then picks the main or
    /// sub slot by _isMainEquiped. It activates that slot's element variant and keeps its UIButton
    /// as _skillBtn, so later pressed and ChangeAlpha calls use the visible variant.
    /// </summary>
    private void SetSkillBtn()
    {
        CoroutineExtensions.WaitThenCallbackRoutine(
            this,
            () => PlayerCharacter.LocalPlayer && PlayerCharacter.LocalPlayer._SkillSwitcher._CurrentActiveSkillFx,
            () =>
                {
                    player = PlayerCharacter.LocalPlayer;

                    if (player._PlayerEvents._isMainEquiped)
                    {
                        // Texture and element name are cached per slot after the first load, so
                        // later calls reuse them.
                        if (_SkillMainTexture == null) SetSkillBtnData();
                        _skillBtn = _skillElementSw.Activate(_MainSkillElementName).GetComponent<UIButton>();
                        _skillIconSw.Activate("main");
                    }
                    else
                    {
                        if (_SkillSubTexture == null) SetSkillBtnData();
                        _skillBtn = _skillElementSw.Activate(_SubSkillElementName).GetComponent<UIButton>();
                        _skillIconSw.Activate("sub");
                    }

                    ChangeAlpha();
                });            
    }

    private void SetSkillBtnData()
    {
        // Both None and any unlisted attribute map to "06_Normal". Only the slot whose texture is
        // still null gets filled.
        var skillData = player._SkillSwitcher._CurrentActiveSkillFx._SkillData;
        var switchName = string.Empty;

        switch ((SkillElementType)skillData.attribute_type)
        {
            case SkillElementType.None: switchName = "06_Normal"; break;
            case SkillElementType.Fire: switchName = "01_Fire"; break;
            case SkillElementType.Ice: switchName = "02_Freeze"; break;
            case SkillElementType.Thunder: switchName = "03_Volt"; break;
            case SkillElementType.Light: switchName = "04_Light"; break;
            case SkillElementType.Dark: switchName = "05_Dark"; break;
            default: switchName = "06_Normal"; break;
        }

        if (player._PlayerEvents._isMainEquiped)
        {
            if (_SkillMainTexture == null)
            {
                _SkillMainTexture = _skillIconSw.GetSwicherObj("main").GetComponent<UITexture>();
                _SkillMainTexture.mainTexture = skillData.LoadIconImage128();
                _MainSkillElementName = switchName;
            }
        }
        else
        {
            if (_SkillSubTexture == null)
            {
                _SkillSubTexture = _skillIconSw.GetSwicherObj("sub").GetComponent<UITexture>();
                _SkillSubTexture.mainTexture = skillData.LoadIconImage128();
                _SubSkillElementName = switchName;
            }
        }

       
    }

    /// <summary>
    /// Every attack visual gets the main button's RGB. Default, hover and pressed colors of both
    /// buttons and both sprites share the alpha btnAlpha.
    /// </summary>
    public void SetBtnAlpha()
    {
        Color alpha = _mainAtkBtn.defaultColor;
        alpha.a = btnAlpha;
        _mainAtkBtn.defaultColor = _mainAtkBtn.hover = _mainAtkBtn.pressed = _spBtnA.color = alpha;
        _subAtkBtn.defaultColor = _subAtkBtn.hover = _subAtkBtn.pressed = _spBtnB.color = alpha;
    }

    /// <summary>
    /// The icon always shows at btnAlpha, but the button background is visible only when the meter
    /// is charged. Example: with btnAlpha 0.75 and no charge, the icon alpha is 0.75 and the button
    /// alpha is 0. With no player, the sub texture is used.
    /// </summary>
    public void ChangeAlpha()
    {
        UITexture skillTexture;
        if (player != null && player._PlayerEvents._isMainEquiped)
        {
            skillTexture = _SkillMainTexture;
        }
        else
        {
            skillTexture = _SkillSubTexture;
        }

        if (skillTexture == null || _skillBtn == null) return;

        Color imageColor = skillTexture.color;
        Color btnColor = _skillBtn.defaultColor;

        if (SkillMeter.instance.isSkillCharged)
        {
            btnColor.a = imageColor.a = btnAlpha;
        }
        else
        {
            imageColor.a = btnAlpha;
            btnColor.a = 0;
        }

        skillTexture.color = imageColor;
        _skillBtn.defaultColor = _skillBtn.hover = _skillBtn.pressed = btnColor;
    }

    public void ChangeWeapon(Vector3 btnPos)
	{
		// Puts the marker over the newly selected weapon's button, then refreshes the skill button
		// for that slot.
		_marker.transform.position = btnPos;
        SetSkillBtn();
    }

	public void ShowChain(ChainInfo chain)
	{
		// 체인 종류에 따라 체인 오브젝트 배경 인덱스 선정
		int backgroundType = 0;
		if (chain.isFinish) {
			if (chain.isMain) {
				backgroundType = 3;
			} else {
				backgroundType = 4;
			}
		} else {
			if (chain.isMain) {
				backgroundType = 1;
			} else {
				backgroundType = 2;
			}
		}

		// 해당 체인 오브젝트 가져오기
		int chainIndex = chain.sequenceCount * 4 + chain.curWeaponChainCount - 1;
		if (chainIndex >= _chainObjs.Length) {
			// 만약 화면에 나타낼 수 있는 체인 개수를 초과한다면 리턴
			return;
		}
		GameObject chainObj = _chainObjs [chainIndex];

        SwitcherRoot sw;
        GameObject resultObject;

		// 체인 무기 종류 설정
		string name = string.Empty;
        // Child 0 of a chip holds the weapon switcher; an unlisted weapon type passes an empty
        // name.
        Transform bg = chainObj.transform.GetChild(0);
        sw = bg.GetComponent<SwitcherRoot>();
		switch (chain.type) {
		case EquipWeaponType.sword:
			name = "spr_Sword";
			break;
		case EquipWeaponType.lance:
			name = "spr_Lance";
			break;
		case EquipWeaponType.knuckle:
			name = "spr_Knuckle";
			break;
		case EquipWeaponType.hammer:
			name = "spr_Hammer";
			break;
		case EquipWeaponType.wand:
			name = "spr_Wand";
			break;
		default:
			break;
		}
        resultObject = sw.Activate(name);
        _activateSwitcherList.Add(resultObject);

        // 체인 퍼펙트 종류 설정
        name = string.Empty;
        // Child 1 holds the chip colour: green for main, yellow for sub, and a star for a
        // finishing chip.
        Transform foreg = chainObj.transform.GetChild(1);
        sw = foreg.GetComponent<SwitcherRoot>();
		switch (backgroundType) {
		case 1:
			name = "Chip_Green";
			break;
		case 2:
			name = "Chip_Yellow";
			break;
		case 3:
			name = "Chip_Star_Green";
			break;
		case 4:
			name = "Chip_Star_Yellow";
			break;
		default:
			break;
		}
        resultObject = sw.Activate(name);
        _activateSwitcherList.Add(resultObject);


        // 체인 위치 셋팅
	    float yTerm = 40;


        // The first chip of the first sequence resets the root to its default place.
        if (chain.curWeaponChainCount == 1 && chain.sequenceCount == 0)
        {
            this.chainRootObj.transform.SetLocalPositionY(this.defaultChainRootY);
            this.chainRootObj.transform.SetLocalPositionX(0);
            chainObj.transform.SetLocalPositionX(0);
	    }
        else
        {
            // The connector line is drawn on child 4 of the previous chip's colour switcher, which
            // is stored as _curchipBackRoot below.
            var chainSw = _curchipBackRoot.transform.GetChild(4).GetComponent<SwitcherRoot>();
            // Starting a new sequence raises the root by half of 40 per sequence; for example,
            // sequenceCount 2 puts the root 40 above default. The chip sits 25.5 right of the
            // previous one and a horizontal line joins them.
            if (_curChainInfo != null && chain.sequenceCount > _curChainInfo.sequenceCount)
            {
                this.chainRootObj.transform.SetLocalPositionY((yTerm * chain.sequenceCount) / 2 + this.defaultChainRootY);
                chainObj.transform.SetLocalPositionX(this._curChainObj.transform.localPosition.x + 25.5f);
                resultObject = chainSw.Activate("spr_Line_H");
                _activateSwitcherList.Add(resultObject);
            }
            else
            {
                // Within a sequence the root shifts 40 left while the chip goes 40 right of the
                // previous one (plus 6 for a main finishing chip), keeping the growing row roughly
                // in place.
                this.chainRootObj.transform.SetLocalPositionX(this.chainRootObj.transform.localPosition.x - yTerm);
                if (chainObj && this._curChainObj)
                {
                    chainObj.transform.SetLocalPositionX(this._curChainObj.transform.localPosition.x + yTerm + (backgroundType == 3 ? 6 : 0));
                }
                resultObject = chainSw.Activate("spr_Line_R");
                _activateSwitcherList.Add(resultObject);
            }
        }

		// Stored so the next ShowChain call can position against this chip.
		this._curChainObj = chainObj;
        this._curChainInfo = chain;
        this._curchipBackRoot = sw;
        chainObj.SetActive(true);
	}

    // 현재 활성화된 체인 이미지 비활성화 처리
	public void ChainFadeOut()
	{
        // Only switcher results are listed, so the chip objects activated by ShowChain stay
        // active; null entries are skipped.
        foreach (var item in _activateSwitcherList)
        {
            if (item != null) item.SetActive(false);
        }
        _activateSwitcherList.Clear();

		this._curChainObj = null;
        this._curChainInfo = null;
	}

    /// <summary>
    /// Matches by name: a stored button counts if its name contains the given button's name, tested
    /// main, sub, then skill. It needs the battle to have started but ignores the restriction
    /// timer, and the sub button also needs a local player with a sub weapon.
    /// </summary>
    public bool pressed(UIButton button)
    {
        if (button == null)
            return false;

        if (!BattleStage._IsBattleStarted)
            return false;

        if (_mainAtkBtn.name.Contains(button.name))
        {
            return this.mainAtkPressed || this.mainAtkKeyPress;
        }
        if (_subAtkBtn.name.Contains(button.name))
        {
            return (PlayerCharacter.LocalPlayer != null && PlayerCharacter.LocalPlayer.hasSubWeapon) && (this.subAtkPressed || this.subAtkKeyPress);
        }
        if (_skillBtn.name.Contains(button.name))
        {
            return this.skillPressed || skillKeyPress;
        }

        return false;
    }
    
    public bool pressed(ButtonType button)
    {
        // While the restriction timer runs, every button type reads as not pressed.
        if (IsPressedRestrict) return false;

        switch (button)
        {
            case ButtonType.mainAtk:
                return this.mainAtkPressed || this.mainAtkKeyPress;
            case ButtonType.subAtk:
                return (PlayerCharacter.LocalPlayer != null && PlayerCharacter.LocalPlayer.hasSubWeapon) && (this.subAtkPressed || this.subAtkKeyPress);
            case ButtonType.skill:
                // A skill press counts only while _skillBtn has an enabled collider.
                return _skillBtn && _skillBtn.GetComponent<Collider>() && _skillBtn.GetComponent<Collider>().enabled && this.skillPressed || skillKeyPress;
            case ButtonType.swipe:
                {
                    // A swipe is ignored during a skill press, without a local player, or while
                    // the player can't move or is in a skill attack.
                    if (skillPressed || skillKeyPress)
                        return false;
                    if (PlayerCharacter.LocalPlayer == null)
                        return false;
                    if (PlayerCharacter.LocalPlayer.dontMove || PlayerCharacter.LocalPlayer._isSkillAttack)
                        return false;
                    return swiped;
                }
        }

        return false;
    }

    // 버튼 딜레이 대기 메서드
    public void SetPressedDisable(float time)
    {
        // A nonzero time disables both attack buttons and clears their pressed flags before the
        // timer is stored; zero only clears the timer.
        if (time != 0)
        {
            instance.buttonInstance(ButtonType.mainAtk).isEnabled = false;
            instance.OnMainAtkButton(false);

            instance.buttonInstance(ButtonType.subAtk).isEnabled = false;
            instance.OnSubAtkButton(false);
        }

        _pressedRestrictTime = time;
    }

    /// <summary>
    /// Uses the same name matching as pressed(); every key-down property below returns false, so
    /// the result is false for any input.
    /// </summary>
    public bool KeyDown(UIButton button)
    {
        if (button == null)
            return false;

        if (_mainAtkBtn.name.Contains(button.name))
        {
            return this.mainAtkKeyDown;
        }
        if (_subAtkBtn.name.Contains(button.name))
        {
            return (PlayerCharacter.LocalPlayer != null && PlayerCharacter.LocalPlayer.hasSubWeapon) && this.subAtkKeyDown;
        }
        if (_skillBtn.name.Contains(button.name))
        {
            return this.skillKeyDown;
        }

        return false;
    }

    public bool KeyPress(UIButton button)
    {
        if (button == null)
            return false;

        if (_mainAtkBtn.name.Contains(button.name))
        {
            return this.mainAtkKeyPress;
        }
        if (_subAtkBtn.name.Contains(button.name))
        {
            return this.subAtkKeyPress;
        }
        if (_skillBtn.name.Contains(button.name))
        {
            return this.skillKeyPress;
        }

        return false;
    }

	/// <summary>
	/// The equipped slot's button stays enabled and the other gets flag; player must already be set
	/// by SetSkillBtn's callback.
	/// </summary>
	public void SetCurrentAnotherAtkBtnActive(bool flag)
	{
		if(player._PlayerEvents._isMainEquiped)
		{
			_mainAtkBtn.isEnabled = true;
			_subAtkBtn.isEnabled = flag;
		}
		else
		{
			_mainAtkBtn.isEnabled = flag;
			_subAtkBtn.isEnabled = true;
		}
	}

	public void OnMainAtkButton(bool pressed)
	{
		this.mainAtkPressed = pressed;
	}

	public void OnSubAtkButton(bool pressed)
	{
		this.subAtkPressed = pressed;
	}

	public void OnExButton(bool pressed)
	{
		this.exPressed = pressed;
	}

	public void OnCWeaponButton(bool pressed)
	{
		this.cWeaponPressed = pressed;
	}

	public void OnSkillButton(bool pressed)
	{
		// A press counts only while the meter is charged. It is then held for 0.2 seconds and
		// cleared by a delayed callback even if no release arrives, while a release clears it at
		// once.
		if (pressed) {
			if (!SkillMeter.instance.isSkillCharged) {
				this.skillPressed = false;

				return;
			}
			this.skillPressed = true;

			CoroutineExtensions.WaitThenCallbackRoutine (this, 0.2f, delegate {
				this.skillPressed = false;
			});

		} else {
			this.skillPressed = false;
		}
	}
	private void OnApplicationFocus(bool focusStatus)
	{
		// On regaining focus the flags are cleared, so a press whose release was missed while
		// unfocused does not stay held.
		if (focusStatus) {
			OnMainAtkButton (false);
			OnSubAtkButton (false);
			OnSkillButton (false);
		}
	}
    IEnumerator UpdateRoutine()
    {
        // Each loop decrements the timer once, waits for end of frame, clears swiped, then waits
        // for the next frame. A swipe set during a frame is visible to reads in that same frame
        // only.
        var endOfFrame = new WaitForEndOfFrame();

        while (true)
        {
            if (_pressedRestrictTime > 0)
                _pressedRestrictTime -= Time.unscaledDeltaTime;
            yield return endOfFrame;
            swiped = false;
            yield return null;
        }
    }

	// 키 바인딩을 지원하는 bool 변수
	private bool mainAtkKeyPress
	{
		get {
			// Every key property here returns false, so the combined checks depend only on the
			// on-screen button flags.
			return false;
		}
	}
    private bool subAtkKeyPress
	{
		get {
			return false;
		}
	}
    private bool exKeyPress
	{
		get {
			return false;
		}
	}
    private bool cWeaponKeyPress
	{
		get {
			return false;
		}
	}
    private bool skillKeyPress
	{
		get {
			return false;
		}
	}

	private bool mainAtkKeyDown
	{
		get {
			return false;
		}
	}
	private bool subAtkKeyDown
	{
		get {
			return false;
		}
	}
	public bool exKeyDown
	{
		get {
			return false;
		}
	}
	private bool cWeaponKeyDown
	{
        get {
			return false;
		}
	}
	private bool skillKeyDown
	{
		get {
			return false;
		}
	}

    public UIButton buttonInstance(ButtonType button)
    {
        // Swipe and any other value give null; the skill entry follows whichever variant
        // SetSkillBtn last picked.
        switch (button)
        {
            case ButtonType.mainAtk:
                return _mainAtkBtn;
            case ButtonType.subAtk:
                return _subAtkBtn;
            case ButtonType.skill:
                return _skillBtn;
        }

        return null;
    }
}
