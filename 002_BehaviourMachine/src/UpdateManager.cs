/*
 * Holds a list of updatees and forwards Unity's Update, FixedUpdate and LateUpdate to each one's
 * managed counterpart, in registration order. Each pass iterates a snapshot copied into a reused
 * second list, so removals or additions during dispatch take effect on the next pass. An updatee
 * removed mid-pass is still called in that pass.
 */
using UnityEngine;
using System.Collections.Generic;

public class UpdateManager : MonoBehaviour
{
	List<IManagedUpdatee> updateeList = new List<IManagedUpdatee>();
	List<IManagedUpdatee> temporaryUpdateeList = new List<IManagedUpdatee>();

	protected void AddImpl(IManagedUpdatee aUpdatee)
	{
		// The Contains check keeps each updatee in the list at most once, so it is called once per
		// pass.
		if (!updateeList.Contains(aUpdatee))
		{
			updateeList.Add(aUpdatee);
		}
	}
	protected void RemoveImpl(IManagedUpdatee aUpdatee)
	{
		updateeList.Remove(aUpdatee);
	}

	virtual protected void Awake()
	{
		if (Application.isPlaying)
		{
			// Lists start empty on entering play mode; in edit mode Awake leaves them as they are.
			updateeList.Clear();
			temporaryUpdateeList.Clear();
		}
	}

	protected void Update()
	{
		// managedUpdate中にmananger等から制御が移り UM.Remove() でlistの要素数が変更されてしまうかもしれないので、一旦複製する
		temporaryUpdateeList.Clear();
		temporaryUpdateeList.AddRange(updateeList);
		for (int i = 0, imax = temporaryUpdateeList.Count; i < imax; ++i)
		{
			var behaviour = temporaryUpdateeList[i];
			behaviour.ManagedUpdate();
		}
	}
	protected void FixedUpdate()
	{
		// managedUpdate中にmananger等から制御が移り UM.Remove() でlistの要素数が変更されてしまうかもしれないので、一旦複製する
		temporaryUpdateeList.Clear();
		temporaryUpdateeList.AddRange(updateeList);
		for (int i = 0, imax = temporaryUpdateeList.Count; i < imax; ++i)
		{
			var behaviour = temporaryUpdateeList[i];
			behaviour.ManagedFixedUpdate();
		}
	}
	protected void LateUpdate()
	{
		// managedUpdate中にmananger等から制御が移り UM.Remove() でlistの要素数が変更されてしまうかもしれないので、一旦複製する
		temporaryUpdateeList.Clear();
		temporaryUpdateeList.AddRange(updateeList);
		for (int i = 0, imax = temporaryUpdateeList.Count; i < imax; ++i)
		{
			var behaviour = temporaryUpdateeList[i];
			behaviour.ManagedLateUpdate();
		}
	}
}
