/*
 * One province: its name and the cities JsonUtility reads into citys.
 */
using System.Collections.Generic;

[System.Serializable]
public class ProvinceInfo
{
    public string provinceName;
    public List<CityInfo> citys;
}
