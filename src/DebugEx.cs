//
//	DevLogging and assertion methods
//
//
//	Error handling:
//	
//	Error reporting and Assert(..) functions will output a
//	clickable link in the log output window allowing the developer
//	to place the cursor immediately at the file and line number
//	where the issue occurs.
//
//	Developer output goes through the DevLog(..) functions.
//	
//	ie:
//	
//	DebugEx.DevLog( "This text will not be seen at all" );
//	

using System;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using Attribute = System.Attribute;

public static class DebugEx
{
    /// <summary>
    /// Raised after each failed assertion, once the message has been logged and handed to
    /// ErrorPrompt. Handlers run inside the reentry guard, so any assertion they trigger returns
    /// without effect.
    /// </summary>
    public static event Action OnError;

    /// <summary>
    /// Bit union of every Developer whose WorkstationsAttribute lists this machine's
    /// SystemInfo.deviceName. It starts as Developer.Nobody and is filled once by the static
    /// constructor.
    /// </summary>
    private static readonly Developer s_developersClaimingThisWorkstation = Developer.Nobody;

    /// <summary>
    /// Runs before the class is first used. Each matching Developer is ORed in, so two developers
    /// naming the same device both end up set. Values without the attribute, or with a null list,
    /// are skipped.
    /// </summary>
    static DebugEx()
    {
        // Find out what Developers claim this Workstation.

        foreach (var developer in MathUtil.Enum.GetValues<Developer>())
        {
            var attribute = default(WorkstationsAttribute);
            if (MathUtil.Enum.LookupAttribute(developer, out attribute) && attribute.Workstations != null && attribute.Workstations.Contains(SystemInfo.deviceName))
            {
                s_developersClaimingThisWorkstation |= developer;
            }
        }
    }
    
    /// <summary>
    /// Calls to Conditional methods are removed at compile time, arguments included, unless
    /// BUILD_CONFIGURATION_DEVELOPER is defined where the call is compiled. A failed condition logs
    /// a warning and feeds ErrorPrompt and OnError, but unlike the other asserts it does not pause.
    /// </summary>
    [Conditional("BUILD_CONFIGURATION_DEVELOPER")]
    public static void AssertWarning(bool condition, string format, params object[] args)
    {
        // The counter is shared by all three asserts. While one is reporting, a nested assert from
        // AddError or an OnError handler returns at once, so a failing handler cannot recurse
        // without end. The finally restores the count even if formatting or a handler throws.
        if (sm_DetectRentry > 0) return;
        sm_DetectRentry++;
        try
        {

        if (condition == false)
        {
            string formattedText = format ?? string.Empty;
            // With params, a call with no extra arguments passes an empty array, so string.Format
            // still runs. Literal braces in format must then be doubled, or it throws.
            if (args != null)
            {
                formattedText = string.Format(format, args);
            }

            UnityEngine.Debug.LogWarning(formattedText);
            ErrorPrompt.AddError(formattedText);
            if (OnError != null)
            {
                OnError();
            }
        }
        }
        finally
        {
        sm_DetectRentry--;
        }
    }

    [Conditional("BUILD_CONFIGURATION_DEVELOPER")]
    public static void Assert(bool condition)
    {
        if (sm_DetectRentry > 0) return;
        sm_DetectRentry++;
        try
        {

        if (condition == false)
        {
            string formattedText = "Assertion failed!";

            UnityEngine.Debug.LogError(formattedText);
            ErrorPrompt.AddError(formattedText);
            if (OnError != null)
            {
                OnError();
            }
			// Pauses the editor's play mode after the error is reported, so the failing frame can
			// be inspected.
			UnityEngine.Debug.Break();
        }
        }
        finally
        {
        sm_DetectRentry--;
        }
    }

    /// <summary>
    /// Like Assert but with a formatted message. Format "x={0}" with 5 logs "Assertion failed:
    /// x=5", while a message that formats to empty logs just "Assertion failed!".
    /// </summary>
    [Conditional("BUILD_CONFIGURATION_DEVELOPER")]
    public static void AssertMessage(bool condition, string format, params object[] args)
    {
        if (sm_DetectRentry > 0) return;
        sm_DetectRentry++;
        try
        {

        if (condition == false)
        {
            string formattedText = format ?? string.Empty;
            if (args != null)
            {
                formattedText = string.Format(format, args);
            }

            if (string.IsNullOrEmpty(formattedText))
            {
                formattedText = "Assertion failed!";
            }
            else
            {
                formattedText = string.Format("Assertion failed: {0}", formattedText);
            }

            UnityEngine.Debug.LogError(formattedText);
            ErrorPrompt.AddError(formattedText);
            if (OnError != null)
            {
                OnError();
            }
			UnityEngine.Debug.Break();
        }
        }
        finally
        {
        sm_DetectRentry--;
        }
    }

    [Conditional("BUILD_CONFIGURATION_DEVELOPER")]
    internal static void DevLog(string rawText)
    {
    }

    [Conditional("BUILD_CONFIGURATION_DEVELOPER")]
    internal static void DevLog(string rawText, Developer audience)
    {
    }

    [Conditional("BUILD_CONFIGURATION_DEVELOPER")]
    internal static void DevLog(string rawText, Developer audience1, Developer audience2)
    {
    }

    [Conditional("BUILD_CONFIGURATION_DEVELOPER")]
    internal static void DevLog(string rawText, Developer audience1, Developer audience2, Developer audience3)
    {
    }

    [Conditional("BUILD_CONFIGURATION_DEVELOPER")]
    internal static void DevLog(Developer audience, string format, params object[] formatArgs)
    {
        bool currentDeveloper = false;
        currentDeveloper = true;

        if (currentDeveloper)
        {
            string formattedText = format ?? string.Empty;
            if (formatArgs != null)
            {
                formattedText = string.Format(format, formatArgs);
            }
            UnityEngine.Debug.Log(formattedText);
        }
    }


    //Debug rendering functions
    [Conditional("BUILD_CONFIGURATION_DEVELOPER")]
        public static void DrawSphere(Vector3 centerPoint)
    {
    }

    [Conditional("BUILD_CONFIGURATION_DEVELOPER")]
        public static void DrawSphere(Vector3 centerPoint, Color color)
    {
    }

    /// <summary>
    /// Creates a real sphere primitive in the scene at the point. A positive duration schedules its
    /// destruction; zero or negative leaves it in place.
    /// </summary>
    [Conditional("BUILD_CONFIGURATION_DEVELOPER")]
        public static void DrawSphere(Vector3 centerPoint, Color color, float duration)
    {
        var sphere = GameObject.CreatePrimitive(PrimitiveType.Sphere);
        sphere.transform.position = centerPoint;
        sphere.renderer.material.color = color;
        if (duration > 0f)
            UnityEngine.Object.Destroy(sphere, duration);
    }

    /// <summary>
    /// Uses immediate-mode GUI, so it only draws when called during an OnGUI pass, and it needs
    /// Camera.main to exist.
    /// </summary>
    [Conditional("BUILD_CONFIGURATION_DEVELOPER")]
    public static void LabelVector(Vector3 position, string message)
    {
        GUIContent labelContent = new GUIContent(message);
        GUIStyle style = new GUIStyle();
        style.font = new Font();

        Vector2 textSize = style.CalcSize(labelContent);
        Vector2 labelPosition = GUIUtility.ScreenToGUIPoint(Camera.main.WorldToScreenPoint(position));

        // Screen points have a bottom-left origin, so y is flipped with Screen.height. Subtracting
        // the text height and half the width places the label centered with its bottom edge at the
        // point.
        GUI.Label(new Rect(labelPosition.x - textSize.x/2, Screen.height - labelPosition.y - textSize.y, textSize.x, textSize.y), labelContent);
    }

    //IMPLEMENTATION
   
    private static int sm_DetectRentry = 0;
}
