/*
 * Builds a clickable table of contents from a map of chapter name to first page index, one
 * TextMesh per chapter, positioned by GetNewPosition. Chapters whose page index is below
 * StrategyGuideScreen.PAGE_COUNT are white and react to hover and click; the rest are grey and
 * inert. A click hides the list, shows the home button and asks the parent StrategyGuideScreen to
 * show that page; Show undoes the hiding. m_anchor is shared state: GetNewPosition sets it and
 * CreateChapterReference reads it, so the position must be computed right before each text is
 * created.
 */
using System.Collections.Generic;
using UnityEngine;

public class SGChapters : GameElement
{
    /// <summary>
    /// Vertical spacing between rows.
    /// </summary>
    private const float SEEK = 50f;
#pragma warning disable 169, 414, 649
    [SerializeField] private Button m_btnHome;
#pragma warning restore 169, 414, 649
    /// <summary>
    /// Maps each chapter text to its first page index for click lookup and fading.
    /// </summary>
    private Dictionary<TextMesh, int> m_indexator = new Dictionary<TextMesh, int>();
    private TextAnchor m_anchor = TextAnchor.MiddleLeft;
    private bool m_isShowed = true;

    public bool isShowd
    {
        get
        {
            return m_isShowed;
        }
        set
        {
            m_isShowed = value;
        }
    }
    public void Init(Dictionary<string, int> chaptersInfo)
    {
        int index = 0;
        foreach (KeyValuePair<string, int> keyIndex in chaptersInfo)
        {
            CreateChapterReference(keyIndex.Key, GetNewPosition(index, chaptersInfo.Count), keyIndex.Value);
            index++;
        }

        m_btnHome.Hide();
    }

    /// <summary>
    /// First entry is centred on top and the last centred below the columns; the rest fill a left
    /// column of halve rows (halve is (count-2)/2 rounded up), then a right column. For count 6,
    /// halve is 2: index 0 at (0,150), 1 and 2 at x -280 with y 100 and 50, 3 and 4 at x 140 with y
    /// 100 and 50, and 5 at (0,0).
    /// </summary>
    private Vector2 GetNewPosition(int index, int count)
    {
        int dx = 0;
        m_anchor = TextAnchor.MiddleLeft;
        if (index > 0)
        {
            int halve = (count - 2) % 2 != 0 ? (count - 2) / 2 + 1 : (count - 2) / 2;
            if (index == count - 1)
            {
                index = halve + 1;
                m_anchor = TextAnchor.MiddleCenter;
            }
            else if (index > halve)
            {
                index = index - halve;
                dx = 140;
            }
            else
            {
                dx = -280;
            }
        }
        else
        {
            m_anchor = TextAnchor.MiddleCenter;
        }

        return new Vector2(dx, 150 - SEEK * index);
    }

    private void CreateChapterReference(string chapterName, Vector2 textPos, int chapterIndex)
    {
        GameElement textElement = new GameObject("text").AddComponent<TextMesh>().gameObject.AddComponent<GameElement>();
        TextMesh textMesh = textElement.GetComponent<TextMesh>();
        textElement.gameObject.AddComponent<MeshRenderer>();

        Font font = Resources.Load("gui/font/times") as Font;
        textMesh.font = font;
        textMesh.text = chapterName;
        textMesh.renderer.sharedMaterial = font.material;
        textMesh.anchor = m_anchor;
        textMesh.characterSize = 12;

        textElement.AttachTo(gameObject);
        textElement.transform.localPosition = new Vector3(textPos.x, textPos.y, -1);

        textElement.gameObject.AddComponent<BoxCollider>();

        // Chapters starting at or past the page count get no mouse handlers.
        if (chapterIndex < StrategyGuideScreen.PAGE_COUNT)
        {
            textMesh.renderer.material.color = new Color(1, 1, 1);
            textElement.onMouseEnter += OnTextMouseEnter;
            textElement.onMouseLeave += OnTextMouseLeave;
            textElement.onMouseClick += OnTextMouseClick;
        }
        else
        {
            textMesh.renderer.material.color = new Color(0.6f, 0.6f, 0.6f);
        }

        m_indexator.Add(textMesh, chapterIndex);
    }

    private void OnTextMouseEnter(MouseResponder text)
    {
        TextMesh textMesh = text.GetComponent<TextMesh>();
        textMesh.renderer.material.color = new Color(1, 0.5f, 0.5f);
    }

    private void OnTextMouseLeave(MouseResponder text)
    {
        TextMesh textMesh = text.GetComponent<TextMesh>();
        textMesh.renderer.material.color = new Color(1, 1, 1);
    }

    private void OnTextMouseClick(MouseResponder text)
    {
        StrategyGuideScreen scr = gameObject.transform.parent.GetComponent<StrategyGuideScreen>();
        Hide();
        // The clicked text's mapped index selects the page.
        scr.ShowPage(m_indexator[text.GetComponent<TextMesh>()]);
    }

    public override void FadeIn(float to)
    {
        base.FadeIn(to);
        foreach (TextMesh textMesh in m_indexator.Keys)
        {
            textMesh.FadeInOldWay(1f, 0.25f);
        }
    }

    public override void FadeOut()
    {
        base.FadeOut();
        foreach (TextMesh textMesh in m_indexator.Keys)
        {
            textMesh.FadeOutOldWay(0.25f);
        }
    }

    public void Show()
    {
        m_isShowed = true;
        foreach (TextMesh tx in m_indexator.Keys)
        {
            tx.renderer.enabled = true;
            tx.GetComponent<GameElement>().ignoreMouse = false;
        }
        m_btnHome.Hide();
    }

    public void Hide()
    {
        m_isShowed = false;
        foreach (TextMesh tx in m_indexator.Keys)
        {
            tx.renderer.enabled = false;
            tx.GetComponent<GameElement>().ignoreMouse = true;
        }
        m_btnHome.Show();
    }
}
