// Stands in for the Java side reached through UnityEngine.AndroidJavaClass / AndroidJavaObject.
// Every static call is recorded in AndroidJavaObject.calls ("class.method(args)"). Toasts, alarms,
// rating, e-mail and timers do nothing more; the clipboard keeps its text. The store activity
// (com.bazaar.purchase.BuyActivity.OpenActivityForPurchase) answers as the Java side does, through
// UnitySendMessage to the AndroidBridge object: unpaid (PurhcaseFailed) unless a test has set
// AndroidStore.paid, then PurhcaseSucceed with "sku,token".
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class AndroidStore
    {
        // Test-only: internal, seen by the test project alone (InternalsVisibleTo in Stubs.csproj).
        internal static bool paid;
        // The object the store's answers are sent to.
        public static string receiver = "AndroidBridge";
    }

    public class AndroidJavaObject : IDisposable
    {
        public static readonly List<string> calls = new List<string>();
        static string clipboard = "";
        static int lastToken;

        readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
        }

        public T GetStatic<T>(string fieldName)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
                return (T)(object)new AndroidJavaObject(className + "." + fieldName);
            return default;
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Call(methodName, args);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            object result = Call(methodName, args);
            return result is T value ? value : default;
        }

        object Call(string methodName, object[] args)
        {
            calls.Add(className + "." + methodName + "(" + string.Join(", ", args) + ")");
            switch (className + "." + methodName)
            {
                case "jp.ne.donuts.uniclipboard.Clipboard.setText":
                    clipboard = (string)args[0];
                    return null;
                case "jp.ne.donuts.uniclipboard.Clipboard.getText":
                    return clipboard;
                case "com.bazaar.purchase.BuyActivity.OpenActivityForPurchase":
                    if (AndroidStore.paid)
                        UnitySendMessage(AndroidStore.receiver, "PurhcaseSucceed", args[0] + ",token-" + (++lastToken));
                    else
                        UnitySendMessage(AndroidStore.receiver, "PurhcaseFailed", "purchase of " + args[0] + " not paid");
                    return null;
            }
            return null;
        }

        // As the Java side's UnityPlayer.UnitySendMessage: the named active object gets the message.
        public static void UnitySendMessage(string objectName, string methodName, string message)
        {
            GameObject target = GameObject.Find(objectName);
            if (target == null)
                Debug.Log("UnitySendMessage: no object named " + objectName);
            else
                target.SendMessage(methodName, message);
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
