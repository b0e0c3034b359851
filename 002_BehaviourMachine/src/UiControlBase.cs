/*
 * GetUiControl casts this control to T, giving null when it is not a T.
 */
using UnityEngine;

public class UiControlBase : DefaultManagedExecInEdit
{
	public virtual T GetUiControl<T>() where T : UiControlBase
	{
		return this as T;
	}
}
