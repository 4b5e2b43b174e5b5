/*
 * Builds a throwaway music folder and points PERSISTENT_DATA_PATH at it before creating the scene
 * and opening the file browser. The folder holds an empty subfolder, two tone files, a text file
 * and an oversized big.wav. Tests check which entries are listed, folder navigation, loading into
 * the left deck, closing, and the Escape sequence. Dispose deletes the folder.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;

// The file browser and Escape.
public class FolderTests : IDisposable
{
    private readonly MixerScene scene;
    /// <summary>
    /// A new folder name per test object keeps runs from sharing files.
    /// </summary>
    private readonly string music = Path.Combine(Path.GetTempPath(), "mixer-" + Guid.NewGuid());

    public FolderTests()
    {
        Directory.CreateDirectory(Path.Combine(music, "sub"));
        foreach (string file in new[] { "tone.wav", "tone.mp3" })
            File.Copy(Path.Combine(AppContext.BaseDirectory, "data", file), Path.Combine(music, file));
        File.WriteAllText(Path.Combine(music, "notes.txt"), "not a track");
        // The file is sized to 38,000,001 bytes; together with notes.txt, it is expected to be
        // missing from the rows.
        using (FileStream big = File.Create(Path.Combine(music, "big.wav")))
            big.SetLength(38000001);
        // Set before the scene is built so the browser lists this folder.
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", music);
        scene = new MixerScene();
        scene.Command("click Open");
    }

    public void Dispose()
    {
        Directory.Delete(music, true);
    }
    private string[] Rows()
    {
        // Sorted ordinally so the check does not depend on row order; "<<" sorts first.
        return scene.Rows().Select(r => r.transform.FindChild("Label").GetComponent<UILabel>().text).OrderBy(t => t, StringComparer.Ordinal).ToArray();
    }
    private AudioSource Deck()
    {
        return scene.DeckLeft.GetComponent<AudioSource>();
    }

    [Fact]
    public void OpenListsTheFolderAndNavigates()
    {
        Assert.Equal(20, scene.Window.GetComponent<UIPanel>().depth);
        Assert.Equal(21, scene.Grid.transform.parent.GetComponent<UIPanel>().depth);
        Assert.Equal("Close", ForKeyEscape.CurrentMessege);
        Assert.Equal(new[] { "<<", "sub", "tone.mp3", "tone.wav" }, Rows());
        scene.Command("click sub");
        Assert.Equal(new[] { "<<" }, Rows());
        scene.Command("click <<");
        Assert.Equal(4, Rows().Length);
    }

    [Fact]
    public void AddLoadsTheSelectedFile()
    {
        scene.Command("click Add");
        scene.Command("wait 1");
        Assert.Equal("snd/tracks/1", Deck().clip.name);

        // A second click on the same row deselects it, so no row stays pressed.
        scene.Command("click tone.wav");
        scene.Command("click tone.wav");
        Assert.DoesNotContain(scene.Rows(), r => r.GetComponent<UIButton>().state == UIButtonColor.State.Pressed);
        scene.Command("click tone.wav");
        scene.Command("click tone.mp3");
        // Starting the deck first shows that loading a file stops and rewinds it.
        scene.Command("click PowerLeft");
        scene.Command("click Add");
        scene.Command("wait 1");
        Assert.Equal("tone", Deck().clip.name);
        Assert.InRange(Deck().clip.length, 1, 1.2);
        Assert.False(Deck().isPlaying);
        Assert.Equal(0, Deck().time);
        Assert.InRange(scene.DeckLeft.GetComponent<WaveRenderer>().MainPeaks.Max(), 0.5f, 1);
        Assert.Equal(-1, scene.Window.GetComponent<UIPanel>().depth);
    }

    [Fact]
    public void DoubleClickLoadsAFileAndCloseCloses()
    {
        scene.Command("doubleclick tone.wav");
        scene.Command("wait 1");
        Assert.Equal(8000, Deck().clip.samples);
        Assert.Equal(-1, scene.Window.GetComponent<UIPanel>().depth);
        scene.Command("click Open");
        scene.Command("click Close");
        Assert.Equal(-1, scene.Window.GetComponent<UIPanel>().depth);
    }

    [Fact]
    public void EscapeClosesTheWindowThenQuits()
    {
        // The first Escape closes the open window and clears the message.
        scene.Command("escape");
        Assert.Equal(-1, scene.Window.GetComponent<UIPanel>().depth);
        Assert.Equal(string.Empty, ForKeyEscape.CurrentMessege);
        scene.Command("escape");
        // The later Escape presses only stop the loop after the further one-second wait.
        Assert.True(PlayerLoop.running);
        scene.Command("wait 0.3");
        scene.Command("escape");
        Assert.True(PlayerLoop.running);
        scene.Command("wait 1");
        scene.Command("escape");
        Assert.False(PlayerLoop.running);
    }
}
