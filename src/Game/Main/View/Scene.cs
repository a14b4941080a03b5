/*
 * Builds the place being played from SceneModel's archive, or from the map's own layout when the
 * place is new, and keeps every live item in `items`. That list order decides depth, and it is
 * also the pool that lookups, touches and saving work from. Open must run before Update, Save or
 * Close. Open binds six global events that Close unbinds, and Close destroys everything without
 * saving. Each frame, Update first checks whether an elevator or estate-car arrival has finished,
 * then routes the first finger to the frontmost touchable item or to a camera drag. Brightness
 * comes from sunLight, isDay and lampLights, which are recombined by UpdateLight whenever one of
 * them changes.
 */
using System.Collections.Generic;
using Game.Component;
using Game.Const;
using Game.Core;
using Game.Main.Model;
using Game.Manager;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game.Main.View
{
    /// <summary>
    /// 正在玩的场景：地图、物件、触摸、储物间和存档
    /// The place being played: its map, its items, the touches, the storage box and the archive
    /// </summary>
    public class Scene : Singleton<Scene>
    {
        /// <summary>
        /// OnTouchEnd counts a release as quick when it comes at most this many seconds after Began
        /// and the item never started dragging.
        /// </summary>
        private const float QUICKLY_TOUCH_TIME = 0.5f;      //快速点击的最长时间
        /// <summary>
        /// UpdateLight maps a 0..1 light onto MIN_LIGHT..1 with Lerp. For example, 0 gives 0.35 and
        /// 0.5 gives 0.675, so the place never goes fully black.
        /// </summary>
        private const float MIN_LIGHT = 0.35f;              //最暗时的亮度

        /// <summary>
        /// Set in Open and nulled in Close. Update skips touch handling while it is null, but
        /// ClampCameraX and UpdateLight read it directly, so they need an open place.
        /// </summary>
        public Map map;
        /// <summary>
        /// Holds children, storage-box items and hidden items of other places as well as visible
        /// roots. Only roots get a z in SortDepth, and a later root gets a smaller z, so it is
        /// drawn and hit in front.
        /// </summary>
        public List<BaseItem> items = new List<BaseItem>();         //所有物件，根物件按深度从后到前
        /// <summary>
        /// These three flags are recomputed from `items` by UpdateVehicleFlags after every create
        /// and remove. They decide which rider data Open loads, which riders HideOtherPlaceItems
        /// keeps visible, and what CheckRedundantData is told.
        /// </summary>
        public bool isElevatorExist;
        public bool isEstateCarExist;
        public bool isCableCarExist;
        /// <summary>
        /// Read only in OnTouchBegan, so clearing it does not stop a touch that has already begun.
        /// </summary>
        public bool canTouchScene = true;

        private int mapId;
        private GameObject root;
        private Transform storageBox;
        private Transform storageBoxItem;
        /// <summary>
        /// Base brightness, between 0 and 1. InitSky sets it to 0 when the archive's sun is a moon.
        /// </summary>
        private float sunLight = 1f;
        /// <summary>
        /// Lamps add light, and stars show, only while this is false.
        /// </summary>
        private bool isDay = true;
        /// <summary>
        /// Maps a lamp's item index to its brightness. Turning the same lamp on again overwrites
        /// its entry rather than adding a second one.
        /// </summary>
        private Dictionary<uint, float> lampLights = new Dictionary<uint, float>();

        /// <summary>
        /// One object is made per touch that begins on an item, then reused for that item's move
        /// and end calls.
        /// </summary>
        private TouchEventData touchData;
        /// <summary>
        /// Set from touchData.selectItem after TouchDown, so an item can hand the touch to another
        /// item.
        /// </summary>
        private BaseItem touchItem;
        private bool isTouching;
        /// <summary>
        /// True for a touch that began while the scene was blocked or over UI. The whole touch is
        /// then ignored until it ends.
        /// </summary>
        private bool ignoreTouch;
        private bool isCameraDrag;
        private float touchTime;
        /// <summary>
        /// Stored in screen pixels, not world units; OnTouchMove converts the pixel distance
        /// itself.
        /// </summary>
        private Vector2 touchStartPos;
        private float cameraStartX;
        private BaseItem rideItem;                  //电梯、房车送来时，到了才能再点/The elevator or estate car arriving: touch waits for it
        /// <summary>
        /// The estate car's x from the previous frame. StartRide sets it to NaN, which never equals
        /// a real x, so the first frame can never count as stopped.
        /// </summary>
        private float rideX;

        /// <summary>
        /// 打开场景：地图、物件（存档里的，新场景用地图自带的），镜头在cameraX
        /// Opens place mapId: the map, its items (the archive's, or the map's own layout when new), the camera at cameraX
        /// </summary>
        public void Open(int mapId)
        {
            // Stored first, because CreateItem and AttachItemToLayer stamp new archives with this
            // id.
            this.mapId = mapId;
            SceneModel model = Singleton<SceneModel>.Instance;
            model.itemArchiveData = new List<ItemArchiveData>();        //不清空上个场景在mapsData里的数据/Keeps the last place's data in mapsData
            // InitData and then LoadArchiveData fill the model fields read below: itemArchiveData,
            // storageboxData, the vehicle data, cameraX and isEmptyScene.
            model.InitData();
            model.LoadArchiveData(mapId);

            // The map must exist before any item is made, because GetLayerTransform parents items
            // under its layers.
            this.map = new Map();
            this.map.mapId = mapId;
            this.map.Init();
            this.map.map.gameObject.SetActive(true);

            this.root = new GameObject("Scene");
            // The behaviour on this root is what drives Update each frame; Close destroys the
            // root.
            this.root.AddComponent<SceneBehaviour>();
            // Must come before the items, since items on the storage-box layer are parented under
            // storageBoxItem.
            this.CreateStorageBox();

            GlobalEventSystem.Bind("game.remove_item", OnRemoveItem);
            GlobalEventSystem.Bind("game.can_touch_scene", OnCanTouchScene);
            GlobalEventSystem.Bind("game.can_touch_ui", OnCanTouchUI);
            GlobalEventSystem.Bind("game.open_close_lamp", OnOpenCloseLamp);
            GlobalEventSystem.Bind("game.change_sun_light", OnChangeSunLight);
            GlobalEventSystem.Bind("game.change_sun_state", OnChangeSunState);

            // Clamping the extremes yields the camera's limits. For example, orthographicSize 5
            // and aspect 1.6 give a half width of 8; a sceneLayerBorder of 40 then allows 8..32,
            // and a border of 10 pins the camera at 8.
            Singleton<CameraManager>.Instance.minX = this.ClampCameraX(float.MinValue);
            Singleton<CameraManager>.Instance.maxX = this.ClampCameraX(float.MaxValue);
            Singleton<CameraManager>.Instance.SetPositionX(this.ClampCameraX(model.cameraX));
            List<ItemArchiveData> datas = new List<ItemArchiveData>();
            // A new place gets its items from the map's placeholder nodes. CreateItem already adds
            // those to `items`, so datas then only gets the storage box's data.
            if (model.isEmptyScene)
            {
                this.CreateLayoutItems(this.map.sceneLayerItem, GameConst.LAYER_SCENE, null);
                this.CreateLayoutItems(this.map.distLayerItem, GameConst.LAYER_DIST, null);
            }
            else
            {
                datas.AddRange(model.itemArchiveData);
            }
            // Storage-box data is loaded in every place, which is how its items follow the player
            // from place to place.
            datas.AddRange(model.storageboxData);
            this.CreateItems(datas);
            // The flags must be current before deciding which vehicles' rider data to load.
            this.UpdateVehicleFlags();
            datas.Clear();
            // Rider data is loaded only when this place has that vehicle; otherwise those items
            // stay in the model unseen.
            if (this.isElevatorExist)
            {
                datas.AddRange(model.elevatorData);
            }
            if (this.isEstateCarExist)
            {
                datas.AddRange(model.estateCarData);
            }
            if (this.isCableCarExist)
            {
                datas.AddRange(model.cableCarData);
            }
            // In this second batch, GetItemByIndex searches the whole list, so a rider can still
            // find a child created in the first batch.
            this.CreateItems(datas);
            // Only the elevator and the estate car have their riders put back here; cable-car
            // riders are loaded but not attached.
            this.PutRiders(ItemScriptTypeConst.ELEVATOR, GameConst.MAP_ELEVATOR);
            this.PutRiders(ItemScriptTypeConst.ESTATE_CAR, GameConst.MAP_ESTATE_CAR);
            // Runs after PutRiders. Attached riders now have a parent and are skipped, and
            // unattached riders are kept visible by the riding test.
            this.HideOtherPlaceItems();

            // Every item, children included, gets ResetState once everything is built and
            // attached.
            for (int i = 0; i < this.items.Count; i++)
            {
                this.items[i].ResetState();
            }
            this.SortDepth();
            this.InitSky();
            // Runs last because it may move the camera to the vehicle, overriding the archived
            // cameraX set above.
            this.StartRide(model);
        }

        //太阳和星星铺满场景的宽度，太阳跟着镜头；存档里是晚上时场景变暗、星星出来
        private void InitSky()
        {
            // If several suns exist, any one in Moon state makes the place start at night.
            // sunLight is then 0, and since Close cleared lampLights, the place starts at
            // MIN_LIGHT until lamps report in.
            for (int i = 0; i < this.items.Count; i++)
            {
                if (this.items[i] is SunItem)
                {
                    ((SunItem)this.items[i]).InitWidth(this.map.sceneLayerBorder);
                    if (((SunItem)this.items[i]).state == SunItem.State.Moon)
                    {
                        this.isDay = false;
                        this.sunLight = 0f;
                        this.UpdateLight();
                    }
                }
                else if (this.items[i] is StarItem)
                {
                    ((StarItem)this.items[i]).InitWidth(this.map.sceneLayerBorder);
                    ((StarItem)this.items[i]).InitStars();
                }
            }
            // Done after the loop so stars follow the day state that the suns decided, whatever
            // their order in the list.
            this.UpdateStars();
            // Calls SetPositionX with the camera's own x. The camera stays still, but whatever
            // that call updates is refreshed now that the sky items have their widths.
            Singleton<CameraManager>.Instance.SetPositionX(Singleton<CameraManager>.Instance.cameraTrans.position.x);
        }

        //星星晚上才出来
        private void UpdateStars()
        {
            // Every StarItem in the list is switched, including any that are hidden.
            for (int i = 0; i < this.items.Count; i++)
            {
                if (this.items[i] is StarItem)
                {
                    ((StarItem)this.items[i]).SetStarVisible(!this.isDay);
                }
            }
        }

        //保存当前场景
        public void Save()
        {
            SceneModel model = Singleton<SceneModel>.Instance;
            // Saves the whole list, including storage-box items and hidden items of other places,
            // together with the camera x and the model's item index counter.
            model.SaveArchiveData(this.mapId, this.items, Singleton<CameraManager>.Instance.cameraTrans.position.x, model.maxItemIndex);
        }

        //关闭场景，不保存
        public void Close()
        {
            // Unbinds the same six handlers that Open bound, so events fired between places reach
            // no destroyed scene.
            GlobalEventSystem.UnBind("game.remove_item", OnRemoveItem);
            GlobalEventSystem.UnBind("game.can_touch_scene", OnCanTouchScene);
            GlobalEventSystem.UnBind("game.can_touch_ui", OnCanTouchUI);
            GlobalEventSystem.UnBind("game.open_close_lamp", OnOpenCloseLamp);
            GlobalEventSystem.UnBind("game.change_sun_light", OnChangeSunLight);
            GlobalEventSystem.UnBind("game.change_sun_state", OnChangeSunState);
            for (int i = 0; i < this.items.Count; i++)
            {
                // Unity objects already destroyed compare equal to null, so they are skipped here.
                if (this.items[i] != null)
                {
                    Object.Destroy(this.items[i].gameObject);
                }
            }
            this.items.Clear();
            // The storage box hangs on the camera, not on root, so it has to be destroyed on its
            // own.
            if (this.storageBox != null)
            {
                Object.Destroy(this.storageBox.gameObject);
                this.storageBox = null;
            }
            if (this.root != null)
            {
                Object.Destroy(this.root);
                this.root = null;
            }
            if (this.map != null)
            {
                this.map.ClearMap();
                this.map.Destroy();
                this.map = null;
            }
            // Resets touch, ride and light state so the next Open starts clean. UI touch is turned
            // back on in case the place closed during a ride.
            this.touchItem = null;
            this.isTouching = false;
            this.canTouchScene = true;
            this.SetUITouch(true);
            this.rideItem = null;
            this.sunLight = 1f;
            this.isDay = true;
            this.lampLights.Clear();
        }

        public int GetMapId()
        {
            return this.mapId;
        }

        public float GetGroundY()
        {
            // Returns 0 when no map or ground is loaded.
            return this.map != null && this.map.groundTrans != null ? this.map.groundTrans.position.y : 0f;
        }

        #region 物件/Items

        //新场景：地图里以物件id命名的占位节点变成物件，子节点放在父物件上
        private void CreateLayoutItems(Transform parent, int layer, BaseItem parentItem)
        {
            if (parent == null)
            {
                return;
            }
            // Children are copied first because, at the top level, `parent` is the scene or
            // distant item layer itself. The new items land under it, so iterating it directly
            // would also visit them.
            List<Transform> holders = new List<Transform>();
            for (int i = 0; i < parent.childCount; i++)
            {
                holders.Add(parent.GetChild(i));
            }
            for (int i = 0; i < holders.Count; i++)
            {
                Transform holder = holders[i];
                // The id is the text before the first space of the holder's name; for example, "A1
                // (2)" gives "A1".
                string id = holder.name.Split(' ')[0];
                BaseItem item = this.CreateItem(id, holder.position, layer);
                if (item != null)
                {
                    if (parentItem != null)
                    {
                        // A layout child hangs on its layout parent with the parent's
                        // placeSortType as depth and Place as attach type.
                        parentItem.AttachItem(item, (BaseItem.DepthType)parentItem.itemData.placeSortType, BaseItem.AttachType.Place, false);
                    }
                    // Recurses into the holder's own nodes with the new item as their parent. If
                    // the id was unknown, that whole subtree is skipped.
                    this.CreateLayoutItems(holder, layer, item);
                }
                // Only top-level holders are destroyed; nested holders go with them.
                if (parentItem == null)
                {
                    Object.Destroy(holder.gameObject);
                }
            }
        }

        //从存档建物件，再按存档把子物件挂好
        private void CreateItems(List<ItemArchiveData> datas)
        {
            // Creates the whole batch first, so every child already exists in `items` when
            // attaching begins.
            List<BaseItem> created = new List<BaseItem>();
            List<uint> childIndexes = new List<uint>();
            for (int i = 0; i < datas.Count; i++)
            {
                created.Add(this.NewItem(datas[i]));
                foreach (List<ItemArchiveData.ChildNode> nodes in new[] { datas[i].frontNodes, datas[i].aheadNodes, datas[i].behindNodes, datas[i].backNodes })
                {
                    foreach (ItemArchiveData.ChildNode node in nodes)
                    {
                        childIndexes.Add(node.index);
                    }
                }
            }
            //从最底的父物件挂起：物件先挂到父物件上，再挂自己的子物件/From the bottom parents up: an item hangs on its parent before its children hang on it
            for (int i = 0; i < created.Count; i++)
            {
                // Only items that no one in the batch lists as a child start attaching, and the
                // recursion reaches the rest. For example, if A lists B in frontNodes and B lists
                // C in backNodes, the child set is {B, C}. A attaches B, then B attaches C.
                if (!childIndexes.Contains(created[i].archiveData.index))
                {
                    this.AttachChildNodes(created[i]);
                }
            }
        }

        private void AttachChildNodes(BaseItem item)
        {
            ItemArchiveData data = item.archiveData;
            // The four depth lists are attached in a fixed order: front, ahead, behind, back.
            this.AttachNodes(item, data.frontNodes, BaseItem.DepthType.Front);
            this.AttachNodes(item, data.aheadNodes, BaseItem.DepthType.Ahead);
            this.AttachNodes(item, data.behindNodes, BaseItem.DepthType.Behind);
            this.AttachNodes(item, data.backNodes, BaseItem.DepthType.Back);
        }

        private void AttachNodes(BaseItem item, List<ItemArchiveData.ChildNode> nodes, BaseItem.DepthType depthType)
        {
            // Works on a copy, so the loop is unaffected if attaching changes the archive's node
            // list.
            ItemArchiveData.ChildNode[] list = nodes.ToArray();
            for (int i = 0; i < list.Length; i++)
            {
                // A listed child that is not in `items` is skipped without error.
                BaseItem child = this.GetItemByIndex(list[i].index);
                if (child != null)
                {
                    //子物件转到父物件的角度，挂上后保持原来的相对角度/The child turns with its parent, so it hangs at the angle it had on it
                    child.transform.eulerAngles = new Vector3(0f, 0f, item.transform.eulerAngles.z + child.itemData.normalAngle);
                    item.AttachItem(child, depthType, (BaseItem.AttachType)list[i].attachType, true);
                    // Depth-first: the child's own children attach right after it.
                    this.AttachChildNodes(child);
                }
            }
        }

        public BaseItem CreateItem(string id, Vector3 pos, int layer = GameConst.LAYER_SCENE)
        {
            SceneModel model = Singleton<SceneModel>.Instance;
            // An unknown id logs an error and returns null, leaving `items` unchanged.
            ItemData data = model.GetItemData(id);
            if (data == null)
            {
                Trace.LogError("物件不存在/No item " + id);
                return null;
            }
            ItemArchiveData archive = new ItemArchiveData(data);
            // Each new item gets a fresh index from the model's counter, and save data links items
            // by that index.
            archive.index = model.GenerateItemIndex();
            archive.x = pos.x;
            archive.y = pos.y;
            archive.layer = layer;
            archive.mapId = this.mapId;
            if (data.scriptType == ItemScriptTypeConst.CHARACTER)
            {
                //人物在所属地图的位置/A character's spot in its home place
                archive.mapX = pos.x;
                archive.mapY = pos.y;
            }
            BaseItem item = this.NewItem(archive);
            // Flags and depth are refreshed on every call. Building a layout therefore sorts once
            // per created item.
            this.UpdateVehicleFlags();
            this.SortDepth();
            return item;
        }

        private BaseItem NewItem(ItemArchiveData data)
        {
            // The GameObject is named after the item id and parented without keeping world
            // position; Init then gets the archive.
            GameObject go = new GameObject(data.itemData.id);
            go.transform.SetParent(this.GetLayerTransform(data.layer), false);
            BaseItem item = AddItemScript(go, data.itemData.scriptType);
            item.Init(data);
            // Appended at the end, so at the next SortDepth it is the frontmost root of its layer.
            this.items.Add(item);
            return item;
        }

        /// <summary>
        /// 物件工厂：脚本类型对应的物件脚本，没有脚本的是BaseItem
        /// The item factory: the script of a script type; a type with no script is a plain BaseItem
        /// </summary>
        private static BaseItem AddItemScript(GameObject go, int scriptType)
        {
            // Any script type without a case falls to the default. CABLE_CAR has no case, so it is
            // a plain BaseItem, which UpdateVehicleFlags still finds through itemData.scriptType.
            switch (scriptType)
            {
                case ItemScriptTypeConst.CLICK_CHANGER:
                    return go.AddComponent<ClickChangerItem>();
                case ItemScriptTypeConst.CLICK_SHOW:
                    return go.AddComponent<ClickShowItem>();
                case ItemScriptTypeConst.CLICK_ANIM_CHANGER:
                    return go.AddComponent<ClickAnimChangerItem>();
                case ItemScriptTypeConst.STAR:
                    return go.AddComponent<StarItem>();
                case ItemScriptTypeConst.STRETCHER:
                    return go.AddComponent<StretcherItem>();
                case ItemScriptTypeConst.SUITCASE:
                    return go.AddComponent<SuitcaseItem>();
                case ItemScriptTypeConst.SUN:
                    return go.AddComponent<SunItem>();
                case ItemScriptTypeConst.SURFBOARD:
                    return go.AddComponent<SurfboardItem>();
                case ItemScriptTypeConst.SWIM_RING:
                    return go.AddComponent<SwimRingItem>();
                case ItemScriptTypeConst.SWING:
                    return go.AddComponent<SwingItem>();
                case ItemScriptTypeConst.TELEPHONE_BOOTH_PHONE:
                    return go.AddComponent<TelephoneBoothPhoneItem>();
                case ItemScriptTypeConst.TELESCOPE_B:
                    return go.AddComponent<TelescopeBItem>();
                case ItemScriptTypeConst.TELESCOPE:
                    return go.AddComponent<TelescopeItem>();
                case ItemScriptTypeConst.TEST_TUBE:
                    return go.AddComponent<TestTubeItem>();
                case ItemScriptTypeConst.THERMOOMETER_B:
                    return go.AddComponent<ThermometerBItem>();
                case ItemScriptTypeConst.THERMOOMETER:
                    return go.AddComponent<ThermometerItem>();
                case ItemScriptTypeConst.TISSUE_BOX_B:
                    return go.AddComponent<TissueBoxBItem>();
                case ItemScriptTypeConst.TISSUE_BOX:
                    return go.AddComponent<TissueBoxItem>();
                case ItemScriptTypeConst.TOOTH_MACHINE_DISPLAYER:
                    return go.AddComponent<ToothMachineDisplayerItem>();
                case ItemScriptTypeConst.TOUCH_MOVE:
                    return go.AddComponent<TouchMoveItem>();
                case ItemScriptTypeConst.ROPE:
                    return go.AddComponent<RopeItem>();
                case ItemScriptTypeConst.TOURIST_BOAT:
                    return go.AddComponent<TouristBoatItem>();
                case ItemScriptTypeConst.TOWEL:
                    return go.AddComponent<TowelItem>();
                case ItemScriptTypeConst.TRASHCAN_B:
                    return go.AddComponent<TrashcanBItem>();
                case ItemScriptTypeConst.TREASURE:
                    return go.AddComponent<TreasureItem>();
                case ItemScriptTypeConst.TVB:
                    return go.AddComponent<TVBItem>();
                case ItemScriptTypeConst.TV:
                    return go.AddComponent<TVItem>();
                case ItemScriptTypeConst.VENDING_MACHINE_BOX:
                    return go.AddComponent<VendingMachineBoxItem>();
                case ItemScriptTypeConst.VENDING_MACHINE:
                    return go.AddComponent<VendingMachineItem>();
                case ItemScriptTypeConst.WASHING_MACHINE:
                    return go.AddComponent<WashingMachineItem>();
                case ItemScriptTypeConst.WATER_BOTTLE:
                    return go.AddComponent<WaterBottleItem>();
                case ItemScriptTypeConst.WATER:
                    return go.AddComponent<WaterItem>();
                case ItemScriptTypeConst.WATER_PIPE:
                    return go.AddComponent<WaterPipeItem>();
                case ItemScriptTypeConst.WAXING_MACHINE:
                    return go.AddComponent<WaxingMachineItem>();
                case ItemScriptTypeConst.WIND_BELL:
                    return go.AddComponent<WindBellItem>();
                case ItemScriptTypeConst.MASK_MAKER:
                    return go.AddComponent<MaskMakerItem>();
                case ItemScriptTypeConst.COMPONENT_MASK:
                    return go.AddComponent<ComponentMaskItem>();
                case ItemScriptTypeConst.PACKER:
                    return go.AddComponent<PackerItem>();
                case ItemScriptTypeConst.PACKING_BOX:
                    return go.AddComponent<PackingBoxItem>();
                case ItemScriptTypeConst.PAINT_BOARD:
                    return go.AddComponent<PaintBoardItem>();
                case ItemScriptTypeConst.PAINT_BRUSH:
                    return go.AddComponent<PaintBrushItem>();
                case ItemScriptTypeConst.PHOTO:
                    return go.AddComponent<PhotoItem>();
                case ItemScriptTypeConst.POPCORN_CUP:
                    return go.AddComponent<PopcornCupItem>();
                case ItemScriptTypeConst.POPPER:
                    return go.AddComponent<PopperItem>();
                case ItemScriptTypeConst.POS:
                    return go.AddComponent<POSItem>();
                case ItemScriptTypeConst.PUSH_PULL_CABINET:
                    return go.AddComponent<PushPullCabinetItem>();
                case ItemScriptTypeConst.SCANNER_DISPLAYER:
                    return go.AddComponent<ScannerDisplayerItem>();
                case ItemScriptTypeConst.SCANNER:
                    return go.AddComponent<ScannerItem>();
                case ItemScriptTypeConst.SCENE_PHOTO:
                    return go.AddComponent<ScenePhotoItem>();
                case ItemScriptTypeConst.SELECT_CREATE_ITEM:
                    return go.AddComponent<SelectCreateItemItem>();
                case ItemScriptTypeConst.SHOWER_NOZZLE:
                    return go.AddComponent<ShowerNozzleItem>();
                case ItemScriptTypeConst.SLEEPING_BED:
                    return go.AddComponent<SleepingBedItem>();
                case ItemScriptTypeConst.SLIDING_DOOR:
                    return go.AddComponent<SlidingDoorItem>();
                case ItemScriptTypeConst.SLOT_MACHINE:
                    return go.AddComponent<SlotMachineItem>();
                case ItemScriptTypeConst.SPEAKER:
                    return go.AddComponent<SpeakerItem>();
                case ItemScriptTypeConst.SPECIAL_PLATFORM:
                    return go.AddComponent<SpecialPlatformItem>();
                case ItemScriptTypeConst.CHARACTER:
                    return go.AddComponent<CharacterItem>();
                case ItemScriptTypeConst.GROW_PLANT:
                    return go.AddComponent<GrowPlantItem>();
                case ItemScriptTypeConst.HEIGHT_MACHINE:
                    return go.AddComponent<HeightMachineItem>();
                case ItemScriptTypeConst.ICE_CREAM:
                    return go.AddComponent<IceCreamItem>();
                case ItemScriptTypeConst.ID_PLATFORM:
                    return go.AddComponent<IDPlatformItem>();
                case ItemScriptTypeConst.IMAGE_DATA:
                    return go.AddComponent<ImageDataItem>();
                case ItemScriptTypeConst.ISLAND_DOOR:
                    return go.AddComponent<IslandDoorItem>();
                case ItemScriptTypeConst.ISLAND:
                    return go.AddComponent<IslandItem>();
                case ItemScriptTypeConst.ITEM_CREATOR_B:
                    return go.AddComponent<ItemCreatorBItem>();
                case ItemScriptTypeConst.ITEM_CREATOR:
                    return go.AddComponent<ItemCreatorItem>();
                case ItemScriptTypeConst.JEWELRY_HOLDER:
                    return go.AddComponent<JewelryHolderItem>();
                case ItemScriptTypeConst.KETTLE:
                    return go.AddComponent<KettleItem>();
                case ItemScriptTypeConst.CUP:
                    return go.AddComponent<CupItem>();
                case ItemScriptTypeConst.KIDDIE_RIDE:
                    return go.AddComponent<KiddieRideItem>();
                case ItemScriptTypeConst.LAMP:
                    return go.AddComponent<LampItem>();
                case ItemScriptTypeConst.LIFT:
                    return go.AddComponent<LiftItem>();
                case ItemScriptTypeConst.FAN:
                    return go.AddComponent<FanItem>();
                case ItemScriptTypeConst.FACE_LIFT_LIGHT:
                    return go.AddComponent<FaceLiftLightItem>();
                case ItemScriptTypeConst.WATER_DISPENSER:
                    return go.AddComponent<WaterDispenserItem>();
                case ItemScriptTypeConst.FAUCET:
                    return go.AddComponent<FaucetItem>();
                case ItemScriptTypeConst.GRILL:
                    return go.AddComponent<GrillItem>();
                case ItemScriptTypeConst.FOOD:
                    return go.AddComponent<FoodItem>();
                case ItemScriptTypeConst.GAS_STOVE:
                    return go.AddComponent<GasStoveItem>();
                case ItemScriptTypeConst.GAS_STOVE_B:
                    return go.AddComponent<GasStoveBItem>();
                case ItemScriptTypeConst.GEM_BOX:
                    return go.AddComponent<GemBoxItem>();
                case ItemScriptTypeConst.GASHAPON_MACHINE:
                    return go.AddComponent<GashaponMachineItem>();
                case ItemScriptTypeConst.GASHAPON:
                    return go.AddComponent<GashaponItem>();
                case ItemScriptTypeConst.FLODING_CHAIR:
                    return go.AddComponent<FlodingChairItem>();
                case ItemScriptTypeConst.FLODING_CHAIR_BOX:
                    return go.AddComponent<FlodingChairBoxItem>();
                case ItemScriptTypeConst.FISHING_ROD:
                    return go.AddComponent<FishingRodItem>();
                case ItemScriptTypeConst.FISHING_BAIT:
                    return go.AddComponent<FishingBaitItem>();
                case ItemScriptTypeConst.TRASHCAN:
                    return go.AddComponent<TrashcanItem>();
                case ItemScriptTypeConst.CLOSESTOOL:
                    return go.AddComponent<ClosestoolItem>();
                case ItemScriptTypeConst.TYRE:
                    return go.AddComponent<TyreItem>();
                case ItemScriptTypeConst.CAR:
                    return go.AddComponent<CarItem>();
                case ItemScriptTypeConst.CAR_SPARY:
                    return go.AddComponent<CarSprayItem>();
                case ItemScriptTypeConst.CAR_TOOL:
                    return go.AddComponent<CarToolItem>();
                case ItemScriptTypeConst.CAR_BRUSH:
                    return go.AddComponent<CarBrushItem>();
                case ItemScriptTypeConst.CAMERA:
                    return go.AddComponent<CameraItem>();
                case ItemScriptTypeConst.CAT_MACHINE:
                    return go.AddComponent<CatMachineItem>();
                case ItemScriptTypeConst.CAT_MACHINE_BOX:
                    return go.AddComponent<CatMachineBoxItem>();
                case ItemScriptTypeConst.CHOCOLATE_FOOD:
                    return go.AddComponent<ChocolateFoodItem>();
                case ItemScriptTypeConst.CLOCK_A:
                    return go.AddComponent<ClockAItem>();
                case ItemScriptTypeConst.CLOCK_B:
                    return go.AddComponent<ClockBItem>();
                case ItemScriptTypeConst.BODY_DATA_DISPLAYER:
                    return go.AddComponent<BodyDataItem>();
                case ItemScriptTypeConst.BODY_SCANNER:
                    return go.AddComponent<BodyScannerItem>();
                case ItemScriptTypeConst.BODY_SCANNER_DISPLAYER:
                    return go.AddComponent<BodyScannerDisplayerItem>();
                case ItemScriptTypeConst.EYE_MACHINE_DISPLAYER:
                    return go.AddComponent<EyeMachineDisplayerItem>();
                case ItemScriptTypeConst.TREASURE_KEY:
                    return go.AddComponent<TreasureKeyItem>();
                case ItemScriptTypeConst.TREASURE_KEY_BOX:
                    return go.AddComponent<TreasureKeyBoxItem>();
                case ItemScriptTypeConst.EYE_MACHINE:
                    return go.AddComponent<EyeMachineItem>();
                case ItemScriptTypeConst.SPRINKER:
                    return go.AddComponent<SprinklerItem>();
                case ItemScriptTypeConst.MOUND:
                    return go.AddComponent<MoundItem>();
                case ItemScriptTypeConst.STETHOSCOPE_BOX:
                    return go.AddComponent<StethoscopeBoxItem>();
                case ItemScriptTypeConst.STETHOSCOPE:
                    return go.AddComponent<StethoscopeItem>();
                case ItemScriptTypeConst.TOOTH_BRUSH:
                    return go.AddComponent<ToothBrushItem>();
                case ItemScriptTypeConst.TOOTH_TOOL:
                    return go.AddComponent<ToothToolItem>();
                case ItemScriptTypeConst.FACE_LIFT_MACHINE:
                    return go.AddComponent<FaceLiftMachineItem>();
                case ItemScriptTypeConst.FACE_LIFT_MACHINE_BED:
                    return go.AddComponent<FaceLiftMachineBedItem>();
                case ItemScriptTypeConst.FACE_MASK:
                    return go.AddComponent<FaceMaskItem>();
                case ItemScriptTypeConst.FACE_SPRAY:
                    return go.AddComponent<Face1aSprayItem>();
                case ItemScriptTypeConst.ELEVATOR:
                    return go.AddComponent<ElevatorItem>();
                case ItemScriptTypeConst.ELEVATOR_BUTTON:
                    return go.AddComponent<ElevatorButtonItem>();
                case ItemScriptTypeConst.ESTATE_CAR:
                    return go.AddComponent<EstateCarItem>();
                case ItemScriptTypeConst.ESTATE_CAR_CONTAINER:
                    return go.AddComponent<EstateCarContainerItem>();
                case ItemScriptTypeConst.HAIR_DRESSING_MACHINE:
                    return go.AddComponent<HairDressingMachineItem>();
                case ItemScriptTypeConst.HAIR_DRYER:
                    return go.AddComponent<HairDryerItem>();
                case ItemScriptTypeConst.HAIR_DYE:
                    return go.AddComponent<HairDyeItem>();
                case ItemScriptTypeConst.INFUSION_BAG:
                    return go.AddComponent<InfusionBagItem>();
                case ItemScriptTypeConst.INFUSION_BRACELET:
                    return go.AddComponent<InfusionBraceletItem>();
                case ItemScriptTypeConst.INFUSION_SUPPORT:
                    return go.AddComponent<InfusionSupportItem>();
                case ItemScriptTypeConst.UMBRELLA:
                    return go.AddComponent<UmberllaItem>();
                case ItemScriptTypeConst.VIBRATOR:
                    return go.AddComponent<VibratorItem>();
                case ItemScriptTypeConst.SCISSOR:
                    return go.AddComponent<ScissorItem>();
                case ItemScriptTypeConst.SHOES:
                    return go.AddComponent<ShoesItem>();
                case ItemScriptTypeConst.SIT_LIE_BED:
                    return go.AddComponent<SitLieBeDItem>();
                case ItemScriptTypeConst.BASKETBALL_HOOP:
                    return go.AddComponent<BasketballHoopItem>();
                case ItemScriptTypeConst.BEVERAGE:
                    return go.AddComponent<BeverageItem>();
                case ItemScriptTypeConst.B_MACHINE_DISPLAYER:
                    return go.AddComponent<BMachineDisplayerItem>();
                case ItemScriptTypeConst.B_MACHINE:
                    return go.AddComponent<BMachineItem>();
                case ItemScriptTypeConst.CLOTHING:
                    return go.AddComponent<ClothingItem>();
                case ItemScriptTypeConst.LINK_ROPE:
                    return go.AddComponent<LinkRopeItem>();
                case ItemScriptTypeConst.BOARD_ERASER:
                    return go.AddComponent<BoardEraserItem>();
                case ItemScriptTypeConst.CAMERA_C:
                    return go.AddComponent<CameraCItem>();
                case ItemScriptTypeConst.EYE_MACHINE_BOX:
                    return go.AddComponent<EyeMachineBoxItem>();
                case ItemScriptTypeConst.FLOWERPOT:
                    return go.AddComponent<FlowerpotItem>();
                case ItemScriptTypeConst.EYE_TEST_TOOL:
                    return go.AddComponent<EyeTestToolItem>();
                case ItemScriptTypeConst.WATERPOT:
                    return go.AddComponent<WateringPotItem>();
                default:
                    return go.AddComponent<BaseItem>();
            }
        }

        //把旧物件换成id的新物件，新物件在原位置、不挂在任何物件上
        public BaseItem ChangeItem(BaseItem item, string id)
        {
            // Returns null and changes nothing when there is no item or the new id is unknown.
            if (item == null || Singleton<SceneModel>.Instance.GetItemData(id) == null)
            {
                return null;
            }
            // Each child is let go and dropped where it stands before its holder disappears, so
            // RemoveItem does not take it along.
            BaseItem[] childs = item.childItems.ToArray();
            for (int i = 0; i < childs.Length; i++)
            {
                item.ReleaseAttachItem(childs[i]);
                childs[i].DropDown(childs[i].transform.position, true);
            }
            // An attached item uses its parent's layer. A storage-box layer becomes the scene
            // layer, so an item changed from inside the box, layer 9, reappears on layer 0.
            int layer = item.parentItem != null ? item.parentItem.archiveData.layer : item.archiveData.layer;
            // Created before the old item is removed, while its position can still be read. The
            // new item hangs on nothing.
            BaseItem newItem = this.CreateItem(id, item.transform.position, layer == GameConst.LAYER_STORAGE_BOX ? GameConst.LAYER_SCENE : layer);
            this.RemoveItem(item);
            return newItem;
        }

        //删除物件和它的子物件
        public void RemoveItem(BaseItem item)
        {
            // An item already removed, or never added, is ignored, so removing twice is harmless.
            if (item == null || !this.items.Contains(item))
            {
                return;
            }
            // Released from its parent first, so the parent's childItems no longer hold it.
            if (item.parentItem != null)
            {
                item.parentItem.ReleaseAttachItem(item);
            }
            this.RemoveFromScene(item);
            Object.Destroy(item.gameObject);
            this.UpdateVehicleFlags();
        }

        /// <summary>
        /// Recurses into children before the item itself, so a whole subtree leaves `items` and has
        /// its links cleaned.
        /// </summary>
        private void RemoveFromScene(BaseItem item)
        {
            for (int i = 0; i < item.childItems.Count; i++)
            {
                this.RemoveFromScene(item.childItems[i]);
            }
            this.items.Remove(item);
            // Clears a held touch, so OnTouchEnd does not call into a destroyed item.
            if (item == this.touchItem)
            {
                this.touchItem = null;
            }
            SceneModel model = Singleton<SceneModel>.Instance;
            ItemArchiveData data = item.archiveData;
            // A createParentIndex of 0 means no creator. A creator in this place forgets the item
            // directly; one not found here is left to CheckRedundantData, which cleans the other
            // place's archive.
            if (data.createParentIndex != 0)
            {
                BaseItem creator = this.GetItemByIndex(data.createParentIndex);
                if (creator != null)
                {
                    creator.RemoveCreateItem(item);
                }
                else
                {
                    model.CheckRedundantData(this.mapId, data.createParentIndex, RedundantData.DataType.CreateIndex, data.index, this.isElevatorExist, this.isEstateCarExist, this.isCableCarExist);
                }
            }
            // Items this one created lose their link to it. Those not found here are cleaned in
            // the archive, with the vehicle flags telling the model which vehicle data is loaded
            // here.
            for (int i = 0; i < data.createIndexs.Count; i++)
            {
                BaseItem created = this.GetItemByIndex(data.createIndexs[i]);
                if (created != null)
                {
                    created.archiveData.createParentIndex = 0;
                }
                else
                {
                    model.CheckRedundantData(this.mapId, data.createIndexs[i], RedundantData.DataType.Parent, data.index, this.isElevatorExist, this.isEstateCarExist, this.isCableCarExist);
                }
            }
            item.RemoveAudioPlayer();
            item.StopDragEffect();
        }

        /// <summary>
        /// Linear scan that returns the first match, or null.
        /// </summary>
        public BaseItem GetItemByIndex(uint index)
        {
            for (int i = 0; i < this.items.Count; i++)
            {
                if (this.items[i].archiveData.index == index)
                {
                    return this.items[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first item with this id in list order, or null.
        /// </summary>
        public BaseItem GetItemById(string id)
        {
            for (int i = 0; i < this.items.Count; i++)
            {
                if (this.items[i].itemData.id == id)
                {
                    return this.items[i];
                }
            }
            return null;
        }

        public BaseItem GetItemByScriptType(int scriptType)
        {
            for (int i = 0; i < this.items.Count; i++)
            {
                if (this.items[i].itemData.scriptType == scriptType)
                {
                    return this.items[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Returns a new list on each call, in list order, and an empty list when none match.
        /// </summary>
        public List<BaseItem> GetItemsByScriptType(int scriptType)
        {
            List<BaseItem> list = new List<BaseItem>();
            for (int i = 0; i < this.items.Count; i++)
            {
                if (this.items[i].itemData.scriptType == scriptType)
                {
                    list.Add(this.items[i]);
                }
            }
            return list;
        }

        private void UpdateVehicleFlags()
        {
            // Each flag is one linear scan of `items`.
            this.isElevatorExist = this.GetItemByScriptType(ItemScriptTypeConst.ELEVATOR) != null;
            this.isEstateCarExist = this.GetItemByScriptType(ItemScriptTypeConst.ESTATE_CAR) != null;
            this.isCableCarExist = this.GetItemByScriptType(ItemScriptTypeConst.CABLE_CAR) != null;
        }

        //人物存在储物间数据里，每个场景都有：别的场景的留着保存，但不在这里出现
        //Characters are kept with the storage box data, so every place has them: those of other places stay to be saved, unseen here
        private void HideOtherPlaceItems()
        {
            for (int i = 0; i < this.items.Count; i++)
            {
                ItemArchiveData data = this.items[i].archiveData;
                bool riding = (data.mapId == GameConst.MAP_ELEVATOR && this.isElevatorExist) || (data.mapId == GameConst.MAP_ESTATE_CAR && this.isEstateCarExist)
                    || (data.mapId == GameConst.MAP_CABLE_CAR && this.isCableCarExist);
                // Only roots outside the storage box are hidden. For example, a character with
                // mapId 3 seen in place 5 is hidden, while one whose mapId is MAP_ELEVATOR stays
                // visible when an elevator exists. Hidden items stay in `items` and are saved.
                if (this.items[i].parentItem == null && data.layer != GameConst.LAYER_STORAGE_BOX && data.mapId != this.mapId && !riding)
                {
                    this.items[i].gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// 电梯、房车里的东西（mapId 101、102）放回车上：存档不存它们和车的关系，只存它们在车上的位置；新场景地图自带的车上东西让给它们
        /// Puts what rides in the vehicle (mapId 101, 102) back in it: the archive keeps only their place in it; in a new place the layout's load gives way to them
        /// </summary>
        private void PutRiders(int scriptType, int rideMapId)
        {
            // With no vehicle or no riders, the vehicle keeps whatever it already carries.
            BaseItem vehicle = this.GetItemByScriptType(scriptType);
            if (vehicle == null)
            {
                return;
            }
            List<BaseItem> riders = new List<BaseItem>();
            for (int i = 0; i < this.items.Count; i++)
            {
                BaseItem item = this.items[i];
                // Riders are roots outside the storage box whose mapId is the vehicle's ride id.
                if (item.archiveData.mapId == rideMapId && item.parentItem == null && item.archiveData.layer != GameConst.LAYER_STORAGE_BOX)
                {
                    riders.Add(item);
                }
            }
            if (riders.Count == 0)
            {
                return;
            }
            // Children the vehicle already holds, such as the layout's load in a new place, are
            // removed from the place entirely.
            BaseItem[] childs = vehicle.childItems.ToArray();
            for (int i = 0; i < childs.Length; i++)
            {
                this.RemoveItem(childs[i]);
            }
            Transform platform = vehicle.GetPlatform();
            // Riders are placed in the platform's frame when the vehicle has one, otherwise in the
            // vehicle's own.
            Transform frame = platform != null ? platform : vehicle.transform;
            for (int i = 0; i < riders.Count; i++)
            {
                // TransformPoint applies the frame's position, rotation and scale. For example, a
                // frame at x 10, unrotated and unscaled, puts a rider with localX 2 at x 12.
                Vector3 pos = frame.TransformPoint(new Vector3(riders[i].archiveData.localX, riders[i].archiveData.localY, 0f));
                riders[i].SetPosition(pos.x, pos.y);
                vehicle.AttachItem(riders[i], (BaseItem.DepthType)vehicle.itemData.placeSortType, BaseItem.AttachType.Place, false);
            }
        }

        //电梯、房车送来的：镜头对着它，电梯开门、房车开进来，这时不能点
        private void StartRide(SceneModel model)
        {
            // If both transfer flags are set, the elevator wins.
            if (model.isElevatorTransfer)
            {
                this.rideItem = this.GetItemByScriptType(ItemScriptTypeConst.ELEVATOR);
            }
            else if (model.isEstateCarTransfer)
            {
                this.rideItem = this.GetItemByScriptType(ItemScriptTypeConst.ESTATE_CAR);
            }
            // Both flags are consumed here, so a later Open does not replay the arrival.
            model.isElevatorTransfer = false;
            model.isEstateCarTransfer = false;
            // A transfer with no matching vehicle in this place blocks nothing.
            if (this.rideItem == null)
            {
                return;
            }
            // Blocks touch directly here; only UpdateRide's events give it back.
            this.canTouchScene = false;
            this.SetUITouch(false);
            this.rideX = float.NaN;
            // Centres the camera on the vehicle, clamped to the map.
            Singleton<CameraManager>.Instance.SetPositionX(this.ClampCameraX(this.rideItem.transform.position.x));
            ElevatorItem elevator = this.rideItem as ElevatorItem;
            if (elevator != null)
            {
                // The elevator is set closed first, so its doors visibly open.
                elevator.SetState(ElevatorItem.State.Close);
                elevator.OpenDoor();
            }
            else
            {
                ((EstateCarItem)this.rideItem).PlayMoveAnim(true);
            }
        }

        //电梯门开好、房车停下，旅程结束，又能点了/The doors open or the car stops: the ride is over and touch comes back
        private void UpdateRide()
        {
            // Runs every frame from Update, before and regardless of any touch.
            if (this.rideItem == null)
            {
                return;
            }
            ElevatorItem elevator = this.rideItem as ElevatorItem;
            float x = this.rideItem.transform.position.x;
            // The elevator's ride ends when its animation is back to Static. The estate car's ends
            // on the first frame its x equals the previous frame's exactly.
            bool isEnd = elevator != null ? elevator.anim == ElevatorItem.Anim.Static : x == this.rideX;
            this.rideX = x;
            if (isEnd)
            {
                this.rideItem = null;
                // Touch comes back through global events rather than direct fields, so
                // OnCanTouchUI and OnCanTouchScene, and any other listener, react.
                GlobalEventSystem.Fire(new BaseEvent("game.can_touch_ui", true));
                GlobalEventSystem.Fire(new BaseEvent("game.can_touch_scene", true));
            }
        }

        #endregion

        #region 层、深度/Layers and depth

        //把物件放到场景的某一层：0场景层，1远景层，9储物间
        public void AttachItemToLayer(BaseItem item, int layer)
        {
            item.SetParent(this.GetLayerTransform(layer));
            // A storage-box item keeps its own mapId; any other layer stamps this place's id, so
            // an item taken out of the box now belongs here.
            item.SetLayer(layer, layer == GameConst.LAYER_STORAGE_BOX ? item.archiveData.mapId : this.mapId);
            // The archive position is taken from the item's world position after reparenting.
            item.SetArchiveDataPosition(item.transform.position);
        }

        private Transform GetLayerTransform(int layer)
        {
            if (layer == GameConst.LAYER_STORAGE_BOX)
            {
                return this.storageBoxItem;
            }
            // The distant layer falls back to the scene layer when the map has none, and any other
            // layer value also gets the scene layer.
            if (layer == GameConst.LAYER_DIST && this.map.distLayerItem != null)
            {
                return this.map.distLayerItem;
            }
            return this.map.sceneLayerItem;
        }

        //放到最前面
        public void BringToFront(BaseItem item)
        {
            // Does nothing if the item is not in the list. It does not sort either, so the new
            // order shows at the next SortDepth.
            if (this.items.Remove(item))
            {
                this.items.Add(item);
            }
        }

        /// <summary>
        /// 排深度：根物件按列表顺序从后往前，每个根物件再排它的子物件
        /// Sorts the depth: the root items back to front in list order, each then sorts its children
        /// </summary>
        public void SortDepth()
        {
            // Each layer has its own z cursor, starting one gap in front of that layer's base z.
            float sceneZ = ZAxisConst.SCENE_LAYER_TEXTURE_Z - ZAxisConst.ITEM_GAP;
            float distZ = ZAxisConst.DIST_LAYER_Z - ZAxisConst.ITEM_GAP;
            float boxZ = ZAxisConst.STORAGE_BOX_Z - ZAxisConst.ITEM_GAP;
            for (int i = 0; i < this.items.Count; i++)
            {
                BaseItem item = this.items[i];
                // Children are skipped here; their parent places them through UpdateFrontDepth and
                // UpdateBackDepth.
                if (item == null || item.parentItem != null)
                {
                    continue;
                }
                DepthSystem depth = item.depthSystem;
                depth.UpdateThickness();
                Vector3 pos = item.transform.position;
                // A dragged item goes to DRAG_ITEM z and uses no room in its layer's cursor.
                if (item.dragStarted)
                {
                    item.transform.position = new Vector3(pos.x, pos.y, ZAxisConst.DRAG_ITEM);
                }
                else if (item.archiveData.layer == GameConst.LAYER_STORAGE_BOX)
                {
                    // The cursor first moves past the item's back thickness, places the item, then
                    // moves past its front thickness plus a gap. For example, with base B and gap
                    // g, a first item with back thickness 2 sits at B − g − 2, and the next starts
                    // from B − g − 2 − front − g.
                    boxZ -= depth.backThickness;
                    item.transform.position = new Vector3(pos.x, pos.y, boxZ);
                    boxZ -= depth.frontThickness + ZAxisConst.ITEM_GAP;
                }
                else if (item.archiveData.layer == GameConst.LAYER_DIST)
                {
                    distZ -= depth.backThickness;
                    item.transform.position = new Vector3(pos.x, pos.y, distZ);
                    distZ -= depth.frontThickness + ZAxisConst.ITEM_GAP;
                }
                else
                {
                    sceneZ -= depth.backThickness;
                    item.transform.position = new Vector3(pos.x, pos.y, sceneZ);
                    sceneZ -= depth.frontThickness + ZAxisConst.ITEM_GAP;
                }
                item.UpdateFrontDepth();
                item.UpdateBackDepth();
            }
        }

        //储物间：跟着镜头，放进去的物件到每个场景都在
        private void CreateStorageBox()
        {
            // Loaded from Resources; if the prefab is missing, an empty GameObject stands in its
            // place.
            GameObject prefab = Resources.Load<GameObject>("prefabs/map/storagebox");
            GameObject go = prefab != null ? Object.Instantiate(prefab) : new GameObject();
            go.name = "StorageBox";
            go.SetActive(true);
            this.storageBox = go.transform;
            // As a child of the camera, the box and its items move with the view.
            this.storageBox.SetParent(Singleton<CameraManager>.Instance.cameraTrans, false);
            Vector3 pos = this.storageBox.localPosition;
            // The local z is the box's target world z minus the camera's z, so the box lands at
            // STORAGE_BOX_Z in world space.
            this.storageBox.localPosition = new Vector3(pos.x, pos.y, ZAxisConst.STORAGE_BOX_Z - Singleton<CameraManager>.Instance.cameraTrans.position.z);
            // Items go under the prefab's "Item" child when there is one, otherwise under the box
            // itself.
            this.storageBoxItem = this.storageBox.Find("Item");
            if (this.storageBoxItem == null)
            {
                this.storageBoxItem = this.storageBox;
            }
        }

        #endregion

        #region 触摸/Touch

        //每帧由SceneBehaviour调用
        public void Update()
        {
            this.UpdateRide();
            if (Input.touchCount < 1 || this.map == null)
            {
                return;
            }
            // Only the first finger is read; any others do nothing.
            Touch touch = Input.GetTouch(0);
            // ScreenToWorldPoint's result is cut to x and y.
            Vector2 pos = Camera.main.ScreenToWorldPoint(touch.position);
            // A Began phase always starts a new touch. After that, an ignored touch only waits for
            // its end, Moved and Stationary go to the item or the camera, and Ended or Canceled
            // both finish it.
            if (touch.phase == TouchPhase.Began)
            {
                this.OnTouchBegan(touch, pos);
            }
            else if (!this.isTouching || this.ignoreTouch)
            {
                if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                {
                    this.isTouching = false;
                }
            }
            else if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
            {
                this.OnTouchMove(touch, pos);
            }
            else
            {
                this.OnTouchEnd(pos);
            }
        }

        private void OnTouchBegan(Touch touch, Vector2 pos)
        {
            this.isTouching = true;
            this.touchItem = null;
            this.isCameraDrag = false;
            // The pointer-over-UI test keeps a touch on a button from also reaching the scene.
            this.ignoreTouch = !this.canTouchScene || (EventSystem.current != null && EventSystem.current.IsPointerOverGameObject());
            if (this.ignoreTouch)
            {
                return;
            }
            this.touchTime = Time.time;
            this.touchStartPos = touch.position;
            BaseItem item = this.GetTouchItem(pos);
            // A touch that hits an item goes to that item; a touch on empty space drags the camera
            // instead.
            if (item != null)
            {
                this.touchData = new TouchEventData();
                this.touchData.curPos = pos;
                this.touchData.fingerId = touch.fingerId;
                this.touchData.selectItem = item;
                item.TouchDown(this.touchData);
                // TouchDown may replace selectItem, and later calls go to the replacement.
                this.touchItem = this.touchData.selectItem;
            }
            else
            {
                this.isCameraDrag = true;
                this.cameraStartX = Singleton<CameraManager>.Instance.cameraTrans.position.x;
            }
        }

        private void OnTouchMove(Touch touch, Vector2 pos)
        {
            if (this.touchItem != null)
            {
                this.touchData.curPos = pos;
                this.touchItem.TouchMove(this.touchData);
            }
            else if (this.isCameraDrag)
            {
                // Converts pixels to world units: for example, orthographicSize 5 on a
                // 1000-pixel-high screen gives 0.01 per pixel. A 200-pixel drag to the right then
                // moves the camera 2 units left of where it started.
                float unit = 2f * Camera.main.orthographicSize / Screen.height;
                float x = this.ClampCameraX(this.cameraStartX - (touch.position.x - this.touchStartPos.x) * unit);
                // The position is set only when the clamped x actually changes, so a drag pressed
                // against the map edge does nothing.
                if (x != Singleton<CameraManager>.Instance.cameraTrans.position.x)
                {
                    Singleton<CameraManager>.Instance.SetPositionX(x);
                }
            }
        }

        private void OnTouchEnd(Vector2 pos)
        {
            this.isTouching = false;
            BaseItem item = this.touchItem;
            // Cleared before calling into the item, so nothing it triggers sees a held touch.
            this.touchItem = null;
            if (item == null)
            {
                return;
            }
            // Worked out before TouchUp, since the item's dragStarted is read before TouchUp can
            // change it.
            bool isQuickly = !item.dragStarted && Time.time - this.touchTime <= QUICKLY_TOUCH_TIME;
            this.touchData.curPos = pos;
            item.TouchUp(this.touchData);
            // TouchUpOnSameItem is called only when the finger is released over the same item that
            // GetTouchItem would pick again.
            if (this.GetTouchItem(pos) == item)
            {
                item.TouchUpOnSameItem(this.touchData);
            }
            if (isQuickly)
            {
                item.QuicklyTouch(this.touchData);
            }
        }

        //手指下最前面的物件：零长的射线不按深度排，取z最小的/The frontmost item under the finger: a zero-length ray's hits are not in depth order, so the least z wins
        private BaseItem GetTouchItem(Vector2 pos)
        {
            // Only colliders on the ITEM physics layer are hit; inactive, hidden items have no
            // active colliders and are not hit.
            RaycastHit2D[] hits = Physics2D.RaycastAll(pos, Vector2.zero, 100f, 1 << LayerConst.ITEM);
            BaseItem front = null;
            float frontZ = float.MaxValue;
            for (int i = 0; i < hits.Length; i++)
            {
                // A collider on a child object still finds its item. Items with canTouch off, or
                // no longer in `items`, are passed over.
                BaseItem item = hits[i].collider.GetComponentInParent<BaseItem>();
                float z = hits[i].collider.transform.position.z;
                if (item != null && item.itemData.canTouch && this.items.Contains(item) && z < frontZ)
                {
                    front = item;
                    frontZ = z;
                }
            }
            return front;
        }

        //镜头不超出地图：左边是0，右边是SceneLayer/Border
        private float ClampCameraX(float x)
        {
            Camera cam = Singleton<CameraManager>.Instance.mainCamera;
            // half is half the view's width in world units, so the smallest x puts the view's left
            // edge at 0.
            float half = cam.orthographicSize * cam.aspect;
            // The Max stops a map narrower than the view from giving an upper bound below the
            // lower one; the camera is then pinned at half.
            float max = Mathf.Max(half, this.map.sceneLayerBorder - half);
            return Mathf.Clamp(x, half, max);
        }

        #endregion

        #region 全局事件/Global events

        private void OnRemoveItem(BaseEvent evt)
        {
            // The event carries an item index as a uint. An unknown index gives null, which
            // RemoveItem ignores.
            this.RemoveItem(this.GetItemByIndex((uint)evt.Parameters));
        }

        private void OnCanTouchScene(BaseEvent evt)
        {
            // The event carries a bool.
            this.canTouchScene = (bool)evt.Parameters;
        }

        private void OnCanTouchUI(BaseEvent evt)
        {
            this.SetUITouch((bool)evt.Parameters);
        }

        //界面能不能点：界面层的CanvasGroup挡不挡触摸
        private void SetUITouch(bool val)
        {
            Transform uiLayer = Singleton<UIManager>.Instance.uiLayer;
            CanvasGroup group = uiLayer.GetComponent<CanvasGroup>();
            // With no CanvasGroup, the UI already takes touches, so enabling needs nothing;
            // disabling adds one.
            if (group == null)
            {
                if (val)
                {
                    return;
                }
                group = uiLayer.gameObject.AddComponent<CanvasGroup>();
            }
            // With blocksRaycasts false, UI elements get no raycasts, so IsPointerOverGameObject
            // no longer reports them in OnTouchBegan.
            group.blocksRaycasts = val;
            group.interactable = val;
        }

        //灯：{序号, 开关[, 亮度]}
        private void OnOpenCloseLamp(BaseEvent evt)
        {
            // The event carries an object array: the lamp index as a uint, on or off as a bool,
            // and an optional float brightness that defaults to 1.
            object[] param = (object[])evt.Parameters;
            uint index = (uint)param[0];
            if ((bool)param[1])
            {
                this.lampLights[index] = param.Length > 2 ? (float)param[2] : 1f;
            }
            else
            {
                // Turning off a lamp that is not listed changes nothing.
                this.lampLights.Remove(index);
            }
            this.UpdateLight();
        }

        private void OnChangeSunLight(BaseEvent evt)
        {
            // The event carries a float brightness.
            this.sunLight = (float)evt.Parameters;
            this.UpdateLight();
        }

        private void OnChangeSunState(BaseEvent evt)
        {
            // The event carries a bool, true for day. Stars are updated along with the light.
            this.isDay = (bool)evt.Parameters;
            this.UpdateLight();
            this.UpdateStars();
        }

        //场景的亮度：太阳，晚上再加上开着的灯
        private void UpdateLight()
        {
            float light = this.sunLight;
            // By day, lamps add nothing and the light is the sun's alone. At night, lamps add to
            // it, clamped to 1. For example, sun 0 with lamps of 0.3 and 0.5 gives 0.8, which maps
            // to 0.35 + 0.65 × 0.8 = 0.87.
            if (!this.isDay)
            {
                foreach (float val in this.lampLights.Values)
                {
                    light += val;
                }
            }
            light = Mathf.Lerp(MIN_LIGHT, 1f, Mathf.Clamp01(light));
            Color color = new Color(light, light, light, 1f);
            // Only the scene layer's "Texture" child and the whole distant layer are tinted.
            this.SetLayerColor(this.map.sceneLayer.Find("Texture"), color);
            this.SetLayerColor(this.map.distLayer, color);
        }

        private void SetLayerColor(Transform layer, Color color)
        {
            if (layer == null)
            {
                return;
            }
            // Inactive renderers are included, so objects switched on later already have the tint.
            SpriteRenderer[] renderers = layer.GetComponentsInChildren<SpriteRenderer>(true);
            for (int i = 0; i < renderers.Length; i++)
            {
                // Renderers that belong to an item are left alone, so items keep their own
                // colours.
                if (renderers[i].GetComponentInParent<BaseItem>() == null)
                {
                    renderers[i].color = color;
                }
            }
        }

        #endregion
    }
}
