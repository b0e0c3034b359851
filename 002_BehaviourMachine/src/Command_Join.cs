/*
 * Waits until every chain on the forks objects has no command left running. OnInit finds the first
 * command on each fork object, the same one StartCommandChain starts. LateUpdate follows each
 * chain through nextCommand and sets finished once no command reports isRunning, and OnRun then
 * ends the Join.
 */
using UnityEngine;

//分岐先のコマンドの最終コマンドが終了するまで待つコマンド
public class Command_Join : CommandCompornent
{
	[Tooltip("終了を待つ分岐先")]
	public GameObject[] forks;
	private CommandCompornent[] firsts;
	private bool finished = false;

	public override bool OnInit()
	{
		if (forks == null || forks.Length == 0)
		{
			Debug.LogError("forks are null or empty.", this.gameObject);
			return true;
		}

		finished = false;
		firsts = new CommandCompornent[forks.Length];
		for (int i = 0, n = forks.Length; i < n; ++i)
		{
			GameObject fork = forks[i];

			Component[] cmps = fork.GetComponents<Component>();
			for (int j = 0, m = cmps.Length; j < m; ++j)
			{
				CommandCompornent cmp = cmps[j] as CommandCompornent;
				if (cmp)
				{
					// Only the first command per object is kept, matching the chain head; an
					// object without commands leaves a null entry, which the walk in LateUpdate
					// skips.
					firsts[i] = cmp;
					break;
				}
			}
		}
		return false;
	}

	public override bool OnRun()
	{
		return finished;
	}

	void LateUpdate()
	{
		if (firsts == null)
			return;

		if (!finished)
		{
			// 各分岐先のコマンドチェインに実行中のものが残っているか調べる
			for (int i = 0, n = firsts.Length; i < n; ++i)
			{
				for (CommandCompornent cmp = firsts[i]; cmp; cmp = cmp.nextCommand)
				{
					if (cmp.isRunning)
						return;
				}
			}

			// Set in LateUpdate, after this frame's Update, so OnRun sees it on the following
			// frame.
			finished = true;
		}
	}
}
