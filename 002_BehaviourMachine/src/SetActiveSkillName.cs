/*
 * Component on an active-skill popup that writes the skill name into its label.
 */
using UnityEngine;

public class SetActiveSkillName : MonoBehaviour
{
    public UILabel skillNameLabel;


    public void SetSkillName(string skillName) {
        skillNameLabel.text = skillName;
    }
}
