using UnityEngine;
 
public static class YcTexture2DExtensions {
    public static Texture2D Duplicate(this Texture2D that) {
        // The copy is always ARGB32 without mipmaps, whatever the source format. GetPixel needs a
        // readable source, so use DuplicateReadable otherwise.
        Texture2D texture2d = new Texture2D(that.width, that.height, TextureFormat.ARGB32, false);
        for (int x = 0; x < texture2d.width; x++) {
            for (int y = 0; y < texture2d.height; y++) {
                var pixel = that.GetPixel(x, y);
                texture2d.SetPixel(x, y, pixel);
            }
        }
        // Apply uploads the SetPixel changes to the GPU, and without it the new texture does not
        // show them.
        texture2d.Apply();
        
        return texture2d;
    }
    
    public static void ReplaceColor(this Texture2D that, Color color,Color colorReplace) {
        for (int x = 0; x < that.width; x++) {
            for (int y = 0; y < that.height; y++) {
                var pixel = that.GetPixel(x, y);
                // Only RGB is compared, within a distance of 0.001, so pixel alpha is ignored. The
                // written colour also replaces the alpha.
                if (Vector3.Distance(new Vector3(pixel.r, pixel.g, pixel.b),
                    new Vector3(color.r, color.g, color.b)) > 0.001f) continue;
                that.SetPixel(x, y, colorReplace);
            }
        }
        that.Apply();
    }

    /// <summary>
    /// A GPU blit means the source need not be readable. ReadPixels reads RenderTexture.active, so
    /// tmp is made active first and the previous target restored after.
    /// </summary>
    public static Texture2D DuplicateReadable(this Texture2D that) {
        // Create a temporary RenderTexture of the same size as the texture
        RenderTexture tmp = RenderTexture.GetTemporary(
            that.width, 
            that.height, 
            0,
            RenderTextureFormat.ARGB32,
            RenderTextureReadWrite.Default);
        // Blit the default texture to the RenderTexture
        Graphics.Blit(that, tmp);
        // Backup the currently set RenderTexture
        RenderTexture previous = RenderTexture.active;
        // Set the current RenderTexture to the temporary one we created
        RenderTexture.active = tmp;
        // Create a new readable Texture2D to copy the pixels to it
        Texture2D myTexture2D = new Texture2D(that.width, that.height);
        // Copy the pixels from the RenderTexture to the new Texture
        myTexture2D.ReadPixels(new Rect(0, 0, tmp.width, tmp.height), 0, 0);
        myTexture2D.Apply();
        // Reset the active RenderTexture
        RenderTexture.active = previous;
        // Release the temporary RenderTexture
        RenderTexture.ReleaseTemporary(tmp);
        return myTexture2D;
    }
}
