/*
 * Builds a screen that advertises other games. In Awake, each localized sprite's texture is
 * swapped for a per-language copy loaded from Resources, and then unreferenced assets are
 * released. In Start, the description popup is hidden, the close button pops this screen off the
 * screen stack, and hovering a game zone shows or hides a description chosen by the last character
 * of that zone's name. Start then reads an ini file beside the build and gives each zone its link
 * from a key built from the same digit, switching the zone's cursor to the link cursor when the
 * link is not empty.
 */
using System;
using UnityEngine;
using System.IO;

public class MoreSolvelixGamesScreen : Screen
{
    /// <summary>
    /// Maximum width for the description text, and for the title, which is scaled down horizontally
    /// when it is wider.
    /// </summary>
    const int c_gameDescriptionWidth = 330;

    [SerializeField]
    Button m_buttonClose;

    [SerializeField]
    LinkZone[] m_zonesGames;

    [SerializeField]
    Sprite m_gameDescription;

    [SerializeField]
    TextMesh m_gameTitle;

    [SerializeField]
    TextMesh m_gameText;

    [SerializeField]
    Sprite[] m_localizedSprites;

    string SOLVELIX_INI_FILE_NAME = "mpx.ini";

	public override void Awake()
	{
        base.Awake();

        foreach (var s in m_localizedSprites)
        {
            // The texture name forms the resource path, so sprites with no texture or an empty
            // texture name are skipped.
            if (s.texture != null && s.texture.name != string.Empty)
            {
                // The lower-cased current language becomes a folder between the base folder and
                // the texture name; if nothing loads there, the sprite keeps its existing texture.
                var filePath = "more_solvelix_games/" + Localization.currentLanguage.ToString().ToLower() + "/" + s.texture.name;
                var texture = Resources.Load(filePath, typeof(Texture)) as Texture;

                if (texture != null)
                {
                    s.texture = texture;
                }
            }
        }
     
        // Frees the textures that were replaced above and are no longer referenced.
        Resources.UnloadUnusedAssets();
	}

    public override void Start()
    {
        base.Start();

        HideGameDescription();

        m_buttonClose.onMouseClick += (mrsp) =>
        {
            screenStack.Pop(this);
        };

        foreach (var zone in m_zonesGames)
        {
            zone.onMouseEnter += (mrsp) =>
            {
                 // Only the last character of the zone name is parsed, so zone names must end in a
                 // single digit; for example "Game3" gives 3, and a non-digit ending makes
                 // int.Parse throw.
                 ShowGameDescription(int.Parse(mrsp.name.Substring(mrsp.name.Length - 1)));
                 // The popup is placed 200 units below a zone in the upper half of the screen (y
                 // above half of App.ScreenHeight) and 150 units below any other zone.
                 m_gameDescription.transform.position = mrsp.transform.position + new Vector3(0f, mrsp.transform.position.y > App.ScreenHeight / 2 ? -200 : -150, 0);                
            };
            zone.onMouseLeave += (mrsp) =>
            {
                HideGameDescription(); 
            };
        }

        // Outside the editor the folder above the data path is used; in the editor it is "build"
        // or "build_CE" under the working directory.
        var manifestPath = !Application.isEditor ? Application.dataPath + "/../" : Path.Combine(Directory.GetCurrentDirectory(), "build" + (App.COLLECTORS_EDITION ? "_CE" : string.Empty));
        manifestPath = Path.Combine(manifestPath, SOLVELIX_INI_FILE_NAME);
       
        if (File.Exists(manifestPath))
        {
            StringTable iniFile = new StringTable();
            iniFile.Load(manifestPath);

            foreach (var zone in m_zonesGames)
            {
                // Same last-digit rule as the hover handler, so zone "Game3" reads key
                // "Game3Link".
                var index = int.Parse(zone.name.Substring(zone.name.Length - 1));
                zone.link = iniFile.GetString("Game" + index + "Link");
                // A missing or empty link leaves the zone's cursor unchanged.
                if (zone.link != null && zone.link.Length > 0)
                    zone.cursor = Cursor.Type.Link;
            }
        }
    }

    /// <summary>
    /// The index selects the localized keys, for example 2 gives "game2title" and "game2text".
    /// </summary>
    void ShowGameDescription(int index)
    {
        m_gameDescription.Show();
        m_gameDescription.ignoreMouse = true;
        m_gameTitle.renderer.enabled = true;
        m_gameText.renderer.enabled = true;

        m_gameTitle.text = Localization.GetString("game" + index + "title", "mpx");
        m_gameText.text = Localization.GetString("game" + index + "text", "mpx");
        TextMeshExtensions.AlignWords(m_gameText, c_gameDescriptionWidth);

        // The scale is reset first so the bounds measure the unscaled title; a title 440 wide then
        // gets an x scale of 330 / 440 = 0.75.
        m_gameTitle.transform.localScale = Vector3.one;
        if (m_gameTitle.renderer.bounds.size.x > c_gameDescriptionWidth)
        {
            m_gameTitle.transform.localScale = new Vector3(c_gameDescriptionWidth / m_gameTitle.renderer.bounds.size.x, 1, 1);
        }
    }

    void HideGameDescription()
    {
        m_gameDescription.Hide();
        m_gameTitle.renderer.enabled = false;
        m_gameText.renderer.enabled = false;
    }
}
