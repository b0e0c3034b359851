/// <summary>
/// Event ids of the chimera boss's child state machine (bounce, return and push-out moves).
/// </summary>
public enum GlobalEvent
{
	_BounceMiddle = 1001,
	_ReturnToCenter = 1002,
	_PushOutWall = 1003,
	_PushOutWallAltAfter = 1004,
	_MoveToCoverInsideFront = 1005,
}
