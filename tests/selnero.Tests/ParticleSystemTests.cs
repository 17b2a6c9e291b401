/*
 * Checks the particle system's lost event, its emitter and the manager's fireworks chain.
 * RunFireball builds a separate system from the fireball asset, subscribes to evLostEvent with
 * iEventRise on, adds one particle with the given tag and steps it to the end. The tagged and
 * untagged tests compare the events it returns. The fireworks test instead uses the manager's own
 * PSFireBall and steps the whole game, so it removes its handler in finally.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Particles2DPipelineSample;
using Xunit;

namespace selnero.Tests
{
    [Collection("Game")]
    public class ParticleSystemTests
    {
        private readonly GameFixture fixture;

        public ParticleSystemTests(GameFixture fixture)
        {
            this.fixture = fixture;
        }

        // A fireball system of its own, outside the game's components, stepped for four seconds
        // (longer than a fireball lives); returns the events it raised.
        private List<KeyValuePair<string, Vector2>> RunFireball(string tag)
        {
            var raised = new List<KeyValuePair<string, Vector2>>();
            using (var ps = new ParticleSystem(fixture.Game, "fireworks/xml_fireball"))
            {
                ps.Initialize();
                ps.evLostEvent += (t, pos) => raised.Add(new KeyValuePair<string, Vector2>(t, pos));
                ps.iEventRise = true;
                // One particle starts at (300, 700) moving up at -4; the tests expect its end at X
                // 300 and Y within 0 to 500.
                ps.AddParticles(tag, new Vector2(300, 700), new Vector2(0, -4f), 0.2f, 1, 1.5f, new[] { Color.White, Color.Black });
                // Forty updates of 0.1 s make four seconds, and a LiveCount of 0 afterwards proves
                // the particle ended.
                for (int i = 0; i < 40; i++)
                {
                    ps.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(0.1)));
                }
                Assert.Equal(0, ps.LiveCount);
            }
            return raised;
        }

        [Fact]
        public void TaggedParticleEndRaisesLostEventOnceWithTagAndPosition()
        {
            var raised = RunFireball("f-3");

            var e = Assert.Single(raised);
            Assert.Equal("f-3", e.Key);
            Assert.Equal(300f, e.Value.X);
            Assert.InRange(e.Value.Y, 0f, 500f);
        }

        [Fact]
        public void UntaggedParticleEndRaisesNothing()
        {
            Assert.Empty(RunFireball(""));
        }

        [Fact]
        public void EmitterAddsParticlesAlongItsPathAndStartsTheNextWhereItEnded()
        {
            using (var ps = new ParticleSystem(fixture.Game, "fireworks/xml_fireball"))
            {
                ps.Initialize();
                var emitter = new ParticleEmitter(ps, 10, Vector2.Zero);
                // One 0.25 s update moving the emitter from zero to (100, 0) must add particles
                // and leave Position at the new point, where the next path begins.
                emitter.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(0.25)), new Vector2(100, 0));

                Assert.True(ps.LiveCount > 0);
                Assert.Equal(new Vector2(100, 0), emitter.Position);
            }
        }

        [Fact]
        public void SetFireworksBurstsIntoFireworksAndSmoke()
        {
            var mgr = fixture.Mgr;
            var tags = new List<string>();
            iEventParticle seen = (t, pos) => tags.Add(t);
            mgr.PSFireBall.evLostEvent += seen;
            try
            {
                // Steps up to 300 frames and stops at the first lost event. SetFireworks(1, 2,
                // ...) must raise the single tag "f-2" and leave live particles in PsFireWorks[2]
                // and in the smoke system.
                mgr.SetFireworks(1, 2, 1.5f, 400, 0);
                for (int i = 0; i < 300 && tags.Count == 0; i++)
                {
                    fixture.Step(1);
                }
            }
            finally
            {
                mgr.PSFireBall.evLostEvent -= seen;
            }

            Assert.Equal(new[] { "f-2" }, tags);
            Assert.True(mgr.PsFireWorks[2].LiveCount > 0);
            Assert.True(mgr.PSFireSmoke.LiveCount > 0);
        }
    }
}
