/*
 * Base pre-match screen that shows the match description and the two players, waits until every
 * player in the layout is ready, stores highscores, and after a countdown of about 2000 ms hands
 * the match to the subclass through startMatch. Subclasses supply startMatch and exitMenu.
 * Selecting any entry only marks the local player ready, and cancelling asks for confirmation
 * before calling exitMenu and removing the screen. Update drives a forward-only state machine,
 * Init to Start to ScrollDown to End, and removes the screen if sign-in is lost while it is
 * uncovered and focused. Draw places players by their position in PlayerList, and only the first
 * two are drawn.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using static melrolor.DartsArena;

namespace melrolor
{
    abstract class MatchSetupScreen : MenuScreen
    {
        /// <summary>
        /// Protected so subclasses can draw with the same large font. Here it draws the centred VS.
        /// </summary>
        protected SpriteFont bigFont;
        SpriteFont controllerFont;
        Texture2D dartsArenaTexture;
        Texture2D flashTexture;
        Texture2D backgroundTexture;
        Texture2D blankTexture;
        SpriteFont matchTypeBGFont;
        SpriteFont smallFont;


        /// <summary>
        /// Stages of Update. Init runs once, Start repeats until everyone is ready, ScrollDown
        /// counts down, and End follows startMatch, after which Update does nothing more.
        /// </summary>
        private enum ScreenStateEnum  //state transitions
        {
            Init,
            Start,
            ScrollDown,
            PlayerScrollDown,
            End
        }
        /// <summary>
        /// Set by the constructor and read on every Update and Draw without a null check, so a null
        /// match would throw on the first frame.
        /// </summary>
        protected DartsMatch match = null;

        ScreenStateEnum screenState = ScreenStateEnum.Init;
        /// <summary>
        /// Milliseconds left before startMatch. It is reset to 2000 when everyone becomes ready, so
        /// the delay counts from that moment.
        /// </summary>
        int startCountdown = 2000;
        /// <summary>
        /// Vertical position given to both avatars in Draw. Nothing in this class changes it.
        /// </summary>
        float avatary = -1.05f;
        public MatchSetupScreen(DartsMatch match) 
        {
            this.match = match;
        }

        public override void LoadContent()
        {
            base.LoadContent();
            bigFont = Global.FxManager.getFont("Fonts/OptionScreenFont");
            dartsArenaTexture = Global.FxManager.getTexture("Textures/menu/dartsarena");
            flashTexture = Global.FxManager.getTexture("Textures/improvision");
            blankTexture = Global.FxManager.getTexture("Textures/blank");
            backgroundTexture = Global.FxManager.getTexture("Textures/wallpaper9");
            matchTypeBGFont = Global.FxManager.getFont("Fonts/MatchTypeBG");
            smallFont = Global.FxManager.getFont("Fonts/OptionScreenSmallFont");
            controllerFont = Global.FxManager.getFont("Fonts/xboxControllerSpriteFont");

        }

        #region Handle Input

        /// <summary>
        /// Any entry index marks the match's local player ready. The Start stage of Update sees
        /// this on its next pass.
        /// </summary>
        protected override void OnSelectEntry(int entryIndex)
        {
            match.getLocalPlayer().PlayerReady = true;
        }

        /// <summary>
        /// Called by the accepted quit confirmation just before this screen removes itself, so
        /// subclasses can act before removal.
        /// </summary>
        abstract protected void exitMenu();

        protected override void OnCancel()
        {
            // Nothing changes until the box's Accepted event fires.
            MessageBoxScreen confirmQuitMessageBox = new MessageBoxScreen("Quit Match ?", true, true);

            confirmQuitMessageBox.Accepted += ExitMessageBoxAccepted;
            confirmQuitMessageBox.Cancelled += ExitMessageBoxCancelled;

            ScreenManager.AddScreen(confirmQuitMessageBox);
        }



        void ExitMessageBoxCancelled(object sender, EventArgs e)
        {
        }


        /// <summary>
        /// The subclass hook runs first, and only then is this screen taken off the manager.
        /// </summary>
        void ExitMessageBoxAccepted(object sender, EventArgs e)
        {
            exitMenu();           
            this.ScreenManager.RemoveScreen(this);
        }

        #endregion


        #region GameScreen Methods

        /// <summary>
        /// Called once from Update, when the countdown drops below zero. screenState is set to End
        /// first, so it cannot be called again.
        /// </summary>
        abstract protected void startMatch(DartsMatch match);

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            // Losing sign-in closes the screen, but only while it is both focused and uncovered,
            // so a screen on top postpones this check.
            if ((!otherScreenHasFocus && !coveredByOtherScreen) && !DartsArena.Global.SignedIn)
            {
                this.ScreenManager.RemoveScreen(this);
                return;
            }
            // The state machine advances whenever the screen is not covered, even if it lacks
            // focus.
            if (!coveredByOtherScreen)
            {
                switch (screenState)
                {
                    case ScreenStateEnum.Init:
                        string description = null;
                        // Arena matches show the local player's streak, using the offline or
                        // online ladder counter according to match.IsOnline. Example: 3 offline
                        // ladder wins gives "Current winning streak 3 matches".
                        if(match.IsArenaMode) { 
                            if (!match.IsOnline)
                                description = "Current winning streak " + (match.getLocalPlayer().SaveData.OfflineLadderMatchesWon) + " matches";
                            else if (match.IsOnline)
                                description = "Current winning streak " + (match.getLocalPlayer().SaveData.OnlineLadderMatchesWon) + " matches";
                        }
                        // Non-arena matches skip the box and go straight to Start, and their
                        // description stays null.
                        if (match.IsArenaMode)
                        {
                            this.ScreenManager.AddScreen(new MessageBoxScreen(description, true, false));
                        }
                        screenState = ScreenStateEnum.Start;
                        break;
                    case ScreenStateEnum.Start:
                        // Every player in PlayerList must be ready. An empty list counts as
                        // everybody ready.
                        bool everybody_ready = true;
                        foreach (DartsPlayer player in match.MatchLayout.PlayerList)
                        {
                            if (player.PlayerReady == false)
                                everybody_ready = false;
                        }
                        if (everybody_ready)
                        {
                            screenState = ScreenStateEnum.ScrollDown;
                            startCountdown = 2000;
                            // Highscores are stored once, at the move into ScrollDown. Remote
                            // players add the tempHighscores they carry, and local or
                            // local-network players add their own records.
                            foreach (DartsPlayer player in match.MatchLayout.PlayerList)
                            {
                                if (player.PlayerType == DartsPlayer.PlayerTypeEnum.RemoteNetworkPlayer)
                                {
                                    LeaderboardManager.Instance.addHighscores(player.tempHighscores); //store it
                                }
                                if (player.PlayerType == DartsPlayer.PlayerTypeEnum.LocalNetworkPlayer || player.PlayerType == DartsPlayer.PlayerTypeEnum.LocalPlayer)
                                {
                                    LeaderboardManager.Instance.addLocalPlayerHighscores(player); //store it
                                }
                            }
                        }
                        break;
                    case ScreenStateEnum.ScrollDown:
                        // The cast truncates fractional milliseconds, so 16.67 ms frames subtract
                        // 16. At that rate, 2000 reaches 0 after 125 frames and drops below zero
                        // on the 126th.
                        startCountdown -= (int)gameTime.ElapsedGameTime.TotalMilliseconds;
                        if (startCountdown < 0)
                        {
                            screenState = ScreenStateEnum.End;
                            startMatch(match);
                        }
                        break;
                    default:
                        break;
                }

            }
        }

        /// 
        /// Draws the match setup screen.
        /// 
        public override void Draw(GameTime gameTime)
        {
            // Draws the shared panel in one batch, then each player in separate Begin/End batches,
            // so avatar rendering happens while no SpriteBatch is open.
            base.Draw(gameTime);

            Viewport viewport = this.ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            Rectangle fullscreen = new Rectangle(0, 0, viewport.Width, viewport.Height);

            // p is the player's position in PlayerList. 0 draws on the left half (text centred at
            // x 360), 1 on the right (x 920), and any later players are skipped.
            int p = 0;
            int nameRowY = 570;

            this.ScreenManager.SpriteBatch.Begin();

            // Built from the match's description properties, separated by spaces with " Match"
            // appended, then centred on (640, 240) by subtracting half its measured size.
            string matchDescription = match.MatchOnOrOfflineDescription+" "+ match.MatchRankedOrUnrankedDescription+" "+match.BestOfDescription+" "+match.MatchTypeDescription+" "+match.MatchDescription+" Match";
            // Translucent backing panel with a darker header strip, alpha 30 and 60 out of 255.
            this.ScreenManager.SpriteBatch.Draw(blankTexture, new Rectangle(100, 200, 1080,430), new Color(Color.Black, 30));
            this.ScreenManager.SpriteBatch.Draw(blankTexture, new Rectangle(100, 200, 1080, 70), new Color(Color.Black, 60));
            this.drawShadowString(this.ScreenManager.SpriteBatch, this.smallFont, matchDescription, new Vector2(640 - (smallFont.MeasureString(matchDescription).X / 2), 240 - (smallFont.MeasureString(matchDescription).Y / 2)), false, Color.White);
            this.drawShadowString(this.ScreenManager.SpriteBatch, this.bigFont, "VS", new Vector2(640 - (bigFont.MeasureString("VS").X / 2), 400 - (bigFont.MeasureString("VS").Y / 2)), false, Color.White);
            this.ScreenManager.SpriteBatch.End();

            foreach (DartsPlayer player in match.MatchLayout.PlayerList)
            {
                if (p == 0)
                {

                    this.ScreenManager.SpriteBatch.Begin();
                    this.ScreenManager.SpriteBatch.Draw(blankTexture, new Rectangle(100, nameRowY - 10, 500, 60), null, new Color(Color.Black, 64), 0f, Vector2.Zero, SpriteEffects.None, .5f);
                    this.drawShadowString(this.ScreenManager.SpriteBatch, smallFont, player.Name, new Vector2(360 - (int)(smallFont.MeasureString(player.Name).X / 2), nameRowY), false);
                    this.ScreenManager.SpriteBatch.End();

                    // An avatar takes precedence over a gamer picture. The camera sits at z -5.1
                    // looking toward the origin, so world +x appears on screen left. That is why
                    // the left player gets x 1.6 and the right player -1.6, with mirrored yaw of
                    // 0.4 and -0.4.
                    if (player.avatar != null)
                    {
                        player.avatar.Position = new Vector3(1.6f, avatary, 0f);
                        player.avatar.Rotation = new Vector3(0f, 0.4f, 0f);
                        player.avatar.View = Matrix.CreateLookAt(new Vector3(0.0f, 0f, -5.1f), Vector3.Zero, Vector3.Up);
                        player.avatar.Update(gameTime);
                        player.avatar.Draw();
                    }
                    else if (player.gamerPicture != null)
                    {
                        this.ScreenManager.SpriteBatch.Begin();
                        this.ScreenManager.SpriteBatch.Draw(player.GamerPicture, new Rectangle(250, 300, 200, 200), Color.White);
                        this.ScreenManager.SpriteBatch.End();
                    }
                    this.ScreenManager.SpriteBatch.Begin();
                    if (player.PlayerReady == true)
                    {
                        // Alpha pulses as 128 + 64 * sin(t / 100 ms), between 64 and 192, one
                        // cycle about every 628 ms. The same formula drives every pulsing prompt
                        // here.
                        this.drawShadowString(this.ScreenManager.SpriteBatch, smallFont, "READY", new Vector2(360 - (int)(smallFont.MeasureString("READY").X / 2), nameRowY - 200), false,new Color(Color.White, (byte)(128 + 64 * Math.Sin(gameTime.TotalGameTime.TotalMilliseconds / 100))));
                    }
                    else
                    {
                        // Only players on this console get the start prompt. Other player types
                        // show nothing until they are ready.
                        if (player.PlayerType == DartsPlayer.PlayerTypeEnum.LocalPlayer || player.PlayerType == DartsPlayer.PlayerTypeEnum.LocalNetworkPlayer)
                        {
                            // Controller-font glyph drawn at half scale to the left of the text.
                            // The leading spaces in "     Start Match" leave room for it.
                            this.ScreenManager.SpriteBatch.DrawString(controllerFont, "'", new Vector2(235, nameRowY - 222), new Color(Color.White, (byte)(128 + 64 * Math.Sin(gameTime.TotalGameTime.TotalMilliseconds / 100))), 0f, Vector2.Zero, 0.5f, SpriteEffects.None, 1f);
                            this.drawShadowString(this.ScreenManager.SpriteBatch, smallFont, "     Start Match", new Vector2(360 - (int)(smallFont.MeasureString("     Start Match").X / 2), nameRowY - 200), false, new Color(Color.White, (byte)(128 + 64 * Math.Sin(gameTime.TotalGameTime.TotalMilliseconds / 100))));
                        }
                    }
                    this.ScreenManager.SpriteBatch.End();
                }
                if (p == 1)
                {
                    this.ScreenManager.SpriteBatch.Begin();
                    this.ScreenManager.SpriteBatch.Draw(blankTexture, new Rectangle(680, nameRowY - 10, 500, 60), null, new Color(Color.Black, 64), 0f, Vector2.Zero, SpriteEffects.None, .5f);
                    this.drawShadowString(this.ScreenManager.SpriteBatch, smallFont, player.Name, new Vector2(920 - (int)(smallFont.MeasureString(player.Name).X / 2), nameRowY), false);
                    this.ScreenManager.SpriteBatch.End();


                    if (player.avatar != null)
                    {
                        player.avatar.Position = new Vector3(-1.6f, avatary, 0f);
                        player.avatar.Rotation = new Vector3(0f, -0.4f, 0f);
                        player.avatar.View = Matrix.CreateLookAt(new Vector3(0.0f, 0f, -5.1f), Vector3.Zero, Vector3.Up);
                        player.avatar.Update(gameTime);
                        player.avatar.Draw();
                    }
                    else if (player.gamerPicture != null)
                    {
                        this.ScreenManager.SpriteBatch.Begin();
                        this.ScreenManager.SpriteBatch.Draw(player.GamerPicture, new Rectangle(830, 300, 200, 200), Color.White);
                        this.ScreenManager.SpriteBatch.End();
                    }
                    this.ScreenManager.SpriteBatch.Begin();
                    if (player.PlayerReady == true)
                    {
                        this.drawShadowString(this.ScreenManager.SpriteBatch, smallFont, "READY", new Vector2(920 - (int)(smallFont.MeasureString("READY").X / 2), nameRowY - 200), false, new Color(Color.White, (byte)(128 + 64 * Math.Sin(gameTime.TotalGameTime.TotalMilliseconds / 100))));
                    }
                    else
                    {
                        // Unlike the left slot, the right slot also prompts SecondPlayer.
                        if (player.PlayerType == DartsPlayer.PlayerTypeEnum.LocalPlayer || player.PlayerType == DartsPlayer.PlayerTypeEnum.LocalNetworkPlayer || player.PlayerType == DartsPlayer.PlayerTypeEnum.SecondPlayer)
                        {
                            this.ScreenManager.SpriteBatch.DrawString(controllerFont, "'", new Vector2(795, nameRowY - 222), new Color(Color.White, (byte)(128 + 64 * Math.Sin(gameTime.TotalGameTime.TotalMilliseconds / 100))), 0f, Vector2.Zero, 0.5f, SpriteEffects.None, 1f);
                            this.drawShadowString(this.ScreenManager.SpriteBatch, smallFont, "     Start Match", new Vector2(920 - (int)(smallFont.MeasureString("     Start Match").X / 2), nameRowY - 200), false, new Color(Color.White, (byte)(128 + 64 * Math.Sin(gameTime.TotalGameTime.TotalMilliseconds / 100))));
                        }
                    }
                    this.ScreenManager.SpriteBatch.End();
                }
                p++;
            }
        }
        #endregion

        /// <summary>
        /// Overload that draws in white.
        /// </summary>
        public void drawShadowString(SpriteBatch s, SpriteFont font, string text, Vector2 position, bool alignRight)
        {
            drawShadowString(s, font, text, position, alignRight, Color.White);
        }

        /// <summary>
        /// Draws the text twice: first a black copy offset by 2 px that keeps the colour's alpha,
        /// then the text itself. The shadow's layer depth is 0.9 and the text's is lower, which
        /// orders them only when the batch sorts by depth.
        /// </summary>
        public void drawShadowString(SpriteBatch s, SpriteFont font, string text, Vector2 position, bool alignRight, Color color)
        {
            if (alignRight)
            {
                // With alignRight, position marks the right edge, so x is reduced by the measured
                // width before drawing.
                s.DrawString(font, text, new Vector2((position.X + 2) - (int)font.MeasureString(text).X, position.Y + 2), new Color(Color.Black, color.A), 0f, Vector2.Zero, 1f, SpriteEffects.None, .9f);
                s.DrawString(font, text, new Vector2(position.X - (int)font.MeasureString(text).X, position.Y), color, 0f, Vector2.Zero, 1f, SpriteEffects.None, .89f);
            }
            else
            {
                s.DrawString(font, text, position + new Vector2(2, 2), new Color(Color.Black, color.A), 0f, Vector2.Zero, 1f, SpriteEffects.None, .9f);
                s.DrawString(font, text, position, color, 0f, Vector2.Zero, 1f, SpriteEffects.None, .88f);
            }
        }

    }

}
