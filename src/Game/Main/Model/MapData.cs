namespace Game.Main.Model
{
    /// <summary>
    /// 地图配置：地图序号，位置，进入时镜头的 x
    /// A place of the town: its id, position, and the camera x when it is entered
    /// </summary>
    public class MapData
    {
        public int id;
        public float x;
        public float y;
        public float cameraX;

        public MapData(int id, float x, float y, float cameraX)
        {
            this.id = id;
            this.x = x;
            this.y = y;
            this.cameraX = cameraX;
        }
    }
}
