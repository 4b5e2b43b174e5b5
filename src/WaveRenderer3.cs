/// <summary>
/// The right deck's renderer: the same waveform as WaveRenderer.
/// </summary>
public class WaveRenderer3 : WaveRenderer
{
}
