using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Xframework2
{
    /// <summary>
    /// This class handles all camera movement, manipulation, and translations
    /// </summary>
    public class XCamera2D
    {
        /// <summary>
        /// Gets/Sets the camera rotation in radians
        /// </summary>
        public float Rotation
        {
            get { return rotation; }
            // Only one turn is added or removed, so inputs from -2π to 4π land in [0, 2π]; e.g. 7
            // becomes about 0.717 and -1 about 5.283.
            set
            {
                rotation = value;
                if (rotation > MathHelper.TwoPi)
                {
                    rotation -= MathHelper.TwoPi;
                    return;
                }
                else if (rotation < 0)
                {
                    rotation += MathHelper.TwoPi;
                }
            }
        }
        /// <summary>
        /// Gets/Sets current camera zoom
        /// </summary>
        public float Zoom
        {
            get
            {
                return zoom;
            }
            set
            {
                // Floored at 0.01 so the scale matrix never collapses to zero, which would leave
                // Matrix.Invert nothing to invert and GetBoundingRect an empty rectangle.
                zoom = MathHelper.Max(.01f, value);
            }
        }

        /// <summary>
        /// Current camera rotation
        /// </summary>
        float rotation;
        /// <summary>
        /// The world point that appears at the screen center.
        /// </summary>
        public Vector2 position = Vector2.Zero;
        float zoom = 1f;
        /// <summary>
        /// Holds half the screen width; the constructor halves it.
        /// </summary>
        public float screenWidth;
        public float screenHeight;

        Matrix worldMatrix; Matrix screenMatrix;

        /// <summary>
        /// Determines if the camera should be constrained within a space
        /// </summary>
        bool cameraConstrained = false;
        /// <summary>
        /// How far the camera will travel before it hits a boundry
        /// </summary>
        Rectangle constraintRect;

        /// <summary>
        /// Default constructor, initializes width and height, as well as first Lookat position
        /// </summary>
        /// <param name="screenWidth">Width of screen</param>
        /// <param name="screenHeight">Height of Screen</param>
        public XCamera2D(int screenWidth, int screenHeight)
        {
            // e.g. 800x600 stores 400 and 300 and starts the camera looking at (400, 300), the
            // screen center.
            this.screenWidth = screenWidth / 2f;
            this.screenHeight = screenHeight / 2f;
            LookAt(new Vector2(this.screenWidth, this.screenHeight));
        }

        /// <summary>
        /// Constrains camera within a box, sets ConstrainedCamera to true
        /// </summary>
        /// <param name="x">The width point the camera cannot cross</param>
        /// <param name="y">The height point the camera cannot cross</param>
        /// <param name="width">The total width the camera can travel</param>
        /// <param name="height">The total height the camera can travel</param>
        public void ConstrainCamera(int x, int y, int width, int height)
        {
            cameraConstrained = true;
            constraintRect = new Rectangle(x, y, width, height);
        }
        /// <summary>
        /// Stops the camera from being constrained
        /// </summary>
        public void StopConstraining()
        {
            cameraConstrained = false;
        }

        /// <summary>
        /// Gets a copy of the camera rectangle
        /// </summary>
        /// <returns>Rectangle with width and height equal to screen elements, at position of the camera</returns>
        public Rectangle GetBoundingRect()
        {
            // Each side extends half the screen times zoom from position; e.g. 800x600 at zoom 2
            // looking at (400, 300) gives (-400, -300, 1600, 1200). Rotation is not taken into
            // account.
            return new Rectangle((int)(position.X - (screenWidth * zoom)), (int)(position.Y - (screenHeight * zoom)), (int)((screenWidth * 2) * zoom), (int)((screenHeight * 2) * zoom));
        }

        /// <summary>
        /// Sets current position of the camera
        /// </summary>
        /// <param name="position">Position to look at</param>
        public void LookAt(Vector2 position)
        {
            this.position.X = position.X;
            this.position.Y = position.Y;
        }

        /// <summary>
        /// Sets the zoom directly
        /// </summary>
        public void SetZoom(float zoom)
        {
            this.Zoom = zoom;
        }

        /// <summary>
        /// Lerps the zoom towards a target by amount defined by speed
        /// </summary>
        public void LerpToZoom(float zoom, float speed)
        {
            // Writes the field directly, so the 0.01 floor of Zoom does not apply here.
            this.zoom = MathHelper.Lerp(this.zoom, zoom, speed);
        }

        /// <summary>
        /// Moves the camera to a position by amount defined by speed
        /// </summary>
        public void MoveTo(Vector2 position, float speed)
        {
            // speed 0 leaves the camera in place, 1 snaps to the target, and 0.1 covers 10% of the
            // remaining distance per call.
            this.position = Vector2.Lerp(this.position, position, speed);
        }


        /// <summary>  
        /// Lerps camera to a new rotation by a specified percentage 
        /// </summary>
        /// <param name="rot">Rotation</param>
        public void LerpRotateCamera(float rot, float speed)
        {
            // Clamps instead of wrapping, and the lerp goes the numeric way, so turning from 6.0
            // toward 0.2 sweeps back through most of a turn.
            rot = MathHelper.Clamp(rot, 0f, MathHelper.TwoPi);
            speed = MathHelper.Clamp(speed, 0f, 1f);
            rotation = MathHelper.Lerp(rotation, rot, speed);
        }

        /// <summary>
        /// Set camera to specified rotation
        /// </summary>
        /// <param name="rot">Rotation</param>
        public void RotateCamera(float rot)
        {
            // Clamps instead of wrapping like the Rotation setter: 7 becomes 2π and -1 becomes 0.
            rotation = MathHelper.Clamp(rot, 0f, MathHelper.TwoPi);
        }


        /// <summary>
        /// Update Camera position and other properties
        /// </summary>
        public void Update()
        {
            //Constraints
            if (cameraConstrained)
            {
                // Clamps the camera center, not its visible edges, and only here, so position may
                // lie outside the rectangle between a LookAt or MoveTo and the next Update.
                if (position.X < constraintRect.Left)
                {
                    position.X = constraintRect.Left;
                }
                else if (position.X > constraintRect.Right)
                {
                    position.X = constraintRect.Right;
                }
                if (position.Y < constraintRect.Top)
                {
                    position.Y = constraintRect.Top;
                }
                else if (position.Y > constraintRect.Bottom)
                {
                    position.Y = constraintRect.Bottom;
                }
            }

            //Build the matrices    
            screenMatrix = Matrix.CreateTranslation(-screenWidth, -screenHeight, 0)
                * Matrix.CreateScale(new Vector3(zoom, zoom, 1f))
                * Matrix.CreateRotationZ(rotation)
                * Matrix.CreateTranslation(position.X, position.Y, 0);
            // screenMatrix maps screen to world by moving the screen center to the origin,
            // zooming, rotating and then moving to position; XNA applies the factors left to
            // right, so their order matters. Its inverse maps world to screen.
            worldMatrix = Matrix.Invert(screenMatrix);
        }
        /// <summary>
        /// Get the world camera transform info (position, rotation, etc...)
        /// </summary>
        public Matrix GetWorldMatrix()
        {
            // Holds the result of the last Update; before the first Update it is the all-zero
            // default Matrix.
            return worldMatrix;
        }
        /// <summary>
        /// Get a matrix that will translate from screen to world
        /// </summary>
        public Matrix GetScreenToWorldMarix()
        {
            // Holds the result of the last Update, so changes made since then are not reflected.
            return screenMatrix;
        }
    }
}
