/*
 * Plays one of three animator states, Critical, Miss or Weak, and activates the object first if it
 * is inactive. This lets the effect play again after something hides it.
 */
using UnityEngine;

public class CriticalMissFx : LordaVik
{
	public Animator _FxAnim;
	
	public void StartCritical()
	{
		if(!this.gameObject.activeSelf)
		{
			this.gameObject.SetActive(true);
		}
		
		this._FxAnim.Play("Critical");

	}
	
	public void StartMiss()
	{
		if(!this.gameObject.activeSelf)
		{
			this.gameObject.SetActive(true);
		}
		
		this._FxAnim.Play("Miss");
	}

	public void StartWeakpoint()
	{
		if(!this.gameObject.activeSelf)
		{
			this.gameObject.SetActive(true);
		}
		
		this._FxAnim.Play("Weak");
	}
}
