/// <summary>
/// What Escape does now: the message it sends and the panel it goes to; an empty message quits.
/// </summary>
public static class ForKeyEscape
{
    public static string CurrentMessege = string.Empty;
    public static int toCore;
}
