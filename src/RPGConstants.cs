/*
 * An empty class that declares no members or behavior.
 */
using UnityEngine;

public class RPGConstants {

}
