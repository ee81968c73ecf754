/*
 * Loads JSON data tables into typed lists, one table per row type, with the file chosen by that
 * type's name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LocalData<T>
{
    public List<T> list = new List<T>();

    /// <summary>
    /// The file name is typeof(T).Name, so LocalData&lt;StepInfo&gt;.Get() asks LoadJson for
    /// "StepInfo"; the JSON must hold a list field matching this class.
    /// </summary>
    public static LocalData<T> Get()
    {
        LocalData<T> li = LoadJson.LoadJsonFromFile<LocalData<T>>(typeof(T).Name);
        // Logs the row count at error level, so it shows up even in filtered logs.
        Debug.LogError(li.list.Count);
        return li;
    }
}
public class DataAction
{
    /// <summary>
    /// 初始化
    /// </summary>
    public static void Init()
    {
        LocalData<StepInfo>.Get();
        LocalData<VideoInfo>.Get();
        LocalData<Question>.Get();
        LocalData<Lession>.Get();
        LocalData<GlobalVariableTable>.Get();
        LocalData<GifReward>.Get();
        LocalData<Chapter>.Get();
    }
    /// <summary>
    /// The argument p only lets the compiler infer T; the returned container is always new and
    /// empty, and nothing is loaded.
    /// </summary>
    public static LocalData<T> Get<T>(T p)
    {
        LocalData<T> li = new LocalData<T>();
        return li;
    }
}
