/*
 * Fills a scroll view with quest rows through a step machine run from Update. INIT destroys any
 * rows held in infolist. LOADLIST adds one QuestInfo row for each testData entry, with fixed
 * difficulty, cost and five reward items, then lays out the grid and resets the scroll. IDOL does
 * nothing after that. CentarItem scrolls to a given row.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuestInfoList : MonoBehaviour
{
    private enum STEP
    {
        INIT = 0,
        LOADLIST,
        IDOL,
    }

    /// <summary>
    /// Nothing sets the step back to INIT, so the list is built once for each component instance.
    /// </summary>
    private STEP step = STEP.INIT;

    private UIScrollView scrollView;

    public int fas;
    private string[] testData = {
        "クエスト1",  
        "クエスト2",  
        "クエスト3",  
        "クエスト4",
        "クエスト5",
    };

    private List<GameObject> infolist = new List<GameObject>();

    // Use this for initialization
    void Start()
    {
        scrollView = (UIScrollView)this.GetComponent("UIScrollView");
    }

    void OnEnable()
    {
        UIGrid grid = (UIGrid)this.GetComponent("UIGrid");
        // Re-lays out the rows when the object is enabled again; on the first enable no rows exist
        // yet.
        if(grid)
        {
            grid.Reposition();
        }
    }

    // Update is called once per frame
    void Update()
    {
        switch (step)
        {
            case STEP.INIT:
                // 行をクリア
                foreach (GameObject obj in infolist)
                {
                    Destroy(obj);
                }

                step = STEP.LOADLIST;
                break;

            case STEP.LOADLIST:
                foreach (string info in testData)
                {
                    // The row prefab comes through ResourceManager, and AddChild places the
                    // instance under this object.
                    GameObject questInfo = NGUITools.AddChild(this.gameObject, (GameObject)SingletonMonoBehaviour<ResourceManager>.instance.getResource("Prefab/Menu/QuestSelect/QuestInfo", "Page", true, null));
                    questInfo.transform.parent = this.gameObject.transform;

                    QuestInfo qi =(QuestInfo)questInfo.GetComponent("QuestInfo");
                    if(qi)
                    {
                        // Written before the row's Start, so its Reflesh picks these values up.
                        qi.questData.questName = info;
                        qi.questData.questDifical = "A";
                        qi.questData.questCost = "-500";
                        for (int i = 0; i < 5; i++ )
                        {
                            qi.questData.getItem.Add("test");
                        }
                    }

                    infolist.Add(questInfo);
                }

                UIGrid grid = (UIGrid)this.GetComponent("UIGrid");
                if(grid)
                {
                    grid.Reposition();
                }
                // scrollView is assigned in Start, which runs before this object's first Update,
                // and it must be present here.
                scrollView.ResetPosition();

                step = STEP.IDOL;
                break;

            case STEP.IDOL:
                break;

            default:
                break;
        }

    }

    public void CentarItem(GameObject info)
    {
        int index = infolist.IndexOf(info);
        // The drag amount is index over count, so with 5 rows index 2 gives 0.4 and the last row
        // gives 0.8.
        scrollView.SetDragAmount(1.0f / infolist.Count * index, 0, true);
    }
}
