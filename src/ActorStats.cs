// Handles loading of data associated with a character 
// On the character when they are loaded into the scene

using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Actor Components/Actor Stats")]
public class ActorStats : MonoBehaviour
{
	public static ActorStats instance
	{
		get { return Singleton<ActorStats>.instance; }
	}

	public Transform characterToLoad = null;

	/// <summary>
	/// Slot ids compared with EquippableItem.slot in LoadAdditionalItems to pick the ski or
	/// snowboard handling.
	/// </summary>
	const int slot_skis = 944263104;
	const int slot_snowboard = 922063207;

	/// <summary>
	/// Three static parallel lists shared by all instances: index i in each describes the same
	/// board renderer. Add and remove entries in all three together so the indices stay aligned.
	/// </summary>
	private static List<Mesh> mainMeshes = new List<Mesh>();
	private static List<Mesh> altMeshes = new List<Mesh>();
	private static List<SkinnedMeshRenderer> boardMeshRenderers = new List<SkinnedMeshRenderer>();

	internal static Vector2 boardUVTiling = new Vector2(1f, 1f);
	/// <summary>
	/// The last fakey state applied. UpdateUVTiling does nothing until the state changes, so a
	/// first call with false is a no-op.
	/// </summary>
	private static bool wasFakey = false;

	protected ActorBase actor = null;

	/// <summary>
	/// For each registered board: a destroyed renderer (Unity's == null) is removed from all three
	/// lists, and i-- revisits the entry shifted into its slot. A board with no alternate mesh gets
	/// its texture flipped vertically through a per-renderer material copy. Otherwise the main or
	/// alternate mesh is swapped in.
	/// </summary>
	public static void UpdateUVTiling(bool isFakey) {
		if (isFakey == wasFakey) {
			return;
		}

		for (int i = 0; i < boardMeshRenderers.Count; i++) {
			if (boardMeshRenderers[i] == null) {
				boardMeshRenderers.RemoveAt(i);
				mainMeshes.RemoveAt(i);
				altMeshes.RemoveAt(i);

				i--;
			}
			else if (altMeshes[i] == null) {
				boardUVTiling.y = isFakey? -1f : 1f;
				boardMeshRenderers[i].material.SetTextureScale("_MainTex", boardUVTiling);
			}
			else {
				boardMeshRenderers[i].sharedMesh = isFakey? altMeshes[i] : mainMeshes[i];
			}
		}

		wasFakey = isFakey;
	}

	public void BuildModelFromInventory(AssetManagerRef baseModelRef, List<EquippableItem> additionalItems, bool isGhost)
	{
		List<Transform> bones = new List<Transform>();
		// Captured before any model is added; AddModelFromPrefab binds the new meshes' bones to
		// these transforms by name.
		Transform[] templateTransforms = gameObject.GetComponentsInChildren<Transform>();
		List<Material> materials = new List<Material>();

		if(baseModelRef != null)
		{
			AddModel(baseModelRef, materials, templateTransforms, bones);
		}
		else 
		{
			GeneratedPlugin.DebugLogWarning("there is no inventory, spawning default");
			// With no base model reference, the model referenced as "snowboarder" is used.
			AddModel((AssetManagerRef)"snowboarder", materials, templateTransforms, bones);
		}
		
		//so we don't have stuff like hood clothing floating around on their head
		LoadAdditionalItems(additionalItems);
	}

	public void LoadAdditionalItems(List<EquippableItem> additionalItems)
	{
		// Only EquippableSkin items whose material loads are applied. Renderers are matched by
		// "Skis"/"skis" or "Board"/"board" in their names.
		if (additionalItems == null || additionalItems.Count == 0)
		{
			return;
		}

		var skin_meshes = GetComponentsInChildren<SkinnedMeshRenderer>();
		if (skin_meshes.Length > 0)
		{
			foreach (var item in additionalItems)
			{
				if (!(item is EquippableSkin))
				{
					continue;
				}

				var skin = item as EquippableSkin;
				var material = AssetManager.instance.GetAsset<Material>(skin.material);

				if (material == null)
				{
					continue;
				}
				
				if (item.slot == slot_skis)
				{
					for (int i = 0; i < skin_meshes.Length; i++)
					{
						if (skin_meshes[i].name.Contains("Skis") || skin_meshes[i].name.Contains("skis"))
						{
							skin_meshes[i].material = material;
						}
					}

					continue;
				}
				
				if (item.slot == slot_snowboard)
				{
					Mesh mainMesh = AssetManager.instance.GetAsset<Mesh>(skin.mesh);
					Mesh altMesh = AssetManager.instance.GetAsset<Mesh>(skin.mesh_alt);
					
					for (int i = 0; i < skin_meshes.Length; i++)
					{
						if (skin_meshes[i].name.Contains("Board") || skin_meshes[i].name.Contains("board"))
						{
							// Each matched board renderer is registered so UpdateUVTiling can
							// change it later. A null altMesh selects the texture-flip path there.
							boardMeshRenderers.Add(skin_meshes[i]);
							mainMeshes.Add(mainMesh);
							altMeshes.Add(altMesh);
							
							skin_meshes[i].sharedMesh = mainMesh;
							skin_meshes[i].material = material;
						}
					}
					
					continue;
				}
			}
		}
	}

	public void SetMaterialsOutline() {
	}
	
	public void SetMaterialsNormal()
	{
	}

	//Forcibly strip extra mesh renderers so were left with only 1- the main body mesh renderer
	//Stripes out all other mesh renderers so we can culll extra shit like boots, head down to a single mesh.
	public void StripExtraMeshRenderers() {
		// Keeps the first renderer GetComponentsInChildren returns and destroys the rest at once.
		// Later lookups in the same frame then no longer see them, which Destroy would not
		// guarantee.
		SkinnedMeshRenderer[] mesh_renderers = this.gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
		for (int i=1; i < mesh_renderers.Length; i++) {
			GameObject.DestroyImmediate(mesh_renderers[i]);
		}

	}

	/// <summary>
	/// Stripping runs before building, so the merged renderers created by BuildModelFromInventory
	/// are not removed.
	/// </summary>
	public void SetupFromInventory(int level, AssetManagerRef baseModelRef, List<EquippableItem> inventory, bool shellScreen, bool isGhost){
		//remove the shit we won't use for splitscreen portraits
		StripExtraMeshRenderers();
		//build the rest of the models
		BuildModelFromInventory(baseModelRef, inventory, isGhost);
	}
	
	private void AddModel(AssetManagerRef skinRef, List<Material> materials, Transform[] transforms, List<Transform> bones)
	{
		Object prefab = AssetManager.instance.GetAsset<GameObject>(skinRef);

		// A missing asset is logged, and the actor is left without that model.
		if (prefab == null)
		{
			GeneratedPlugin.DebugLogError("MISSING PREFAB: " + skinRef.name);
			return;
		}

		AddModelFromPrefab(((GameObject)prefab).transform, materials, transforms, bones);
	}
	
	/// <summary>
	/// Instantiates the prefab temporarily. For each skinned renderer it adds a child under this
	/// actor that shares the renderer's mesh and materials, and rebinds its bones by name to the
	/// given transforms. The first name match wins.
	/// </summary>
	public void AddModelFromPrefab(Transform prefab, List<Material> materials, Transform[] transforms, List<Transform> bones)
	{
		if (prefab == null)
		{
			GeneratedPlugin.DebugLogError("NULL PREFAB");
			return;
		}

		Transform instance = (Transform)Instantiate(prefab, transform.position, transform.rotation);
		
		if (instance == null)
		{
			GeneratedPlugin.DebugLogError("Failed to instantiate " + prefab.name);
			return;
		}
		
		GameObject instanceRoot = instance.gameObject;

		if (instanceRoot == null)
		{
			return;
		}
		
		Component[] skinnedMeshes = instanceRoot.GetComponentsInChildren(typeof(SkinnedMeshRenderer));
		
		if (skinnedMeshes.Length == 0)
		{
			GeneratedPlugin.DebugLogError("Could not find skinned mesh renderer " + instanceRoot.name);
			return;
		}
		
		foreach (Component component in skinnedMeshes)
		{
			var skin = (SkinnedMeshRenderer)component;

			materials.AddRange(skin.sharedMaterials);
			bones = new List<Transform>();
						
			// Merges the geometry
			GameObject mergedTransform = new GameObject("Merged Geometry: " + skin.name); 
			SkinnedMeshRenderer mergedSkin = (SkinnedMeshRenderer)mergedTransform.AddComponent(typeof(SkinnedMeshRenderer));
			// Makes Unity recompute bounds every frame, so the merged mesh is not culled while the
			// skeleton moves it.
			mergedSkin.updateWhenOffscreen = true;
			mergedSkin.sharedMesh = skin.sharedMesh;
			mergedSkin.sharedMaterials = skin.sharedMaterials; 
			mergedTransform.transform.parent = gameObject.transform;
			
			foreach(Transform bone in skin.bones)
			{
				foreach(Transform transform in transforms)
				{
					if(transform.name == bone.name)
					{
						bones.Add(transform);
						break;
					}
				}
			}
			
			mergedSkin.bones = bones.ToArray();
		}

		if (Application.isPlaying) {
			// The temporary instance is destroyed only in play mode; outside it the instance stays
			// in the scene.
			Destroy(instanceRoot);
		}
	}
}
