/*
 * Checks the engine behaviour the level tests rely on: what counts as a click on a zone, timers,
 * actions and composition sequences measured in frames, game state kept across level loads, and
 * localization lookups. The frame counts bracket each delay in a way that fits a step of 1/60 s a
 * frame.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class FrameworkTests
{
    [Fact]
    public void AClickIsAPressAndReleaseOnTheSameShownZone()
    {
        // The bed zoom's disabling flag is removed and Laura's first dialog is marked done, so the
        // closing press below can open the bed zoom.
        GameState.Remove("101_zoom_bed_disabled");
        GameState.Set("101_laura_first_dialog", true);
        Game.Load("101_laboratory");
        // The drag is pressed on the bed zone and released over m_layerDarkFocus. No zoom opens,
        // because press and release are on different objects.
        Game.Drag(Game.At("m_zoneZoomBed"), Game.At("m_layerDarkFocus"));
        Assert.Equal("101_laboratory", Game.Top());

        // A zone with ignoreMouse set does not open on a click.
        Game.Get<ActiveZone>("m_zoneZoomBed").ignoreMouse = true;
        Game.Do("click m_zoneZoomBed");
        Assert.Equal("101_laboratory", Game.Top());
        Game.Get<ActiveZone>("m_zoneZoomBed").ignoreMouse = false;
        // A click on m_portalForward is also asserted to leave the laboratory on top.
        Game.Do("click m_portalForward");
        Assert.Equal("101_laboratory", Game.Top());

        // With ignoreMouse cleared, a plain press on the bed zone opens its zoom.
        Game.Press(Game.At("m_zoneZoomBed"));
        Assert.Equal("101_zoom_bed", Game.Top());
    }

    [Fact]
    public void TimerFiresAfterItsDelayAndNotBefore()
    {
        Game.Load("101_laboratory");
        int fired = 0;
        App.screenStack.Top().AddTimer(0.5f, t => fired++);
        // 29 frames fall short of the 0.5 s delay and 31 pass it. The extra second checks that the
        // timer fires only once.
        Game.Do("frames 29");
        Assert.Equal(0, fired);
        Game.Do("frames 2");
        Assert.Equal(1, fired);
        Game.Do("seconds 1");
        Assert.Equal(1, fired);
    }

    [Fact]
    public void FadeOutSequenceEndsAtZeroThenCallsItsFunctionAndMoveToEndsAtItsTarget()
    {
        Game.Load("101_laboratory");
        Game.Do("seconds 1");
        Sprite focus = Game.Get<Sprite>("m_layerDarkFocus");
        float? opacityAtCall = null;
        // The callback records the opacity when the sequence reaches it, which happens only after
        // the fade ends.
        focus.RunAction(Actions.Sequence.Create(Actions.FadeOut.Create(0.5f), Actions.CallFunc.Create(() => opacityAtCall = focus.opacity)));
        // Twenty frames, about a third of a second, leave the 0.5 s fade unfinished. Forty frames
        // pass it.
        Game.Do("frames 20");
        Assert.Null(opacityAtCall);
        Game.Do("frames 20");
        Assert.Equal(0f, opacityAtCall);
        Assert.False(Game.Shown("m_layerDarkFocus"));

        // The target lies 100 along x and -50 along y from the current position. The move must end
        // exactly on it.
        Vector3 target = focus.transform.position + new Vector3(100f, -50f, 0f);
        focus.RunAction(Actions.MoveTo.Create(0.5f, target));
        Game.Do("frames 40");
        Assert.Equal(target, focus.transform.position);
    }

    [Fact]
    public void CompositionSequencePlayedToItsEndCallsItsFinishHandler()
    {
        Game.Load("101_laboratory");
        CompositionSequence bubbles = Game.Get<CompositionSequence>("m_animationBubbles");
        int finished = 0;
        // With the duration cut to 1 s, 50 frames fall short and 70 pass it. The handler runs once
        // and currentTime stops at the duration.
        bubbles.duration = 1f;
        bubbles.onFinish = s => finished++;
        bubbles.ShowAndPlay();
        Game.Do("frames 50");
        Assert.Equal(0, finished);
        Game.Do("frames 20");
        Assert.Equal(1, finished);
        Assert.Equal(1f, bubbles.currentTime);
    }

    [Fact]
    public void GameStateSetInALevelIsThereWhenItIsReloaded()
    {
        // Removing the flag makes this load a first entry. The flag is set again and the dark
        // focus starts below full opacity.
        GameState.Remove("101_first_in");
        Game.Load("101_laboratory");
        Assert.True(GameState.Has("101_first_in"));
        Assert.True(Game.Get<Sprite>("m_layerDarkFocus").opacity < 1f);
        // After leaving and coming back, the flag is still set and the focus is already at full
        // opacity.
        Game.Load("102_storage_room");
        Game.Load("101_laboratory");
        Assert.True(GameState.Has("101_first_in"));
        Assert.Equal(1f, Game.Get<Sprite>("m_layerDarkFocus").opacity);
    }

    [Fact]
    public void LocalizationGivesAKeysTextFromTheShippedData()
    {
        // Start alone is enough: localization needs no level loaded.
        Game.Start();
        Assert.Equal("Wrong tool.", Localization.GetString("wrong_tool_1", "tips"));
        Assert.Equal("Chapter 2.", Localization.GetString("chapter_02", "letters"));
        // A missing key comes back as the key itself.
        Assert.Equal("no_such_key", Localization.GetString("no_such_key", "tips"));
    }
}
