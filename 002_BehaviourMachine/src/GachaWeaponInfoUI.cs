/*
 * Runs a banner carousel for one gacha. SetData loads that gacha's image rows, sorts them by no
 * and shows the first, and ApplyData fills the weapon stats panel and image for the current index.
 * The arrow handlers slide the image out and step the index with wraparound. They then call
 * ApplyData, wait for the download unless in local mode, and slide it back in. arrow_btn_active
 * blocks a second slide until the first finishes, and Update advances by itself after 10 s without
 * navigation. In local mode, textures come from localImages at the same index as images.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class GachaWeaponInfoUI : UIParts2
{
    public GameObject _WeaponStatus;
    public UISprite[] _StarSps;
    public UISprite _NewSp;

    public List<MGachaImage> images = new List<MGachaImage>();
    public List<Texture> localImages = new List<Texture>();
    public bool isLocalMode;

    /// <summary>
    /// Index into images, shared by ApplyData and the two index steppers.
    /// </summary>
    int current_index = 0;

    public DownloadImage _GachaImage;
    public DownloadImage _systemImage;
    public DownloadImage _texImage;

    /// <summary>
    /// Seconds since the last accepted slide; reset by SetData and by each arrow call that starts a
    /// slide.
    /// </summary>
    float autoNextTimeCount = 0.0f;

    public void Update()
    {
        autoNextTimeCount += Time.deltaTime;
        // Auto-advance reuses the left-arrow path; while a slide is running the call returns
        // early, so it is retried each frame until the slide ends.
        if (autoNextTimeCount > 10.0f) OnLeftArrow();
    }

    protected override void OnEnableRun()
    {
        // In local mode, the display is refreshed from localImages at the current index on each
        // enable.
        if(isLocalMode) ApplyData();
    }

    public void SetData(MGacha gacha)
    {
        IList<MGachaImage> image_list = DatabaseManager.ExecuteQuery<MGachaImage>(
        "select * from m_gacha_image where pattern=?", gacha.image_pattern);     
        images.Clear();
        foreach (MGachaImage img in image_list)
        {
            images.Add(img);
        }
		// Ascending by no, so a row with no 1 comes before no 2.
		images.Sort(delegate(MGachaImage a, MGachaImage b) {
			return a.no - b.no;
		});

        // Resets to the first image because the new list may be shorter than the old one.
        current_index = 0;
        autoNextTimeCount = 0.0f;
		
		ApplyData();
		// ApplyData has just pointed _GachaImage at the cached system image when rows exist, so
		// this starts that image's download.
		_GachaImage.LoadStart();
    }

    void ApplyData()
    {
        // Does nothing outside play mode.
        if (!Application.isPlaying) return;

        if (images.Count > 0)
        {
            MEquip equip = null;
            // Only rows with display_flag 1 show weapon stats, and only if their equip_id resolves
            // to equipment; otherwise the stats panel is hidden and only the image changes.
            if (images[current_index].display_flag == 1)
            {
                equip = DatabaseHelper.GetMEquipById(images[current_index].equip_id.ToString());
                if (equip != null)
                { 
                    _WeaponStatus.SetActive(true);
                    _UILabelDic["lbl_MaxLv"].text = equip.max_lv.ToString("N0");
                    _UILabelDic["lbl_Cost"].text = equip.cost.ToString("N0");
                    _UILabelDic["lbl_ATK_Val_txt"].text = equip.max_lv_atk.ToString("N0");
                    _UILabelDic["lbl_DEF_Val_txt"].text = equip.max_lv_def.ToString("N0");
                    _UILabelDic["lbl_MAT_Val_txt"].text = equip.max_lv_spell_atk.ToString("N0");
                    _UILabelDic["lbl_MDF_Val_txt"].text = equip.max_lv_spell_def.ToString("N0");
                    // Shows the first rare stars. Example: rare 3 with 5 star sprites turns on
                    // indexes 0 to 2 and off 3 and 4.
                    for (int i = 0; i < _StarSps.Length; i++)
                    {
                        if (i < equip.rare)
                            _StarSps[i].gameObject.SetActive(true);
                        else
                            _StarSps[i].gameObject.SetActive(false);
                    }

                    // Default switcher target for types the switch below does not list.
                    string target = "sword";

                    switch (equip.GetEquipType())
                    {
                        case EquipType.CAP:
                            target = "hat";
                            break;
                        case EquipType.HELMET:
                            target = "helmet";
                            break;
                        case EquipType.ARMOR:
                            target = "armour";
                            break;
                        case EquipType.CLOTHES:
                            target = "clothes";
                            break;
                        case EquipType.SWORD:
                            target = "sword";
                            break;
                        case EquipType.HAMMER:
                            target = "hammer";
                            break;
                        case EquipType.LANCE:
                            target = "lance";
                            break;
                        case EquipType.KNUCKLE:
                            target = "knuckle";
                            break;
                        case EquipType.WAND:
                            target = "wand";
                            break;
                    }
                    
                    _SwitcherRootDic["GacyaTopicType_Switcher"].Activate(target);
                }
                else
                {
                    _WeaponStatus.SetActive(false);
                }

				// Looked up once from the "GacyaTopic_Tex" texture and cached for later calls.
				if (_systemImage == null)
				{
					_systemImage = _UITextureDic["GacyaTopic_Tex"].GetComponent<DownloadImage>();
				}
                _GachaImage = _systemImage;

                if (isLocalMode)
                {
                    // localImages must have an entry for every index of images.
                    _GachaImage.texture.mainTexture = localImages[current_index];
                }
                else
                {
                    _GachaImage.SetImagePath(images[current_index].filename);
                }
            }
            else
            {
                _WeaponStatus.SetActive(false);

				if (_systemImage == null)
				{
					_systemImage = _UITextureDic["GacyaTopic_Tex"].GetComponent<DownloadImage>();
				}
                _GachaImage = _systemImage;

                if (isLocalMode)
                {
                    _GachaImage.texture.mainTexture = localImages[current_index];
                }
                else
                {
                    _GachaImage.SetImagePath(images[current_index].filename);
                }
            }
        }
    }

	void IncreaseIndex()
	{
		// Wraps the last index to 0; with 3 images, index 2 goes to 0.
		if (images.Count - 1 <= current_index)
		{
			current_index = 0;
		}
		else
		{
			current_index++;
		}
	}

	void DecreaseIndex()
	{
		// Wraps 0 to the last index; with 3 images, index 0 goes to 2.
		if (current_index <= 0)
		{
			current_index = images.Count - 1;
		}
		else
		{
			current_index--;
		}
	}

    /// <summary>
    /// True from the start of a slide until its slide-in tween completes.
    /// </summary>
    bool arrow_btn_active = false;

    public DownloadImage GetGachaImage()
    {
        return _GachaImage;
    }
    /// <summary>
    /// Fades the image out while moving it from x 0 to 100, then steps to the previous index. It
    /// then slides the new image in from -100 to 0.
    /// </summary>
    public void OnRightArrow()
    {
        if (arrow_btn_active) return;
        arrow_btn_active = true;

        DownloadImage img = GetGachaImage();
        Vector3 pos = Vector3.zero;

        MoveGachaImage(img, pos + new Vector3(100, 0), -100, false, LeanTweenType.easeInQuad, delegate() {
            img.transform.localPosition = pos;
            DecreaseIndex();
            ApplyData();
            System.Action load_complete = delegate() {
                MoveGachaImage(GetGachaImage(), pos, -100, true, LeanTweenType.easeOutQuad, delegate() {
                    arrow_btn_active = false;
                });
            };
            if (isLocalMode)
            {
                load_complete();
            }
            else
            {
                // Outside local mode, the slide-in waits until the download reports completion.
                img.LoadStart(load_complete);
            }
        });
        autoNextTimeCount = 0.0f;
    }

    /// <summary>
    /// Places obj at sPos.x + value and tweens it to sPos.x over 0.2 s while fading alpha. OnFinish
    /// is attached to the move only. Cancelling first stops tweens from an earlier call that would
    /// still change the same object.
    /// </summary>
    public void MoveGachaImage(DownloadImage obj, Vector3 sPos, float value, bool fadeIn, LeanTweenType easeType, System.Action OnFinish)
    {
        UIWidget widget = obj.GetComponent<UIWidget>();
        LeanTween.cancel(obj.gameObject);
        LeanTween.value(obj.gameObject, (float val) => { widget.alpha = val; }, fadeIn ? 0f : 1f, fadeIn ? 1f : 0f, 0.2f).setEase(easeType);
        obj.transform.SetLocalPositionX(sPos.x + value);
        LeanTween.moveLocalX(obj.gameObject, sPos.x, 0.2f).setEase(easeType).setOnComplete(OnFinish);
    }

    /// <summary>
    /// Mirror of OnRightArrow. The image moves from 0 to -100 as it fades out, the index steps
    /// forward, and the new image slides in from 100 to 0.
    /// </summary>
    public void OnLeftArrow()
    {
		if (arrow_btn_active) return;
		arrow_btn_active = true;

        DownloadImage img = GetGachaImage();
        Vector3 pos = Vector3.zero;

        MoveGachaImage(img, pos + new Vector3(-100, 0), 100, false, LeanTweenType.easeInQuad, delegate() {
            img.transform.localPosition = pos;
            IncreaseIndex();
            ApplyData();
            System.Action load_complete = delegate() {
                MoveGachaImage(GetGachaImage(), pos, 100, true, LeanTweenType.easeOutQuad, delegate() {
                    arrow_btn_active = false;
                });
            };
            if (isLocalMode)
            {
                load_complete();
            }
            else
            {
                img.LoadStart(load_complete);
            }
        });
        autoNextTimeCount = 0.0f;
    }
}
