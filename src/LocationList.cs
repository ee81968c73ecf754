using System.Collections.Generic;

/// <summary>
/// 城市表
/// </summary>
[System.Serializable]
public class LocationList
{
    public List<ProvinceInfo> provinces;
}
