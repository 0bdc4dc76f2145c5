/*
 * Wraps Android calls made through Unity's Java bridge: every method fetches the current activity
 * from the UnityPlayer class and then calls a method on it or on its package manager. GetChannel
 * and GetMobScene call activity methods by name, so those methods must exist on the activity class
 * the app runs with. The two package helpers share the same lookup: one only reports whether a
 * launch intent exists, and the other also starts it.
 */
using UnityEngine;

public class AndroidTool:MonoBehaviour{	
	public static string GetChannel()
	{
		AndroidJavaClass javaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = javaClass.GetStatic<AndroidJavaObject>("currentActivity" );
		// Reads the value stored under the BoardGame_channel key through the activity's
		// getAppMetaData method and returns it unchanged.
		string channel = activity.Call<string>("getAppMetaData", "BoardGame_channel");
		return channel;
	}
	
	
	public static void GetMobScene()
	{
		AndroidJavaClass javaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = javaClass.GetStatic<AndroidJavaObject>("currentActivity" );
		activity.Call("GetMobScene");
	}

	public static bool Unity_Android_IsInstallApp(string pkgName)
	{
	    using (AndroidJavaClass cls_Unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
	    {
	        using (AndroidJavaObject objActivity = cls_Unity.GetStatic<AndroidJavaObject>("currentActivity"))
	        {
	            using (AndroidJavaObject objPackageManager = objActivity.Call<AndroidJavaObject>("getPackageManager"))
	            {
	                // A null intent means the package has no launchable activity, which counts as
	                // not installed; the using blocks release each Java reference on every return
	                // path.
	                using (AndroidJavaObject intent = objPackageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", pkgName))
	                {
	                    if (intent != null)
	                    {
	                        return true;
	                    }
	                }
	            }
	        }
	    }
	    return false;
	}
	
	public static bool Unity_Android_OpenApp(string pkgName)
	{
	    using (AndroidJavaClass cls_Unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
	    {
	        using (AndroidJavaObject objActivity = cls_Unity.GetStatic<AndroidJavaObject>("currentActivity"))
	        {
	            using (AndroidJavaObject objPackageManager = objActivity.Call<AndroidJavaObject>("getPackageManager"))
	            {
	                using (AndroidJavaObject intent = objPackageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", pkgName))
	                {
	                    if (intent != null)
	                    {
	                        objActivity.Call("startActivity", intent);
	                        return true;
	                    }
	                }
	            }
	        }
	    }
	    return false;
	}
}
