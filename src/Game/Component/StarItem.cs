/*
 * Scatters two kinds of twinkling star sprites across a layer and animates them. InitWidth must be
 * called before InitStars, which splits the width into 5.12-wide strips and places a random number
 * of clones of the Star1 and Star2 templates in each. InitStars reuses pooled StarData entries
 * before cloning new ones and hides pooled stars it did not need. Each LateUpdate, unless the
 * stars are hidden through SetStarVisible, walks both pools and moves every active star through
 * its wait-and-fade cycle.
 */
using System.Collections.Generic;
using Game.Main.Model;
using Game.Main.View;
using SimpleJSON;
using UnityEngine;

namespace Game.Component
{
    public class StarItem : BaseItem
    {
        /// <summary>
        /// Strip width; star y positions fall between START_Y and END_Y in model space.
        /// </summary>
        private const float EACH_WIDTH = 5.12f;
        private const float START_Y = 7f;
        private const float END_Y = 10f;

        private GameObject star1;
        private List<StarData> star1s = new List<StarData>();
        private GameObject star2;
        private List<StarData> star2s = new List<StarData>();

        /// <summary>
        /// With width 0 (InitWidth not called), InitStars makes no strips and hides every pooled
        /// star.
        /// </summary>
        private float width;
        private bool isVisible = true;

        public StarItem() : base()
        {
        }

        public override void Init(ItemArchiveData data)
        {
            base.Init(data);

            star1 = model.Find("Star1").gameObject;
            star2 = model.Find("Star2").gameObject;
        }

        protected override void LateUpdate()
        {
            if (isVisible)
            {
                UpdateStartState(star1s);
                UpdateStartState(star2s);
            }
        }

        /// <summary>
        /// A star waits, fades over 2 s as animTime falls from 1 at half of deltaTime per second,
        /// then flips appear and waits again. With appear true, alpha follows animTime from 255
        /// down to 0; with appear false, it follows 1 - animTime back up to 255. A fresh star
        /// therefore stays opaque for 0 to 20 s, fades out, stays invisible for 2 to 10 s, fades
        /// in, and repeats.
        /// </summary>
        public void UpdateStartState(List<StarData> list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                var data = list[i];
                // Inactive stars, which are pool leftovers, are skipped.
                if (data.gameObject.activeSelf)
                {
                    if (data.animTime > 0)
                    {
                        data.animTime -= Time.deltaTime / 2;
                        if (data.animTime <= 0)
                        {
                            data.animTime = 0;
                        }
                        if (data.appear)
                        {
                            data.sprite.color = new Color32(255, 255, 255, (byte)(255 * data.animTime));
                        }
                        else
                        {
                            data.sprite.color = new Color32(255, 255, 255, (byte)(255 * (1 - data.animTime)));
                        }

                        if (data.animTime <= 0)
                        {
                            data.appear = !data.appear;
                            data.ResetWaitTime();
                        }
                    }
                    else
                    {
                        data.waitTime -= Time.deltaTime;
                        if (data.waitTime <= 0)
                        {
                            data.ResetAnimTime();
                        }
                    }
                }
            }
        }

        public void InitWidth(float layerWidth)
        {
            width = layerWidth;
        }

        /// <summary>
        /// start and end begin one strip before 0, so the first iteration covers [0, 5.12], and the
        /// last strip is cut at width. For width 12 the strips are [0, 5.12], [5.12, 10.24] and
        /// [10.24, 12], and the loop ends because end then equals width.
        /// </summary>
        public void InitStars()
        {
            float start = -EACH_WIDTH;
            float end = start + EACH_WIDTH;

            int star1Count = 0;
            int star2Count = 0;
            while (end < width)
            {
                start += EACH_WIDTH;
                end += EACH_WIDTH;

                if (end >= width)
                {
                    end = width;
                }

                // Integer Random.Range excludes its upper bound: 0 to 2 Star1s here and 2 to 5
                // Star2s below, per strip. x is drawn across the full strip width and positions
                // past end are dropped, so the cut last strip gets fewer stars on average.
                var num = Random.Range(0, 3);
                Transform star;
                float x = 0;
                for (int i = 0; i < num; i++)
                {
                    x = Random.Range(start, start + EACH_WIDTH);
                    if (x <= end)
                    {
                        // Pool entries already present are reset with Init; beyond them, new stars
                        // are cloned and appended.
                        if (star1Count < star1s.Count)
                        {
                            star = star1s[star1Count].transform;
                            star1s[star1Count].Init();
                        }
                        else
                        {
                            star = CreateStar(star1);
                            star1s.Add(new StarData(star));
                        }
                        star.transform.localPosition = new Vector3(x, Random.Range(START_Y, END_Y), 0);
                        star1Count++;
                    }
                }

                num = Random.Range(2, 6);
                for (int i = 0; i < num; i++)
                {
                    x = Random.Range(start, start + EACH_WIDTH);
                    if (x <= end)
                    {
                        if (star2Count < star2s.Count)
                        {
                            star = star2s[star2Count].transform;
                            star2s[star2Count].Init();
                        }
                        else
                        {
                            star = CreateStar(star2);
                            star2s.Add(new StarData(star));
                        }
                        star.transform.localPosition = new Vector3(x, Random.Range(START_Y, END_Y), 0);
                        star2Count++;
                    }
                }
            }

            // Pool entries past the number used this time are hidden rather than destroyed, ready
            // for the next InitStars.
            if (star1Count < star1s.Count)
            {
                for (int i = star1Count; i < star1s.Count; i++)
                {
                    star1s[i].transform.gameObject.SetActive(false);
                }
            }

            if (star2Count < star2s.Count)
            {
                for (int i = star2Count; i < star2s.Count; i++)
                {
                    star2s[i].transform.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Hiding also deactivates the model and halts the twinkle updates.
        /// </summary>
        public void SetStarVisible(bool val)
        {
            isVisible = val;
            model.gameObject.SetActive(val);
        }

        /// <summary>
        /// Clones a template under model and activates the clone; the template itself is left as it
        /// is.
        /// </summary>
        private Transform CreateStar(GameObject demo)
        {
            var star = GameObject.Instantiate(demo).transform;
            star.SetParent(model);
            star.gameObject.SetActive(true);
            return star;
        }

        public override void PackData(JSONObject obj)
        {
            base.PackData(obj);
        }
    }

    /// <summary>
    /// Twinkle state for one star sprite, with its transform, GameObject and SpriteRenderer cached
    /// from the given transform.
    /// </summary>
    public class StarData
    {
        public Transform transform;
        public GameObject gameObject;
        public SpriteRenderer sprite;

        /// <summary>
        /// When appear is true, the next fade lowers alpha. waitTime and animTime take turns: one
        /// counts down while the other is 0.
        /// </summary>
        public bool appear;
        public float waitTime;
        public float animTime;

        public StarData(Transform trans)
        {
            transform = trans;
            gameObject = trans.gameObject;
            sprite = trans.GetComponent<SpriteRenderer>();
            Init();
        }

        /// <summary>
        /// Resets the star to active and fully opaque with a first wait of 0 to 20 s, so stars in
        /// one layer start fading at different times.
        /// </summary>
        public void Init()
        {
            appear = true;
            gameObject.SetActive(true);
            sprite.color = new Color(1, 1, 1, 1);
            waitTime = Random.Range(0f, 20f);
            animTime = 0;
        }

        /// <summary>
        /// Next pause of 2 to 10 s before the following fade.
        /// </summary>
        public void ResetWaitTime()
        {
            waitTime = Random.Range(2f, 10f);
            animTime = 0;
        }

        /// <summary>
        /// Starts a 2 s fade, with animTime running from 1 to 0 in UpdateStartState.
        /// </summary>
        public void ResetAnimTime()
        {
            waitTime = 0;
            animTime = 1;
        }
    }
}
