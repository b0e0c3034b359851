/*
 * A trigger volume that highlights whatever AreaButton enters it, marking it active and filling
 * the detail labels and icon from the button's data, then marks it inactive again when it leaves.
 * Colliders without an AreaButton component are ignored.
 */
using UnityEngine;

public class AreaButtonChanger : MonoBehaviour {

    public UILabel _AreaName;
    public UILabel _LocationName;
    public UILabel _About;
    public UITexture _IconLocation;

    #region UnityMessage

    private void OnTriggerEnter(Collider col) {
        AreaButton data = (AreaButton)col.gameObject.GetComponent("AreaButton");
        if (data) {
            data.ChangeActive(true);
            data.isActive = true;

            // All four detail widgets are written only when the area name label is assigned.
            if (this._AreaName != null) {
                this._AreaName.text = data._Data.name;
                this._LocationName.text = data._Data.location;
                this._About.text = data._Data.about;
                this._IconLocation.mainTexture = GetIconAndName.GetAreaLocationIcon(data.areaId.ToInt());
            }
        }
    }

    void OnTriggerExit(Collider col) {
        AreaButton data = (AreaButton)col.gameObject.GetComponent("AreaButton");
        if (data) {
            data.ChangeActive(false);
            data.isActive = false;
        }
    }

    #endregion
}
