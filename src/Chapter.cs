/// <summary>
/// Serializable class with no fields, so parsing JSON into it fills nothing.
/// </summary>
[System.Serializable]
public class Chapter
{
}
