/*
 * Holds fixed app configuration as static read-only properties and two assignable static fields.
 * It also has small helpers for the Unity persistent data path, stacking IMGUI buttons, and
 * reading an Android board/hardware string.
 */
using UnityEngine;

public class SDKContent {
	//自设广告渠道码
	public static string Channel {
		get {
			return "GooglePlay";
		}
	}


    //Admob账号
    public static string Admob_appid {
		get {
			return "YOUR_ADMOB_APP_ID_ANDROID";
		}
	}
    /// <summary>
    /// Unlike its Android counterpart, this is a writable field, so any code can replace the value
    /// at runtime.
    /// </summary>
    public static string Admob_appidIOS = "YOUR_ADMOB_APP_ID_IOS";

    //友盟账号
    public static string UmengAppid {
        get {
            return "YOUR_UMENG_APP_KEY";
        }
    }


    //AppsFlyer账号
    public static string APPSFLYER_DEV_KEY {
        get {
            return "YOUR_APPSFLYER_DEV_KEY";
        }
    }
   
    internal static string AppsFlyerAppid {
        get {
            return "GooglePlay";
        }
    }

    //bugly账户
    internal static string BuglyAppid {
		get {
			return "YOUR_BUGLY_APP_ID";
		}
	}

	//bugly账户
	internal static string BuglyAppkey {
		get {
			return "YOUR_BUGLY_APP_KEY";
		}
	}

	//游戏链接
	internal static string GameURL {
		get {
			return "https://play.google.com/store/apps/details?id=com.example.planetoverlord";
		}
	}

    //facebook账户
    public static string FacebookAppid {
        get {
            return "YOUR_FACEBOOK_APP_ID";
        }
    }

    //facebook账户
    public static string FacebookDisplayName {
        get {
            return "Planet Overlord";
        }
    }


    //接口
    public static string elnorohttp = "https://data.example:11000/user_data_server/";

    //waiter账户
    public static string elnorokey {
		get {
			return "YOUR_DATA_SERVER_KEY";
		}
	}

	//waiter账户
	public static string elnorovalue {
		get {
			return "YOUR_DATA_SERVER_VALUE";
		}
	}
	//其它工具类
	public static string getPersistentDataPath(){
		return Application.persistentDataPath ;
	}




    /// <summary>
    /// Adds 100 to screeny (80 height plus a 20 gap) before drawing, so successive buttons stack
    /// downward: starting from 0, calls draw at y=100, then y=200. GUI.Button only works inside
    /// OnGUI and returns true on the frame it is clicked.
    /// </summary>
    public static bool CreateButton(string name,ref float screeny,float screenx=20f)
    {
        
        float width = 100;
        float height = 80;
        screeny = screeny + height + 20;
        return GUI.Button(new Rect(screenx, screeny, width, height), name);
    }

    public static string GetBoard()
    {
        // Reads the static BOARD and HARDWARE fields of android.os.Build through the Java bridge
        // and joins them with '#'. This needs an Android runtime, and the using block releases the
        // Java class reference.
        using (AndroidJavaClass android = new AndroidJavaClass("android.os.Build"))
        {
            return android.GetStatic<string>("BOARD") + "#" + android.GetStatic<string>("HARDWARE");
        }
    }
}
