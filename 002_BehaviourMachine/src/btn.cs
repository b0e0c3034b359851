/*
 * Debug buttons for network checks, each appending text to the static slog, which Update copies
 * into the UI text every frame. btn1 resolves the host synchronously and tries a TCP connection to
 * port 4520. btn3 connects asynchronously and blocks on a shared event until the callback signals
 * it. btn2 spawns a networked object, btn4 appends a marker and btn5 clears the log.
 */
using UnityEngine;
using System.Net.Sockets;
using System.Net;
using System.Threading;

public class btn : MonoBehaviour
{
	public UnityEngine.UI.Text text;
	/// <summary>
	/// Static, so every instance and the socket callback write to the same log.
	/// </summary>
	public static string slog = "";

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		text.text = slog;
	}

	public void btn1()
	{
		try{
			string hostname;			// 参照する名前
			string hostip = "";
			IPHostEntry host;
			
			// 指定したホスト名のIP情報を取得
			hostname = "master.game-server.example";
			host = Dns.GetHostEntry(hostname);
			
			IPAddress[] addrs = host.AddressList;
			// Only the first resolved address is tried; an empty list leads to the lookup error
			// below.
			if (addrs.Length > 0) hostip = addrs[0].ToString();
			
			// 表示
			if (string.IsNullOrEmpty(hostip))
			{
				slog = slog + "lookup error:\n";
			}
			else
			{
				int port = 4520;
				// The constructor connects synchronously and throws on failure, which the catch
				// logs with its message.
				TcpClient tcp = new TcpClient(hostip, port);
				if (tcp.Connected)
				{
					slog = slog + "Connected:" + hostip + "\n";
					tcp.Close();
				}
				else
				{
					slog = slog + "だめぽ:\n";
				}
				tcp = null;
			}

		}catch(System.Exception e){
			slog = slog + "だめぽ:" + e.Message + "\n";
		}
	}

	public void btn2()
	{
		// Photon creates the "testSphere" prefab at height 15 in group 0.
		GameObject obj = PhotonNetwork.Instantiate("testSphere", new Vector3(0,15,0), Quaternion.identity, 0);
	}

	public void btn3()
	{
		int port = 4520;
		IPHostEntry hostEntry = Dns.GetHostEntry("master.game-server.example");
		IPAddress ipAddress = hostEntry.AddressList[0];
		IPEndPoint endPoint = new IPEndPoint(ipAddress, port);

		Socket s = new Socket(AddressFamily.InterNetwork,
		                      SocketType.Stream, ProtocolType.Tcp );
		s.BeginConnect( endPoint, new System.AsyncCallback(ConnectCallback), s);
		// Blocks the calling thread until ConnectCallback sets connectDone.
		connectDone.WaitOne();
		slog += "Connecting\n";
	}

	private static ManualResetEvent connectDone = 
		new ManualResetEvent(false);

	private static void ConnectCallback(System.IAsyncResult ar)
	{
		slog += "Connect Done\n";
		try{
			Socket s = (Socket)ar.AsyncState;
			s.EndConnect(ar);
			connectDone.Set();

			s.Shutdown(SocketShutdown.Both);
			s.Close();
		} catch (System.Exception e){
			System.Console.WriteLine(e.ToString());
		} finally {
			// Set again in finally, so the waiting button is released even when EndConnect throws.
			connectDone.Set();
		}
	}

	public void btn4()
	{
		slog = slog + "btn4:\n";
	}

	public void btn5()
	{
		slog = "";
	}
}
