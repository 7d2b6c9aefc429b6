/*
 * Draws and drives the shared match screen: a dartboard, a scoreboard and a list of players, plus
 * timed overlays for the pre-leg countdown and the next-turn banner, and the sound call-outs for
 * throws. Each frame Update forwards time to the board, scoreboard and players, runs the delayed
 * score call-out, and advances the countdown while the match is in its Countdown state, then
 * switches the match to Busy. It also copies the board's crosshair into every player's throw bars.
 * Draw paints the same parts, then restarts the caller's SpriteBatch so avatars are drawn in a
 * batch of their own. DartsMatch must be set before LoadContent, Update, Draw or HandleInput,
 * since each reaches the player list through it.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace melrolor
{
    public abstract class MatchLayout : Sprite
    {
        /// <summary>
        /// Left padding in pixels of the next-turn banner background; the background is 30 px wider
        /// than the text, so the text sits with 15 px on each side.
        /// </summary>
        private const int edge = 15;
        private Dartboard dartboard;
        private Scoreboard scoreboard;
        private DartsMatch dartsMatch;

        /// <summary>
        /// Holds the list passed to the constructor by reference; players are loaded, updated,
        /// drawn and given input in this list's order.
        /// </summary>
        private List<DartsPlayer> playerList;

        public List<DartsPlayer> PlayerList
        {
            get { return playerList; }
        }

        public Dartboard Dartboard {
            get { return dartboard; }
            set { dartboard = value; }
        }
        public Scoreboard Scoreboard {
            get { return scoreboard; }
            set { scoreboard = value; }
        }
        public DartsMatch DartsMatch
        {
            get { return dartsMatch; }
            set { dartsMatch = value; }
        }

        ////////////////////////////////////////////////////////////////////
        // Sound effect section
        ////////////////////////////////////////////////////////////////////
        private SoundEffect dartHit1;
        private SoundEffect dartHit2;
        private SoundEffect dartHit3;
        private SoundEffect go;
        private Texture2D blankTexture;

        private SoundEffect player1Wins;
        private SoundEffect player2Wins;
        private SoundEffect gameOn;

        private SoundEffect applause;
        private SoundEffect groan;

        private SpriteFont bigFont;
        private SpriteFont smallFont;

        //////////////////////////////////////////
        // Other stuff
        private bool showNextTurnAnimation;

        private Color nextTurnColor;

        private string st = null;

        /// <summary>
        /// One pending delayed call-out. playDelayedScoreSound fills these three fields and Update
        /// consumes them, and a second call before it fires overwrites the first.
        /// </summary>
        private bool doDelayScore = false;
        private int delayTimer = 0;
        private int delayScore = 0;

        /// <summary>
        /// Countdown clock in milliseconds. It starts and resets at 8000, shows labels from 7000
        /// down to 3000 and ends the countdown below 3000, so about one silent second comes before
        /// four labelled ones.
        /// </summary>
        private int countdowntimer = 8000;
        private string countdownLabel = "";
        private bool samplePlaying = false;
        /// <summary>
        /// Next-turn banner clock in milliseconds; playNextTurnAnimation sets it to 2000.
        /// </summary>
        private int nextTimer = 1500;
        private string nextTurnName;

        /// <summary>
        /// Constructor of the layout
        /// </summary>
        public MatchLayout(List<DartsPlayer> l )
        {
            // Covers a 1280 by 720 screen from the top-left corner.
            Location = new Rectangle(0, 0, 1280, 720);
            playerList = l;

            // Every player gets the same panel rectangle and a back-reference to this layout.
            foreach (DartsPlayer p in PlayerList)
            {
                p.Location = new Rectangle(850, 100, 275, 275);
                p.MatchLayout = this;
            }
        }

        /// <summary>
        /// Get the index of the list of a player by his name
        /// </summary>
        public int getPlayerIndex(String name)
        {
           // Returns the position of the first player whose name matches exactly, or -1 when none
           // does; when two players share a name, only the first of them can ever be found.
           int i = 0;
           foreach (DartsPlayer d in PlayerList)
           {
              if (d.Name.Equals(name))
              {
                 return i;
              }
              i++;
           }
           return -1;
        }

        public MessageBoxScreen showMessage(String message)
        {
            MessageBoxScreen messageBox = new MessageBoxScreen(message, true);
            // The box is pushed onto the screen manager and also returned, so the caller can
            // remove it later, as MatchRules.Update does with its messageBox.
            DartsArena.Global.ScreenManager.AddScreen(messageBox);
            return messageBox;
        }

        public override void LoadContent(ContentManager content)
        {
            // The board and scoreboard are optional and subclasses assign them, so each is loaded
            // only when set.
            if (this.Dartboard != null)
            {
                this.Dartboard.LoadContent(content);
            }
            if (this.Scoreboard != null)
            {
                this.Scoreboard.LoadContent(content);
            }
            // Players are reached through DartsMatch.MatchLayout rather than this layout's own
            // list, so DartsMatch must already be assigned here.
            foreach (DartsPlayer p in DartsMatch.MatchLayout.PlayerList)
            {
                p.LoadContent(content);
            }
            // Shared assets come from the global effects manager; playSound and Draw use these
            // fields, so LoadContent must run before either.
            dartHit1 = DartsArena.Global.FxManager.getSound("Audio\\Waves\\Dart1");
            dartHit2 = DartsArena.Global.FxManager.getSound("Audio\\Waves\\Dart2");
            dartHit3 = DartsArena.Global.FxManager.getSound("Audio\\Waves\\Dart3");
            bigFont = DartsArena.Global.FxManager.getFont("Fonts/MatchTypeBGBig");
            smallFont = DartsArena.Global.FxManager.getFont("Fonts/MatchTypeBGExtraSmall");
            go = DartsArena.Global.FxManager.getSound("Audio\\Waves\\scores\\go");
            applause = DartsArena.Global.FxManager.getSound("Audio\\Waves\\applause");
            groan = DartsArena.Global.FxManager.getSound("Audio\\Waves\\crowd-groan");
            player1Wins = DartsArena.Global.FxManager.getSound("Audio\\Waves\\scores\\Player 1 wins");
            player2Wins = DartsArena.Global.FxManager.getSound("Audio\\Waves\\scores\\Player 2 wins");
            gameOn = DartsArena.Global.FxManager.getSound("Audio\\Waves\\scores\\Game on");
            blankTexture = DartsArena.Global.FxManager.getTexture("Textures/blank");
        }

        public virtual void playSound(String name)
        {
            // Names not listed here play nothing, and both "gameon" and "letsplaydarts" play the
            // same sound.
            switch(name)
            {
                case "darthit1":
                    dartHit1.Play();
                    break;  
                case "darthit2":
                    dartHit2.Play();
                    break;
                case "darthit3":
                    dartHit3.Play();
                    break;
                case "go":
                    go.Play();
                    break;
                case "applause":
                    applause.Play();
                    break;
                case "groan":
                    groan.Play();
                    break;
                case "gameon":
                    gameOn.Play();
                    break;
               case "letsplaydarts":
                    gameOn.Play();
                    break;
               case "player1wins":
                    player1Wins.Play();
                    break;
               case "player2wins":
                    player2Wins.Play();
                    break;
            }
        }

        public virtual void playThrowSound(Dart t)
        {
            // Bulls get a single call-out and return at once: a single bull (25, multiplier 1)
            // says Bull and a double bull says Double Bull.
            if (t.Number == 25 && t.Multiplier == 1)
            {
                DartsArena.Global.FxManager.getSound("Audio\\Waves\\scores\\Bull").Play();
                return;
            }
            else if (t.Number == 25 && t.Multiplier == 2)
            {
                DartsArena.Global.FxManager.getSound("Audio\\Waves\\scores\\Double Bull").Play();
                return;
            }
            
            // Doubles and triples say the word now and the number half a second later through the
            // delayed slot. For a triple 20, Triple plays at once and 20 plays on the first Update
            // after 500 ms have passed. Any other multiplier calls out the bare number at once.
            if (t.Multiplier == 2)
            {
                DartsArena.Global.FxManager.getSound("Audio\\Waves\\Double").Play();
                playDelayedScoreSound(t.Number, 500);
            }
            else if (t.Multiplier == 3)
            {
                DartsArena.Global.FxManager.getSound("Audio\\Waves\\Triple").Play();
                playDelayedScoreSound(t.Number, 500);
            }
            else
            {
                playScoreSound(t.Number);
            }
        }

        public virtual void playScoreSound(int score)
        {
            // The sound name is built from the number, so 60 gives Audio\Waves\scores\60; when the
            // manager returns null for that name, nothing plays.
            SoundEffect s = DartsArena.Global.FxManager.getSound("Audio\\Waves\\scores\\" + score);
            if (s != null)
            {
                s.Play();
            }
        }

        public virtual void playDelayedScoreSound(int score, int delay)
        {
            // Only sets state; Update counts delayTimer down by frame time and plays the score
            // once the timer reaches zero or less.
            delayTimer = delay;
            delayScore = score;
            doDelayScore = true;
        }

        public void playRandomDartHitsBoardSound()
        {
            // Next has an exclusive upper bound, so this picks 1, 2 or 3 with equal chance.
            switch (DartsArena.Global.Rnd.Next(1, 4))
            {
                case 1:
                    playSound("darthit1");
                    break;
                case 2:
                    playSound("darthit2");
                    break;
                case 3:
                    playSound("darthit3");
                    break;
            }
        }

        /// <summary>
        /// Maps the countdown clock to a label and plays a sound only when the label changes, so
        /// each step sounds once even though this runs on every Draw. At 6500 ms the label becomes
        /// 3 and the 3 call-out plays, and at 4500 it is 1. From 4000 down to 3000 it is GO! and
        /// the game-on sound plays. A boundary value such as 6000 takes the earlier branch and
        /// shows 3. Above 7000 the label keeps its previous value, which is empty after a reset.
        /// </summary>
        private String countdownText()
        {
            String h = countdownLabel;
            if (countdowntimer >= 6000 && countdowntimer <= 7000)
            {
                if (!samplePlaying)
                {
                    samplePlaying = true;
                }
                countdownLabel = "3";
            }
            else if (countdowntimer >= 5000 && countdowntimer <= 6000)
            {
                countdownLabel = "2";
            }
            else if (countdowntimer >= 4000 && countdowntimer <= 5000)
            {
                countdownLabel = "1";
            }
            else if (countdowntimer >= 3000 && countdowntimer <= 4000)
            {
                countdownLabel = "GO!";
            }

             if (!h.Equals(countdownLabel))
            {
                if (countdownLabel.Equals("3"))
                {
                    playScoreSound(3);
                }
                else if (countdownLabel.Equals("2"))
                {
                    playScoreSound(2);
                }
                else if (countdownLabel.Equals("1"))
                {
                    playScoreSound(1);
                }
                else
                {
                    playSound("gameon");
                }
            }

            return countdownLabel;
        }

        /// <summary>
        /// Starts a 2000 ms banner naming the player; a new call restarts it with the new name and
        /// color.
        /// </summary>
        public void playNextTurnAnimation(String name, Color playerColor)
        {
            showNextTurnAnimation = true;
            nextTimer = 2000;
            nextTurnColor = playerColor;
            nextTurnName = name;
        }

        public override void Update(GameTime gameTime)
        {
            if (this.Dartboard != null)
            {
                this.Dartboard.Update(gameTime);
            }
            if (this.Scoreboard != null)
            {
                this.Scoreboard.Update(gameTime);
            }

            // The delayed call-out plays on the first frame the timer is at or below zero.
            if (delayTimer <= 0 && doDelayScore)
            {
                doDelayScore = false;
                playScoreSound(delayScore);
            }
            else if (delayTimer > 0 & doDelayScore)
            {
                delayTimer -= gameTime.ElapsedGameTime.Milliseconds;
            }

            // The countdown runs only in the Countdown state. Once the clock drops under 3000 it
            // is reset for the next leg and the state moves to Busy. Outside party matches, the
            // banner then names the active player.
            if (DartsMatch.GameState == DartsMatch.GameStateEnum.Countdown)
            {
                countdowntimer -= gameTime.ElapsedGameTime.Milliseconds;
                if (countdowntimer < 3000)
                {
                    countdowntimer = 8000;
                    countdownLabel = "";
                    this.DartsMatch.GameState = DartsMatch.GameStateEnum.Busy;
                    if (!this.DartsMatch.IsParty)
                    {
                        playNextTurnAnimation(this.DartsMatch.MatchRules.getActivePlayer().Name, this.DartsMatch.MatchRules.getActivePlayer().PlayerColor);
                    }
                }
            }

            foreach (DartsPlayer p in DartsMatch.MatchLayout.PlayerList)
            {
                // Copy the crosshair coordinates to the throwbars for visualization
                p.ThrowBars.CrosshairX = dartboard.CrosshairX;
                p.ThrowBars.CrosshairY = dartboard.CrosshairY;
                p.Update(gameTime);
            }

            // The banner hides once its clock reaches zero or less; until then Draw uses the
            // remaining time for its fade.
            if (showNextTurnAnimation)
            {
                nextTimer -= gameTime.ElapsedGameTime.Milliseconds;
                if (nextTimer <= 0)
                {
                    showNextTurnAnimation = false;
                }
            }
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (Dartboard != null)
            {
                Dartboard.Draw(gameTime, spriteBatch);
            }
            if (Scoreboard != null)
            {
                Scoreboard.Draw(gameTime, spriteBatch);
            }
            // Countdown text is drawn at three-quarter size, centred horizontally on the board's X
            // and vertically on 380. Its alpha is the millisecond remainder divided by 4, so each
            // second fades from about 249 (at x999) to 0 (at x000).
            float scl = 0.75f;
            if (DartsMatch.GameState == DartsMatch.GameStateEnum.Countdown) {
                spriteBatch.DrawString(bigFont, countdownText(), new Vector2((int)Dartboard.Position.X - scl * bigFont.MeasureString(countdownText()).X / 2, 380 - scl * bigFont.MeasureString(countdownText()).Y / 2), new Color(Color.White, (byte)((countdowntimer % 1000) / 4)), 0f, Vector2.Zero, scl, SpriteEffects.None, 0f);
            }

            foreach (DartsPlayer p in DartsMatch.MatchLayout.PlayerList)
            {
                p.Draw(gameTime, spriteBatch);
            }

            if (showNextTurnAnimation)
            {
                st = nextTurnName + "'s turn";
                // The banner holds full strength while more than 1000 ms remain, then fades: with
                // 600 ms left the background alpha is 600/8 = 75 and the text alpha 600/4 = 150.
                if (nextTimer > 1000)
                {
                    // background of the text
                    spriteBatch.Draw(blankTexture, new Rectangle((int)Dartboard.Position.X - edge - ((int)smallFont.MeasureString(st).X) / 2,
                        345 - ((int)smallFont.MeasureString(st).Y) / 2, (int)smallFont.MeasureString(st).X + 30, (int)smallFont.MeasureString(st).Y + 30),
                        null,
                        new Color(Color.Black, 128),
                        0f, Vector2.Zero, SpriteEffects.None, 0.89f);

                    // Text is centred on the board's X and on Y 360. The background box starts 15
                    // px left of and 15 px above the text and is 30 px larger in both directions,
                    // so it is centred there too.
                    drawShadowString(spriteBatch, smallFont, st, new Vector2((int)Dartboard.Position.X - smallFont.MeasureString(st).X / 2, 360 - smallFont.MeasureString(st).Y / 2), 
                       false, nextTurnColor);
                }
                else
                {
                    // background of the text
                    spriteBatch.Draw(blankTexture, new Rectangle((int)Dartboard.Position.X - edge - ((int)smallFont.MeasureString(st).X) / 2,
                        345 - ((int)smallFont.MeasureString(st).Y) / 2, (int)smallFont.MeasureString(st).X + 30, (int)smallFont.MeasureString(st).Y + 30),
                        null,
                        new Color(Color.Black, (byte)(nextTimer/8)),
                        0f, Vector2.Zero, SpriteEffects.None, 0.89f);

                    drawShadowString(spriteBatch, smallFont, st, new Vector2((int)Dartboard.Position.X - smallFont.MeasureString(st).X / 2, 360 - smallFont.MeasureString(st).Y / 2), 
                        false, new Color(nextTurnColor, (byte)(nextTimer/4)));
                }
            }
            // Ends the caller's batch so avatars get a fresh batch with default settings, then
            // reopens one with default settings. Draw must therefore be called inside an active
            // Begin, and it leaves one open for the caller to End.
            spriteBatch.End();

            
            spriteBatch.Begin();
            foreach (DartsPlayer p in DartsMatch.MatchLayout.PlayerList)
            {
                p.DrawAvatar(gameTime, spriteBatch);
            }
            spriteBatch.End();

            spriteBatch.Begin();
        }

        public override void HandleInput(InputState input)
        {
            // Players get input before the board and the scoreboard.
            foreach (DartsPlayer p in DartsMatch.MatchLayout.PlayerList)
            {
                p.HandleInput(input);
            }
            if (this.Dartboard != null)
            {
                this.Dartboard.HandleInput(input);
            }
            if (this.Scoreboard != null)
            {
                this.Scoreboard.HandleInput(input);
            }
        }

        /// <summary>
        /// Draws the text once at layer depth 0.88, next to the 0.89 of the banner background; with
        /// alignRight the text is moved left by its measured width so that it ends at position.X.
        /// </summary>
        public void drawShadowString(SpriteBatch s, SpriteFont font, String text, Vector2 position, bool alignRight, Color color)
        {
            if (alignRight)
            {
                s.DrawString(font, text, new Vector2(position.X - (int)font.MeasureString(text).X, position.Y), color, 0f, Vector2.Zero, 1f, SpriteEffects.None, 0.88f);
            }
            else
            {
                s.DrawString(font, text, position, color, 0f, Vector2.Zero, 1f, SpriteEffects.None, 0.88f);
            }
        }
    }
}
