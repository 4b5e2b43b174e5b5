/*
 * Drives a MixerScene through text commands such as press, drag, slider and wait. It then checks
 * what the decks, pads, cross-fader and power button end up with: clip names, time, pitch, volume,
 * sprites, labels and saved PlayerPrefs. Each test starts from the scene built with its own test
 * object, where the left deck holds snd/tracks/1.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

// Pads, presets, the decks and the cross-fader.
public class DeckTests
{
    private readonly MixerScene scene = new MixerScene();

    private AudioSource Audio(Component deck)
    {
        return deck.GetComponent<AudioSource>();
    }
    /// <summary>
    /// Reads each pad's title from the label under its first child's first child, in Pads order.
    /// </summary>
    private static IEnumerable<string> Titles(CorePads bank)
    {
        return bank.Pads.Select(p => p.transform.GetChild(0).GetChild(0).GetComponent<UILabel>().text);
    }

    [Fact]
    public void PressingAPadPlaysItsSampleOnce()
    {
        // Pad playback is checked through the lines it prints, so console output is captured and
        // the real writer is put back before asserting.
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        scene.Command("press PadLeft2");
        scene.Command("release PadLeft2");
        scene.Command("press PadRight5");
        Console.SetOut(console);
        // Releasing prints nothing, so exactly two lines are expected; RemoveEmptyEntries drops
        // the empty piece after the final newline.
        Assert.Equal(new[] { "PadLeft2: PlayOneShot snd/1/2", "PadRight5: PlayOneShot snd/1/5" }, output.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries));
    }

    [Fact]
    public void ClickingABankLoadsTheNextPreset()
    {
        Assert.Equal("snd/tracks/1", Audio(scene.DeckLeft).clip.name);
        // Kept so NotSame can later show that loading a preset builds a new peaks array.
        float[] peaks = scene.DeckLeft.GetComponent<WaveRenderer>().MainPeaks;
        // Playing for half a second first lets the test see that the preset change rewinds and
        // stops the deck.
        scene.Command("click PowerLeft");
        scene.Command("wait 0.5");
        scene.Command("click PadsLeft");

        // Pad clips are named snd/preset/pad, so preset 2 gives snd/2/1 to snd/2/5.
        Assert.Equal(new[] { "snd/2/1", "snd/2/2", "snd/2/3", "snd/2/4", "snd/2/5" }, scene.PadsLeft.Pads.Select(p => p.GetComponent<AudioSource>().clip.name));
        Assert.Equal(Enumerable.Range(1, 5).Select(i => "Preset 2 pad " + i), Titles(scene.PadsLeft));
        AudioSource deck = Audio(scene.DeckLeft);
        Assert.Equal("snd/tracks/2", deck.clip.name);
        Assert.Equal(0, deck.time);
        Assert.False(deck.isPlaying);
        Assert.NotSame(peaks, scene.DeckLeft.GetComponent<WaveRenderer>().MainPeaks);
        Assert.Equal("2", scene.PadsLeft.transform.FindChild("nomer").GetComponent<UILabel>().text);
        // Only the left preset key changes; the right one stays at 1.
        Assert.Equal(2, PlayerPrefs.GetInt("fleftpreset"));
        Assert.Equal(1, PlayerPrefs.GetInt("frightpreset"));
    }

    [Fact]
    public void TitlesSavedWithCrlfKeepTheirPads()
    {
        // The copied titles file is rewritten with CRLF endings, and finally restores the original
        // text even when an assert fails.
        string file = Path.Combine(AppContext.BaseDirectory, "Resources", "titles.txt");
        string titles = File.ReadAllText(file);
        File.WriteAllText(file, titles.Replace("\n", "\r\n"));
        try
        {
            MixerScene crlf = new MixerScene();
            // Expected titles carry no trailing carriage return.
            Assert.Equal(Enumerable.Range(1, 5).Select(i => "Preset 1 pad " + i), Titles(crlf.PadsLeft));
        }
        finally
        {
            File.WriteAllText(file, titles);
        }
    }

    [Fact]
    public void PresetEighteenWrapsToOne()
    {
        // Starting from 18, the next click is expected to load preset 1 and its track.
        scene.PadsRight.CurretnPreset = 18;
        scene.Command("click PadsRight");
        Assert.Equal("snd/tracks/1", Audio(scene.DeckRight).clip.name);
        Assert.Equal(1, PlayerPrefs.GetInt("frightpreset"));
    }

    [Fact]
    public void PowerPlaysAndPauses()
    {
        UIButton power = scene.DeckRight.Power.GetComponent<UIButton>();
        scene.Command("click PowerRight");
        scene.Command("wait 1");
        Assert.True(Audio(scene.DeckRight).isPlaying);
        // The upper bound allows for the frame step past one second.
        Assert.InRange(Audio(scene.DeckRight).time, 1, 1.1);
        Assert.Equal(new[] { "Pause", "Pause", "Pause_pressed" }, new[] { power.normalSprite, power.hoverSprite, power.pressedSprite });
        Assert.Equal(0.3f, scene.DeckRight._scrollview.customMovement.y);
        Assert.Equal(1, PlayerPrefs.GetInt("frightplay"));

        scene.Command("click PowerRight");
        Assert.False(Audio(scene.DeckRight).isPlaying);
        Assert.Equal(new[] { "Play", "Play", "Play-_pressed" }, new[] { power.normalSprite, power.hoverSprite, power.pressedSprite });
        Assert.Equal(1, scene.DeckRight._scrollview.customMovement.y);
        Assert.Equal(0, PlayerPrefs.GetInt("frightplay"));

        // ToDefault on a playing deck, with the button held pressed, must restore the Play
        // sprites, set the button to Normal and stop the deck.
        scene.Command("click PowerRight");
        power.state = UIButtonColor.State.Pressed;
        scene.DeckRight.ToDefault();
        Assert.Equal(new[] { "Play", "Play", "Play-_pressed" }, new[] { power.normalSprite, power.hoverSprite, power.pressedSprite });
        Assert.Equal(UIButtonColor.State.Normal, power.state);
        Assert.False(scene.DeckRight.isPlaying);
    }

    [Fact]
    public void DraggingTheDeckScrubs()
    {
        AudioSource deck = Audio(scene.DeckLeft);
        // A level below 1 shows that release restores Mvolume, not full volume.
        scene.DeckLeft.Mvolume = 0.7f;
        scene.Command("press DragLeft");
        Assert.Equal(new[] { 0f, 0f }, new[] { deck.pitch, deck.volume });

        // A 100-unit drag sets diod to 0.1, time to 0.3 s and pitch to about 0.586.
        scene.Command("drag DragLeft 0 100");
        Assert.Equal(0.1f, scene.DeckLeft.diod.value, 4);
        Assert.Equal(0.3f, deck.time, 4);
        Assert.Equal(2400 * 0.5f / 2048, deck.pitch, 4);
        Assert.Equal(0.7f, deck.volume);

        // Dragging back gives about -0.527. After 0.2 s without movement, pitch and volume fall to
        // 0 while still held.
        scene.Command("drag DragLeft 0 -30");
        Assert.Equal(-720 * 1.5f / 2048, deck.pitch, 4);
        scene.Command("wait 0.2");
        Assert.Equal(new[] { 0f, 0f }, new[] { deck.pitch, deck.volume });

        scene.Command("drag DragLeft 0 50");
        scene.Command("release DragLeft");
        Assert.Equal(new[] { 1f, 0.7f }, new[] { deck.pitch, deck.volume });
        scene.Command("wait 1");
        Assert.Equal(new[] { 1f, 0.7f }, new[] { deck.pitch, deck.volume });
    }

    [Fact]
    public void ProgressFollowsAndSeeks()
    {
        AudioSource deck = Audio(scene.DeckLeft);
        scene.Command("click PowerLeft");
        scene.Command("wait 1.5");
        Assert.Equal(deck.time / deck.clip.length, scene.DeckLeft.diod.value, 4);
        Assert.Equal(scene.DeckLeft.diod.value, scene.DeckLeft.Progress.value);

        // A slider value of 0.25 seeks to 0.77 s. The thumb mutes while held, like dragging.
        scene.Command("slider ProgressLeft 0.25");
        Assert.Equal(0.77f, deck.time, 4);
        scene.Command("press ThumbLeft");
        Assert.Equal(new[] { 0f, 0f }, new[] { deck.pitch, deck.volume });
        scene.Command("release ThumbLeft");
        Assert.Equal(new[] { 1f, scene.DeckLeft.Mvolume }, new[] { deck.pitch, deck.volume });
    }

    [Fact]
    public void BannerPausesBothDecksAndResumesThePlayingOne()
    {
        scene.Command("click PowerLeft");
        scene.Command("banner open");
        Assert.False(Audio(scene.DeckLeft).isPlaying || Audio(scene.DeckRight).isPlaying);
        scene.Command("banner close");
        Assert.True(Audio(scene.DeckLeft).isPlaying);
        Assert.False(Audio(scene.DeckRight).isPlaying);
    }

    [Fact]
    public void CrossFaderSetsBothLevels()
    {
        // Right level 0.8 times master 0.5 gives 0.4 when centred. Off centre, the side away from
        // the fader is scaled by log2(1.5): at 0.25, right becomes about 0.234.
        scene.Command("slider VolumeRight 0.8");
        scene.Command("slider MasterVolume 0.5");
        float gain = (float)Math.Log(1.5, 2);
        foreach ((string fader, float left, float right) in new[] { ("0.25", 0.5f, 0.4f * gain), ("0.75", 0.5f * gain, 0.4f), ("0.5", 0.5f, 0.4f) })
        {
            scene.Command("slider CrossFader " + fader);
            Assert.Equal(left, Audio(scene.DeckLeft).volume, 4);
            Assert.Equal(left, scene.DeckLeft.Mvolume, 4);
            Assert.Equal(right, Audio(scene.DeckRight).volume, 4);
            Assert.Equal(right, scene.DeckRight.Mvolume, 4);
        }
    }

    [Fact]
    public void DoubleClickingTheFaderCentresIt()
    {
        scene.Command("slider CrossFader 0");
        Assert.Equal(0, Audio(scene.DeckRight).volume);
        // Double-clicking recentres the fader, so the right deck is no longer silenced.
        scene.Command("doubleclick Fader");
        Assert.Equal(0.5f, scene.CrossFader.GetComponent<UISlider>().value);
        Assert.Equal(1, Audio(scene.DeckRight).volume);
    }
}
