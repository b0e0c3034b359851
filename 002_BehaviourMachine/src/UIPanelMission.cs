/*
 * Gives a UIBodyManager a fixed title, help text, and a background texture loaded by key from
 * ResourceManager.
 */
using UnityEngine;

public class UIPanelMission : UIBodyManager {
	public override string title { get { return "パネルミッション"; }} 
	public override string info { get { return "パネルミッションの報酬を確認してください。\n項目タップで詳細を確認できます。\n武具アイコンは長押しで詳細確認が可能です。"; }}
	public override Texture bgTex { get { return SingletonMonoBehaviour<ResourceManager>.instance.getResource("ui_bg", "BG_Home") as Texture; }}
}
