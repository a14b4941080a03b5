namespace Game.Main.Controller
{
    /// <summary>
    /// 游戏的画面：标题、城镇地图和六个场景
    /// The game's screens: the title, the town map and the six places
    /// </summary>
    public enum SceneType
    {
        MAIN_VIEW,
        MAP_VIEW,
        SCENE_1,
        SCENE_2,
        SCENE_3,
        SCENE_4,
        SCENE_5,
        SCENE_6
    }
}
