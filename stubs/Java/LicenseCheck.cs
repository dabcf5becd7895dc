// Stand-in for the licence check Java plug-in (com.zalvonia.vr.plugin.licensecheck.LicenseCheck): the
// licence server's answer is always a refusal. doCheck starts the check on a worker thread and reports
// "NOT_LICENSED" to the callback object and method it was given (UnitySendMessage, main thread); nothing
// makes it pass.
using System.Threading;

namespace com.zalvonia.vr.plugin.licensecheck
{
    public class LicenseCheck
    {
        static readonly LicenseCheck single = new LicenseCheck();
        readonly object gate = new object();
        android.app.Activity activity;
        string objectName, methodName;
        int check;

        public static LicenseCheck getInstance() { return single; }

        public void setUnityActivity(android.app.Activity activity) { lock (gate) this.activity = activity; }
        public void setUnityMessageParameter(string objectName, string methodName)
        {
            lock (gate) { this.objectName = objectName; this.methodName = methodName; }
        }

        // True when the check was started (it needs the activity); its outcome comes through the callback.
        public bool doCheck()
        {
            int id;
            lock (gate)
            {
                if (activity == null) return false;
                id = ++check;
            }
            new Thread(() =>
            {
                lock (gate)
                {
                    if (id != check) return;
                    UnityEngine.Debug.Log("LicenseCheck: not licensed");
                    if (objectName != null && methodName != null)
                        com.unity3d.player.UnityPlayer.UnitySendMessage(objectName, methodName, "NOT_LICENSED");
                }
            }) { IsBackground = true, Name = "LicenseCheck" }.Start();
            return true;
        }

        // Stops a check still running: its answer is dropped.
        public void destroy() { lock (gate) { check++; activity = null; } }
    }
}
