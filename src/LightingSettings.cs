/*
 * Copies this component's serialized lighting values into Unity's global RenderSettings: ambient
 * mode, skybox, sun light, subtractive shadow color and the three ambient colors. It applies them
 * once on Awake. In the editor, ExecuteInEditMode lets it apply them on every Update so inspector
 * edits show at once; during play it does so only when updateAtRuntime is set.
 */
using UnityEngine;
using UnityEngine.Rendering;

[ExecuteInEditMode]
public class LightingSettings : MonoBehaviour
{
    [SerializeField] private AmbientMode source;
    [SerializeField] private Material skyboxMaterial;
    [SerializeField] private Light sunSource;
    [SerializeField] private Color realtimeShadowColor;
    /// <summary>
    /// These are HDR color pickers; in a flat ambient mode this sky color is the only ambient color
    /// used.
    /// </summary>
    [SerializeField][ColorUsage(true, true)] private Color skyColorOrFlatColor;
    [SerializeField][ColorUsage(true, true)] private Color equatorColor;
    [SerializeField][ColorUsage(true, true)] private Color groundColor;
    [SerializeField] private bool updateAtRuntime = false;
    private void Awake()
    {
        UpdateSettings();
    }

    void Update()
    {
        if (!Application.isPlaying || updateAtRuntime)
        {
            UpdateSettings();
        }
    }

    void UpdateSettings()
    {
        RenderSettings.ambientMode = source;
        RenderSettings.skybox = skyboxMaterial;
        RenderSettings.sun = sunSource;
        RenderSettings.subtractiveShadowColor = realtimeShadowColor;
        RenderSettings.ambientSkyColor = skyColorOrFlatColor;
        RenderSettings.ambientEquatorColor = equatorColor;
        RenderSettings.ambientGroundColor = groundColor;
    }
}
