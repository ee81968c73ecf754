/*
 * Pairs an image path with its loaded texture.
 */
using UnityEngine;
public class TextureData {
    public string path;
    public Texture2D texture2d;
}
