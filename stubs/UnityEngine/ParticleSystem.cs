// Stand-in for Unity's UnityEngine.ParticleSystem (the engine is not here): no particles, only its play state and start
// colour. `main` is a view onto the system as in Unity: `var m = ps.main; m.startColor = c;` changes the system.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        private bool playing = true;
        internal MinMaxGradient startColorValue = new MinMaxGradient(Color.white);
        internal bool loopValue = true;
        internal float durationValue = 5f;

        public bool isPlaying
        {
            get { return this.playing; }
        }

        public bool isStopped
        {
            get { return !this.playing; }
        }

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public void Play()
        {
            this.playing = true;
        }

        public void Play(bool withChildren)
        {
            Play();
        }

        public void Stop()
        {
            this.playing = false;
        }

        public void Stop(bool withChildren)
        {
            Stop();
        }

        public void Clear()
        {
        }

        public struct MainModule
        {
            private ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public MinMaxGradient startColor
            {
                get { return this.system.startColorValue; }
                set { this.system.startColorValue = value; }
            }

            public bool loop
            {
                get { return this.system.loopValue; }
                set { this.system.loopValue = value; }
            }

            public float duration
            {
                get { return this.system.durationValue; }
                set { this.system.durationValue = value; }
            }
        }

        // One colour, two colours (mode TwoColors), as Unity's.
        public struct MinMaxGradient
        {
            public ParticleSystemGradientMode mode;
            public Color colorMin;
            public Color colorMax;
            public Color color;

            public MinMaxGradient(Color color)
            {
                this.mode = ParticleSystemGradientMode.Color;
                this.color = color;
                this.colorMin = color;
                this.colorMax = color;
            }

            public MinMaxGradient(Color min, Color max)
            {
                this.mode = ParticleSystemGradientMode.TwoColors;
                this.color = max;
                this.colorMin = min;
                this.colorMax = max;
            }

            public static implicit operator MinMaxGradient(Color color)
            {
                return new MinMaxGradient(color);
            }
        }
    }
}
