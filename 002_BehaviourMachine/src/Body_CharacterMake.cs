/*
 * An empty UIBody subclass; every behaviour comes from UIBody.
 */
using UnityEngine;

public class Body_CharacterMake : UIBody
{
}
