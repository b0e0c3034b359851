/*
 * Declares Body_PanelMission as a UIBody subtype with no members.
 */
using UnityEngine;

public class Body_PanelMission : UIBody {

}
