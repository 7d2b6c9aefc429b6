/*
 * Runs the two-stripe aiming meter for a player's throw. A stripe sweeps back and forth along a
 * horizontal bar; the first select press freezes it and starts a stripe on the vertical bar, and
 * the second press freezes that one and records both positions. Update moves whichever stripe is
 * active using elapsed time, and HandleInput advances the state on the player's select input. Draw
 * paints the bar artwork, both stripes and a faint marker of the previous aim, while ThrowPosition
 * turns the stripe offsets into fractions of each bar's travel. startMatch resets the meter, and
 * startThrow lays the bars out relative to the player's Location.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace melrolor
{
    public class ThrowBars : Sprite
    {

        public const float LAYER = 0.8f;
        private Texture2D throwBarsTexture;
        private Texture2D blankTexture;
        /// <summary>
        /// The stripe's thickness along the bar it moves on. Each bar's travel is its length minus
        /// this width.
        /// </summary>
        private int stripeWidth = 6;
        private int stripeHeight = 21;

        private int horizontalX;
        private int horizontalY;
        private int horizontalLength = 300;
        private int verticalX;
        private int verticalY;
        private int verticalLength = 300;
        /// <summary>
        /// Stay -1 until the second press records an aim. Draw shows the faint marker only once
        /// both are zero or more.
        /// </summary>
        private double lastThrowBarXPos = -1;
        private double lastThrowBarYPos = -1;
        private DartsPlayer DartsPlayer;

        public ThrowBarsStateEnum ThrowBarsState;

        private double throwBarXVelocity;
        private double throwBarYVelocity;
        /// <summary>
        /// -1 marks a meter that is not yet laid out, which makes startThrow compute the bar
        /// geometry.
        /// </summary>
        private double throwBarXPos = -1;
        private double throwBarYPos = -1;

        public double CrosshairX
        {
            get
            {
                return crosshairX;
            }
            set
            {
                crosshairX = value;
            }
        }
        public double CrosshairY
        {
            get
            {
                return crosshairY;
            }
            set
            {
                crosshairY = value;
            }
        }

        private double crosshairX;
        private double crosshairY;

        /// <summary>
        /// startThrow enters XBarMoving, HandleInput steps XBarMoving to YBarMoving to YBarPressed,
        /// and endThrow returns to Idle.
        /// </summary>
        public enum ThrowBarsStateEnum
        {
            Idle,
            XBarMoving,
            XBarPressed,
            YBarMoving,
            YBarPressed,
            Timeout
        }
        
        public ThrowBars(DartsPlayer p)
        {
            this.DartsPlayer = p;
        }

        /// <summary>
        /// Resetting the positions to -1 makes the next startThrow lay the bars out afresh and
        /// hides the previous-aim marker.
        /// </summary>
        public void startMatch()
        {
            this.ThrowBarsState = ThrowBarsStateEnum.Idle;
            this.throwBarXPos = -1;
            this.throwBarYPos = -1;
            this.lastThrowBarXPos = -1;
            this.lastThrowBarYPos = -1;
        }

        public override void LoadContent(ContentManager content)
        {
            this.throwBarsTexture = DartsArena.Global.FxManager.getTexture("Textures/throwbars/throwbars1");
            this.blankTexture = DartsArena.Global.FxManager.getTexture("Textures/blank");
        }

        public void UnloadContent()
        {
        }

        public void startThrow()
        {
            // Layout happens only on the first throw after startMatch. Later throws keep the
            // stripes where they stopped and keep their last sweep direction.
            if (throwBarXPos < 0 && throwBarYPos < 0)
            {
                this.throwBarXVelocity = 375;
                this.throwBarYVelocity = 375;
                horizontalX = this.DartsPlayer.Location.X + 23;
                horizontalY = this.DartsPlayer.Location.Y + 16;
                horizontalLength = 197;
                verticalX = this.DartsPlayer.Location.X + 237;
                verticalY = this.DartsPlayer.Location.Y + 65;
                verticalLength = 197;
                // Integer division: 197 / 2 puts each stripe at 98 pixels, near the middle of its
                // 191-pixel travel.
                throwBarXPos = horizontalLength / 2;
                throwBarYPos = verticalLength / 2;
            }
            ThrowBarsState = ThrowBarsStateEnum.XBarMoving;
        }

        public void endThrow()
        {
            ThrowBarsState = ThrowBarsStateEnum.Idle;
        }

        public override void Update(GameTime gameTime)
        {
            if (ThrowBarsState == ThrowBarsStateEnum.XBarMoving)
            {
                // Uses only the Milliseconds part of the elapsed time. At 16 ms a stripe moves 16
                // × 375 / 1000 = 6 pixels.
                throwBarXPos += gameTime.ElapsedGameTime.Milliseconds * throwBarXVelocity / 1000d;
                if (throwBarXPos < 0) { throwBarXPos = 0; throwBarXVelocity = -throwBarXVelocity; }
                // The stripe bounces: past either end it is clamped to that end and its velocity
                // reversed, so with a length of 197 it runs between 0 and 191.
                if (throwBarXPos > horizontalLength - stripeWidth)
                {
                    throwBarXPos = horizontalLength - stripeWidth;
                    throwBarXVelocity = -throwBarXVelocity;
                }
            }

            if (ThrowBarsState == ThrowBarsStateEnum.YBarMoving)
            {
                throwBarYPos += gameTime.ElapsedGameTime.Milliseconds * throwBarYVelocity / 1000d;
                if (throwBarYPos < 0) { throwBarYPos = 0; throwBarYVelocity = -throwBarYVelocity; }
                if (throwBarYPos > verticalLength - stripeWidth)
                {
                    throwBarYPos = verticalLength - stripeWidth;
                    throwBarYVelocity = -throwBarYVelocity;
                }
            }
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // The bar artwork is drawn at the player's Location, the same origin startThrow used
            // to place the stripes.
            spriteBatch.Draw(throwBarsTexture, DartsPlayer.Location, null, new Color(Color.White, 242), 0f, Vector2.Zero,
                SpriteEffects.None, 0.81f);


            Rectangle rh = new Rectangle(horizontalX + (int)throwBarXPos, horizontalY,
                stripeWidth, stripeHeight);
            spriteBatch.Draw(blankTexture, rh, null, DartsPlayer.PlayerColor, 0f, Vector2.Zero,
                SpriteEffects.None, LAYER);

            // The vertical stripe swaps the dimensions, 21 wide and 6 tall, and moves down from
            // verticalY.
            Rectangle rv = new Rectangle(verticalX, verticalY + (int)throwBarYPos,
                stripeHeight, stripeWidth);
            spriteBatch.Draw(blankTexture, rv, null, DartsPlayer.PlayerColor, 0f, Vector2.Zero,
                SpriteEffects.None, LAYER);

            if (lastThrowBarXPos >= 0 && lastThrowBarYPos >= 0)
            {
                Rectangle rhg = new Rectangle(horizontalX + (int)lastThrowBarXPos, horizontalY, stripeWidth, stripeHeight);
                // The recorded aim is drawn in the player's color at alpha 16, so it shows only as
                // a faint mark next to the live stripes.
                spriteBatch.Draw(blankTexture, rhg, null, new Color(DartsPlayer.PlayerColor, 16), 0f, Vector2.Zero, SpriteEffects.None, LAYER);

                Rectangle rvg = new Rectangle(verticalX, verticalY + (int)lastThrowBarYPos, stripeHeight, stripeWidth);
                spriteBatch.Draw(blankTexture, rvg, null, new Color(DartsPlayer.PlayerColor, 16), 0f, Vector2.Zero, SpriteEffects.None, LAYER);
            }


        }

        public override void HandleInput(InputState input)
        {
            
            // Second players answer to GeneralSelect2 and all others to GeneralSelect. Both
            // branches step the state the same way, and presses in any other state are ignored.
            if (this.DartsPlayer.PlayerType == melrolor.DartsPlayer.PlayerTypeEnum.SecondPlayer)
            {
                if (input.GeneralSelect2)
                {
                    if (ThrowBarsState == ThrowBarsStateEnum.XBarMoving) ThrowBarsState = ThrowBarsStateEnum.YBarMoving;
                    else if (ThrowBarsState == ThrowBarsStateEnum.YBarMoving)
                    {
                        ThrowBarsState = ThrowBarsStateEnum.YBarPressed;
                        // Copied on the second press; these values drive the previous-aim marker
                        // in Draw.
                        this.lastThrowBarXPos = this.throwBarXPos;
                        this.lastThrowBarYPos = this.throwBarYPos;
                    }
                }
            }
            else
            {
                if (input.GeneralSelect)
                {
                    if (ThrowBarsState == ThrowBarsStateEnum.XBarMoving) ThrowBarsState = ThrowBarsStateEnum.YBarMoving;
                    else if (ThrowBarsState == ThrowBarsStateEnum.YBarMoving)
                    {
                        ThrowBarsState = ThrowBarsStateEnum.YBarPressed;
                        this.lastThrowBarXPos = this.throwBarXPos;
                        this.lastThrowBarYPos = this.throwBarYPos;
                    }
                }
            }
        }
        public Vector2 ThrowPosition
        {
            get
            {
                // Adds half a stripe (integer 6 / 2 = 3) and divides by the travel. E.g. a stripe
                // at 98 on a 197 bar gives 101 / 191 ≈ 0.53, and the two ends give 3 / 191 ≈ 0.016
                // and 194 / 191 ≈ 1.016.
                double x = (throwBarXPos + stripeWidth / 2) / (horizontalLength - stripeWidth);
                double y = (throwBarYPos + stripeWidth / 2) / (verticalLength - stripeWidth);

                return new Vector2((float)x, (float)y);
            }
        }
    }
}
