/*
 * Holds the resource name string for the project item.
 */
using UnityEngine;

public class ResourceName {
    public static string ProjectItem = "ProjectItem";//班级项
}
