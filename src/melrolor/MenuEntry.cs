/*
 * Menu sprite holding a texture name, a target rectangle and a selection flag; LoadContent fetches
 * the texture from the shared effects manager by name, while Update, Draw and HandleInput do
 * nothing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using static melrolor.DartsArena;


namespace melrolor
{
    class MenuEntry : Sprite
    {


        Texture2D texture;
        string textureName;

        bool selected;
        Rectangle position;

        public MenuEntry(string textureName, Rectangle position)
        {
            this.textureName = textureName;
            this.position = position;
        }




        public bool Selected
        {
            get { return selected; }
            set { selected = value; }
        }

        public override void LoadContent(ContentManager content)
        {
            // The constructor stores only the name, so texture stays null until LoadContent runs.
            texture = Global.FxManager.getTexture(this.textureName);
        }

        public override void Update(GameTime gameTime)
        {
        }
        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
        }
        public override void HandleInput(InputState input)
        {
        }







    }
}
