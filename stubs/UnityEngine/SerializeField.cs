// Stand-in for Unity's UnityEngine.SerializeField (the engine is not here): a private field Instantiate copies like a public one.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}
