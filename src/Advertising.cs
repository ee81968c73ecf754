/*
 * A plain data holder that pairs a url and an index with two Transforms.
 */
using UnityEngine;

public class Advertising
{
    public string url;
    public int index;
    public Transform pic;
    public Transform point;
}
