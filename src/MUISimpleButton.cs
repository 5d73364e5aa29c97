/*
 * A button that shows the texture from a MUISimpleButtonStyle matching its current mode, drawn
 * through the MUIImage on the same object.
 */
using UnityEngine;

[RequireComponent(typeof(MUISpriteBounds))]
[RequireComponent(typeof(MUIImage))]
public class MUISimpleButton : MUIButton
{
	public MUISimpleButtonStyle simpleButtonStyle;
	public MUIImage muiimage;
	
	private void RefreshMUIImage()
	{
		if(muiimage == null)
		{
			muiimage = (MUIImage) GetComponent(typeof(MUIImage));
			if(muiimage == null)
			{
				GeneratedPlugin.DebugLogError("There should be a MUIImage!");
			}
		}
	}
	
	private void SetSoundEvents()
	{	
	}
	
	public override void Start()
	{
		base.Start();
		RefreshMUIImage();
		SetSoundEvents();
	}

	protected override void UpdateButtonMode()
	{
		RefreshMUIImage();
		if(simpleButtonStyle != null)
		{
			string buttonModeName = GetButtonModeName();
			// Reads the style field whose name equals the mode name, such as "Hover". If no field
			// has that name, GetField returns null and GetValue throws.
			MUITextureAsset textureAsset = (MUITextureAsset)typeof(MUISimpleButtonStyle).GetField(buttonModeName).GetValue(simpleButtonStyle);
			if(muiimage != null)
			{
				muiimage.SetImageTexture(textureAsset);
			}
		}
	}
}
