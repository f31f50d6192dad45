/*
 * Scales the intensity of lights, reflection probes and ambient lighting by one shared multiplier.
 * Each wrapper records its target's intensity when it is built, then writes that original value
 * times the multiplier, so repeated changes never compound. The controller checks its multiplier
 * every frame and after each inspector edit. It pushes the value to every wrapper in its list only
 * when it differs from the last value seen. FindChildren walks a GameObject hierarchy and wraps
 * each Light and ReflectionProbe whose name contains no ignore entry.
 */
using UnityEngine;
using SELRANEX;
using System.Collections.Generic;
using Debug = SELRANEX.Debug;

public class BasicLightIntensity : LightIntensityInterface
{
    private Light _light;
    private float _originalIntensity;

    /// <summary>
    /// Expects a Light; the intensity read here becomes the fixed base for every later ChangeValue.
    /// </summary>
    public BasicLightIntensity(Component aComponent)
    {
        _light = aComponent as Light;
        _originalIntensity = _light.intensity;
    }

    public void ChangeValue(float aIntensityMultiplier)
    {
        // Example: a base of 2 with multiplier 0.5 gives 1, and a later multiplier of 1.5 gives 3,
        // not 1.5.
        _light.intensity = _originalIntensity * aIntensityMultiplier;
    }
}

public class ReflectionProbeIntensity : LightIntensityInterface
{
    private ReflectionProbe _reflectionProbe;
    private float _originalIntensity;

    public ReflectionProbeIntensity(Component aComponent)
    {
        _reflectionProbe = aComponent as ReflectionProbe;
        _originalIntensity = _reflectionProbe.intensity;
    }

    public void ChangeValue(float aIntensityMultiplier)
    {
        _reflectionProbe.intensity = _originalIntensity * aIntensityMultiplier;
    }
}

public class EnvironmentLightingIntensity : LightIntensityInterface
{
    private float _originalIntensity;

    public EnvironmentLightingIntensity()
    {
        // Reads the scene-wide ambient intensity from RenderSettings, so this wrapper needs no
        // component.
        _originalIntensity = RenderSettings.ambientIntensity;
    }

    public void ChangeValue(float aIntensityMultiplier)
    {
        RenderSettings.ambientIntensity = _originalIntensity * aIntensityMultiplier;
    }
}

public class LightingIntensityController : MonoBehaviour
{
    /// <summary>
    /// The inspector slider keeps the multiplier in 0..2, and 1 leaves the captured intensities
    /// unchanged.
    /// </summary>
    [Range(0, 2)]
    public float intensityMultiplier = 1f;
    public string[] lightRoots;
    public string[] ignoreNames;

    private List<LightIntensityInterface> _lightIntensityInterfaces;
    private float _previousLightIntensity;

	void Start ()
	{
	    // Seeding the last-seen value means the first Update finds no change and writes nothing.
	    _previousLightIntensity = intensityMultiplier;
	}

    void Update ()
	{
        ChangeLightIntensityMultiplierIfChanged();
    }

    private void OnValidate()
    {
        Debug.Log("OnValidate");
        ChangeLightIntensityMultiplierIfChanged();
    }

    private void ChangeLightIntensityMultiplierIfChanged()
    {
        if (intensityMultiplier != _previousLightIntensity)
        {
            ChangeLightIntensityMultiplier(intensityMultiplier);
        }
        // Recorded even when unchanged, so the next call compares against the latest value.
        _previousLightIntensity = intensityMultiplier;
    }

    private void ChangeLightIntensityMultiplier(float aLightIntensityMultiplier)
    {
        // While the list does not exist, a change is dropped, and it is not replayed later because
        // the last-seen value has already been updated.
        if (_lightIntensityInterfaces == null)
        {
            return;
        }

        for (var i = 0; i < _lightIntensityInterfaces.Count; i++)
        {
            _lightIntensityInterfaces[i].ChangeValue(aLightIntensityMultiplier);
        }
    }

    private bool TestIgnore(string aName)
    {
        for (int i = 0; i < ignoreNames.Length; i++)
        {
            // The name is lowercased but the entries are not, so an entry with capitals never
            // matches.
            if (aName.ToLower().Contains(ignoreNames[i]))
            {
                return true;

            }
        }
        return false;
    }

    private void FindChildren(GameObject go)
    {
        Light[] lights = go.transform.GetComponents<Light>();
        for (int i = 0; i < lights.Length; i++)
        {
            var test = TestIgnore(lights[i].name);
            if (!test)
            {    
                _lightIntensityInterfaces.Add(new BasicLightIntensity(lights[i]));
            }
        }

        ReflectionProbe[] reflectionProbes = go.transform.GetComponents<ReflectionProbe>();
        for (int i = 0; i < reflectionProbes.Length; i++)
        {
            var test = TestIgnore(reflectionProbes[i].name);
            if (!test)
            {
                _lightIntensityInterfaces.Add(new ReflectionProbeIntensity(reflectionProbes[i]));
            }
        }
        // Recurses depth-first into every child, so deeply nested lights are wrapped too; an
        // ignored name skips only that component, not its children.
        for (int i = 0; i < go.transform.childCount; i++)
        {
            FindChildren(go.transform.GetChild(i).gameObject);
        }
    }
}
