/*
 * Singleton that returns the first listed dialog effect whose exact runtime type is T; First
 * throws when none matches.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class DialogDispatcher : SingletonMonoBehaviour<DialogDispatcher>
{
	public List<BaseDialogEffect> _Dialogs;

	public T GetDialogEff<T>() where T : BaseDialogEffect
	{
		return (T)_Dialogs.Where(eff=>eff.GetType() == typeof(T)).First();
	}
}
