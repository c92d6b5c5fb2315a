/*
 * Holds one callback and runs it on a double click, doing nothing until Initialize supplies one.
 */
using UnityEngine;
using System;

public class CraftCardPrompt : MonoBehaviour
{
    Action doubleClickCallback;

    public void Initialize( Action callback )
    {
        doubleClickCallback = callback;
    }

    public void OnDoubleClick()
    {
        if( doubleClickCallback != null ) doubleClickCallback();
    }
}
