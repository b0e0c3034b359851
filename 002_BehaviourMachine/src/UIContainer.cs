/*
 * Distinct component type over UIBtnJack2 that adds no members of its own.
 */
using UnityEngine;

public class UIContainer : UIBtnJack2
{	
}
