/*
 * Text element whose string comes from Localization by id, from the set table or from the default
 * when no table is set, with optional word wrapping to a width.
 */
using UnityEngine;

public class LocalizedText : GameElement
{
    [SerializeField] string m_textId;
    [SerializeField] string m_table;
    [SerializeField] float m_alignWords;

    public static LocalizedText Create(string textId, string table)
    {
        LocalizedText text = new GameObject(textId).AddComponent<LocalizedText>();
        text.m_textId = textId;
        text.m_table = table;
        text.Build();
        return text;
    }

    /// <summary>
    /// In Create, AddComponent runs this before the id is set, so the id check skips it and Create
    /// builds afterwards; objects set up in a scene with an id get their text filled and wrapped
    /// here.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        if (GetComponent<TextMesh>() == null)
            gameObject.AddComponent<TextMesh>();
        if (renderer == null)
            gameObject.AddComponent<MeshRenderer>();
        if (!string.IsNullOrEmpty(m_textId))
        {
            Build();
            Autoalign();
        }
    }

    public string TextId
    {
        get { return m_textId; }
    }

    public string Text
    {
        get { return GetComponent<TextMesh>().text; }
    }

    public float alignWords
    {
        get { return m_alignWords; }
        set
        {
            m_alignWords = value;
            Autoalign();
        }
    }

    public void Build()
    {
        GetComponent<TextMesh>().text = string.IsNullOrEmpty(m_table) ? Localization.GetString(m_textId) : Localization.GetString(m_textId, m_table);
    }

    public void Autoalign()
    {
        // A value of zero or less leaves the text unwrapped.
        if (m_alignWords > 0f)
            GetComponent<TextMesh>().AlignWords(m_alignWords);
    }
}
