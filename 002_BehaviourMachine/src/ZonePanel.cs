/*
 * Keeps its zone map's visitPanel flag in step with its own activation: enabling sends true and
 * disabling sends false. SetActive sends the value again after toggling, so a real change reaches
 * visitPanel twice.
 */
using UnityEngine;

public class ZonePanel : SingletonMonoBehaviour<ZonePanel>
{
    public ZoneManager zoneMap;
    public GameObject startMarker;
    public GameObject BossMarker;
    public GameObject PlayerMarker;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }


    public void SetActive(bool value)
    {
        this.gameObject.SetActive(value);
        zoneMap.visitPanel(value);
    }


    public void OnEnable()
    {
        zoneMap.visitPanel(true);
    }

    public void OnDisable()
    {
        zoneMap.visitPanel(false);
    }

    public void setPlayerMarker(Vector3 point)
    {
        PlayerMarker.transform.localPosition = point;
    }

}
