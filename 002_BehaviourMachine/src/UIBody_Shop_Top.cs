// --------------------------------
// Namespace
// --------------------------------
using UnityEngine;


/// <summary>
/// Empty UIBody subclass; all behaviour is inherited from UIBody.
/// </summary>
public class UIBody_Shop_Top : UIBody
{
}
