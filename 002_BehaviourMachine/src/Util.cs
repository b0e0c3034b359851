using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using Spine;
using System.Globalization;

public class Util
{
    /// <summary>
    /// Start these with StartCoroutine. Each yield return 0 waits one frame, so the action runs on
    /// the next frame.
    /// </summary>
    public static IEnumerator WaitFrame(Action action = null)
    {
        yield return 0;
        if (action != null)
        {
            action();
        }
    }

    public static IEnumerator Wait2Frame(Action action = null)
    {
        yield return 0;
        yield return 0;
        if (action != null)
        {
            action();
        }
    }

    /// <summary>
    /// With flame at 0 or below, the action runs at once, without waiting a frame.
    /// </summary>
    public static IEnumerator WaitFrameNum(int flame, Action action = null)
    {
        for (int i = 0; i < flame; i++)
        {
            yield return 0;
        }
        if (action != null)
        {
            action();
        }
    }

    public static IEnumerator WaitSec(float seconds, Action action = null)
    {
        // WaitForSeconds uses scaled time, so a Time.timeScale of 0 holds the action back.
        yield return new WaitForSeconds(seconds);
        if (action != null)
        {
            action();
        }
    }

	/// <summary>
	/// テキスト入力に変更があった時のチェック
	/// </summary>
	/// <param name="uiInput">Ui input.</param>
	/// <param name="callback">Callback.</param>
	public static void OnUIInputChange(UIInput uiInput, Action<string> callback = null)
	{
		//絵文字チェック
		UILabel uiLabel = uiInput.label;

		// Only the end of the text is checked, and at most one text element is cut per call.
		string inputStr = uiLabel.text;
		if(!string.IsNullOrEmpty(inputStr))
		{
			// A last text element made of a surrogate pair or combining mark is longer than one unit.
			// Example: "a" plus one surrogate-pair emoji has Length 3 but 2 elements, so the last
			// element is cut.
			StringInfo countStr = new StringInfo(inputStr);

			//入力した文字が絵文字リストの末尾に含まれていたら
			string temp = countStr.SubstringByTextElements(countStr.LengthInTextElements - 1);
			// A single-unit temp also matches a unit found inside a longer entry of the list.
			if(temp.Length > 1 || "❥❤ღ💛💙💜💚💔💗💓💕💖💞💘💌😄😃😊😉😍😘😚😜😝😳😁😔😌😒😞😣😢😂😭😪😥😰😅😓😩😫😨😱😠😡😤😖😆😋😷😎😵😲😈👿😐😶😇😏👲👳👮👷💂👶👦👧👨👩👴👵👱👸☭♚♔♛♕☠❧❦⁂☏☎✆➷☺☻☹✉❀✿☸✞✟✄✃✂✖☀☂💧☁☃❅❆❄♜♝♞♟♖♗♘♙♭♮♯♨☑☒∮☝☞☜☛☚✐✏✎✒✑✍☪☽☤☣✰✯✡✩✪✫✱✲✢☄❢❣⇒⇐⇑⇓⇨⇦⇧⇩⇢⇠⇡⇣↗↘↖↙⇛⇚↕↔⇕⇔↷↺↶↻↱↰↳↲↴↵↪↩⇇⇉⇈⇊⇄⇆⇅⤵⤴✨✊✌️✋☝️❤️⭐️☀️⛅️☁️⚡️☔️❄️⛄️✂️✒️✏️⚽️⚾️⛳️☕️⛪️⛺️⛵️⚓️✈️⛲️⚠️⛽️♨️⬆️⬇️⬅️➡️↗️↖️↪️↘️ℹ️↙️⏪↔️⏩↕️⏫⏬◀️⤵️▶️⤴️↩️♿️㊙️㊗️Ⓜ️✅✴️⛔️✳️❇️❎➿♑️♻️♒️♈️♓️♉️⛎♊️♋️♌️♍️♎️♏️♐️❌‼️⁉️❗️❓❕❔⭕️✖️➕➖➗️〽️◼️◻️◾️◽️▪️▫️✔️☑️➰〰⚫️⚪️⬜️⬛️".IndexOf(temp) != -1)
			{
				inputStr = inputStr.Substring(0, inputStr.Length - temp.Length);
				uiLabel.text = inputStr;
				// Label and input value are both set so they stay in step.
				uiInput.value = inputStr;
			}
		}

		// The callback always gets the text as it stands after the check, even when it is empty.
		if (callback != null)
		{
			callback(inputStr);
		}
	}

    public static FsmEventId GetFsmEventIdFromStr(string str)
    {
        // Case-insensitive. An unknown name throws ArgumentException.
        return (FsmEventId)Enum.Parse(typeof(FsmEventId), str, true);
    }

    /// <summary>
    /// アニメーションをつけることが出来る頭のボーンを第一階層のものから取得する関数
    /// </summary>
    /// <param name="chara">Chara.</param>
    public static string GetHeadBoneName(BattleCharacter chara)
    {
        // Scans all bones in skeleton order, not only top-level ones, and returns the first whose
        // name contains a key. Player characters match "face", objects named with "chimera" match
        // "hed_lion1", and all others match any listed substring. Matching is case-sensitive.
        // Returns null and logs an error when nothing matches.
        if (chara == null || chara.skeletonAnimation == null || chara.skeletonAnimation.skeleton == null)
        {
            Debug.LogError("char or skeleton is null.");
            return null;
        }
        ExposedList<Bone> bones = chara.skeletonAnimation.skeleton.bones;

        foreach (Bone b in bones)
        {
            string bone_name = b.data.name;
            if (chara is PlayerCharacter)
            {
                if (bone_name.Contains("face"))
                {
                    return bone_name;
                }
            }
            else if (chara.gameObject.name.Contains("chimera"))
            {
                if (bone_name.Contains("hed_lion1"))
                {
                    return bone_name;
                }
            }
            else
            {
                if (bone_name.Contains("head") ||
                    bone_name.Contains("hed") ||
                    bone_name.Contains("face") ||
                    bone_name.Contains("atama") ||
                    bone_name.Contains("bone3"))
                {
                    return bone_name;
                }
            }
        }

        Debug.LogError("head bone could not be detected.");
        return null;
    }

    /// <summary>
    /// アニメーションをつけることが出来る頭のボーンを第一階層のものから取得する関数
    /// </summary>
    /// <param name="chara">Chara.</param>
    public static Bone GetHeadSpineBone(BattleCharacter chara)
    {
        if (chara == null || chara.skeletonAnimation == null || chara.skeletonAnimation.skeleton == null)
        {
            Debug.LogError("chara or skeleton is null.");
            return null;
        }
        string headBoneName = Util.GetHeadBoneName(chara);
        return chara.skeletonAnimation.skeleton.FindBone(headBoneName);
    }
}
