/*
 * Keeps a Spine player skeleton's skins in step with a set of appearance ids (gender, hair, face,
 * head, body, main and sub weapon), loading one atlas per part or one merged body atlas from
 * PlayerTextureSynthesizer. A change request compares the ids with the last ids recorded and
 * starts async loads only for parts that changed. Each load raises _Load and lowers the gap by
 * raising _Done when it finishes. Once the two counters match, SetupSkins rebuilds a main-weapon
 * skin and an optional sub-weapon skin from the default skin, hides hair slots the head gear
 * covers, and invokes a one-shot callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Spine;
using Spine.Unity;
using Spine.Unity.Modules;

using Object = UnityEngine.Object;
using Animation = Spine.Animation;
using AtlasRegion = Spine.AtlasRegion;
using Debug = UnityEngine.Debug;

/// <summary>
/// Both required components are fetched in SetComponent; SkeletonAnimation supplies the skeleton
/// whose skin is replaced, and SlotColorController is reset whenever loading is cut short.
/// </summary>
[UnityEngine.RequireComponent(typeof(SkeletonAnimation), typeof(SlotColorController))]
public class PlayerSkeletonAtlasChanger : DefaultManagedExecInEdit
{
    /// <summary>
    /// Per-part record of a loaded atlas asset and the resource path it came from; a null record
    /// means the part currently contributes no atlas.
    /// </summary>
    class AtlasInfo
    {
        public string path;
        public AtlasAsset atlasAsset;
        public int refCount = 0;
        public int lastUsed = 0;

        /// <summary>
        /// Raises the reference count and stamps the current frame number as the last use.
        /// </summary>
        public void addRef()
        {
            ++refCount;
            lastUsed = Time.frameCount;
        }
    }

    private bool _isStateSubWeapon = false;
    /// <summary>
    /// Assigning a different value does not store it directly: ToggleWeapon flips the flag only
    /// when a sub-weapon skin exists, otherwise it forces the main weapon, then reapplies the skin.
    /// </summary>
    public bool isStateSubWeapon
    {
        get { return _isStateSubWeapon; }
        set
        {
            if (_isStateSubWeapon != value)
            {
                ToggleWeapon();
            }
        }
    }
    /// <summary>
    /// Requested appearance ids; they take effect only through ChangeAtlas, SyncAtlas or the update
    /// flag, and are compared with the latest* fields to decide what to reload.
    /// </summary>
    public bool IsMan = true;
    public string Hair                  = "01";
    public string Face                  = "01";
    public string Main                  = "11100010";
    public string Sub                   = "11100010";
    public string Head                  = "20000000";
    public string Body                  = "30000000";

    /// <summary>
    /// Setting this to true makes the next UpdateBoth call ChangeAtlas once and clear the flag;
    /// ChangeAtlas also sets it to defer work while the component is inactive.
    /// </summary>
    public bool update = false;

    /// <summary>
    /// Only when this is set and PlayerTextureSynthesizer.isActive are hair, face, head and body
    /// taken from a single merged atlas instead of four separate ones.
    /// </summary>
    public bool allowTextureSynthesize = false;

    /// <summary>
    /// Ids that last finished loading (or were resolved to nothing) per part; an empty string never
    /// equals a non-empty request, so after a reset every non-empty part reloads.
    /// </summary>
    private string latestMain           = string.Empty;
    private string latestSub            = string.Empty;
    private string latestHair           = string.Empty;
    private string latestFace           = string.Empty;
    private string latestHead           = string.Empty;
    private string latestBody           = string.Empty;

    /// <summary>
    /// Gender used for each part's last load, so switching IsMan forces a reload even when the id
    /// string is unchanged.
    /// </summary>
    private bool isLatestHairMan        = false;
    private bool isLatestFaceMan        = false;
    private bool isLatestHeadMan        = false;
    private bool isLatestBodyMan        = false;

    /// <summary>
    /// Loaded atlas records per part; cleanUp nulls any whose asset object has been destroyed,
    /// which makes the next ChangeAtlas reload that part.
    /// </summary>
    private AtlasInfo _hairAtlasInfo    = null;
    private AtlasInfo _faceAtlasInfo    = null;
    private AtlasInfo _mainAtlasInfo    = null;
    private AtlasInfo _subAtlasInfo     = null;
    private AtlasInfo _headAtlasInfo    = null;
    private AtlasInfo _bodyAtlasInfo    = null;

    private AtlasInfo hairAtlasInfo
    {
        get { return _hairAtlasInfo; }
        set { _hairAtlasInfo = value; }
    }

    private AtlasInfo faceAtlasInfo
    {
        get { return _faceAtlasInfo; }
        set { _faceAtlasInfo = value; }
    }

    private AtlasInfo mainAtlasInfo
    {
        get { return _mainAtlasInfo; }
        set { _mainAtlasInfo = value; }
    }

    private AtlasInfo subAtlasInfo
    {
        get { return _subAtlasInfo; }
        set { _subAtlasInfo = value; }
    }

    private AtlasInfo headAtlasInfo
    {
        get { return _headAtlasInfo; }
        set { _headAtlasInfo = value; }
    }

    private AtlasInfo bodyAtlasInfo
    {
        get { return _bodyAtlasInfo; }
        set { _bodyAtlasInfo = value; }
    }

    /// <summary>
    /// Merged atlas from the texture synthesizer; when non-null it replaces hair, face, head and
    /// body atlases in MakeAtlasArray, and its page materials are destroyed here when it is
    /// dropped.
    /// </summary>
    private Atlas wholeBodyAtlas    = null;

    /// <summary>
    /// One-shot callback: invoked after the skins are rebuilt and then cleared, and also cleared by
    /// Cancel.
    /// </summary>
    private System.Action onAtlasChanged = null;

    private SlotColorController slotColorController;
    private SkeletonAnimation skeletonAnimation;
    private Skin mainWeaponSkin;
    private Skin subWeaponSkin;
    private UnityEngine.Color _logColor;
    /// <summary>
    /// Pending merged-atlas request, kept so disabling or Cancel can abort it.
    /// </summary>
    private PlayerTextureSynthesizer.Request currentRequest;

    /// <summary>
    /// Loading is in progress while more loads have been started than finished; each started load
    /// must end with exactly one ++_Done or this stays true.
    /// </summary>
    public  bool isLoading
    {
        get { return _Load > _Done; }
    }
    public  bool _Log = false;
    [Space(5)]
    [ReadOnly]private  int _Load = 0;
    [ReadOnly]private  int _Done = 0;
    /// <summary>
    /// One flag per hair slot group from the head equipment; a false entry hides the matching hair
    /// slot in hiddenSlots.
    /// </summary>
    [ReadOnly]private List<bool> hairStyleBitList = new List<bool>();

    /// <summary>
    /// Resource-manager category: both weapon types share one category, every other part uses the
    /// general one.
    /// </summary>
    public static string GetCaterogy(AtlasType aAtlasType)
    {
        switch(aAtlasType)
        {
            case AtlasType.equip_weapon:
            case AtlasType.equip_weapon_sub:
                return "player_atlas_weapon";
            default:
                return "player_atlas";
        }
    }

    /// <summary>
    /// Builds the resource path; for example hair "01" for a man gives
    /// "PlayerAtlas/hair/man/h01/h01_Atlas", and head "20000001" for a woman gives
    /// "PlayerAtlas/head/woman/20000001/20000001_Atlas". Weapons ignore gender, and any other type
    /// returns null.
    /// </summary>
    public static string MakeResourcePath( AtlasType aAtlasType, string aId, bool isMan )
    {
        switch( aAtlasType )
        {
            case AtlasType.hair:                return "PlayerAtlas/hair/"  + (isMan ? "man/h"      : "woman/h") + aId + "/h" + aId + "_Atlas";
            case AtlasType.face:                return "PlayerAtlas/face/"  + (isMan ? "man/f"      : "woman/f") + aId + "/f" + aId + "_Atlas";
            case AtlasType.equip_head:          return "PlayerAtlas/head/"  + (isMan ? "man/"       : "woman/")  + aId + "/"  + aId + "_Atlas";
            case AtlasType.equip_body:          return "PlayerAtlas/body/"  + (isMan ? "man/"       : "woman/")  + aId + "/"  + aId + "_Atlas";
            case AtlasType.equip_weapon:        return "PlayerAtlas/weapon/" + aId + "/" + aId + "_Atlas";
            case AtlasType.equip_weapon_sub:    return "PlayerAtlas/weapon/" + aId + "/" + aId + "_Atlas";
        }

        return null;
    }

    /// <summary>
    /// Starts from an empty state on wake: logging off, all part records and skins cleared, then
    /// component references cached.
    /// </summary>
    protected override void AwakeBoth()
    {
        base.AwakeBoth();
        _Log = false;
        Reset();
        SetComponent();
    }

    /// <summary>
    /// A disable during loading stops coroutines before they reach ++_Done, leaving the counters
    /// unbalanced; matching them here and calling ChangeAtlas restarts every load that did not
    /// complete.
    /// </summary>
    protected override void OnEnableRun()
    {
        if( isLoading )
        {
            _Done = _Load;
            ChangeAtlas();
        }
    }
    /// <summary>
    /// The counters are left unbalanced on purpose so OnEnableRun can detect the interrupted load.
    /// </summary>
    protected override void OnDisableRun()
    {
        _isStateSubWeapon = false;
        if( isLoading )
        {
            // リクエストに対してこれ以上処理に時間を裂く必要がないので止める
            StopAllCoroutines();

            //リソース読み込み中には色を反映してはならない。セットアップが完了した直後にセット
            if (slotColorController != null) slotColorController.Reset();

            if (currentRequest != null)
            {
                currentRequest.Cancel();
                currentRequest = null;
            }
        }
    }

    protected override void UpdateBoth()
    {
        base.UpdateBoth();

        // The merged atlas is checked only while idle and while synthesis is still in use; its
        // first region's page material carries the render texture.
        if (!isLoading && allowTextureSynthesize && PlayerTextureSynthesizer.isActive && wholeBodyAtlas != null)
        {
            // 合成後テクスチャの自動消去対応表示中に消されてしまった場合
            List<AtlasRegion> regions = wholeBodyAtlas.GetRegions();
            if (regions.Count > 0)
            {
                Material pageMat = regions[0].page.rendererObject as Material;
                UnityEngine.RenderTexture tex = pageMat != null ? pageMat.mainTexture as UnityEngine.RenderTexture : null;
                // A RenderTexture whose contents have been released reports IsCreated false;
                // dropping the merged atlas and raising update makes ChangeAtlas request a new
                // one, since wholeBodyAtlas == null forces dirty.
                if (tex != null && tex.IsCreated() == false)
                {
                    wholeBodyAtlas = null;
                    update = true;
                }
            }
        }
        

        // Clearing update after the call means a deferral set inside ChangeAtlas during this same
        // call is lost; ChangeAtlas only sets it when inactive, in which case UpdateBoth is not
        // normally reached.
        if( update )
        {
            ChangeAtlas();
            update = false;
        }
    }
    
    /// <summary>
    /// Forgets every loaded part and skin so the next ChangeAtlas reloads all parts.
    /// </summary>
    public void Reset()
    {
        _isStateSubWeapon   = false;
        latestHair  = string.Empty;
        latestFace  = string.Empty;
        latestMain  = string.Empty;
        latestHead  = string.Empty;
        latestBody  = string.Empty;
        bodyAtlasInfo   = null;
        headAtlasInfo   = null;
        mainAtlasInfo   = null;
        subAtlasInfo    = null;
        faceAtlasInfo   = null;
        hairAtlasInfo   = null;
        mainWeaponSkin  = null;
        subWeaponSkin   = null;
        // Empties the renderer's material list so no material from the previous atlases stays on
        // the mesh.
        if( GetComponent<Renderer>() )
            GetComponent<Renderer>().materials = new Material[0];

        // Merged atlas page materials are destroyed here, while per-part atlas assets are only
        // dereferenced.
        if (wholeBodyAtlas != null)
        {
            foreach(AtlasRegion region in wholeBodyAtlas.GetRegions())
            {
                if (region.page.rendererObject != null)
                {
                    Destroy((Material)region.page.rendererObject);
                    region.page.rendererObject = null;
                }
            }
            wholeBodyAtlas = null;
        }
    }

    /// <summary>
    /// Fetches each component only if not already cached.
    /// </summary>
    void SetComponent()
    {
        if (!skeletonAnimation)     skeletonAnimation   = GetComponent<SkeletonAnimation>();
        if (!slotColorController)   slotColorController = GetComponent<SlotColorController>();
    }

    /// <summary>
    /// Reapplies the current public ids, for example after editing them directly, and registers a
    /// callback for when the skins are ready.
    /// </summary>
    public void SyncAtlas(System.Action aOnAtlasChanged = null)
    {
        onAtlasChanged = aOnAtlasChanged;
        ChangeAtlas();
    }

    /// <summary>
    /// Sets all ids except Sub, which keeps its previous value, then runs the change.
    /// </summary>
    public void ChangeAtlas( bool aIsMan, string aHair, string aFace, string aMain, string aHead, string aBody, System.Action aOnAtlasChanged = null)
    {
        IsMan = aIsMan;
        Hair  = aHair;
        Face  = aFace;
        Main  = aMain;
        Head  = aHead;
        Body  = aBody;
        onAtlasChanged = aOnAtlasChanged;
        ChangeAtlas();
    }

    /// <summary>
    /// Copies every id including the sub weapon from the avatar record, then runs the change.
    /// </summary>
    public void ChangeAtlas( AvatarInfo aAvatarInfo, System.Action aOnAtlasChanged = null)
    {
        IsMan = aAvatarInfo._IsMan;
        Hair  = aAvatarInfo._Hair;
        Face  = aAvatarInfo._Face;
        Main  = aAvatarInfo._EquipMain;
        Sub   = aAvatarInfo._EquipSub;
        Head  = aAvatarInfo._EquipHead;
        Body  = aAvatarInfo._EquipBody;
        onAtlasChanged = aOnAtlasChanged;
        ChangeAtlas();
    }
    
    /// <summary>
    /// Prepares for a change by discarding records whose asset was destroyed, since Unity's ==
    /// treats a destroyed object as null, and drops the merged atlas when synthesis is no longer in
    /// use.
    /// </summary>
    void cleanUp()
    {
        if( mainAtlasInfo != null && mainAtlasInfo.atlasAsset == null )
        {
            mainAtlasInfo = null;
        }
        if( subAtlasInfo != null && subAtlasInfo.atlasAsset == null )
        {
            subAtlasInfo = null;
        }
        if( bodyAtlasInfo != null && bodyAtlasInfo.atlasAsset == null )
        {
            bodyAtlasInfo = null;
        }
        if( headAtlasInfo != null && headAtlasInfo.atlasAsset == null )
        {
            headAtlasInfo = null;
        }
        if( hairAtlasInfo != null && hairAtlasInfo.atlasAsset == null )
        {
            hairAtlasInfo = null;
        }
        if( faceAtlasInfo != null && faceAtlasInfo.atlasAsset == null )
        {
            faceAtlasInfo = null;
        }

        if (wholeBodyAtlas != null && !(allowTextureSynthesize && PlayerTextureSynthesizer.isActive))
        {
            DestroyPageMaterials(wholeBodyAtlas);
            wholeBodyAtlas = null;
        }
    }

    /// <summary>
    /// Destroys the materials of a merged atlas's pages.
    /// </summary>
    void DestroyPageMaterials(Atlas atlas)
    {
        // Destroys each page material reached through the atlas regions and clears the reference
        // so a second pass skips it.
        foreach (AtlasRegion region in atlas.GetRegions())
        {
            if (region.page.rendererObject != null)
            {
                Destroy((Material)region.page.rendererObject);
                region.page.rendererObject = null;
            }
        }
    }

    private void ChangeAtlas()
    {
        // Inactive objects cannot run coroutines, so the change is deferred through the update
        // flag.
        if( !isActiveAndEnabled )
        {
            update = true;
            return;
        }

        if( _Log )
        {
            _logColor = ColorEx.random;
        }

        // Must run before the comparisons below so parts with destroyed assets are seen as
        // missing.
        cleanUp();

        // An empty Main still goes through LoadAtlas, which then clears the main record without
        // loading.
        if( mainAtlasInfo == null || Main != latestMain )
        {
            LoadAtlas( AtlasType.equip_weapon, Main );
        }
        // A changed but empty Sub is not passed on here, so the old sub atlas stays until the
        // record is null; a null record is retried on every change.
        if( subAtlasInfo == null || (Sub != latestSub && !string.IsNullOrEmpty(Sub)) )
        {
            LoadAtlas( AtlasType.equip_weapon_sub, Sub );
        }

        // Merged path: only weapons load separately, hair, face, head and body come from one
        // synthesizer request.
        if (allowTextureSynthesize && PlayerTextureSynthesizer.isActive)
        {
            // Each part check below only sets dirty; hair and head changes also recompute the hair
            // flags, since the head gear decides which hair slots are hidden.
            bool dirty = wholeBodyAtlas == null;//		これまで保持しているものが無い場合は強制的に無効にする

            if (IsMan != isLatestHairMan || Hair != latestHair ) {
                UpdateHairBit();
                dirty = true;
            }

            if (IsMan != isLatestFaceMan || Face != latestFace)
            {
                dirty = true;
            }

            if (IsMan != isLatestHeadMan || Head != latestHead) {
                UpdateHairBit();
                dirty = true;
            }

            if (IsMan != isLatestBodyMan || Body != latestBody)
            {
                dirty = true;
            }

            // When the ids match, the renderer's current material name is checked as well, in case
            // the shown material no longer reflects the merged atlas.
            if (!dirty)
            {
                foreach (Material mat in GetComponent<MeshRenderer>().materials)//		現状のatlas名を調べる
                {
                    if (mat.name.StartsWith("m") || mat.name.StartsWith("w"))
                    {
                        // Only the first material starting with "m" or "w" is compared; for a man
                        // with Body "30000000", Head "20000000", Face "01" and Hair "01" the
                        // expected name is "m30000000&20000000&01&01".
                        dirty = mat.name != ((IsMan ? "m" : "w") + Body + "&" + Head + "&" + Face + "&" + Hair);
                        break;
                    }
                }
            }

            if (dirty)
            {
                AvatarInfo info = new AvatarInfo();
                info._IsMan = this.IsMan;
                info._EquipBody = Body;
                info._EquipHead = Head;
                info._Face = Face;
                info._Hair = Hair;

                // Counted before the request so isLoading is true at once; the request callback
                // balances it with ++_Done.
                ++_Load;
                // The callback swaps in the new atlas and records the ids that were current when
                // it runs, not those at request time.
                currentRequest = PlayerTextureSynthesizer.instance.RequestAtlas(info, (Atlas atlas) =>
                {
                    // The merged atlas it replaces stays shown until now; its materials are released here.
                    if (wholeBodyAtlas != null && wholeBodyAtlas != atlas)
                    {
                        DestroyPageMaterials(wholeBodyAtlas);
                    }
                    wholeBodyAtlas = atlas;

                    // All four parts record the same gender, because they share one merged atlas.
                    isLatestHairMan = IsMan;
                    latestHair = Hair;

                    isLatestFaceMan = IsMan;
                    latestFace = Face;

                    isLatestHeadMan = IsMan;
                    latestHead = Head;

                    isLatestBodyMan = IsMan;
                    latestBody = Body;

                    ++_Done;
                });
            }
        }
        else
        {
            // Separate-part path: a leftover merged atlas reference is dropped without destroying
            // its materials, because cleanUp already destroyed them when synthesis went off.
            wholeBodyAtlas = null;

            // Each part reloads when it has no record, its id changed, or the gender changed;
            // LoadAtlas resolves empty ids to no atlas without loading.
            if ( hairAtlasInfo == null || IsMan != isLatestHairMan || Hair != latestHair )
            {
                UpdateHairBit();

                LoadAtlas( AtlasType.hair, Hair );
            }

            if( faceAtlasInfo == null || IsMan != isLatestFaceMan || Face != latestFace )
            {
                LoadAtlas( AtlasType.face, Face );
            }

            if( headAtlasInfo == null || IsMan != isLatestHeadMan || Head != latestHead )
            {
                UpdateHairBit();

                LoadAtlas( AtlasType.equip_head, Head );
            }

            if( bodyAtlasInfo == null || IsMan != isLatestBodyMan || Body != latestBody )
            {
                LoadAtlas( AtlasType.equip_body, Body );
            }
        }

        // Every load may have been skipped, as when nothing changed, so skins are rebuilt right
        // away; otherwise the rebuild waits until the counters match.
        if (!isLoading)
        {
            SetupSkins();

            if (onAtlasChanged != null)
            {
                onAtlasChanged();
                onAtlasChanged = null;
            }
        }
        else
        {
            // Rebuilds the skins and fires the callback once isLoading turns false.
            CoroutineExtensions.WaitThenCallbackRoutine(this, () => { return this.isLoading == false; }, () =>
            {
                SetupSkins();
                if (onAtlasChanged != null)
                {
                    onAtlasChanged();
                    onAtlasChanged = null;
                }
            });
        }
    }

    /// <summary>
    /// Scratch map of slot name to color, reused across rebuilds.
    /// </summary>
    private Dictionary<string, UnityEngine.Color> slotColors = new Dictionary<string, UnityEngine.Color>();

    /// <summary>
    /// Rebuilds both weapon skins from whatever atlas records exist now, then selects one, keeping
    /// slot colors across the skin change.
    /// </summary>
    private void SetupSkins()
    {
        // Slot colors are captured before the new skin is set and written back by slot name
        // afterwards.
        slotColors.Clear();
        if (skeletonAnimation.skeleton != null && skeletonAnimation.skeleton.slots != null)
        {
            foreach (var slot in skeletonAnimation.skeleton.slots)
            {
                slotColors[slot.data.Name] = new UnityEngine.Color(slot.R, slot.G, slot.B, slot.A);
            }
        }

        List<string> hiddenSlots = this.hiddenSlots();

        // Main skin uses body parts plus the main weapon atlas; the same hidden-slot list applies
        // to both skins.
        mainWeaponSkin = NewSkinWithNewAtlas(skeletonAnimation, "DynamicMain", MakeAtlasArray(), hiddenSlots);
        // No sub skin is built for an empty Sub, which makes ToggleWeapon keep the main weapon.
        subWeaponSkin = string.IsNullOrEmpty(this.Sub) ? null : NewSkinWithNewAtlas(skeletonAnimation, "DynamicSub", MakeAtlasArray(false), hiddenSlots);

        // The sub skin is used only when the sub state is on and a sub skin exists, else the main
        // skin.
        skeletonAnimation.skeleton.SetSkin((isStateSubWeapon && subWeaponSkin != null) ? subWeaponSkin : mainWeaponSkin);

        if (skeletonAnimation.skeleton != null && skeletonAnimation.skeleton.slots != null)
        {
            foreach (var slot in skeletonAnimation.skeleton.slots)
            {
                if (slotColors.ContainsKey(slot.data.Name))
                {
                    slot.SetColor(slotColors[slot.data.Name]);
                }
            }
        }
    }

    /// <summary>
    /// Reapplies one of the already built skins without loading; it logs an error when SetupSkins
    /// has not run or the skeleton is missing.
    /// </summary>
    private void ResetSkin()
    {
        if ( skeletonAnimation != null && skeletonAnimation.skeleton != null )
        {
            if( mainWeaponSkin != null && subWeaponSkin != null )
            {
                skeletonAnimation.skeleton.SetSkin( isStateSubWeapon ? subWeaponSkin : mainWeaponSkin );
            }
            else if( mainWeaponSkin != null )
            {
                skeletonAnimation.skeleton.SetSkin( mainWeaponSkin );
            }
            else
            {
                UnityEngine.Debug.LogError( "SetUpSkinが済んでない", gameObject );
            }
        }
        else
        {
            UnityEngine.Debug.LogError( "Spineが準備出来てない", gameObject );
        }
    }

    /// <summary>
    /// Called by the isStateSubWeapon setter only when the requested value differs from the current
    /// one.
    /// </summary>
    private void ToggleWeapon()
    {
        if( subWeaponSkin != null )
        {
            _isStateSubWeapon = !_isStateSubWeapon;
        }
        else // 武装交換が出来ないならメインに戻す
        {
            _isStateSubWeapon = false;
        }

        ResetSkin();
    }

    // 途中で止めたいときに呼び出す
    public void Cancel()
    {
        // Aborts all pending work: coroutines, the one-shot callback and the merged request.
        // Zeroing both counters makes isLoading false at once, so OnEnableRun does not restart
        // loads.
        StopAllCoroutines();
        onAtlasChanged = null;

        _Load = 0;
        _Done = 0;

        //リソース読み込み中には色を反映してはならない。セットアップが完了した直後にセット
        if (slotColorController != null) slotColorController.Reset();

        if (currentRequest != null)
        {
            currentRequest.Cancel();
            currentRequest = null;
        }
    }

    /// <summary>
    /// Turns an id into either a cleared record (for ids that mean no atlas) or a started async
    /// load.
    /// </summary>
    private void LoadAtlas( AtlasType aAtlasType, string aId )
    {
        if( aAtlasType == AtlasType.equip_weapon && string.IsNullOrEmpty( aId ) )
        {
            mainAtlasInfo = null;
            latestMain = aId;
            return;
        }
        else if( aAtlasType == AtlasType.equip_weapon_sub )
        {
            // For the sub weapon "10000000" is treated the same as an empty id: no atlas is
            // loaded.
            if( string.IsNullOrEmpty( aId ) || aId == "10000000" )
            {
                subAtlasInfo = null;
                latestSub = aId;
                return;
            }
        }
        else if( aAtlasType == AtlasType.equip_body && string.IsNullOrEmpty( aId ) )
        {
            bodyAtlasInfo = null;
            latestBody = aId;
            return;
        }
        else if( aAtlasType == AtlasType.equip_head )
        {
            // For the head "20000000" is treated like an empty id; unlike the other early returns
            // this one also records the gender.
            if( string.IsNullOrEmpty( aId ) || aId == "20000000" )
            {
                headAtlasInfo = null;
                isLatestHeadMan = IsMan;
                latestHead = aId;
                return;
            }
        }
        else if( aAtlasType == AtlasType.face && string.IsNullOrEmpty( aId ) )
        {
            faceAtlasInfo = null;
            latestFace = aId;
            return;
        }
        else if( aAtlasType == AtlasType.hair && string.IsNullOrEmpty( aId ) )
        {
            hairAtlasInfo = null;
            latestHair = aId;
            return;
        }

        // Loads are not awaited here; ChangeAtlas tracks them through the _Load and _Done
        // counters.
        string	resPath = MakeResourcePath( aAtlasType, aId, IsMan );
        StartCoroutine( LoadAtlas( aAtlasType, GetCaterogy( aAtlasType ), resPath, aId ) );
    }

    /// <summary>
    /// Loads one atlas asset asynchronously, stores it in the record for its part type, and records
    /// the id as latest. It increments _Done on success and on failure alike, so a failed load does
    /// not leave isLoading stuck.
    /// </summary>
    private IEnumerator LoadAtlas( AtlasType aAtlasType, string aCategory, string aPath, string aId )
    {
        // Counted at the start of the coroutine; if StopAllCoroutines cuts it off, the matching
        // ++_Done never runs.
        ++_Load;

        AtlasAsset  atlasAsset = null;
        bool        done = false;

        // With a ResourceManager the callback sets done; without one, Resources.LoadAsync is
        // polled each frame.
        if( ResourceManager.hasInstance )
        {
            ResourceManager.instance.getResourceAsync<AtlasAsset>(
                aCategory, aPath, ( AtlasAsset res ) =>
                {
                    if( res != null )
                    {
                        atlasAsset = res;
                    }

                    done = true;
                }, false
            );
        }
        else
        {
            ResourceRequest req = Resources.LoadAsync( aPath );
            while( req.isDone == false ) { yield return 0; }

            if( req.asset != null )
            {
                atlasAsset = req.asset as AtlasAsset;
            }

            done = true;
        }

        // Waits for the resource manager's callback; the Resources branch has already set done by
        // this point.
        while( done == false ) { yield return null; }
        
        // アトラス関数
        if( atlasAsset != null )
        {
            // On failure the part's previous record is left as it was, but the id is still
            // recorded below, so an unchanged id is not retried while an old record exists.
            Atlas   atlas = atlasAsset.GetAtlas();
            
            if (atlas != null )
            {
                // A new record replaces the old one, so the previous atlas stays in use until this
                // point.
                AtlasInfo atlasInfo = new AtlasInfo();
                atlasInfo.atlasAsset = atlasAsset as AtlasAsset;
                atlasInfo.path = aPath;

                switch (aAtlasType)
                {
                    case AtlasType.hair:
                        hairAtlasInfo = atlasInfo;
                        break;
                    case AtlasType.face:
                        faceAtlasInfo = atlasInfo;
                        break;
                    case AtlasType.equip_head:
                        headAtlasInfo = atlasInfo;
                        break;
                    case AtlasType.equip_body:
                        bodyAtlasInfo = atlasInfo;
                        break;
                    case AtlasType.equip_weapon:
                    {
                        // Each of weapon_H, weapon_L, weapon_K and weapon_W found in the atlas is
                        // cloned into an added region named weapon_S, so attachments looking up
                        // weapon_S resolve against this weapon's texture.
                        AtlasRegion region;
                        // Spine関数が参照出来る、合成Regionが欲しいのじゃ
                        region = atlas.FindRegion( "weapon_H" );
                        if( region != null )
                        {
                            atlas.AddRegion( copyAndRenameRegion( region, "weapon_S" ) );
                        }
                        region = atlas.FindRegion( "weapon_L" );
                        if( region != null )
                        {
                            atlas.AddRegion( copyAndRenameRegion( region, "weapon_S" ) );
                        }
                        region = atlas.FindRegion( "weapon_K" );
                        if( region != null )
                        {
                            atlas.AddRegion( copyAndRenameRegion( region, "weapon_S" ) );
                        }
                        region = atlas.FindRegion( "weapon_W" );
                        if( region != null )
                        {
                            atlas.AddRegion( copyAndRenameRegion( region, "weapon_S" ) );
                        }
                    }
                        mainAtlasInfo = atlasInfo;
                        break;
                    // Same weapon_S aliasing as the main weapon, applied to the sub weapon atlas.
                    case AtlasType.equip_weapon_sub:
                        {
                            AtlasRegion region;
                            // Spine関数が参照出来る、合成Regionが欲しいのじゃ
                            region = atlas.FindRegion("weapon_H");
                            if (region != null)
                            {
                                atlas.AddRegion(copyAndRenameRegion(region, "weapon_S"));
                            }
                            region = atlas.FindRegion("weapon_L");
                            if (region != null)
                            {
                                atlas.AddRegion(copyAndRenameRegion(region, "weapon_S"));
                            }
                            region = atlas.FindRegion("weapon_K");
                            if (region != null)
                            {
                                atlas.AddRegion(copyAndRenameRegion(region, "weapon_S"));
                            }
                            region = atlas.FindRegion("weapon_W");
                            if (region != null)
                            {
                                atlas.AddRegion(copyAndRenameRegion(region, "weapon_S"));
                            }
                        }
                        subAtlasInfo = atlasInfo;
                        break;
                }
            }
            else
            {
                UnityEngine.Debug.LogError( "load atlas failed. : " + aAtlasType + " " + aCategory + " " + aPath + " " + aId );
            }
        }
        else
        {
            UnityEngine.Debug.LogError("load atlas failed. : " + aAtlasType + " " + aCategory + " " + aPath + " " + aId);
        }

        //アプリケーション実行中のみフラグを動かす
        if (Application.isPlaying)
        {
            // Ids are recorded only while playing, so that in play mode an unchanged id is not
            // loaded twice.
            switch (aAtlasType)
            {
                case AtlasType.hair:
                    isLatestHairMan = IsMan;
                    latestHair = aId;
                    break;
                case AtlasType.face:
                    isLatestFaceMan = IsMan;
                    latestFace = aId;
                    break;
                case AtlasType.equip_head:
                    isLatestHeadMan = IsMan;
                    latestHead = aId;
                    break;
                case AtlasType.equip_body:
                    isLatestBodyMan = IsMan;
                    latestBody = aId;
                    break;
                case AtlasType.equip_weapon:
                    latestMain = aId;
                    break;
                case AtlasType.equip_weapon_sub:
                    latestSub = aId;
                    break;
            }
        }
        else
        {
            // Outside play mode every latest id is wiped, so the next change reloads all parts.
            latestHair = string.Empty;
            latestFace = string.Empty;
            latestMain = string.Empty;
            latestHead = string.Empty;
            latestBody = string.Empty;
            latestSub = string.Empty;
        }

        // Balances the ++_Done against the ++_Load at the start of the coroutine.
        ++_Done;
    }

    /// <summary>
    /// Collects the atlases for one skin: the merged atlas or the per-part atlases in hair, face,
    /// head, body order, followed by either the main or the sub weapon atlas.
    /// </summary>
    Atlas[] MakeAtlasArray( bool mainWeapon = true )
    {
        // Counted first so the array is sized exactly; for example with no merged atlas, hair,
        // face and body loaded, no head and a main weapon, the size is 4: hair, face, body, main.
        int atlasCount = 0;
        if (wholeBodyAtlas != null)
        {
            atlasCount++;
        }
        else
        {
            if (hairAtlasInfo != null) atlasCount++;
            if (faceAtlasInfo != null) atlasCount++;
            if (headAtlasInfo != null) atlasCount++;
            if (bodyAtlasInfo != null) atlasCount++;
        }

        if (mainWeapon && mainAtlasInfo != null)        ++atlasCount;
        if (!mainWeapon && subAtlasInfo  != null)       ++atlasCount;

        int   atlasIndex = 0;
        Atlas[] atlases = new Atlas[atlasCount];

        // Fill order must match the counting above, or the index would fall short of or run past
        // the array.
        if (wholeBodyAtlas != null)
        {
            atlases[atlasIndex++] = wholeBodyAtlas;
        }
        else
        {
            if (hairAtlasInfo != null) atlases[atlasIndex++] = hairAtlasInfo.atlasAsset.GetAtlas();
            if (faceAtlasInfo != null) atlases[atlasIndex++] = faceAtlasInfo.atlasAsset.GetAtlas();
            if (headAtlasInfo != null) atlases[atlasIndex++] = headAtlasInfo.atlasAsset.GetAtlas();
            if (bodyAtlasInfo != null) atlases[atlasIndex++] = bodyAtlasInfo.atlasAsset.GetAtlas();
        }

        if (mainWeapon && mainAtlasInfo != null)        atlases[atlasIndex++] = mainAtlasInfo.atlasAsset.GetAtlas();
        if (!mainWeapon && subAtlasInfo != null)        atlases[atlasIndex++] = subAtlasInfo.atlasAsset.GetAtlas();

        return atlases;
    }

    /// <summary>
    /// Returns a clone of the region under a new name; the source region keeps its name.
    /// </summary>
    public static AtlasRegion copyAndRenameRegion( AtlasRegion src, string newName )
    {
        AtlasRegion ret = src.Clone();
        ret.name = newName;
        return ret;
    }

    /// <summary>
    /// Refills the hair flags from the equipment record for Head, falling back to "20000000" when
    /// Head is empty; 1 is passed for a man and 2 for a woman.
    /// </summary>
    void UpdateHairBit()
    {
        hairStyleBitList.Clear();

        MEquip mEquip = DatabaseHelper.GetMEquipById(string.IsNullOrEmpty(Head) ? "20000000" : Head.ToString());
        if (mEquip != null)
        {
            mEquip.GetHairBitList(IsMan ? 1 : 2, hairStyleBitList);
        }
        else
        {
            // With no equipment record, eight true flags are used, so no hair slot is hidden.
            for (int i = 0; i < 8; ++i)
            {
                hairStyleBitList.Add(true);
            }
            UnityEngine.Debug.LogError("head equip is not found. " + Head, gameObject);
        }
    }

    /// <summary>
    /// Maps each false hair flag to the slot name to hide; for example flags [true, false, true,
    /// true] hide only "hair_top".
    /// </summary>
    List<string> hiddenSlots()
    {
        if (hairStyleBitList != null)
        {
            List<string> targetSlots = new List<string>();
            for (int i = 0; i < hairStyleBitList.Count; i++)
            {
                switch(i)
                {
                    case 0:
                        if (!hairStyleBitList[i]) { targetSlots.Add("hair_pony"); }
                        break;
                    case 1:
                        if (!hairStyleBitList[i]) { targetSlots.Add("hair_top"); }
                        break;
                    case 2:
                        if (!hairStyleBitList[i]) { targetSlots.Add("hair_front"); }
                        break;
                    case 3:
                        if (!hairStyleBitList[i]) { targetSlots.Add("hair_back"); }
                        break;
                    case 4:
                        // Index 4 names a different slot per gender, and indices 5 to 7 apply only
                        // to women; for men those flags are ignored.
                        if (IsMan)
                        {
                            if (!hairStyleBitList[i]) { targetSlots.Add("hair_b1"); }
                        }
                        else
                        {
                            if (!hairStyleBitList[i]) { targetSlots.Add("hair_long_a"); }
                        }
                        break;
                    case 5:
                        if (IsMan) { break; }
                        if (!hairStyleBitList[i]) { targetSlots.Add("hair_long_b"); }
                        break;
                    case 6:
                        if (IsMan) { break; }

                        if (!hairStyleBitList[i]) { targetSlots.Add("hair_twin_L"); }
                        break;
                    case 7:
                        if (IsMan) { break; }
                        if (!hairStyleBitList[i]) { targetSlots.Add("hair_twin_R"); }
                        break;
                }
            }
            return targetSlots;
        }
        return null;
    }

    /// <summary>
    /// Builds a skin that has the same region attachments as the skeleton's "default" skin,
    /// resolved against the given atlases. Non-region attachments are not copied, and region
    /// attachments in hidden slots are replaced.
    /// </summary>
    public static Skin NewSkinWithNewAtlas(SkeletonAnimation skeletonAnimation, string name, Atlas[] atlases, List<string> hiddenSlots = null)
    {
        Skeleton skeleton = skeletonAnimation.skeleton;

        Skin skin = new Skin(name);
        // The default skin serves as the list of slots, names and transforms to reproduce.
        Skin template = skeleton.data.FindSkin("default");

        // Search for default attachments. Add them.
        AtlasAttachmentLoader loader = new AtlasAttachmentLoader(atlases);
        // Both lists are reused for every slot and cleared before each lookup.
        List<Attachment> attachmentCache = new List<Attachment>();
        List<string> attachmentNames = new List<string>();
        foreach (Slot slot in skeleton.slots)
        {
            int slotIndex = skeleton.FindSlotIndex(slot.data.name);
            attachmentCache.Clear();
            template.FindAttachmentsForSlot(slotIndex, attachmentCache);
            attachmentNames.Clear();
            template.FindNamesForSlot(slotIndex, attachmentNames);

            // Slots are hidden by name match against the list from hiddenSlots; a null list hides
            // nothing.
            bool hide = hiddenSlots != null ? (hiddenSlots.Contains(slot.data.name)) : false;

            for (int i = 0; i < attachmentCache.Count; i++)
            {
                var oldRegionAttachment = attachmentCache[i] as RegionAttachment;

                // Only region attachments are rebuilt; meshes and other types are skipped.
                if (oldRegionAttachment != null)
                {
                    // Hidden slots skip the atlas lookup entirely, so newAttachment is null and
                    // the else branch applies.
                    var newAttachment = hide ? null : loader.NewRegionAttachment(skin, oldRegionAttachment.Name, oldRegionAttachment.Path);
                    if (newAttachment != null)
                    {
                        // Transform and size come from the template so the new image sits where
                        // the default one did; UpdateOffset recomputes the corners from these
                        // values.
                        newAttachment.x = oldRegionAttachment.x;
                        newAttachment.y = oldRegionAttachment.y;
                        newAttachment.scaleX = oldRegionAttachment.scaleX;
                        newAttachment.scaleY = oldRegionAttachment.scaleY;
                        newAttachment.rotation = oldRegionAttachment.rotation;
                        newAttachment.width = oldRegionAttachment.width;
                        newAttachment.height = oldRegionAttachment.height;

                        newAttachment.UpdateOffset();
                        skin.AddAttachment(slotIndex, oldRegionAttachment.Name, newAttachment);
                    }
                    else
                    {
                        // Where no region attachment was made, a bounding box attachment under the
                        // same name is added instead, which draws no image.
                        BoundingBoxAttachment boundingBoxAttachment = loader.NewBoundingBoxAttachment(skin, oldRegionAttachment.Name);
                        skin.AddAttachment(slotIndex, oldRegionAttachment.Name, boundingBoxAttachment);
                    }
                }
            }
        }
        // The skin is returned without being applied; callers set it on the skeleton.
        return skin;
    }
}
