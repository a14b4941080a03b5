// Stand-in for Unity's UnityEngine.ParticleSystemGradientMode (the engine is not here): only the values the game uses.
namespace UnityEngine
{
    public enum ParticleSystemGradientMode
    {
        Color,
        TwoColors
    }
}
