#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace melrolor
{
    /// <summary>
    /// A sprite sheet whose frames lie side by side, played at a fixed rate. A run that does not
    /// loop stops and pauses on its last frame.
    /// </summary>
    public class AnimatedTexture
    {
        Texture2D texture;
        int frameCount;
        float timePerFrame;
        int frame;
        float totalElapsed;
        bool paused;
        bool loop;

        Vector2 origin;
        float rotation;
        float scale;
        Color color;

        public AnimatedTexture(Vector2 origin, float rotation, float scale, bool loop, Color color)
        {
            this.origin = origin;
            this.rotation = rotation;
            this.scale = scale;
            this.loop = loop;
            this.color = color;
        }

        /// <summary>
        /// The depth goes unused: DrawFrame is always given its layer.
        /// </summary>
        public AnimatedTexture(Vector2 origin, float rotation, float scale, float depth)
            : this(origin, rotation, scale, false, Color.White)
        {
        }

        public void Load(ContentManager content, string asset, int frameCount, int framesPerSec)
        {
            this.frameCount = frameCount;
            texture = content.Load<Texture2D>(asset);
            timePerFrame = 1000f / framesPerSec;
            frame = 0;
            totalElapsed = 0;
        }

        /// <summary>
        /// Advances by elapsed milliseconds.
        /// </summary>
        public void UpdateFrame(float elapsed)
        {
            if (paused)
                return;

            totalElapsed += elapsed;
            while (totalElapsed > timePerFrame)
            {
                totalElapsed -= timePerFrame;
                frame++;

                if (frame >= frameCount)
                {
                    if (loop)
                    {
                        frame = 0;
                    }
                    else
                    {
                        frame = frameCount - 1;
                        paused = true;
                        return;
                    }
                }
            }
        }

        public void DrawFrame(SpriteBatch batch, Vector2 screenPos, float layer)
        {
            int frameWidth = texture.Width / frameCount;
            Rectangle source = new Rectangle(frameWidth * frame, 0, frameWidth, texture.Height);

            batch.Draw(texture, screenPos, source, color, rotation, origin, scale, SpriteEffects.None, layer);
        }

        /// <summary>
        /// Back to the first frame; the paused state is kept.
        /// </summary>
        public void Reset()
        {
            frame = 0;
            totalElapsed = 0;
        }

        public void Play()
        {
            paused = false;
        }

        public bool IsPaused
        {
            get { return paused; }
        }

        public int Frame
        {
            get { return frame; }
        }

        /// <summary>
        /// Height of one frame, unscaled.
        /// </summary>
        public int Height
        {
            get { return texture.Height; }
        }
    }
}
