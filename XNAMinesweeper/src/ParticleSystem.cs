using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xframework2;

namespace XNAMinesweeper
{
    public abstract class ParticleSystem
    {
        public const int AlphaBlendDrawOrder = 100;
        public const int AdditiveDrawOrder = 200;

        // stores all of the particles, and tracks which ones are available
        private Particle[] particles;
        private Queue<Particle> freeParticles;

        // child classes can override this to specify how random their initial
        // settings are
        protected abstract void InitializeConstants();

        // these are filled in by child classes, and give the ranges between
        // which each quantity will be randomly initialized.
        protected int minNumParticles;
        protected int maxNumParticles;

        protected float minInitialSpeed;
        protected float maxInitialSpeed;

        protected float minAcceleration;
        protected float maxAcceleration;

        protected float minRotationSpeed;
        protected float maxRotationSpeed;

        protected float minLifetime;
        protected float maxLifetime;

        protected float minScale;
        protected float maxScale;

        private int howManyEffects;

        // how many particles are free to be shown?
        public int FreeParticleCount { get { return freeParticles.Count; } }

        // used to generate randomness
        XRandom rand = new XRandom();
        private Vector2 origin;

        protected ParticleSystem(int howManyEffects)
        {
            this.howManyEffects = howManyEffects;
        }

        public void Initialize()
        {
            // we need to know how many to initialize, and we need to know our
            // randomness information, which is defined in child classes.
            InitializeConstants();

            // initialize the particles themselves
            particles = new Particle[howManyEffects * maxNumParticles];
            // The pool is allocated once at full size, maxNumParticles per effect, so no
            // allocation happens during play.
            freeParticles = new Queue<Particle>(howManyEffects * maxNumParticles);
            for (int i = 0; i < particles.Length; i++)
            {
                particles[i] = new Particle();
                freeParticles.Enqueue(particles[i]);
            }

            XTexture2D tex = XTextureManager.GetXTex2d("Particle");
            origin.X = tex.FrameWidth / 2;
            origin.Y = tex.FrameHeight / 2;
        }

        /// <summary>
        /// Creates the proper number of particles, with randomness, at the given
        /// position.
        /// </summary>
        /// <param name="where">Position to create the particles.</param>
        public void AddParticles(Vector2 where)
        {
            // determine how many particles to create
            int howMany = rand.NextInt(minNumParticles, maxNumParticles);

            // try to add that many particles, but if we run out... stop
            for (int i = 0; i < howMany && freeParticles.Count > 0; i++)
            {
                // grab a particle off of the free list
                Particle p = freeParticles.Dequeue();

                // initialize it
                this.InitializeParticle(p, where);
            }
        }

        protected virtual void InitializeParticle(Particle p, Vector2 where)
        {
            // pick a random direction
            Vector2 direction = PickRandomDirection();

            // pick random values for each attribute
            float velocity = rand.NextFloat(minInitialSpeed, maxInitialSpeed);
            float acceleration = rand.NextFloat(minAcceleration, maxAcceleration);
            float lifetime = rand.NextFloat(minLifetime, maxLifetime);
            float scale = rand.NextFloat(minScale, maxScale);
            float rotationSpeed = rand.NextFloat(minRotationSpeed, maxRotationSpeed);

            // Picks one of the four 32x32 frames in the 2x2 particle sheet.
            int frameCol = rand.NextInt(2);
            int frameRow = rand.NextInt(2);
            // then initialize it with those random values.  initialize will save
            // the values that are passed in, and perform some conversions on them
            // to prepare them for per-frame use.
            Rectangle sourceRect = new Rectangle(frameCol * 32, frameRow * 32, 32, 32);
            p.Initialize(
                where + (direction * rand.NextFloat(0f, 16f)),
                velocity * direction,
                acceleration * direction,
                lifetime,
                scale,
                rotationSpeed,
                sourceRect);            
        }

        /// <summary>
        /// Pick a random direction in which a particle should be emitted.
        /// By overriding this method, you can change the pattern in which
        /// particles will be created.
        /// </summary>
        /// <returns>The direction along which a particle should be launched.</returns>
        protected virtual Vector2 PickRandomDirection()
        {
            float angle = rand.NextFloat(0, MathHelper.TwoPi);
            
            return new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle));
        }

        /// <summary>
        /// Goes through each particle, and tells it to update.  The particles are
        /// then responsible for their own updating.
        /// </summary>
        /// <param name="dt">dt, the time since the last update.</param>
        public void Update(float dt)
        {
            foreach (Particle p in particles)
            {
                // if the particle is inactive, skip it
                if (!p.Active)
                    continue;

                // go ahead and update the particle, and determine if it should still
                // be active after the update.
                p.Update(dt);
                // A particle that dies this frame goes back into the free queue exactly once,
                // because inactive particles are skipped before update.
                if (!p.Active)
                {
                    freeParticles.Enqueue(p);
                    continue;
                }
            }
        }

        /// <summary>
        /// Calls the draw method on every active particle.
        /// </summary>
        /// <param name="spriteBatch">The sprite batch to draw with</param>
        public void Draw(SpriteBatch spriteBatch)
        {
            foreach (Particle p in particles)
            {
                // skip inactive particles
                if (!p.Active)
                    continue;

                // compute age as a number between 0 and 1
                float age = p.TimeSinceStart / p.Lifetime;

                // we want to fade out toward the end of our life.
                float alpha = 4 * (1 - age);

                // compute the color from the alpha
                Color color = new Color(new Vector4(1, 1, 1, alpha));

                // we want todays scale to be somewhere between p.Scale * 0.75 and
                // p.Scale.  lets compute that now.
                float scale = p.Scale * (.75f + .25f * age);

                // actually draw the sprite!
                spriteBatch.Draw(
                    XTextureManager.GetTex2d("Particle"),
                    p.Position,
                    p.SourceRect,
                    color,
                    p.Rotation,
                    origin,
                    scale,
                    SpriteEffects.None,
                    0);
            }
        }
    }
}
