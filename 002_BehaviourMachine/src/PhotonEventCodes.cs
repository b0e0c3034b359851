/// <summary>
/// Photon event codes of the town room (the chat message is the one ChatController raises).
/// </summary>
public enum PhotonEventCodes : byte
{
	ChatMessageEvent = 100,
	Mentenance = 112,
	LockTownRockMoveCheck = 113,
}
