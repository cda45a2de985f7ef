/*
 * Routes log records from Unity code to a native plugin chosen by the runtime platform.
 * SendLogKit.Initialize creates the iOS or Android binding and stores it in the shared static
 * sendLog field. Both PostLog overloads then flatten keys and values into newline-separated
 * "key|value" lines and pass the text, tag and numeric level to that binding. Initialize must run
 * first, otherwise each post is dropped with a Unity error.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

namespace brameren.SendLog
{

    public enum LOGLEVEL
    {
        /// <summary>
        /// Levels reach the native side as their int values, DEBUG 0 through CRITICAL 4, so
        /// reordering the members changes what is sent.
        /// </summary>
        DEBUG = 0,
        INFO,
        WARNING,
        ERROR,
        CRITICAL,
    }

    public class LogData : Dictionary<string, string>
    {
    }

    public abstract class AbstractSendLog
    {
        public abstract void Initialize(string appName, string envName, string deviceID, string serverURL);
        public abstract void PostLog(string data, string tag, LOGLEVEL logLevel);
    }

    public class SendLogAndroid : AbstractSendLog
    {
        /// <summary>
        /// On Android the native plugin library is loaded by this name.
        /// </summary>
        const string LIBNAME = "UnitySendLogKit";

        [DllImport(LIBNAME)]
        private static extern void SendLogKit_Initialize(string appName, string envName, string deviceID, string serverURL);

        [DllImport(LIBNAME)]
        private static extern void SendLogKit_PostLog(string data, string tag, int logLevel);

        public override void Initialize(string appName, string envName, string deviceID, string serverURL)
        {
            SendLogKit_Initialize(appName, envName, deviceID, serverURL);
        }

        public override void PostLog(string data, string tag, LOGLEVEL logLevel)
        {
            SendLogKit_PostLog(data, tag, (int)logLevel);
        }
    }

    public class SendLogIOS : AbstractSendLog
    {
        /// <summary>
        /// "__Internal" binds to symbols linked into the iOS app binary itself rather than to a
        /// separate library.
        /// </summary>
        const string LIBNAME = "__Internal";

        [DllImport(LIBNAME)]
        private static extern void SendLogKit_Initialize(string appName, string envName, string deviceID, string serverURL);

        [DllImport(LIBNAME)]
        private static extern void SendLogKit_PostLog(string data, string tag, int logLevel);

        public override void Initialize(string appName, string envName, string deviceID, string serverURL)
        {
            SendLogKit_Initialize(appName, envName, deviceID, serverURL);
        }

        public override void PostLog(string data, string tag, LOGLEVEL logLevel)
        {
            SendLogKit_PostLog(data, tag, (int)logLevel);
        }
    }

    public static class SendLogKit
    {
        /// <summary>
        /// Shared by every PostLog call; Initialize leaves it unset on platforms other than iPhone
        /// and Android.
        /// </summary>
        public static AbstractSendLog sendLog = null;

        public static void Initialize(string appName, string envName, string deviceID, string serverURL)
        {
            switch ( Application.platform )
            {
                case RuntimePlatform.IPhonePlayer:
                    sendLog = new SendLogIOS();
                    break;
                case RuntimePlatform.Android:
                    sendLog = new SendLogAndroid();
                    break;
            }

            // Editor and desktop players take this exit, so the native side is never initialized
            // there.
            if ( sendLog == null )
            {
                return;
            }

            sendLog.Initialize(appName, envName, deviceID, serverURL);
        }

        public static void PostLog(string key, string message, string tag, LOGLEVEL logLevel)
        {
            if (sendLog == null)
            {
                Debug.LogError("SendLog null ");
                return;
            }
            // '|' separates key from value, so it is replaced in keys; a newline ends a record, so
            // it is flattened in values. Example: key "a|b" and message "x\ny" give "a_b|x y\n".
            var keyReplace = key == null ? "(null)" : key.Replace('|', '_');
            var valueReplace = message == null ? "(null)" : message.Replace('\n', ' ');
            string data = keyReplace + "|" + valueReplace + "\n";

            sendLog.PostLog(data, tag, logLevel);
        }

        public static void PostLog(LogData data, string tag, LOGLEVEL logLevel)
        {
            if (sendLog == null)
            {
                Debug.LogError("SendLog null ");
                return;
            }

            string message = string.Empty;

            // Lines follow the dictionary's enumeration order; an empty LogData posts an empty
            // string.
            foreach (KeyValuePair<string, string> kvp in data)
            {
                var keyReplace = kvp.Key == null ? "(null)" : kvp.Key.Replace('|', '_');
                var valueReplace = kvp.Value == null ? "(null)" : kvp.Value.Replace('\n', ' ');
                message += keyReplace + "|" + valueReplace + "\n";
            }

            sendLog.PostLog(message, tag, logLevel);
        }
    }
}
