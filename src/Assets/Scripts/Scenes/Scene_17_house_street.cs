/*
 * Builds the street scene outside the house. Awake links three zones to zoom scenes and hides
 * every optional layer and both window-light animations. Start, and each later zoom close, then
 * call ValidateLayers, which shows whatever the game-state flags call for. Flags written in the
 * mailbox and ladder zooms therefore take effect here once the zoom closes. PlayIntro runs a
 * one-time intro movie on the first visit.
 */
using System;
using UnityEngine;

public class Scene_17_house_street : QuestScene
{
    [SerializeField]
    private Sprite m_layerIronFlag;
    [SerializeField]
    private Sprite m_layerLadder;
    [SerializeField]
    private Sprite m_layerOpenMailbox;
    [SerializeField]
    private Sprite m_layerPaperInMailbox;
    [SerializeField]
    private ActiveZone m_zoneLadder;
    [SerializeField]
    private ActiveZone m_zoneTerrace;
    [SerializeField]
    private ActiveZone m_zoneMialbox;

    [SerializeField]
    private CompositionSequence m_animationLightWindowClose;
    [SerializeField]
    private CompositionSequence m_animationLightWindowOpen;

    public override void Awake()
    {
        base.Awake();

        AudioSystem.UnlockMusic("17_sand_man_childhood");
        AudioSystem.PlayInternoise("17/house_street");

        CreateZoomLink(m_zoneMialbox, "17_zoom_mailbox");
        CreateFSZoomLink(m_zoneLadder, "17_zoom_ladder", Cursor.Type.MoveRightUp);
        CreateFSZoomLink(m_zoneTerrace, "17_zoom_terrace", Cursor.Type.MoveUp);

        // Everything hidden here is shown again only by ValidateLayers, so the scene starts in its
        // untouched state and the flags decide what appears.
        m_layerLadder.Hide();
        m_layerOpenMailbox.Hide();
        m_layerPaperInMailbox.Hide();
        m_animationLightWindowClose.Stop();
        m_animationLightWindowClose.Hide();
        m_animationLightWindowOpen.Stop();
        m_animationLightWindowOpen.Hide();
    }

    public override void Start()
    {
        base.Start();
        
        Beholder.SetLevelBeholdersCount(name, 1);
        PlayIntro();
        
        ValidateLayers();
    }

    public override void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);
        ValidateLayers();
    }

    /// <summary>
    /// Exactly one of the two window-light animations is shown and played per call, chosen by
    /// 18_window_opened. The ladder and open-mailbox layers are never hidden again here, so each
    /// call on zoom close only adds to what is already shown.
    /// </summary>
    private void ValidateLayers()
    {
        if (GameState.Has("17_show_ladder"))
        {
            m_layerLadder.Show();
        }
        if (!GameState.Has("18_window_opened"))
        {
            m_animationLightWindowClose.Show();
            m_animationLightWindowClose.Play();
        }
        else
        {
            m_animationLightWindowOpen.Show();
            m_animationLightWindowOpen.Play();
        }
        if (GameState.Has("17_mailbox_opened"))
        {
            m_layerOpenMailbox.Show();
            m_layerPaperInMailbox.Show();
        }       
        // The mailbox zoom also sets the piece flag when its battery animation finishes, so the
        // piece is counted here only if that never happened, for example when the zoom was left
        // before the animation ended. Example: the take flag is set, the piece flag is still false
        // and there is no battery tool. The tool is added, the flag is set, and piecesFound goes
        // up by one.
        if (GameState.Has("17_zoom_mailbox_take_battery"))
        {
            Tool tool = null;
            if (!Tools.Have("17_battery"))
            {
                tool = Tools.Add("17_battery");
                InventoryPanel.Reload();
            }
            else
            {
                tool = Tools.Get("17_battery");
            }
            if (!(bool)GameState.Get("17_zoom_mailbox_new_battery_piece", false))
            {
                GameState.SetIfNot("17_zoom_mailbox_new_battery_piece", true);
                ++tool.piecesFound;
                InventoryPanel.Reload();
            }
        }
        // The Contains check keeps repeated validation from adding chapter_07 to the journal a
        // second time.
        if (GameState.Has("17_take_paper"))
        {
            m_layerPaperInMailbox.Hide();
            if (!Profiles.current.journal.pages.Contains("chapter_07"))
            {
                Profiles.current.journal.AddPage("chapter_07");
            }
        }
        // Grants the iron flag tool when the mailbox zoom recorded the take but the tool is not in
        // the inventory yet.
        if (GameState.Has("17_take_iron_flag"))
        {
            m_layerIronFlag.Hide();
            if (!Tools.Have("17_iron_flag"))
            {
                Tools.Add("17_iron_flag");
                InventoryPanel.Reload();
            }
        }
    }

    /// <summary>
    /// The flag is set before the movie starts, so leaving mid-movie does not replay the intro. The
    /// fade layer is shown fully opaque to cover the scene until the movie's onFinish fades it out,
    /// stops the sound and shows the first-visit tip.
    /// </summary>
    private void PlayIntro()
    {
        if (!GameState.Has("17_first_in"))
        {
            GameState.Set("17_first_in", true);
            m_movieFade.Show();
            m_movieFade.opacity = 1;

            PlaySound("17/17_intro");
            PlayMovie("17_intro", 11).onFinish = () =>
            {
                StopSound("17/17_intro");
                m_movieFade.FadeOutAndHide();
                ShowTip("17_first_in");
                AchievementsScreen.FindNewAchievementPart(10, 5.5f);
            };
        }
    }
}
