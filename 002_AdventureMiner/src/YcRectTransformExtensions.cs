using UnityEngine;
 
public static class YcRectTransformExtensions {
    /// <summary>
    /// Set left position of RectTransform
    /// </summary>
    public static void SetLeft(this RectTransform that, float left) {
        // Only the x part changes, so the bottom offset is kept.
        that.offsetMin = new Vector2(left, that.offsetMin.y);
    }

    /// <summary>
    /// Set right position of RectTransform
    /// </summary>
    public static void SetRight(this RectTransform that, float right) {
        // offsetMax is measured from the top-right anchors, so right and top insets are negated to
        // move those edges inward.
        that.offsetMax = new Vector2(-right, that.offsetMax.y);
    }

    /// <summary>
    /// Set top position of RectTransform
    /// </summary>
    public static void SetTop(this RectTransform that, float top) {
        that.offsetMax = new Vector2(that.offsetMax.x, -top);
    }

    /// <summary>
    /// Set bottom position of RectTransform
    /// </summary>
    public static void SetBottom(this RectTransform that, float bottom) {
        that.offsetMin = new Vector2(that.offsetMin.x, bottom);
    }
}
