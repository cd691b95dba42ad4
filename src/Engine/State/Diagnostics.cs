/*
 * Thin logging wrappers over Debug.Log, rough memory figures in kilobytes, and a holder for
 * raycast hits.
 */
using System;
using System.Linq;
using UnityEngine;

public static class LOG
{
    public static void Log(string text)
    {
        Debug.Log(text);
    }
}

public static class DebugUtils
{
    public static void Log(string text)
    {
        Debug.Log(text);
    }
}

public static class MemoryDiagnostic
{
    public static long GetUsedMemory()
    {
        return GC.GetTotalMemory(false) / 1024;
    }

    public static long GetTexturesMemoryUsage()
    {
        // The estimate assumes 4 bytes per pixel, with no mipmaps, for each distinct main texture
        // on a renderer's shared material. One 512 by 512 texture counts as 1024 KB, and the long
        // cast keeps the product from overflowing int.
        return UnityEngine.Object.FindObjectsOfType(typeof(Renderer)).Cast<Renderer>()
            .Where(r => r.sharedMaterial != null && r.sharedMaterial.mainTexture != null)
            .Select(r => r.sharedMaterial.mainTexture).Distinct()
            .Sum(t => (long)t.width * t.height * 4) / 1024;
    }
}

public class DebugInformer : MonoBehaviour
{
    public RaycastHit[] rayHits;
}

namespace Print
{
    public class Report
    {
        public void MovieWatched(string movie, bool skipped)
        {
            LOG.Log("movie " + movie + (skipped ? " skipped" : " watched"));
        }
    }
}
