// Stand-in for Unity's UnityEngine.CanvasGroup (the engine is not here): alpha shows in Host.Describe; blocksRaycasts false
// keeps touches off the UI under it; interactable false turns the Buttons under it off.
namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }
}
