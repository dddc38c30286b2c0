// Stand-in for the Android side: Unity's Java bridge (AndroidJavaClass, AndroidJavaObject) reaching a stand-in device
// whose plug-in class nl.garlatro.plugin.Main asks for permissions. The host answers a request with Main.Answer.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        internal object target;

        public T Call<T>(string methodName, params object[] args) => (T)target.GetType().GetMethod(methodName).Invoke(target, args);

        public void Dispose()
        {
        }
    }

    /// <summary>A Java class is the stand-in's C# class of the same full name.</summary>
    public class AndroidJavaClass : AndroidJavaObject
    {
        private readonly Type type;

        public AndroidJavaClass(string className)
        {
            type = typeof(AndroidJavaClass).Assembly.GetType(className, true);
        }

        public T GetStatic<T>(string fieldName)
        {
            object value = type.GetField(fieldName).GetValue(null);
            return (T)(typeof(T) == typeof(AndroidJavaObject) ? new AndroidJavaObject { target = value } : value);
        }
    }
}

namespace nl.garlatro.plugin
{
    /// <summary>The activity: permissions the device has granted, and the one request open.</summary>
    public class Main
    {
        public static Main mContext = new Main();

        private readonly HashSet<string> granted = new HashSet<string>();
        private string requestedPermission;
        private int requestCode;

        public bool checkPermission(string permission, int requestCode)
        {
            if (granted.Contains(permission))
            {
                return true;
            }
            requestedPermission = permission;
            this.requestCode = requestCode;
            return false;
        }

        /// <summary>The host: the user's answer to the open request, sent back as the plug-in does through Unity.</summary>
        public void Answer(bool grant)
        {
            if (requestedPermission == null)
            {
                return;
            }
            if (grant)
            {
                granted.Add(requestedPermission);
            }
            requestedPermission = null;
            GameObject.Find("PermissionManager")?.SendMessage(grant ? "PermissionGranted" : "PermissionDenied", requestCode.ToString());
        }
    }
}
