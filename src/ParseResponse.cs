/*
 * Shared response state: ready marks completion, success and errorMessage describe the outcome.
 */
using UnityEngine;

public class ParseResponse
{
    public bool ready = false;
    public bool success = false;
    public string errorMessage = "unknown error";
    public string timeStamp = string.Empty;
}
