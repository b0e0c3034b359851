/// もし任意のシーンでローカルユーザーが立てる範囲を制限したい場合はこのコマンドを用いる。
public class TutorialCommand_LockScreen : TutorialCommandCompornent
{
    /// <summary>
    /// Static holder of the active lock; while it is set, later instances leave the background
    /// untouched.
    /// </summary>
    public static TutorialCommand_LockScreen currentLock = null;

    /// <summary>
    /// Values above 1 also let overrideMovableArea replace the movable area.
    /// </summary>
    [UnityEngine.Tooltip("1以上の適当な値を入れてください。0は無効、1はシステム組み込みのその場１画面固定、になります")]
    [UnityEngine.Range(1f, 9f)]
    public int overrideScreenNo = 2;
    [UnityEngine.Tooltip("横幅の最低値は17.2にしてください。それ以下だとカメラがズームしてしまいます。")]
    public UnityEngine.BoxCollider2D overrideMovableArea;

	/// <summary>
	/// Values taken from the background before the override is applied.
	/// </summary>
	[UnityEngine.HideInInspector]
    public int savedScreenNo;
    [UnityEngine.HideInInspector]
    public UnityEngine.BoxCollider2D savedMovableArea;
    [UnityEngine.HideInInspector]
    public BackgroundInfo targetBgInfo;

	public override bool OnInit()
	{
        // Runs only when a background manager exists, the override is positive and no other lock
        // is held.
        if (SingletonExecInEdit<BackgroundManager>.hasInstance && overrideScreenNo > 0 && !currentLock)
        {
            // Uses the added background object's BackgroundInfo when there is one, and otherwise
            // the current object's.
            targetBgInfo = SingletonExecInEdit<BackgroundManager>.instance._CurrentAddObj ? SingletonExecInEdit<BackgroundManager>.instance._CurrentAddObj.GetComponent<BackgroundInfo>() : SingletonExecInEdit<BackgroundManager>.instance._CurrentObj.GetComponent<BackgroundInfo>();

            savedScreenNo = targetBgInfo._Screen;
            savedMovableArea = targetBgInfo._MovableAreaCollider;

            targetBgInfo._Screen = overrideScreenNo;
            // A screen number of 1, or a missing collider, changes only the screen number.
            if (overrideScreenNo > 1 && overrideMovableArea)
            {
                targetBgInfo._MovableAreaCollider = overrideMovableArea;
                // Recomputes the shared movable bounds and copies them into the static rect, so
                // bounds from (-8.6,0) to (8.6,5) give xMin -8.6 and xMax 8.6.
                BackgroundInfo._CurMovableArea = targetBgInfo.GetMovableArea();

                BackgroundInfo._CurMovableRect.xMin = BackgroundInfo._CurMovableArea.min.x;
                BackgroundInfo._CurMovableRect.xMax = BackgroundInfo._CurMovableArea.max.x;
                BackgroundInfo._CurMovableRect.yMin = BackgroundInfo._CurMovableArea.min.y;
                BackgroundInfo._CurMovableRect.yMax = BackgroundInfo._CurMovableArea.max.y;
            }
            currentLock = this;
        }
        // Finishes immediately whether or not the lock was applied.
        return true;
	}

	public override bool OnRun()
	{
		return true;
	}

	public override void OnFinish()
	{
		base.OnFinish();
	}
}
