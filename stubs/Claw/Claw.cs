// Stand-in for the Claw Android bridge plug-in: the namespaces the game imports, and the current
// activity (there is no Java VM: the object only logs calls).
using UnityEngine;

namespace Claw.Ads { }
namespace Claw.Android { }

public static class AndroidActivity
{
    public static AndroidJavaObject getCurrentActivity() { return new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity"); }
}
