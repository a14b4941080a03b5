/*
 * Runs one interactive scene item from its archive record through to saving it again. Init loads
 * the model, finds its platforms and sets scale, facing and position; after that, touch events
 * from outside drive holding, dragging and dropping. While the item is dragged, each frame's
 * overlaps are sorted into lists by layer. On release, CheckColls tries the outcomes in a fixed
 * order: storage box, compose, destroy, body parts, place points, and finally a fall onto a
 * platform or the ground. Items form a parent/child tree through AttachItem and ReleaseAttachItem,
 * which reparent transforms, pass on the layer and re-sort depth along z. Update animates falls,
 * local moves and rotation, and PackData writes the live state back into archiveData.
 */
using System.Collections.Generic;
using Game.Const;
using Game.Core;
using Game.Main.Model;
using Game.Main.View;
using Game.Manager;
using Game.XH;
using SimpleJSON;
using UnityEngine;

namespace Game.Component
{
    /// <summary>
    /// 物件基类：模型、拖拽、放下、挂到别的物件上、深度、声音、特效、存档
    /// The base of every item: its model, dragging and dropping, attaching to other items, depth, sounds, effects and its archive
    /// </summary>
    public class BaseItem : MonoBehaviour
    {
        //挂到父物件上的方式，存档里存数值
        public enum AttachType
        {
            /// <summary>
            /// The values are saved as ints in each child node of the archive, so inserting or
            /// reordering members changes what old archives load as.
            /// </summary>
            None,
            Place,              //放在平台上
            PlacePoint,         //放在放置点上
            StackUp,            //叠起来
            Sit,
            LieLeft,
            LieRight,
            LieCenter,
            LeftHandTake,
            RightHandTake,
            PutHead,
            PutFace,
            PutBody,
            PutLeftHand,
            PutRightHand,
            PutLeftLeg,
            PutRightLeg,
            Wear,
            Pack
        }

        //子物件在父物件的哪一层：Front、Ahead在前面，Behind、Back在后面（Ahead比Front更前，Back比Behind更后）
        public enum DepthType
        {
            /// <summary>
            /// Item config casts placeSortType straight to this enum, so the numeric order must
            /// stay as it is.
            /// </summary>
            Front,
            Ahead,
            Behind,
            Back
        }

        /// <summary>
        /// Selects which animation Update runs for the item; Static means Update leaves its
        /// position alone.
        /// </summary>
        public enum MoveAnimType
        {
            Static,
            FreeFall,
            Move
        }

        /// <summary>
        /// Rotate makes Update ease curAngle toward targetAngle; it switches back to Static once
        /// within half a degree.
        /// </summary>
        public enum RotateAnimType
        {
            Static,
            Rotate
        }

        /// <summary>
        /// AttachItem sends the AttachItem value through OnChildDoThing to the grandparent, with
        /// the newly attached item as the parameter.
        /// </summary>
        public enum ChildDoThingType
        {
            AttachItem,
            Eat
        }

        /// <summary>
        /// Measured in world units from the touch-down point. A touch that moves less than this
        /// stays a click, and TouchUp sends it to TriggerTouchUpEvent instead of dropping the item.
        /// </summary>
        private const float DRAG_START_DIST = 0.1f;         //移动超过这个距离才开始拖拽
        /// <summary>
        /// Added to fallSpeed for each second of falling, in units per second: after half a second
        /// of falling the item moves at 15 units per second.
        /// </summary>
        private const float GRAVITY = 30f;
        /// <summary>
        /// Example: landing at 12 units per second with a rebound pending gives fallSpeed -3.6, so
        /// the item rises, slows under GRAVITY and comes back down. The second landing ends the
        /// fall because needRebound is false by then.
        /// </summary>
        private const float REBOUND = 0.3f;                 //弹起的速度是落地速度的多少/The share of its landing speed it bounces up with
        /// <summary>
        /// Units per second for MoveToLocalPosition, measured in the parent's local space; at 50
        /// frames per second each step is 0.16.
        /// </summary>
        private const float MOVE_SPEED = 8f;
        /// <summary>
        /// Tolerance above the probe point when looking for platforms. A platform top up to 0.05
        /// above the point still counts as below it, so an item resting on a platform finds that
        /// same platform again.
        /// </summary>
        private const float PLATFORM_GAP = 0.05f;

        /// <summary>
        /// Config of this item kind, taken from the archive record in Init; nearly every rule here
        /// (drag, angles, sounds, what it accepts) reads from it.
        /// </summary>
        public ItemData itemData;
        /// <summary>
        /// The saved record of this item. Init reads it; PackData, attaching and layer changes
        /// write into it; its index names the item in remove events and child nodes.
        /// </summary>
        public ItemArchiveData archiveData;
        /// <summary>
        /// Instantiated under this transform in Init. Flipping, point lookups, visibility and
        /// place-point searches act on the model rather than on the item root.
        /// </summary>
        public Transform model;
        /// <summary>
        /// The BoxCollider2D on the model root, used as the overlap box while dragging; it is null
        /// if the model prefab has none.
        /// </summary>
        public BoxCollider2D coll;
        public Transform frontMask;
        public Transform backMask;
        /// <summary>
        /// Gathered at any depth under the model; FindPlatform and GetPlatformUnder read the
        /// BoxCollider2D on each entry.
        /// </summary>
        public List<Transform> platforms;                   //模型里的平台（层10），没有时为null
        /// <summary>
        /// Created in Init. It holds the depthType and the front and back thicknesses that
        /// SortChilds uses.
        /// </summary>
        public DepthSystem depthSystem;

        /// <summary>
        /// Set only by AttachItem and cleared by ReleaseAttachItem; IsSelfOrAncestor and
        /// ParentIsCharacter walk this link upward.
        /// </summary>
        public BaseItem parentItem;
        /// <summary>
        /// How this item hangs on parentItem; it is None once released.
        /// </summary>
        public AttachType attachType;
        /// <summary>
        /// Kept in attach order: SortChilds stacks children of the same DepthType in this order,
        /// and PackData saves it the same way.
        /// </summary>
        public List<BaseItem> childItems = new List<BaseItem>();
        public Transform placePoint;                        //占用的父物件放置点
        public bool saveChildNodesData = true;              //是否存子物件的关系

        public bool isDrag;                                 //按住（能拖的物件）/Held by the finger (an item that can be dragged)
        public bool dragStarted;                            //按住后已经动了/It has moved since it was held
        /// <summary>
        /// Kept equal to storageBoxColls being non-empty by OnTriggerExit2D and ClearColls.
        /// </summary>
        public bool isInSBArea;                             //拖到储物间上面
        /// <summary>
        /// These four lists are filled by OnTriggerEnter2D according to the hit's layer while
        /// dragging. CheckColls reads them once on release, and ClearColls empties them afterwards.
        /// </summary>
        public List<ColliderData> itemColls = new List<ColliderData>();
        public List<ColliderData> itemCompColls = new List<ColliderData>();
        public List<ColliderData> platformColls = new List<ColliderData>();
        public List<ColliderData> storageBoxColls = new List<ColliderData>();

        /// <summary>
        /// StartDrag and AttachItem set this to Static, which cuts off any fall or move that is
        /// still running.
        /// </summary>
        public MoveAnimType moveAnimType;
        /// <summary>
        /// World-space target of a free fall; PackData saves this instead of the current position
        /// while the item is still falling.
        /// </summary>
        public Vector3 moveEndPoint;
        public bool needRebound;
        public RotateAnimType rotateAnimType;
        /// <summary>
        /// Update eases curAngle toward targetAngle and writes it to the local z rotation.
        /// </summary>
        public float curAngle;
        public float targetAngle;
        /// <summary>
        /// The model's local offset as read in Init, which is the prefab's own offset.
        /// </summary>
        public float curModelOffsetX;
        public float curModelOffsetY;

        /// <summary>
        /// Pooled drag effect, or null when none is playing; LateUpdate keeps it on the item.
        /// </summary>
        public Transform dragEfc;
        public bool inWater;
        /// <summary>
        /// The height most recently passed to InWater or SetShaderWaterHeight.
        /// </summary>
        public float waterHeight;
        public float targetTiltAngle;
        public Transform waterLine;

        /// <summary>
        /// True between TouchDown and TouchUp; TouchMove ignores events at any other time.
        /// </summary>
        protected bool isTouchDown;
        protected Vector2 touchDownPos;
        /// <summary>
        /// Item position minus the touch point at touch-down, so the spot that was grabbed stays
        /// under the finger.
        /// </summary>
        protected Vector3 dragOffset;
        /// <summary>
        /// The place point most recently taken by a child. GetPlacePoint returns it first, and
        /// ReleaseAttachItem clears it once no child sits there.
        /// </summary>
        private Transform lastPlacePoint;
        private AudioPlayer audioPlayer;
        /// <summary>
        /// A looped player kept apart from audioPlayer, so the drag sound can be stopped without
        /// cutting off other sounds of the item.
        /// </summary>
        private AudioPlayer dragAudioPlayer;
        /// <summary>
        /// Positive means moving down; it goes negative for the single rebound.
        /// </summary>
        private float fallSpeed;
        /// <summary>
        /// Start of the current fall leg; Update interpolates x between it and moveEndPoint.x as
        /// the item drops.
        /// </summary>
        private float fallStartY;
        private float fallStartX;
        /// <summary>
        /// Local-space target for Move; z is copied from the current local z, so only x and y
        /// change.
        /// </summary>
        private Vector3 moveLocalTarget;
        /// <summary>
        /// The overlap set from the previous UpdateTriggers call; comparing it with the new set
        /// gives the enter and exit events.
        /// </summary>
        private List<Collider2D> triggerColls = new List<Collider2D>();

        public BaseItem()
        {
        }

        /// <summary>
        /// Must run before anything else touches the item, because it creates depthSystem and
        /// model, which the touch, drop, attach and depth code all read.
        /// </summary>
        public virtual void Init(ItemArchiveData data)
        {
            this.archiveData = data;
            this.itemData = data.itemData;
            this.depthSystem = new DepthSystem(this);

            GameObject prefab = Resources.Load<GameObject>(PathConst.MODEL + this.itemData.model);
            GameObject go;
            if (prefab != null)
            {
                go = Object.Instantiate(prefab);
            }
            else
            {
                // Without a prefab, an empty object with a BoxCollider2D becomes the model, so
                // coll is still set and dragging and overlaps keep working.
                Trace.LogError("模型不存在/No model " + this.itemData.model);
                go = new GameObject();
                go.AddComponent<BoxCollider2D>();
            }
            go.name = "Model";
            this.model = go.transform;
            // Passing false keeps the prefab's local position, rotation and scale relative to the
            // item, which is why the model offsets read next are the prefab's own.
            this.model.SetParent(this.transform, false);
            go.SetActive(true);
            // Only the model root is put on the ITEM layer. Children keep their prefab layers,
            // which InitPlatforms relies on to find platform nodes.
            go.layer = LayerConst.ITEM;
            this.coll = go.GetComponent<BoxCollider2D>();
            this.curModelOffsetX = this.model.localPosition.x;
            this.curModelOffsetY = this.model.localPosition.y;
            this.frontMask = this.model.Find("FrontMask");
            this.backMask = this.model.Find("BackMask");
            //模型里的RootMask是物件自己的遮罩，不跟模型动/A model's RootMask is the item's own Mask: it stays when the model moves
            Transform rootMask = this.model.Find("RootMask");
            // Reparenting with true keeps its world position, so later model moves or flips leave
            // this mask in place.
            if (rootMask != null)
            {
                rootMask.name = "Mask";
                rootMask.SetParent(this.transform, true);
            }
            this.InitPlatforms(this.model);

            // A non-positive configured scale means 1. Example: scale 0 gives (1,1,1) and scale
            // 1.5 gives (1.5,1.5,1); ResetLocalScale applies the same rule.
            float scale = this.itemData.scale > 0f ? this.itemData.scale : 1f;
            this.transform.localScale = new Vector3(scale, scale, 1f);
            // Facing is stored as the sign of dirX and applied by mirroring the model's x scale,
            // the same way FlipHorizontal does it.
            if (data.dirX < 0)
            {
                this.model.SetLocalScaleXY(-this.model.localScale.x, this.model.localScale.y);
            }
            Vector3 pos = new Vector3(data.x, data.y, this.transform.position.z);
            // Storage-box positions are saved relative to the camera, so the camera position is
            // added back. Example: saved (2,1) with the camera at (10,0) places the item at
            // (12,1).
            if (data.layer == GameConst.LAYER_STORAGE_BOX)
            {
                pos += Singleton<CameraManager>.Instance.cameraTrans.position;
            }
            this.transform.position = new Vector3(pos.x, pos.y, this.transform.position.z);
            // The angle is set in local space, so it is relative to whatever parent the item later
            // gets.
            this.transform.localEulerAngles = new Vector3(0f, 0f, this.itemData.normalAngle);
        }

        //平台：模型里层为10的节点
        private void InitPlatforms(Transform t)
        {
            // Depth-first over the whole subtree, so platforms nested inside other nodes are found
            // too; the list stays null when there are none.
            for (int i = 0; i < t.childCount; i++)
            {
                Transform child = t.GetChild(i);
                if (child.gameObject.layer == LayerConst.PLATFORM)
                {
                    if (this.platforms == null)
                    {
                        this.platforms = new List<Transform>();
                    }
                    this.platforms.Add(child);
                }
                this.InitPlatforms(child);
            }
        }

        //场景建好、所有物件都挂好之后调用
        public virtual void ResetState()
        {
        }

        //离开父物件时部件回到原来的状态（人物：站着）/Its parts go back to their first state when it leaves its parent (a character: standing)
        protected virtual void ResetComponentState()
        {
        }

        #region 触摸/Touch

        /// <summary>
        /// isDrag here only means a draggable item is being held, even before it moves; the click
        /// sound plays on every touch-down.
        /// </summary>
        public virtual void TouchDown(TouchEventData touchEventData)
        {
            this.isTouchDown = true;
            this.touchDownPos = touchEventData.curPos;
            // Example: item at (2,3) touched at (2.5,3) gives an offset of (-0.5,0); if the finger
            // then moves to (4,3), the item goes to (3.5,3).
            this.dragOffset = this.transform.position - (Vector3)touchEventData.curPos;
            this.isDrag = this.itemData.canDrag;
            this.PlayClickSound();
        }

        public virtual void TouchMove(TouchEventData touchEventData)
        {
            if (!this.isTouchDown)
            {
                return;
            }
            // Until dragging has begun, each move is tested against canDrag and the distance from
            // the touch-down point; once StartDrag has run, the test is skipped.
            if (!this.dragStarted)
            {
                if (!this.itemData.canDrag || Vector2.Distance(this.touchDownPos, touchEventData.curPos) < DRAG_START_DIST)
                {
                    return;
                }
                this.StartDrag();
            }
            Vector3 pos = (Vector3)touchEventData.curPos + this.dragOffset;
            // z is forced to the drag depth on every move, whatever depth sorting did before.
            this.transform.position = new Vector3(pos.x, pos.y, ZAxisConst.DRAG_ITEM);
            // Depth is re-sorted after each move so the item's attached children keep their z
            // order relative to it.
            this.depthSystem.SortBaseNode();
            this.OnMove();
        }

        /// <summary>
        /// Order matters on release: StopDrag refreshes the overlaps one last time, CheckColls acts
        /// on them, a second UpdateTriggers (now with dragStarted false) sends exits for
        /// everything, and ClearColls empties the lists.
        /// </summary>
        public virtual void TouchUp(TouchEventData touchEventData)
        {
            this.isTouchDown = false;
            if (this.dragStarted)
            {
                this.StopDrag();
                // CheckColls has to come before the second UpdateTriggers, because that call
                // empties the overlap lists through exit events.
                this.CheckColls();
                this.UpdateTriggers();
                this.ClearColls();
                this.depthSystem.SortBaseNode();
            }
            else
            {
                // A touch that never started a drag is treated as a plain tap and handed to
                // TriggerTouchUpEvent.
                this.isDrag = false;
                this.TriggerTouchUpEvent();
            }
        }

        //抬起时手指还在这个物件上
        public virtual void TouchUpOnSameItem(TouchEventData touchEventData)
        {
        }

        //快速点击
        public virtual void QuicklyTouch(TouchEventData touchEventData)
        {
            this.PlayQuicklyClickSound();
        }

        //没有拖动的抬起
        public virtual void TriggerTouchUpEvent()
        {
        }

        protected virtual void OnMove()
        {
        }

        /// <summary>
        /// The item is released from its parent first, so it leaves the tree before being brought
        /// to front. AttachItem refuses items that still have a parent, so this release is also
        /// what lets the item attach elsewhere on drop.
        /// </summary>
        private void StartDrag()
        {
            this.isDrag = true;
            this.dragStarted = true;
            // Stopping any running fall or move keeps Update from fighting the finger.
            this.moveAnimType = MoveAnimType.Static;
            if (this.parentItem != null)
            {
                this.parentItem.ReleaseAttachItem(this);
            }
            Singleton<Scene>.Instance.BringToFront(this);
            this.transform.SetZ(ZAxisConst.DRAG_ITEM);
            this.PlayDragRotateAnim(true);
            this.PlayDragSound();
            this.PlayDragEffect();
            // Runs the first overlap check at once, without waiting for the next Update.
            this.UpdateTriggers();
        }

        private void StopDrag()
        {
            // This last refresh runs while dragStarted is still true, so the lists match the drop
            // point when CheckColls reads them.
            this.UpdateTriggers();
            this.isDrag = false;
            this.dragStarted = false;
            this.PlayDragRotateAnim(false);
            this.StopDragSound();
            this.StopDragEffect();
        }

        //拖拽时转到拖拽角度
        public void PlayDragRotateAnim(bool val)
        {
            // While dragged, the item turns to the configured drag angle; when dropped, it turns
            // to the angle for its current parent.
            this.RotateToAngle(val ? this.itemData.dragAngle : this.CalculateAngle());
        }

        public void RotateToAngle(int angle)
        {
            // Easing starts from the current local z angle, so a rotation that is cut off picks up
            // from wherever it stopped.
            this.curAngle = this.transform.localEulerAngles.z;
            this.targetAngle = angle;
            this.rotateAnimType = RotateAnimType.Rotate;
        }

        /// <summary>
        /// Picks the angle for the current parent. First comes a per-parent-type override, then the
        /// parent's shared child angle, then normalAngle. Example: parentAngleTyes [3,5] and
        /// parentAngles [10,-20] under a parent of type 5 gives -20.
        /// </summary>
        protected virtual int CalculateAngle()
        {
            if (this.parentItem != null)
            {
                ItemData data = this.parentItem.itemData;
                if (this.itemData.parentAngleTyes != null && this.itemData.parentAngles != null)
                {
                    // The two arrays are paired by index and read only up to the shorter one; the
                    // first matching type wins.
                    for (int i = 0; i < this.itemData.parentAngleTyes.Length && i < this.itemData.parentAngles.Length; i++)
                    {
                        if (this.itemData.parentAngleTyes[i] == data.type)
                        {
                            return this.itemData.parentAngles[i];
                        }
                    }
                }
                // A parent with clrChildAngle gives every child not matched above the same
                // childAngle.
                if (data.clrChildAngle)
                {
                    return data.childAngle;
                }
            }
            return this.itemData.normalAngle;
        }

        #endregion

        #region 碰撞/Triggers

        //拖拽时每帧检查碰到的东西，不拖时全部离开/While dragged: what it overlaps, each frame; when not, everything exits
        private void UpdateTriggers()
        {
            // Rebuilt on every call. It stays empty when the item is not being dragged or its
            // collider is off, which turns the comparison below into exits for everything.
            List<Collider2D> now = new List<Collider2D>();
            if (this.dragStarted && this.coll != null && this.coll.enabled)
            {
                Bounds b = this.coll.bounds;
                int mask = (1 << LayerConst.ITEM) | (1 << LayerConst.PLATFORM_CHECK_AREA) | (1 << LayerConst.ITEM_COMPONENT) | (1 << LayerConst.STORAGE_BOX);
                // The collider's bounds are a world-space axis-aligned box, so the query uses
                // angle 0.
                Collider2D[] hits = Physics2D.OverlapBoxAll(b.center, b.size, 0f, mask);
                for (int i = 0; i < hits.Length; i++)
                {
                    // Hits on this item, or on any item attached below it, are skipped, so carried
                    // children never count as drop targets.
                    if (!this.IsOwnCollider(hits[i]))
                    {
                        now.Add(hits[i]);
                    }
                }
            }
            // Walks backwards because of RemoveAt. Exits are sent before enters. A collider
            // destroyed in the meantime compares equal to null in Unity and gets no exit call.
            for (int i = this.triggerColls.Count - 1; i >= 0; i--)
            {
                Collider2D c = this.triggerColls[i];
                if (!now.Contains(c))
                {
                    this.triggerColls.RemoveAt(i);
                    if (c != null)
                    {
                        this.OnTriggerExit2D(c);
                    }
                }
            }
            // Only overlaps that were not in the previous set raise an enter, so each overlap
            // enters once per contact.
            for (int i = 0; i < now.Count; i++)
            {
                if (!this.triggerColls.Contains(now[i]))
                {
                    this.triggerColls.Add(now[i]);
                    this.OnTriggerEnter2D(now[i]);
                }
            }
        }

        private bool IsOwnCollider(Collider2D c)
        {
            // True when the hit's item is this one or one of its descendants, because the walk
            // goes up from the hit item looking for this.
            BaseItem item = c.GetComponentInParent<BaseItem>();
            return item != null && item.IsSelfOrAncestor(this);
        }

        //item是自己或自己的父物件（一直往上）/item is this or one of its parents
        private bool IsSelfOrAncestor(BaseItem item)
        {
            // Walks from this item up through every parent; item matches if it is this or any
            // ancestor.
            for (BaseItem p = this; p != null; p = p.parentItem)
            {
                if (p == item)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Called from UpdateTriggers for each new overlap; the hit's layer decides which list it
        /// joins.
        /// </summary>
        protected virtual void OnTriggerEnter2D(Collider2D collision)
        {
            int layer = collision.gameObject.layer;
            if (layer == LayerConst.ITEM)
            {
                BaseItem item = collision.GetComponentInParent<BaseItem>();
                if (item != null)
                {
                    ColliderData data = new ColliderData(collision, item);
                    this.itemColls.Add(data);
                    this.OnItemTriggerEnter(data);
                }
            }
            else if (layer == LayerConst.ITEM_COMPONENT)
            {
                ItemComponentTrigger trigger = collision.GetComponent<ItemComponentTrigger>();
                if (trigger != null && trigger.owner != null)
                {
                    ColliderData data = new ColliderData(collision, trigger);
                    this.itemCompColls.Add(data);
                    // Leg triggers get no callback here. For the other parts, the part's own enter
                    // callback runs before this item's hook.
                    if (!IsLegTrigger(trigger) && trigger.OnEnterCollision != null)
                    {
                        trigger.OnEnterCollision(this, trigger);
                    }
                    this.OnItemCompTriggerEnter(data);
                }
            }
            else if (layer == LayerConst.PLATFORM_CHECK_AREA)
            {
                BaseItem item = collision.GetComponentInParent<BaseItem>();
                if (item != null)
                {
                    this.platformColls.Add(new ColliderData(collision, item));
                }
            }
            else if (layer == LayerConst.STORAGE_BOX)
            {
                // Storage-box entries carry no item, only the collider, and any one of them marks
                // the item as over the storage box.
                this.storageBoxColls.Add(new ColliderData(collision, (BaseItem)null));
                this.isInSBArea = true;
            }
        }

        protected virtual void OnTriggerExit2D(Collider2D collision)
        {
            // The collider is looked up in every list, and only the list that held it raises a
            // hook; isInSBArea is recomputed at the end.
            ColliderData data = RemoveColl(this.itemColls, collision);
            if (data != null)
            {
                this.OnItemTriggerExit(data);
            }
            data = RemoveColl(this.itemCompColls, collision);
            if (data != null)
            {
                if (!IsLegTrigger(data.trigger) && data.trigger.OnExitCollision != null)
                {
                    data.trigger.OnExitCollision(this, data.trigger);
                }
                this.OnItemCompTriggerExit(data);
            }
            RemoveColl(this.platformColls, collision);
            RemoveColl(this.storageBoxColls, collision);
            this.isInSBArea = this.storageBoxColls.Count > 0;
        }

        //腿的触发由ItemComponentTrigger自己检查/The legs check their triggers themselves (ItemComponentTrigger)
        private static bool IsLegTrigger(ItemComponentTrigger trigger)
        {
            return trigger.type == ItemComponentTrigger.Type.LeftLeg || trigger.type == ItemComponentTrigger.Type.RightLeg;
        }

        /// <summary>
        /// Removes and returns the first entry for the collider, or null when the list does not
        /// hold it.
        /// </summary>
        private static ColliderData RemoveColl(List<ColliderData> list, Collider2D collision)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].coll == collision)
                {
                    ColliderData data = list[i];
                    list.RemoveAt(i);
                    return data;
                }
            }
            return null;
        }

        /// <summary>
        /// Resets all overlap state without sending exits; TouchUp calls it only after the exits
        /// have already been sent.
        /// </summary>
        private void ClearColls()
        {
            this.triggerColls.Clear();
            this.itemColls.Clear();
            this.itemCompColls.Clear();
            this.platformColls.Clear();
            this.storageBoxColls.Clear();
            this.isInSBArea = false;
        }

        /// <summary>
        /// Empty hooks for subclasses, called with the same ColliderData that was added to or
        /// removed from the list.
        /// </summary>
        protected virtual void OnItemTriggerEnter(ColliderData collData)
        {
        }

        protected virtual void OnItemTriggerExit(ColliderData collData)
        {
        }

        protected virtual void OnItemCompTriggerEnter(ColliderData collData)
        {
        }

        protected virtual void OnItemCompTriggerExit(ColliderData collData)
        {
        }

        #endregion

        #region 放下/Drop

        //拖拽结束：储物间、组合、销毁、人物部件、放置点、平台，都不是就掉下去
        protected virtual void CheckColls()
        {
            // Outcomes are tried in order and the first that succeeds ends the drop: script hook,
            // storage box, leaving the box, compose, destroy, eat or attach to a part, place
            // point, script hook, and finally a fall.
            if (this.ScriptCheckCollsStart())
            {
                return;
            }
            // Over the storage box, the item goes into it whatever else it overlaps. Children that
            // may not leave the scene are dropped back out.
            if (this.storageBoxColls.Count > 0)
            {
                Singleton<Scene>.Instance.AttachItemToLayer(this, GameConst.LAYER_STORAGE_BOX);
                this.CheckDontPutOtherSceneItem();
                return;
            }
            // Dropped outside the box while still on the box layer, the item first returns to the
            // scene layer, so the same-layer filter in FindPlatform then matches scene items.
            if (this.archiveData.layer == GameConst.LAYER_STORAGE_BOX)
            {
                Singleton<Scene>.Instance.AttachItemToLayer(this, GameConst.LAYER_SCENE);
            }
            if (this.CheckCompose() || this.CheckDestroy())
            {
                return;
            }
            // For each part trigger, eating is checked before attaching, so food at a mouth is
            // eaten rather than held.
            for (int i = 0; i < this.itemCompColls.Count; i++)
            {
                ItemComponentTrigger trigger = this.itemCompColls[i].trigger;
                if (this.CheckEat(trigger))
                {
                    return;
                }
                // Attaching needs a callback on the part, CanPutOn to pass, and a non-null result
                // from the callback.
                if (trigger.OnAttachItem != null && this.CanPutOn(trigger) && trigger.OnAttachItem(this, trigger) != null)
                {
                    this.MoveToPutPosition();
                    return;
                }
            }
            for (int i = 0; i < this.platformColls.Count; i++)
            {
                BaseItem item = this.platformColls[i].item;
                // Only parents configured to place by point are tried here; AttachItem is called
                // with updatePosition false so the item can fall to the point instead of jumping.
                if (item.itemData.placeAttachType == GameConst.ATTACH_TYPE_POINT && item.CanPlacePoint(this)
                    && item.AttachItem(this, (DepthType)item.itemData.placeSortType, AttachType.PlacePoint, false))
                {
                    // GetPlacePoint returns the point just taken, because AttachItem has stored it
                    // in lastPlacePoint.
                    this.FreeFall(this.transform.position, item.GetPlacePoint().position, true);
                    return;
                }
            }
            if (this.ScriptCheckCollsEnd())
            {
                return;
            }
            // Nothing took the item, so it falls from where it was let go onto a platform below or
            // onto the ground.
            this.DropDown(this.transform.position, true);
        }

        //部件收哪些物件：头戴canPutHead、脸canPutFace、身体canPutBody、手拿canHold或戴canPutHand、腿canPutLeg
        //Which items a part takes: head canPutHead, face canPutFace, body canPutBody, hand canHold or canPutHand, leg canPutLeg
        private bool CanPutOn(ItemComponentTrigger trigger)
        {
            // Each part needs both the item's flag and the owner's consent, except legs, which
            // check only the item's flag. Any other part type, such as Mouth, passes.
            BaseItem owner = trigger.owner;
            switch (trigger.type)
            {
                case ItemComponentTrigger.Type.Head:
                    return this.itemData.canPutHead && owner.CanPutHead();
                case ItemComponentTrigger.Type.Face:
                    return this.itemData.canPutFace && owner.CanPutFace();
                case ItemComponentTrigger.Type.Body:
                    return this.itemData.canPutBody && owner.CanPutBody();
                case ItemComponentTrigger.Type.LeftHand:
                case ItemComponentTrigger.Type.RightHand:
                    return (this.itemData.canHold || this.itemData.canPutHand) && owner.CanPutHand();
                case ItemComponentTrigger.Type.LeftLeg:
                case ItemComponentTrigger.Type.RightLeg:
                    return this.itemData.canPutLeg;
            }
            return true;
        }

        //挂到部件上之后移到配置的位置/Once on a part, it moves to its spot there from the config
        private void MoveToPutPosition()
        {
            // Uses the attachType that the part's attach callback left on this item; other attach
            // types do not move the item. Coordinates are local to the new parent transform.
            ItemData data = this.itemData;
            switch (this.attachType)
            {
                case AttachType.LeftHandTake:
                case AttachType.RightHandTake:
                    this.MoveToLocalPosition(new Vector3(data.holdX, data.holdY));
                    break;
                case AttachType.PutHead:
                    this.MoveToLocalPosition(new Vector3(data.putHeadX, data.putHeadY));
                    break;
                case AttachType.PutFace:
                    this.MoveToLocalPosition(new Vector3(data.putFaceX, data.putFaceY));
                    break;
                case AttachType.PutBody:
                    this.MoveToLocalPosition(new Vector3(data.putBodyX, data.putBodyY));
                    break;
                case AttachType.PutLeftHand:
                case AttachType.PutRightHand:
                    this.MoveToLocalPosition(new Vector3(data.putHandX, data.putHandY));
                    break;
                case AttachType.PutLeftLeg:
                case AttachType.PutRightLeg:
                    this.MoveToLocalPosition(new Vector3(data.putLegX, data.putLegY));
                    break;
            }
        }

        //吃的东西放到人物嘴上：吃掉/Food dropped at a character's mouth is eaten
        private bool CheckEat(ItemComponentTrigger trigger)
        {
            // The trigger must be a mouth, its owner must be a CharacterItem, this item must be
            // edible and the character must be able to eat right now.
            CharacterItem character = trigger.owner as CharacterItem;
            if (trigger.type != ItemComponentTrigger.Type.Mouth || character == null || !this.CanEat() || !character.CanEatThings())
            {
                return false;
            }
            character.EatThings(this);
            // The remove event carries this item's archive index.
            GlobalEventSystem.Fire(new BaseEvent("game.remove_item", this.archiveData.index));
            return true;
        }

        /// <summary>
        /// Returning true from this hook or the next one ends CheckColls at that point, so a
        /// subclass can take over a drop entirely.
        /// </summary>
        protected virtual bool ScriptCheckCollsStart()
        {
            return false;
        }

        protected virtual bool ScriptCheckCollsEnd()
        {
            return false;
        }

        //组合：放到配置里能组合的物件上，两个变成一个新的
        private bool CheckCompose()
        {
            // A null list means this item has no recipes. A pair matches in either order; example:
            // recipe id1 4, id2 7, id3 9 and an item of id 7 dropped on an item of id 4 turns the
            // target into id 9.
            List<ComposeData> composes = Singleton<SceneModel>.Instance.GetComposeData(this.itemData.id);
            if (composes == null)
            {
                return false;
            }
            for (int i = 0; i < this.itemColls.Count; i++)
            {
                BaseItem target = this.itemColls[i].item;
                for (int j = 0; j < composes.Count; j++)
                {
                    ComposeData data = composes[j];
                    if ((data.id1 == this.itemData.id && data.id2 == target.itemData.id) || (data.id2 == this.itemData.id && data.id1 == target.itemData.id))
                    {
                        // The target's position, parent, depth and attach type are taken before
                        // ChangeItem replaces it, so the new item can take its place.
                        Vector3 pos = target.transform.position;
                        BaseItem parent = target.parentItem;
                        DepthType depthType = target.depthSystem.depthType;
                        AttachType type = target.attachType;
                        BaseItem item = Singleton<Scene>.Instance.ChangeItem(target, data.id3);
                        if (item == null)
                        {
                            // When ChangeItem gives nothing, false lets CheckColls go on to
                            // CheckDestroy.
                            return false;
                        }
                        GlobalEventSystem.Fire(new BaseEvent("game.remove_item", this.archiveData.index));
                        // The new item is attached to the old parent the same way as the target
                        // was; with no parent, or if the parent refuses, it falls from the
                        // target's old position instead.
                        if (parent == null || !parent.AttachItem(item, depthType, type, true))
                        {
                            item.DropDown(pos, true);
                        }
                        Singleton<AudioManager>.Instance.PlaySound(AudioConst.EXPLODE);
                        Singleton<EffectManager>.Instance.ShowEffect(PathConst.EFFECT + EffectConst.EXPLODE_1, pos + new Vector3(0f, 0.4f, -0.01f), 1f);
                        return true;
                    }
                }
            }
            return false;
        }

        //销毁：放到能销毁东西的物件（垃圾桶）上
        private bool CheckDestroy()
        {
            for (int i = 0; i < this.itemColls.Count; i++)
            {
                BaseItem target = this.itemColls[i].item;
                // Only an item with no children can be destroyed; the first overlapped target that
                // accepts it wins.
                if (this.childItems.Count == 0 && target.CanDestroyItem(this))
                {
                    target.PlayDestroyShakeAnim();
                    Singleton<EffectManager>.Instance.ShowEffect(PathConst.EFFECT + EffectConst.EXPLODE_1, target.GetDestroyPoint().position, 1f);
                    GlobalEventSystem.Fire(new BaseEvent("game.remove_item", this.archiveData.index));
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 从pos往下掉：下面有接受它的平台就放在平台上，否则掉到地面
        /// Falls from pos onto the highest platform below that takes it, else to the ground
        /// </summary>
        public void DropDown(Vector3 pos, bool checkPlatform)
        {
            // An item attached in any way other than Place stays where it is; an item lying on a
            // platform is released first so it can fall.
            if (this.parentItem != null && this.attachType != AttachType.Place)
            {
                return;
            }
            if (this.parentItem != null)
            {
                this.parentItem.ReleaseAttachItem(this);
            }
            // The start point is raised to ground level first, so the fall never starts below the
            // ground.
            float y = Singleton<Scene>.Instance.GetGroundY();
            if (pos.y < y)
            {
                pos.y = y;
            }
            if (checkPlatform)
            {
                BaseItem owner;
                // The owner must accept the attach for the platform to be used; otherwise y stays
                // at ground level.
                Transform platform = this.FindPlatform(pos, LayerConst.PLATFORM, null, out owner);
                if (platform != null && owner.AttachItem(this, (DepthType)owner.itemData.placeSortType, AttachType.Place, false))
                {
                    y = PlatformTop(platform);
                }
            }
            // Example: ground at -3, pos (1,2), platforms spanning x 1 with tops 0.5, 2.03 and 3:
            // the top at 2.03 is within the gap and the highest, so the item falls to 2.03.
            this.FreeFall(pos, new Vector3(pos.x, y, pos.z), true);
        }

        /// <summary>
        /// 找pos下面层为layer的平台（只在target里找，target为空时找所有物件的）；checkAbove：也找上面的；checkX：落点用pos的x
        /// Finds the platform on layer below pos (only target when given); checkAbove: above too; checkX: keep pos.x
        /// </summary>
        public PlacePointData CheckPlatform(Vector3 pos, int layer, Transform target, bool checkAbove, bool checkX, float offsetY)
        {
            // checkAbove raises the probe 100 units, so platforms up to about 100 above pos also
            // count. The result has found false and pos unchanged when nothing is hit.
            BaseItem owner;
            Transform platform = this.FindPlatform(pos + new Vector3(0f, checkAbove ? 100f : 0f), layer, target, out owner);
            if (platform == null)
            {
                return new PlacePointData(false, pos);
            }
            // y is the platform top plus offsetY; x is either pos.x or the platform's own x.
            return new PlacePointData(true, new Vector2(checkX ? pos.x : platform.position.x, PlatformTop(platform) + offsetY));
        }

        /// <summary>
        /// Returns the platform with the highest top whose x span contains pos.x and whose top is
        /// no higher than pos.y plus PLATFORM_GAP, together with its item in owner.
        /// </summary>
        private Transform FindPlatform(Vector3 pos, int layer, Transform target, out BaseItem owner)
        {
            owner = null;
            Transform best = null;
            float bestY = float.MinValue;
            List<BaseItem> items = Singleton<Scene>.Instance.items;
            for (int i = 0; i < items.Count; i++)
            {
                BaseItem item = items[i];
                // Skipped: items without platforms, this item or its descendants, items being
                // dragged, items on another archive layer, and items that refuse this one.
                if (item == null || item.platforms == null || item.IsSelfOrAncestor(this) || item.isDrag
                    || item.archiveData.layer != this.archiveData.layer || !item.CanPlaceOnPlatform(this))
                {
                    continue;
                }
                for (int j = 0; j < item.platforms.Count; j++)
                {
                    Transform p = item.platforms[j];
                    BoxCollider2D c = p.GetComponent<BoxCollider2D>();
                    // With a target, only that platform counts; each platform must also be on the
                    // requested layer, have an enabled BoxCollider2D and be active.
                    if ((target != null && p != target) || p.gameObject.layer != layer || c == null || !c.enabled || !p.gameObject.activeInHierarchy)
                    {
                        continue;
                    }
                    Bounds b = c.bounds;
                    float top = b.max.y;
                    if (pos.x >= b.min.x && pos.x <= b.max.x && top <= pos.y + PLATFORM_GAP && top > bestY)
                    {
                        best = p;
                        bestY = top;
                        owner = item;
                    }
                }
            }
            return best;
        }

        /// <summary>
        /// Reads the top edge of the platform's BoxCollider2D; FindPlatform only returns platforms
        /// that have one.
        /// </summary>
        private static float PlatformTop(Transform platform)
        {
            return platform.GetComponent<BoxCollider2D>().bounds.max.y;
        }

        //自己的平台里在pos下面最高的一个
        private Transform GetPlatformUnder(Vector3 pos)
        {
            // Uses the same below-and-within-x rule as FindPlatform, but only on this item's own
            // platforms and without the layer or enabled checks.
            Transform best = null;
            float bestY = float.MinValue;
            for (int i = 0; this.platforms != null && i < this.platforms.Count; i++)
            {
                BoxCollider2D c = this.platforms[i].GetComponent<BoxCollider2D>();
                if (c == null)
                {
                    continue;
                }
                Bounds b = c.bounds;
                if (pos.x >= b.min.x && pos.x <= b.max.x && b.max.y <= pos.y + PLATFORM_GAP && b.max.y > bestY)
                {
                    best = this.platforms[i];
                    bestY = b.max.y;
                }
            }
            return best;
        }

        public Transform GetPlatform()
        {
            // The first platform in the depth-first order of InitPlatforms, or null.
            return this.platforms != null && this.platforms.Count > 0 ? this.platforms[0] : null;
        }

        //自由落体，从from掉到to
        public void FreeFall(Vector3 from, Vector3 to, bool needRebound)
        {
            // x and y jump to from at once and z is kept; Update then animates the drop to to.
            this.transform.position = new Vector3(from.x, from.y, this.transform.position.z);
            this.moveEndPoint = to;
            this.needRebound = needRebound;
            this.fallSpeed = 0f;
            this.fallStartX = from.x;
            this.fallStartY = from.y;
            this.moveAnimType = MoveAnimType.FreeFall;
            this.RotateToAngle(this.CalculateAngle());
            // A target less than 0.001 below from, or above it, ends the fall at once and snaps
            // the item to the target.
            if (from.y - to.y < 0.001f)
            {
                this.FreeFallEnd();
            }
        }

        private void FreeFallEnd()
        {
            this.moveAnimType = MoveAnimType.Static;
            Vector3 pos = this.transform.position;
            // Snaps exactly onto the end point, since the last frame of the fall can overshoot it.
            this.transform.position = new Vector3(this.moveEndPoint.x, this.moveEndPoint.y, pos.z);
            this.SetArchiveDataPosition(this.transform.position);
            this.FreeFallComplete();
        }

        protected virtual void FreeFallComplete()
        {
        }

        //移动到父节点下的位置
        public void MoveToLocalPosition(Vector3 pos)
        {
            // z is taken from the current local z, so a Move never changes depth.
            this.moveLocalTarget = new Vector3(pos.x, pos.y, this.transform.localPosition.z);
            this.moveAnimType = MoveAnimType.Move;
        }

        public bool IsStatic()
        {
            // True only when the item is neither held nor animating its position; rotation is not
            // checked.
            return !this.isDrag && this.moveAnimType == MoveAnimType.Static;
        }

        private void Update()
        {
            // Overlaps are refreshed each frame only while a drag is in progress.
            if (this.dragStarted)
            {
                this.UpdateTriggers();
            }
            if (this.moveAnimType == MoveAnimType.FreeFall)
            {
                this.fallSpeed += GRAVITY * Time.deltaTime;
                Vector3 pos = this.transform.position;
                float y = pos.y - this.fallSpeed * Time.deltaTime;
                // The first time the fall reaches the end point with a rebound pending, the item
                // bounces; the next time it does, the fall ends.
                if (y <= this.moveEndPoint.y && this.needRebound)
                {
                    //落地弹起一次/It bounces once on landing
                    this.needRebound = false;
                    this.fallSpeed = -this.fallSpeed * REBOUND;
                    this.fallStartX = this.moveEndPoint.x;
                    this.transform.position = new Vector3(this.moveEndPoint.x, this.moveEndPoint.y, pos.z);
                }
                else if (y <= this.moveEndPoint.y)
                {
                    this.FreeFallEnd();
                }
                else
                {
                    // x follows the share of the height already fallen. Example: from y 5 to y 1,
                    // at y 3 t is 0.5, so x is halfway. During the rebound fallStartX is the end
                    // point's x, so x stays put.
                    float t = this.fallStartY - this.moveEndPoint.y > 0f ? (this.fallStartY - y) / (this.fallStartY - this.moveEndPoint.y) : 1f;
                    this.transform.position = new Vector3(Mathf.Lerp(this.fallStartX, this.moveEndPoint.x, t), y, pos.z);
                }
            }
            else if (this.moveAnimType == MoveAnimType.Move)
            {
                Vector3 pos = this.transform.localPosition;
                Vector3 dif = this.moveLocalTarget - pos;
                float step = MOVE_SPEED * Time.deltaTime;
                // Snaps once the remaining distance fits in one step; the archive position is
                // updated only on arrival.
                if (dif.magnitude <= step)
                {
                    this.transform.localPosition = this.moveLocalTarget;
                    this.moveAnimType = MoveAnimType.Static;
                    this.SetArchiveDataPosition(this.transform.position);
                }
                else
                {
                    this.transform.localPosition = pos + dif.normalized * step;
                }
            }
            if (this.rotateAnimType == RotateAnimType.Rotate)
            {
                // Example: at 60 frames per second the blend factor is 0.25, so easing from 0 to
                // 40 degrees goes 10, 17.5, and so on, snapping once within 0.5 degrees.
                this.curAngle = Mathf.LerpAngle(this.curAngle, this.targetAngle, Mathf.Min(1f, Time.deltaTime * 15f));
                if (Mathf.Abs(Mathf.DeltaAngle(this.curAngle, this.targetAngle)) < 0.5f)
                {
                    this.curAngle = this.targetAngle;
                    this.rotateAnimType = RotateAnimType.Static;
                }
                this.transform.SetLocalRotationZ(this.curAngle);
            }
        }

        protected virtual void LateUpdate()
        {
            if (this.dragEfc != null)
            {
                this.dragEfc.position = this.transform.position;
            }
        }

        #endregion

        #region 挂载/Attach

        /// <summary>
        /// Always true here; a subclass returning false makes CanPlaceItem refuse every item.
        /// </summary>
        public virtual bool CanAttatchItem()
        {
            return true;
        }

        //能不能把item放到自己身上（平台或放置点）
        public virtual bool CanPlaceItem(BaseItem item)
        {
            // Refuses null, itself, and any item that is this one's ancestor, which keeps the
            // parent tree free of loops.
            if (item == null || item == this || this.IsSelfOrAncestor(item) || !this.CanAttatchItem())
            {
                return false;
            }
            // A null or empty canPlaceTypes accepts every placeType.
            int[] types = this.itemData.canPlaceTypes;
            if (types != null && types.Length > 0)
            {
                bool found = false;
                for (int i = 0; i < types.Length; i++)
                {
                    if (types[i] == item.itemData.placeType)
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    return false;
                }
            }
            // Only Place and PlacePoint children count toward the limit. Example: with placeAmount
            // 2 and two placed children, a third is refused, while a sitting child does not count.
            if (this.itemData.placeAmount > 0)
            {
                int count = 0;
                for (int i = 0; i < this.childItems.Count; i++)
                {
                    if (this.childItems[i].attachType == AttachType.Place || this.childItems[i].attachType == AttachType.PlacePoint)
                    {
                        count++;
                    }
                }
                if (count >= this.itemData.placeAmount)
                {
                    return false;
                }
            }
            return true;
        }

        protected virtual bool CanPlaceOnPlatform(BaseItem item)
        {
            // Both sides must agree: the dropped item must allow platforms and this item must
            // accept it.
            return item.CanPlacePlatform() && this.CanPlaceItem(item);
        }

        public virtual bool CanPlacePlatform()
        {
            return true;
        }

        public virtual bool CanPlacePoint(BaseItem item)
        {
            // Needs a free place point as well as general consent.
            return this.CanPlaceItem(item) && this.GetFreePlacePoint(item.transform.position) != null;
        }

        //离pos最近的空放置点（模型里名字以PlacePoint开头的节点）
        private Transform GetFreePlacePoint(Vector3 pos)
        {
            // Searches every node under the model, at any depth, whose name starts with
            // PlacePoint. Points held by a child are skipped; null means all are in use.
            Transform best = null;
            float bestDist = float.MaxValue;
            Transform[] all = this.model.GetComponentsInChildren<Transform>();
            for (int i = 0; i < all.Length; i++)
            {
                Transform t = all[i];
                if (!t.name.StartsWith("PlacePoint"))
                {
                    continue;
                }
                bool used = false;
                for (int j = 0; j < this.childItems.Count; j++)
                {
                    if (this.childItems[j].placePoint == t)
                    {
                        used = true;
                        break;
                    }
                }
                // Distance is measured in 2D, so z does not matter.
                float dist = Vector2.Distance(t.position, pos);
                if (!used && dist < bestDist)
                {
                    best = t;
                    bestDist = dist;
                }
            }
            return best;
        }

        public Transform GetPlacePoint()
        {
            // Prefers the point most recently taken, then a direct child of the model named
            // PlacePoint, then the model itself.
            if (this.lastPlacePoint != null)
            {
                return this.lastPlacePoint;
            }
            Transform t = this.model.Find("PlacePoint");
            return t != null ? t : this.model;
        }

        /// <summary>
        /// 把item挂到自己身上，成为子物件，跟着自己移动
        /// Makes item a child: it moves with this item. updatePosition: put it at its attach point
        /// </summary>
        public virtual bool AttachItem(BaseItem item, DepthType depthType, AttachType attachType, bool updatePosition = true)
        {
            // An item that still has a parent is refused, so callers must release it first, as
            // StartDrag and DropDown do.
            if (item == null || item == this || item.parentItem != null || this.IsSelfOrAncestor(item))
            {
                return false;
            }
            // Items already under this transform keep their parent. SetParent keeps world
            // position, so the item does not jump when reparented.
            if (!item.transform.IsChildOf(this.transform))
            {
                //放在平台上的跟着平台动/What is put on a platform moves with the platform
                Transform platform = attachType == AttachType.Place ? this.GetPlatformUnder(item.transform.position) : null;
                //坐着的跟着座位动/What sits moves with the seat
                item.SetParent(attachType == AttachType.Sit ? this.GetSitPoint() : platform != null ? platform : this.transform);
            }
            // The links, attach type, depth type and a stop of any running animation are all set
            // before the hooks below run.
            item.parentItem = this;
            item.attachType = attachType;
            item.depthSystem.depthType = depthType;
            item.moveAnimType = MoveAnimType.Static;
            this.childItems.Add(item);
            if (attachType == AttachType.PlacePoint)
            {
                // The nearest free point is taken and remembered in lastPlacePoint, which
                // GetPlacePoint returns next.
                item.placePoint = this.GetFreePlacePoint(item.transform.position);
                this.lastPlacePoint = item.placePoint;
                if (updatePosition && item.placePoint != null)
                {
                    item.transform.SetXY(item.placePoint.position.x, item.placePoint.position.y);
                }
            }
            // The item's layer and map are set to this item's, down through its own children.
            this.SetChildItemLayer(item, this.archiveData.layer, this.archiveData.mapId);
            item.SetArchiveDataPosition(item.transform.position);
            item.OnAttachItemComplete(updatePosition);
            if (item is CharacterItem)
            {
                ChangeCharacterPose((CharacterItem)item, attachType, updatePosition);
            }
            // Only this item's parent is told, one level up, with the newly attached item as the
            // parameter.
            if (this.parentItem != null)
            {
                this.parentItem.OnChildDoThing(this, ChildDoThingType.AttachItem, item);        //告诉父物件：子物件挂了东西
            }
            this.depthSystem.SortBaseNode();
            return true;
        }

        //挂好之后子物件自己调用
        public virtual void OnAttachItemComplete(bool updatePosition)
        {
        }

        /// <summary>
        /// 取下子物件，放回场景层
        /// Takes a child off: it goes back to the scene layer
        /// </summary>
        public virtual void ReleaseAttachItem(BaseItem item)
        {
            // Does nothing unless the item really is a child of this one.
            if (item == null || !this.childItems.Remove(item))
            {
                return;
            }
            item.parentItem = null;
            item.attachType = AttachType.None;
            item.placePoint = null;
            // lastPlacePoint is kept only while some child still holds it.
            if (this.lastPlacePoint != null && !this.HasChildAt(this.lastPlacePoint))
            {
                this.lastPlacePoint = null;
            }
            if (item.transform.IsChildOf(this.transform))
            {
                // Released from a storage-box parent, the item goes to the scene layer; otherwise
                // it goes to the parent's layer.
                Singleton<Scene>.Instance.AttachItemToLayer(item, this.archiveData.layer == GameConst.LAYER_STORAGE_BOX ? GameConst.LAYER_SCENE : this.archiveData.layer);
            }
            // ResetComponentState runs before OnReleaseAttachItem, so the release hook sees the
            // item's parts already reset.
            item.ResetComponentState();
            item.OnReleaseAttachItem(this);
        }

        private bool HasChildAt(Transform point)
        {
            for (int i = 0; i < this.childItems.Count; i++)
            {
                if (this.childItems[i].placePoint == point)
                {
                    return true;
                }
            }
            return false;
        }

        public virtual void OnReleaseAttachItem(BaseItem oldParent)
        {
        }

        //人物坐下、躺下的姿势；躺在床上（头朝左或右）就睡着，离开时醒来；从存档挂上时直接转到躺下的角度
        //A character's pose when it sits or lies down; lying in a bed (head left or right) it falls asleep until it leaves.
        //Put back from the archive (updatePosition), it turns to its lying angle at once
        private static void ChangeCharacterPose(CharacterItem character, AttachType attachType, bool updatePosition)
        {
            // With updatePosition the character turns to its angle at once; the other callers
            // leave the rotation as it is.
            if (updatePosition)
            {
                character.transform.SetLocalRotationZ(character.CalculateAngle());
            }
            if (attachType == AttachType.Sit)
            {
                character.ChangeAnimation(Character.CharacterAnimator.AnimName.Sit);
            }
            else if (attachType == AttachType.LieCenter)
            {
                character.ChangeAnimation(Character.CharacterAnimator.AnimName.LieCenter);
            }
            else if (attachType == AttachType.LieLeft || attachType == AttachType.LieRight)
            {
                character.ChangeAnimation(attachType == AttachType.LieLeft ? Character.CharacterAnimator.AnimName.LieLeft : Character.CharacterAnimator.AnimName.LieRight);
                character.ChangeFaceAnimation(Character.Face.State.Sleep);
            }
        }

        public virtual void OnChildDoThing(BaseItem item, ChildDoThingType type, object param)
        {
        }

        public bool ContainsChild(BaseItem item)
        {
            return this.childItems.Contains(item);
        }

        public bool ParentIsCharacter()
        {
            // Checks every ancestor, not only the direct parent.
            for (BaseItem p = this.parentItem; p != null; p = p.parentItem)
            {
                if (p.itemData.scriptType == ItemScriptTypeConst.CHARACTER)
                {
                    return true;
                }
            }
            return false;
        }

        //创建出来的物件
        public virtual void AddCreateItem(BaseItem item)
        {
            // The index is added only once, and the created item records this item's index as its
            // creator.
            if (!this.archiveData.createIndexs.Contains(item.archiveData.index))
            {
                this.archiveData.createIndexs.Add(item.archiveData.index);
            }
            item.archiveData.createParentIndex = this.archiveData.index;
        }

        public virtual void RemoveCreateItem(BaseItem item)
        {
            this.archiveData.createIndexs.Remove(item.archiveData.index);
            // A creator index of 0 marks an item with no creator.
            item.archiveData.createParentIndex = 0;
        }

        public virtual bool CanSit()
        {
            // At most one sitting child is allowed.
            return this.itemData.canSit && !this.HasChildWith(AttachType.Sit);
        }

        public virtual bool CanLie()
        {
            // lieType must be positive, and no child may already lie in any of the three ways.
            return this.itemData.lieType > 0 && !this.HasChildWith(AttachType.LieLeft) && !this.HasChildWith(AttachType.LieRight) && !this.HasChildWith(AttachType.LieCenter);
        }

        private bool HasChildWith(AttachType type)
        {
            for (int i = 0; i < this.childItems.Count; i++)
            {
                if (this.childItems[i].attachType == type)
                {
                    return true;
                }
            }
            return false;
        }

        public virtual bool CanEat()
        {
            return this.itemData.canEat;
        }

        /// <summary>
        /// A plain item takes nothing on these parts; only subclasses that override these methods
        /// can accept items there.
        /// </summary>
        public virtual bool CanPutHead()
        {
            return false;
        }

        public virtual bool CanPutFace()
        {
            return false;
        }

        public virtual bool CanPutBody()
        {
            return false;
        }

        public virtual bool CanPutHand()
        {
            return false;
        }

        public virtual bool CanDestroyItem(BaseItem item)
        {
            // The config flag alone decides; the item being destroyed is not looked at here.
            return this.itemData.canDestroy;
        }

        public virtual void PlayDestroyShakeAnim()
        {
            // The base shake only plays the explode sound.
            Singleton<AudioManager>.Instance.PlaySound(AudioConst.EXPLODE);
        }

        public virtual Transform GetDestroyPoint()
        {
            return this.transform;
        }

        public virtual Transform GetSitPoint()
        {
            return this.FindPoint("SitPoint");
        }

        public Transform GetLiePoint()
        {
            return this.FindPoint("LiePoint");
        }

        public Transform GetStackPoint()
        {
            return this.FindPoint("StackPoint");
        }

        private Transform FindPoint(string name)
        {
            // Transform.Find with a bare name looks only at the model's direct children; when the
            // node is missing, the model itself is used.
            Transform t = this.model.Find(name);
            return t != null ? t : this.model;
        }

        public virtual Color32 GetBodyColor()
        {
            return this.itemData.bodyColor;
        }

        public virtual void StartBurn()
        {
        }

        public virtual void Burn(float val)
        {
        }

        #endregion

        #region 层、存储/Layers and the storage box

        public virtual void SetLayer(int layer, int mapId)
        {
            // Recurses through SetChildItemLayer into every child, so the whole subtree ends up on
            // the same layer and map.
            this.archiveData.layer = layer;
            this.archiveData.mapId = mapId;
            for (int i = 0; i < this.childItems.Count; i++)
            {
                this.SetChildItemLayer(this.childItems[i], layer, mapId);
            }
        }

        protected virtual void SetChildItemLayer(BaseItem item, int layer, int mapId)
        {
            item.SetLayer(layer, mapId);
        }

        //放进储物间时，不能带到别的场景的子物件留在场景里
        public void CheckDontPutOtherSceneItem()
        {
            // Walks backwards because ReleaseAttachItem removes the child from the list. Children
            // allowed to leave are searched recursively for descendants that are not.
            for (int i = this.childItems.Count - 1; i >= 0; i--)
            {
                BaseItem item = this.childItems[i];
                if (item.itemData.dontPutOtherScene)
                {
                    this.ReleaseAttachItem(item);
                    Singleton<Scene>.Instance.AttachItemToLayer(item, GameConst.LAYER_SCENE);
                    // The released child falls from the ground height at its x, without platform
                    // checks, so it lands on the ground.
                    item.DropDown(new Vector3(item.transform.position.x, Singleton<Scene>.Instance.GetGroundY()), false);
                }
                else
                {
                    item.CheckDontPutOtherSceneItem();
                }
            }
        }

        //保存前：在储物间里的物件不带走不能离开场景的子物件
        public void CheckCanPutOtherScene()
        {
            // Only top-level items in the storage box are checked; the recursion reaches their
            // children.
            if (this.archiveData.layer == GameConst.LAYER_STORAGE_BOX && this.parentItem == null)
            {
                this.CheckDontPutOtherSceneItem();
            }
        }

        #endregion

        #region 变换/Transform

        public void SetParent(Transform parent)
        {
            // true keeps the world position, so changing the parent never moves the item on
            // screen.
            this.transform.SetParent(parent, true);
        }

        public void SetPosition(float x, float y)
        {
            this.transform.SetXY(x, y);
        }

        public void SetPosition(float x, float y, float z)
        {
            this.transform.position = new Vector3(x, y, z);
        }

        public void SetPositionX(float x)
        {
            this.transform.SetX(x);
        }

        public void SetLocalPosition(float x, float y)
        {
            this.transform.SetLocalXY(x, y);
        }

        public void SetLocalRotation(Vector3 angles)
        {
            this.transform.localEulerAngles = angles;
        }

        public void SetRotation(Vector3 angles)
        {
            this.transform.eulerAngles = angles;
        }

        public Quaternion GetRotation()
        {
            return this.transform.rotation;
        }

        public void SetLocalScale(Vector3 scale)
        {
            this.transform.localScale = scale;
        }

        public void ResetLocalScale()
        {
            float scale = this.itemData.scale > 0f ? this.itemData.scale : 1f;
            this.transform.localScale = new Vector3(scale, scale, 1f);
        }

        //左右翻转，record为真时记到存档
        public void FlipHorizontal(bool record)
        {
            // Only the model is mirrored. With record true, the archive keeps the new facing as
            // the sign of the model's x scale.
            this.model.SetLocalScaleXY(-this.model.localScale.x, this.model.localScale.y);
            if (record)
            {
                this.archiveData.dirX = this.model.localScale.x < 0f ? -1 : 1;
            }
        }

        public void SetArchiveDataPosition(Vector3 pos)
        {
            // Only x and y are written; PackData recomputes them when saving.
            this.archiveData.x = pos.x;
            this.archiveData.y = pos.y;
        }

        public void SetVisible(bool val)
        {
            this.model.SetObjectActive(val);
        }

        public void SetChildsVisible(bool val)
        {
            // Only direct children are handled here, unlike SetChildsColliderEnabled, which goes
            // down the whole tree.
            for (int i = 0; i < this.childItems.Count; i++)
            {
                this.childItems[i].SetVisible(val);
            }
        }

        public virtual void SetColliderEnabled(bool val)
        {
            if (this.coll != null)
            {
                this.coll.enabled = val;
            }
        }

        /// <summary>
        /// Recurses, so every descendant item's collider is switched.
        /// </summary>
        public virtual void SetChildsColliderEnabled(bool val)
        {
            for (int i = 0; i < this.childItems.Count; i++)
            {
                this.childItems[i].SetColliderEnabled(val);
                this.childItems[i].SetChildsColliderEnabled(val);
            }
        }

        //自己和子物件的所有碰撞体
        public void SetAllCollidersEnabled(bool val)
        {
            // The search includes inactive objects and everything under this transform, including
            // attached items parented below it.
            BoxCollider2D[] colls = this.GetComponentsInChildren<BoxCollider2D>(true);
            for (int i = 0; i < colls.Length; i++)
            {
                colls[i].enabled = val;
            }
        }

        public void SetPlatformColliderEnable(bool val)
        {
            if (this.platforms == null)
            {
                return;
            }
            for (int i = 0; i < this.platforms.Count; i++)
            {
                // Covers every BoxCollider2D at or below each platform node, inactive ones
                // included.
                BoxCollider2D[] colls = this.platforms[i].GetComponentsInChildren<BoxCollider2D>(true);
                for (int j = 0; j < colls.Length; j++)
                {
                    colls[j].enabled = val;
                }
            }
        }

        protected virtual void SetComponentTriggerEnabled(bool val)
        {
            // Only triggers inside this item's own model are switched.
            ItemComponentTrigger[] triggers = this.model.GetComponentsInChildren<ItemComponentTrigger>(true);
            for (int i = 0; i < triggers.Length; i++)
            {
                BoxCollider2D c = triggers[i].GetComponent<BoxCollider2D>();
                if (c != null)
                {
                    c.enabled = val;
                }
            }
        }

        #endregion

        #region 深度/Depth

        //前面的子物件排在自己前面
        public virtual void UpdateFrontDepth()
        {
            // Front children are stacked first, and Ahead children continue from where they ended,
            // so Ahead ends up farther along the negative z direction than Front.
            float z = this.transform.position.z;
            z = this.SortChilds(DepthType.Front, z, -1f);
            this.SortChilds(DepthType.Ahead, z, -1f);
        }

        //后面的子物件排在自己后面
        public virtual void UpdateBackDepth()
        {
            // Behind children are stacked first, then Back children continue past them along
            // positive z.
            float z = this.transform.position.z;
            z = this.SortChilds(DepthType.Behind, z, 1f);
            this.SortChilds(DepthType.Back, z, 1f);
        }

        /// <summary>
        /// Example: parent at z 0, gap g, one Front child with back thickness 0.1 and front
        /// thickness 0.2: the child gets z -(g+0.1), its own children are sorted from there, and
        /// the returned z is -(g+0.3).
        /// </summary>
        private float SortChilds(DepthType type, float z, float dir)
        {
            for (int i = 0; i < this.childItems.Count; i++)
            {
                BaseItem item = this.childItems[i];
                if (item.depthSystem.depthType != type)
                {
                    continue;
                }
                z += dir * (ZAxisConst.ITEM_FRONT_GAP + (dir < 0f ? item.depthSystem.backThickness : item.depthSystem.frontThickness));
                item.transform.SetZ(z);
                item.UpdateFrontDepth();
                item.UpdateBackDepth();
                z += dir * (dir < 0f ? item.depthSystem.frontThickness : item.depthSystem.backThickness);
            }
            return z;
        }

        #endregion

        #region 声音、特效/Sounds and effects

        public AudioPlayer GetAudioPlayer(bool loop = false)
        {
            // Created once and reused; the loop argument only matters on the first call.
            if (this.audioPlayer == null)
            {
                this.audioPlayer = Singleton<AudioManager>.Instance.CreateAudioPlayer(this.transform, loop);
            }
            return this.audioPlayer;
        }

        public void RemoveAudioPlayer()
        {
            if (this.audioPlayer != null)
            {
                Singleton<AudioManager>.Instance.StopAudio(this.audioPlayer);
                // Destroys the player's source object; the next GetAudioPlayer call creates a new
                // one.
                Object.Destroy(this.audioPlayer.source.gameObject);
                this.audioPlayer = null;
            }
        }

        public void PlayAudio(string name, bool loop)
        {
            Singleton<AudioManager>.Instance.PlayAudio(name, loop, this.GetAudioPlayer(loop));
        }

        public virtual void PlayClickSound()
        {
            PlayRandomSound(this.itemData.clickSound);
        }

        public virtual void PlayQuicklyClickSound()
        {
            PlayRandomSound(this.itemData.quicklyClickSound);
        }

        private static void PlayRandomSound(string[] sounds)
        {
            if (sounds != null && sounds.Length > 0)
            {
                // Random.Range with ints excludes the upper bound, so any index from 0 to Length-1
                // can be chosen.
                Singleton<AudioManager>.Instance.PlaySound(sounds[Random.Range(0, sounds.Length)]);
            }
        }

        //拖拽时循环播放的声音
        protected virtual void PlayDragSound()
        {
            string[] sounds = this.itemData.dragSound;
            if (sounds != null && sounds.Length > 0)
            {
                // The looped drag player is created on first use and kept; StopDragSound only
                // stops it.
                if (this.dragAudioPlayer == null)
                {
                    this.dragAudioPlayer = Singleton<AudioManager>.Instance.CreateAudioPlayer(this.transform, true);
                }
                Singleton<AudioManager>.Instance.PlayAudio(sounds[Random.Range(0, sounds.Length)], true, this.dragAudioPlayer);
            }
        }

        protected virtual void StopDragSound()
        {
            if (this.dragAudioPlayer != null)
            {
                Singleton<AudioManager>.Instance.StopAudio(this.dragAudioPlayer);
            }
        }

        //拖拽特效，z是相对物件的偏移
        protected virtual void PlayDragEffect(float z = 0f)
        {
            if (string.IsNullOrEmpty(this.itemData.dragEfc))
            {
                return;
            }
            // The effect is spawned from the pool once and reused until StopDragEffect returns it.
            if (this.dragEfc == null)
            {
                this.dragEfc = Singleton<GamePoolManager>.Instance.Spawn(PathConst.EFFECT + this.itemData.dragEfc);
            }
            this.dragEfc.position = this.transform.position + new Vector3(0f, 0f, z);
            this.dragEfc.SetObjectActive(true);
        }

        public void StopDragEffect()
        {
            if (this.dragEfc != null)
            {
                // Returned to the pool and cleared, so the next drag spawns a fresh one.
                Singleton<GamePoolManager>.Instance.Despawn(this.dragEfc);
                this.dragEfc = null;
            }
        }

        public void SetEffectLoop(Transform efc, bool loop)
        {
            if (efc != null)
            {
                // Shows or hides the effect's object; a null effect is ignored.
                efc.SetObjectActive(loop);
            }
        }

        #endregion

        #region 水/Water

        public void InWater(bool val, float height)
        {
            this.inWater = val;
            this.waterHeight = height;
            // The water line is added only when the item enters water; leaving updates the flag
            // and height only.
            if (val)
            {
                this.AddWaterLine();
            }
            this.SetShaderWaterHeight(height);
        }

        protected virtual void AddWaterLine()
        {
        }

        public void SetShaderWaterHeight(float height)
        {
            this.waterHeight = height;
        }

        #endregion

        #region 存档/Archive

        /// <summary>
        /// 写存档：位置、层、朝向、子物件关系；状态（"33"）由各个脚本自己写
        /// Writes the archive: position, layer, facing, children; each script writes its own state ("33")
        /// </summary>
        public virtual void PackData(JSONObject obj)
        {
            Vector3 pos = this.transform.position;
            // While falling, the end point is saved, so a reload puts the item where it would have
            // landed.
            if (this.moveAnimType == MoveAnimType.FreeFall)
            {
                pos = this.moveEndPoint;
            }
            // Mirrors Init. Example: with the camera at (10,0), an item at (12,1) is saved as
            // (2,1) and reloads at (22,1) if the camera is then at (20,0).
            if (this.archiveData.layer == GameConst.LAYER_STORAGE_BOX)
            {
                //储物间里存相对镜头的位置/In the storage box the position is kept relative to the camera
                pos -= Singleton<CameraManager>.Instance.cameraTrans.position;
            }
            this.archiveData.x = pos.x;
            this.archiveData.y = pos.y;
            this.archiveData.dirX = this.model.localScale.x < 0f ? -1 : 1;
            // The local offset is saved only for attached items; free items store zero.
            if (this.parentItem != null)
            {
                Vector3 local = this.transform.localPosition;
                this.archiveData.localX = local.x;
                this.archiveData.localY = local.y;
            }
            else
            {
                this.archiveData.localX = 0f;
                this.archiveData.localY = 0f;
            }
            // The four lists are rebuilt from scratch on every pack, so they always reflect the
            // current children.
            this.archiveData.frontNodes.Clear();
            this.archiveData.aheadNodes.Clear();
            this.archiveData.behindNodes.Clear();
            this.archiveData.backNodes.Clear();
            if (this.saveChildNodesData)
            {
                for (int i = 0; i < this.childItems.Count; i++)
                {
                    BaseItem item = this.childItems[i];
                    // Each node stores the child's archive index and its attach type as an int.
                    ItemArchiveData.ChildNode node = new ItemArchiveData.ChildNode(item.archiveData.index, (int)item.attachType);
                    DepthType type = item.depthSystem.depthType;
                    if (type == DepthType.Front)
                    {
                        this.archiveData.frontNodes.Add(node);
                    }
                    else if (type == DepthType.Ahead)
                    {
                        this.archiveData.aheadNodes.Add(node);
                    }
                    else if (type == DepthType.Behind)
                    {
                        this.archiveData.behindNodes.Add(node);
                    }
                    else
                    {
                        this.archiveData.backNodes.Add(node);
                    }
                }
            }
            this.archiveData.PackData(obj);
            // Any state entry written by the archive data is removed, so a state entry survives
            // only if it is written after this call, as an override can do.
            obj.Remove(AttributeName.STATE);
        }

        public static ItemArchiveData UnpackData(JSONObject obj, ItemData data)
        {
            return ItemArchiveData.UnpackData(obj, data);
        }

        public JSONNode PackIntList(List<int> list)
        {
            // A null list packs as an empty array.
            JSONArray arr = new JSONArray();
            if (list != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    arr.Add(list[i]);
                }
            }
            return arr;
        }

        #endregion
    }
}
