/*
 * Holds one item's settings as plain public fields: how it is drawn, dragged, held, placed, worn
 * on a character, floated, and what it can create or change into. The class has no logic of its
 * own, so every rule about these values lives in the code that reads them.
 */
using UnityEngine;

namespace Game.Main.Model
{
    /// <summary>
    /// 物件配置（prefabs/config/item.bytes 的一行，由 SceneModel.ParseItemConfig 读出）
    /// One row of the item config, in the order SceneModel.ParseItemConfig reads it
    /// </summary>
    public class ItemData
    {
        //物件类型（type），数值同 Game.Const.ItemTypeConst
        public enum Type
        {
            /// <summary>
            /// Casting gives the stored number, for example (int)Type.Tops is 4; the values are not
            /// consecutive.
            /// </summary>
            Hanger = 3,             //衣架
            Tops = 4,               //上衣
            Pants = 5,              //裤子
            Platform = 9,           //平台
            Ingredient = 11         //巧克力原料
        }

        /// <summary>
        /// Ids are strings, the same type ComposeData.id1 to id3 use, so a compose rule can name
        /// items by these ids.
        /// </summary>
        public string id;
        /// <summary>
        /// Kept as a raw int rather than the Type enum, so values that have no name in Type are
        /// still stored; compare with a cast such as type == (int)Type.Platform.
        /// </summary>
        public int type;
        public int layer;
        public string name;
        public string model;                //prefabs/model/ 下的模型名
        public float scale;

        public int scriptType;
        public bool canEat;
        public bool canSit;
        public int sitType;
        public int lieType;
        public int placeType;               //放在放置点上的类型
        public int placeAttachType;
        public int placeSortType;
        public int[] canPlaceTypes;         //放置点接受的类型
        public int placeAmount;
        public int checkDirType;
        public bool canDrag;
        public float dragX;
        public float dragY;
        public int dragAngle;
        public string dragEfc;
        public string[] dragSound;
        public string effect;
        public string[] clickSound;
        public string[] quicklyClickSound;
        public bool canHold;                //能拿在手上
        public float holdX;
        public float holdY;
        public int holdAngle;
        public int holdFlip;

        public int dirX;
        public bool canPutHead;
        public float putHeadX;
        public float putHeadY;
        public int putHeadAngle;
        public bool hideHair;
        public bool hideTops;
        public bool hidePants;
        public bool hideShoes;
        public bool canPutFace;
        public float putFaceX;
        public float putFaceY;
        public int putFaceAngle;

        public bool canPutBody;
        public float putBodyX;
        public float putBodyY;
        public int putBodyAngle;
        public bool canPutHand;
        public float putHandX;
        public float putHandY;
        public int putHandAngle;
        public bool putHandFlip;
        public bool canPutLeg;
        public float putLegX;
        public float putLegY;
        public int putLegAngle;
        public bool canDestroy;

        //人物部件
        public int headId;
        public int hairId;
        public int bodyId;
        public int topsId;
        /// <summary>
        /// AssetBundleManager.GetTopsIcon finds an icon child named by such an int id and returns
        /// null when no child has that name.
        /// </summary>
        public int topsIconId;
        public int pantsId;
        public int shoesId;
        public int browId;
        public int eyeId;
        public int noseId;
        public int mouthId;
        public int featureId;

        public int normalAngle;
        /// <summary>
        /// parentAngleTyes and parentAngles are separate arrays, and nothing in this class keeps
        /// them the same length, so code that pairs them by index has to check both bounds.
        /// </summary>
        public int[] parentAngleTyes;
        public int[] parentAngles;
        public bool clrChildAngle;
        public int childAngle;
        /// <summary>
        /// Color32 stores each channel as a byte from 0 to 255, not as the 0 to 1 floats of Color.
        /// </summary>
        public Color32 hairColor;
        public Color32 bodyColor;
        public Color32 color;
        public string scriptParams;         //脚本参数，各脚本自己解析

        public string[] createIds;          //能创建的物件
        public int createAmount;
        public string[] changeIds;          //能变成的物件
        public int tyreId;
        public int state;
        /// <summary>
        /// parmsKey and parmsVal are also separate arrays with no length check between them.
        /// </summary>
        public string[] parmsKey;
        public string[] parmsVal;
        public bool canFlip;
        public bool canBurn;
        public bool forceStand;
        public bool collForceFront;
        public int floatType;               //在水中浮起的方式
        public float floatWaterHeight;
        public bool dontPutOtherScene;      //不能带到别的地图
        public bool canTouch;
        public bool lockCamera;
        public bool isPoison;
        public int holdType;
    }
}
