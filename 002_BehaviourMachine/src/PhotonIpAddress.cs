/*
 * Chooses the Photon master server for the current build type and writes it, with a fixed port and
 * the inspector-selected hosting option, into PhotonNetwork.PhotonServerSettings each time the
 * object enables at run time. Any code that connects through those settings depends on this having
 * run first.
 */
using UnityEngine;

public class PhotonIpAddress : SingletonExecInEdit<PhotonIpAddress>
{
	const string DEVELOP_IP  = "master.dev.example";
	const string STAGE0_IP   = "master.stage0.example";
	const string STAGE1_IP   = "master.dev.example";
	const string STAGE2_IP   = "master.stage2.example";
	const string STAGE3_IP   = "master.dev.example";

	const string RELEASE_IP = "master.release.example";
	const int PORT = 5058;

    public const string AUTH_PASSWORD = "AUTH_PASSWORD_PLACEHOLDER";

    public ServerSettings.HostingOption _HostType = ServerSettings.HostingOption.PhotonCloud;

	public PhotonIpAddress(){
	}

	public string ipAddress{
		get{
			// Develop builds and the stage1 and stage3 builds all resolve to the develop host,
			// while stage0, stage2 and release each have their own. A build type not listed falls
			// through to null.
			switch( BuildEnvironment.buildType ){
			case BuildType.develop0:
			case BuildType.develop1:
			case BuildType.develop2:
			case BuildType.develop3:	return DEVELOP_IP;
			case BuildType.stage0:		return STAGE0_IP;
			case BuildType.stage1:		return DEVELOP_IP;
			case BuildType.stage2:		return STAGE2_IP;
			case BuildType.stage3:		return DEVELOP_IP;
			case BuildType.release:		return RELEASE_IP;
			}
			return null;
		}
	}

	 int port{
		get{
			return PORT;
		}
	}

	protected override void AwakeEdit() {
		// Renames the object and resets its position so the singleton has a predictable identity
		// in the scene.
		base.name = "PhotonIpAddress";
		transform.position = Vector3.zero;
	}

    protected override void OnEnableRun()
    {
        PhotonNetwork.PhotonServerSettings.ServerAddress = ipAddress;
        PhotonNetwork.PhotonServerSettings.ServerPort = port;

        PhotonNetwork.PhotonServerSettings.HostType = _HostType;

        // The labels are only added when a DebFuncManager exists, so builds without it skip them.
        if (SingletonExecInEditNoLateUpdate<DebFuncManager>.hasInstance)
        {
            SingletonExecInEditNoLateUpdate<DebFuncManager>.instance.GUILabelAdd("PhotonIpAddress = " + ipAddress);
            SingletonExecInEditNoLateUpdate<DebFuncManager>.instance.GUILabelAdd("MyIpAddress = " + Network.player.ipAddress);
        }
    }
}
