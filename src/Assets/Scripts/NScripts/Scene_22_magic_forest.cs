/*
 * Controls the forest scene. It wires the level and zoom links, registers three beholder eyes,
 * plays the intro on the first visit and starts idle animations. ValidateLayers rebuilds the scene
 * from game-state flags in Start and again each time a zoom closes, so progress made in zooms
 * shows up here: the bottle, the open flower, the freed Tim, the cork, the dreamcatcher parts and
 * the saved Laura. The Tim and Laura movies play only the first time, each guarded by its own
 * one-shot flag. Once dreamcatcher parts 5 and 6 are both taken, the next level loads.
 */
using UnityEngine;
using System;

public class Scene_22_magic_forest : QuestScene
{
    [SerializeField]
    private ActiveZone m_portalForward;
    [SerializeField]
    private ActiveZone m_zoneRoots;
    [SerializeField]
    private ActiveZone m_zoneMushroom;
    [SerializeField]
    private ActiveZone m_zoneAngryFlower;
    [SerializeField]
    private ActiveZone m_zoneSponge;
    [SerializeField]
    private ActiveZone m_zoneTipOwl;
    [SerializeField]
    private ActiveZone m_zoneTipNoSponge;
    [SerializeField]
    private ActiveZone m_zoneZoomGround;
    [SerializeField]
    private ActiveZone m_zoneTim;
    [SerializeField]
    private Sprite m_animationPantera;
    [SerializeField]
    private Sprite m_animationTim;
    [SerializeField]
    private Sprite m_animationLaura;
    [SerializeField]
    private Sprite m_animationTimFreedom;
    [SerializeField]
    private Sprite m_layerRoots;
    [SerializeField]
    private Sprite m_layerCork;
    [SerializeField]
    private Sprite m_layerCorkShadow;
    [SerializeField]
    private Sprite m_layerDreamcatcher;
    [SerializeField]
    private Sprite m_layerDreamcatcherShadow;
    [SerializeField]
    private Sprite m_layerDreamcatcher2;
    [SerializeField]
    private Sprite m_layerDiaryPage;
    [SerializeField]
    private Sprite m_timDialogFirst;
    [SerializeField]
    private Sprite m_timDialogSecond;
    [SerializeField]
    private CompositionSequence m_animationFlowerClosed;
    [SerializeField]
    private CompositionSequence m_animationFlowerOpened;
    [SerializeField]
    private CompositionElement m_layerSlingshot;
    [SerializeField]
    private ActiveZone m_zoneEyeWormHide;
    [SerializeField]
    private ActiveZone m_zoneEyeWormIdle;
    [SerializeField]
    private CompositionSequence m_eyeWormHide;
    [SerializeField]
    private CompositionSequence m_eyeWormCome;
    [SerializeField]
    private CompositionSequence m_eyeWormIdle;
    [SerializeField]
    private ActiveZone m_zoneEyeWormHide2;
    [SerializeField]
    private ActiveZone m_zoneEyeWormIdle2;
    [SerializeField]
    private CompositionSequence m_eyeWormHide2;
    [SerializeField]
    private CompositionSequence m_eyeWormCome2;
    [SerializeField]
    private CompositionSequence m_eyeWormIdle2;
    [SerializeField]
    private ActiveZone m_zoneEyeWorm3Hide;
    [SerializeField]
    private ActiveZone m_zoneEyeWorm3Idle;
    [SerializeField]
    private CompositionSequence m_eyeWorm3Hide;
    [SerializeField]
    private CompositionSequence m_eyeWorm3Come;
    [SerializeField]
    private CompositionSequence m_eyeWorm3Idle;

    public override void Awake()
    {
        base.Awake();

        // The mini quest on the mushroom zone is keyed to "22_with_dreamcatcher_first_in", which
        // ValidateLayers sets once the living flower has been applied.
        GlobalHint.RegisterMiniQuestInfo(base.name, m_zoneMushroom.name, "22_with_dreamcatcher_first_in", true);
        AudioSystem.UnlockMusic("sand_man_les");
        AudioSystem.PlayInternoise("22/22_idle");
        CreateLevelLink(m_portalForward, "23_living_tree", Cursor.Type.MoveUp);
        CreateZoomLink(m_zoneRoots, "22_zoom_roots");
        CreateZoomLink(m_zoneMushroom, "22_zoom_mushroom");
        CreateZoomLink(m_zoneAngryFlower, "22_zoom_angry_flower");
        CreateZoomLink(m_zoneSponge, "22_zoom_sponge");
        CreateZoomLink(m_zoneZoomGround, "22_zoom_ground");
        ShowTipOnClick(m_zoneTipOwl, "22_owl");
        ShowTipOnClick(m_zoneTipNoSponge, "22_no_sponge");
        // Everything revealed by later progress starts hidden; ValidateLayers in Start then shows
        // whatever the saved flags call for.
        m_animationPantera.Hide();
        m_animationFlowerOpened.StopAndHide();
        m_zoneTipNoSponge.Hide();
        m_zoneZoomGround.Hide();
        m_zoneTim.Hide();
        m_zoneTim.cursor = Cursor.Type.Zoom;
        // The Tim zone uses its own click handler, which runs the dialog rather than opening a
        // zoom scene.
        m_zoneTim.onMouseClick = OnZoneTimClick;
        m_animationTimFreedom.Hide();
        m_timDialogFirst.Hide();
        m_timDialogSecond.Hide();
        m_layerCork.Hide();
        m_layerCorkShadow.Hide();
        m_layerDreamcatcher.Hide();
        m_layerDreamcatcherShadow.Hide();
        m_layerDreamcatcher2.Hide();
        m_layerDiaryPage.Hide();
    }

    public override void Start()
    {
        base.Start();

        Beholder.AddBeholderEye(base.name, 50, m_zoneEyeWormHide, m_eyeWormHide, m_eyeWormCome, m_zoneEyeWormIdle, m_eyeWormIdle);
        Beholder.AddBeholderEye(base.name, 51, m_zoneEyeWormHide2, m_eyeWormHide2, m_eyeWormCome2, m_zoneEyeWormIdle2, m_eyeWormIdle2);
        Beholder.AddBeholderEye(base.name, 52, m_zoneEyeWorm3Hide, m_eyeWorm3Hide, m_eyeWorm3Come, m_zoneEyeWorm3Idle, m_eyeWorm3Idle);
        Beholder.SetLevelBeholdersCount(base.name, 6);
        PlayIntro();
        ValidateLayers();
        RandomAnimationPantera();
    }

    public override void OnZoomClose(ZoomScene zoom)
    {
        ValidateLayers();
        // ValidateLayers runs before the base call so that changes from the closed zoom appear in
        // this scene.
        base.OnZoomClose(zoom);
    }

    private void ValidateLayers()
    {
        // If the flag says the bottle was taken but the tool is missing, the bottle is added back,
        // the inventory reloaded and the roots zoom closed off.
        if (GameState.Has("22_bottle_taked") && !Tools.Have("22_bottle")) {
            Tools.Add("22_bottle");
            InventoryPanel.Reload(true);
            m_zoneRoots.Hide();
        }
        if (GameState.Has("22_open_flower")) {
            m_animationFlowerClosed.StopAndHide();
            m_animationFlowerOpened.ShowAndPlay();
        }
        if (GameState.Has("22_take_slingshot")) {
            m_layerSlingshot.Hide();
            m_zoneTipNoSponge.Show();
        }
        if (GameState.Has("22_take_off_roots"))
            m_layerRoots.Hide();
        // The feather flag takes one of two paths. The first time it is seen, "22_tim_freedom" is
        // set and the movie plays, so the movie never repeats. Later calls just show the freed
        // Tim, and show the ground items only while "22_zoom_ground_unused" is unset.
        if (GameState.Has("22_feather_applied")) {
            m_animationTim.StopAnimation();
            m_animationTim.Hide();

            if (!GameState.Has("22_tim_freedom")) {
                GameState.Set("22_tim_freedom", true);
                ZoomOut(0.3f);
                m_movieFade.ShowAndFadeIn();
                // The movie starts after the same 0.3 seconds passed to ZoomOut. Tim's loop, his
                // zone, the ground zoom and its items appear only in the movie's onFinish.
                AddTimer(0.3f, delegate(Timer t) {
                    PlaySound("22/tim_freedom", false);
                    PlayMovie("22_tim_freedom", 7.66f).onFinish = delegate() {
                        StopSound("22/tim_freedom");
                        m_movieFade.FadeOutAndHide();
                        m_animationTimFreedom.Show();
                        m_animationTimFreedom.PlayAnimation(ChangeType.StartToEndCycled);
                        m_zoneTim.Show();
                        m_zoneZoomGround.Show();
                        m_layerCork.Show();
                        m_layerCorkShadow.Show();
                        m_layerDreamcatcher.Show();
                        m_layerDreamcatcherShadow.Show();
                    };
                });
            } else {
                m_animationTimFreedom.Show();
                m_animationTimFreedom.PlayAnimation(ChangeType.StartToEndCycled);
                m_zoneTim.Show();
                if (!GameState.Has("22_zoom_ground_unused")) {
                    m_zoneZoomGround.Show();
                    m_layerCork.Show();
                    m_layerCorkShadow.Show();
                    m_layerDreamcatcher.Show();
                    m_layerDreamcatcherShadow.Show();
                }
            }
        }
        // These checks come after the Tim block, so items taken earlier are hidden again after
        // that block's else branch shows them.
        if (GameState.Has("22_take_cork")) {
            m_layerCork.Hide();
            m_layerCorkShadow.Hide();
        }
        if (GameState.Has("22_take_dreamcatcher_part_6")) {
            m_layerDreamcatcher.Hide();
            m_layerDreamcatcherShadow.Hide();
        }
        // Once the living flower is applied, Laura's rescue takes the same one-shot movie pattern.
        // Until then, each call starts another Laura idle timer chain.
        if (GameState.Has("23_living_flower_applied")) {
            GameState.SetIfNot("22_with_dreamcatcher_first_in", true);
            m_zoneTim.Hide();
            if (!GameState.Has("22_laura_saved")) {
                GameState.Set("22_laura_saved", true);
                ZoomOut(0.3f);
                m_movieFade.ShowAndFadeIn();
                // The voice and subtitles are tied to the 20.87 second movie. When it ends, Laura
                // and the freed Tim are removed and the diary page and the second dreamcatcher
                // layer appear.
                AddTimer(0.3f, delegate(Timer t) {

                    PlaySound("22/22_laura_saved_sfx", false);
                    PlayVoice("22/22_laura_saved_voice");
                    Movie m = PlayMovie("22_laura_saved", 20.87f);
                    m.onFinish = delegate() {
                        StopSound("22/22_laura_saved_sfx");
                        StopVoice("22/22_laura_saved_voice");
                        m_movieFade.FadeOutAndHide();
                        m_animationLaura.Hide();
                        m_animationTimFreedom.StopAnimation();
                        m_animationTimFreedom.Hide();
                        m_layerDiaryPage.Show();
                        m_layerDreamcatcher2.Show();
                    };
                    m.LoadSubtitles("22_laura_saved.srt");
                });
            } else {
                m_animationLaura.Hide();
                m_animationTimFreedom.StopAnimation();
                m_animationTimFreedom.Hide();
                m_layerDiaryPage.Show();
                m_layerDreamcatcher2.Show();
            }
        } else
            RandomAnimationLaura();
        if (GameState.Has("22_take_diary_page"))
            m_layerDiaryPage.Hide();
        if (GameState.Has("22_take_dreamcatcher_part_5"))
            m_layerDreamcatcher2.Hide();
        // Runs at the end of every rebuild, so the level changes on the first Start or zoom close
        // after both parts are taken.
        LoadNextChapterIfNeeded();
    }

    private void PlayIntro()
    {
        if (!GameState.Has("22_first_in")) {
            GameState.Set("22_first_in", true);
            // The fade is forced fully opaque before the 30.33 second intro starts. It fades out
            // when the movie ends, and the first tip follows one second later.
            m_movieFade.Show();
            m_movieFade.opacity = 1.0f;
            PlaySound("22/22_intro_sfx", false);
            PlayVoice("22/22_intro_voice");
            Movie m = PlayMovie("22_intro", 30.33f);
            m.onFinish = delegate() {
                StopSound("22/22_intro_sfx");
                StopVoice("22/22_intro_voice");
                m_movieFade.FadeOutAndHide();
                AddTimer(1.0f, delegate(Timer t) {
                    ShowTip("22_first_in");
                });
            };
            m.LoadSubtitles("22_intro.srt");
        }
    }

    private void LoadNextChapterIfNeeded()
    {
        if (GameState.Has("22_take_dreamcatcher_part_5") && GameState.Has("22_take_dreamcatcher_part_6")) {
            GameState.Set("22_finished", true);
            App.LoadLevel("12_dreamworld_2_green");
        }
    }

    private void OnZoneTimClick(MouseResponder m)
    {
        // The zone hides and input stays blocked for the whole dialog; the dialog's onFinish
        // restores both, along with Tim's loop.
        m_zoneTim.Hide();
        m_inputBlocker.Show();
        ZoomOut(0.5f);
        m_movieFade.ShowAndFadeIn();
        AddTimer(0.5f, delegate(Timer tt) {
            m_animationTimFreedom.StopAnimation();
            m_animationTimFreedom.Hide();
            GameObject cont = this.GetChild("dialogs", false);
            Vector3 cointPos = cont.transform.position;
            // The dialogs container is moved to the horizontal centre of the screen, keeping its y
            // and z.
            cointPos.x = App.ScreenWidth / 2;
            cont.transform.position = cointPos;
            Sprite dialogSprite;
            string frameAddress;
            float firstFrameDisplayTime;
            // Before "23_take_living_flower" is set, the first dialog plays with a 10.66 second
            // first frame and sets "23_after_tim_dialog" if it is not set yet. After that, the
            // second dialog is used with a 3.8 second first frame.
            if (!GameState.Has("23_take_living_flower")) {
                dialogSprite = m_timDialogFirst;
                frameAddress = "22_tim_first";
                firstFrameDisplayTime = 10.66f;
                GameState.SetIfNot("23_after_tim_dialog", true);
            } else {
                dialogSprite = m_timDialogSecond;
                frameAddress = "22_tim_second";
                firstFrameDisplayTime = 3.8f;
            }
            dialogSprite.StopVideo();
            CharacterDialog dialog = CreateDialog(dialogSprite, frameAddress);
            dialog.onFinish += delegate() {
                m_movieFade.FadeOutAndHide();
                m_zoneTim.Show();
                m_inputBlocker.Hide();
                m_animationTimFreedom.Show();
                m_animationTimFreedom.PlayAnimation(ChangeType.StartToEndCycled);
            };
            // The first frame's time is overridden after the dialog is created and before Play, so
            // it applies to this playback.
            dialog.frames[0].displayTime = firstFrameDisplayTime;
            dialog.Play();
        });
    }

    private void RandomAnimationPantera()
    {
        // Waits Randomizer.Int(20, 30) seconds, shows the panther, plays it once from start to
        // end, hides it and reschedules itself, so the animation keeps repeating.
        AddTimer(Randomizer.Int(20, 30), delegate(Timer t) {
            m_animationPantera.Show();
            m_animationPantera.PlayAnimation(ChangeType.StartToEnd).onFinish = delegate() {
                m_animationPantera.Hide();
                RandomAnimationPantera();
            };
        });
    }

    private void RandomAnimationLaura()
    {
        // Same self-rescheduling pattern with a Randomizer.Int(5, 10) wait, but Laura is neither
        // shown nor hidden around the play.
        AddTimer(Randomizer.Int(5, 10), delegate(Timer t) {
            m_animationLaura.PlayAnimation(ChangeType.StartToEnd).onFinish = delegate() {
                RandomAnimationLaura();
            };
        });
    }
}
