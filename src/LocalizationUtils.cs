using System;
using pumpkin.events;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Puts translated texts on the UI's texts and buttons.
/// </summary>
public class LocalizationUtils : MonoBehaviour
{
    public void AddTranslationText(Text text, string key)
    {
        text.text = Localizations.Instance.GetText(key);
    }

    /// <summary>
    /// Sets the button's label (its child Text, also while the button is hidden) and makes a click
    /// call the handler with a CEvent whose currentTarget is the button's object, replacing earlier
    /// listeners. Alignment and resize (the button fits its width to the label) are layout for the
    /// drawn button, nothing here.
    /// </summary>
    public void AddTranslationButton(Button button, string key, Action<CEvent> handler, LocalizedButton.Alignment alignment = LocalizedButton.Alignment.center, bool resize = true)
    {
        button.gameObject.GetComponentInChildren<Text>(true).text = Localizations.Instance.GetText(key);
        button.SetAction(() => { handler(new CEvent(string.Empty) { currentTarget = button.gameObject }); });
    }
}
