using pumpkin.text;

/// <summary>
/// A text field showing the translation of a key; BaseText is that translation.
/// </summary>
public class LocalizedText
{
    protected string baseText;

    public LocalizedText(TextField textField, string key)
    {
        baseText = Localizations.Instance.GetText(key);
        textField.text = baseText;
    }

    public string BaseText { get { return baseText; } }
}
