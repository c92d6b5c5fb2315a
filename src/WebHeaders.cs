/*
 * String header map whose AddHeader replaces any existing value for a key.
 */
using UnityEngine;
using System.Collections.Generic;

public class WebHeaders : Dictionary< string, string >
{
    public void AddHeader( string key, string val )
    {
        this[ key ] = val;
    }
}
