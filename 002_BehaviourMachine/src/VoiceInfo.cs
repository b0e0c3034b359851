/*
 * Pairs a voice ID with its clips, and maps each RANDOM_KEYS situation to candidate voice numbers,
 * from which GetRandIndex picks one at random.
 */
using UnityEngine;


[System.Serializable]
public class VoiceInfo
{
	public int voiceId;
	public AudioClip[] voices;
	
}


// ランダムボイス用テーブル
public class RandomVoiceInfo
{
    public enum RANDOM_KEYS
    {
        PC_ATTACK,
        PC_ATTACK_FINISH,
        PC_DMG,
        PC_SKILL_0,
        PC_SKILL_1,
        PC_DEATH,
        PC_WIN,
        PC_HEAL_TO,
        PC_HEAL_ME,
        PC_START,
        PC_CONTINUE,
    }

    /// <summary>
    /// Rows are indexed by the enum's integer value, so a new key needs a row at the same position.
    /// In the first row, 22 appears twice, so it is picked with probability 2/4.
    /// </summary>
    static int[][] ramdomTable = new int[][]
    {
        new int[]{ 1, 2, 22, 22 },
        new int[]{ 3 },
        new int[]{ 4, 5, 6 },
        new int[]{ 7, 8 },
        new int[]{ 9 },
        new int[]{ 10, 11, 12 },
        new int[]{ 13, 14, 15 },
        new int[]{ 16 },
        new int[]{ 17 },
        new int[]{ 18, 19 },
        new int[]{ 20, 21 },
    };

    public static int GetRandIndex(RANDOM_KEYS key)
    {
        var list = ramdomTable[(int)key];
        // The integer Random.Range excludes its upper bound, so every position from 0 to Length -
        // 1 can be chosen.
        return list [Random.Range(0, list.Length)];
    }

}
