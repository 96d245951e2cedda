// Stand-in for the Java side of Unity's Android player, written from its callers.
namespace com.unity3d.player
{
    public class UnityPlayer
    {
        public static object currentActivity = new object();
    }
}
