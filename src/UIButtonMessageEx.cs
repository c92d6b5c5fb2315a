/*
 * Sends a configurable message to a target object when the button is released, with an optional
 * bool, int, float or string argument. Awake stores the inspector target and function name and
 * subscribes to the object's press events. A release calls Send, which falls back to the sender as
 * the target, reports AnalyticsToken to the static OnAnyButtonActivated hook, then calls
 * SendMessage. OverrideTarget and OverrideFunction change the destination at runtime, and
 * ResetData restores the values stored in Awake.
 */
using System;
using UnityEngine;

/// <summary>
/// Equivalent to the NGUI UIButtonMessage component, but adds support
/// for sending different types of arguments and some hooks into our
/// analytics system.
/// </summary>
public class UIButtonMessageEx : MonoBehaviour
{
    public enum ParamTypes
    {
        None    = 0,
        Bool    = 1,
        Int     = 2,
        Float   = 3,
        String  = 4,
    };

    internal delegate void RecordButtonActionDelegate(bool inGame, string buttonIdentifier);
    internal static RecordButtonActionDelegate OnAnyButtonActivated;

    public ParamTypes ParameterType = ParamTypes.None;

    public bool BoolParameter  = false;

    public int  IntParameter   = 0;

    public float FloatParameter = 0.0f;

    public string StringParameter   = string.Empty;

    public GameObject target;

    public string functionName;

    public string AnalyticsToken;

    private GameObject  m_CachedTarget = null;

    private string      m_CachedFunctionName = null;

    void Awake()
    {
        // store off the original values
        m_CachedTarget = target;
        m_CachedFunctionName = functionName;

        UIEventListener listener = UIEventListener.Get(gameObject);

        if ( null != listener)
        {
            listener.onPress += OnPressEx;
        }
    }

    // same as "IsPressed" in the original UIButtonMessage.Send
    private void OnPressEx(GameObject sender, bool isPressed)
    {
        // Only a release (isPressed false) sends, and only while this component is enabled; the
        // press itself is ignored.
        if ( enabled && !isPressed )
        {
            Send( sender );
        }
    }

    public void OverrideTarget(GameObject overrideTarget)
    {
        target = overrideTarget;
    }

    public void OverrideFunction(string overrideMessage)
    {
        functionName = overrideMessage;
    }

    public void ResetData()
    {
        target = m_CachedTarget;
        functionName = m_CachedFunctionName;
    }

    void Send(GameObject sender)
    {
        // With no function name, nothing is sent and the analytics hook is not called.
        if (!string.IsNullOrEmpty(functionName))
        {
            if (target == null)
            {
                // A sender used as the fallback stays assigned for later sends until ResetData
                // puts back the stored target.
                target = sender;
            }

            // send the notification
            RecordButtonActionDelegate recordDelegate = OnAnyButtonActivated;
            // The hook fires only when a token is set, and it always passes inGame as false.
            if ((null != recordDelegate) && (false == string.IsNullOrEmpty(AnalyticsToken)) )
            {
              recordDelegate(false, AnalyticsToken );
            }

            // send the message with the correct type of parameters, then move
            // onto the next one
            switch (ParameterType)
            {
                // DontRequireReceiver means a target without the method is skipped without error.
                // None, or any value not listed, sends no argument.
                case ParamTypes.Int:    target.SendMessage(functionName, IntParameter, SendMessageOptions.DontRequireReceiver);                  break;
                case ParamTypes.Bool:   target.SendMessage(functionName, BoolParameter, SendMessageOptions.DontRequireReceiver);                 break;
                case ParamTypes.Float:  target.SendMessage(functionName, FloatParameter, SendMessageOptions.DontRequireReceiver);                break;
                case ParamTypes.String: target.SendMessage(functionName, StringParameter, SendMessageOptions.DontRequireReceiver);               break;
                default:                target.SendMessage( functionName, SendMessageOptions.DontRequireReceiver );                       break;
            }
        }
    }
}
