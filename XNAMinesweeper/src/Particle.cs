/*
 * Plain state holder for one particle: Initialize resets every field so an instance can be reused,
 * Update advances it by one step, and Active reports whether its age is still below its lifetime.
 * Nothing here draws it; SourceRect is only stored.
 */
using Xframework2;
using Microsoft.Xna;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace XNAMinesweeper
{
    public class Particle
    {
        private float lifetime;
        public float Lifetime
        {
            get { return lifetime; }
            set { lifetime = value; }
        }
        private float timeSinceStart;
        public float TimeSinceStart
        {
            get { return timeSinceStart; }
            set { timeSinceStart = value; }
        }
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

        /// <summary>
        /// With a lifetime of 0 or less the particle is inactive right after Initialize, since
        /// TimeSinceStart starts at 0.
        /// </summary>
        public bool Active
        {
            get { return TimeSinceStart < Lifetime; }
        }

        public Vector2 Position;
        public Vector2 Velocity;
        public Vector2 Acceleration;
        public Rectangle SourceRect;

        public void Initialize(Vector2 position, Vector2 velocity, Vector2 acceleration, float lifetime, float scale, float rotationSpeed, Rectangle rect)
        {
            Position = position;
            Velocity = velocity;
            Acceleration = acceleration;
            Lifetime = lifetime;
            Scale = scale;
            RotationSpeed = rotationSpeed;
            // Age and rotation are reset here, so a reused particle does not inherit the previous
            // one's spin angle or elapsed time.
            TimeSinceStart = 0;
            Rotation = 0;
            SourceRect = rect;
        }
        /// <summary>
        /// Position and rotation move by a fixed step per call and ignore dt, so their speed
        /// depends on the call rate. Acceleration is per unit of dt, like the lifetime clock.
        /// </summary>
        public void Update(float dt)
        {
            // Velocity is updated before Position, so this call's acceleration already affects
            // this step's movement.
            Velocity += Acceleration * dt;
            Position += Velocity;
            Rotation += RotationSpeed;
            TimeSinceStart += dt;
        }
    }
}
