/*
 * Holds one item's saved state and converts it to and from a SimpleJSON object. The constructor
 * takes its defaults from the item's config row. PackData builds a second default copy, compares
 * each field against it and writes a field only when it differs. UnpackData starts from the same
 * defaults and overwrites them with whichever keys are present, so a value left at its default
 * survives a save by being absent. Small helpers handle the child-node arrays, colours and int
 * lists, and the Read helpers give each missing key its fallback.
 */
using System.Collections.Generic;
using Game.Const;
using SimpleJSON;
using UnityEngine;

namespace Game.Main.Model
{
    /// <summary>
    /// 物件存档数据：一个物件在存档里的状态，PackData 写成 JSON，UnpackData 读回
    /// The saved state of one item. The JSON keys are those of Game.Const.AttributeName,
    /// which the item scripts also write in their own PackData overrides:
    ///   "0"  index              uint, the item's number in the archive
    ///   "1"  id                 itemData.id (SceneModel finds the config row by it)
    ///   "2"  x, "3" y           world position
    ///   "4"  layer              "5" dirX (1 faces right, -1 flipped)
    ///   "6"  createParentIndex  index of the item that created this one (0: none)
    ///   "7"  createIndexs       [index, ...] of the items this one created
    ///   "8"  forceStand         0/1
    ///   "9"  frontNodes  "10" aheadNodes  "11" behindNodes  "12" backNodes:
    ///        the children attached in each depth group, in order: [[childIndex, attachType], ...]
    ///        (an item that must not link its children, e.g. the elevator, writes them null)
    ///   "13" headId  "14" hairId  "15" bodyId  "16" topsId  "17" topsIconId  "18" pantsId
    ///   "19" shoesId "20" browId  "21" eyeId   "22" noseId  "23" mouthId    "55" featureId
    ///   "24-26" hairColor r,g,b  "27-29" bodyColor r,g,b  "30-32" color r,g,b
    ///   "33" state   "34" modelX  "39" modelY   "48" intList [n, ...]
    ///   "49" floatValue "50" floatY "51" floatRange "52" waterHeight "53" inWater (floating in water)
    ///   "54" mapId   "57" localX  "58" localY (position under the parent)
    ///   "59" intParam1 "60" intParam2 "61" pixels (compressed, base64) "62" floatParam1 "63" floatParam2
    ///   "64" mapX "65" mapY "66" resetPlace (0/1) "67" placeX "68" placeY (a character's home place)
    ///   "69" putParentIndex "70" putParentAttachType "71" putParentDepthType (the item it was put on)
    /// A key that is absent (or null) reads as its default: the config's value where the config
    /// has one (layer, dirX, state, forceStand, the character parts and colours), else 0 / empty.
    /// Floats may be numbers or strings ("F5"). Only values that differ from the default are written,
    /// except index, id, x, y, layer, dirX and mapId.
    /// </summary>
    public class ItemArchiveData
    {
        //挂在某个深度层的子物件
        public class ChildNode
        {
            /// <summary>
            /// Written as the first element of each [childIndex, attachType] pair and read back
            /// from the same position.
            /// </summary>
            public uint index;
            public int attachType;

            public ChildNode(uint index, int attachType)
            {
                this.index = index;
                this.attachType = attachType;
            }
        }

        /// <summary>
        /// The config row, which supplies the id that PackData writes and the defaults that
        /// PackData compares against and UnpackData falls back to. It may be null: then no id is
        /// written and the defaults are just the field initialisers.
        /// </summary>
        public ItemData itemData;

        public uint index;
        public float x;
        public float y;
        public int layer;
        /// <summary>
        /// Starts at 1 so an item without a config row faces right; the constructor replaces it
        /// with the config's value.
        /// </summary>
        public int dirX = 1;
        public uint createParentIndex;                              //创建者序号
        /// <summary>
        /// Created non-null so UnpackData can append to it directly; PackData writes it only when
        /// it has entries.
        /// </summary>
        public List<uint> createIndexs = new List<uint>();          //创建出来的物件序号
        public bool forceStand;
        /// <summary>
        /// The four depth lists are also created empty so UnpackNodes can fill them in place, and
        /// an empty one is not written at all.
        /// </summary>
        public List<ChildNode> frontNodes = new List<ChildNode>();
        public List<ChildNode> aheadNodes = new List<ChildNode>();
        public List<ChildNode> behindNodes = new List<ChildNode>();
        public List<ChildNode> backNodes = new List<ChildNode>();

        //人物部件
        public int headId;
        public int hairId;
        public int bodyId;
        public int topsId;
        public int topsIconId;
        public int pantsId;
        public int shoesId;
        public int browId;
        public int eyeId;
        public int noseId;
        public int mouthId;
        public int featureId;
        /// <summary>
        /// Only r, g and b are saved. Alpha comes from the config on a new item and is 255 once a
        /// colour has been read back.
        /// </summary>
        public Color32 hairColor;
        public Color32 bodyColor;
        public Color32 color;

        public int state;
        public float modelX;
        public float modelY;
        /// <summary>
        /// Unlike the other lists this may stay null. Null is not written, while an empty list is
        /// written as [] and reads back as an empty list, so the two cases stay distinct across a
        /// save.
        /// </summary>
        public List<int> intList;

        //水中漂浮
        public float floatValue;
        public float floatY;
        public float floatRange;
        public float waterHeight;
        public bool inWater;

        public int mapId;                   //所在地图，101-电梯，102-地产房车，103-观光缆车
        public float localX;
        public float localY;
        public int intParam1;
        public int intParam2;
        public string pixels;
        public float floatParam1;
        public float floatParam2;

        //人物所属地图的位置
        public float mapX;
        public float mapY;
        public bool resetPlace;
        public float placeX;
        public float placeY;

        //放置的父物体
        public uint putParentIndex;
        public int putParentAttachType;
        public int putParentDepthType;

        //新物件：默认值取自配置
        public ItemArchiveData(ItemData data)
        {
            this.itemData = data;
            // Without a config row every field keeps its initialiser, so dirX stays 1 and the rest
            // are 0, false or default colours.
            if (data != null)
            {
                this.layer = data.layer;
                // A config dirX of 0 is turned into 1 so the item always has a facing; 1 and -1
                // pass through unchanged.
                this.dirX = data.dirX != 0 ? data.dirX : 1;
                this.state = data.state;
                this.forceStand = data.forceStand;
                this.headId = data.headId;
                this.hairId = data.hairId;
                this.bodyId = data.bodyId;
                this.topsId = data.topsId;
                this.topsIconId = data.topsIconId;
                this.pantsId = data.pantsId;
                this.shoesId = data.shoesId;
                this.browId = data.browId;
                this.eyeId = data.eyeId;
                this.noseId = data.noseId;
                this.mouthId = data.mouthId;
                this.featureId = data.featureId;
                this.hairColor = data.hairColor;
                this.bodyColor = data.bodyColor;
                this.color = data.color;
            }
        }

        public void PackData(JSONObject obj)
        {
            // A fresh item built from the same config row supplies the values to compare against.
            // For example, if the config headId is 3 and headId here is 3, no HEAD_ID key is
            // written, and UnpackData's constructor restores 3 when it finds the key missing.
            ItemArchiveData def = new ItemArchiveData(itemData);

            obj[AttributeName.INDEX] = index;
            if (itemData != null)
            {
                obj[AttributeName.ID] = itemData.id;
            }
            obj[AttributeName.X] = x;
            obj[AttributeName.Y] = y;
            obj[AttributeName.LAYER] = layer;
            obj[AttributeName.DIR_X] = dirX;
            obj[AttributeName.MAP_ID] = mapId;

            // 0 stands for no creator, which matches the 0 that ReadUInt returns when the key is
            // absent.
            if (createParentIndex != 0) obj[AttributeName.CREATE_PARENT_INDEX] = createParentIndex;
            if (createIndexs != null && createIndexs.Count > 0)
            {
                JSONArray arr = new JSONArray();
                for (int i = 0; i < createIndexs.Count; i++)
                {
                    arr.Add(createIndexs[i]);
                }
                obj[AttributeName.CREATE_INDEXS] = arr;
            }
            if (forceStand != def.forceStand) obj[AttributeName.FORCE_STAND] = forceStand ? 1 : 0;
            PackNodes(obj, AttributeName.FRONT_NODES, frontNodes);
            PackNodes(obj, AttributeName.AHEAD_NODES, aheadNodes);
            PackNodes(obj, AttributeName.BEHIND_NODES, behindNodes);
            PackNodes(obj, AttributeName.BACK_NODES, backNodes);

            if (headId != def.headId) obj[AttributeName.HEAD_ID] = headId;
            if (hairId != def.hairId) obj[AttributeName.HAIR_ID] = hairId;
            if (bodyId != def.bodyId) obj[AttributeName.BODY_ID] = bodyId;
            if (topsId != def.topsId) obj[AttributeName.TOPS_ID] = topsId;
            if (topsIconId != def.topsIconId) obj[AttributeName.TOPS_ICON_ID] = topsIconId;
            if (pantsId != def.pantsId) obj[AttributeName.PANTS_ID] = pantsId;
            if (shoesId != def.shoesId) obj[AttributeName.SHOES_ID] = shoesId;
            if (browId != def.browId) obj[AttributeName.BROW_ID] = browId;
            if (eyeId != def.eyeId) obj[AttributeName.EYE_ID] = eyeId;
            if (noseId != def.noseId) obj[AttributeName.NOSE_ID] = noseId;
            if (mouthId != def.mouthId) obj[AttributeName.MOUTH_ID] = mouthId;
            if (featureId != def.featureId) obj[AttributeName.FEATURE_ID] = featureId;
            PackColor(obj, AttributeName.HAIR_COLOR_R, AttributeName.HAIR_COLOR_G, AttributeName.HAIR_COLOR_B, hairColor, def.hairColor);
            PackColor(obj, AttributeName.BODY_COLOR_R, AttributeName.BODY_COLOR_G, AttributeName.BODY_COLOR_B, bodyColor, def.bodyColor);
            PackColor(obj, AttributeName.COLOR_R, AttributeName.COLOR_G, AttributeName.COLOR_B, color, def.color);

            if (state != def.state) obj[AttributeName.STATE] = state;
            // These fields have no config default, so 0 counts as the default and is never
            // written.
            if (modelX != 0f) obj[AttributeName.MODEL_X] = modelX;
            if (modelY != 0f) obj[AttributeName.MODEL_Y] = modelY;
            // Written even when empty, so that an empty list and a null list stay different after
            // a save.
            if (intList != null)
            {
                JSONArray arr = new JSONArray();
                for (int i = 0; i < intList.Count; i++)
                {
                    arr.Add(intList[i]);
                }
                obj[AttributeName.INT_LIST] = arr;
            }

            if (floatValue != 0f) obj[AttributeName.FLOAT_VALUE] = floatValue;
            if (floatY != 0f) obj[AttributeName.FLOAT_Y] = floatY;
            if (floatRange != 0f) obj[AttributeName.FLOAT_RANGE] = floatRange;
            if (waterHeight != 0f) obj[AttributeName.WATER_HEIGHT] = waterHeight;
            // Only true is written; a missing key reads back as false.
            if (inWater) obj[AttributeName.IN_WATER] = 1;

            if (localX != 0f) obj[AttributeName.LOCAL_X] = localX;
            if (localY != 0f) obj[AttributeName.LOCAL_Y] = localY;
            if (intParam1 != 0) obj[AttributeName.INT_PARAM_1] = intParam1;
            if (intParam2 != 0) obj[AttributeName.INT_PARAM_2] = intParam2;
            // Both null and empty pixels leave the key out.
            if (!string.IsNullOrEmpty(pixels)) obj[AttributeName.PIXELS] = pixels;
            if (floatParam1 != 0f) obj[AttributeName.FLOAT_PARAM_1] = floatParam1;
            if (floatParam2 != 0f) obj[AttributeName.FLOAT_PARAM_2] = floatParam2;

            if (mapX != 0f) obj[AttributeName.MAP_X] = mapX;
            if (mapY != 0f) obj[AttributeName.MAP_Y] = mapY;
            if (resetPlace) obj[AttributeName.RESET_PLACE] = 1;
            if (placeX != 0f) obj[AttributeName.PLACE_X] = placeX;
            if (placeY != 0f) obj[AttributeName.PLACE_Y] = placeY;

            if (putParentIndex != 0) obj[AttributeName.PUT_PARENT_ITEM_INDEX] = putParentIndex;
            if (putParentAttachType != 0) obj[AttributeName.PUT_PARENT_ITEM_ATTACH_TYPE] = putParentAttachType;
            if (putParentDepthType != 0) obj[AttributeName.PUT_PARENT_ITEM_DEPTH_TYPE] = putParentDepthType;
        }

        public static ItemArchiveData UnpackData(JSONObject obj, ItemData data)
        {
            // The order matters: the Read calls below pass a.layer, a.headId and similar fields as
            // their fallbacks, so a missing key keeps the config value rather than falling to 0.
            ItemArchiveData a = new ItemArchiveData(data);

            a.index = ReadUInt(obj, AttributeName.INDEX, 0);
            a.x = ReadFloat(obj, AttributeName.X, 0f);
            a.y = ReadFloat(obj, AttributeName.Y, 0f);
            a.layer = ReadInt(obj, AttributeName.LAYER, a.layer);
            a.dirX = ReadInt(obj, AttributeName.DIR_X, a.dirX);
            a.createParentIndex = ReadUInt(obj, AttributeName.CREATE_PARENT_INDEX, 0);
            // A missing or non-array CREATE_INDEXS leaves the list empty.
            JSONArray arr = obj[AttributeName.CREATE_INDEXS] as JSONArray;
            if (arr != null)
            {
                for (int i = 0; i < arr.Count; i++)
                {
                    a.createIndexs.Add(arr[i]);
                }
            }
            a.forceStand = ReadBool(obj, AttributeName.FORCE_STAND, a.forceStand);
            UnpackNodes(obj, AttributeName.FRONT_NODES, a.frontNodes);
            UnpackNodes(obj, AttributeName.AHEAD_NODES, a.aheadNodes);
            UnpackNodes(obj, AttributeName.BEHIND_NODES, a.behindNodes);
            UnpackNodes(obj, AttributeName.BACK_NODES, a.backNodes);

            a.headId = ReadInt(obj, AttributeName.HEAD_ID, a.headId);
            a.hairId = ReadInt(obj, AttributeName.HAIR_ID, a.hairId);
            a.bodyId = ReadInt(obj, AttributeName.BODY_ID, a.bodyId);
            a.topsId = ReadInt(obj, AttributeName.TOPS_ID, a.topsId);
            a.topsIconId = ReadInt(obj, AttributeName.TOPS_ICON_ID, a.topsIconId);
            a.pantsId = ReadInt(obj, AttributeName.PANTS_ID, a.pantsId);
            a.shoesId = ReadInt(obj, AttributeName.SHOES_ID, a.shoesId);
            a.browId = ReadInt(obj, AttributeName.BROW_ID, a.browId);
            a.eyeId = ReadInt(obj, AttributeName.EYE_ID, a.eyeId);
            a.noseId = ReadInt(obj, AttributeName.NOSE_ID, a.noseId);
            a.mouthId = ReadInt(obj, AttributeName.MOUTH_ID, a.mouthId);
            a.featureId = ReadInt(obj, AttributeName.FEATURE_ID, a.featureId);
            a.hairColor = ReadColor(obj, AttributeName.HAIR_COLOR_R, AttributeName.HAIR_COLOR_G, AttributeName.HAIR_COLOR_B, a.hairColor);
            a.bodyColor = ReadColor(obj, AttributeName.BODY_COLOR_R, AttributeName.BODY_COLOR_G, AttributeName.BODY_COLOR_B, a.bodyColor);
            a.color = ReadColor(obj, AttributeName.COLOR_R, AttributeName.COLOR_G, AttributeName.COLOR_B, a.color);

            a.state = ReadInt(obj, AttributeName.STATE, a.state);
            a.modelX = ReadFloat(obj, AttributeName.MODEL_X, 0f);
            a.modelY = ReadFloat(obj, AttributeName.MODEL_Y, 0f);
            a.intList = ReadIntList(obj, AttributeName.INT_LIST);

            a.floatValue = ReadFloat(obj, AttributeName.FLOAT_VALUE, 0f);
            a.floatY = ReadFloat(obj, AttributeName.FLOAT_Y, 0f);
            a.floatRange = ReadFloat(obj, AttributeName.FLOAT_RANGE, 0f);
            a.waterHeight = ReadFloat(obj, AttributeName.WATER_HEIGHT, 0f);
            a.inWater = ReadBool(obj, AttributeName.IN_WATER, false);

            // mapId has no config default, so a missing key reads as 0 even though PackData always
            // writes it.
            a.mapId = ReadInt(obj, AttributeName.MAP_ID, 0);
            a.localX = ReadFloat(obj, AttributeName.LOCAL_X, 0f);
            a.localY = ReadFloat(obj, AttributeName.LOCAL_Y, 0f);
            a.intParam1 = ReadInt(obj, AttributeName.INT_PARAM_1, 0);
            a.intParam2 = ReadInt(obj, AttributeName.INT_PARAM_2, 0);
            a.pixels = obj[AttributeName.PIXELS];
            a.floatParam1 = ReadFloat(obj, AttributeName.FLOAT_PARAM_1, 0f);
            a.floatParam2 = ReadFloat(obj, AttributeName.FLOAT_PARAM_2, 0f);

            a.mapX = ReadFloat(obj, AttributeName.MAP_X, 0f);
            a.mapY = ReadFloat(obj, AttributeName.MAP_Y, 0f);
            a.resetPlace = ReadBool(obj, AttributeName.RESET_PLACE, false);
            a.placeX = ReadFloat(obj, AttributeName.PLACE_X, 0f);
            a.placeY = ReadFloat(obj, AttributeName.PLACE_Y, 0f);

            a.putParentIndex = ReadUInt(obj, AttributeName.PUT_PARENT_ITEM_INDEX, 0);
            a.putParentAttachType = ReadInt(obj, AttributeName.PUT_PARENT_ITEM_ATTACH_TYPE, 0);
            a.putParentDepthType = ReadInt(obj, AttributeName.PUT_PARENT_ITEM_DEPTH_TYPE, 0);
            return a;
        }

        private static void PackNodes(JSONObject obj, string key, List<ChildNode> nodes)
        {
            // Null or empty lists write nothing, so UnpackNodes finds no key and leaves its list
            // empty. For example, two front children 5 (attach 0) and 8 (attach 2) pack as
            // [[5,0],[8,2]].
            if (nodes == null || nodes.Count < 1) return;
            JSONArray arr = new JSONArray();
            for (int i = 0; i < nodes.Count; i++)
            {
                JSONArray node = new JSONArray();
                node.Add(nodes[i].index);
                node.Add(nodes[i].attachType);
                arr.Add(node);
            }
            obj[key] = arr;
        }

        private static void UnpackNodes(JSONObject obj, string key, List<ChildNode> nodes)
        {
            // A missing key or a non-array value adds nothing. Entries that are not arrays, or are
            // empty arrays, are skipped, and the rest keep their saved order.
            JSONArray arr = obj[key] as JSONArray;
            if (arr == null) return;
            for (int i = 0; i < arr.Count; i++)
            {
                JSONArray node = arr[i] as JSONArray;
                if (node != null && node.Count > 0)
                {
                    nodes.Add(new ChildNode(node[0], node[1]));
                }
            }
        }

        private static void PackColor(JSONObject obj, string keyR, string keyG, string keyB, Color32 val, Color32 def)
        {
            // The three channels are written together or not at all, because ReadColor only reads
            // a colour when all three keys exist. For example, config (255,200,0) against value
            // (250,200,0) writes R, G and B, not just R.
            if (val.r == def.r && val.g == def.g && val.b == def.b) return;
            obj[keyR] = (int)val.r;
            obj[keyG] = (int)val.g;
            obj[keyB] = (int)val.b;
        }

        //三个分量都在才读，否则用默认颜色
        private static Color32 ReadColor(JSONObject obj, string keyR, string keyG, string keyB, Color32 def)
        {
            // Alpha is set to 255 whatever the default's alpha was, so only a wholly missing
            // colour keeps the config's alpha.
            if (obj[keyR] == null || obj[keyG] == null || obj[keyB] == null) return def;
            return new Color32((byte)ReadInt(obj, keyR, 0), (byte)ReadInt(obj, keyG, 0), (byte)ReadInt(obj, keyB, 0), 255);
        }

        //数组 [1,2,3]，或逗号分隔的字符串 "1,2,3"
        private static List<int> ReadIntList(JSONObject obj, string key)
        {
            // Returns null when the key is missing, so an item without INT_LIST keeps a null
            // intList.
            JSONNode node = obj[key];
            if (node == null) return null;
            List<int> list = new List<int>();
            JSONArray arr = node as JSONArray;
            if (arr != null)
            {
                for (int i = 0; i < arr.Count; i++)
                {
                    list.Add(arr[i]);
                }
                return list;
            }
            // A non-array value is read as text. "1, x,3" yields [1, 3], since each part is
            // trimmed and parts that don't parse as int are dropped; an empty string yields an
            // empty list.
            string text = node;
            if (string.IsNullOrEmpty(text)) return list;
            string[] parts = text.Split(',');
            for (int i = 0; i < parts.Length; i++)
            {
                int n;
                if (int.TryParse(parts[i].Trim(), out n))
                {
                    list.Add(n);
                }
            }
            return list;
        }

        /// <summary>
        /// All four readers share one shape: a missing key gives the caller's default, and
        /// otherwise the node's implicit SimpleJSON conversion to the target type gives the value.
        /// </summary>
        private static int ReadInt(JSONObject obj, string key, int def)
        {
            JSONNode node = obj[key];
            if (node == null) return def;
            return node;
        }

        private static uint ReadUInt(JSONObject obj, string key, uint def)
        {
            JSONNode node = obj[key];
            if (node == null) return def;
            return node;
        }

        private static float ReadFloat(JSONObject obj, string key, float def)
        {
            JSONNode node = obj[key];
            if (node == null) return def;
            return node;
        }

        private static bool ReadBool(JSONObject obj, string key, bool def)
        {
            JSONNode node = obj[key];
            if (node == null) return def;
            return node;
        }
    }
}
