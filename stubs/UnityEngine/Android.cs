// Stand-in for the Unity engine (Android bridge AndroidJavaObject/AndroidJavaClass) and for the native activity behind it: calls are recorded in StandIn.NativeCalls, nothing throws off-device.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        const string ActivityClass = "com.unity3d.player.UnityPlayerActivity";
        const string AnswerTarget = "YZADSDK";
        static readonly AndroidJavaObject s_Activity = new AndroidJavaObject(ActivityClass);
        static readonly List<(int Frame, string Method, string Arg)> s_Answers = new List<(int, string, string)>();

        readonly string m_ClassName;

        public AndroidJavaObject(string className, params object[] args) { m_ClassName = className; }

        // The activity answers playVideoAd and loginToWeiXin one frame later through UnitySendMessage to YZADSDK;
        // every other call is only recorded.
        public void Call(string methodName, params object[] args)
        {
            Record(methodName, args);
            if (!ReferenceEquals(this, s_Activity)) return;
            if (methodName == "playVideoAd") s_Answers.Add((Engine.s_FrameCount, "OnVideoCompleted", null));
            else if (methodName == "loginToWeiXin") s_Answers.Add((Engine.s_FrameCount, "AuthorizeToWx", "code-" + WeChatUser()));
        }

        public void CallStatic(string methodName, params object[] args) => Record(m_ClassName + "." + methodName, args);

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            if (fieldName == "currentActivity" && typeof(FieldType).IsAssignableFrom(typeof(AndroidJavaObject)))
                return (FieldType)(object)s_Activity;
            // Any other static field gives default in this stub, whereas Unity reads the named
            // Java static field.
            return default;
        }

        /// <summary>
        /// Empty in this stub, whereas Unity releases the underlying Java object reference.
        /// </summary>
        public void Dispose() { }

        // Setting SUDOKU_WECHAT: the WeChat user signed in on the phone (default: its device id).
        static string WeChatUser()
        {
            string user = Environment.GetEnvironmentVariable("SUDOKU_WECHAT");
            return string.IsNullOrEmpty(user) ? SystemInfo.deviceUniqueIdentifier : user;
        }

        static void Record(string head, object[] args)
        {
            var parts = new List<string> { head };
            if (args != null)
                foreach (var a in args)
                    parts.Add(a is AndroidJavaObject o ? o.m_ClassName : Convert.ToString(a, CultureInfo.InvariantCulture) ?? "null");
            StandIn.NativeCalls.Add(string.Join(" ", parts));
        }

        internal static void DeliverAnswers()
        {
            foreach (var answer in s_Answers.ToArray())
            {
                if (Engine.s_FrameCount <= answer.Frame) continue;
                s_Answers.Remove(answer);
                var target = GameObject.Find(AnswerTarget);
                if (target is null) { Debug.LogError("UnitySendMessage: object " + AnswerTarget + " not found!"); continue; }
                if (answer.Arg == null) target.SendMessage(answer.Method);
                else target.SendMessage(answer.Method, answer.Arg);
            }
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
