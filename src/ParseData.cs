/*
 * A managed entry holding an application id, REST key and server URL.
 */
using System;
using UnityEngine;

[Serializable]
public class ParseData : ManagedEntry
{
    public string applicationId;
    public string restApiKey;
    public string serverURL;
}
