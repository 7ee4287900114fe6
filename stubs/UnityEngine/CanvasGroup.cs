// Stand-in for Unity's CanvasGroup: the alpha of a group of UI elements.
namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }
}
