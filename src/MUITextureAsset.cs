using UnityEngine;

//
// The texture asset is a class that stores all texture settings in scriptable object file, NOT a prefab..
//
public class MUITextureAsset : ScriptableObject
{
	public Texture2D texture;
	
	public bool isUsingAtlas = false;
	public MUIAtlasData atlasData;

	// variables that are used in combination with original muisprite script
	public int scale9GridBorderLeft = 0; //33 for large frame	
	public int scale9GridBorderRight = 0;//33 for large frame	
	public int scale9GridBorderTop = 0;	 //33 for large frame
	public int scale9GridBorderBottom = 0;//33 for large frame
	
	public bool useOpaqueShader = false;

	public bool scale9GridHideCenter = false; // remove the center part of the image for scale9

	// function that gets the texture coordinates
	public Rect GetTexCoord()
	{
		if(isUsingAtlas && atlasData != null)
		{	
			// The atlas is searched by this asset's own name, so the asset must be named like its
			// atlas entry.
			Rect textCoord = atlasData.GetTexCoord(name);				
			// Atlas rectangles measure y from the top and UVs measure it from the bottom; y 0 and
			// height 32 in a 256 texture becomes 224.
			textCoord.y = texture.height - textCoord.y - textCoord.height;
			// calculate UVs
			textCoord = new Rect(textCoord.x/texture.width , textCoord.y/texture.height, textCoord.width/texture.width, textCoord.height/texture.height);
			
			return textCoord;
		}
		else
		{
			// Without an atlas the whole texture is used.
			return new Rect(0, 0, 1, 1);
		}
	}
}
