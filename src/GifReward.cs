/// <summary>
/// Serializable class without fields; JSON read into it sets nothing.
/// </summary>
[System.Serializable]
public class GifReward
{
}
