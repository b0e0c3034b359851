/*
 * Holds the tuning values for one attack action, such as motion and reaction scales, knockback,
 * blow-off, guard break and skill gauge gain, as a serializable value type. The constructor fills
 * them with neutral defaults.
 */
using UnityEngine;

[System.Serializable]
public struct ActionFactor {
    public static readonly ActionFactor defaultValue = new ActionFactor(string.Empty);

    public string action_name;
    public float attack_motion;
    public float reaction;
    public bool downPermit;
    public Vector2 blowOffParam;
    public float blowOffTime;
    public bool guardBreak;
    public float skill_gauge_up;
    public float knock_back_move;
    public float knock_back_time;
    public DmgBlownType blownType;

    public bool rapidStun;

    public ActionFactor(string _action_name) {
        this.action_name = _action_name;
        this.attack_motion = 1;
        this.reaction = 1;
        this.downPermit = false;
        this.blowOffParam = Vector2.zero;
        this.blowOffTime = 0;
        this.guardBreak = false;
        this.skill_gauge_up = 1;
        this.knock_back_move = 0.5f;
        this.knock_back_time = 0.1f;
        this.blownType = DmgBlownType.normal;
        this.rapidStun = false;
    }

    /// <summary>
    /// Only a null action_name counts as invalid. So default(ActionFactor) is invalid, while
    /// defaultValue and any instance built with a non-null name are valid.
    /// </summary>
    public bool isValid {
        get {
            return action_name != null;
        }
    }
}
