/*
 * Holds the state of one moving, spinning particle that Initialize resets and Update advances by a
 * time step. It counts as Active until its accumulated time reaches its lifetime. Initialize also
 * gives it a random starting rotation from the shared static generator.
 */
using System;
using Microsoft.Xna.Framework;

namespace Particles2DPipelineSample
{
    public class Particle
    {
        /// <summary>
        /// One generator instance is shared by every particle and by RandomBetween.
        /// </summary>
        public static readonly Random Random = new Random();

        public Vector2 Position;
        public Vector2 Velocity;
        public Vector2 Acceleration;
        public float Lifetime { get; set; }
        public float TimeSinceStart { get; set; }

        /// <summary>
        /// Initialize stores this array as a reference to the caller's array, and nothing in this
        /// class reads it.
        /// </summary>
        public Color[] ColOutBeforAfter;

        private float scale;
        public float Scale
        {
            get { return scale; }
            set { scale = value; }
        }

        private float rotation;
        public float Rotation
        {
            get { return rotation; }
            set { rotation = value; }
        }

        private float rotationSpeed;
        public float RotationSpeed
        {
            get { return rotationSpeed; }
            set { rotationSpeed = value; }
        }

        public string tag;

        public bool Active
        {
            // Turns false once TimeSinceStart reaches Lifetime, so a lifetime of zero or less
            // makes a freshly initialized particle inactive at once.
            get { return TimeSinceStart < Lifetime; }
        }

        public void Initialize(Vector2 position,
                               Vector2 velocity,
                               Vector2 acceleration,
                               float lifetime,
                               float scale,
                               float rotationSpeed,
                               Color[] colBeforAfter)
        {
            Position = position;
            Velocity = velocity;
            Acceleration = acceleration;
            Lifetime = lifetime;
            Scale = scale;
            RotationSpeed = rotationSpeed;
            TimeSinceStart = 0.0f;
            ColOutBeforAfter = colBeforAfter;
            // Starts at a random angle in [-0.3, 0.3) rather than the same angle every time.
            Rotation = RandomBetween(-0.3f, 0.3f);
        }

        public static float RandomBetween(float min, float max)
        {
            // Maps NextDouble's [0, 1) onto [min, max). For example, min -0.3, max 0.3 and a draw
            // of 0.5 give -0.3 + 0.5 * 0.6 = 0.0.
            return min + (float)Random.NextDouble() * (max - min);
        }

        public void Update(float dt)
        {
            // Velocity is updated before position, so this step's acceleration already moves the
            // particle in the same call.
            Velocity += Acceleration * dt;
            Position += Velocity * dt;
            Rotation += RotationSpeed * dt;
            TimeSinceStart += dt;
        }
    }
}
