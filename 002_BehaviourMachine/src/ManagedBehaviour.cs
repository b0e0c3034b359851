/*
 * Base component whose per-frame callbacks come from an update manager rather than Unity's own
 * Update methods. Enabling registers it and disabling unregisters it. The manager then calls the
 * Managed methods, each running the Both hook before the Run hook. Subclasses override the hooks
 * they need, and can override the insert and remove pair to use a different manager.
 */
using UnityEngine;

public class ManagedBehaviour : MonoBehaviour, IManagedUpdatee {

	protected virtual void InsertToUpdateManager() {
		DefaultUpdateManager.Add(this);
	}

	protected virtual void RemoveFromUpdateManager() {
		DefaultUpdateManager.Remove(this);
	}

	void OnEnable() {
		InsertToUpdateManager();

		OnEnableBoth();
		OnEnableRun();
	}

	void OnDisable() {
		RemoveFromUpdateManager();
		
		OnDisableBoth();
		OnDisableRun();
	}

	public void ManagedUpdate() {
		UpdateBoth();
		UpdateRun();
	}

	public void ManagedFixedUpdate() {
		FixedUpdateBoth();
		FixedUpdateRun();
	}

	public void ManagedLateUpdate() {
		LateUpdateBoth();
		LateUpdateRun();
	}

	protected virtual void OnEnableRun() {}
	protected virtual void OnEnableEdit() {}
	protected virtual void OnEnableBoth() {}

	protected virtual void OnDisableRun() {}
	protected virtual void OnDisableEdit() {}
	protected virtual void OnDisableBoth() {}

	protected virtual void FixedUpdateRun() {}
	protected virtual void FixedUpdateEdit() {}
	protected virtual void FixedUpdateBoth() {}

	protected virtual void UpdateRun() {}
	protected virtual void UpdateEdit() {}
	protected virtual void UpdateBoth() {}

	protected virtual void LateUpdateRun() {}
	protected virtual void LateUpdateEdit() {}
	protected virtual void LateUpdateBoth() {}
}
