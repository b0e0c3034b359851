/*
 * Empty MonoBehaviour subclass from which DefaultManagedExecInEdit derives.
 */
using UnityEngine;

public class LordaVik : MonoBehaviour
{

}
