/*
 * Equipment-preview camera that places itself each LateUpdate from _V3ViewPos and _CameraSize,
 * values written by PreviewCameraPos or PreviewCameraRect. On its first update it moves its parent
 * hierarchy to the EQUIP_PREVIEW layer, saves the parent's angles and zeroes its Y rotation. It
 * also hides the local player's skeleton and shows it again through a delayed callback that fades
 * all slots in from zero alpha. On disable it restores the Default layer and the saved angles.
 */
using UnityEngine;

public class PreviewCamera : DefaultManagedExecInEdit
{
    //=ref
    GameObject _GoHpBar;
    GameObject _GoShadow;

    //==param
    public Vector3 _V3ViewPos;
    public Vector3 _V3WorldPos;
    public Vector3 _V3LocalPos;

    public Vector3 _V3AngleOri;

    public float _CameraSize;

    protected override void OnUpdateFirstRun()
    {
        base.OnUpdateFirstRun();

        // Without both a parent and a grandparent, setup is skipped and _V3AngleOri keeps its
        // previous value.
        if (!transform.parent)
            return;

        if (!transform.parent.parent)
            return;

        transform.parent.gameObject.SetLayerRecursively(LayerMask.NameToLayer("EQUIP_PREVIEW"));

        _V3AngleOri = transform.parent.eulerAngles;
        transform.parent.SetEulerAnglesY(0);

        PlayerCharacter.LocalPlayer.SkeletonRenderEnable = false;

        GameCoreRoot.instance.WaitThenCallbackRoutine(5, () =>
        {
            PlayerCharacter.LocalPlayer.SkeletonRenderEnable = true;
            PlayerCharacter.LocalPlayer.slotAlphaController.SetAlphaAll(0);
            PlayerCharacter.LocalPlayer.slotAlphaController.SetFadeAll(Color.white, 0.25f);
        });
    }

    protected override void OnDisableRun()
    {
        base.OnDisableRun();

        if (_GoShadow)
        {
            _GoShadow.SetActive(true);
        }

        transform.parent.gameObject.SetLayerRecursively(LayerMask.NameToLayer("Default"));
        transform.parent.eulerAngles = _V3AngleOri;
    }

    protected override void LateUpdateRun()
    {
        UpdatePos();
    }

    public void UpdatePos()
    {
        GetComponent<Camera>().orthographicSize = _CameraSize;
  
        // Subtracting from one mirrors the viewport point: (0.25, 0.5, z) becomes (0.75, 0.5, 1 -
        // z). The world point is then turned into this transform's local space and used as its
        // localPosition.
        _V3WorldPos = GetComponent<Camera>().ViewportToWorldPoint(Vector3.one - _V3ViewPos);
        _V3LocalPos = transform.InverseTransformPoint(_V3WorldPos);
        transform.localPosition = _V3LocalPos;
    }
}
