/*
 * Holds a static type array whose single entry is ProgressionManager.
 */
using UnityEngine;
using System;

public class AugmentedTemplateTypes 
{
	public AugmentedTemplateTypes() {}
	public static Type[] AugmentedTypesArray = new Type[]
	{
		typeof(ProgressionManager)
	};
}
