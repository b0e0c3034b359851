/*
 * Declares a UI body type that adds nothing to UIBody.
 */
using UnityEngine;

public class Body_Option : UIBody 
{

}
