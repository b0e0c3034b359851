/*
 * On every Update, sets each non-null object in Item active or inactive according to Setbool. It
 * always returns Running, so the value is applied again on each tick.
 */
using UnityEngine;

namespace BehaviourMachine
{
    /// <summary>
    /// リスト内にあるゲームオブジェクトのアクティブをSetboolに切り替える
    /// </summary>
    [NodeInfo(
           category = "Extends/Action/"
             )]
    public class AllSetActive : CharacterAction
    {
        //Refarence Element
        public GameObject[] Item;
        public bool Setbool;

        public AllSetActive() { }

        public override Status Update()
        {
            for (int i = 0; i < Item.Length; i++)
            {
                // Empty slots in the array are skipped.
                if (Item[i] != null)
                {
                    Item[i].SetActive(Setbool);
                }
            }

            return Status.Running;
        }
    }
}
