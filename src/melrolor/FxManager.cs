/*
 * Preloads the game's fonts, textures and sound effects into per-type dictionaries keyed by asset
 * path, and hands them out by that key. LoadContent borrows the shared ContentManager from
 * DartsArena.Global.ScreenManager and fills each dictionary in turn; UnloadContent empties them
 * again. The get methods only read the dictionaries, so they return null before LoadContent has
 * run and again after UnloadContent. Callers must pass exactly the key string used when loading,
 * with the same slash direction and case, because the dictionaries use the default string
 * comparer.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Audio;

namespace melrolor
{
    class FxManager
    {
        /// <summary>
        /// Set only in LoadContent, not in the constructor, so no loader may run before LoadContent
        /// assigns it; an earlier Load call would hit a null reference.
        /// </summary>
        ContentManager content;


        /// <summary>
        /// Each dictionary maps the exact asset name passed to ContentManager.Load to the loaded
        /// object, so the lookup key and the content path are one and the same string. Keys are
        /// compared ordinally and case-sensitively.
        /// </summary>
        private Dictionary<string, SpriteFont> fonts = new Dictionary<string, SpriteFont>();
        private Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();
        private Dictionary<string, SoundEffect> sounds = new Dictionary<string, SoundEffect>();
        private Dictionary<string, Song> songs = new Dictionary<string, Song>();

        /// <summary>
        /// The Game argument is not used; the content source is resolved later, in LoadContent.
        /// </summary>
        public FxManager(Game game)
        {
        }
        /// <summary>
        /// Call this once per UnloadContent. Every loader uses Dictionary.Add, which throws
        /// ArgumentException for a key already present, so a second call without unloading in
        /// between fails at the first font.
        /// </summary>
        public void LoadContent()
        {
            // Reads the ScreenManager's ContentManager at load time, so the global ScreenManager
            // and its Content must already exist when this runs.
            content = DartsArena.Global.ScreenManager.Content;

            // The four loaders share only the content field, so their order does not affect one
            // another. If any Load throws, for example because an asset is missing from the
            // content build, the dictionaries not yet reached stay empty and the current one stays
            // partly filled.
            loadFonts();
            loadTextures();
            loadSounds();
            loadSongs();
        }

        /// <summary>
        /// Clearing drops only this class's references; the assets are not disposed here and stay
        /// owned by the ContentManager that loaded them.
        /// </summary>
        public void UnloadContent()
        {
            unloadFonts();
            unloadTextures();
            unloadSounds();
            unloadSongs();
        }
        /// <summary>
        /// Load all fonts.
        /// </summary>
        private void loadFonts()
        {
            // Font keys use forward slashes: getFont("Fonts/MenuFont") finds this set's entry,
            // while "Fonts\\MenuFont" or "fonts/menufont" returns null.
            fonts.Add("Fonts/ScoreboardBig", content.Load<SpriteFont>("Fonts/ScoreboardBig"));
            fonts.Add("Fonts/ScoreboardSmall", content.Load<SpriteFont>("Fonts/ScoreboardSmall"));
            fonts.Add("Fonts/xboxControllerSpriteFont", content.Load<SpriteFont>("Fonts/xboxControllerSpriteFont"));
            fonts.Add("Fonts/MatchTypeBG", content.Load<SpriteFont>("Fonts/MatchTypeBG"));
            fonts.Add("Fonts/MenuFont", content.Load<SpriteFont>("Fonts/MenuFont"));
            fonts.Add("Fonts/MenuFont24", content.Load<SpriteFont>("Fonts/MenuFont24"));
            fonts.Add("Fonts/OptionScreenFont", content.Load<SpriteFont>("Fonts/OptionScreenFont"));
            fonts.Add("Fonts/OptionScreenSmallFont", content.Load<SpriteFont>("Fonts/OptionScreenSmallFont"));
            fonts.Add("Fonts/MessageBox", content.Load<SpriteFont>("Fonts/MessageBox"));
            fonts.Add("Fonts/Score", content.Load<SpriteFont>("Fonts/Score"));
            fonts.Add("Fonts/ScoreboardExtraSmall", content.Load<SpriteFont>("Fonts/ScoreboardExtraSmall"));
            fonts.Add("Fonts/OptionScreenExtraSmallFont", content.Load<SpriteFont>("Fonts/OptionScreenExtraSmallFont"));
            fonts.Add("Fonts/MatchTypeBGBig", content.Load<SpriteFont>("Fonts/MatchTypeBGBig"));
            fonts.Add("Fonts/MatchTypeBGSmall", content.Load<SpriteFont>("Fonts/MatchTypeBGSmall"));
            fonts.Add("Fonts/MatchTypeBGExtraSmall", content.Load<SpriteFont>("Fonts/MatchTypeBGExtraSmall"));
        }

        /// <summary>
        /// Load all textures.
        /// </summary>
        private void loadTextures()
        {
            // Texture keys follow the same rule as fonts: the key is the forward-slash content
            // path including subfolders, such as "Textures/menu/back".
            textures.Add("Textures/scoreboards/scoreboard", content.Load<Texture2D>("Textures/scoreboards/scoreboard"));
            textures.Add("Textures/scoreboards/scoreboard-small", content.Load<Texture2D>("Textures/scoreboards/scoreboard-small"));
            textures.Add("Textures/scoreboards/currentturn", content.Load<Texture2D>("Textures/scoreboards/currentturn"));
            textures.Add("Textures/scoreboards/legstarter", content.Load<Texture2D>("Textures/scoreboards/legstarter"));
            textures.Add("Textures/scoreboards/checkout", content.Load<Texture2D>("Textures/scoreboards/checkout"));
            textures.Add("Textures/scoreboards/scoreboard-small-3", content.Load<Texture2D>("Textures/scoreboards/scoreboard-small-3"));
            textures.Add("Textures/scoreboards/scoreboard-cri", content.Load<Texture2D>("Textures/scoreboards/scoreboard-cri"));
            textures.Add("Textures/darts-yellow", content.Load<Texture2D>("Textures/darts-yellow"));
            textures.Add("Textures/darts-blue", content.Load<Texture2D>("Textures/darts-blue"));
            textures.Add("Textures/darts-red", content.Load<Texture2D>("Textures/darts-red"));
            textures.Add("Textures/darts-pink", content.Load<Texture2D>("Textures/darts-pink"));
            textures.Add("Textures/darts-orange", content.Load<Texture2D>("Textures/darts-orange"));
            textures.Add("Textures/menu/dartsarena", content.Load<Texture2D>("Textures/menu/dartsarena"));
            textures.Add("Textures/blank", content.Load<Texture2D>("Textures/blank"));
            textures.Add("Textures/ralriza", content.Load<Texture2D>("Textures/ralriza"));
            textures.Add("Textures/menu/singleplayer", content.Load<Texture2D>("Textures/menu/singleplayer"));
            textures.Add("Textures/menu/signin", content.Load<Texture2D>("Textures/menu/signin"));
            textures.Add("Textures/menu/exit", content.Load<Texture2D>("Textures/menu/exit"));
            textures.Add("Textures/menu/onlinematch", content.Load<Texture2D>("Textures/menu/onlinematch"));
            textures.Add("Textures/menu/selectstorage", content.Load<Texture2D>("Textures/menu/selectstorage"));
            textures.Add("Textures/menu/options", content.Load<Texture2D>("Textures/menu/options"));
            textures.Add("Textures/menu/returntoarcade", content.Load<Texture2D>("Textures/menu/returntoarcade"));
            textures.Add("Textures/menu/xboxlivegame", content.Load<Texture2D>("Textures/menu/xboxlivegame"));
            textures.Add("Textures/menu/localmultiplayer", content.Load<Texture2D>("Textures/menu/localmultiplayer"));
            textures.Add("Textures/menu/systemlink", content.Load<Texture2D>("Textures/menu/systemlink"));
            textures.Add("Textures/wallpaper9", content.Load<Texture2D>("Textures/wallpaper9"));
            textures.Add("Textures/menu/quickmatch", content.Load<Texture2D>("Textures/menu/quickmatch"));
            textures.Add("Textures/menu/back", content.Load<Texture2D>("Textures/menu/back"));
            textures.Add("Textures/menu/arenamode", content.Load<Texture2D>("Textures/menu/arenamode"));
            textures.Add("Textures/wallpaper5", content.Load<Texture2D>("Textures/wallpaper5"));
            textures.Add("Textures/dartboards/dartboard2", content.Load<Texture2D>("Textures/dartboards/dartboard2"));
            textures.Add("Textures/throwbars/throwbars1", content.Load<Texture2D>("Textures/throwbars/throwbars1"));
            textures.Add("Textures/bust", content.Load<Texture2D>("Textures/bust"));
            textures.Add("Textures/menu/onlinehighscores", content.Load<Texture2D>("Textures/menu/onlinehighscores"));
            textures.Add("Textures/menu/instructions", content.Load<Texture2D>("Textures/menu/instructions"));
            textures.Add("Textures/menu/buynow", content.Load<Texture2D>("Textures/menu/buynow"));
            textures.Add("Textures/menu/instructionsbuynow", content.Load<Texture2D>("Textures/menu/instructionsbuynow"));
            textures.Add("Textures/dartsrules", content.Load<Texture2D>("Textures/dartsrules"));
            textures.Add("Textures/throw-instructions", content.Load<Texture2D>("Textures/throw-instructions"));
            textures.Add("Textures/buynow-instructions", content.Load<Texture2D>("Textures/buynow-instructions"));
            textures.Add("Textures/backgrounds/red-bg2", content.Load<Texture2D>("Textures/backgrounds/red-bg2"));
            textures.Add("Textures/menu/multiplayer", content.Load<Texture2D>("Textures/menu/multiplayer"));
        }

        /// <summary>
        /// Load all SoundEffects.
        /// </summary>
        private void loadSounds()
        {
            // Sound keys use backslashes, so getSound must be given "Audio\\Waves\\Dart1" in
            // exactly that form; a forward-slash version of the same path is a different key and
            // returns null.
            sounds.Add("Audio\\Waves\\Dart1", content.Load<SoundEffect>("Audio\\Waves\\Dart1"));
            sounds.Add("Audio\\Waves\\Dart2", content.Load<SoundEffect>("Audio\\Waves\\Dart2"));
            sounds.Add("Audio\\Waves\\Dart3", content.Load<SoundEffect>("Audio\\Waves\\Dart3"));
            sounds.Add("Audio\\Waves\\applause", content.Load<SoundEffect>("Audio\\Waves\\applause"));
            sounds.Add("Audio\\Waves\\crowd-groan", content.Load<SoundEffect>("Audio\\Waves\\crowd-groan"));
            sounds.Add("Audio\\Waves\\beep1", content.Load<SoundEffect>("Audio\\Waves\\beep1"));
            sounds.Add("Audio\\Waves\\beep2", content.Load<SoundEffect>("Audio\\Waves\\beep2"));
            sounds.Add("Audio\\Waves\\beep3", content.Load<SoundEffect>("Audio\\Waves\\beep3"));
            sounds.Add("Audio\\Waves\\scores\\Player 1 wins", content.Load<SoundEffect>("Audio\\Waves\\scores\\Player 1 wins"));
            sounds.Add("Audio\\Waves\\scores\\Player 2 wins", content.Load<SoundEffect>("Audio\\Waves\\scores\\Player 2 wins"));
            sounds.Add("Audio\\Waves\\scores\\Game on", content.Load<SoundEffect>("Audio\\Waves\\scores\\Game on"));
            sounds.Add("Audio\\Waves\\scores\\No score", content.Load<SoundEffect>("Audio\\Waves\\scores\\No score"));
            sounds.Add("Audio\\Waves\\scores\\eboumapresents", content.Load<SoundEffect>("Audio\\Waves\\scores\\eboumapresents"));
            sounds.Add("Audio\\Waves\\scores\\dartsarenax01", content.Load<SoundEffect>("Audio\\Waves\\scores\\dartsarenax01"));
            sounds.Add("Audio\\Waves\\scores\\go", content.Load<SoundEffect>("Audio\\Waves\\scores\\go"));
            sounds.Add("Audio\\Waves\\scores\\Bull", content.Load<SoundEffect>("Audio\\Waves\\scores\\Bull"));
            sounds.Add("Audio\\Waves\\scores\\Double Bull", content.Load<SoundEffect>("Audio\\Waves\\scores\\Double Bull"));
            sounds.Add("Audio\\Waves\\Double", content.Load<SoundEffect>("Audio\\Waves\\Double"));
            sounds.Add("Audio\\Waves\\Triple", content.Load<SoundEffect>("Audio\\Waves\\Triple"));
            // Loads the numbered score calls from 1 through 180 inclusive, minus the eight values
            // listed below, so 172 numbered sounds join the named ones above.
            for (int i = 1; i <= 180; i++)
            {
                // These eight numbers get no entry, so getSound for, say,
                // "Audio\\Waves\\scores\\179" returns null, and any caller building a key from a
                // score must handle that.
                if ((i == 179) || (i == 178) || (i == 176) || (i == 175) ||
                    (i == 173) || (i == 172) || (i == 169) || (i == 168))
                    continue;
                // The key is built by appending the integer as written, e.g. i = 177 gives
                // "Audio\\Waves\\scores\\177". There is no zero padding, so
                // "Audio\\Waves\\scores\\07" would not match the entry added for i = 7.
                sounds.Add("Audio\\Waves\\scores\\" + i, content.Load<SoundEffect>("Audio\\Waves\\scores\\" + i));
            }
        }

        /// <summary>
        /// Load all songs.
        /// </summary>
        private void loadSongs()
        {
        }


        private void unloadFonts()
        {
            fonts.Clear();
        }

        private void unloadTextures()
        {
            textures.Clear();
        }


        private void unloadSounds()
        {
            sounds.Clear();
        }

        private void unloadSongs()
        {
            songs.Clear();
        }

        /// <summary>
        /// TryGetValue leaves font null for an unknown or not-yet-loaded name, so this returns null
        /// instead of throwing KeyNotFoundException; callers must check for null before drawing
        /// with it.
        /// </summary>
        public SpriteFont getFont(string name)
        {
            SpriteFont font = null;
            fonts.TryGetValue(name,out font);

            return font;
        }
        /// <summary>
        /// Follows the same null-on-miss rule as getFont, keyed by the forward-slash texture path.
        /// </summary>
        public Texture2D getTexture(string name)
        {
            Texture2D texture = null;
            textures.TryGetValue(name, out texture);

            return texture;
        }
        /// <summary>
        /// Follows the same null-on-miss rule, keyed by the backslash sound path, including the
        /// skipped score numbers.
        /// </summary>
        public SoundEffect getSound(string name)
        {
            SoundEffect sound = null;
            sounds.TryGetValue(name, out sound);

            return sound;
        }
        /// <summary>
        /// Returns null for any name not present in the songs dictionary, in the same way as the
        /// other getters.
        /// </summary>
        public Song getSong(string name)
        {
            Song song = null;
            songs.TryGetValue(name, out song);

            return song;
        }
    }
}
