// Stand-in for Unity's UnityEngine.SystemLanguage (the engine is not here): the language names.
namespace UnityEngine
{
    public enum SystemLanguage
    {
        Chinese,
        Danish,
        Dutch,
        English,
        Finnish,
        French,
        German,
        Indonesian,
        Italian,
        Japanese,
        Korean,
        Portuguese,
        Russian,
        Spanish,
        Swedish,
        Turkish,
        ChineseSimplified,
        ChineseTraditional
    }
}
