using UnityEngine;

/// <summary>
/// A UI picture: its texture (from a MUITextureAsset or a plain texture), colour and size.
/// Replace takes a texture, a texture asset, its AssetManager name or ref, or "mui_hide".
/// </summary>
public class MUIImage : Replaceable
{
	public MUITextureAsset textureAsset;
	public Texture texture;
	public Color color = Color.white;
	public float width = 1f;
	public float height = 1f;

	public void SetImageTexture(MUITextureAsset asset)
	{
		textureAsset = asset;
		texture = (asset != null) ? asset.texture : null;
	}

	public void SetColor(Color c)
	{
		color = c;
	}

	public void SetAlpha(float alpha)
	{
		color.a = alpha;
	}

	public float GetAlpha()
	{
		return color.a;
	}

	public override void Replace(string keyIn, object replacement)
	{
		if (keyIn != replacementKey || replacement == null || IsToggle(replacement))
		{
			base.Replace(keyIn, replacement);
			return;
		}
		if (replacement is Texture)
		{
			textureAsset = null;
			texture = (Texture)replacement;
		}
		else if (replacement is MUITextureAsset)
		{
			SetImageTexture((MUITextureAsset)replacement);
		}
		else if (replacement is AssetManagerRef)
		{
			SetImageTexture(AssetManager.instance.GetAsset<MUITextureAsset>((AssetManagerRef)replacement));
		}
		else if (replacement is string)
		{
			SetImageTexture(AssetManager.instance.GetAsset<MUITextureAsset>((string)replacement));
		}
		else
		{
			return;
		}
		// A new picture shows an image that "mui_hide" had hidden.
		gameObject.SetActive(true);
	}
}
