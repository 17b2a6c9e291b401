/*
 * Emits particles at a steady rate into a ParticleSystem while the emitter moves. Update spaces
 * particles evenly in time and places each one by interpolating between the previous position and
 * the new one, so fast motion leaves an even trail. Time that did not reach a full interval is
 * carried in timeLeftOver to the next call.
 */
using System;
using selnero;
using selnero.GameDebug;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace Particles2DPipelineSample
{
    public class ParticleEmitter
    {
        ParticleSystem particleSystem;
        float timeBetweenParticles;
        Vector2 position;

        /// <summary>
        /// Seconds accumulated since the last emitted particle, carried between Update calls so the
        /// rate holds across frames of any length.
        /// </summary>
        float timeLeftOver;

        public Vector2 Position
        {
            get { return position; }
        }

        public ParticleEmitter(ParticleSystem particleSystem, float particlesPerSecond, Vector2 initialPosition)
        {
            this.particleSystem = particleSystem;
            particleSystem.evLostEvent += this.particleSystem_evLostEvent;
            particleSystem.iEventRise = false;

            // A rate of 0 gives an infinite interval, so Update never emits.
            this.timeBetweenParticles = 1 / particlesPerSecond;
            this.position = initialPosition;
        }

        public void Update(GameTime gameTime, Vector2 newPosition)
        {
            if (gameTime == null)
                throw new ArgumentNullException("gameTime");

            float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // A zero or negative frame time emits nothing, but the position is still updated
            // below.
            if (dt > 0)
            {
                float relativeParticlePosition;
                float timeSinceLastParticle = timeLeftOver + dt;
                // Example: interval 0.1, leftover 0.02 and dt 0.25 give 0.27 to spend; particles
                // fall at 0.08 and 0.18 into the frame (fractions 0.32 and 0.72 of the path), and
                // 0.07 carries over.
                float currentParticleTime = -timeLeftOver;

                while (timeSinceLastParticle > timeBetweenParticles)
                {
                    currentParticleTime += timeBetweenParticles;
                    timeSinceLastParticle -= timeBetweenParticles;

                    relativeParticlePosition = currentParticleTime / dt;

                    Vector2 particlePosition = Vector2.Lerp(position, newPosition, relativeParticlePosition);
                    particleSystem.AddParticles("", particlePosition, Vector2.Zero, 1f, 1, 1f, new Color[] { Color.White });
                }

                timeLeftOver = timeSinceLastParticle;
            }
            // The next frame's path starts where this one ended.
            position = newPosition;
        }

        event EventHandler evLost;

        void particleSystem_evLostEvent(string tag, Vector2 pos)
        {
            if (tag == "f")
            {
            }
        }
    }
}
