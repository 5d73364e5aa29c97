/*
 * Response from creating a record; its id stays empty until set.
 */
using UnityEngine;

public class CreateResponse : ParseResponse
{
    public string id = string.Empty;
}
