/*
 * Holds one texture per button mode; MUISimpleButton finds these fields by name, so renaming one
 * breaks that lookup.
 */
using UnityEngine;

public class MUISimpleButtonStyle : ScriptableObject
{	
	public MUITextureAsset Normal;		
	public MUITextureAsset Hover;		
	public MUITextureAsset Active;		
	public MUITextureAsset Disabled;
	public MUITextureAsset ToggledOnNormal;
	public MUITextureAsset ToggledOnHover;
	public MUITextureAsset ToggledOnActive;
	public MUITextureAsset ToggledOnDisabled;
}
