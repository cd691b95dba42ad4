/*
 * Helpers for TextMesh: building one with a font loaded from Resources, greedy word wrapping by
 * measuring rendered width, shrinking text to fit a height, alpha fades, and collecting components
 * under it.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class TextMeshExtensions
{
    public static TextMesh CreateTextMesh(string text, string fontName, float characterSize, bool alignWords, float alignWidth, string paragraphIndent = "")
    {
        TextMesh textMesh = new GameObject("text").AddComponent<TextMesh>();
        textMesh.gameObject.AddComponent<MeshRenderer>();
        textMesh.font = Resources.Load("gui/font/" + fontName) as Font;
        textMesh.renderer.sharedMaterial = textMesh.font.material;
        textMesh.characterSize = characterSize;
        // Indents the first line and each line after a newline, e.g. indent "  " turns "a\nb" into
        // "  a\n  b".
        textMesh.text = paragraphIndent + text.Replace("\n", "\n" + paragraphIndent);
        if (alignWords)
            textMesh.AlignWords(alignWidth);
        return textMesh;
    }

    public static void AlignWords(this TextMesh textMesh, float width)
    {
        var result = new StringBuilder();
        foreach (string paragraph in textMesh.text.Replace("\r", "").Split('\n'))
        {
            string line = "";
            foreach (string word in paragraph.Split(' '))
            {
                // Measures by setting the candidate line as the mesh text and reading the renderer
                // bounds; a word wider than the width still gets a line of its own, because a
                // break needs a non-empty line.
                textMesh.text = line.Length == 0 ? word : line + " " + word;
                if (line.Length > 0 && textMesh.renderer.bounds.size.x > width)
                {
                    result.Append(line).Append('\n');
                    line = word;
                }
                else
                    line = textMesh.text;
            }
            result.Append(line).Append('\n');
        }
        // Drops the newline appended after the last paragraph.
        textMesh.text = result.ToString(0, result.Length - 1);
    }

    public static void AlignWords(this TextMesh textMesh, float width, float height)
    {
        string text = textMesh.text;
        textMesh.AlignWords(width);
        float textHeight = textMesh.renderer.bounds.size.y;
        if (textHeight > height)
        {
            // Scales character size by the overflow ratio, e.g. text 30 high in a 20 box gives
            // 2/3, then rewraps the original text, because a smaller font fits more words per
            // line.
            textMesh.characterSize *= height / textHeight;
            textMesh.text = text;
            textMesh.AlignWords(width);
        }
    }

    public static void FadeInOldWay(this TextMesh textMesh, float to, float time)
    {
        Color c = textMesh.renderer.material.color;
        // Starts fully transparent in the current color and tweens alpha up to the target.
        textMesh.gameObject.AddComponent<ColorChanger>().Change(new Color(c.r, c.g, c.b, 0f), new Color(c.r, c.g, c.b, to), 0f, time, ChangeType.StartToEnd);
    }

    public static void FadeOutOldWay(this TextMesh textMesh, float time)
    {
        Color c = textMesh.renderer.material.color;
        textMesh.gameObject.AddComponent<ColorChanger>().Change(new Color(c.r, c.g, c.b, 0f), 0f, time, ChangeType.StartToEnd);
    }

    public static List<T> GetObjects<T>(this TextMesh textMesh, bool recursive) where T : Component
    {
        var result = new List<T>();
        MonoBehaviourEx.CollectObjects(textMesh.transform, recursive, result);
        return result;
    }
}
