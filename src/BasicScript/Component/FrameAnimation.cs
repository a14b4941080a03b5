/*
 * Steps curFrame through frames by one every interval seconds in direction dir, writing each
 * sprite into the SpriteRenderer on the same object. Play and PlayReversed first rewind a finished
 * non-looping animation to the opposite end; Continue reuses the last direction; the Goto methods
 * stop and jump. Update spends accumulated time in whole intervals, so one long frame can advance
 * several sprites.
 */
using UnityEngine;

namespace BasicScript.Component
{
    /// <summary>
    /// 帧动画：按间隔切换同一个物体上SpriteRenderer的图片，可正放、倒放、停在某一帧
    /// A frame animation: swaps the sprite of the SpriteRenderer beside it at each interval, forwards or backwards
    /// </summary>
    public class FrameAnimation : MonoBehaviour
    {
        public Sprite[] frames;
        public float interval = 0.1f;
        public bool loop;

        public int curFrame;
        public bool isPlaying;

        private int dir = 1;
        private float timer;
        private SpriteRenderer spriteRenderer;

        public void Play()
        {
            // A non-looping animation already at its end restarts from frame 0; otherwise it plays
            // on from curFrame.
            if (!this.loop && this.curFrame >= this.LastFrame)
            {
                this.JumpToFrame(0);
            }
            this.Begin(1);
        }

        public void PlayReversed()
        {
            if (!this.loop && this.curFrame <= 0)
            {
                this.JumpToFrame(this.LastFrame);
            }
            this.Begin(-1);
        }

        //接着上次的方向播放
        public void Continue()
        {
            this.Begin(this.dir);
        }

        public void Stop()
        {
            this.isPlaying = false;
        }

        public void GotoFirstFrame()
        {
            this.isPlaying = false;
            this.JumpToFrame(0);
        }

        public void GotoLastFrame()
        {
            this.isPlaying = false;
            this.JumpToFrame(this.LastFrame);
        }

        public void JumpToFrame(int frame)
        {
            // Clamped into 0..LastFrame; with no frames LastFrame is 0, so curFrame stays 0 and no
            // sprite is written.
            this.curFrame = Mathf.Clamp(frame, 0, this.LastFrame);
            if (this.spriteRenderer == null)
            {
                // The renderer is fetched on first use, so jumps work even when they come before
                // Update.
                this.spriteRenderer = GetComponent<SpriteRenderer>();
            }
            if (this.spriteRenderer != null && this.frames != null && this.frames.Length > 0)
            {
                this.spriteRenderer.sprite = this.frames[this.curFrame];
            }
        }

        private int LastFrame
        {
            get { return this.frames != null && this.frames.Length > 0 ? this.frames.Length - 1 : 0; }
        }

        private void Begin(int dir)
        {
            this.dir = dir;
            // Resetting the timer makes the first step come a full interval after starting.
            this.timer = 0f;
            this.isPlaying = true;
        }

        private void Update()
        {
            if (!this.isPlaying)
            {
                return;
            }
            this.timer += Time.deltaTime;
            // E.g. interval 0.1 and a 0.25 s frame give two steps, with 0.05 carried into the next
            // frame.
            while (this.isPlaying && this.timer >= this.interval)
            {
                this.timer -= this.interval;
                int next = this.curFrame + this.dir;
                if (next < 0 || next > this.LastFrame)
                {
                    if (!this.loop)
                    {
                        // A non-looping animation stops on its end frame; Begin clears the
                        // leftover timer when it is played again.
                        this.isPlaying = false;
                        break;
                    }
                    // Looping wraps: past the last frame goes to 0, below 0 goes to the last
                    // frame.
                    next = next < 0 ? this.LastFrame : 0;
                }
                this.JumpToFrame(next);
            }
        }
    }
}
