/*
 * On Start, connects to Photon with custom authentication. A random four-digit player name is
 * encrypted with EncryptString to form the token parameter, and the server address is set before
 * connecting. After the lobby is joined, it joins or creates a fixed room. In Update, number keys
 * trigger a host address lookup or one of two ping coroutines. EncryptString and DecryptString
 * derive the same key and IV from a password, so they are inverses for the same password.
 */
#define _DEBUGLOGFATAL
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System.Net;          //To get the first IP

using System.Security.Cryptography;
using System.Text;

public class iptest : SingletonPhotonMonoBehaviour<iptest>
{
	private Wrapper w;
	
	// Use this for initialization
	void Start () {
		gameObject.AddComponent<Wrapper>();
		
		// Int Random.Range excludes the upper bound, so names run from 1000 to 9999 and always
		// have four digits.
		string name = Random.Range(1000, 10000).ToString();
		PhotonNetwork.playerName = name;

		// The token is the Base64 ciphertext of the name, so anyone holding the same password can
		// recover it with DecryptString.
		string EncryptedString = EncryptString( PhotonNetwork.playerName, "YOUR_TOKEN_PASSWORD" );

		PhotonNetwork.AuthValues = new AuthenticationValues();
		PhotonNetwork.AuthValues.AuthType = CustomAuthenticationType.Custom;
		// UserId and the username parameter carry the same value, so the token can be checked
		// against the claimed name.
		PhotonNetwork.AuthValues.UserId = name;
		PhotonNetwork.AuthValues.AddAuthParameter( "username", name );
		PhotonNetwork.AuthValues.AddAuthParameter( "token", EncryptedString );

		// 相手のIP
		PhotonNetwork.PhotonServerSettings.ServerAddress = "master.game-server.example";
		
		// Connect to the photon master-server. We use the settings saved in PhotonServerSettings (a .asset file in this project)
		PhotonNetwork.ConnectUsingSettings("1.0");
	}

    // Called when we connected to the Master Server - we can join a room now
    void OnConnectedToPhoton()
    {
    }
	
    // If connected to Master Server, join a room
    void OnJoinedLobby()
    {
		// Passing null room options uses Photon's defaults when the room has to be created.
		PhotonNetwork.JoinOrCreateRoom("testroom", null, TypedLobby.Default);
    }
	
    // We're in the room now. Pass some info about the level we loaded
    void OnJoinedRoom()
    {
    }
 	
	protected override void Update() {
		// The base class declares Update as virtual; calling it keeps whatever the base does each
		// frame.
		base.Update();
		
		if( Input.GetMouseButtonDown(0)){
		}
		if( Input.GetKeyDown( KeyCode.Alpha1 ) ){
			print("1");
			string hostName = Dns.GetHostName();
			IPAddress[] addrList = Dns.GetHostAddresses(hostName);
		}
		if( Input.GetKeyDown( KeyCode.Alpha2 ) ){
			StartCoroutine(PingNm());
		}
		if( Input.GetKeyDown( KeyCode.Alpha3 ) ){
			StartCoroutine(PingName());
		}
	}
	IEnumerator PingNm()
	{
		string pingAddress = "203.0.113.89";
		Ping ping = new Ping(pingAddress);
		// The result is checked once after a fixed 10 seconds; a reply between 1 and 300 ms
		// passes, while a ping that is still pending fails isDone.
		yield return new WaitForSeconds(10);
		if (ping.isDone && ping.time <= 300 && ping.time > 0)
		{
		}
		// The ping is released whether or not it completed.
		ping.DestroyPing();
	}
	IEnumerator PingName()
	{
		string pingAddress = "master.game-server.example";
		// ホスト名から順引きでIPを取る
		IPHostEntry iphe = System.Net.Dns.GetHostEntry(pingAddress);
		IPAddress[] adList = iphe.AddressList;
		for( int i = 0 ; i < adList.Length ; i++ )
		{
		}
		// With no addresses returned, the host name itself is handed to Ping.
		if( adList.Length > 0 )
		{
			pingAddress = adList[0].ToString();
		}
		
		Ping ping = new Ping(pingAddress);
		yield return new WaitForSeconds(10);
		if (ping.isDone && ping.time <= 300 && ping.time > 0)
		{
		}
		ping.DestroyPing();
	}

	// 文字列を暗号化する処理
	public static string EncryptString( string sourceString, string password )
	{
		// RijndaelManaged defaults to a 256-bit key, a 128-bit block, CBC mode and PKCS7 padding,
		// so any input length encrypts.
		var enc = new RijndaelManaged();
		
		// Generate KEY and IV
		byte[] key, iv;
		// With the defaults, 256/8 gives 32 key bytes and 128/8 gives 16 IV bytes.
		GenerateKeyFromPassword( password, enc.KeySize, out key, enc.BlockSize, out iv );
		
		enc.Key = key;
		enc.IV = iv;
		
		// 平文の文字列をbuffer配列化する（暗号前パケット化）
		byte[] buffer = Encoding.UTF8.GetBytes( sourceString );
		
		// 暗号化用インターフェース
		var encryptor = enc.CreateEncryptor();
		
		// 1byte配列を暗号化し、暗号化済みのencrypted配列に格納する。
		byte[] encrypted = encryptor.TransformFinalBlock(buffer, 0, buffer.Length);
		encryptor.Dispose();
		
		// 暗号化された文字列を、文字列型に変換
		return System.Convert.ToBase64String(encrypted);
	}
	
	/// <summary>
	/// Throws FormatException for input that is not valid Base64; a wrong password usually fails
	/// the padding check and throws CryptographicException.
	/// </summary>
	public static string DecryptString( string sourceString, string password )
	{
		var enc = new RijndaelManaged();
		
		// Generate KEY and IV
		byte[] key, iv;
		GenerateKeyFromPassword( password, enc.KeySize, out key, enc.BlockSize, out iv );
		
		enc.Key = key;
		enc.IV = iv;
		
		// 暗号化文字列（Base64形式）のbyte配列化
		byte[] buffer = System.Convert.FromBase64String( sourceString );
		
		// 復号用インターフェース
		var decryptor = enc.CreateDecryptor();
		
		// 1byte配列を復号化し、復号化済みのdecrypted配列に格納する
		byte[] decrypted = decryptor.TransformFinalBlock(buffer, 0, buffer.Length);
		decryptor.Dispose();
		
		// 復号化された文字列を、文字列型に変換
		return Encoding.UTF8.GetString(decrypted);
	}
	
	
	// <summary>
	// パスワードから共有キーと初期化ベクトルを生成する
	// </summary>
	// <param name="password">基になるパスワード</param>
	// <param name="keySize">共有キーのサイズ（ビット）</param>
	// <param name="key">作成された共有キー</param>
	// <param name="blockSize">初期化ベクトルのサイズ（ビット）</param>
	// <param name="iv">作成された初期化ベクトル</param>
	private static void GenerateKeyFromPassword( string password, int keySize, out byte[] key, int blockSize, out byte[] iv )
	{
		// パスワードから共有キーと初期化ベクトルを作成
		byte[] salt = Encoding.UTF8.GetBytes( "saltsaltsalt" );
		// Derives bytes with PBKDF2 (HMAC-SHA1); the output depends only on the password, the salt
		// and the iteration count.
		var deriveBytes = new Rfc2898DeriveBytes( password, salt );
		deriveBytes.IterationCount = 1000;
		// Key and IV come from successive reads of the same stream, so the IV is the 16 bytes
		// after the 32 key bytes; swapping the two calls would change both values.
		key = deriveBytes.GetBytes( keySize / 8 );
		iv = deriveBytes.GetBytes( blockSize / 8 );
	}
}


// テスト用のひながた
// スクリプトにアタッチして実行する
class Wrapper : MonoBehaviour {
	/// <summary>
	/// Returns immediately with the pending request; the caller polls isDone or yields on it for
	/// the result.
	/// </summary>
	public WWW GET(string url) {
		WWW www = new WWW(url);
		StartCoroutine(WaitForRequest(www));
		return www;
	}
	
	public WWW POST(string url, Dictionary<string, string> post) {
		WWWForm form = new WWWForm();
		// Each pair becomes one form field; a null dictionary throws here.
		foreach (KeyValuePair<string, string> post_arg in post) {
			form.AddField(post_arg.Key, post_arg.Value);
		}
		var www = new WWW(url, form);
		StartCoroutine(WaitForRequest(www));
		return www;
	}
	
	/// <summary>
	/// Waits until the request finishes; a null error marks success, and that case does nothing
	/// further.
	/// </summary>
	private IEnumerator WaitForRequest(WWW www) {
		yield return www;
		// check for errors
		if (www.error == null) {
		}
	}
}
