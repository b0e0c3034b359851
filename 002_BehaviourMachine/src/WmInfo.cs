using UnityEngine;
using System.Linq;
using System.Text;


[ExecuteInEditMode]
public class WmInfo: MonoBehaviour
{
	public float m_FontSizeBase = 15.175f;

	void Start()
	{
		useGUILayout = false;
	}

	void OnGUI()
	{
		if (Application.isPlaying == true)
		{
			drawStats();
		}
	}

	void drawStats()
	{
		var sb = new StringBuilder ();

		var assetInfo = string.Empty;
	#if BUILD_RELEASE
		assetInfo = "Enable Build Environment : BUILD_RELEASE";
		sb.Append(assetInfo).AppendLine();
		assetInfo = "Buildname : " + BuildEnvironment.Buildname;
		sb.Append(assetInfo).AppendLine();
		assetInfo = "BUNDLE_VERSION : " + BuildEnvironment.BUNDLE_VERSION;
		sb.Append(assetInfo).AppendLine();
		assetInfo = "BUNDLE_VERSION_CODE : " + BuildEnvironment.BUNDLE_VERSION_CODE;
		sb.Append(assetInfo).AppendLine();
		assetInfo = "BUILD_NO : " + BuildEnvironment.BUILD_NO;
		sb.Append(assetInfo).AppendLine();


	#elif BUILD_DEVELOPMENT
		assetInfo = "Enable Build Environment : BUILD_DEVELOPMENT";
		sb.Append(assetInfo).AppendLine();
		assetInfo = "Buildname : " + BuildEnvironment.Buildname;
		sb.Append(assetInfo).AppendLine();
		assetInfo = "BUNDLE_VERSION : " + BuildEnvironment.BUNDLE_VERSION;
		sb.Append(assetInfo).AppendLine();
		assetInfo = "BUNDLE_VERSION_CODE : " + BuildEnvironment.BUNDLE_VERSION_CODE;
		sb.Append(assetInfo).AppendLine();
		assetInfo = "BUILD_NO : " + BuildEnvironment.BUILD_NO;
		sb.Append(assetInfo).AppendLine();

	#endif

		assetInfo = "ProductName : " + BuildEnvironment.productName;
		sb.Append(assetInfo).AppendLine();
		assetInfo = "PhotonIpAddress : " + PhotonIpAddress.instance.ipAddress;
		sb.Append(assetInfo).AppendLine();



		if (PhotonNetwork.room != null)
		{
			assetInfo = "Room Name : " + PhotonNetwork.room.name;
			sb.Append(assetInfo).AppendLine();
		}
		if (TownScene.instance != null) {
			assetInfo = "Room Properties : " + TownScene.instance.roomProperties;
			sb.Append(assetInfo).AppendLine();

			assetInfo = "Room PhotonJoinRetryCount : " + TownScene.instance.PhotonJoinRetryCount;
			sb.Append(assetInfo).AppendLine();
		}

		var lines = sb.ToString().ToList().Where(c => c.Equals('\n')).Count();

		GUI.matrix = Matrix4x4.TRS(Vector3.zero,Quaternion.identity, new Vector3(Screen.width/600f, Screen.height/400f, 1)); // 스케일 조정

		GUI.Box (new Rect(105, 130, 310, (int) (m_FontSizeBase * lines) + 5), string.Empty);
		GUI.Label(new Rect(110, 130, Screen.width, Screen.height), sb.ToString());
	}

}
