using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Particles2DPipelineSample
{
    /// <summary>
    /// Pool of particles that share one settings file (Content/&lt;settingsName&gt;.xml). When a
    /// tagged particle's life ends while iEventRise is set, evLostEvent is raised with its tag and
    /// position.
    /// </summary>
    public class ParticleSystem : DrawableGameComponent
    {
        public event iEventParticle evLostEvent;
        public bool iEventRise;

        string settingsName;
        ParticleSettings settings;
        Texture2D texture;
        Vector2 origin;
        SpriteBatch spriteBatch;

        // Every particle ever made; the inactive ones are also queued in freeParticles for reuse.
        List<Particle> particles = new List<Particle>();
        Queue<Particle> freeParticles = new Queue<Particle>();

        public int LiveCount
        {
            get { return particles.Count - freeParticles.Count; }
        }

        public ParticleSystem(Game game, string settingsName)
            : base(game)
        {
            this.settingsName = settingsName;
        }

        protected override void LoadContent()
        {
            string path = Path.Combine(Game.Content.RootDirectory, settingsName + ".xml");
            using (Stream stream = TitleContainer.OpenStream(path))
            {
                settings = (ParticleSettings)new XmlSerializer(typeof(ParticleSettings)).Deserialize(stream);
            }
            texture = Game.Content.Load<Texture2D>(settings.TextureName);
            origin = new Vector2(texture.Width / 2, texture.Height / 2);
            spriteBatch = new SpriteBatch(GraphicsDevice);
            base.LoadContent();
        }

        /// <summary>
        /// Starts (MinNumParticles..MaxNumParticles) * qty particles at where. Each one gets the
        /// call's velocity (pixels per frame) plus a random one from the settings, both times
        /// speed; its scale is the settings' scale times scale. Every particle carries tag.
        /// </summary>
        public void AddParticles(string tag, Vector2 where, Vector2 velocity, float scale, int qty, float speed, Color[] colors)
        {
            int count = Particle.Random.Next(settings.MinNumParticles, settings.MaxNumParticles + 1) * qty;
            for (int i = 0; i < count; i++)
            {
                Particle p;
                if (freeParticles.Count > 0)
                {
                    p = freeParticles.Dequeue();
                }
                else
                {
                    p = new Particle();
                    particles.Add(p);
                }

                float angle = MathHelper.ToRadians(settings.Direction + Particle.RandomBetween(-settings.Spread, settings.Spread) / 2);
                Vector2 v = velocity * settings.VelocityScale
                          + new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle)) * Particle.RandomBetween(settings.MinSpeed, settings.MaxSpeed);

                p.Initialize(where,
                             v * speed,
                             new Vector2(0, settings.Gravity),
                             Particle.RandomBetween(settings.MinLifetime, settings.MaxLifetime),
                             Particle.RandomBetween(settings.MinScale, settings.MaxScale) * scale,
                             Particle.RandomBetween(settings.MinRotationSpeed, settings.MaxRotationSpeed),
                             colors);
                p.tag = tag;
            }
        }

        public override void Update(GameTime gameTime)
        {
            float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // An index loop, so that a handler of evLostEvent may add particles to this system.
            for (int i = 0; i < particles.Count; i++)
            {
                Particle p = particles[i];
                if (!p.Active)
                    continue;

                p.Update(dt);
                if (!p.Active)
                {
                    // The particle has just ended: it is freed here once, so the event is raised
                    // once.
                    freeParticles.Enqueue(p);
                    if (iEventRise && !string.IsNullOrEmpty(p.tag) && evLostEvent != null)
                    {
                        evLostEvent(p.tag, p.Position);
                    }
                }
            }

            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            if (LiveCount == 0)
                return;

            spriteBatch.Begin(SpriteSortMode.Deferred, settings.Additive ? BlendState.Additive : BlendState.AlphaBlend);
            foreach (Particle p in particles)
            {
                if (!p.Active)
                    continue;

                // t runs from 0 to 1 over the particle's life; the colour moves through
                // ColOutBeforAfter from the first colour to the last.
                float t = p.TimeSinceStart / p.Lifetime;
                Color[] cols = p.ColOutBeforAfter;
                float pos = t * (cols.Length - 1);
                int c = Math.Min((int)pos, cols.Length - 2);
                Color color = cols.Length == 1 ? cols[0] : Color.Lerp(cols[c], cols[c + 1], pos - c);

                color *= MathHelper.Lerp(settings.StartAlpha, settings.EndAlpha, t);
                spriteBatch.Draw(texture, p.Position, null, color, p.Rotation, origin, p.Scale, SpriteEffects.None, 0f);
            }
            spriteBatch.End();

            base.Draw(gameTime);
        }
    }
}
