using UnityEngine;

/// <summary>
/// Waveform of the deck's clip: the peak level of each column, for the scrolling view (InitMain) and
/// for the progress bar (InitForProgress). Drawing the columns is the renderer's part.
/// </summary>
public class WaveRenderer : MonoBehaviour
{
    public int MainColumns = 2048;
    public int ProgressColumns = 256;
    [HideInInspector] public float[] MainPeaks;
    [HideInInspector] public float[] ProgressPeaks;

    public void InitMain()
    {
        MainPeaks = Peaks(MainColumns);
    }
    public void InitForProgress()
    {
        ProgressPeaks = Peaks(ProgressColumns);
    }
    private float[] Peaks(int columns)
    {
        AudioClip clip = GetComponent<AudioSource>().clip;
        float[] data = new float[clip.samples * clip.channels];
        clip.GetData(data, 0);
        float[] peaks = new float[columns];
        for (int i = 0; i < data.Length; i++)
        {
            int column = (int)((long)i * columns / data.Length);
            if (Mathf.Abs(data[i]) > peaks[column])
                peaks[column] = Mathf.Abs(data[i]);
        }
        return peaks;
    }
}
