/*
 * Copies a sprite onto a duplicated texture with a centred pivot, 100 pixels per unit.
 */
using UnityEngine;
 
public static class YcSpriteExtensions {
    public static Sprite Duplicate(this Sprite that) {
        var texture2d = that.texture.Duplicate();
        var rect = that.rect;
        return Sprite.Create(texture2d, rect, new Vector2(.5f, .5f), 100f);
    }
}
