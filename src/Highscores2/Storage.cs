using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;

namespace Highscores2
{
    /// <summary>
    /// The highscore lists, kept best first in a file on the storage device. LoadComplete is
    /// raised from Update after StartLoading, so it reaches the game on its own thread.
    /// </summary>
    public class Storage : GameComponent
    {
        const string ContainerName = "Highscores";
        const string FileName = "highscores.dat";

        List<Highscore> highscores = new List<Highscore>();
        StorageDevice device;
        bool loaded;

        public event EventHandler LoadComplete;

        public Storage(Game game)
            : base(game)
        {
        }

        /// <summary>
        /// Creates a storage and adds it to the game's components.
        /// </summary>
        public static Storage Attach(Game game, bool enabled)
        {
            Storage st = new Storage(game);
            st.Enabled = enabled;
            game.Components.Add(st);
            return st;
        }

        public void SetDevice(StorageDevice dev)
        {
            device = dev;
        }

        /// <summary>
        /// Adds the scores saved on the device to those already held.
        /// </summary>
        public void StartLoading()
        {
            StorageContainer container = device.OpenContainer(ContainerName);
            string filename = Path.Combine(container.Path, FileName);
            if (File.Exists(filename))
            {
                using (BinaryReader reader = new BinaryReader(File.OpenRead(filename)))
                {
                    int count = reader.ReadInt32();
                    for (int i = 0; i < count; i++)
                    {
                        Highscore h = new Highscore();
                        h.marshal(new BinaryMarshal(reader));
                        add(h);
                    }
                }
            }
            container.Dispose();
            loaded = true;
        }

        public override void Update(GameTime gameTime)
        {
            if (loaded)
            {
                loaded = false;
                if (LoadComplete != null)
                    LoadComplete(this, EventArgs.Empty);
            }
            base.Update(gameTime);
        }

        /// <summary>
        /// share offers the score to other players, which the game does with its own packets; save
        /// writes the lists to the device once one is set.
        /// </summary>
        public void AddHighscore(Highscore h, bool share, bool save)
        {
            add(h);
            if (save && device != null)
                write();
        }

        /// <summary>
        /// Best first, at most max; a null argument matches any.
        /// </summary>
        public Highscore[] QueryHighscores(string gamertag, string list, int? extra, string comment, int max)
        {
            List<Highscore> found = new List<Highscore>();
            foreach (Highscore h in highscores)
            {
                if (found.Count >= max)
                    break;
                if ((gamertag == null || h.Gamertag == gamertag) && (list == null || h.List == list)
                    && (extra == null || h.Extra == extra) && (comment == null || h.Comment == comment))
                    found.Add(h);
            }
            return found.ToArray();
        }

        /// <summary>
        /// Keeps one score per gamertag and list, the higher; equal scores keep their order of
        /// arrival.
        /// </summary>
        void add(Highscore h)
        {
            for (int i = 0; i < highscores.Count; i++)
            {
                if (highscores[i].Gamertag == h.Gamertag && highscores[i].List == h.List)
                {
                    if (highscores[i].Score >= h.Score)
                        return;
                    highscores.RemoveAt(i);
                    break;
                }
            }
            int at = 0;
            while (at < highscores.Count && highscores[at].Score >= h.Score)
                at++;
            highscores.Insert(at, h);
        }

        void write()
        {
            StorageContainer container = device.OpenContainer(ContainerName);
            using (BinaryWriter writer = new BinaryWriter(File.Create(Path.Combine(container.Path, FileName))))
            {
                writer.Write(highscores.Count);
                foreach (Highscore h in highscores)
                    h.marshal(new BinaryMarshal(writer));
            }
            container.Dispose();
        }
    }
}
