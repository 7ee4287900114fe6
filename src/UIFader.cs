using UnityEngine;

/// <summary>
/// Fades a full-screen overlay in front of the UI: FadeIn takes it from opaque to clear, so the
/// screen behind appears; FadeOut takes it from clear to opaque.
/// </summary>
public class UIFader : MonoBehaviour
{
    public enum FadeType
    {
        FadeIn,
        FadeOut
    }

    public class FadeMessage
    {
        public FadeType type;
        public float seconds;

        public FadeMessage(FadeType _type) : this(_type, 1.0f)
        {
        }

        public FadeMessage(FadeType _type, float _seconds)
        {
            type = _type;
            seconds = _seconds;
        }
    }

    // The overlay's alpha is what fades.
    public CanvasGroup overlay;

    protected float fromAlpha;
    protected float toAlpha;
    protected float fadeTime;
    protected float fadeElapsed;
    protected bool fading = false;

    void StartFade(FadeMessage msg)
    {
        fromAlpha = msg.type == FadeType.FadeIn ? 1.0f : 0.0f;
        toAlpha = 1.0f - fromAlpha;
        fadeTime = msg.seconds;
        fadeElapsed = 0.0f;
        fading = true;
        overlay.alpha = fromAlpha;
    }

    void Update()
    {
        if (!fading)
        {
            return;
        }

        fadeElapsed += Time.deltaTime;
        if (fadeElapsed >= fadeTime)
        {
            fading = false;
            overlay.alpha = toAlpha;
        }
        else
        {
            overlay.alpha = Mathf.Lerp(fromAlpha, toAlpha, fadeElapsed / fadeTime);
        }
    }
}
