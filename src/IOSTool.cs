/*
 * Exposes native iOS functions linked into the app binary, hence the __Internal import, as public
 * static wrappers for checking for an app, opening an app and reading the full-screen state.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using System.Collections.Generic;

public class IOSTool : MonoBehaviour
{
	[DllImport("__Internal")]
	extern static private bool _IOS_IsInstallApp(string packageIOSName);
	[DllImport("__Internal")]
	extern static private bool _IOS_OpenApp(string packageIOSName);
	[DllImport("__Internal")]
	extern static private bool _IOS_IsFullScreen();

	static Dictionary<string, bool> IsInstallAppTable = new Dictionary<string, bool>();
	public static bool Unity_IOS_IsInstallApp(string packageIOSName)
	{
		bool b = _IOS_IsInstallApp(packageIOSName);
		// Records the latest result for each package name; each new check overwrites the earlier
		// entry.
		IsInstallAppTable[packageIOSName] = b;
		return b;
	}
	public static bool Unity_IOS_OpenApp(string packageIOSName)
	{
		bool b = _IOS_OpenApp(packageIOSName);
		return b;
	}

    public static bool Unity_IOS_IsFullScreen()
    {
        return _IOS_IsFullScreen();
    }
}
