/*
 * JsonUtility can't parse a bare top-level array, so the chapters sit in a list field.
 */
using System.Collections.Generic;

[System.Serializable]
public class MaterialChapterList
{
    public List<MaterialChapter> list;
}
