using UnityEngine;

public class PanelScene : MonoBehaviour
{

    private GameObject mUIRoot;
    public GameObject MainPanel;

    // Use this for initialization
    void Start()
    {

    }

    void Awake()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Once a root is given, MainPanel moves under it before this object is destroyed, so
        // MainPanel survives.
        if(mUIRoot)
        {
            MainPanel.transform.parent = mUIRoot.transform;
            Destroy(this.gameObject);
        }

    }

    public void setUIRoot(GameObject ui_root)
    {
        mUIRoot = ui_root;
    }
}
