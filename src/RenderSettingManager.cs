/*
 * On Awake, copies the inspector fog and skybox values into Unity's global render settings and
 * publishes the fog color and linear range to shaders as globals.
 */
using UnityEngine;

public class RenderSettingManager : ZenvaVio.SingletonBehaviour<RenderSettingManager>
{
	public Material skyboxMaterial;

	public Color fogColor = Color.white;
	public FogMode fogMode = FogMode.Linear;
	public float fogDensity = 1.0f;
	public float linearFogStart = 30.0f;
	public float linearFogEnd = 70.0f;
	public bool fogEnable = true;

	void Awake ()
	{
		RenderSettings.fog = fogEnable;
		RenderSettings.fogMode = fogMode;
		RenderSettings.fogColor = fogColor;
		RenderSettings.fogDensity = fogDensity;
		RenderSettings.fogStartDistance = linearFogStart;
		RenderSettings.fogEndDistance = linearFogEnd;

		RenderSettings.skybox = skyboxMaterial;

		Shader.SetGlobalColor("_FogColor", fogColor);
		// Encodes linear fog as x + y*d = (d - start)/(end - start); with 30 and 70, y is 0.025
		// and x is -0.75, so distance 50 gives 0.5.
		float factor = 1.0f / (linearFogEnd-linearFogStart);
		Shader.SetGlobalVector("_FogDist", new Vector4(-factor*linearFogStart, factor, 0, 0));
	}
}
