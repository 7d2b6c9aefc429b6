/*
 * Models one thrown dart: it plays a dart-and-shadow throw animation, then a fading score popup,
 * and keeps the board number and multiplier that make its score. startThrow begins the cycle, and
 * each Update moves ThrowState from WaitingForDartAnimation through WaitingForScoreAnimation to
 * Completed. Draw reads that same state to choose what to render, and its depth shrinks as the
 * dart's Y grows. startMatch clears score and state between matches. writeDart and readDart carry
 * position, multiplier and number in one fixed order, so a dart can be rebuilt from a packet.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

#endregion

namespace melrolor
{
    /// <summary>
    /// A single dart: its throw animation with shadow, the score popup
    /// and the board position, number and multiplier it hit.
    /// </summary>
    public class Dart : Sprite
    {
        
        
        #region ThrowState
        public enum ThrowStateEnum { Idle, WaitingForDartAnimation, WaitingForScoreAnimation, Completed}
        /// <summary>
        /// Starts as Completed, so a new dart is drawn but not animated until startThrow is called.
        /// </summary>
        public ThrowStateEnum ThrowState = ThrowStateEnum.Completed;
        #endregion
        #region Texture Stuff
        private AnimatedTexture dartTexture;
        private AnimatedTexture shadowTexture;
        #endregion
        public float LAYER = .7f;
        SpriteFont scoreFont;
        /// <summary>
        /// Popup opacity from 0 to 255, set by Update and used by both DrawString calls in Draw.
        /// </summary>
        byte ScoreAlpha;
        Color ScoreColor = Color.White;
        public int Multiplier;
        public int Number;

        /// <summary>
        /// Length of the score popup's fade, compared against currentScoreTime, which Update adds
        /// to each frame.
        /// </summary>
        int scoreAnimationTime = 1000;
        int currentScoreTime = 0;

        public Vector2 ScorePosition;
        public DartsPlayer DartsPlayer = null;
        public Dart()
        {
            dartTexture = new AnimatedTexture(Vector2.Zero, 0, 1.75f, false, Color.White);
            // The shadow is rotated 125 degrees and tinted half-transparent black.
            shadowTexture = new AnimatedTexture(Vector2.Zero,
                        MathHelper.ToRadians(125), 1.75f, false, new Color(Color.Black, .5f));
        }

        public Dart(DartsPlayer player)
            : this()
        {
            this.DartsPlayer = player;
        }

        /// <summary>
        /// The scoreboard flag is never read, and this overload builds only dartTexture;
        /// shadowTexture stays null, which the null checks in startMatch, LoadContent and Draw
        /// allow for.
        /// </summary>
        public Dart(DartsPlayer player, bool scoreboard)
        {
            this.DartsPlayer = player;
            dartTexture = new AnimatedTexture(Vector2.Zero,
                        MathHelper.ToRadians(90), .5f, 10);
        }


        private float elapsedGametime;

        public float ElapsedGametime
        {
            get { return elapsedGametime; }
            set { elapsedGametime = value; }
        }


        
        //--------------------------------------------------------------
        #region constructors

        public Dart(int number, int multiplier)
        {
            Multiplier = multiplier;
            Number = number;
        }
        #endregion
        #region Match State Functions

        
        /// <summary>
        /// Returns the dart to its starting state for a new match, with zero number and multiplier,
        /// so Score is 0 and ToString gives an empty string.
        /// </summary>
        public void startMatch()
        {
            scoreAnimationTime = 1000;
            currentScoreTime = 0;
            ScoreAlpha = 0;
            ScoreColor = Color.White;

            ThrowState = ThrowStateEnum.Completed;
            Multiplier = 0;
            Number = 0;
            elapsedGametime = 0f;
            dartTexture.Reset();
            if (shadowTexture != null)
            {
                shadowTexture.Reset();
            }
        }
        #endregion
        #region LoadContent
        /// <summary>
        /// DartsPlayer must be set before this runs. MatchIndex 0 to 3 picks yellow, blue, red or
        /// pink, and any other index picks orange; ScoreColor matches the chosen texture.
        /// </summary>
        public override void LoadContent(ContentManager content)
        {
            scoreFont = DartsArena.Global.FxManager.getFont("Fonts/Score");
            switch (DartsPlayer.MatchIndex)
            {
                case 0: //Player 1
                    dartTexture.Load(content, "Textures/darts-yellow", 15, 32); 
                    ScoreColor = Color.Yellow;
                    break;
                case 1://Player 2
                    dartTexture.Load(content, "Textures/darts-blue", 15, 32);
                    ScoreColor = Color.Blue;  
                    break;
                case 2: //Player 3
                    dartTexture.Load(content, "Textures/darts-red", 15, 32);
                    ScoreColor = Color.Red;  
                    break;
                case 3:
                    dartTexture.Load(content, "Textures/darts-pink", 15, 32);
                    ScoreColor = Color.Pink;
                    break;
                default:
                    dartTexture.Load(content, "Textures/darts-orange", 15, 32);
                    ScoreColor = Color.Orange;
                    break;
            }
            if (shadowTexture != null)
            {
                // The shadow reuses the red dart texture and relies on the black half-alpha tint
                // set in the constructor.
                shadowTexture.Load(content, "Textures/darts-red", 15, 32);
            }
        }
        #endregion
        #region EarlierFunctions

        
        public void startThrow()
        {
            ThrowState = ThrowStateEnum.WaitingForDartAnimation;
            dartTexture.Reset();
            dartTexture.Play();
            shadowTexture.Reset();
            shadowTexture.Play();
        }
        #endregion
        public override void Update(GameTime gameTime)
        {
            // When the dart animation pauses, the state changes to WaitingForScoreAnimation, and
            // the next if block runs in this same call. The popup therefore starts at full opacity
            // in the frame where the sound plays.
            if (ThrowState == ThrowStateEnum.WaitingForDartAnimation)
            {
                dartTexture.UpdateFrame(gameTime.ElapsedGameTime.Milliseconds);
                shadowTexture.UpdateFrame(gameTime.ElapsedGameTime.Milliseconds);
                if (dartTexture.IsPaused)
                {
                    ThrowState = ThrowStateEnum.WaitingForScoreAnimation;
                    ScorePosition = Position - new Vector2(25, 25);
                    currentScoreTime = 0;
                    DartsPlayer.MatchLayout.playRandomDartHitsBoardSound();
                }
            }

            if (ThrowState == ThrowStateEnum.WaitingForScoreAnimation)
            {
                ScorePosition += new Vector2(1, 1);
                if (currentScoreTime == 0)
                {
                    ScoreAlpha = 255;
                }
                else
                {
                    // Fades linearly: at 500 of 1000 ms, 255 × 0.5 = 127.5, which the cast makes
                    // 127. The alpha is always computed before the increment, and the state ends
                    // once the time passes 1000, so the factor never goes below zero.
                    ScoreAlpha = (byte)(255 * (1 - (double)(currentScoreTime) / scoreAnimationTime));
                }
                currentScoreTime += gameTime.ElapsedGameTime.Milliseconds;
                if (currentScoreTime > scoreAnimationTime)
                {
                    ThrowState = ThrowStateEnum.Completed;
                }
            }
        }

        public override void HandleInput(InputState input)
        {
            

        }

        private float computeLayer()
        {
            // Example: Y = 360 on a 720-pixel display gives 0.5 × 0.03 = 0.015, so Draw uses a
            // depth of 0.7 − 0.015 − 0.01 = 0.675.
            return Position.Y / DartsArena.Global.GraphicsDevice.DisplayMode.Height * .03f;
        }
        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // True in every state except Idle.
            if (ThrowState == ThrowStateEnum.WaitingForDartAnimation ||
                ThrowState == ThrowStateEnum.Completed ||
                ThrowState == ThrowStateEnum.WaitingForScoreAnimation)
            {
                Vector2 dartPos = Position + new Vector2(-10.5f, -dartTexture.Height + 13);
                if (shadowTexture != null)
                {
                    // The shadow's X offset shrinks as the frame number grows: frame 0 gives 104 +
                    // 14 × 20 = 384, and frame 13 gives 104 + 20 = 124.
                    shadowTexture.DrawFrame(spriteBatch, dartPos + new Vector2(104 + (13 - shadowTexture.Frame +1) * 20, 159), 
                        LAYER - computeLayer() - .01f);
                }
                dartTexture.DrawFrame(spriteBatch, dartPos, LAYER - computeLayer() - .01f);
            }

            if (ThrowState == ThrowStateEnum.WaitingForScoreAnimation)
            {
                // Draws a black copy offset by (2, 2), then the colored text on top of it at a
                // depth 0.01 lower, using the same fading alpha.
                spriteBatch.DrawString(scoreFont, "  " + Score, ScorePosition + new Vector2(2, 2), new Color(Color.Black, ScoreAlpha), 0,
                        new Vector2(0, 0), 1f, SpriteEffects.None, LAYER - .01f);
                spriteBatch.DrawString(scoreFont, "  " + Score, ScorePosition , new Color(ScoreColor, ScoreAlpha), 0,
                        new Vector2(0, 0), 1f, SpriteEffects.None, LAYER - .02f);
            }
        }

        public int Score
        {
            get
            {
                return Multiplier * Number;
            }
        }


        /// <summary>
        /// readDart must read these fields in the same order: Position, then Multiplier, then
        /// Number.
        /// </summary>
        public void writeDart(PacketWriter packetWriter)
        {
            packetWriter.Write(Position);
            packetWriter.Write(Multiplier);
            packetWriter.Write(Number);
        }

        public void readDart(PacketReader packetReader)
        {
            Position = packetReader.ReadVector2();
            Multiplier = packetReader.ReadInt32();
            Number = packetReader.ReadInt32();
        }

        public override string ToString()
        {
            // Multipliers 1, 2 and 3 map to S, D and T plus the number, for example 3 and 20 give
            // "T20". Any other multiplier returns an empty string.
            switch (Multiplier)
            {
                case 1:
                    return "S" + Number;
                case 2:
                    return "D" + Number;
                case 3:
                    return "T" + Number;
                default:
                    return "";
            }
        }
    }
}
