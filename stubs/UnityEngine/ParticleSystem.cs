// Stand-in for Unity's UnityEngine.ParticleSystem (the engine is not here): no particles, only its start
// colour. `main` is a view onto the system as in Unity: `var m = ps.main; m.startColor = c;` changes the system.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        internal MinMaxGradient startColorValue = new MinMaxGradient(Color.white);

        public MainModule main
        {
            get { return new MainModule(this); }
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
                set { this.system.startColorValue = value; }
            }
        }

        // One colour, two colours (mode TwoColors), as Unity's.
        public struct MinMaxGradient
        {
            public ParticleSystemGradientMode mode;
            public Color colorMin;
            public Color colorMax;

            public MinMaxGradient(Color color)
            {
                this.mode = ParticleSystemGradientMode.Color;
                this.colorMin = color;
                this.colorMax = color;
            }
        }
    }
}
