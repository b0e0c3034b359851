/*
 * Shows either the new icon or the complete icon on a quest button and turns the other off;
 * neither call hides both.
 */
using UnityEngine;

public class QuestButton : MonoBehaviour
{
    public GameObject newIcon;
    public GameObject compIcon;

    public void SetNewIcon()
    {
        newIcon.SetActive(true);
        compIcon.SetActive(false);

    }

    public void SetCompIcon()
    {
        newIcon.SetActive(false);
        compIcon.SetActive(true);

    }
}
