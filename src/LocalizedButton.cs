/// <summary>
/// A button with a translated label.
/// </summary>
public class LocalizedButton
{
    /// <summary>
    /// Where the label sits on the button.
    /// </summary>
    public enum Alignment
    {
        left,
        center,
        right
    }
}
