/*
 * Resolves per-platform base locations. PathPreFix points at bundled StreamingAssets content,
 * adding a URL scheme on the platforms that need one. DataPath gives a folder named "test" that
 * LoadJson reads data and images from, and it creates that folder on mobile platforms.
 */
using UnityEngine;

public class ResourceURL
{

    //放在本地SD卡的资源地址
    public static string PathPreFix
    {
        get
        {
           
			if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXEditor)
			{
				return Application.streamingAssetsPath;
			}
			else if (Application.platform == RuntimePlatform.Android)
			{
				// On Android the StreamingAssets content lives inside the package, so it is
				// addressed with a jar URL.
				return "jar:file://" + Application.dataPath + "!/assets";
			}
            else if (Application.platform == RuntimePlatform.WindowsEditor)
            {
	            return "file://" + Application.streamingAssetsPath;
            }
            else
			{
				return Application.streamingAssetsPath;
			}
		}
    }

    public static string DataPath
    {
        get
        {
            string result = "test".ToLower();
            if (Application.isMobilePlatform)
            {
                // For example, a persistentDataPath of "/x/files" gives "/x/files/test/". The
                // folder is created on the first access if it is missing.
                string datapath = Application.persistentDataPath + "/" + result + "/";
                if (!System.IO.Directory.Exists(datapath))
                {
                    System.IO.Directory.CreateDirectory(datapath);
                }
                return datapath;
            }
            else if(Application.platform == RuntimePlatform.OSXEditor)
            {
                // Takes the parent of the Assets folder, so "/proj/Assets" becomes "/proj/test/".
                int index = Application.dataPath.LastIndexOf('/');
                return Application.dataPath.Substring(0, index + 1) + result + "/";
            }
            // All other platforms use the fixed "c:/test/", and this branch never creates the
            // folder.
            return "c:/" + result + "/";
        }
    }
}
