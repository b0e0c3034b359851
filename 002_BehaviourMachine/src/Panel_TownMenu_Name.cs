/*
 * These constants are the GameObject names used as keys into the inherited _UIButtonDic and
 * _SwitcherRootDic in AwakeRun. ShopButtonClose also compares drawer button names with SHOP. Some
 * values differ from their constant names, such as EQUIP_POWERUP mapping to "btn_Composition", so
 * the string values must match the scene objects.
 */
using UnityEngine;

public partial class Panel_TownMenu : UIParts2
{
    private const string EQUIP_CHANGE = "btn_EquipChenge";
    private const string SKILL_SET = "btn_SkillChenge";
    private const string EQUIP_POWERUP = "btn_Composition";
    private const string EQUIP_EVOLUTION = "btn_Evolution";
    private const string SKILL_COMPOSITION = "btn_SkillComposition";
    private const string DECOMPOSITION = "btn_Decomposition";
    private const string MATERIAL_SELL = "btn_Sell";
    private const string NEWS = "btn_News";
    private const string PRESENTBOX = "btn_Present";
    private const string FRIEND = "btn_Friend";
    private const string COMMUNITY = "btn_Community";
    private const string HELP = "btn_help";
    private const string GACHA = "btn_gatya";
    private const string SHOP = "btn_shop";
    private const string PROFILE = "btn_profile";
    private const string NG_LIST = "btn_ng_list";
    private const string OPTION = "btn_option";
    private const string CONTACT = "btn_Contact";
    private const string FAQ = "btn_FAQ";
    private const string RECOMMENDED = "btn_Recommended";
    private const string USER_MIGRATION = "btn_UserMigration";
    /// <summary>
    /// This is a key into _SwitcherRootDic, not _UIButtonDic, and AwakeRun calls
    /// Activate("Android") on it.
    /// </summary>
    private const string SWITCHER_ANDROID_IOS_ROOT = "switcher_android_ios_root";
    private const string TWITTER_ANDROID = "btn_twitter_Android";
    private const string WIKI_ANDROID = "btn_wiki_Android";
    private const string COMBO_TREE = "btn_combo_tree";
    private const string SERIAL_CODE = "btn_SerialCode";
}
