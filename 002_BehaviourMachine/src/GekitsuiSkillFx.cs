/*
 * Aura skill pair with no behaviour of its own: the child only forwards OnEnable and OnDisable to
 * its base.
 */
using UnityEngine;

public class GekitsuiChildSkillFx : ArmAuraCommonChildSkillFx {

    #region Method

    protected override void OnEnable() {
        base.OnEnable();
    }

    protected override void OnDisable() {
        base.OnDisable();
    }

    #endregion Method
}

public class GekitsuiSkillFx : ArmAuraCommonSkillFx {

}
