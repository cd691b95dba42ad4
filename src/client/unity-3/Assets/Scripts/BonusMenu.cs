/*
 * Shows a bonus dialog with two clickable text links whose URLs come from a "links.txt" key/value
 * file. Start chooses a folder for that file based on whether the game runs in the editor. If the
 * file exists, it loads the table and creates the links. If not, it shows a localized message, and
 * any exception is only logged. Each link stores its URL in m_links under the text object's name,
 * and the click handler opens that URL by looking up the clicked object's name.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class BonusMenu : Dialog
{
    [SerializeField]
    private Button m_btnClose;

    [SerializeField]
    private Sprite m_background;

    [SerializeField]
    private Sprite m_btnBgMobile;

    /// <summary>
    /// Maps a link's GameObject name (its text id) to its URL. Dictionary.Add throws if the same
    /// text id is added twice.
    /// </summary>
    private Dictionary<string, string> m_links = new Dictionary<string, string>();

    private string FILE_NAME = "links.txt";

    public override void Start()
    {
        base.Start();

        if (App.isPhone)
        {
            m_btnBgMobile.Show();
            m_btnClose.transform.localScale = new Vector3(1.6f, 1.6f, 1.0f);
            m_btnClose.transform.localPosition = new Vector3(204, 200, -100);
        }
        else
        {
            m_btnBgMobile.Hide();
        }


        StringTable table = new StringTable();
        try
        {
            // In the editor, the file is read from a "build" folder (or "build_CE" for the
            // collector's edition) under the working directory. Otherwise it is read from the
            // parent of the data folder.
            string path = (!Application.isEditor ? (Application.dataPath + "/../") :
                Path.Combine(Directory.GetCurrentDirectory(), "build" + (App.COLLECTORS_EDITION ? "_CE" : string.Empty)));

            path = Path.Combine(path, FILE_NAME);
            if (File.Exists(path))
            {
                table.Load(path);
                CreateHyperLink("STRATEGY_GUIDE", table.GetString("STRATEGY_GUIDE"), new Vector2(0, 50));
                CreateHyperLink("FORUM", table.GetString("FORUM"), new Vector2(0, -10));
            }
            else
            {
                MessageDialog.DoShow("message_dialog",
                    Localization.GetString("no_file", "bonus_menu"), null, 7f);
            }
        }
        catch( System.Exception e)
        {
            LOG.Log(e.ToString());
        }

        m_btnClose.onMouseClick += (a) => { Close(); };
    }

    /// <summary>
    /// Builds clickable link-colored text that runs the given action on mouse up. Unlike
    /// CreateHyperLink, it stores no URL.
    /// </summary>
    private void CreateLink(string text, Vector2 pos, System.Action<MouseResponder> action)
    {
        TextMesh body = TextMeshExtensions.CreateTextMesh(text, "times", 14, false, 0);
        body.name = "link";
        body.transform.parent = m_background.transform;
        body.transform.localPosition = new Vector3(pos.x, pos.y, -10);
        body.anchor = TextAnchor.MiddleCenter;
        body.gameObject.AddComponent<BoxCollider>();

        (body.gameObject.renderer).material.color = new Color32(118, 248, 255, 255);

        GameElement link = body.gameObject.AddComponent<GameElement>();
        link.onMouseEnter += OnTextMouseEnter;
        link.onMouseLeave += OnTextMouseLeave;
        link.onMouseUp += action;
    }

    private void CreateHyperLink(string textId, string link, Vector2 pos)
    {
        TextMesh body = TextMeshExtensions.CreateTextMesh(Localization.GetString(textId, "bonus_menu"), "times", 14, false, 0);
        body.name = textId;
        body.transform.parent = m_background.transform;
        body.transform.localPosition = new Vector3(pos.x, pos.y, -10);
        body.anchor = TextAnchor.MiddleCenter;
        // The BoxCollider lets the text receive the mouse enter, leave and click events wired
        // below.
        body.gameObject.AddComponent<BoxCollider>();

        (body.gameObject.renderer).material.color = new Color32(118, 248, 255, 255);

        GameElement hyperLink = body.gameObject.AddComponent<GameElement>();
        m_links.Add(body.name, link);
        hyperLink.onMouseEnter += OnTextMouseEnter;
        hyperLink.onMouseLeave += OnTextMouseLeave;
        hyperLink.onMouseClick += OnTextMouseClick;
    }


    private void OnTextMouseEnter(MouseResponder text)
    {
        TextMesh body = text.GetComponent<TextMesh>();

        // Hover color, which OnTextMouseLeave reverts to the normal link color.
        body.renderer.material.color = new Color32(83, 183, 172, 255);
    }

    private void OnTextMouseLeave(MouseResponder text)
    {
        TextMesh body = text.GetComponent<TextMesh>();

        body.renderer.material.color = new Color32(118, 248, 255, 255);
    }

    private void OnTextMouseClick(MouseResponder text)
    {
        Application.OpenURL(m_links[text.name]);
    }

}
