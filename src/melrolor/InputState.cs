#region Using Statements
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion

namespace melrolor
{
    /// <summary>
    /// Helper for reading input from keyboard and gamepad. This class tracks both
    /// the current and previous state of both input devices, and implements query
    /// properties for high level input actions such as "move up through the menu"
    /// or "pause the game".
    /// </summary>
    public class InputState
    {
        #region Fields

        /// <summary>
        /// "Current" holds this frame's reading and "Last" holds the previous one. Every query
        /// below compares the two, so an action fires only on the frame a key or button changes.
        /// Before the first Update both hold default states.
        /// </summary>
        public KeyboardState CurrentKeyboardState;
        public GamePadState CurrentGamePadState;
        public GamePadState CurrentGamePadState2;

        public KeyboardState LastKeyboardState;
        public GamePadState LastGamePadState;
        public GamePadState LastGamePadState2;

        /// <summary>
        /// The menu and pause queries read only the pad at ControllingPlayer. The pad at
        /// ControllingPlayer2 is read only by GeneralSelect2.
        /// </summary>
        public PlayerIndex ControllingPlayer = PlayerIndex.One;
        public PlayerIndex ControllingPlayer2 = PlayerIndex.Four;
        #endregion

        #region Properties

        /// <summary>
        /// Checks for a "menu up" input action.
        /// The controlling player can select from only player one or player two depending on
        /// whose turn it is.
        /// </summary>
        public bool MenuUp
        {
            get
            {
                // The thumbstick counts only on the frame it crosses from zero or below to above
                // zero. Holding it gives one step, not a repeat.
                return IsNewKeyPress(Keys.Up) ||
                       (CurrentGamePadState.DPad.Up == ButtonState.Pressed &&
                        LastGamePadState.DPad.Up == ButtonState.Released) ||
                       (CurrentGamePadState.ThumbSticks.Left.Y > 0 &&
                        LastGamePadState.ThumbSticks.Left.Y <= 0);
            }
        }


        /// <summary>
        /// Checks for a "menu down" input action.
        /// The controlling player can select from only player one or player two depending on
        /// whose turn it is.
        /// </summary>
        public bool MenuDown
        {
            get
            {
                // OemPipe is accepted as a second keyboard key for moving down.
                return IsNewKeyPress(Keys.Down) || IsNewKeyPress(Keys.OemPipe) ||
                       (CurrentGamePadState.DPad.Down == ButtonState.Pressed &&
                        LastGamePadState.DPad.Down == ButtonState.Released) ||
                       (CurrentGamePadState.ThumbSticks.Left.Y < 0 &&
                        LastGamePadState.ThumbSticks.Left.Y >= 0);
            }
        }

        /// <summary>
        /// Checks for a "menu left" input action.
        /// The controlling player can select from only player one or player two depending on
        /// whose turn it is.
        /// </summary>
        public bool MenuLeft
        {
            get
            {
                return IsNewKeyPress(Keys.Left) ||
                       (CurrentGamePadState.DPad.Left == ButtonState.Pressed &&
                        LastGamePadState.DPad.Left == ButtonState.Released) ||
                       (CurrentGamePadState.ThumbSticks.Left.X < 0 &&
                        LastGamePadState.ThumbSticks.Left.X >= 0);
            }
        }


        /// <summary>
        /// Checks for a "menu right" input action.
        /// The controlling player can select from only player one or player two depending on
        /// whose turn it is.
        /// </summary>
        public bool MenuRight
        {
            get
            {
                return IsNewKeyPress(Keys.Right) ||
                       (CurrentGamePadState.DPad.Right == ButtonState.Pressed &&
                        LastGamePadState.DPad.Right == ButtonState.Released) ||
                       (CurrentGamePadState.ThumbSticks.Left.X > 0 &&
                        LastGamePadState.ThumbSticks.Left.X <= 0);
            }
        }


        /// <summary>
        /// Checks for a "menu select" input action.
        /// The controlling player can select from only player one or player two depending on
        /// whose turn it is.
        /// </summary>
        public bool MenuSelect
        {
            get
            {
                return IsNewKeyPress(Keys.Space) || IsNewKeyPress(Keys.Enter) ||
                       (CurrentGamePadState.Buttons.A == ButtonState.Pressed &&
                        LastGamePadState.Buttons.A == ButtonState.Released);
            }
        }

        /// <summary>
        /// Checks for a "menu select" input action.
        /// The controlling player can select from only player one or player two depending on
        /// whose turn it is.
        /// </summary>
        public bool GeneralSelect
        {
            get
            {
                // Same as MenuSelect, plus the Start button.
                return IsNewKeyPress(Keys.Space) || IsNewKeyPress(Keys.Enter) ||
                       (CurrentGamePadState.Buttons.A == ButtonState.Pressed &&
                        LastGamePadState.Buttons.A == ButtonState.Released) ||
                       (CurrentGamePadState.Buttons.Start == ButtonState.Pressed &&
                        LastGamePadState.Buttons.Start == ButtonState.Released);
            }
        }


        /// <summary>
        /// The keyboard keys are shared with GeneralSelect, so one Space or Enter press makes both
        /// true in the same frame. Only the A button is told apart by pad.
        /// </summary>
        public bool GeneralSelect2
        {
            get
            {
                return IsNewKeyPress(Keys.Space) || IsNewKeyPress(Keys.Enter) ||
                       (CurrentGamePadState2.Buttons.A == ButtonState.Pressed &&
                        LastGamePadState2.Buttons.A == ButtonState.Released);
            }
        }

        /// <summary>
        /// Checks for a "menu cancel" input action.
        /// The controlling player can select from only player one or player two depending on
        /// whose turn it is.
        /// </summary>
        public bool MenuCancel
        {
            get
            {
                // Escape and Back also satisfy PauseGame, so a screen that checks both sees them
                // together.
                return IsNewKeyPress(Keys.Escape) ||
                       (CurrentGamePadState.Buttons.B == ButtonState.Pressed &&
                        LastGamePadState.Buttons.B == ButtonState.Released) ||
                       (CurrentGamePadState.Buttons.Back == ButtonState.Pressed &&
                        LastGamePadState.Buttons.Back == ButtonState.Released);
            }
        }


        /// <summary>
        /// Checks for a "pause the game" input action.
        /// The controlling player can select from only player one or player two depending on
        /// whose turn it is.
        /// </summary>
        public bool PauseGame
        {
            get
            {
                return IsNewKeyPress(Keys.Escape) ||
                       (CurrentGamePadState.Buttons.Back == ButtonState.Pressed &&
                        LastGamePadState.Buttons.Back == ButtonState.Released) ||
                       (CurrentGamePadState.Buttons.Start == ButtonState.Pressed &&
                        LastGamePadState.Buttons.Start == ButtonState.Released);
            }
        }
        #endregion

        #region Methods


        /// <summary>
        /// Reads the latest state of the keyboard and gamepad.
        /// </summary>
        public void Update()
        {
            // The previous readings must be saved before new ones are fetched. In the reverse
            // order Last would equal Current, and no press would ever read as new.
            LastKeyboardState = CurrentKeyboardState;
            LastGamePadState = CurrentGamePadState;

            CurrentKeyboardState = Keyboard.GetState();
            CurrentGamePadState = GamePad.GetState(ControllingPlayer);

            
            // The second pad keeps the same save-then-read order and is polled every frame, even
            // while nothing queries it.
            LastGamePadState2 = CurrentGamePadState2;
            CurrentGamePadState2 = GamePad.GetState(ControllingPlayer2);
        }


        /// <summary>
        /// Helper for checking if a key was newly pressed during this update.
        /// </summary>
        bool IsNewKeyPress(Keys key)
        {
            // A held key gives true only on its first frame down.
            return (CurrentKeyboardState.IsKeyDown(key) &&
                    LastKeyboardState.IsKeyUp(key));
        }
        #endregion
    }
}
