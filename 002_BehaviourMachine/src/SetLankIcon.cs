/*
 * Shows a rank badge: Start hides the three group objects, and SetLank turns on one group plus one
 * letter object.
 */
using UnityEngine;

public class SetLankIcon : MonoBehaviour
{
    public GameObject lankDE;
    public GameObject lankBC;
    public GameObject lankSA;

    public GameObject sLank;
    public GameObject aLank;
    public GameObject bLank;
    public GameObject cLank;
    public GameObject dLank;
    public GameObject eLank;

    // Use this for initialization
    void Start()
    {
        lankDE.SetActive(false);
        lankBC.SetActive(false);
        lankSA.SetActive(false);
    }
    public void SetLank(int lank)
    {
        // Values 0 and 1 show the DE group with E or D, 2 and 3 the BC group with C or B, and 4
        // and 5 the SA group with A or S; other values change nothing.
        switch (lank)
        {
            case 0: lankDE.SetActive(true); eLank.SetActive(true); break;
            case 1: lankDE.SetActive(true); dLank.SetActive(true); break;
            case 2: lankBC.SetActive(true); cLank.SetActive(true); break;
            case 3: lankBC.SetActive(true); bLank.SetActive(true); break;
            case 4: lankSA.SetActive(true); aLank.SetActive(true); break;
            case 5: lankSA.SetActive(true); sLank.SetActive(true); break;

            default: break;
        }
    }
}
