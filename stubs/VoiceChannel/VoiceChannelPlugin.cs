// Stand-in for the voice chat SDK's plugin. There is no voice service here: the stand-in keeps the
// session (initialised, logged in, in a channel, talking, muted) and answers each call the way
// the service reports back, as a message with a JSON text to every object registered through
// AddCallback: onJoinChannel, onExitChannel, onExit, onStartTalking, onStopTalking and
// onMuteStateChanged. The channel holds only this user and no voice is carried.
using System.Collections.Generic;
using UnityEngine;

namespace VoiceChannel
{
    public static class VoiceChannelPlugin
    {
        private static bool debugLog;
        private static string appKey;
        private static string userId;
        private static bool inChannel;
        private static bool talking;
        private static List<string> callbackObjects = new List<string>();

        public static void SetDebugLog(bool enable)
        {
            debugLog = enable;
        }

        public static void Init(string key)
        {
            appKey = key;
        }

        public static void AddCallback(string objectName)
        {
            if (!callbackObjects.Contains(objectName))
            {
                callbackObjects.Add(objectName);
            }
        }

        public static void RemoveCallback(string objectName)
        {
            callbackObjects.Remove(objectName);
        }

        public static void SetLoginInfo(string uid, string nickname, string password)
        {
            userId = uid;
        }

        /// <summary>
        /// Succeeds once Init and SetLoginInfo have been called.
        /// </summary>
        public static void JoinChannel(string channel, string password)
        {
            inChannel = !string.IsNullOrEmpty(appKey) && !string.IsNullOrEmpty(userId);
            Send("onJoinChannel", "{\"success\":" + (inChannel ? "true" : "false") + "}");
        }

        public static void ExitChannel()
        {
            bool was = inChannel;
            inChannel = false;
            talking = false;
            Send("onExitChannel", "{\"success\":" + (was ? "true" : "false") + "}");
        }

        public static void Exit()
        {
            inChannel = false;
            talking = false;
            bool was = appKey != null;
            appKey = null;
            userId = null;
            Send("onExit", "{\"success\":" + (was ? "true" : "false") + "}");
        }

        public static void StartTalking()
        {
            if (inChannel && !talking)
            {
                talking = true;
                Send("onStartTalking", "{\"userId\":\"" + userId + "\"}");
            }
        }

        public static void StopTalking()
        {
            if (talking)
            {
                talking = false;
                Send("onStopTalking", "{\"userId\":\"" + userId + "\"}");
            }
        }

        public static void Mute()
        {
            Send("onMuteStateChanged", "{\"muted\":true}");
        }

        public static void Restore()
        {
            Send("onMuteStateChanged", "{\"muted\":false}");
        }

        private static void Send(string method, string json)
        {
            if (debugLog)
            {
                Debug.Log("VoiceChannelPlugin " + method + " " + json);
            }
            string[] names = callbackObjects.ToArray();
            for (int i = 0; i < names.Length; i++)
            {
                GameObject target = GameObject.Find(names[i]);
                if (target != null)
                {
                    target.SendMessage(method, json, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }
}
