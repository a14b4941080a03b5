namespace Game.Main.Model
{
    /// <summary>
    /// 组合配置：物件 id1 + 物件 id2 = 物件 id3
    /// A compose rule: item id1 and item id2 make item id3
    /// </summary>
    public class ComposeData
    {
        public string id1;
        public string id2;
        public string id3;
    }
}
