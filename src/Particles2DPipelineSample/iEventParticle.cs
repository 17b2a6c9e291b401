/*
 * Callback signature receiving a particle tag and its position.
 */
namespace Particles2DPipelineSample
{
    public delegate void iEventParticle(string Tag, Microsoft.Xna.Framework.Vector2 Pos);
}
