/*
 * Builds a credits screen that scrolls upward and then returns to the main menu. Start stacks
 * optional logos and every entry of the "credits" localization table down a container object, and
 * m_MaxPositionY keeps the running (negative) y offset. DoUpdate then moves the container up each
 * frame and compares its height with that offset to decide when to leave. The container stays
 * hidden for half a second after it is built.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class Credits : Screen
{
    [SerializeField]
    private Font MainFont;

    [SerializeField]
    private float ScrollSpeed = 30.0f;

    [SerializeField]
    private Vector2 Size = new Vector2(1024,768);

    [SerializeField]
    private Texture Logo2;

    [SerializeField]
    private Texture m_gameLogoTextureCE;

    [SerializeField]
    private Texture m_gameLogoTexture;

    [SerializeField]
    private Button m_btnClose;

    [SerializeField]
    private Sprite m_closeBg;

    /// <summary>
    /// Parent of every logo and text line, so moving this one object scrolls all of them together.
    /// </summary>
    private GameObject m_ScrolledObject;
    /// <summary>
    /// Next free y position inside the container. It starts at 0 and only decreases, so after Start
    /// its magnitude is roughly the total content height.
    /// </summary>
    private float m_MaxPositionY;

    public override void Start()
    {
        base.Start();

        AudioSystem.PlayMusic("sand_man_4");
        if (App.isPhone)
        {
            m_closeBg.Show();
            m_btnClose.transform.localScale = new Vector3(1.6f, 1.6f, 1.0f);
            m_btnClose.pos = new Vector2(962, 704);
        }
        else
        {
            m_closeBg.Hide();
        }
        // Both the close button and reaching the end of the scroll load the same "main_menu"
        // level.
        m_btnClose.onMouseClick += (a) => { App.LoadLevel("main_menu"); };

        m_ScrolledObject = new GameObject("ScrolledArea");
        m_ScrolledObject.transform.parent = gameObject.transform;
        // The container starts at local y 100, and DoUpdate raises it from there.
        m_ScrolledObject.transform.localPosition = new Vector3(512, 100, -200);
        m_ScrolledObject.AddComponent<GameElement>();
        m_MaxPositionY = 0;

        if (Logo2 != null)
        {
            Sprite logo = Sprite.Create("Logo2", null, Logo2);
            logo.HotSpotToCenter();
            logo.AttachTo(m_ScrolledObject);
            logo.transform.localPosition = new Vector3(0, m_MaxPositionY, 0);
            // Logos have a centered hotspot, so only half the height plus a 10 gap is reserved
            // below the logo's center.
            m_MaxPositionY -= logo.renderer.bounds.size.y / 2 + 10;
        }
        // The collector's-edition logo replaces the normal one only when a CE texture is assigned
        // and the CE title is not suppressed.
        if (App.COLLECTORS_EDITION && !App.NO_CE_TITLE && m_gameLogoTextureCE != null)
        {
            m_gameLogoTexture = m_gameLogoTextureCE;
        }

        if (m_gameLogoTexture != null)
        {
            Sprite pvrLogo = Sprite.Create("Logo3", null, m_gameLogoTexture);
            pvrLogo.HotSpotToCenter();
            pvrLogo.AttachTo(m_ScrolledObject);
            pvrLogo.transform.localPosition = new Vector3(0, m_MaxPositionY, 0);
            pvrLogo.transform.localScale = new Vector3(0.7f, 0.7f, 1.0f);
            m_MaxPositionY -= pvrLogo.renderer.bounds.size.y / 2 + 10;
        }

        // Adds an extra 25 units of gap between the logos and the first credits line.
        m_MaxPositionY -= 25;
        Dictionary<string, string>.KeyCollection creditsKeys = Localization.TableKeys("credits");

        foreach (string key in creditsKeys)
        {
            LocalizedText textObject = LocalizedText.Create(key, "credits");
            textObject.AttachTo(m_ScrolledObject);
            textObject.transform.localScale = new Vector3(10, 10, 1);

            TextMesh text = textObject.GetComponent<TextMesh>();
            text.font = MainFont;
            text.lineSpacing = 1.0f;

            text.renderer.sharedMaterial = MainFont.material;
            TextMeshExtensions.AlignWords(text, 367);

            text.alignment = TextAlignment.Center;
            text.anchor = TextAnchor.UpperCenter;

            if (App.isPhone)
            {
                text.characterSize = 1.5f;
                textObject.alignWords = 500;
            }

            // Keys containing "title" are drawn in yellow and get 20 more units of space above
            // them.
            if (key.Contains("title"))
            {
                text.renderer.material.color = Color.yellow;
                m_MaxPositionY -= 20;
            }

            // With the UpperCenter anchor, the text's top sits at the current offset, so the full
            // height plus 10 is then subtracted.
            text.transform.localPosition = new Vector3(0, m_MaxPositionY, 0);
            m_MaxPositionY -= text.renderer.bounds.size.y + 10;
        }
        // The finished content is hidden until the 0.5 second timer turns it back on.
        m_ScrolledObject.SetActiveRecursively(false);

        AddTimer(0.5f, t => 
            {
                m_ScrolledObject.SetActiveRecursively(true);
            }
        );
    }

    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);
        if (m_ScrolledObject != null)
        {
            m_ScrolledObject.transform.localPosition += new Vector3(0, timeDelta * ScrollSpeed, 0);
        }

        // Exit threshold example: with m_MaxPositionY = -2000 and Size.y = 768, the limit is
        // |-2000 - 998.4| = 2998.4. From y 100 at 30 units per second, that takes about 96.6
        // seconds.
        if (m_ScrolledObject.transform.localPosition.y > Mathf.Abs(m_MaxPositionY- Size.y*1.3f))
        {
            App.LoadLevel("main_menu");
        }
    }
}
