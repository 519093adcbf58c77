/*
 * Holds one listed app's store ids, image URL and downloaded icon texture.
 */
using UnityEngine;

public class MoreGamePackage
{
    public string aosPackage;
    public string iosAppID;
    public string imageURL;
    public Texture2D itemBGTexture;
}
