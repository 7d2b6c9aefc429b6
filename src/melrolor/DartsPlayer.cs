/*
 * Base for a darts player sprite that owns three reusable darts, the throw bars and a per-player
 * throw state machine. startTurn creates a Turn and a countdown, then startThrow puts the player
 * in WaitingForInput. Update then produces a dart according to PlayerType: from the throw bars,
 * from a received network dart, or from a computed computer throw. The dart is added to the turn,
 * and the player waits for its animation to reach ThrowCompleted. Leaving ThrowCompleted takes a
 * call to endThrow or startThrow, which Update never makes. For computer throws, a subclass picks
 * the target, generateActualThrow scatters it by Skill, and getAim turns a number and multiplier
 * into board coordinates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using Highscores2;
using Moserware.Skills;

namespace melrolor {
    public abstract class DartsPlayer : Sprite {
        /// <summary>
        /// Skill is meant to lie between these bounds; getMaxRadiusBasedOnRating and
        /// computeSimulatedThrowbarWait both measure the gap to MAX_SKILL_RATING.
        /// </summary>
        public const int MAX_SKILL_RATING    = 100;
        public const int MIN_SKILL_RATING    = 0;
        /// <summary>
        /// The turn time that startTurn sets; computeSimulatedThrowbarWait also reads it, as
        /// milliseconds of extra random wait per missing skill point.
        /// </summary>
        public const int TURNTIME = 20;  /* subtracted in seconds */
        /// <summary>
        /// Update adds this after each completed throw, but only for LocalPlayer and SecondPlayer.
        /// </summary>
        public const int TURNTHROWADDTIME = 10;  /* added in seconds */

        public enum PlayerStateEnum {
            Idle,
            WaitingForInput,
            SimulatedAndroidThrowbarWait,
            WaitingForDartAnimation,
            ThrowCompleted
        }
        public enum PlayerTypeEnum {
            LocalPlayer,
            SecondPlayer,
            LocalNetworkPlayer,
            RemoteNetworkPlayer,
            LocalAndroid
        }

        public ThrowBars ThrowBars;
        public MatchLayout MatchLayout;
        public int Legs; // number of legs won
        /// <summary>
        /// For LocalNetworkPlayer, Update sets this only in the frame a throw is made and clears it
        /// at the start of the next. For RemoteNetworkPlayer, determineNetworkThrow consumes it
        /// once.
        /// </summary>
        public Dart RemoteNetworkThrow;
        public Dart ScoreBoardDart;

        public bool PlayerReady = false;
        public bool PlayerReadySent = false;
        public bool HighscoreReceived = false;
        public bool HighscoresSent = false;
        public bool AvatarSent = false;
        public List<Highscore> tempHighscores = new List<Highscore>();
        public String Name = "Player";
        /// <summary>
        /// Filled with exactly three darts by the full constructor and indexed by the turn's
        /// ThrowCount; the parameterless constructor leaves it empty.
        /// </summary>
        protected List<Dart> darts = new List<Dart>();
        /// <summary>
        /// Milliseconds left before the computer's chosen throw is released.
        /// </summary>
        protected long simulatedThrowbarTimer = 0;
        public Dart androidThrow;
        public SaveData SaveData = new SaveData();
        /// <summary>
        /// Null outside a turn: startMatch and endTurn clear it, and startTurn replaces it.
        /// </summary>
        protected Turn currentTurn;
        public PlayerTypeEnum PlayerType;
        public AvatarWrapper.Avatar avatar;
        public Texture2D gamerPicture;
        public Rating Rating = null;
        /// <summary>
        /// Higher Skill means a smaller scatter radius and a shorter simulated wait.
        /// </summary>
        public int Skill;
        /// <summary>
        /// Shares the game-wide random generator, so every player draws from one sequence.
        /// </summary>
        private Random rnd { get { return DartsArena.Global.Rnd; } }
        protected PlayerStateEnum playerState=PlayerStateEnum.Idle;
        
        /// <summary>
        /// Milliseconds left in the turn. It only counts down while the match GameState is Busy.
        /// </summary>
        private int timer = 0;
        /// <summary>
        /// Set once timer reaches zero and cleared only by startTurn; nothing in this class reacts
        /// to it.
        /// </summary>
        public bool TimeOut = false;
        
        /// <summary>
        /// Constructor leeg voor reflection XNA-Android
        /// </summary>
        public DartsPlayer() {
        }

        /// <summary>
        /// Only this constructor creates the darts, ScoreBoardDart and ThrowBars. Players built
        /// with the parameterless constructor have them empty or null, and startMatch, LoadContent
        /// and the throw handling would fail on them.
        /// </summary>
        public DartsPlayer(DartsPlayer.PlayerTypeEnum playerType, String name) {
            PlayerType = playerType;
            Name = name;
            for(int i=0;i<3;i++){
                darts.Add(new Dart(this));
            }
            ScoreBoardDart = new Dart(this, true);
            ThrowBars = new ThrowBars(this);
        }

        /// <summary>
        /// Needs the three darts from the full constructor; index 0 to 2 must exist.
        /// </summary>
        public virtual void startMatch() {
            GetDartAtIndex(0).startMatch();
            GetDartAtIndex(1).startMatch();
            GetDartAtIndex(2).startMatch();
            ThrowBars.startMatch();
            currentTurn = null;
            Legs = 0;

        }

        public abstract void startLeg();

        #region Properties
        public Color PlayerColor {
            // Colour follows the seat from MatchIndex: seats 0 to 4 get distinct colours, while -1
            // (no layout) and higher seats get white.
            get {
                if (MatchIndex == 0)
                    return Color.Yellow;
                else if (MatchIndex == 1)
                    return Color.Blue;
                else if (MatchIndex == 2)
                    return Color.Red;
                else if (MatchIndex == 3)
                    return Color.Pink;
                else if (MatchIndex == 4)
                    return Color.Orange;
                else return Color.White;
            }
        }

        public int MatchIndex {
            get {
                // The seat is looked up by Name through the layout each time it is read.
                if(MatchLayout!=null)
                    return MatchLayout.getPlayerIndex(Name);
                else
                     return -1;
            }
        }

        public Texture2D GamerPicture {
            get { return gamerPicture; }
            set { gamerPicture = value; }
        }
        #endregion

        public Dart GetDartAtIndex(int index) {
            // ToArray copies the list on every call. An index outside 0..2 throws
            // IndexOutOfRangeException, so a turn must not reach a fourth throw.
            return darts.ToArray()[index];
        }

        public Turn CurrentTurn {
            get { return currentTurn; }
        }

        public PlayerStateEnum PlayerState {
            get { return playerState; }
        }

        public void startTurn() {
            // The countdown is held in milliseconds, so TURNTIME 20 gives 20000.
            timer = TURNTIME*1000; //tijd in milliseconden op te hoeven gooien, default is 20 seconden (tijdelijk)
            TimeOut = false;
            // A fresh Turn must exist before startThrow, because Update and Draw add to and draw
            // currentTurn without checking for null.
            currentTurn = new Turn();
            startThrow();
        }

        public virtual void endTurn() {
            currentTurn = null;
        }

        /// <summary>
        /// Human local players, including the local side of a network game, get their throw bars
        /// reset. A remote player waits for a received dart, and a computer player picks its throw
        /// on the next Update.
        /// </summary>
        public virtual void startThrow() {
            switch (PlayerType) {
                case PlayerTypeEnum.LocalPlayer:
                case PlayerTypeEnum.SecondPlayer:
                    playerState = PlayerStateEnum.WaitingForInput;
                    ThrowBars.startThrow();
                    break;

                case PlayerTypeEnum.LocalNetworkPlayer:
                    playerState = PlayerStateEnum.WaitingForInput;
                    ThrowBars.startThrow();
                 break;

                case PlayerTypeEnum.RemoteNetworkPlayer:
                    playerState = PlayerStateEnum.WaitingForInput;
                    break;

                case PlayerTypeEnum.LocalAndroid:                  
                    playerState = PlayerStateEnum.WaitingForInput;
                    break;
            }
        }


        public virtual void endThrow() {
            // Idle has no branch in Update or Draw, so the player's darts stop updating and
            // drawing until startThrow runs again.
            playerState = PlayerStateEnum.Idle;
        }


        public override void HandleInput(InputState input) {
            // Input reaches the throw bars only for players at this device, and only while they
            // are waiting to throw.
            switch (PlayerType) {
                case PlayerTypeEnum.LocalPlayer:
                case PlayerTypeEnum.SecondPlayer:
                case PlayerTypeEnum.LocalNetworkPlayer:
                    if (playerState == PlayerStateEnum.WaitingForInput) {
                        ThrowBars.HandleInput(input);
                    }
                    break;

                case PlayerTypeEnum.RemoteNetworkPlayer:
                    break;
                case PlayerTypeEnum.LocalAndroid:
                    break;
            }
        }

        public override void LoadContent(ContentManager content) {
            foreach (Dart d in darts)
            {
                 d.LoadContent(content);
            }
            ThrowBars.LoadContent(content);
            ScoreBoardDart.LoadContent(content);
        }

        public override void Update(GameTime gameTime) {

            // Turn timer and throws advance only while the match is Busy. The avatar placement
            // below runs on every frame.
            if(MatchLayout.DartsMatch.GameState==DartsMatch.GameStateEnum.Busy){
                // TotalMilliseconds is truncated to int, so fractions of a millisecond are dropped
                // each frame.
                timer -= (int)gameTime.ElapsedGameTime.TotalMilliseconds;
                if(timer <= 0){
                    // Clamped at zero so later frames do not push the timer further negative.
                    timer = 0;
                    TimeOut = true;
                }

                Dart d;

                switch (PlayerType) {
                    case PlayerTypeEnum.LocalPlayer:
                    case PlayerTypeEnum.SecondPlayer:
                        if (playerState == PlayerStateEnum.WaitingForInput) {
                            ThrowBars.Update(gameTime);
                            // YBarPressed marks the bars as finished; the dartboard turns the bar
                            // positions into a landing point, number and multiplier.
                            if (ThrowBars.ThrowBarsState == ThrowBars.ThrowBarsStateEnum.YBarPressed) {
                                Dart thrown = MatchLayout.Dartboard.determineThrow(ThrowBars);
                                // The slot is taken from ThrowCount before addThrow, so the first
                                // throw uses dart 0, the second dart 1 and the third dart 2.
                                d = GetDartAtIndex(currentTurn.ThrowCount);
                                d.Position = thrown.Position;
                                d.Number = thrown.Number;
                                d.Multiplier = thrown.Multiplier;
                                d.startThrow();
                                currentTurn.addThrow(d);
                                playerState = PlayerStateEnum.WaitingForDartAnimation;
                            }
                        }

                        // A plain if rather than else, so a dart started above already gets its
                        // first animation update in the same frame.
                        if (playerState == PlayerStateEnum.WaitingForDartAnimation) {
                            currentTurn.Update(gameTime);
                            if (currentTurn.getCurrentThrow().ThrowState == Dart.ThrowStateEnum.Completed) {
                                // Each completed throw adds 10000 ms to the turn timer.
                                playerState = PlayerStateEnum.ThrowCompleted;
                                //extra tijd toekennen
                                timer += TURNTHROWADDTIME*1000; //tijd in milliseconden om te spelen wanneer een player gooit
                                }
                        }
                        break;

                    case PlayerTypeEnum.LocalNetworkPlayer:
                        // Cleared every frame so that the dart set below is visible for exactly
                        // one frame.
                        RemoteNetworkThrow = null;
                        if (playerState == PlayerStateEnum.WaitingForInput) {
                            ThrowBars.Update(gameTime);
                            if (ThrowBars.ThrowBarsState == ThrowBars.ThrowBarsStateEnum.YBarPressed) {
                                Dart thrown = MatchLayout.Dartboard.determineThrow(ThrowBars);
                                d = GetDartAtIndex(currentTurn.ThrowCount);
                                d.Position = thrown.Position;
                                d.Number = thrown.Number;
                                d.Multiplier = thrown.Multiplier;
                                d.startThrow();
                                currentTurn.addThrow(d);
                                playerState = PlayerStateEnum.WaitingForDartAnimation;
                                RemoteNetworkThrow = d;
                            }
                        }

                        if (playerState == PlayerStateEnum.WaitingForDartAnimation) {
                            currentTurn.Update(gameTime);
                            if (currentTurn.getCurrentThrow().ThrowState == Dart.ThrowStateEnum.Completed) {
                                playerState = PlayerStateEnum.ThrowCompleted;
                            }
                        }
                        break;

                    case PlayerTypeEnum.RemoteNetworkPlayer:
                        // The player stays in WaitingForInput until something sets
                        // RemoteNetworkThrow for determineNetworkThrow to pick up.
                        if (playerState == PlayerStateEnum.WaitingForInput) {
                            d = determineNetworkThrow();
                            if (d != null) {
                                d.startThrow();
                                currentTurn.addThrow(d);
                                playerState = PlayerStateEnum.WaitingForDartAnimation;
                            }
                        }

                        if (playerState == PlayerStateEnum.WaitingForDartAnimation) {
                            currentTurn.Update(gameTime);
                            if (currentTurn.getCurrentThrow().ThrowState == Dart.ThrowStateEnum.Completed) {
                                playerState = PlayerStateEnum.ThrowCompleted;
                            }
                        }
                        break;

                    case PlayerTypeEnum.LocalAndroid:
                        switch (playerState) {
                            case PlayerStateEnum.WaitingForInput:
                                // The throw is decided at once. Only its release waits for the
                                // simulated throw-bar time.
                                androidThrow = determineAndroidThrow();
                                simulatedThrowbarTimer = computeSimulatedThrowbarWait();
                                playerState = PlayerStateEnum.SimulatedAndroidThrowbarWait;
                                break;
                            case PlayerStateEnum.SimulatedAndroidThrowbarWait:
                                // Milliseconds is only the millisecond component of the elapsed
                                // span, which equals the total elapsed time for frames shorter
                                // than one second.
                                simulatedThrowbarTimer -= gameTime.ElapsedGameTime.Milliseconds;
                                // Strictly below zero, so a wait of 0 still needs one frame with
                                // nonzero elapsed time before the dart is released.
                                if (simulatedThrowbarTimer < 0) {  
                                    androidThrow.startThrow();
                                    currentTurn.addThrow(androidThrow);
                                    playerState = PlayerStateEnum.WaitingForDartAnimation;
                                }
                                break;
                            case PlayerStateEnum.WaitingForDartAnimation:
                                currentTurn.Update(gameTime);
                                if (currentTurn.getCurrentThrow().ThrowState == Dart.ThrowStateEnum.Completed) {
                                    playerState = PlayerStateEnum.ThrowCompleted;
                                }
                                break;
                        }
                        break;
                }
            }

            if (avatar != null){
                // Seat 0 stands on one side turned one way; every other seat shares the second
                // position and camera.
                if(MatchIndex==0) {
                    avatar.Position = new Vector3(-1.8f, -0.58f, 0);
                    avatar.Rotation = new Vector3(0.0f, -0.4f, 0.0f);
                    avatar.View = Matrix.CreateLookAt(new Vector3(0.0f, 0.0f, -5.0f), new Vector3(0, 0, 0), Vector3.Up);
                } else {
                    avatar.Position = new Vector3(-0.7f, -0.55f, 0);
                    avatar.Rotation = new Vector3(0.0f, 0.4f, 0.0f);
                    avatar.View = Matrix.CreateLookAt(new Vector3(0.0f, 0.0f, -4.7f), new Vector3(0, 0, 0), Vector3.Up);
                }
                avatar.Update(gameTime);
            }
        }
        
        /// <summary>
        /// Only under Party rules is there a delay; other rules release at once. Example: Skill 60
        /// gives oppTime 40, so 1000 + 1200 + a random part in [0, 800), which is 2200 to just
        /// under 3000 ms. Skill 100 gives exactly 1000 ms.
        /// </summary>
        private long computeSimulatedThrowbarWait() {            
            if (MatchRules.MatchRuleTypeEnum.Party==MatchLayout.DartsMatch.MatchRules.MatchRuleType) {
                int oppTime = MAX_SKILL_RATING - Skill;
                return 1000 + oppTime*30 + (long)(rnd.NextDouble()*(oppTime * TURNTIME));
            } else {
                return 0;
            }
        }

        /// <summary>
        /// Draw avatar7layout
        /// </summary>
        /// <param name="gameTime"></param>
        /// <param name="spriteBatch"></param>
        public void DrawAvatar(GameTime gameTime, SpriteBatch spriteBatch) {
            if (avatar != null) {
                avatar.Draw();
            }
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch) {

            // Idle draws nothing. Only LocalPlayer and SecondPlayer check currentTurn for null;
            // every other branch relies on a turn having been started.
            switch (PlayerType) {
                case PlayerTypeEnum.LocalPlayer:
                case PlayerTypeEnum.SecondPlayer:
                    switch (playerState) {
                        case PlayerStateEnum.WaitingForInput:
                            ThrowBars.Draw(gameTime, spriteBatch);                            
                            if(currentTurn!=null)
                                currentTurn.Draw(gameTime, spriteBatch);
                            break;
                        case PlayerStateEnum.WaitingForDartAnimation:

                            currentTurn.Draw(gameTime, spriteBatch);
                            break;
                        case PlayerStateEnum.ThrowCompleted:
                            currentTurn.Draw(gameTime, spriteBatch);
                            break;
                    }
                    break;

                case PlayerTypeEnum.LocalNetworkPlayer:
                    if (playerState == PlayerStateEnum.WaitingForInput) {
                        ThrowBars.Draw(gameTime, spriteBatch);
                        currentTurn.Draw(gameTime, spriteBatch);
                    }
                    if (playerState == PlayerStateEnum.WaitingForDartAnimation) {
                        currentTurn.Draw(gameTime, spriteBatch);
                    }
                    if (playerState == PlayerStateEnum.ThrowCompleted) {
                        currentTurn.Draw(gameTime, spriteBatch);
                    }
                    break;
                case PlayerTypeEnum.RemoteNetworkPlayer:
                    if (playerState == PlayerStateEnum.WaitingForInput) {
                       currentTurn.Draw(gameTime, spriteBatch);
                    }
                    if (playerState == PlayerStateEnum.WaitingForDartAnimation) {
                        currentTurn.Draw(gameTime, spriteBatch);
                    }
                    if (playerState == PlayerStateEnum.ThrowCompleted) {
                        currentTurn.Draw(gameTime, spriteBatch);
                    }
                    break;
                case PlayerTypeEnum.LocalAndroid:
                    if (playerState == PlayerStateEnum.WaitingForInput) {
                        currentTurn.Draw(gameTime, spriteBatch);
                    }
                     if (playerState == PlayerStateEnum.SimulatedAndroidThrowbarWait) {
                        currentTurn.Draw(gameTime, spriteBatch);
                    }
                    if (playerState == PlayerStateEnum.WaitingForDartAnimation) {
                        currentTurn.Draw(gameTime, spriteBatch);
                    }
                    if (playerState == PlayerStateEnum.ThrowCompleted) {
                        currentTurn.Draw(gameTime, spriteBatch);
                    }
                    break;
            }
        }


        public abstract Dart determineAndroidThrow();

        public bool isLegStarter() {
            // Returns false whenever the layout, match or rules are missing, rather than throwing.
            if (MatchLayout != null && MatchLayout.DartsMatch != null && MatchLayout.DartsMatch.MatchRules != null) {
                MatchRules m = MatchLayout.DartsMatch.MatchRules;
                return(MatchIndex==m.getLegStarter());
            } else
                return false;
        }

        public bool isCurrentPlayer() {
            if (MatchLayout != null && MatchLayout.DartsMatch != null && MatchLayout.DartsMatch.MatchRules != null) {
                // Compares the seat from MatchIndex with the rules' current player index, and is
                // false when the layout, match or rules are missing.
                return (MatchIndex == MatchLayout.DartsMatch.MatchRules.currentPlayerIndex);
            } else
                return false;
        }

        protected double getMaxRadiusBasedOnRating() {
            // The radius is in the same board units as getAim's coordinates. Skill 60 gives
            // (int)(40 * 1.3) = 52, Skill 90 gives 13, Skill 0 gives 130, and Skill at or above
            // 100 gives 5.
            if (Skill < MAX_SKILL_RATING) {
                return (int)((MAX_SKILL_RATING - Skill) * 1.3f);
            } else
                return 5;
        }


        /// <summary>
        /// Mis de aimedThrow met de modifier van de skill rating
        /// </summary>
        /// <param name="aimedThrow"></param>
        /// <returns></returns>
        protected Dart generateActualThrow(Dart aimedThrow) {
            // Picks a random aim point in the target region, then moves it by a random distance up
            // to the skill radius in a random direction. The dartboard classifies the result.
            Vector2 aim = getAim(aimedThrow);            
            double maxMissRadius = getMaxRadiusBasedOnRating();

            // random
            double missPercentage = rnd.NextDouble();
            // The radius fraction is uniform rather than its square root, so landing points
            // cluster toward the aim. Example: a max radius of 52 and a draw of 0.5 put the dart
            // 26 units away.
            double missRadius = missPercentage * maxMissRadius;
            double missAngle = 2.0 * Math.PI * rnd.NextDouble();
            double x = missRadius * Math.Cos(missAngle) + aim.X;
            double y = missRadius * Math.Sin(missAngle) + aim.Y;
            return MatchLayout.Dartboard.determineThrow(new Vector2((float)x, (float)y));
        }

        /// <summary>
        /// Converts a number and multiplier into board coordinates around the board centre. For the
        /// bull (25), the angle is forced to 0 and the radius sits at the middle of the bull or
        /// double-bull band. Any other bull multiplier gives radius 0, which is the centre. For
        /// other numbers, getRadius picks a random radius within the band, so repeated calls give
        /// different points in the same segment.
        /// </summary>
        protected Vector2 getAim(Dart d) {
            Dartboard b = MatchLayout.Dartboard;

            double angle = b.determineAngle(d.Number);
            double radius = 0;
            if (d.Number == 25) {
                angle = 0;
                if (d.Multiplier == 1) {
                    radius = b.MaxRadius * ((b.BullEnd + b.BullStart) / 2);
                }
                if (d.Multiplier == 2) {
                    radius = b.MaxRadius * ((b.DoubleBullEnd + b.DoubleBullStart) / 2);
                }
            } else {
                angle = b.determineAngle(d.Number);
                radius = b.MaxRadius * getRadius(d.Number, d.Multiplier);
            }
            //berekenen koordinaten
            double x = radius * Math.Cos(angle) + b.CenterX;
            double y = radius * Math.Sin(angle) + b.CenterY;
            return new Vector2((float)x, (float)y);
        }

        protected double getRadius(int number, int multiplier) {
            // The cast throws InvalidCastException if the layout holds another kind of Dartboard.
            GenericDartboard b = (GenericDartboard)MatchLayout.Dartboard;
            double radius = 0;            
            // The result is a fraction of MaxRadius, as the caller scales it. The bull and any
            // multiplier outside 0 to 3 return 0.
            if (number != 25) {
                if (multiplier == 0) {
                    radius = rnd.NextDouble() * (b.MissEnd - b.MissStart) + b.MissStart;
                }
                if (multiplier == 1) {
                    // A single has two bands, the inner and the outer, and each is chosen half the
                    // time.
                    if (rnd.NextDouble() > 0.5)
                        radius = rnd.NextDouble() * (b.SingleEnd1 - b.SingleStart1) + b.SingleStart1;
                    else
                        radius = rnd.NextDouble() * (b.SingleEnd2 - b.SingleStart2) + b.SingleStart2;
                }
                if (multiplier == 2) {
                    radius = rnd.NextDouble() * (b.DoubleEnd - b.DoubleStart) + b.DoubleStart;
                }
                if (multiplier == 3) {
                    radius = rnd.NextDouble() * (b.TripleEnd - b.TripleStart) + b.TripleStart;
                }
            }
            return radius;
        }


        public Dart determineNetworkThrow() {
            // Copies the received dart into this player's own slot for the current throw, then
            // clears it, so each received throw is used once; returns null while none is pending.
            if (RemoteNetworkThrow != null) {
                Dart d = GetDartAtIndex(currentTurn.ThrowCount);
                d.Position = RemoteNetworkThrow.Position;
                d.Number = RemoteNetworkThrow.Number;
                d.Multiplier = RemoteNetworkThrow.Multiplier;
                RemoteNetworkThrow = null;
                return d;
            } else {
                return null;
            }
        }




        public void writeDartsPlayer(PacketWriter packetWriter) {
        }

        public void readDartsPlayer(PacketReader packetReader) {
        }


    }

   
}
