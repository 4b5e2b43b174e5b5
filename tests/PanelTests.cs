/*
 * Checks the panel base shared by the Core components: routing button events by panel, the
 * per-panel function registry, messages between panel numbers, deferred scroll view repositioning,
 * and HandelPanel.CloseAllPanel. The assembly attribute runs every test in the assembly one at a
 * time. These tests read and change shared static state such as PlayerPrefs,
 * ForKeyEscape.CurrentMessege, PlayerLoop, the titles file and an environment variable.
 */
using System.Collections.Generic;
using UnityEngine;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The panel base that every Core shares, and HandelPanel.
public class PanelTests
{
    [Fact]
    public void ButtonEventsReachOnlyThePanelsWhoseNumbersItCarries()
    {
        MixerScene scene = new MixerScene();
        GameObject power = scene.DeckLeft.Power;
        // Associating the left power button with the right deck makes one click start both decks.
        scene.DeckRight.Associate(power, "Power");
        scene.Command("click PowerLeft");
        Assert.True(scene.DeckLeft.isPlaying && scene.DeckRight.isPlaying);

        // After DeAssociate, the click reaches only the left deck, pausing it while the right deck
        // keeps playing.
        scene.DeckRight.DeAssociate(power);
        scene.Command("click PowerLeft");
        Assert.False(scene.DeckLeft.isPlaying);
        Assert.True(scene.DeckRight.isPlaying);

        // A disabled panel ignores the click. Deactivating and reactivating its object makes it
        // respond again.
        scene.DeckLeft.disable();
        scene.Command("click PowerLeft");
        Assert.False(scene.DeckLeft.isPlaying);

        scene.DeckLeft.gameObject.SetActive(false);
        scene.DeckLeft.gameObject.SetActive(true);
        scene.Command("click PowerLeft");
        Assert.True(scene.DeckLeft.isPlaying);
    }

    [Fact]
    public void RegistryKeepsFunctionsPerPanel()
    {
        MixerScene scene = new MixerScene();
        CoreMain main = scene.Main;
        GameObject a = new GameObject("a"), b = new GameObject("b");
        main.buttons.AddRange(new[] { a, b });
        main.Associate(a, "x");
        main.Associate(b, "y");
        // SetFunc renames b's function, so "x" lists both buttons by their index in buttons.
        // Another panel has no entry for a.
        main.SetFunc(b, "x");
        Assert.Equal(new[] { 0, 1 }, main.GetObjByFunc("x").ConvertAll(l => l.index));
        Assert.Equal(string.Empty, scene.DeckLeft.GetFunc(a));

        // Deleting index 0 leaves b as the single "x" entry.
        main.DelButton(0);
        Assert.Same(b, Assert.Single(main.GetObjByFunc("x")).obj);
        main.DeAssociate(b);
        Assert.Equal(string.Empty, main.GetFunc(b));
        Assert.Empty(main.GetObjByFunc("x"));
    }

    [Fact]
    public void SendMessegeReachesThePanelWithThatNumber()
    {
        MixerScene scene = new MixerScene();
        scene.Command("click Open");
        scene.Main._SendMessege("Close", scene.Main.number, scene.Folders.number);
        Assert.Equal(-1, scene.Window.GetComponent<UIPanel>().depth);
        Assert.Equal(string.Empty, ForKeyEscape.CurrentMessege);
    }

    [Fact]
    public void ScrollViewIsRefreshedOnceAtTheNextLateUpdate()
    {
        MixerScene scene = new MixerScene();
        GameObject view = scene.Grid.transform.parent.gameObject;
        Transform row = new GameObject("row").transform, other = new GameObject("other").transform;
        row.parent = scene.Grid.transform;
        other.parent = scene.Grid.transform;
        // Two adds and one remove leave the view registered, so the refresh still happens.
        scene.Main.Add_ScrollView(view, scene.Grid);
        scene.Main.Add_ScrollView(view, scene.Grid);
        scene.Main.Remove_ScrollView(view, scene.Grid);
        scene.Main.RepositionScrollView();
        // Nothing moves until the next frame, which puts the second row 40 below the first.
        Assert.Equal(0, other.localPosition.y);
        PlayerLoop.RunFrame();
        Assert.Equal(-40, other.localPosition.y);

        other.localPosition = new Vector3();
        // The request is consumed, so a later frame leaves the row where it was put.
        PlayerLoop.RunFrame();
        Assert.Equal(0, other.localPosition.y);

        // The second remove balances the second add, so the request is ignored.
        scene.Main.Remove_ScrollView(view, scene.Grid);
        scene.Main.RepositionScrollView();
        PlayerLoop.RunFrame();
        Assert.Equal(0, other.localPosition.y);
    }

    [Fact]
    public void CloseAllPanelHidesThePanelsOfTheGivenSides()
    {
        MixerScene scene = new MixerScene();
        List<SlidePanel> panels = new List<SlidePanel>();
        foreach (SlidePanel.Sides side in new[] { SlidePanel.Sides.Left, SlidePanel.Sides.Right, SlidePanel.Sides.Top })
        {
            SlidePanel panel = new GameObject(side.ToString()).AddComponent<SlidePanel>();
            panel.Side = side;
            panels.Add(panel);
        }
        HandelPanel.CloseAllPanel(panels, new SlidePanel.Sides[0]);
        Assert.All(panels, p => Assert.True(p.gameObject.activeSelf));

        // Left and Top are hidden and the duplicate Top is harmless. With no sides given, every
        // panel is hidden.
        HandelPanel.CloseAllPanel(panels, new[] { SlidePanel.Sides.Top, SlidePanel.Sides.Left, SlidePanel.Sides.Top });
        Assert.Equal(new[] { false, true, false }, panels.ConvertAll(p => p.gameObject.activeSelf));

        HandelPanel.CloseAllPanel(panels);
        Assert.All(panels, p => Assert.False(p.gameObject.activeSelf));
    }
}
