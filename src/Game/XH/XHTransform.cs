/*
 * Extension methods on Transform that replace one or two parts of the world position, local
 * position, local euler angles or local scale and keep the rest, plus an alpha setter for
 * SpriteRenderer. Each method reads the current Vector3, builds a new one and assigns it back.
 * Unity returns these values as struct copies, so changing a field of a copy would not move the
 * object.
 */
using UnityEngine;

namespace Game.XH
{
    /// <summary>
    /// Transform的快捷设置：只改一个或两个分量
    /// Shortcuts on Transform that set one or two parts of a position, rotation or scale
    /// </summary>
    public static class XHTransform
    {
        public static void SetX(this Transform trans, float x)
        {
            // This sets the world position, so on a child object the local position changes in
            // whatever way puts the world x at x.
            Vector3 pos = trans.position;
            trans.position = new Vector3(x, pos.y, pos.z);
        }

        public static void SetY(this Transform trans, float y)
        {
            Vector3 pos = trans.position;
            trans.position = new Vector3(pos.x, y, pos.z);
        }

        public static void SetZ(this Transform trans, float z)
        {
            Vector3 pos = trans.position;
            trans.position = new Vector3(pos.x, pos.y, z);
        }

        public static void SetXY(this Transform trans, float x, float y)
        {
            trans.position = new Vector3(x, y, trans.position.z);
        }

        public static void SetLocalPosition(this Transform trans, Vector3 pos)
        {
            trans.localPosition = pos;
        }

        public static void SetLocalX(this Transform trans, float x)
        {
            Vector3 pos = trans.localPosition;
            trans.localPosition = new Vector3(x, pos.y, pos.z);
        }

        public static void SetLocalY(this Transform trans, float y)
        {
            Vector3 pos = trans.localPosition;
            trans.localPosition = new Vector3(pos.x, y, pos.z);
        }

        public static void SetLocalZ(this Transform trans, float z)
        {
            Vector3 pos = trans.localPosition;
            trans.localPosition = new Vector3(pos.x, pos.y, z);
        }

        public static void SetLocalXY(this Transform trans, float x, float y)
        {
            trans.localPosition = new Vector3(x, y, trans.localPosition.z);
        }

        //只取x和y/Takes x and y only
        public static void SetLocalXY(this Transform trans, Vector3 pos)
        {
            // The z of pos is ignored; the current local z is kept.
            trans.SetLocalXY(pos.x, pos.y);
        }

        public static void SetLocalRotationZ(this Transform trans, float z)
        {
            // Only z is set, in degrees; x and y are written back as Unity reports them.
            Vector3 angles = trans.localEulerAngles;
            trans.localEulerAngles = new Vector3(angles.x, angles.y, z);
        }

        public static void SetLocalScaleXY(this Transform trans, float x, float y)
        {
            trans.localScale = new Vector3(x, y, trans.localScale.z);
        }

        public static void SetLocalScaleY(this Transform trans, float y)
        {
            Vector3 scale = trans.localScale;
            trans.localScale = new Vector3(scale.x, y, scale.z);
        }

        //只在状态不同时设置/Sets it only when it differs
        public static void SetObjectActive(this Transform trans, bool active)
        {
            if (trans.gameObject.activeSelf != active)
            {
                trans.gameObject.SetActive(active);
            }
        }

        public static void SetSpriteAlpha(this SpriteRenderer sr, float alpha)
        {
            // Color is a struct too, so the alpha is changed on a copy and the whole color
            // assigned back; r, g and b stay as they were.
            Color color = sr.color;
            color.a = alpha;
            sr.color = color;
        }
    }
}
