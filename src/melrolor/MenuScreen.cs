#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace melrolor
{
    /// <summary>
    /// Base class for menus whose entries are textures, drawn as a centred column. Up and down
    /// move the selection, select and cancel call OnSelectEntry and OnCancel.
    /// </summary>
    abstract class MenuScreen : GameScreen
    {
        #region Fields

        List<Texture2D> menuEntries = new List<Texture2D>();
        int selectedEntry = 0;

        /// <summary>
        /// Vertical gap between two entries.
        /// </summary>
        int verticalSpace = 10;

        #endregion

        #region Properties

        /// <summary>
        /// Subclasses clear and refill this list as their state changes.
        /// </summary>
        protected List<Texture2D> MenuEntries
        {
            get { return menuEntries; }
        }

        #endregion

        #region Initialization

        protected MenuScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// The selection wraps at both ends. Select is passed on even when the list is empty.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            clampSelection();

            if (menuEntries.Count > 0)
            {
                if (input.MenuUp)
                    selectedEntry = (selectedEntry + menuEntries.Count - 1) % menuEntries.Count;

                if (input.MenuDown)
                    selectedEntry = (selectedEntry + 1) % menuEntries.Count;
            }

            if (input.MenuSelect)
            {
                OnSelectEntry(selectedEntry);
            }
            else if (input.MenuCancel)
            {
                OnCancel();
            }
        }

        /// <summary>
        /// Keeps the selection inside the list after it shrinks.
        /// </summary>
        void clampSelection()
        {
            if (selectedEntry >= menuEntries.Count)
                selectedEntry = menuEntries.Count - 1;

            if (selectedEntry < 0)
                selectedEntry = 0;
        }

        protected abstract void OnSelectEntry(int entryIndex);

        protected abstract void OnCancel();

        #endregion

        #region Draw

        /// <summary>
        /// The column is centred on the screen and slides in from the right while transitioning.
        /// The selected entry pulses in white, the others are grey.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            clampSelection();

            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            int height = 0;
            foreach (Texture2D entry in menuEntries)
                height += entry.Height + verticalSpace;

            float transitionOffset = (float)Math.Pow(TransitionPosition, 2) * 256;
            Vector2 position = new Vector2(0, (viewport.Height - height) / 2);
            float pulsate = (float)Math.Sin(gameTime.TotalGameTime.TotalSeconds * 6) + 1;

            spriteBatch.Begin();

            for (int i = 0; i < menuEntries.Count; i++)
            {
                Texture2D entry = menuEntries[i];
                Color color = Color.Gray;
                float scale = 1;

                if (IsActive && i == selectedEntry)
                {
                    color = Color.White;
                    scale = 1 + pulsate * 0.03f;
                }

                Vector2 origin = new Vector2(entry.Width / 2, 0);
                position.X = viewport.Width / 2 + transitionOffset;

                spriteBatch.Draw(entry, position, null, color * (TransitionAlpha / 255f), 0, origin, scale,
                                 SpriteEffects.None, 0);

                position.Y += entry.Height + verticalSpace;
            }

            spriteBatch.End();
        }

        #endregion
    }
}
