/*
 * Hooks Unity's log output. Awake clears any registered log callback and then registers
 * UnityLoggingCallback, which branches on each message's log type.
 */
using System;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using UnityEngine;
using P31;

public class BugCatcher : MonoBehaviour
{
	void Awake()
	{
		//clear delegate so that we don't get it more than once
		UnityEngine.Application.RegisterLogCallback( null );
		UnityEngine.Application.RegisterLogCallback( new UnityEngine.Application.LogCallback( UnityLoggingCallback ) );
	}

	
	/// <summary>
	/// Unity calls this for each log message once Awake has registered it. condition holds the
	/// message text and callStack its stack trace.
	/// </summary>
	void UnityLoggingCallback( string condition, string callStack, UnityEngine.LogType type )
	{
		switch( type )
		{
		case UnityEngine.LogType.Assert:
			break;
		case UnityEngine.LogType.Error:
			break;
		case UnityEngine.LogType.Exception:
			break;
		case UnityEngine.LogType.Log:
			break;
		case UnityEngine.LogType.Warning:
			break;
		default:
			break;
		}
	}
}
