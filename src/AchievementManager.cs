/*
 * Achievement reports are only logged as a placeholder, and id and pct are ignored.
 */
using UnityEngine;
using System;

[System.Serializable]
public class AchievementManager : MonoBehaviour
{
    public static void ReportAchievement(string id, float pct)
    {
        GeneratedPlugin.DebugLog("todo: Report Achievement");   
    }
}
