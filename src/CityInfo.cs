/// <summary>
/// One city name, read by JsonUtility as an entry of a province's citys list.
/// </summary>
[System.Serializable]
public class CityInfo
{
    public string citysName;
}
