// Stand-in for the game's analytics wrapper SDKFuc: each call writes one Debug.Log line.
using System.Collections.Generic;
using UnityEngine;

public class SDKFuc
{
    static SDKFuc instance;
    public static SDKFuc Instance { get { return instance ?? (instance = new SDKFuc()); } }

    public void LogEvent(string id, Dictionary<string, string> args = null) { Debug.Log("SDKFuc.LogEvent " + id + (args == null ? "" : " " + string.Join(" ", args))); }
    public void SetUserLevel(int lv) { Debug.Log("SDKFuc.SetUserLevel " + lv); }
    public void StartLevel(string stageId) { Debug.Log("SDKFuc.StartLevel " + stageId); }
    public void OutLevel(string stageId, int result) { Debug.Log("SDKFuc.OutLevel " + stageId + " " + result); }
}
