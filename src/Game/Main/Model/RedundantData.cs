namespace Game.Main.Model
{
    /// <summary>
    /// 冗余存档数据的种类（SceneModel.CheckRedundantData）：别的地图里的物件还记着已不存在的关联
    /// What kind of stale link another place's archive may still hold
    /// </summary>
    public class RedundantData
    {
        public enum DataType
        {
            CreateIndex,        //创建者记着的被创建物件序号
            Parent              //被创建物件记着的创建者序号
        }
    }
}
