/*
 * Cycles a guide panel through the attack combos for the local player's main and sub weapon pair,
 * one combo at a time, for as long as the panel stays enabled. The enable hook starts a coroutine
 * only when the player has a sub weapon. That coroutine builds a two-letter key from both weapons
 * and filters the fixed pattern table by it. It then loops forever: slide and fade in, fill the
 * title and key icons, wait, slide and fade out, clear. Key icons come from four serialized pools;
 * they are moved into the grid while shown and returned to their per-kind containers when cleared.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public class PanelComboGuide : SingletonMonoBehaviour<PanelComboGuide>
{
    [SerializeField] private UILabel _titleLbl;
    [SerializeField] private UIGrid _comboUiGrid;
    [SerializeField] private GameObject _contentRoot;
    /// <summary>
    /// Pooled key icons per kind. SetCommandInfo dequeues one icon for each occurrence of a key, so
    /// each list must hold at least as many entries as the most times its key appears in one
    /// pattern. For example, the sword A and sword B lists each need five, because of the longest
    /// SS, SH and HS entries. Dequeuing from an emptied queue throws InvalidOperationException.
    /// </summary>
    [SerializeField] private List<Transform> _ASwordList;
    [SerializeField] private List<Transform> _BSwordList;
    [SerializeField] private List<Transform> _AHammerList;
    [SerializeField] private List<Transform> _BHammerList;
    /// <summary>
    /// Home parents that ClearCommandInfo returns icons to; each container pairs with the list of
    /// the same letter and weapon.
    /// </summary>
    [SerializeField] private Transform _ASwordContainer;
    [SerializeField] private Transform _BSwordContainer;
    [SerializeField] private Transform _AHammerContainer;
    [SerializeField] private Transform _BHammerContainer;
    /// <summary>
    /// Seconds a combo stays fully shown before its exit tween starts.
    /// </summary>
    [SerializeField] private float _showInterval;
    [SerializeField] private ContentMoveInfo _contentMoveInfo;

    private class ComboPattern
    {
        public string comboName;
        public string equipType;
        public List<string> comboPattern;

        public ComboPattern(string comboName, string equipType, List<string> comboPattern)
        {
            this.comboName = comboName;
            this.equipType = equipType;
            this.comboPattern = comboPattern;
        }
    }

    /// <summary>
    /// Table keyed by equipType, with the main weapon letter first and the sub weapon letter
    /// second, so "SH" is a sword main with a hammer sub. Entries sharing a key are shown in table
    /// order. Each pattern item is the A or B key letter followed by a weapon letter, and that pair
    /// selects one icon pool. All four S/H pairs have entries, so the filter in
    /// ShowCommandGuideInfo never yields an empty list.
    /// </summary>
    private readonly List<ComboPattern> _comboPatterns = new List<ComboPattern>
    {
        new ComboPattern("乱舞剣コマンド", "SS", new List<string> { "AS", "AS", "BS", "BS", "BS", }),
        new ComboPattern("天翔烈斬コマンド", "SS", new List<string> { "AS", "AS", "BS", "BS", "AS", "AS", "AS", }),
        new ComboPattern("牙突コマンド", "HH", new List<string> { "AH", "BH" }),
        new ComboPattern("剛砕裂波コマンド", "HH", new List<string> { "AH", "BH", "AH" }),
        new ComboPattern("牙突コマンド", "SH", new List<string> { "AS", "AS", "BH" }),
        new ComboPattern("天翔裂斬コマンド", "SH", new List<string> { "AS", "AS", "BH", "AS", "AS", "AS" }),
        new ComboPattern("乱舞剣コマンド", "SH", new List<string> { "BH", "AS", "AS", "AS" }),
        new ComboPattern("剛砕烈破コマンド", "SH", new List<string> { "BH", "AS", "AS", "BH" }),
        new ComboPattern("乱舞剣コマンド", "HS", new List<string> { "AH", "BS", "BS", "BS" }),
        new ComboPattern("剛砕烈破コマンド", "HS", new List<string> { "AH", "BS", "BS", "AH" }),
        new ComboPattern("牙突コマンド", "HS", new List<string> { "BS", "BS", "AH" }),
        new ComboPattern("天翔烈斬コマンド", "HS", new List<string> { "BS", "BS", "AH", "BS", "BS", "BS", })
    };

    /// <summary>
    /// Content enters from startMovePosX to local X 0 and leaves toward endMovePosX. A fade lasting
    /// alphaTweenTime runs alongside each move.
    /// </summary>
    [Serializable]
    public struct ContentMoveInfo
    {
        public float startMovePosX;
        public float startMoveTime;
        public LeanTweenType startTweenType;
        public float endMovePosX;
        public float endMoveTime;
        public LeanTweenType endTweenType;
        public float alphaTweenTime;
    }

    /// <summary>
    /// Hides every pooled icon at startup without reparenting it, so icons keep their scene parent
    /// until the first ClearCommandInfo.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        foreach (var obj in _ASwordList)
        {
            obj.gameObject.SetActive(false);
        }

        foreach (var obj in _BSwordList)
        {
            obj.gameObject.SetActive(false);
        }

        foreach (var obj in _AHammerList)
        {
            obj.gameObject.SetActive(false);
        }

        foreach (var obj in _BHammerList)
        {
            obj.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Unity stops a component's coroutines when its GameObject is deactivated, so each enable
    /// starts a fresh loop from the first pattern. Without a sub weapon, nothing is shown.
    /// </summary>
    private void OnEnable()
    {
        if (PlayerCharacter.LocalPlayer.hasSubWeapon)
        {
            StartCoroutine(ShowCommandGuideInfo());
        }
        else
        {
        }
    }

    private IEnumerator ShowCommandGuideInfo()
    {
        var player = PlayerCharacter.LocalPlayer;
        var equipType = string.Empty;
        // A hammer main with a sword sub gives "HS", which selects the four HS entries. An equip
        // type other than sword or hammer throws before anything is shown.
        equipType += GetEquipTypeStr(player._MainEquipIntType);
        equipType += GetEquipTypeStr(player._SubEquipIntType);

        var comboPatternList =
            _comboPatterns.Where(cp => cp.equipType == equipType).ToList();

        var widget = _contentRoot.GetComponent<UIWidget>();
        widget.alpha = 0.0f;
        var index = 0;
        // Runs until disabling the object stops the coroutine; each pass shows one pattern.
        while (true)
        {
            // The previous exit tween left the content at endMovePosX, so snapping back to the
            // start X makes every entry tween begin from the same place.
            _contentRoot.transform.SetLocalPositionX(_contentMoveInfo.startMovePosX);
            LeanTween.moveLocalX(_contentRoot, 0.0f, _contentMoveInfo.startMoveTime).setEase(_contentMoveInfo.startTweenType);
            widget.alpha = 0.0f;
            LeanTween.value(_contentRoot, val =>
            {
                widget.alpha = val;
            }, 0f, 1f, _contentMoveInfo.alphaTweenTime);

            SetCommandInfo(comboPatternList[index]);

            yield return new WaitForSeconds(_showInterval);

            LeanTween.moveLocalX(_contentRoot, _contentMoveInfo.endMovePosX, _contentMoveInfo.endMoveTime).setEase(_contentMoveInfo.endTweenType);
            LeanTween.value(_contentRoot, val =>
            {
                widget.alpha = val;
            }, 1f, 0f, _contentMoveInfo.alphaTweenTime);

            // Waits for the longer of the exit move and the fade. For example, endMoveTime 0.4 and
            // alphaTweenTime 0.3 wait 0.4 s, so icons are cleared only after both tweens end.
            var time = _contentMoveInfo.endMoveTime > _contentMoveInfo.alphaTweenTime
                ? _contentMoveInfo.endMoveTime : _contentMoveInfo.alphaTweenTime;
            yield return new WaitForSeconds(time);

            ClearCommandInfo();

            // One frame passes between clearing and the next pattern's setup.
            yield return null;

            index++;
            // Wraps around: with four SH patterns, index runs 0, 1, 2, 3, 0 and so on.
            index %= comboPatternList.Count;
        }
    }

    private string GetEquipTypeStr(int equipTypeInt)
    {
        switch (equipTypeInt)
        {
            case (int)EquipType.SWORD:
                return "S";
            case (int)EquipType.HAMMER:
                return "H";
            default:
                throw new UnityException("unkown equip type.");
        }
    }

    /// <summary>
    /// The queues are fresh copies, so dequeuing only tracks which Transforms this pattern has used
    /// and leaves the serialized lists intact. A repeated key takes the next unused Transform of
    /// that kind. A key other than the four known ones leaves keyIcon null.
    /// </summary>
    private void SetCommandInfo(ComboPattern pattern)
    {
        _titleLbl.text = pattern.comboName;

        var cloneASwordQueue = new Queue<Transform>(_ASwordList);
        var cloneBSwordQueue = new Queue<Transform>(_BSwordList);
        var cloneAHammerQueue = new Queue<Transform>(_AHammerList);
        var cloneBHammerQueue = new Queue<Transform>(_BHammerList);

        foreach (var key in pattern.comboPattern)
        {
            Transform keyIcon = null;
            switch (key)
            {
                case "AS":
                    keyIcon = cloneASwordQueue.Dequeue();
                    break;
                case "BS":
                    keyIcon = cloneBSwordQueue.Dequeue();
                    break;
                case "AH":
                    keyIcon = cloneAHammerQueue.Dequeue();
                    break;
                case "BH":
                    keyIcon = cloneBHammerQueue.Dequeue();
                    break;
            }

            // Assigning a parent places the icon last under the grid, so icons join in pattern
            // order before Reposition lays out the grid's children.
            keyIcon.parent = _comboUiGrid.transform;
            keyIcon.gameObject.SetActive(true);
        }

        _comboUiGrid.Reposition();
    }

    /// <summary>
    /// Sends each pooled icon back to its home container and hides it if it is shown or parented
    /// elsewhere; icons already hidden at home are left alone. All four pools are checked, not only
    /// the kinds the last pattern used.
    /// </summary>
    private void ClearCommandInfo()
    {
        _titleLbl.text = string.Empty;

        foreach (var key in _ASwordList)
        {
            if (key.gameObject.activeSelf || key.parent != _ASwordContainer)
            {
                key.parent = _ASwordContainer;
                key.gameObject.SetActive(false);
            }
        }
        foreach (var key in _BSwordList)
        {
            if (key.gameObject.activeSelf || key.parent != _BSwordContainer)
            {
                key.parent = _BSwordContainer;
                key.gameObject.SetActive(false);
            }
        }
        foreach (var key in _AHammerList)
        {
            if (key.gameObject.activeSelf || key.parent != _AHammerContainer)
            {
                key.parent = _AHammerContainer;
                key.gameObject.SetActive(false);
            }
        }
        foreach (var key in _BHammerList)
        {
            if (key.gameObject.activeSelf || key.parent != _BHammerContainer)
            {
                key.parent = _BHammerContainer;
                key.gameObject.SetActive(false);
            }
        }
    }
}
