/*
 * Displays one quest row. QuestData holds the name, difficulty and cost text, the reward list and
 * the new and complete flags. Reflesh copies them into whichever labels, marks and icons are
 * assigned, skipping unassigned ones. Start calls Reflesh once, so data changed later needs
 * another Reflesh.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuestInfo : MonoBehaviour
{
    public class QuestData
    {
        public string questName;
        public string questDifical;
        public string questCost;

        /// <summary>
        /// Reflesh uses only the count of this list; the strings themselves are never shown.
        /// </summary>
        public List<string> getItem = new List<string>();

        public bool isNew;
        public bool isComplete;
    }

    public UILabel questNameLabel;
    public UILabel questDificalLabel;
    public UILabel questCostLabel;

    public GameObject isNewMark;
    public GameObject isCompleteMark;

    public GameObject[] getItemIcon;

    public QuestData questData = new QuestData();

    // Use this for initialization
    void Start()
    {
        // Because this runs at Start, data written right after instantiation, as QuestInfoList
        // does, appears without an extra call.
        Reflesh();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Reflesh()
    {
        if (questNameLabel)
        {
            questNameLabel.text = questData.questName;
        }

        if (questDificalLabel)
        {
            questDificalLabel.text = questData.questDifical;
        }

        if (questCostLabel)
        {
            questCostLabel.text = questData.questCost;
        }

        if (isNewMark)
        {
            isNewMark.SetActive(questData.isNew);
        }

        if (isCompleteMark)
        {
            isCompleteMark.SetActive(questData.isComplete);
        }

        // Icons are shown for the first getItem.Count slots, so 2 items with 5 slots shows slots 0
        // and 1 and hides 2 to 4; items beyond the slot count are ignored.
        for(int i = 0; i < getItemIcon.Length; i++)
        {
            if(getItemIcon[i])
            {
                if(questData.getItem.Count > i)
                {
                    getItemIcon[i].SetActive(true);
                }
                else
                {
                    getItemIcon[i].SetActive(false);
                }
            }
        }
    }
}
