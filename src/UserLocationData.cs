/// <summary>
/// 逆地理编码返回的位置
/// </summary>
[System.Serializable]
public class UserLocationData
{
    public LocationResult result;
}

[System.Serializable]
public class LocationResult
{
    /// <summary>
    /// Names must match the JSON keys, as JsonUtility maps fields by name; keys without a field are
    /// ignored.
    /// </summary>
    public string formatted_address;
    public AddressComponent addressComponent;
}

[System.Serializable]
public class AddressComponent
{
    public string province;
    public string city;
}
