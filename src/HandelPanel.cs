/*
 * Hides SlidePanel objects, either every panel in a list or only the panels that sit on the given
 * sides.
 */
using UnityEngine;

/// <summary>
/// Статический класс который закрывает панели для ContainerPanel классов
/// </summary>
public static class HandelPanel
{
    /// <summary>
    /// A panel is hidden once, on the first side in _sides that matches its Side.
    /// </summary>
    public static void CloseAllPanel(System.Collections.Generic.List<SlidePanel> _panels,SlidePanel.Sides[] _sides)
    {
        foreach(SlidePanel p in _panels)
        {
            foreach(SlidePanel.Sides s in _sides)
            {
                if (p.Side == s) { p.Hide(); break; }
            }
        }
    }
    public static void CloseAllPanel(System.Collections.Generic.List<SlidePanel> _panels) { foreach (SlidePanel p in _panels) { p.Hide(); }  }
}
