using System;
using System.Collections.Generic;
using UnityEngine;

using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>
/// Photon sync of one battle character (on the player seed, or on the enemy itself). The owner
/// writes the position of this object (as a FixedVector3), the character's facing, HP and state
/// each serialize; the other clients ease the object to the received position and take over the
/// facing, HP and each new state, unless noSynchro lets a local script move the character. It also
/// carries the character's init data to the other clients and registers the fixed-point types.
/// </summary>
public class NetworkCharacter : Photon.MonoBehaviour
{
	// Photon type codes of the game's fixed-point types (sent in RPCs and in the stream).
	private const byte FIXED_TYPE_CODE = (byte)'F';
	private const byte FIXED_VECTOR2_TYPE_CODE = (byte)'X';
	private const byte FIXED_VECTOR3_TYPE_CODE = (byte)'Y';
	// Gaps above this are jumped instead of eased.
	private const float SNAP_DISTANCE = 5.0f;
	private const float EASE_SPEED = 10.0f;

	public BattleCharacter _character;
	public Dictionary<string, object> _InitData;

	/// <summary>
	/// While set, received positions are not applied, so a local script can move the character.
	/// </summary>
	public bool noSynchro;
	/// <summary>
	/// Set when the owner reports the end of its stage transition.
	/// </summary>
	public bool isRequestedLetNoSynchroBeFalse;
	public bool charaInitialized;
	public bool serializeViewStarted;
	public bool posInit;
	public bool showDress = true;

	/// <summary>
	/// Raised each time a first position is taken after posInit was cleared.
	/// </summary>
	public event Action PositionInitEvent;

	private bool _hasRemotePosition;
	private Vector3 _correctPosition;
	private int _correctDirection;
	private float _correctHp;
	private bool _hasRemoteHp;
	private string _remoteState;
	private string _appliedState;

	/// <summary>
	/// Teaches Photon to carry Fixed, FixedVector2 and FixedVector3 as their raw hundredths, two
	/// bytes an axis.
	/// </summary>
	public static void RegisterCustomType()
	{
		ExitGames.Client.Photon.PhotonPeer.RegisterType(typeof(Fixed), FIXED_TYPE_CODE,
			o => WriteShorts(((Fixed)o).value),
			b => Fixed.Deserialize(ReadShort(b, 0)));
		ExitGames.Client.Photon.PhotonPeer.RegisterType(typeof(FixedVector2), FIXED_VECTOR2_TYPE_CODE,
			o => WriteShorts(((FixedVector2)o).x.value, ((FixedVector2)o).y.value),
			b => FixedVector2.Deserialize(ReadShort(b, 0), ReadShort(b, 2)));
		ExitGames.Client.Photon.PhotonPeer.RegisterType(typeof(FixedVector3), FIXED_VECTOR3_TYPE_CODE,
			o => WriteShorts(((FixedVector3)o).x.value, ((FixedVector3)o).y.value, ((FixedVector3)o).z.value),
			b => FixedVector3.Deserialize(ReadShort(b, 0), ReadShort(b, 2), ReadShort(b, 4)));
	}

	// Big-endian, as Photon writes numbers.
	private static byte[] WriteShorts(params short[] values)
	{
		byte[] bytes = new byte[values.Length * 2];
		for (int i = 0; i < values.Length; i++)
		{
			bytes[i * 2] = (byte)(values[i] >> 8);
			bytes[i * 2 + 1] = (byte)values[i];
		}
		return bytes;
	}

	private static short ReadShort(byte[] bytes, int offset)
	{
		return (short)((bytes[offset] << 8) | bytes[offset + 1]);
	}

	public void ApplyCharacter(BattleCharacter character)
	{
		_character = character;
		PlayerCharacter player = character as PlayerCharacter;
		if (player != null)
		{
			player.showDress = showDress;
		}
	}

	public void UnsetApplying()
	{
		_character = null;
		charaInitialized = false;
	}

	/// <summary>
	/// Forgets the state last taken over and starts easing from where the object is now.
	/// </summary>
	public void ResetTransition()
	{
		_appliedState = null;
		_correctPosition = transform.position;
	}

	public void ResetPosInit()
	{
		posInit = false;
		_hasRemotePosition = false;
	}

	/// <summary>
	/// Drops the received position, for an enemy put back in the pool, so a reused one does not
	/// ease from where the last one was.
	/// </summary>
	public void AbandonRemotePosition()
	{
		_hasRemotePosition = false;
		_hasRemoteHp = false;
		_remoteState = null;
		_correctPosition = transform.position;
	}

	/// <summary>
	/// Keeps the character's init data and, on the owner, sends it to the others (buffered, so
	/// clients joining later get it too). A character already set up is set up again with it.
	/// </summary>
	public void OnInit(Dictionary<string, object> data)
	{
		_InitData = data;
		if (photonView != null && photonView.isMine && !PhotonNetwork.offlineMode)
		{
			photonView.RPC("OnInitRemote", PhotonTargets.OthersBuffered, data, showDress);
		}
		ReapplyInit();
	}

	[PunRPC]
	public void OnInitRemote(Dictionary<string, object> data, bool dress)
	{
		showDress = dress;
		PlayerCharacter player = _character as PlayerCharacter;
		if (player != null)
		{
			player.showDress = dress;
		}
		_InitData = data;
		ReapplyInit();
	}

	/// <summary>The player's level-up effect, shown on every client (PanelResult01.CallLvUpEffect).</summary>
	[PunRPC]
	public void OnLvUpEffect()
	{
		PlayerCharacter player = _character as PlayerCharacter;
		if (player != null)
		{
			player.LvUpEffect();
		}
	}

	/// <summary>The player's new title with its name, shown over the player on every client (parts_exercise_hall_change_title.CallTitleChange).</summary>
	[PunRPC]
	public void OnTitleChange(Dictionary<string, object> data)
	{
		GetComponent<PlayerSeed>().playerName = (string)data["name"];
	}

	[PunRPC]
	public void OnEndOfStageTransition()
	{
		isRequestedLetNoSynchroBeFalse = true;
	}

	private void ReapplyInit()
	{
		PlayerCharacter player = _character as PlayerCharacter;
		if (player != null && charaInitialized)
		{
			player.OnInit(_InitData);
		}
	}

	/// <summary>
	/// Puts this client's character into its Photon player's properties.
	/// </summary>
	public void InitOwnPhotonPlayerProperty()
	{
		Hashtable properties = new Hashtable();
		properties["view_id"] = photonView.viewID;
		properties["user_id"] = UserDataManagerBase.t_user.id;
		PhotonNetwork.player.SetCustomProperties(properties, null, false);
	}

	private void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if (stream.isWriting)
		{
			if (_character == null || !charaInitialized)
			{
				return;
			}
			stream.SendNext(new FixedVector3(transform.position));
			stream.SendNext(_character._direction);
			stream.SendNext(_character._BattleParam != null ? _character._BattleParam.hp : 0f);
			stream.SendNext(_character.CurrentStateName() ?? string.Empty);
			if (!posInit)
			{
				SetPosInit();
			}
		}
		else
		{
			object position = stream.ReceiveNext();
			if (!(position is FixedVector3))
			{
				return;
			}
			serializeViewStarted = true;
			_correctPosition = ((FixedVector3)position).fvalue;
			_correctDirection = (int)stream.ReceiveNext();
			_correctHp = (float)stream.ReceiveNext();
			_hasRemoteHp = true;
			_remoteState = (string)stream.ReceiveNext();
			if (!_hasRemotePosition || !posInit)
			{
				// The first position is taken as is.
				_hasRemotePosition = true;
				if (!noSynchro)
				{
					transform.position = _correctPosition;
				}
				SetPosInit();
			}
		}
	}

	private void SetPosInit()
	{
		posInit = true;
		if (PositionInitEvent != null)
		{
			PositionInitEvent();
		}
	}

	private void Update()
	{
		if (photonView == null || photonView.isMine || !_hasRemotePosition || noSynchro)
		{
			return;
		}

		if (_character != null)
		{
			_character.AdjustMotion(_correctPosition);
		}

		if (Vector3.Distance(transform.position, _correctPosition) > SNAP_DISTANCE)
		{
			transform.position = _correctPosition;
		}
		else
		{
			transform.position = Vector3.Lerp(transform.position, _correctPosition, Time.deltaTime * EASE_SPEED);
		}

		if (_character == null || !charaInitialized)
		{
			return;
		}
		_character._direction = _correctDirection;
		if (_hasRemoteHp && _character._BattleParam != null)
		{
			_character._BattleParam.hp = _correctHp;
		}
		// A state is taken over once, when the owner enters it, so local transitions in between
		// are not undone every frame.
		if (!string.IsNullOrEmpty(_remoteState) && _remoteState != _appliedState)
		{
			_appliedState = _remoteState;
			if (_character.CurrentStateName() != _remoteState)
			{
				_character.StartState(_remoteState);
			}
		}
	}
}
