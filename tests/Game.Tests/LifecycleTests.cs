using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The project's lifecycle base classes, routed by the player loop.</summary>
public class LifecycleTests : Host
{
	public class Probe : SingletonExecInEdit<Probe>
	{
		public readonly List<string> calls = new List<string>();
		protected override void AwakeRun() { base.AwakeRun(); calls.Add("Awake"); }
		protected override void StartRun() { calls.Add("Start"); }
		protected override void UpdateRun() { calls.Add("Update"); }
		protected override void LateUpdateRun() { calls.Add("LateUpdate"); }
		protected override void OnDestroyRun() { base.OnDestroyRun(); calls.Add("Destroy"); }
	}

	[Fact]
	public void SingletonExecInEditRoutesTheLoopsMessagesAndKeepsOneInstance()
	{
		var probe = new GameObject("probe").AddComponent<Probe>();
		PlayerLoop.Frame();
		Assert.Equal(new[] { "Awake", "Start", "Update", "LateUpdate" }, probe.calls);
		Assert.Same(probe, Probe.instance);

		// A second copy is removed at the end of its frame; the first stays the instance.
		var copy = new GameObject("copy").AddComponent<Probe>();
		PlayerLoop.Frame();
		Assert.True(copy == null);
		Assert.Same(probe, Probe.instance);

		Object.Destroy(probe.gameObject);
		PlayerLoop.Frame();
		Assert.False(Probe.hasInstance);
	}
}
