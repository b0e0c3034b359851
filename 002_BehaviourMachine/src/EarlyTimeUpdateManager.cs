/*
 * Update manager singleton for early updatees; Add looks up or creates the instance, while Remove
 * only uses an existing one.
 */
using UnityEngine;

public class EarlyTimeUpdateManager : UpdateManagerSingleton<EarlyTimeUpdateManager>
{
	public static void Add(IManagedUpdatee aUpdatee)
	{
		if (instance)
		{
			instance.AddImpl(aUpdatee);
		}
	}
	public static void Remove(IManagedUpdatee aUpdatee)
	{
		if (_instance)
		{
			instance.RemoveImpl(aUpdatee);
		}
	}
}
