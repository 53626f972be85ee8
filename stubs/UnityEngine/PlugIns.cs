// Stand-in for the plug-ins that live inside the player: Together.TGSDK (Yomob ads), GJCNativeShare (iOS share), ExitGames.Client.Photon (two types), TencentARVR.GarbageManage (namespace only).
using System;
using UnityEngine;

namespace Together
{
    public class TGSDK
    {
        public static Action<string, string> AdShowSuccessCallback;
        public static Action<string, string, string> AdShowFailedCallback;
        public static Action<string, string> AdRewardSuccessCallback;
    }
}

namespace ExitGames.Client.Photon
{
    public enum DebugLevel : byte { OFF = 0, ERROR = 1, WARNING = 2, INFO = 3, ALL = 5 }

    public class OperationResponse { }
}

namespace TencentARVR.GarbageManage
{
    // Only so that `using TencentARVR.GarbageManage;` compiles.
    public sealed class StandInGarbageManageNamespaceMarker { }
}

public class GJCNativeShare : MonoBehaviour
{
    public delegate void OnShareSuccess(string platform);
    public delegate void OnShareCancel(string platform);

    public OnShareSuccess onShareSuccess;
    public OnShareCancel onShareCancel;

    static GJCNativeShare s_Instance;

    // Created on first use on a hidden object that survives scene loads.
    public static GJCNativeShare Instance
    {
        get
        {
            if (s_Instance == null)
            {
                var go = new GameObject("GJCNativeShare") { hideFlags = HideFlags.HideAndDontSave };
                DontDestroyOnLoad(go);
                s_Instance = go.AddComponent<GJCNativeShare>();
            }
            return s_Instance;
        }
    }
}
