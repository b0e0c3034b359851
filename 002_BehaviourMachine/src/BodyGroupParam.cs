/*
 * Holds the _SuperArmor flag that every BodyGroup requires alongside itself.
 */
using UnityEngine;

public class BodyGroupParam : MonoBehaviour
{
	public bool _SuperArmor;
	
	void Start ()
	{
		
	}
	
	void Update ()
	{
	
	}
}
