/*
 * Response carrying a Hashtable object, null until a caller sets it.
 */
using UnityEngine;
using System.Collections;

public class RetreiveResponse : ParseResponse
{
    public Hashtable obj = null;
}
