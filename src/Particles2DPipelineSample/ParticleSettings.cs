namespace Particles2DPipelineSample
{
    /// <summary>
    /// Settings of one particle system, read by XmlSerializer from Content/&lt;name&gt;.xml.
    /// Distances are in pixels, times in seconds, angles in degrees (0 points right, -90 up).
    /// </summary>
    public class ParticleSettings
    {
        public string TextureName = "fireworks/spark";

        // Particles per AddParticles call, before the call's count multiplier.
        public int MinNumParticles;
        public int MaxNumParticles;

        // The call's velocity is in pixels per frame; this turns it into pixels per second.
        public float VelocityScale;

        // Each particle also leaves in a random direction within Spread around Direction, at a
        // random speed between MinSpeed and MaxSpeed.
        public float Direction;
        public float Spread;
        public float MinSpeed;
        public float MaxSpeed;

        // Pixels per second squared, downward; negative values make particles rise.
        public float Gravity;

        public float MinLifetime;
        public float MaxLifetime;

        public float MinScale;
        public float MaxScale;

        public float MinRotationSpeed;
        public float MaxRotationSpeed;

        // Opacity at the start and at the end of a particle's life.
        public float StartAlpha = 1f;
        public float EndAlpha = 1f;

        // True draws with additive blending, false with alpha blending.
        public bool Additive;
    }
}
