/*
 * Holds tag strings, layer indices, draw orders and colours as static readonly fields shared by
 * the rest of the game. Layer indices are looked up by name once, when the class is first used.
 */
using UnityEngine;

/**
 * Tagやlayer名、色等の定数
 */
public static class Constants
{
    /** Tag */
    public static readonly string TAG_ALLY = "Ally";
    public static readonly string TAG_ENEMY = "Enemy";

    /** Layer */
    public static readonly int LAYER_ALLY_BODY = LayerMask.NameToLayer("ALLY_BODY");
    /// <summary>
    /// NameToLayer returns -1 for a name that is missing from the project's layer settings, so a
    /// misspelled or removed layer shows up here as -1 rather than as an error.
    /// </summary>
    public static readonly int LAYER_ENEMY_BODY = LayerMask.NameToLayer("ENEMY_BODY");

    public static readonly int LAYER_ALLY_WEAPON = LayerMask.NameToLayer("ALLY_WEAPON");
    public static readonly int LAYER_ENEMY_WEAPON = LayerMask.NameToLayer("ENEMY_WEAPON");

    public static readonly int LAYER_ITEM_BODY = LayerMask.NameToLayer("ITEM_BODY");
    public static readonly int LAYER_NPC_BODY = LayerMask.NameToLayer("NPC_BODY");
    public static readonly int LAYER_TERRAIN = LayerMask.NameToLayer("TERRAIN");

    public static readonly int LAYER_TERRAIN_MASK = LayerMask.NameToLayer("TERRAIN_MASK");
    public static readonly int LAYER_GROUND = LayerMask.NameToLayer("GROUND");

    public static readonly int LAYER_OBSTACLE = LayerMask.NameToLayer("OBSTACLE");

    public static readonly int POINTER_Z_ORDER = -5;
    public static readonly int CHARA_HP_Z_ORDER = -5;
    public static readonly int CHARA_SHADOW_ORDER = 1;

    /// <summary>
    /// Color32 bytes convert implicitly to Color floats by dividing by 255; for example, 67 becomes
    /// about 0.263. MY_COLOR and FRIEND_COLOR hold the same value.
    /// </summary>
    public static readonly Color MY_COLOR = new Color32(67, 138, 197, 255);
    public static readonly Color MY_COLOR_BRIGTH = new Color32(100, 255, 255, 255);
    public static readonly Color FRIEND_COLOR = new Color32(67, 138, 197, 255);
    public static readonly Color OTHER_COLOR = new Color32(111, 111, 111, 255);
    public static readonly Color OTHER_COLOR_BRIGTH = new Color32(220, 220, 220, 255);
    public static readonly Color CHAT_WORLD_COLOR = new Color32(200, 244, 255, 255);
    public static readonly Color CHAT_AREA_COLOR = new Color32(197, 251, 183, 255);
}
