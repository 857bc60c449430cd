/*
 * Keeps a copy of the scene's light probes and applies it to the lightmap settings when the object
 * starts.
 */
using UnityEngine;

public class SceneLightProbes : MonoBehaviour {

    public LightProbes lightProbes;

	void Start () {
		SetLightProbes();
	}

    public void SetLightProbes()
    {
        LightmapSettings.lightProbes = lightProbes;
    }

    public void SaveLightProbesSetting()
    {
        lightProbes = Instantiate(LightmapSettings.lightProbes);
    }

    public void FromLightProbes()
    { }
}
