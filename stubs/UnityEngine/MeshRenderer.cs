// Stand-in for Unity's UnityEngine.MeshRenderer (the engine is not here): a renderer keeping its material.
namespace UnityEngine
{
    /// <summary>
    /// Has no members of its own, unlike Unity's MeshRenderer.
    /// </summary>
    public sealed class MeshRenderer : Renderer
    {
    }
}
