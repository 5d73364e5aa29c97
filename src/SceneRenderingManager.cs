/*
 * Per-scene rendering setup and flare fading. Update waits for MasterObject to initialize, then
 * runs Init once to register this object as the singleton, collect flare lights, set the ambient
 * light and set layer culling. Every frame after that, each collected light's intensity fades
 * linearly with its distance from the camera.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneRenderingManager : MonoBehaviour
{
	public static SceneRenderingManager instance { get { return Singleton<SceneRenderingManager>.instanceNoFind; } }
	
	public float flareStartFadeDistance = 50.0f; // begin fading from 0 to max intensity, where on befre start fade = max, and started at end fade = 0
	public float flareEndFadeDistance = 100.0f;
	
	public Color ambientLight = Color.magenta;
	
	private List<Light> flareLights = new List<Light>();
	/// <summary>
	/// Original intensities, parallel by index to flareLights and captured once in Init.
	/// </summary>
	private List<float> flareIntensities;
	
	private bool isInitialized = false;
	
	private void Init()
	{
		if (Singleton<SceneRenderingManager>.instanceNoFind != null)
		{
			GeneratedPlugin.DebugLogError("Are there two Scene Rendering Managers?");
		}
		Singleton<SceneRenderingManager>.instanceNoFind = this;
		
		flareLights = new List<Light>();
		flareIntensities = new List<float>();
		Light[] lights = (Light[])Util.FindExpensivelyObjectsOfType(typeof(Light));
		for (int i = 0; i < lights.Length; i++)
		{
			if (lights[i].flare != null)
			{
				// Only non-directional flare lights without a LightDiminisher are managed; lights
				// that have one are left to that component.
				if (lights[i].type != LightType.Directional)
				{
					if ((LightDiminisher)lights[i].GetComponent(typeof(LightDiminisher)) == null)
					{
						flareLights.Add(lights[i]);
						flareIntensities.Add(lights[i].intensity);
					}	
				}
			}
		}
		
		RenderSettings.ambientLight = ambientLight;
		
		// One entry per Unity layer. A zero entry falls back to the camera's far plane, so only
		// layer 0 is culled at 200 units.
		float[] cullingDistances = new float[32];
		cullingDistances[0] = 200; // #0 is the default layer
		if (Camera.mainCamera != null)
		{
			Camera.mainCamera.layerCullDistances = cullingDistances;
		}
	}
	
	private void ManageFlare(Light lightIn, float intensity)
	{
		if (Camera.main == null)
		{
			return;
		}
		
		float dist = (Camera.main.transform.position - lightIn.transform.position).magnitude;
		
		// Between the two distances, intensity scales linearly: with 50 and 100, a light at 75
		// gets half its original intensity. When the two distances are equal, the outer branches
		// catch every distance, so the division is never reached.
		if (dist >= flareEndFadeDistance)
		{
			lightIn.enabled = false;
		}
		else if (dist <= flareStartFadeDistance)
		{
			lightIn.enabled = true;
			lightIn.intensity = intensity;
		}
		else
		{
			lightIn.enabled = true;
			lightIn.intensity = intensity * (flareEndFadeDistance - dist) / (flareEndFadeDistance - flareStartFadeDistance);
		}
	}
	
	private void Update()
	{
		if (!MasterObject.initialized)
		{
			return;
		}
		
		if (!isInitialized)
		{
			Init();
			isInitialized = true;
		}
		
		for (int lightIndex = 0; lightIndex < flareLights.Count; lightIndex++)
		{
			ManageFlare(flareLights[lightIndex], flareIntensities[lightIndex]);
		}
	}
}
