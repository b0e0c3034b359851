/*
 * Declares an empty UIBody subclass with no fields or methods of its own.
 */
using UnityEngine;

public class Body_Shop : UIBody
{
}
