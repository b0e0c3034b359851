// The host's part for the title, character creation and the login bonus: what TitleScene, CharaMakeScene and
// LoginBonusScene hold, and the dialogs they open. Buttons that the scenes' inspectors bind to a script method
// get that method in their onClick list; buttons the scripts bind themselves are plain.
using UnityEngine;

public static partial class Boot
{
	static partial void RegisterTitle()
	{
		Scene("TitleScene", () => { TitleScene(); MainCamera(); });
		// The loading screen's tips panel, which the loading screen instantiates when it first shows.
		Resources.RegisterPrefab("LocalData/Loading/Panel_NowLoad_Tips2", () => Prefab.Make<Panel_NowLoad_Tips2>());
	}

	/// <summary>The title: the logo layers, the version label, and the full-screen touch area that calls PushScreen.</summary>
	static void TitleScene()
	{
		var go = new GameObject("Title");
		go.SetActive(false);
		var title = go.AddComponent<Title>();
		var touch = Child(go, "_TouchStartRoot");
		Tap(Child(touch, "TouchStart"), title, nameof(global::Title.PushScreen));
		Set(title, "_TouchStartRoot", touch);
		Prefab.Fill(title);
		go.SetActive(true);
	}

	/// <summary>The agreement dialog's body: the terms link and the agree button.</summary>
	static GameObject AgreementDialog()
	{
		var go = Prefab.Make<dialog_body_agreement_confirm>("btn_agreement");
		var body = go.GetComponent<dialog_body_agreement_confirm>();
		Tap(go.transform.Find("btn_agreement").gameObject, body, nameof(dialog_body_agreement_confirm.OnAgreement));
		Tap(Child(go, "btn_agree"), body, nameof(dialog_body_agreement_confirm.OnConfirmedOne));
		return go;
	}

	/// <summary>A button whose inspector onClick list calls the method of the script.</summary>
	static GameObject Tap(GameObject go, MonoBehaviour target, string method)
	{
		if (go.GetComponent<BoxCollider>() == null) go.AddComponent<BoxCollider>();
		var button = go.GetComponent<UIButton>() ?? go.AddComponent<UIButton>();
		button.onClick.Add(new EventDelegate(target, method));
		return go;
	}

	/// <summary>Sets an inspector reference of a script (a private [SerializeField] field).</summary>
	static void Set(object component, string field, object value)
	{
		for (var type = component.GetType(); type != null; type = type.BaseType)
		{
			var f = type.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
			if (f != null) { f.SetValue(component, value); return; }
		}
		throw new System.MissingFieldException(component.GetType().Name, field);
	}
}
