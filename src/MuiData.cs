using UnityEngine;
using System;
using Object = UnityEngine.Object;

/// <summary>
/// The three arrays run in parallel: entry i of textureNames, atlases and textureCoordinates
/// describe the same texture, so they must keep the same length and order.
/// </summary>
public class MUIAtlasData : ScriptableObject
{
    public string[] textureNames = new string[0];
    public string[] atlases = new string[0];
    public Rect[] textureCoordinates = new Rect[0];

    /// <summary>
    /// Matching ignores case because names are stored lower-cased; returns null when the texture is
    /// in no atlas.
    /// </summary>
    public string GetAtlasName(string textureName)
    {
        // atlases are always lower case, so textureNames contains the lower case of the original name,
        // but for the return atlas name we perserve the case of the atlas, since it is used to load Resources!
        string lcTextureName = textureName.ToLowerInvariant();
        int index = Array.FindIndex(textureNames, x => x == lcTextureName);
        if (index != -1)
        {
            return atlases[index];
        }
        else
            return null;
    }

    /// <summary>
    /// Returns an all-zero Rect when the name is not found, which cannot be told apart from a
    /// stored zero rect.
    /// </summary>
    public Rect GetTexCoord(string textureName)
    {
        // see GetAtlasName
        string lcTextureName = textureName.ToLowerInvariant();
        int index = Array.FindIndex(textureNames, x => x == lcTextureName);
        if (index != -1)
            return textureCoordinates[index];

        return new Rect();
    }
}

public class MUIAtlasFolder : FolderReferencer
{
    [HideInInspector]
    public MUIAtlasCreationParams atlasParams;

    /// <summary>
    /// Case-sensitive: "textureatlas" in a path does not count.
    /// </summary>
    public static bool isAtlas(string path)
    {
        return path.IndexOf("TextureAtlas") >= 0;
    }

    /// <summary>
    /// Case-insensitive check for the assets/ui/ folder anywhere in the path.
    /// </summary>
    public static bool IsInUITextureFolder(string path)
    {
        if (path.ToLower().Contains("assets/ui/"))
        {
            return true;
        }
        return false;
    }
}
