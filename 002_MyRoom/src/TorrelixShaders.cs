/*
 * Loads the game's shaders as a resumable sequence and hands them out by name. LoadShader builds
 * two lookup tables: one keyed mostly by each shader's own name, and a preview table that maps a
 * normal shader's name to a preview-model variant. It also registers load and unload closures for
 * three shaders that are fetched only when asked for. GetShader runs any pending closure for the
 * requested key before looking up, and both getters fall back to a default shader on a miss. Reset
 * undoes those on-demand loads, and LoadShader calls it when rerun; the enumerator must have been
 * advanced at least once before a getter or Reset is used, since they read tables it creates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds one loaded set of shaders per instance, while the property IDs are static, so every
/// instance shares the values set by the most recent LoadShader run.
/// </summary>
public class TorrelixShaders
{
    public static readonly Color defaultDamageEffectColor = Color.gray;
    /// <summary>
    /// This and the next two properties are filled only when a GetShader request runs their load
    /// closure, and Reset sets them back to null.
    /// </summary>
    public Shader standardShader { get; private set; }
    public Shader hqNpcSkinShader { get; private set; }
    public Shader hqMonsterShader { get; private set; }
    /// <summary>
    /// From here the properties are assigned as LoadShader runs, in the order it lists them, and
    /// Reset leaves them alone; a later LoadShader run simply overwrites them.
    /// </summary>
    public Shader proxyLightProbesColorShader { get; private set; }
    public Shader proxyLightProbesColorLowShader { get; private set; }
    public Shader proxyLightProbesGlowShader { get; private set; }
    public Shader proxyLightProbesColorBlinkShader { get; private set; }
    public Shader proxyLightProbesColorBlinkLowShader { get; private set; }
    public Shader proxyLightProbesColorSclShader { get; private set; }
    public Shader proxyLightProbesColorSclLowShader { get; private set; }
    public Shader proxyLightProbesColorFreqShader { get; private set; }
    public Shader proxyLightProbesColorFreqLowShader { get; private set; }
    public Shader proxyLightProbesColorRimShader { get; private set; }
    public Shader proxyLightProbesColorRimLowShader { get; private set; }
    public Shader proxyLightProbesColorEnvMapShader { get; private set; }
    public Shader proxyLightProbesColorEnvMapLowShader { get; private set; }
    public Shader proxyLightProbesColorCutoutShader { get; private set; }
    public Shader proxyLightProbesColorCutoutLowShader { get; private set; }
    public Shader proxyUnlitShader { get; private set; }
    public Shader proxyHQCharaOpaqueShader { get; private set; }
    public Shader proxyHQCharaFadeShader { get; private set; }
    public Shader proxyHQCharaTransparentShader { get; private set; }
    public Shader proxyHQCharaCutoutShader { get; private set; }
    public Shader proxyHQSurfaceOpaqueShader { get; private set; }
    public Shader proxyHQSurfaceFadeShader { get; private set; }
    public Shader proxyHQSurfaceTransparentShader { get; private set; }
    public Shader proxyHQSurfaceCutoutShader { get; private set; }
    /// <summary>
    /// PrevModel properties go only into the preview table, most under the name of their matching
    /// normal shader rather than their own; the Ghost ones have no normal counterpart and use their
    /// own name.
    /// </summary>
    public Shader proxyPrevModelShader { get; private set; }
    public Shader proxyPrevModelGlowShader { get; private set; }
    public Shader proxyParticleAdd_3110 { get; private set; }
    public Shader proxyParticleAddColor_3110 { get; private set; }
    public Shader proxyParticleAddScroll_3110 { get; private set; }
    public Shader proxyParticleMultiply_3110 { get; private set; }
    public Shader proxyPrevModelLowShader { get; private set; }
    public Shader proxyPrevModelBlinkShader { get; private set; }
    public Shader proxyPrevModelBlinkLowShader { get; private set; }
    public Shader proxyPrevModelSclShader { get; private set; }
    public Shader proxyPrevModelSclLowShader { get; private set; }
    public Shader proxyPrevModelFreqShader { get; private set; }
    public Shader proxyPrevModelFreqLowShader { get; private set; }
    public Shader proxyPrevModelRimShader { get; private set; }
    public Shader proxyPrevModelRimLowShader { get; private set; }
    public Shader proxyPrevModelEnvMapShader { get; private set; }
    public Shader proxyPrevModelEnvMapLowShader { get; private set; }
    public Shader proxyPrevModelCutoutShader { get; private set; }
    public Shader proxyPrevModelCutoutLowShader { get; private set; }
    public Shader proxyPrevModelGhostShader { get; private set; }
    public Shader proxyPrevModelGhostLowShader { get; private set; }
    public Shader proxyPrevModelGhostAddShader { get; private set; }
    public Shader proxyPrevModelGhostAddLowShader { get; private set; }
    public Shader proxyPrevModelGhostSubShader { get; private set; }
    public Shader proxyPrevModelGhostSubLowShader { get; private set; }
    public Shader proxyPrevModelSkinShader { get; private set; }
    public Shader proxyPrevModelEquipShader { get; private set; }

    /// <summary>
    /// Lookup table for GetShaderFromDic: eager entries are keyed by the shader's own name, lazy
    /// ones by whatever key their closure adds.
    /// </summary>
    private CompactDictionary<string, Shader> shaderDictionary { get; set; }
    /// <summary>
    /// Request key to a closure that loads one shader; entries stay registered after running, so
    /// every request with that key calls the closure again and relies on its null check.
    /// </summary>
    private CompactDictionary<string, Action> loadActionDictionary { get; set; }
    /// <summary>
    /// Undo closures for the lazily loaded shaders, run in registration order by Reset.
    /// </summary>
    private List<Action> unloadActionList { get; set; }
    /// <summary>
    /// Normal shader name to the shader used for preview models; filled by LoadShader and read by
    /// GetPreviewShaderFromDic.
    /// </summary>
    private CompactDictionary<string, Shader> previewShaderDictionary { get; set; }
    /// <summary>
    /// These IDs come from Shader.PropertyToID and can be passed to material setters in place of
    /// the property name; they read 0 until LoadShader first runs.
    /// </summary>
    public static int mainColorId { get; private set; }
    public static int tintColorId { get; private set; }
    public static int damageEffectColorId { get; private set; }
    public static int lightDirectionId { get; private set; }

    /// <summary>
    /// Builds every table as a coroutine: each yield return null suspends it until the caller
    /// advances it again, splitting the loads into short batches. Nothing runs until the first
    /// MoveNext, and the tables and the GetShader fallback exist once that first step returns.
    /// </summary>
    public IEnumerator LoadShader()
    {
        // On a first run there is nothing to undo, and Reset must be skipped because
        // unloadActionList is still null at this point.
        if (shaderDictionary == null)
        {
            shaderDictionary = new CompactDictionary<string, Shader>();
        }
        else
        {
            // Reset has to run before unloadActionList is cleared below, otherwise the unload
            // closures would be gone and the lazily loaded shaders would stay loaded.
            Reset();
            shaderDictionary.Clear();
        }
        if (previewShaderDictionary == null)
        {
            previewShaderDictionary = new CompactDictionary<string, Shader>();
        }
        else
        {
            previewShaderDictionary.Clear();
        }
        if (loadActionDictionary == null)
        {
            loadActionDictionary = new CompactDictionary<string, Action>();
        }
        else
        {
            loadActionDictionary.Clear();
        }
        if (unloadActionList == null)
        {
            unloadActionList = new List<Action>();
        }
        else
        {
            unloadActionList.Clear();
        }

        // Recomputed on each run; PropertyToID gives the same ID for the same name, so reruns
        // leave the values unchanged.
        mainColorId = Shader.PropertyToID("_MainColor");
        tintColorId = Shader.PropertyToID("_TintColor");
        damageEffectColorId = Shader.PropertyToID("_DamageEffectColor");
        lightDirectionId = Shader.PropertyToID("_LightDirection");

        // The three entries below register load closures instead of loading now; GetShaderFromDic
        // runs one when its key is requested, and the null check inside makes repeat requests
        // cheap. Most add the shader under its own .name, which need not equal the closure key,
        // so a lookup by the key finds it only if the two match.
        loadActionDictionary.Add("Standard", () =>
        {
            // Unity's bool conversion on an Object is false for null and for a destroyed object,
            // so this reloads after Reset but is a no-op on later requests otherwise.
            if (!standardShader)
            {
                standardShader = Resources.Load<Shader>("Shader/Standard");
                shaderDictionary.Add(standardShader.name, standardShader);
            }
        });
        // Undo for the closure above: removes the table entry, releases the asset and nulls the
        // field, so a later request loads it afresh.
        unloadActionList.Add(() =>
        {
            if (standardShader)
            {
                shaderDictionary.Remove(standardShader.name);
                Resources.UnloadAsset(standardShader);
                standardShader = null;
            }
        });
        // Registering a closure counts as a progress step even though nothing has been loaded yet.
        progress();
        loadActionDictionary.Add("StandardNPCSkin", () =>
        {
            if (!hqNpcSkinShader)
            {
                // Shader.Find searches shaders by their declared name rather than by a Resources
                // path.
                hqNpcSkinShader = Shader.Find("Hashelexa/HQShader/NPCSkin");
                // Added under the literal request key, so GetShader("StandardNPCSkin") finds it
                // whatever the shader's declared name is.
                shaderDictionary.Add("StandardNPCSkin", hqNpcSkinShader);
            }
        });
        unloadActionList.Add(() =>
        {
            if (hqNpcSkinShader)
            {
                shaderDictionary.Remove("StandardNPCSkin");
                Resources.UnloadAsset(hqNpcSkinShader);
                hqNpcSkinShader = null;
            }
        });
        progress();
        loadActionDictionary.Add("Hashelexa/HQShader/Monster", () =>
        {
            if (!hqMonsterShader)
            {
                // Because Shader.Find matches on shader name, the found shader's .name equals this
                // key, so the lookup in GetShaderFromDic hits.
                hqMonsterShader = Shader.Find("Hashelexa/HQShader/Monster");
                shaderDictionary.Add(hqMonsterShader.name, hqMonsterShader);
            }
        });
        unloadActionList.Add(() =>
        {
            if (hqMonsterShader)
            {
                shaderDictionary.Remove(hqMonsterShader.name);
                Resources.UnloadAsset(hqMonsterShader);
                hqMonsterShader = null;
            }
        });
        progress();

        // Loads from here on are eager. Resources.Load returns null for a missing path, and
        // reading .name on null throws, ending the enumeration at that step. This shader is the
        // GetShaderFromDic fallback and is set before the first yield.
        proxyLightProbesColorShader = Resources.Load<Shader>("Shader/ProxyShader/ColorLightProbes");
        shaderDictionary.Add(proxyLightProbesColorShader.name, proxyLightProbesColorShader);
        progress();
        proxyLightProbesColorLowShader = Resources.Load<Shader>("Shader/ProxyShader/ColorLightProbesLow");
        shaderDictionary.Add(proxyLightProbesColorLowShader.name, proxyLightProbesColorLowShader);
        progress();
        proxyLightProbesGlowShader = Resources.Load<Shader>("Shader/ProxyShader/CharaLightProbesGlow");
        shaderDictionary.Add(proxyLightProbesGlowShader.name, proxyLightProbesGlowShader);
        progress();
        proxyLightProbesColorBlinkShader = Resources.Load<Shader>("Shader/ProxyShader/ColorBlinkLightProbes");
        shaderDictionary.Add(proxyLightProbesColorBlinkShader.name, proxyLightProbesColorBlinkShader);
        progress();
        // First pause; the shaders loaded so far can already be fetched through GetShader.
        yield return null;

        proxyLightProbesColorBlinkLowShader = Resources.Load<Shader>("Shader/ProxyShader/ColorBlinkLightProbesLow");
        shaderDictionary.Add(proxyLightProbesColorBlinkLowShader.name, proxyLightProbesColorBlinkLowShader);
        progress();
        proxyLightProbesColorSclShader = Resources.Load<Shader>("Shader/ProxyShader/ColorSclLightProbes");
        shaderDictionary.Add(proxyLightProbesColorSclShader.name, proxyLightProbesColorSclShader);
        progress();
        proxyLightProbesColorSclLowShader = Resources.Load<Shader>("Shader/ProxyShader/ColorSclLightProbesLow");
        shaderDictionary.Add(proxyLightProbesColorSclLowShader.name, proxyLightProbesColorSclLowShader);
        progress();
        proxyLightProbesColorFreqShader = Resources.Load<Shader>("Shader/ProxyShader/ColorFreqLightProbes");
        shaderDictionary.Add(proxyLightProbesColorFreqShader.name, proxyLightProbesColorFreqShader);
        // No progress() call follows this load, so the step counter does not count it.
        yield return null;

        proxyLightProbesColorFreqLowShader = Resources.Load<Shader>("Shader/ProxyShader/ColorFreqLightProbesLow");
        shaderDictionary.Add(proxyLightProbesColorFreqLowShader.name, proxyLightProbesColorFreqLowShader);
        progress();
        proxyLightProbesColorRimShader = Resources.Load<Shader>("Shader/ProxyShader/ColorRimLightProbes");
        shaderDictionary.Add(proxyLightProbesColorRimShader.name, proxyLightProbesColorRimShader);
        progress();
        proxyLightProbesColorRimLowShader = Resources.Load<Shader>("Shader/ProxyShader/ColorRimLightProbesLow");
        shaderDictionary.Add(proxyLightProbesColorRimLowShader.name, proxyLightProbesColorRimLowShader);
        progress();
        proxyLightProbesColorEnvMapShader = Resources.Load<Shader>("Shader/ProxyShader/ColorEnvMapLightProbes");
        shaderDictionary.Add(proxyLightProbesColorEnvMapShader.name, proxyLightProbesColorEnvMapShader);
        progress();
        yield return null;

        proxyLightProbesColorEnvMapLowShader = Resources.Load<Shader>("Shader/ProxyShader/ColorEnvMapLightProbesLow");
        shaderDictionary.Add(proxyLightProbesColorEnvMapLowShader.name, proxyLightProbesColorEnvMapLowShader);
        progress();
        proxyLightProbesColorCutoutShader = Resources.Load<Shader>("Shader/ProxyShader/ColorCutoutLightProbes");
        shaderDictionary.Add(proxyLightProbesColorCutoutShader.name, proxyLightProbesColorCutoutShader);
        progress();
        proxyLightProbesColorCutoutLowShader = Resources.Load<Shader>("Shader/ProxyShader/ColorCutoutLightProbesLow");
        shaderDictionary.Add(proxyLightProbesColorCutoutLowShader.name, proxyLightProbesColorCutoutLowShader);
        progress();
        proxyUnlitShader = Resources.Load<Shader>("Shader/ProxyShader/Unlit");
        shaderDictionary.Add(proxyUnlitShader.name, proxyUnlitShader);
        // Unlit, the HQ shaders and the particle shaders map to themselves in the preview table,
        // so a preview lookup returns the same shader that GetShader does.
        previewShaderDictionary.Add(proxyUnlitShader.name, proxyUnlitShader);
        progress();
        yield return null;

        proxyHQCharaOpaqueShader = Resources.Load<Shader>("Shader/ProxyShader/HQCharaOpaque");
        shaderDictionary.Add(proxyHQCharaOpaqueShader.name, proxyHQCharaOpaqueShader);
        previewShaderDictionary.Add(proxyHQCharaOpaqueShader.name, proxyHQCharaOpaqueShader);
        progress();
        proxyHQCharaFadeShader = Resources.Load<Shader>("Shader/ProxyShader/HQCharaFade");
        shaderDictionary.Add(proxyHQCharaFadeShader.name, proxyHQCharaFadeShader);
        previewShaderDictionary.Add(proxyHQCharaFadeShader.name, proxyHQCharaFadeShader);
        progress();
        proxyHQCharaTransparentShader = Resources.Load<Shader>("Shader/ProxyShader/HQCharaTransparent");
        shaderDictionary.Add(proxyHQCharaTransparentShader.name, proxyHQCharaTransparentShader);
        previewShaderDictionary.Add(proxyHQCharaTransparentShader.name, proxyHQCharaTransparentShader);
        progress();
        proxyHQCharaCutoutShader = Resources.Load<Shader>("Shader/ProxyShader/HQCharaCutout");
        shaderDictionary.Add(proxyHQCharaCutoutShader.name, proxyHQCharaCutoutShader);
        previewShaderDictionary.Add(proxyHQCharaCutoutShader.name, proxyHQCharaCutoutShader);
        progress();
        proxyHQSurfaceOpaqueShader = Resources.Load<Shader>("Shader/ProxyShader/HQSurfaceOpaque");
        shaderDictionary.Add(proxyHQSurfaceOpaqueShader.name, proxyHQSurfaceOpaqueShader);
        previewShaderDictionary.Add(proxyHQSurfaceOpaqueShader.name, proxyHQSurfaceOpaqueShader);
        progress();
        proxyHQSurfaceFadeShader = Resources.Load<Shader>("Shader/ProxyShader/HQSurfaceFade");
        shaderDictionary.Add(proxyHQSurfaceFadeShader.name, proxyHQSurfaceFadeShader);
        previewShaderDictionary.Add(proxyHQSurfaceFadeShader.name, proxyHQSurfaceFadeShader);
        progress();
        proxyHQSurfaceCutoutShader = Resources.Load<Shader>("Shader/ProxyShader/HQSurfaceCutout");
        shaderDictionary.Add(proxyHQSurfaceCutoutShader.name, proxyHQSurfaceCutoutShader);
        previewShaderDictionary.Add(proxyHQSurfaceCutoutShader.name, proxyHQSurfaceCutoutShader);
        progress();
        proxyHQSurfaceTransparentShader = Resources.Load<Shader>("Shader/ProxyShader/HQSurfaceTransparent");
        shaderDictionary.Add(proxyHQSurfaceTransparentShader.name, proxyHQSurfaceTransparentShader);
        previewShaderDictionary.Add(proxyHQSurfaceTransparentShader.name, proxyHQSurfaceTransparentShader);
        progress();
        yield return null;

        // Preview variants are keyed by the normal shader's name, so that shader must already be
        // loaded above; GetPrevModelShader(proxyLightProbesColorShader.name) returns this one. It
        // is also the preview fallback, so on a first run preview misses return null until this
        // batch runs.
        proxyPrevModelShader = Resources.Load<Shader>("Shader/ProxyShader/ColorLightProbesPrevModel");
        previewShaderDictionary.Add(proxyLightProbesColorShader.name, proxyPrevModelShader);
        progress();
        proxyPrevModelGlowShader = Resources.Load<Shader>("Shader/ProxyShader/CharaLightProbesGlowPrevModel");
        previewShaderDictionary.Add(proxyLightProbesGlowShader.name, proxyPrevModelGlowShader);
        progress();
        proxyParticleAdd_3110 = Resources.Load<Shader>("Shader/ProxyShader/ParticleAdd_3110");
        shaderDictionary.Add(proxyParticleAdd_3110.name, proxyParticleAdd_3110);
        previewShaderDictionary.Add(proxyParticleAdd_3110.name, proxyParticleAdd_3110);
        progress();
        proxyParticleAddColor_3110 = Resources.Load<Shader>("Shader/ProxyShader/ParticleAddColor_3110");
        shaderDictionary.Add(proxyParticleAddColor_3110.name, proxyParticleAddColor_3110);
        previewShaderDictionary.Add(proxyParticleAddColor_3110.name, proxyParticleAddColor_3110);
        progress();
        yield return null;

        proxyParticleAddScroll_3110 = Resources.Load<Shader>("Shader/ProxyShader/ParticleAddScroll_3110");
        shaderDictionary.Add(proxyParticleAddScroll_3110.name, proxyParticleAddScroll_3110);
        previewShaderDictionary.Add(proxyParticleAddScroll_3110.name, proxyParticleAddScroll_3110);
        progress();
        proxyParticleMultiply_3110 = Resources.Load<Shader>("Shader/ProxyShader/ParticleMultiply_3110");
        shaderDictionary.Add(proxyParticleMultiply_3110.name, proxyParticleMultiply_3110);
        previewShaderDictionary.Add(proxyParticleMultiply_3110.name, proxyParticleMultiply_3110);
        progress();
        proxyPrevModelLowShader = Resources.Load<Shader>("Shader/ProxyShader/ColorLightProbesLowPrevModel");
        previewShaderDictionary.Add(proxyLightProbesColorLowShader.name, proxyPrevModelLowShader);
        progress();
        proxyPrevModelBlinkShader = Resources.Load<Shader>("Shader/ProxyShader/ColorBlinkLightProbesPrevModel");
        previewShaderDictionary.Add(proxyLightProbesColorBlinkShader.name, proxyPrevModelBlinkShader);
        progress();
        yield return null;

        proxyPrevModelBlinkLowShader = Resources.Load<Shader>("Shader/ProxyShader/ColorBlinkLightProbesLowPrevModel");
        previewShaderDictionary.Add(proxyLightProbesColorBlinkLowShader.name, proxyPrevModelBlinkLowShader);
        progress();
        proxyPrevModelSclShader = Resources.Load<Shader>("Shader/ProxyShader/ColorSclLightProbesPrevModel");
        previewShaderDictionary.Add(proxyLightProbesColorSclShader.name, proxyPrevModelSclShader);
        progress();
        proxyPrevModelSclLowShader = Resources.Load<Shader>("Shader/ProxyShader/ColorSclLightProbesLowPrevModel");
        previewShaderDictionary.Add(proxyLightProbesColorSclLowShader.name, proxyPrevModelSclLowShader);
        progress();
        proxyPrevModelFreqShader = Resources.Load<Shader>("Shader/ProxyShader/ColorFreqLightProbesPrevModel");
        previewShaderDictionary.Add(proxyLightProbesColorFreqShader.name, proxyPrevModelFreqShader);
        progress();
        yield return null;

        proxyPrevModelFreqLowShader = Resources.Load<Shader>("Shader/ProxyShader/ColorFreqLightProbesLowPrevModel");
        previewShaderDictionary.Add(proxyLightProbesColorFreqLowShader.name, proxyPrevModelFreqLowShader);
        progress();
        proxyPrevModelRimShader = Resources.Load<Shader>("Shader/ProxyShader/ColorRimLightProbesPrevModel");
        previewShaderDictionary.Add(proxyLightProbesColorRimShader.name, proxyPrevModelRimShader);
        progress();
        proxyPrevModelRimLowShader = Resources.Load<Shader>("Shader/ProxyShader/ColorRimLightProbesLowPrevModel");
        previewShaderDictionary.Add(proxyLightProbesColorRimLowShader.name, proxyPrevModelRimLowShader);
        progress();
        proxyPrevModelEnvMapShader = Resources.Load<Shader>("Shader/ProxyShader/ColorEnvMapLightProbesPrevModel");
        previewShaderDictionary.Add(proxyLightProbesColorEnvMapShader.name, proxyPrevModelEnvMapShader);
        progress();
        yield return null;

        proxyPrevModelEnvMapLowShader = Resources.Load<Shader>("Shader/ProxyShader/ColorEnvMapLightProbesLowPrevModel");
        previewShaderDictionary.Add(proxyLightProbesColorEnvMapLowShader.name, proxyPrevModelEnvMapLowShader);
        progress();
        proxyPrevModelCutoutShader = Resources.Load<Shader>("Shader/ProxyShader/ColorCutoutLightProbesPrevModel");
        previewShaderDictionary.Add(proxyLightProbesColorCutoutShader.name, proxyPrevModelCutoutShader);
        progress();
        proxyPrevModelCutoutLowShader = Resources.Load<Shader>("Shader/ProxyShader/ColorCutoutLightProbesLowPrevModel");
        previewShaderDictionary.Add(proxyLightProbesColorCutoutLowShader.name, proxyPrevModelCutoutLowShader);
        progress();
        // A ghost variant is found only by its own name; any other name falls back to
        // proxyPrevModelShader.
        proxyPrevModelGhostShader = Resources.Load<Shader>("Shader/ProxyShader/ColorGhostLightProbesPrevModel");
        previewShaderDictionary.Add(proxyPrevModelGhostShader.name, proxyPrevModelGhostShader);
        progress();
        yield return null;

        proxyPrevModelGhostLowShader = Resources.Load<Shader>("Shader/ProxyShader/ColorGhostLightProbesLowPrevModel");
        previewShaderDictionary.Add(proxyPrevModelGhostLowShader.name, proxyPrevModelGhostLowShader);
        progress();
        proxyPrevModelGhostAddShader = Resources.Load<Shader>("Shader/ProxyShader/ColorGhostAddLightProbesPrevModel");
        previewShaderDictionary.Add(proxyPrevModelGhostAddShader.name, proxyPrevModelGhostAddShader);
        progress();
        proxyPrevModelGhostAddLowShader = Resources.Load<Shader>("Shader/ProxyShader/ColorGhostAddLightProbesLowPrevModel");
        previewShaderDictionary.Add(proxyPrevModelGhostAddLowShader.name, proxyPrevModelGhostAddLowShader);
        progress();
        proxyPrevModelGhostSubShader = Resources.Load<Shader>("Shader/ProxyShader/ColorGhostSubLightProbesPrevModel");
        previewShaderDictionary.Add(proxyPrevModelGhostSubShader.name, proxyPrevModelGhostSubShader);
        // As with the Freq load, no progress() call is made for this one.
        yield return null;

        // Final step; after it the enumerator ends and MoveNext returns false.
        proxyPrevModelGhostSubLowShader = Resources.Load<Shader>("Shader/ProxyShader/ColorGhostSubLightProbesPrevModelLow");
        previewShaderDictionary.Add(proxyPrevModelGhostSubLowShader.name, proxyPrevModelGhostSubLowShader);
        progress();
    }

    /// <summary>
    /// Forwards to GetShaderFromDic unchanged.
    /// </summary>
    public Shader GetShader(string name)
    {
        return GetShaderFromDic(name);
    }

    /// <summary>
    /// Forwards to GetPreviewShaderFromDic; pass the normal shader's name to get its preview
    /// variant.
    /// </summary>
    public Shader GetPrevModelShader(string name)
    {
        return GetPreviewShaderFromDic(name);
    }
       
    /// <summary>
    /// Runs the key's load closure first, so a lazy shader is in the table before the lookup.
    /// Example: the first GetShader("Hashelexa/HQShader/Monster") finds and adds the monster
    /// shader, then the lookup returns it. Throws if LoadShader has not been advanced yet, as
    /// loadActionDictionary is null.
    /// </summary>
    public Shader GetShaderFromDic(string name)
    {
        Shader shader = null;
        if (loadActionDictionary.TryGetValue(name, out var action))
        {
            action();
        }
        if (!shaderDictionary.TryGetValue(name, out shader))
        {
            // Used for names with neither a closure nor an entry, and for lazy keys whose shader
            // was added under a different name.
            shader = proxyLightProbesColorShader;
        }
        return shader;
    }

    /// <summary>
    /// No lazy step here, and the three on-demand shaders have no preview entry, so their names
    /// return proxyPrevModelShader. Example: proxyLightProbesColorRimShader.name returns
    /// proxyPrevModelRimShader.
    /// </summary>
    public Shader GetPreviewShaderFromDic(string name)
    {
        Shader shader = null;
        if (!previewShaderDictionary.TryGetValue(name, out shader))
        {
            shader = proxyPrevModelShader;
        }
        return shader;
    }

    /// <summary>
    /// Reports one step: notifies the init task when there is one, then adds one to
    /// GameSystemBase.currentShaderProgress. LoadShader calls it after registering each lazy
    /// closure and after most loads, so the count follows steps, not shaders.
    /// </summary>
    private static void progress()
    {
        InitGameSystem initGameSystemTask = CommonApi.GetInitGameSystemTask();
        if (null != initGameSystemTask)
        {
            initGameSystemTask.updateProgress();
        }
        GameSystemBase.currentShaderProgress = GameSystemBase.currentShaderProgress + 1;
    }

    /// <summary>
    /// Runs each unload closure in registration order; a closure does nothing for a shader that was
    /// never requested. The closures stay registered, so a later GetShader reloads the shader.
    /// Eager shaders and the preview table are untouched. LoadShader must have been advanced once
    /// first, since unloadActionList is null before that.
    /// </summary>
    public void Reset()
    {
        for (int i = 0; i < unloadActionList.Count; i++)
        {
            unloadActionList[i]();
        }
    }
}
