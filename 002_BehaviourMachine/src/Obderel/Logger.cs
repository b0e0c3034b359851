/*
 * Mirrors Unity log messages into a timestamped file. HandleLog queues each message with its stack
 * trace, and a coroutine started by OpenLogFile writes the queue to the file once a second.
 * CloseLogFile stops that coroutine, writes what is left and closes the file.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;


namespace Obderel
{
	public static class Logger
	{
		static IEnumerator writeLogCoroutine;

		static StreamWriter _LogSW = null;
		static Queue<string> _LogQueue = new Queue<string>();

		static void Begin()
		{
			// Removing first keeps a repeated call from subscribing the handler twice, which would
			// queue every message twice.
			Application.logMessageReceived -= HandleLog;
			Application.logMessageReceived += HandleLog;
		}
		
		static void End()
		{
			Application.logMessageReceived -= HandleLog;
		}
		
		static void HandleLog (string logString, string stackTrace, LogType type)
		{
			string line = null;
			StringReader strReader = new StringReader(stackTrace);
			System.Text.StringBuilder builder = new System.Text.StringBuilder(logString);
			builder.Append("\n\n");
			
			int sum = 0;
			// sum starts at 0 and only grows, so every stack line is copied below the message and
			// its blank line.
			while ((line = strReader.ReadLine()) != null ) {
				if( sum >= 0 ) {
					builder.AppendLine(line);
				}
				sum++;
			}
			_LogQueue.Enqueue(builder.ToString());
		}
		
		public static void OpenLogFile()
		{
			try{
				Begin ();
				System.DateTime datetime = System.DateTime.Now;
				
				// For 9 March at 14:05 this gives log/0309/1405.log under persistentDataPath, and
				// File.Create overwrites a log opened in the same minute.
				string path = Application.persistentDataPath + "/log/" +  datetime.Month.ToString("00") + datetime.Day.ToString("00") + "/";
				string file = datetime.Hour.ToString("00") + datetime.Minute.ToString("00") + ".log";

				string logFileFullPath = path+file;
				
				if(!Directory.Exists(path)){
					Directory.CreateDirectory (path);
				}

				FileStream fileStream = File.Create(logFileFullPath);

				_LogSW = new StreamWriter(fileStream);
				Debug.Log("Open Log File : path : " + logFileFullPath + "\nBuild Name : " + BuildEnvironment.Buildname + "\nBuild Type : " + BuildEnvironment.buildType + "\nVersion : " + BuildEnvironment.BUNDLE_VERSION + "\nBuild No : " + BuildEnvironment.BUNDLE_VERSION_CODE);	
				
				writeLogCoroutine = WriteLogRoutine();
				SingletonExecInEditNoUpdate<GameCoreRoot>.instance.StartCoroutine(writeLogCoroutine);

			}catch(System.Exception e){
				End ();
				Debug.LogException(e);
				_LogSW = null;
			}

		}
		
		public static void CloseLogFile()
		{
			if(_LogSW != null) {
				Debug.Log("Close Log File...");
				SingletonExecInEditNoUpdate<GameCoreRoot>.instance.StopCoroutine(writeLogCoroutine);
				// Unsubscribing before the final WriteLog means no message is queued after the
				// last drain.
				End();
				WriteLog();
				_LogSW.Close();
			}
		}
		
		static IEnumerator WriteLogRoutine()
		{
			while(true){
				WriteLog();
				yield return new WaitForSeconds(1f);
			}
		}
		
		static void WriteLog()
		{
			bool write = false; 
			while(_LogQueue.Count > 0) {
				string line = _LogQueue.Dequeue();
				_LogSW.WriteLine(line);
				
				write = true;
			}
			if(write) {
				_LogSW.Flush();
			}
		}
	}
}
