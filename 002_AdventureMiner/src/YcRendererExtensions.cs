/*
 * Reads and changes a Renderer's colour, opacity and materials; the material-based methods act on
 * the renderer's own material instance, not the shared asset.
 */
using UnityEngine;
 
public static class YcRendererExtensions {
    public static float GetOpacity(this Renderer that) {
        return that.material.color.a;
    }

    public static void SetOpacity(this Renderer that, float a) {
        var material = that.material;
        var color = material.color;
        color.a = a;
        material.color = color;
    }

    /// <summary>
    /// Only red, green and blue are copied, so the current alpha is kept.
    /// </summary>
    public static void SetColor(this Renderer that, Color color) {
        var material = that.material;
        var color_ = material.color;
        color_.r = color.r;
        color_.g = color.g;
        color_.b = color.b;
        material.color = color_;
    }

    public static void ChangeAllMaterial(this Renderer that, Material m) {
        // The materials array is a copy, so it must be assigned back afterwards for the change to
        // apply.
        var materials = that.materials;
        for (int i = 0; i < materials.Length; i++) {
            materials[i] = m;
        }
        that.materials = materials;
    }
}
