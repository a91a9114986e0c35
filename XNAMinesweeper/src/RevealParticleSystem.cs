/*
 * Sets up a burst of 25 to 50 slow particles per effect, with lifetimes from 1000 to 2000, scales
 * from 0.3 to 2 and slight spin. Each particle is given an acceleration that opposes its starting
 * velocity, so it drifts out and slows over its life.
 */
using Xframework2;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace XNAMinesweeper
{
    public class RevealParticleSystem : ParticleSystem
    {
        public RevealParticleSystem(int howManyEffects) : base(howManyEffects)
        { }

        protected override void InitializeConstants()
        {
            minInitialSpeed = 0f;
            maxInitialSpeed = 0.5f;

            minAcceleration = 0f;
            maxAcceleration = 0.0f;

            minLifetime = 1000f;
            maxLifetime = 2000f;

            minScale = 0.3f;
            maxScale = 2f;

            minNumParticles = 25;
            maxNumParticles = 50;

            minRotationSpeed = -0.01f;
            maxRotationSpeed = 0.01f;
        }

        protected override void InitializeParticle(Particle p, Vector2 where)
        {
            base.InitializeParticle(p, where);
            
            // The acceleration opposes the velocity with size speed over lifetime, for example 0.5
            // / 1000 = 0.0005, which at a constant rate cancels the starting velocity after
            // exactly one lifetime; the random acceleration range above is set to zero.
            p.Acceleration = -p.Velocity / p.Lifetime;
        }
    }
}
