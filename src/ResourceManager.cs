/*
 * Caches Resources.Load results by name in a static dictionary, so each name is loaded at most
 * once per run.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResourceManager
{
    public static Dictionary<string, Object> resourceDic = new Dictionary<string, Object>();

    public static Object Load(string sourceName){
        Debug.Log("sourceNmae      :" + sourceName);
        if (resourceDic.ContainsKey(sourceName))
        {
            return resourceDic[sourceName];
        }
        else {
            var res = Resources.Load(sourceName);
            // A load that returns null is cached too.
            resourceDic.Add(sourceName, res);
            return res;
        }

    }
}
