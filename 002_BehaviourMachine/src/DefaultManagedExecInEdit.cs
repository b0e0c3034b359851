/*
 * Routes Unity lifecycle messages to overridable hooks, where each message calls its Both hook and
 * then its Run hook. The object registers with an update manager in OnEnable and leaves it in
 * OnDisable. It exposes ManagedUpdate, ManagedFixedUpdate and ManagedLateUpdate as its
 * IManagedUpdatee entry points. Subclasses override only the hooks they need.
 */
using UnityEngine;

/// <summary>
/// Makes Unity send these messages in the editor as well as in play mode.
/// </summary>
[ExecuteInEditMode]
public class DefaultManagedExecInEdit : LordaVik, IManagedUpdatee
{
    /// <summary>
    /// Set on every enable and cleared by the next ManagedUpdate, so OnUpdateFirstRun runs once per
    /// enable, after UpdateBoth and before UpdateRun.
    /// </summary>
    protected bool enabledOnLastFrame;
    /* Mono Messages MangedExecInEdit */
    protected virtual void InsertToUpdateManager()
    {
        DefaultUpdateManager.Add(this);
    }

    protected virtual void RemoveFromUpdateManager()
    {
        DefaultUpdateManager.Remove(this);
    }

    protected void Awake()
    {
        AwakeBoth();
        AwakeRun();
    }

    protected void OnEnable()
    {
        // Registration and the first-update flag are both set before the enable hooks run.
        InsertToUpdateManager();
        enabledOnLastFrame = true;
        OnEnableBoth();
        OnEnableRun();
    }

    protected void Start()
    {
        StartBoth();
        StartRun();
    }

    public void ManagedUpdate()
    {
        UpdateBoth();
        if (enabledOnLastFrame)
        {
            OnUpdateFirstRun();
            enabledOnLastFrame = false;
        }
        UpdateRun();
    }

    public void ManagedFixedUpdate()
    {
        FixedUpdateBoth();
        FixedUpdateRun();
    }

    public void ManagedLateUpdate()
    {
        LateUpdateBoth();
        LateUpdateRun();
    }

    protected void OnDisable()
    {
        // Unregistering happens before the disable hooks, mirroring OnEnable, where registration
        // comes first.
        RemoveFromUpdateManager();
        OnDisableBoth();
        OnDisableRun();
    }

    protected void OnDestroy()
    {
        OnDestroyBoth();
        OnDestroyRun();
    }

    protected void OnValidate()
    {
    }

    protected void OnApplicationQuit()
    {
        OnApplicationQuitBoth();
        OnApplicationQuitRun();
    }

    protected virtual void AwakeRun()
    {

    }

    protected virtual void AwakeEdit()
    {

    }

    protected virtual void AwakeBoth()
    {

    }
    
    protected virtual void OnEnableRun()
    {

    }


    protected virtual void OnEnableEdit()
    {

    }

    protected virtual void OnEnableBoth()
    {

    }


    protected virtual void StartRun()
    {

    }

    protected virtual void StartEdit()
    {

    }

    protected virtual void StartBoth()
    {

    }

    protected virtual void FixedUpdateRun()
    {

    }

    protected virtual void FixedUpdateEdit()
    {

    }

    protected virtual void FixedUpdateBoth()
    {

    }

    protected virtual void UpdateRun()
    {

    }

    protected virtual void UpdateEdit()
    {

    }

    protected virtual void UpdateBoth()
    {

    }

    protected virtual void LateUpdateRun()
    {

    }

    protected virtual void LateUpdateEdit()
    {

    }

    protected virtual void LateUpdateBoth()
    {

    }

    protected virtual void OnDisableRun()
    {

    }

    protected virtual void OnDisableEdit()
    {

    }

    protected virtual void OnDisableBoth()
    {

    }

    protected virtual void OnDestroyRun()
    {

    }

    protected virtual void OnDestroyEdit()
    {

    }

    protected virtual void OnDestroyBoth()
    {

    }

    protected virtual void OnValidateEdit()
    {

    }

    protected virtual void OnApplicationQuitRun()
    {

    }

    protected virtual void OnApplicationQuitEdit()
    {

    }

    protected virtual void OnApplicationQuitBoth()
    {

    }

    protected virtual void OnUpdateFirstRun()
    {

    }
    
}
