/*
 * An empty UIBody subclass that adds no members.
 */
using UnityEngine;

public class Body_EquipComposition : UIBody {

}
