/*
 * Keeps a fixed pool of chat bubble labels. Awake creates _Cnt hidden copies of the prefab under
 * this object and pushes them onto a stack. SpawnLabel pops one, tints its spr_Fukidasi sprite and
 * shows it. ReturnLabel hides the label and pushes it back. Player labels are counted in the
 * static parts_chat_label._PopCount: each player spawn calls GameCoreRoot.SetArrow(false), and the
 * return that brings the count to zero calls SetArrow(true).
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// チャットラベルの一括管理を行う
/// 　プールして使いまわす
/// 　ミニマップ表示などのバランスを考えつつ調整すること
/// </summary>
public class ChatLabelManager : LordaVik
{
    /// <summary>
    /// Assigned in Awake, so it is unset before then, and the last manager to wake replaces any
    /// earlier one.
    /// </summary>
    public static ChatLabelManager instance;

    [SerializeField]
    private parts_chat_label _PartsChatLabelPrefab;

    /// <summary>
    /// The pool size is fixed once Awake runs. With 32, a 33rd SpawnLabel call before any return
    /// gets null.
    /// </summary>
    [SerializeField]
    private int _Cnt = 32;

    [SerializeField]
    private Stack<parts_chat_label> _PartsChatLabelList = new Stack<parts_chat_label>();

    [SerializeField]
    private List<parts_chat_label> _PartsChatLabelActiveList = new List<parts_chat_label>();

    private void Awake()
    {
        instance = this;
        // 生成しておく
        for (int i = 0; i < _Cnt; i++)
        {
            parts_chat_label partsLabel = Instantiate(_PartsChatLabelPrefab) as parts_chat_label;
            partsLabel.gameObject.SetActive(false);
            partsLabel.gameObject.transform.parent = transform;
            _PartsChatLabelList.Push(partsLabel);
        }

    }

    /// <summary>
    /// Only hides labels. They stay in the active list and out of the stack, so they become
    /// reusable only after ReturnLabel is called on each one.
    /// </summary>
    public void AllDisableChatLabel()
    {
        foreach (var label in _PartsChatLabelActiveList)
        {
            if (label.gameObject.activeSelf)
            {
                label.gameObject.SetActive(false);
            }
        }
    }

    public parts_chat_label SpawnLabel(bool isplayer, Color bkcolor)
    {
        if (_PartsChatLabelList.Count > 0)
        {
            parts_chat_label label = _PartsChatLabelList.Pop();

            if (isplayer)
            {
                label._IsPlayer = true;
                // プレイヤーのチャット表示が一つでも存在するなら、位置を表示する
                GameCoreRoot.SetArrow(false);

                parts_chat_label._PopCount++;
            }

            UISprite backSprite = label.gameObject.transform.Find("spr_Fukidasi").GetComponent<UISprite>();
            backSprite.color = bkcolor;
            label.gameObject.SetActive(true);
            _PartsChatLabelActiveList.Add(label);
            return label;
        }

        // Returns null when the pool is empty, so callers must check the result before using it.
        return null;
    }

    public void ReturnLabel(parts_chat_label aPartsNameLabel)
    {
        if (aPartsNameLabel._IsPlayer)
        {
            aPartsNameLabel._IsPlayer = false;
            parts_chat_label._PopCount--;
            if (parts_chat_label._PopCount == 0)
            {
                // プレイヤーのチャット表示が全て存在しないなら、位置を表示しない
                GameCoreRoot.SetArrow(true);
            }
        }
        
        aPartsNameLabel.gameObject.SetActive(false);
        _PartsChatLabelActiveList.Remove(aPartsNameLabel);
        _PartsChatLabelList.Push(aPartsNameLabel);
    }

}
