/*
 * Randomises a boost move each time its easing is set. Zmove, Xmove and time from BoostAction2 are
 * shifted by random amounts within the Random_ ranges before the base easing is built. OnDisable
 * subtracts the same amounts so the configured values come back. The Zmove shift is limited so the
 * end y stays inside the current movable area.
 */
using UnityEngine;

namespace BehaviourMachine
{
    [NodeInfo(
        category = "Extends/Move/",
        icon = "Animation",
        description = "T"
        )]
    public class ScatterBoostAction : BoostAction2
    {

        public float Random_Xmove = 0.0f;
        public float Random_Zmove = 0.0f;
        public float Random_Timelength = 0.0f;
        private float randomX = 0.0f;
        private float randomZ = 0.0f;
        private float randomT = 0.0f;


        public ScatterBoostAction() { }
        public override void OnEnable()
        {
            base.OnEnable();
        }
        public override void SetEasing()
        {
            Bounds MAB = BackgroundInfo._CurMovableArea;	// Movable Area Bounds.
            randomZ = UnityEngine.Random.Range(-Random_Zmove, Random_Zmove);
            // Clamps the end y to the area's top edge; e.g. top 2, y 1, Zmove 0.5 and randomZ 0.8
            // give 2.3, so randomZ drops by 0.3 to 0.5.
            if (enemy.transform.position.y + Zmove + randomZ > MAB.center.y + MAB.size.y / 2.0f) {						// Evaluate Upper End.
                randomZ -= enemy.transform.position.y + Zmove +randomZ - (MAB.center.y + MAB.size.y / 2.0f);
            }
            // The same correction against the bottom edge raises randomZ so the end y sits exactly
            // on that edge.
            if (enemy.transform.position.y + Zmove + randomZ < MAB.center.y - MAB.size.y / 2.0f) {                      // Evaluate Lower End.
                randomZ -= enemy.transform.position.y + Zmove +randomZ -  (MAB.center.y - MAB.size.y / 2.0f);
            }
            Zmove += randomZ;
            
            
            
            
            randomX = UnityEngine.Random.Range(-Random_Xmove, Random_Xmove);
            Xmove +=randomX;
            randomT = UnityEngine.Random.Range(-Random_Timelength, Random_Timelength);
            time += randomT;
            base.SetEasing();

        }
        /// <summary>
        /// Only the offsets from the latest SetEasing are undone, so SetEasing must run once per
        /// activation for the values to return exactly.
        /// </summary>
        public override void OnDisable() {
        
            base.OnDisable();
            Zmove -= randomZ;
            Xmove -= randomX;
            time -= randomT;
        }
        public override Status Update()
        {
            return base.Update();
        }
    }
}
