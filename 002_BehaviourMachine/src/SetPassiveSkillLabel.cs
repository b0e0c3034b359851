/*
 * A passive-skill popup that shows a name and optional level, rises by moveY over 0.8 s, fades
 * both labels out so the fade ends at moveTime, and deactivates itself when the rise ends.
 */
using UnityEngine;

public class SetPassiveSkillLabel : LordaVik {
    public UILabel passiveSkillLvLabel;
    public UILabel passiveSkillNameLabel;

    public LeanTweenType moveTweenType;
    public float moveTime;
    public float moveY;


    private void OnEnable() {
        // Font sizes are reset on every enable because instances are reused from a pool.
        passiveSkillNameLabel.fontSize = 18;
        passiveSkillLvLabel.fontSize = 30;
    }

    public void SetPassiveSkillLvNameLabel(string passiveSkillName, string passiveSkillLv) {
        passiveSkillLvLabel.alpha = 1f;
        passiveSkillNameLabel.alpha = 1f;

        // A null or empty level leaves that label blank; "3" shows as "Lv3".
        passiveSkillLvLabel.text = (!string.IsNullOrEmpty(passiveSkillLv)) ? "Lv" + passiveSkillLv : string.Empty;
        passiveSkillNameLabel.text = passiveSkillName;

        var alphaChangeTime = 0.2f;
        LeanTween.value(gameObject, (val) => {
            passiveSkillLvLabel.alpha = val;
            passiveSkillNameLabel.alpha = val;
        }, 1f, 0f, alphaChangeTime).setDelay(this.moveTime - alphaChangeTime);

        LeanTween.moveLocalY(gameObject, this.transform.localPosition.y + moveY, 0.8f).setEase(moveTweenType).setOnComplete(() => {
            gameObject.SetActive(false);
        });
    }

    private void OnDisable() {
        LeanTween.cancel(gameObject);
    }
}
