// As the editor's atlas menu does for a developer: `atlas MAXSIZE NAME:WxH...` packs blank textures of those names and
// sizes with MUIAtlasGenerator into atlases of at most MAXSIZE x MAXSIZE, prints each atlas's size and each texture's
// atlas and rect, and reads the first texture back through a MUITextureAsset set to use its atlas.
using System;
using System.Linq;
using UnityEngine;

public static class AtlasExample
{
	public static int Run(string[] args)
	{
		int max = int.Parse(args[1]);
		MUIAtlasGenerator g = new MUIAtlasGenerator(new MUIAtlasCreationParams { maxAtlasWidth = max, maxAtlasHeight = max });
		for (int i = 2; i < args.Length; i++)
		{
			string[] a = args[i].Split(':'), size = a[1].Split('x');
			g.RegisterTexture(new Texture2D(int.Parse(size[0]), int.Parse(size[1])) { name = a[0] });
		}
		MUIAtlasOutput r = g.Generate(false);
		for (int i = 0; i < r.atlases.Length; i++)
			Console.WriteLine("atlas" + i + ": " + r.atlases[i].width + "x" + r.atlases[i].height);
		for (int i = 0; i < r.textures.Length; i++)
			Console.WriteLine(r.textures[i].name + ": atlas" + r.atlasPerTexture[i] + " " + r.texCoords[i]);
		MUIAtlasData data = ScriptableObject.CreateInstance<MUIAtlasData>();
		data.textureNames = r.textures.Select(t => t.name.ToLowerInvariant()).ToArray();
		data.atlases = r.atlasPerTexture.Select(a => "atlas" + a).ToArray();
		data.textureCoordinates = r.texCoords;
		MUITextureAsset asset = ScriptableObject.CreateInstance<MUITextureAsset>();
		asset.name = args[2].Split(':')[0];
		asset.texture = r.atlases[r.atlasPerTexture[Array.FindIndex(r.textures, t => t.name == asset.name)]];
		asset.isUsingAtlas = true;
		asset.atlasData = data;
		Console.WriteLine("MUITextureAsset " + asset.name + " in " + data.GetAtlasName(asset.name) + ": GetTexCoord " + asset.GetTexCoord());
		return 0;
	}
}
