/*
 * Declares an empty UI part that adds nothing to UIParts2.
 */
using UnityEngine;

public class parts_rankng_npc : UIParts2 {

}
