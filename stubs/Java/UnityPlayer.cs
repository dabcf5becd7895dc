// Stand-in for the phone's Java side that the Android plug-ins reach: the Unity activity
// (com.unity3d.player.UnityPlayer.currentActivity, an android.app.Activity) and UnitySendMessage,
// which hands a message to a GameObject's method on the main thread, as the Unity player does.
using UnityEngine;

namespace com.unity3d.player
{
    public class UnityPlayer
    {
        public static android.app.Activity currentActivity = new android.app.Activity();

        public static void UnitySendMessage(string gameObjectName, string methodName, string message)
        {
            Engine.Post(() =>
            {
                var target = GameObject.Find(gameObjectName);
                if (target == null) Debug.Log("UnitySendMessage: GameObject " + gameObjectName + " not found");
                else target.SendMessage(methodName, message);
            });
        }
    }
}
