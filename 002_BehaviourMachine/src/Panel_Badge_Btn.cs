/*
 * Exposes the latest awakened instance statically and clears it when that same instance is
 * destroyed.
 */
using UnityEngine;

public class Panel_Badge_Btn : UIParts2 {
	public static Panel_Badge_Btn instance;

	protected override void AwakeRun() {
		instance = this;
	}

	protected override void OnDestroyRun() {
		if (instance==this) {
			instance = null;
		}
	}
}
