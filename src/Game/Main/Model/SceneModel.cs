/*
 * Holds the game's static tables (item combinations, item definitions and six fixed map entries)
 * and the saved item state of every map. It also keeps the storage box and the elevator, estate
 * car and cable car vehicles apart from the maps. The item table must be parsed before any archive
 * is read, because each saved entry is turned back into an ItemArchiveData by looking up its ID
 * with GetItemData. SaveArchiveData checks the live items of the current map and sorts them into
 * buckets. It merges them with the cached data of the other maps and of the vehicles not in the
 * scene, and writes one JSON archive through SaveManager; on success it re-parses what it wrote
 * into the caches. LoadArchiveData() fills every cache from storage, and LoadArchiveData(mapId)
 * then selects one map's list and camera position.
 */
using System.Collections.Generic;
using System.IO;
using System;
using Game.Const;
using Game.Core;
using Game.Manager;
using SimpleJSON;
using Game.Utils;
using UnityEngine;
using Game.Component;

namespace Game.Main.Model
{
    /// <summary>
    /// 地图场景数据结构：地图数量一共6个，加上储物间的数据，还有电梯、地产房车、观光缆车的数据
    /// 每个地图数据以地图序号作为Map数据的Key
    /// 序号除了1-6之外，101-电梯，102-地产房车，103-观光缆车
    /// </summary>
    public class SceneModel : Singleton<SceneModel>
    {
        /// <summary>
        /// Filled only by ParseComposeConfig and null until then; GetComposeData reads its Length,
        /// so the compose table must be parsed before any lookup.
        /// </summary>
        public ComposeData[] composeConfig;           // 组合配置
        /// <summary>
        /// Filled by ParseItemConfig; every lookup below scans it from the start and returns the
        /// first matching entry.
        /// </summary>
        public ItemData[] itemConfig;                           // 物品配置
        /// <summary>
        /// Built in the constructor with six entries whose last argument is the default camera x
        /// used by LoadArchiveData(mapId) when a map has no saved camera position.
        /// </summary>
        public MapData[] mapConfig;                           // 地图配置
        
        /// <summary>
        /// These four keys name the fields of the "mapBasicDataJson" section written by
        /// SaveArchiveData and read back by LoadOtherArchiveData, so both sides must use the same
        /// strings.
        /// </summary>
        private const string MAP_ID = "mapId";
        private const string MAP_BASIC_DATA = "mapBasicData";
        private const string CAMERA_X = "cameraX";
        private const string MAX_ITEM_INDEX = "maxItemIndex";
        /// <summary>
        /// Lowest item index: maxItemIndex is reset to it by ResetArchiveData, by
        /// LoadOtherArchiveData when the archive has no basic-data section, and by
        /// GenerateItemIndex when the counter wraps.
        /// </summary>
        private const uint MIN_INDEX = 1000;

        /// <summary>
        /// Set to false by LoadArchiveData(mapId) only when the requested map has saved items;
        /// InitData sets it back to true.
        /// </summary>
        public bool isEmptyScene;                                   //是否没有场景的物件
        public bool isSBArchiveExist;                           //是否有储物间存档存在
        /// <summary>
        /// Last item index handed out; GenerateItemIndex advances it, and it is written into and
        /// read from the basic-data section of the archive.
        /// </summary>
        public uint maxItemIndex;
        /// <summary>
        /// Saved camera x per map id; SaveArchiveData updates the current map's entry before
        /// writing.
        /// </summary>
        public Dictionary<int, float> mapBasicData = new Dictionary<int, float>();                  //地图的基础数据（根据地图Id存储）
        /// <summary>
        /// Parsed saved items per map id; after a successful save the current map's entry is
        /// replaced by a list re-parsed from the written JSON.
        /// </summary>
        public Dictionary<int, List<ItemArchiveData>> mapsData = new Dictionary<int, List<ItemArchiveData>>();       //地图的数据（根据地图Id存储）
        /// <summary>
        /// Items of the current map; after LoadArchiveData(mapId) or a successful save this is the
        /// same list object as the map's mapsData entry, so changes to one show in the other.
        /// </summary>
        public List<ItemArchiveData> itemArchiveData = new List<ItemArchiveData>();

        /// <summary>
        /// These four lists are replaced with new list objects by LoadOtherArchiveData, but cleared
        /// and refilled in place by SaveArchiveData, so a reference held elsewhere stays current
        /// only across saves.
        /// </summary>
        public List<ItemArchiveData> storageboxData = new List<ItemArchiveData>();          //储物间数据
        public List<ItemArchiveData> elevatorData = new List<ItemArchiveData>();           //电梯数据
        public List<ItemArchiveData> estateCarData = new List<ItemArchiveData>();           //地产房车数据
        public List<ItemArchiveData> cableCarData = new List<ItemArchiveData>();            //观光缆车数据
        /// <summary>
        /// Camera position chosen by LoadArchiveData(mapId), from the saved value or the map's
        /// default.
        /// </summary>
        public float cameraX;

        public bool isElevatorTransfer;                            //是否电梯过来的传送
        public bool isEstateCarTransfer;                       //是否地产过来的传送
        public bool isCableCarTransfer;
        public string promoTxt;
        public float mapViewScrollX = int.MinValue;

        public SceneModel()
        {
            // Building the map table here makes default camera positions available before any
            // archive is loaded.
            InitMapConfig();
        }

        //初始化数据
        public void InitData()
        {
            // Clearing itemArchiveData also empties the mapsData entry it may share a list object
            // with.
            isEmptyScene = true;
            isSBArchiveExist = false;
            itemArchiveData.Clear();
        }

        //初始化地图的数据
        public void InitMapConfig()
        {
            // Map ids 1 to 6 in order; only the id and the fourth argument, read back as cameraX,
            // are used in this class.
            mapConfig = new MapData[6];
            mapConfig[0] = new MapData(1, 0f, 0f, 10.6f);
            mapConfig[1] = new MapData(2, 0f, 0f, 47.3f);
            mapConfig[2] = new MapData(3, 0f, 0f, 83.64f);
            mapConfig[3] = new MapData(4, 0f, 0f, 25.66f);
            mapConfig[4] = new MapData(5, 0f, 0f, 82.18f);
            mapConfig[5] = new MapData(6, 0f, 0f, 60.65f);
        }

        /// <summary>
        /// 解析组合数据
        /// </summary>
        /// <param name="ms"></param>
        public void ParseComposeConfig(MemoryStream ms)
        {
            // Layout: an Int32 count, then that many records of three strings read in the order
            // id1, id2, id3; the stream position advances with each read, so the order cannot
            // change.
            int composeLen = ParseUtil.ReadInt32(ms);
            composeConfig = new ComposeData[composeLen];
            for (int i = 0; i < composeLen; i++)
            {
                ComposeData data = new ComposeData();
                data.id1 = ParseUtil.ReadString(ms);
                data.id2 = ParseUtil.ReadString(ms);
                data.id3 = ParseUtil.ReadString(ms);
                composeConfig[i] = data;
            }
        }

        //根据ID获取可以组合的配置
        public List<ComposeData> GetComposeData(string id)
        {
            // Returns null rather than an empty list when nothing matches, so callers must check
            // for null. Only id1 and id2 are compared: for a record ("a", "b", "c"), asking for
            // "a" or "b" returns it and asking for "c" does not.
            List<ComposeData> datas = null;
            for (int i = 0; i < composeConfig.Length; i++)
            {
                ComposeData temp = composeConfig[i];
                if (temp.id1.Equals(id) || temp.id2.Equals(id))
                { 
                    if (datas == null)
                    {
                        datas = new List<ComposeData>();
                    }
                    datas.Add(temp);
                }
            }
            return datas;
        }

        /// <summary>
        /// 解析物件配置数据
        /// </summary>
        /// <param name="ms"></param>
        public void ParseItemConfig(MemoryStream ms)
        {
            // Each record is read field by field in a fixed order with no length or tags, so the
            // reads must match the writer exactly; a field added, removed or moved shifts every
            // field after it.
            int itemLen = ParseUtil.ReadInt32(ms);
            itemConfig = new ItemData[itemLen];
            for (int i = 0; i < itemLen; i++)
            {
                ItemData data = new ItemData();
                data.id = ParseUtil.ReadString(ms);
                data.type = ParseUtil.ReadByte(ms);
                data.layer = ParseUtil.ReadByte(ms);
                data.name = ParseUtil.ReadString(ms);
                data.model = ParseUtil.ReadString(ms);
                data.scale = ParseUtil.ReadFloat32(ms);

                data.scriptType = ParseUtil.ReadByte(ms);
                data.canEat = ParseUtil.ReadBool(ms);
                data.canSit = ParseUtil.ReadBool(ms);
                data.sitType = ParseUtil.ReadByte(ms);
                data.lieType = ParseUtil.ReadByte(ms);
                data.placeType = ParseUtil.ReadInt32(ms);
                data.placeAttachType = ParseUtil.ReadInt32(ms);
                data.placeSortType = ParseUtil.ReadInt32(ms);
                // Array fields are read by ParseUtil's array readers, whose own layout decides how
                // many bytes each one takes.
                data.canPlaceTypes = ParseUtil.ReadInt32Array(ms);
                data.placeAmount = ParseUtil.ReadInt32(ms);
                data.checkDirType = ParseUtil.ReadByte(ms);
                data.canDrag = ParseUtil.ReadBool(ms);
                data.dragX = ParseUtil.ReadFloat32(ms);
                data.dragY = ParseUtil.ReadFloat32(ms);
                data.dragAngle = ParseUtil.ReadInt32(ms);
                data.dragEfc = ParseUtil.ReadString(ms);
                data.dragSound = ParseUtil.ReadStringArray(ms);
                data.effect = ParseUtil.ReadString(ms);
                data.clickSound = ParseUtil.ReadStringArray(ms);
                data.quicklyClickSound = ParseUtil.ReadStringArray(ms);
                data.canHold = ParseUtil.ReadBool(ms);
                data.holdX = ParseUtil.ReadFloat32(ms);
                data.holdY = ParseUtil.ReadFloat32(ms);
                data.holdAngle = ParseUtil.ReadInt32(ms);
                data.holdFlip = ParseUtil.ReadByte(ms);

                data.dirX = ParseUtil.ReadInt32(ms);
                data.canPutHead = ParseUtil.ReadBool(ms);
                data.putHeadX = ParseUtil.ReadFloat32(ms);
                data.putHeadY = ParseUtil.ReadFloat32(ms);
                data.putHeadAngle = ParseUtil.ReadInt32(ms);
                data.hideHair = ParseUtil.ReadBool(ms);
                data.hideTops = ParseUtil.ReadBool(ms);
                data.hidePants = ParseUtil.ReadBool(ms);
                data.hideShoes = ParseUtil.ReadBool(ms);
                data.canPutFace = ParseUtil.ReadBool(ms);
                data.putFaceX = ParseUtil.ReadFloat32(ms);
                data.putFaceY = ParseUtil.ReadFloat32(ms);
                data.putFaceAngle = ParseUtil.ReadInt32(ms);

                data.canPutBody = ParseUtil.ReadBool(ms);
                data.putBodyX = ParseUtil.ReadFloat32(ms);
                data.putBodyY = ParseUtil.ReadFloat32(ms);
                data.putBodyAngle = ParseUtil.ReadInt32(ms);
                data.canPutHand = ParseUtil.ReadBool(ms);
                data.putHandX = ParseUtil.ReadFloat32(ms);
                data.putHandY = ParseUtil.ReadFloat32(ms);
                data.putHandAngle = ParseUtil.ReadInt32(ms);
                data.putHandFlip = ParseUtil.ReadBool(ms);
                data.canPutLeg = ParseUtil.ReadBool(ms);
                data.putLegX = ParseUtil.ReadFloat32(ms);
                data.putLegY = ParseUtil.ReadFloat32(ms);
                data.putLegAngle = ParseUtil.ReadInt32(ms);
                data.canDestroy = ParseUtil.ReadBool(ms);
                data.headId = ParseUtil.ReadInt32(ms);
                data.hairId = ParseUtil.ReadInt32(ms);
                data.bodyId = ParseUtil.ReadInt32(ms);
                data.topsId = ParseUtil.ReadInt32(ms);
                data.topsIconId = ParseUtil.ReadInt32(ms);
                data.pantsId = ParseUtil.ReadInt32(ms);
                data.shoesId = ParseUtil.ReadInt32(ms);
                data.browId = ParseUtil.ReadInt32(ms);
                data.eyeId = ParseUtil.ReadInt32(ms);
                data.noseId = ParseUtil.ReadInt32(ms);
                data.mouthId = ParseUtil.ReadInt32(ms);
                data.featureId = ParseUtil.ReadInt32(ms);
                data.normalAngle = ParseUtil.ReadInt32(ms);
                data.parentAngleTyes = ParseUtil.ReadInt32Array(ms);
                data.parentAngles = ParseUtil.ReadInt32Array(ms);
                data.clrChildAngle = ParseUtil.ReadBool(ms);
                data.childAngle = ParseUtil.ReadInt32(ms);
                // C# evaluates arguments left to right, so the three bytes in the stream are red,
                // green and blue in that order; alpha is always 255.
                data.hairColor = new Color32(ParseUtil.ReadByte(ms), ParseUtil.ReadByte(ms), ParseUtil.ReadByte(ms), 255);
                data.bodyColor = new Color32(ParseUtil.ReadByte(ms), ParseUtil.ReadByte(ms), ParseUtil.ReadByte(ms), 255);
                data.color = new Color32(ParseUtil.ReadByte(ms), ParseUtil.ReadByte(ms), ParseUtil.ReadByte(ms), 255);
                data.scriptParams = ParseUtil.ReadString(ms);

                data.createIds = ParseUtil.ReadStringArray(ms);
                data.createAmount = ParseUtil.ReadInt32(ms);
                data.changeIds = ParseUtil.ReadStringArray(ms);
                data.tyreId = ParseUtil.ReadByte(ms);
                data.state = ParseUtil.ReadInt32(ms);
                data.parmsKey = ParseUtil.ReadStringArray(ms);
                data.parmsVal = ParseUtil.ReadStringArray(ms);
                data.canFlip = ParseUtil.ReadBool(ms);
                data.canBurn = ParseUtil.ReadBool(ms);
                data.forceStand = ParseUtil.ReadBool(ms);
                data.collForceFront = ParseUtil.ReadBool(ms);
                data.floatType = ParseUtil.ReadByte(ms);
                data.floatWaterHeight = ParseUtil.ReadFloat32(ms);
                data.dontPutOtherScene = ParseUtil.ReadBool(ms);
                data.canTouch = ParseUtil.ReadBool(ms);
                data.lockCamera = ParseUtil.ReadBool(ms);
                data.isPoison = ParseUtil.ReadBool(ms);
                data.holdType = ParseUtil.ReadByte(ms);

                itemConfig[i] = data;
            }
        }

        //获取物件数据
        public ItemData GetItemData(string id)
        {
            // Linear scan by config id that returns null when the id is absent; it is called once
            // for every archive entry parsed.
            for (int i = 0; i < itemConfig.Length; i++)
            {
                ItemData tempdata = itemConfig[i];
                if (tempdata.id.Equals(id))
                    return tempdata;
            }
            return null;
        }

        //根据车胎ID获取车胎物件数据
        public ItemData GetItemDataByTyreId(int id)
        {
            // Matches only items whose script type is TYRE, so a non-tyre item with the same
            // tyreId is never returned.
            for (int i = 0; i < itemConfig.Length; i++)
            {
                ItemData tempdata = itemConfig[i];
                if (tempdata.scriptType == ItemScriptTypeConst.TYRE && tempdata.tyreId == id)
                    return tempdata;
            }
            return null;
        }

        //根据主衣服ID获取衣服物件数据
        public ItemData GetClothingDataByTopsId(int id)
        {
            // An id of 0 returns null at once, so 0 means no top is worn and never matches an
            // item.
            if (id == 0) return null;
            for (int i = 0; i < itemConfig.Length; i++)
            {
                ItemData tempdata = itemConfig[i];
                if (tempdata.scriptType == ItemScriptTypeConst.CLOTHING && tempdata.topsId == id)
                    return tempdata;
            }
            return null;
        }

        //根据主衣服ID获取宝宝衣服物件数据
        public ItemData GetBabyClothingDataByTopsId(int id)
        {
            // Same as the tops lookup but limited to BABY_CLOTHING items, with 0 again meaning
            // none.
            if (id == 0) return null;
            for (int i = 0; i < itemConfig.Length; i++)
            {
                ItemData tempdata = itemConfig[i];
                if (tempdata.scriptType == ItemScriptTypeConst.BABY_CLOTHING && tempdata.topsId == id)
                    return tempdata;
            }
            return null;
        }

        //根据裤子ID获取裤子物件数据
        public ItemData GetItemDataByPantsId(int id)
        {
            // Searches CLOTHING items by pantsId, so the item found is the clothing entry that
            // carries these pants.
            if (id == 0) return null;
            for (int i = 0; i < itemConfig.Length; i++)
            {
                ItemData tempdata = itemConfig[i];
                if (tempdata.scriptType == ItemScriptTypeConst.CLOTHING && tempdata.pantsId == id)
                    return tempdata;
            }
            return null;
        }

        //根据鞋子ID获取鞋子物件数据
        public ItemData GetItemDataByShoesId(int id)
        {
            // Unlike the tops and pants lookups, there is no early return for 0, so 0 is searched
            // like any other shoes id among SHOES items.
            for (int i = 0; i < itemConfig.Length; i++)
            {
                ItemData tempdata = itemConfig[i];
                if (tempdata.scriptType == ItemScriptTypeConst.SHOES && tempdata.shoesId == id)
                    return tempdata;
            }
            return null;
        }

        //检查冗余数据
        public void CheckRedundantData(int mapId, uint index, RedundantData.DataType type, uint relateIndex, bool isElevatorExist, bool isEstateCarExist, bool isCableCarExist)
        {
            // Looks for the saved item with this index in every other map's cached list (the
            // current map is skipped) and edits only the first one found. Vehicle lists are
            // searched only when that vehicle is absent from the current scene, since otherwise
            // its items are live objects and not cached data. For example, with isElevatorExist
            // true the elevator cache is left alone.
            foreach (KeyValuePair<int, List<ItemArchiveData>> item in mapsData)
            {
                if (mapId == item.Key) continue;
                if (item.Value != null)
                {
                    List<ItemArchiveData> dataList = item.Value;
                    if (CheckRedundantDataInList(index, type, relateIndex, dataList)) return;
                }
            }
            if (!isElevatorExist && CheckRedundantDataInList(index, type, relateIndex, elevatorData)) return;
            if (!isEstateCarExist && CheckRedundantDataInList(index, type, relateIndex, estateCarData)) return;
            if (!isCableCarExist && CheckRedundantDataInList(index, type, relateIndex, cableCarData)) return;
        }

        /// <summary>
        /// Returns true on the first entry whose index matches. CreateIndex removes relateIndex
        /// from that entry's createIndexs, Parent sets createParentIndex to 0, and any other type
        /// matches without changing anything.
        /// </summary>
        private bool CheckRedundantDataInList(uint index, RedundantData.DataType type, uint relateIndex, List<ItemArchiveData> dataList)
        {
            for (int i = 0; i < dataList.Count; i++)
            {
                ItemArchiveData archiveData = dataList[i];
                if (archiveData.index == index)
                {
                    if (type == RedundantData.DataType.CreateIndex)
                    {
                        archiveData.createIndexs.Remove(relateIndex);
                    }
                    else if (type == RedundantData.DataType.Parent)
                    {
                        archiveData.createParentIndex = 0;
                    }
                    return true;
                }
            }
            return false;
        }

        //保存物件信息到文件里面
        public void SaveArchiveData(int mapId, List<BaseItem> items, float cameraX, uint maxItemIndex)
        {
            // This first pass runs before anything is packed: one null item, or one without a
            // transform, aborts the whole save and reloads the archive from storage, dropping
            // unsaved in-memory state. It also records which vehicle types are present in the
            // scene.
            bool elevatorExit = false, estateCarExist = false, cableCarExist = false;
            for (int j = 0; j < items.Count; j++)
            {
                BaseItem item = items[j];
                if (item != null)
                {
                    if (item.transform == null)
                    {
                        Debug.LogError(item.itemData.id + " 对象丢失");
                        LoadArchiveData();
                        return;
                    }
                    if (!elevatorExit && item.itemData.scriptType == ItemScriptTypeConst.ELEVATOR)
                    {
                        elevatorExit = true;
                    }
                    if (!estateCarExist && item.itemData.scriptType == ItemScriptTypeConst.ESTATE_CAR)
                    {
                        estateCarExist = true;
                    }
                    if (!cableCarExist && item.itemData.scriptType == ItemScriptTypeConst.CABLE_CAR)
                    {
                        cableCarExist = true;
                    }
                    // Called for every valid item before any item is packed.
                    item.CheckCanPutOtherScene();
                }
                else
                {
                    Debug.LogError("地图"+mapId+"对象丢失，前一个物件序号为："+(j-1));
                    LoadArchiveData();
                    return;
                }
            }
            // One bucket per archive section: the current map, the storage box and the three
            // vehicles.
            JSONArray mapArray = new JSONArray();
            JSONArray sb = new JSONArray();
            JSONArray elevator = new JSONArray();
            JSONArray estateCarArray = new JSONArray();
            JSONArray cableCarArray = new JSONArray();
            for (int i = 0; i < items.Count; i++)
			{
				BaseItem item = items[i];
				JSONObject itemJson = new JSONObject();
				item.PackData(itemJson);

                // The order of these tests decides the bucket. Storage-box layer items, characters
                // and items whose parent is a character go to the storage box first, whatever
                // their mapId. An item whose mapId is MAP_ELEVATOR lands in the elevator bucket
                // only if an elevator is in the scene; otherwise it falls through to the current
                // map.
                if (item.archiveData.layer == GameConst.LAYER_STORAGE_BOX || item.itemData.scriptType == ItemScriptTypeConst.CHARACTER || item.ParentIsCharacter())
                {
				    sb.Add(itemJson);
                }
                else if (elevatorExit && item.archiveData.mapId == GameConst.MAP_ELEVATOR)
                {
                    elevator.Add(itemJson);
                }
                else if (estateCarExist && item.archiveData.mapId == GameConst.MAP_ESTATE_CAR)
                {
                    estateCarArray.Add(itemJson);
                }
                else if (cableCarExist && item.archiveData.mapId == GameConst.MAP_CABLE_CAR)
                {
                    cableCarArray.Add(itemJson);
                }
                else
                {
                    mapArray.Add(itemJson);
                }
			}
            // An empty map bucket is treated as corrupt data, so nothing is written and the
            // archive is reloaded instead.
            if (mapArray.Count < 1)
            {
                Debug.LogError("ArchiveData is Error");
                LoadArchiveData();
                return;
            }
            // Produces {"maxItemIndex": n, "mapBasicData": [{"mapId": id, "cameraX": x}, ...]};
            // the JSONArray is attached before it is filled and is filled through that same
            // reference.
            JSONObject mapBasicDataJson = new JSONObject();
            mapBasicDataJson[MAX_ITEM_INDEX] = maxItemIndex;
            JSONArray mapsDataJsonArr = new JSONArray();
            mapBasicDataJson[MAP_BASIC_DATA] = mapsDataJsonArr;
            // The current map's camera position is stored in memory before serializing, so every
            // map's saved camera x is written on each save.
            if (!mapBasicData.ContainsKey(mapId))
            {
                mapBasicData.Add(mapId, cameraX);
            }
            else
            {
                mapBasicData[mapId] = cameraX;
            }
            foreach (var item in mapBasicData)
            {
                JSONObject obj = new JSONObject();
                obj[MAP_ID] = item.Key;
                obj[CAMERA_X] = item.Value;
                mapsDataJsonArr.Add(obj);
            }
            JSONArray mapsDataJson = new JSONArray();
            // The current map is packed first from live items; every other map is packed again
            // from its cached ItemArchiveData, so maps not loaded keep their saved contents.
            mapsDataJson.Add(GenerateMapJson(mapId.ToString(), mapArray));
            foreach (var item in mapsData)
            {
                if(item.Key != mapId)
                {
                    JSONArray mapDatas = new JSONArray();
                    List<ItemArchiveData> itemArchiveDatas = item.Value;
                    for (int i = 0; i < itemArchiveDatas.Count; i++)
                    {
                        JSONObject itemData = new JSONObject();
                        itemArchiveDatas[i].PackData(itemData);
                        mapDatas.Add(itemData);
                    }
                    mapsDataJson.Add(GenerateMapJson(item.Key.ToString(), mapDatas));
                }
            }
            // When a vehicle is not in the scene, its cached items are appended so its saved
            // contents are kept; when it is present, the live items sorted above replace them.
            if (!elevatorExit)
            {
                for (int i = 0; i < elevatorData.Count; i++)
                {
                    JSONObject itemData = new JSONObject();
                    elevatorData[i].PackData(itemData);
                    elevator.Add(itemData);
                }
            }
            if (!estateCarExist)
            {
                for (int i = 0; i < estateCarData.Count; i++)
                {
                    JSONObject itemData = new JSONObject();
                    estateCarData[i].PackData(itemData);
                    estateCarArray.Add(itemData);
                }
            }
            if (!cableCarExist)
            {
                for (int i = 0; i < cableCarData.Count; i++)
                {
                    JSONObject itemData = new JSONObject();
                    cableCarData[i].PackData(itemData);
                    cableCarArray.Add(itemData);
                }
            }
            // These top-level keys must match the names read by LoadArchiveData and
            // LoadOtherArchiveData.
            JSONObject archiveJson = new JSONObject();
            archiveJson.Add("mapsData", mapsDataJson);
            archiveJson.Add("sbData", sb);
            archiveJson.Add("elevatorData", elevator);
            archiveJson.Add("estateCarData", estateCarArray);
            archiveJson.Add("cableCarData", cableCarArray);
            archiveJson.Add("mapBasicDataJson", mapBasicDataJson);

            string result = archiveJson.ToString();
            bool success = SaveManager.Instance.SaveArchive(result);
            if (success)
            {
                // The caches are rebuilt by parsing the JSON that was just written, so they hold
                // the same data as storage and not references to live objects.
                List<ItemArchiveData> mapDataList = new List<ItemArchiveData>();
                ParseItemArchiveData(mapArray.ToString(), mapDataList);
                if (mapsData.ContainsKey(mapId))
                {
                    // Clearing the old list also empties any other reference to it, such as an
                    // itemArchiveData that still points at it.
                    mapsData[mapId].Clear();
                    mapsData[mapId] = mapDataList;
                }
                else
                {
                    mapsData.Add(mapId, mapDataList);
                }
                // itemArchiveData and mapsData[mapId] become the same list object again.
                itemArchiveData = mapDataList;
                storageboxData.Clear();
                ParseItemArchiveData(sb.ToString(), storageboxData);
                elevatorData.Clear();
                ParseItemArchiveData(elevator.ToString(), elevatorData);
                estateCarData.Clear();
                ParseItemArchiveData(estateCarArray.ToString(), estateCarData);
                cableCarData.Clear();
                ParseItemArchiveData(cableCarArray.ToString(), cableCarData);
            }
            else
            {
                // On failure the caches are restored from storage and other code is told through
                // the "game.save_data_failed" event.
                LoadArchiveData();
                GlobalEventSystem.Fire(new BaseEvent("game.save_data_failed"));
            }
        }
        
        /// <summary>
        /// Wraps one map as {"key": mapId as text, "data": [...]}; LoadArchiveData turns the key
        /// back into an int with int.Parse.
        /// </summary>
        private JSONObject GenerateMapJson(string key, JSONArray data)
        {
            JSONObject jsonObj = new JSONObject();
            jsonObj["key"] = key.ToString();
            jsonObj["data"] = data;
            return jsonObj;
        }

        /// <summary>
        /// 加载文件需要初始化什么数据
        /// </summary>
        public void LoadArchiveData()
        {
            // mapsData is cleared even when no archive exists, but the vehicle, storage box and
            // basic-data caches are then left with their previous contents.
            byte[] archive = SaveManager.Instance.LoadArchive();
            mapsData.Clear();
            if (archive != null)
            {
                //解压缩文件
                string result = Compressor.UnCompress(archive);
                // The archive is decompressed with Compressor.UnCompress and then parsed as one
                // JSON object.
                JSONNode node = JSONNode.Parse(result);
                if (node != null)
                {
                    JSONObject archiveJson = node.AsObject;
                    //加载地图数据
                    JSONNode temp = archiveJson["mapsData"];
                    if (temp != null)
                    {
                        JSONArray mapsArray = temp.AsArray;
                        for (int i = 0; i < mapsArray.Count; i++)
                        {
                            JSONObject mapDataJson = mapsArray[i].AsObject;
                            // Dictionary.Add throws if the same map key appears twice, and
                            // int.Parse throws on a key that is not numeric; neither case is
                            // caught here.
                            mapsData.Add(int.Parse(mapDataJson["key"]), ParseItemArchiveData(mapDataJson["data"].AsArray));
                        }
                    }
                    LoadOtherArchiveData(archiveJson);
                }
                else
                {
                    storageboxData.Clear();
                    elevatorData.Clear();
                    estateCarData.Clear();
                    cableCarData.Clear();
                    mapBasicData.Clear();
                }
            }
        }

        //加载其他的存档信息，储物间、电梯、房车、缆车和地图基础数据
        private void LoadOtherArchiveData(JSONObject archiveJson)
        {
            // Each section is cleared first and then replaced by a new list when its key exists,
            // so a missing key leaves an empty list.
            JSONNode temp = archiveJson["sbData"];
            storageboxData.Clear();
            if (temp != null)
            {
                storageboxData = ParseItemArchiveData(temp.AsArray);
            }
            temp = archiveJson["elevatorData"];
            elevatorData.Clear();
            if (temp != null)
            {
                elevatorData = ParseItemArchiveData(temp.AsArray);
            }
            temp = archiveJson["estateCarData"];
            estateCarData.Clear();
            if (temp != null)
            {
                estateCarData = ParseItemArchiveData(temp.AsArray);
            }
            temp = archiveJson["cableCarData"];
            cableCarData.Clear();
            if (temp != null)
            {
                cableCarData = ParseItemArchiveData(temp.AsArray);
            }
            temp = archiveJson["mapBasicDataJson"];
            mapBasicData.Clear();
            // Without a basic-data section, maxItemIndex falls back to MIN_INDEX and no camera
            // positions are kept.
            maxItemIndex = MIN_INDEX;
            if (temp != null)
            {
                JSONObject mapDataBasicJson = temp.AsObject;
                maxItemIndex = uint.Parse(mapDataBasicJson[MAX_ITEM_INDEX]);
                JSONArray mapBasicDataJsonArr = mapDataBasicJson[MAP_BASIC_DATA] as JSONArray;
                for (int i = 0; i < mapBasicDataJsonArr.Count; i++)
                {
                    JSONObject itemDataJson = mapBasicDataJsonArr[i] as JSONObject;
                    // SimpleJSON's implicit conversions turn the mapId node into the int key and
                    // the cameraX node into the float value.
                    mapBasicData.Add(itemDataJson[MAP_ID], itemDataJson[CAMERA_X]);
                }
            }
        }

        /// <summary>
        /// 解析存档里面的数据
        /// </summary>
        /// <param name="bytes"> 压缩的存档数据</param>
        /// <returns></returns>
        private List<ItemArchiveData> ParseItemArchiveData(byte[] bytes)
        {
            // Decompresses first, then uses the string parser, so unknown IDs and parse errors are
            // handled as there.
            string result = Compressor.UnCompress(bytes);
            List<ItemArchiveData> itemArchiveData = new List<ItemArchiveData>();
            ParseItemArchiveData(result, itemArchiveData);
            return itemArchiveData;
        }

        /// <summary>
        /// Returns a new list; callers assign it in place of their old list object.
        /// </summary>
        private List<ItemArchiveData> ParseItemArchiveData(JSONArray jsonArr)
        {
            List<ItemArchiveData> itemArchiveData = new List<ItemArchiveData>();
            ParseItemArchiveData(jsonArr, itemArchiveData);
            return itemArchiveData;
        }

        /// <summary>
        /// 重置存档数据将本地的数据清空
        /// </summary>
        public void ResetArchiveData()
        {
            // Clears every in-memory cache before clearing storage, so memory matches the empty
            // archive.
            itemArchiveData.Clear();
            mapsData.Clear();
            storageboxData.Clear();
            estateCarData.Clear();
            cableCarData.Clear();
            elevatorData.Clear();
            maxItemIndex = MIN_INDEX;
            mapBasicData.Clear();

            SaveManager.Instance.ClearArchive();
        }

        /// <summary>
        /// 加载指定地图的物件
        /// </summary>
        public void LoadArchiveData(int mapId)
        {
            // itemArchiveData is set to the same list object as the map's cache entry, not a copy.
            if (mapsData.ContainsKey(mapId))
            {
                itemArchiveData = mapsData[mapId];
                isEmptyScene = false;
            }
            else
            {
                isEmptyScene = true;
            }
            // Records whether any storage box items were loaded.
            if (storageboxData.Count > 0)
            {
                isSBArchiveExist = true;
            }
            else
            {
                isSBArchiveExist = false;
            }
            if (mapBasicData.ContainsKey(mapId))
            {
                cameraX = mapBasicData[mapId];
            }
            else
            {
                // Falls back to the map's default from mapConfig. For mapId 3 with no saved value,
                // cameraX becomes 83.64; an id not in mapConfig, such as a vehicle id, leaves 0.
                cameraX = 0f;
                for (int i = 0; i < mapConfig.Length; i++)
                {
                    MapData temp = mapConfig[i];
                    if (temp.id == mapId)
                    {
                        cameraX = temp.cameraX;
                        break;
                    }
                }
            }
        }

        //解析文件
        private void ParseItemArchiveData(JSONArray jsonArr, List<ItemArchiveData> list)
        {
            try
            {
                // Entries whose ID is not in the item table are logged and skipped. An exception
                // stops the loop but keeps the entries already added, so the list can be partly
                // filled.
                for (int i = 0; i < jsonArr.Count; i++)
                {
                    JSONObject itemDataJson = jsonArr[i].AsObject;
                    ItemData data = GetItemData(itemDataJson[AttributeName.ID]);
                    if (data != null) {
                        list.Add(BaseItem.UnpackData(itemDataJson, data));
                    } else {
                        Debug.LogError("ID：" + itemDataJson[AttributeName.ID] + "的物件不存在！");
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError("存档数据异常：" + e + "  ->  " + jsonArr.ToString());
            }
        }

        //解析文件
        private void ParseItemArchiveData(string data, List<ItemArchiveData> list)
        {
            try
            {
                // Same rules as the JSONArray version; here a parse failure on the string is also
                // caught and logged with the raw data.
                JSONArray jsonArr = JSONNode.Parse(data).AsArray;
                for (int i = 0; i < jsonArr.Count; i++)
                {
                    JSONObject itemDataJson = jsonArr[i].AsObject;
                    ItemData itemData = GetItemData(itemDataJson[AttributeName.ID]);
                    if (itemData != null) {
                        list.Add(BaseItem.UnpackData(itemDataJson, itemData));
                    } else {
                        Debug.LogError("ID：" + itemDataJson[AttributeName.ID] + "的物件不存在！");
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError("存档数据异常：" + e + "  ->  " + data);
            }
        }

        /// <summary>
        /// 根据物件ID获取对应的物件存档信息
        /// </summary>
        /// <param name="id">物件ID</param>
        /// <returns></returns>
        public ItemArchiveData GetItemArchiveData(string id)
        {
            // Looks up by config id, not by unique index, so it returns the first instance of that
            // item type. The current map is searched first, then the storage box; vehicle lists
            // are not searched.
            for (int i = 0; i < itemArchiveData.Count; i++)
            {
                ItemArchiveData temp = itemArchiveData[i];
                if (temp.itemData.id.Equals(id))
                    return temp;
            }

            for (int i = 0; i < storageboxData.Count; i++)
            {
                ItemArchiveData temp = storageboxData[i];
                if (temp.itemData.id.Equals(id))
                    return temp;
            }
            return null;
        }

        /// <summary>
        /// 生成新的物件序号
        /// </summary>
        /// <returns></returns>
        public uint GenerateItemIndex()
        {
            // Pre-increments and returns the new value, which is also stored. From 1000 the next
            // index is 1001, from 999 it is reset to 1000, and from uint.MaxValue it wraps to 1000
            // instead of overflowing to 0.
            if (maxItemIndex == uint.MaxValue || maxItemIndex < MIN_INDEX)
            {
                maxItemIndex = MIN_INDEX;
            }
            else
            {
                maxItemIndex++;
            }
            return maxItemIndex;
        }
    }
}
