#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace melrolor
{
    /// <summary>
    /// Base of everything drawn in a match: a rectangle on screen with content, update, draw and
    /// input steps that do nothing unless overridden.
    /// </summary>
    public abstract class Sprite
    {
        Rectangle location;
        Vector2 position;

        public Sprite()
        {
        }

        public Sprite(Rectangle location)
        {
            Location = location;
        }

        /// <summary>
        /// Setting it also moves Position to its centre.
        /// </summary>
        public Rectangle Location
        {
            get { return location; }
            set
            {
                location = value;
                position = new Vector2(value.X + value.Width / 2f, value.Y + value.Height / 2f);
            }
        }

        /// <summary>
        /// The centre of Location. Setting it moves Location and keeps the exact point.
        /// </summary>
        public Vector2 Position
        {
            get { return position; }
            set
            {
                position = value;
                location.X = (int)(value.X - location.Width / 2f);
                location.Y = (int)(value.Y - location.Height / 2f);
            }
        }

        public Vector2 Size
        {
            get { return new Vector2(location.Width, location.Height); }
        }

        public virtual void LoadContent(ContentManager content) { }

        public virtual void Update(GameTime gameTime) { }

        public virtual void Draw(GameTime gameTime, SpriteBatch spriteBatch) { }

        public virtual void HandleInput(InputState input) { }
    }
}
