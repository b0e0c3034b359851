/*
 * Draws an immediate-mode GUI that shows the free space reported by CheckDriveSpace, either for a
 * typed path or for one of the listed drives, in a label below the buttons; the last result stays
 * in message between frames.
 */
using UnityEngine;
using System.IO;

public class FreeSpaceDemo : MonoBehaviour
	{
		private string path, message, prompt;
		private Rect textFieldRect;

		// Use this for initialization
		private void Start ()
		{
			textFieldRect = new Rect (0, 0, Screen.width / 5 * 4, Screen.height / 5);
			prompt = "Type in a path or choose a drive";
			message = string.Empty;
			path = "/mnt/sdcard/";
		}
	
		// Update is called once per frame
		private void Update ()
		{

		}

		private void OnGUI ()
		{
			GUILayout.BeginVertical ();
			GUILayout.Label (prompt, GUILayout.ExpandWidth (true));
			GUILayout.BeginHorizontal ();
			// Integer division sets the widths: at 1080 pixels wide the field gets 1080 / 5 * 4 =
			// 864 and the button gets 216.
			path = GUILayout.TextField (path, GUILayout.Width (Screen.width / 5 * 4));
			if (GUILayout.Button ("Check Free Space", GUILayout.Width (Screen.width / 5))) {
				message = CheckDriveSpace.getAvailableSpaceInBytes (path).ToString ();
			}
			GUILayout.EndHorizontal ();
			// one button per drive
			foreach (DriveInfo device in CheckDriveSpace.getDrives()) {
				if (GUILayout.Button (device.Name)) {
					message = CheckDriveSpace.getAvailableSpaceInBytes (device.Name).ToString ();
				}
			}
			GUILayout.Label (message, GUILayout.ExpandWidth (true));
			GUILayout.EndVertical ();
		}
		
		private decimal getPersistentFreeSpace(){
			return CheckDriveSpace.getAvailableSpaceInBytes(Application.persistentDataPath);
		}
	}
