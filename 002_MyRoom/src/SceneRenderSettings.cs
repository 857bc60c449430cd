/*
 * Holds a scene's fog, ambient light, skybox, halo and flare values as serialized fields and
 * copies them to or from Unity's global RenderSettings. The most recent instance to wake becomes
 * the static inst, which GetEnvTex reads for the environment texture. OnDestroy clears inst only
 * when no newer instance has replaced it. The bloom, light layout, light rotation and
 * depth-of-field fields are only stored here.
 */
using UnityEngine;

public class SceneRenderSettings : MonoBehaviour
{
	public static SceneRenderSettings inst;

	private const string EnvMapPath = "avatar/base/Texture/EnvMap{0}";

	public bool fog;

	public Color fogColor = new Color(0.5019608f, 0.5019608f, 0.5019608f, 1f);

	public FogMode fogMode = FogMode.ExponentialSquared;

	public float fogDensity = 0.01f;

	public float fogStartDistance;

	public float fogEndDistance = 300f;

	public Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);

	public Material skybox;

	public float haloStrength = 0.5f;

	public int lightLayoutNo;

	public float lightRotation;

	public float flareStrength = 1f;

	public float bloomThreshold = 0.5f;

	public float bloomIntensity = 1f;

	public Texture envMapTex;

	public int envMapNo;

	public float dofFocalSize = 1.2f;

	public float dofAperture = 0.68f;

	public bool bloomNotUsed;

	private void Awake()
	{
		inst = this;
		// Applying the values in Awake puts them in place before any Start in the scene runs.
		SetRenderSettings();
	}

	private void Start()
	{
		SetRenderSettings();
		SetEnvMap();
	}

	private void SetRenderSettings()
	{
		RenderSettings.fog = fog;
		RenderSettings.fogColor = fogColor;
		RenderSettings.fogMode = fogMode;
		RenderSettings.fogDensity = fogDensity;
		RenderSettings.fogStartDistance = fogStartDistance;
		RenderSettings.fogEndDistance = fogEndDistance;
		RenderSettings.ambientLight = ambientLight;
		RenderSettings.skybox = skybox;
		RenderSettings.haloStrength = haloStrength;
		RenderSettings.flareStrength = flareStrength;
	}

	/// <summary>
	/// This is the reverse of ToRenderSettings: it captures the current global values into the
	/// fields, so a later ToRenderSettings restores them.
	/// </summary>
	public void FromRenderSettings()
	{
		fog = RenderSettings.fog;
		fogColor = RenderSettings.fogColor;
		fogMode = RenderSettings.fogMode;
		fogDensity = RenderSettings.fogDensity;
		fogStartDistance = RenderSettings.fogStartDistance;
		fogEndDistance = RenderSettings.fogEndDistance;
		ambientLight = RenderSettings.ambientLight;
		skybox = RenderSettings.skybox;
		haloStrength = RenderSettings.haloStrength;
		flareStrength = RenderSettings.flareStrength;
	}

	public void ToRenderSettings()
	{
		RenderSettings.fog = fog;
		RenderSettings.fogColor = fogColor;
		RenderSettings.fogMode = fogMode;
		RenderSettings.fogDensity = fogDensity;
		RenderSettings.fogStartDistance = fogStartDistance;
		RenderSettings.fogEndDistance = fogEndDistance;
		RenderSettings.ambientLight = ambientLight;
		RenderSettings.skybox = skybox;
		RenderSettings.haloStrength = haloStrength;
		RenderSettings.flareStrength = flareStrength;
	}

	private void OnDestroy()
	{
		// Clearing only while this is still the registered instance means that destroying an older
		// copy does not wipe a newer one.
		if (inst == this)
		{
			inst = null;
		}
	}

	public void SetEnvMap()
	{
		// A texture assigned in the inspector takes priority. Otherwise the texture is loaded from
		// Resources with envMapNo formatted into the path, and a missing resource leaves the field
		// null.
		if (envMapTex == null)
		{
			string text = string.Format(Module.gxl<string>(1573963528u), envMapNo);
			envMapTex = Resources.Load<Texture>(text);
		}
	}

	public static Texture GetEnvTex()
	{
		if (inst != null)
		{
			return inst.envMapTex;
		}
		return null;
	}
}
