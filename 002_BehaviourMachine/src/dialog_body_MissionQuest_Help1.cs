/*
 * MonoBehaviour with no members; it adds no behaviour of its own.
 */
using UnityEngine;

public class dialog_body_MissionQuest_Help1 : MonoBehaviour
{
	
}
