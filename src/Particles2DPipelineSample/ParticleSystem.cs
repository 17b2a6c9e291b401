using Microsoft.Xna.Framework;

namespace Particles2DPipelineSample
{
    // SKELETON: to be written (issue 4)
    public class ParticleSystem : DrawableGameComponent
    {
        public event iEventParticle evLostEvent;
        public bool iEventRise;

        public ParticleSystem(Game game, string settingsName)
            : base(game)
        {
        }

        public void AddParticles(string tag, Vector2 where, Vector2 velocity, float a, int b, float c, Color[] colors)
        {
        }
    }
}
