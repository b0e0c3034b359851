// The host's part for the town's economy screens: the body managers the town UI holds for the present box
// (UIPresentBox), the gacha (UIGacha), panel missions (UIPanelMission), events (UIEvent) and the medal exchange
// (UIReward), their bodies and the prefabs those bodies instantiate, each built with the children the scripts look up
// by name and nothing else.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Boot
{
	static partial void RegisterEconomy()
	{
		TownBodies.Add(town =>
		{
			if (UnityEngine.Object.FindObjectOfType<PresentTownLabel>() == null)
				Prefab.Fill(Child(town.gameObject, "PresentTownLabel").AddComponent<PresentTownLabel>());
			TownBody<UIPresentBox>(town, Body<Body_PresentBox>(PresentBoxPrefab()));
		});
	}

	/// <summary>A body manager under the town UI holding the given bodies, the first its default; the town UI
	/// collects it into _UIBodyManagerList when it starts.</summary>
	static M TownBody<M>(TownUIManager town, params UIBody[] bodies) where M : UIBodyManager
	{
		var go = new GameObject(typeof(M).Name);
		go.SetActive(false);
		go.transform.SetParent(town.transform, false);
		var manager = go.AddComponent<M>();
		foreach (UIBody body in bodies) body.transform.SetParent(go.transform, false);
		manager._UIBodyDef = bodies[0];
		Prefab.Fill(manager);
		go.SetActive(true);
		return manager;
	}

	/// <summary>A body named as its prefab (its key in the manager's _UIBodyDic), with the fade it opens by.</summary>
	static B Body<B>(GameObject prefab) where B : UIBody
	{
		var go = new GameObject(prefab.name);
		go.AddComponent<UIFade>();
		var body = go.AddComponent<B>();
		body._GoInstantiate = prefab;
		return Prefab.Fill(body);
	}

	/// <summary>A named child carrying a component (a button gets the collider that takes its touches).</summary>
	static T W<T>(GameObject parent, string name) where T : Component
	{
		var go = Child(parent, name);
		if (typeof(T) == typeof(UIButton)) go.AddComponent<BoxCollider>();
		return go.AddComponent<T>();
	}

	/// <summary>A switcher root whose children (made by <paramref name="make"/>, named as the options) are its switchers.</summary>
	static SwitcherRoot Switch(GameObject parent, string name, Action<GameObject> make)
	{
		var root = W<SwitcherRoot>(parent, name);
		make(root.gameObject);
		foreach (Transform option in root.transform)
		{
			var switcher = option.gameObject.AddComponent<Switcher>();
			switcher._Root = root;
			root._SwitcherList.Add(switcher);
		}
		return root;
	}

	/// <summary>The present box: tabs for the box and the history, the page buttons and number, the grid of plates.</summary>
	static GameObject PresentBoxPrefab() => Prefab.Template("prefab/parts_body_present_box", () =>
	{
		var go = new GameObject("parts_body_present_box");
		var part = go.AddComponent<parts_body_present_box>();
		foreach (string tab in new[] { "Tab_Btn_01", "Tab_Btn_02" })
			Switch(go, tab + "_Switcher", root => { W<UIButton>(root, tab + "_On"); W<UIButton>(root, tab + "_Off"); });
		part.uiScrollView = W<UIScrollView>(go, "ScrollView");
		part.grid = W<UIGrid>(part.uiScrollView.gameObject, "grid").gameObject;
		part.grid.AddComponent<UIPanel>();
		part.pageNum = W<UILabel>(go, "lbl_page");
		W<UIButton>(go, "btn_left").onClick.Add(new EventDelegate(part, "PageBack"));
		W<UIButton>(go, "btn_right").onClick.Add(new EventDelegate(part, "PageNext"));
		part.presentItem = Prefab.Template("prefab/parts_present_item", () =>
		{
			var plate = new GameObject("parts_present_item");
			var item = plate.AddComponent<PresentItemSet>();
			item.itemName = W<UILabel>(plate, "lbl_name");
			item.itemNum = W<UILabel>(plate, "lbl_num");
			item.itemComment = W<UILabel>(plate, "lbl_comment");
			item.itemLimit = W<UILabel>(plate, "lbl_limit");
			item.receiveButton = W<UIButton>(plate, "btn_receive");
			W<UILabel>(item.receiveButton.gameObject, "lbl_receive").text = "受け取る";
			item.receivedMark = Child(plate, "received");
			W<UILabel>(item.receivedMark, "lbl_received").text = "受取済";
			item.receivedMark.SetActive(false);
			return plate;
		});
		Prefab.Fill(part);
		return go;
	});
}
