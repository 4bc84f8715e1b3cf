using UnityEngine;

/// <summary>
/// SYVOLIN debug.
/// 使用 SyvolinDebug代替UnityEngine.Debug，
/// 非调试版本中不输出调试信息
/// </summary>
public sealed class SyvolinDebug
{
	
	/// <summary>
	/// Read once when the class initialises. Being public and static, assigning it switches every
	/// log call here on or off at run time.
	/// </summary>
	public static bool isDebugBuild = UnityEngine.Debug.isDebugBuild;


	/// <summary>
	/// Logs a message to the Unity Console.
	/// </summary>
	/// <param name='message'>
	/// Message.
	/// </param>
	public static void Log (object message)
	{
		if(isDebugBuild){
			UnityEngine.Debug.Log(message);
		}
	}
	
	/// <summary>
	/// Object resolves to UnityEngine.Object because System is not imported, so context can point
	/// the Console at the sender.
	/// </summary>
	public static void Log (object message, Object context)
	{
		if(isDebugBuild){
			UnityEngine.Debug.Log(message,context);	
		}
	}
	
	/// <summary>
	/// Logs an error message to the Unity Console.
	/// </summary>
	/// <param name='message'>
	/// Message.
	/// </param>
	public static void LogError (object message)
	{
		if(isDebugBuild){
			UnityEngine.Debug.LogError(message);
		}
	}
	
	public static void LogError (object message, Object context)
	{
		if(isDebugBuild){
			UnityEngine.Debug.LogError(message,context);
		}
	}
	
	
	
	/// <summary>
	/// Logs a warning message to the Unity Console.
	/// </summary>
	/// <param name='message'>
	/// Message.
	/// </param>
	public static void LogWarning (object message)
	{
		if(isDebugBuild){
			UnityEngine.Debug.LogWarning(message);
		}
	}
	
	public static void LogWarning (object message, Object context)
	{
		if(isDebugBuild){
			UnityEngine.Debug.LogWarning(message,context);	
		}
	}
}
