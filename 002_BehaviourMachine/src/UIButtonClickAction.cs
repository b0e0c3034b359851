/*
 * Links a UI button to the behaviour tree: while the tree is enabled, each click sends the chosen
 * event to the root. The node itself always reports Running.
 */
using UnityEngine;
using BehaviourMachine;

[NodeInfo(category = "Extends/Condition/Input/", icon = "Keyboard")]
public class UIButtonClickAction : ActionNode {
	public UIButton button;
	[VariableInfo(requiredField = false, nullLabel = "Don't Send")]
	public FsmEvent onClickEvent;
	public override void Awake() {
		// Ties the handler to the tree's enable and disable, so clicks are only heard while the
		// tree runs.
		tree.onEnable += OnEnable;
		tree.onDisable += OnDisable;
	}
	public override void Reset() {
		onClickEvent = new FsmEvent();
	}
	public override void OnEnable() {
		if (button != null) {
			EventDelegate.Add (button.onClick, OnClick);
		}
	}
	public override void OnDisable() {
		if (button != null) {
			EventDelegate.Remove (button.onClick, OnClick);
		}
	}
	public override Status Update() {
		return Status.Running;
	}
	void OnClick(){
		if (onClickEvent.id != 0) {
			owner.root.SendEvent(onClickEvent.id);
		}
	}
}
