using System;
using System.IO;
using System.Linq;
using AvatarAnimationContent;
using Highscores2;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using Xunit;

namespace Tests
{
    public class LibraryTests
    {
        [Fact]
        public void HighscoresComeBestFirstAndLoadAgainFromTheDevice()
        {
            Environment.SetEnvironmentVariable("DARTS_STORAGE", Path.Combine(Path.GetTempPath(), "hs" + Guid.NewGuid().ToString("N")));
            StorageDevice device = new StorageDevice();
            Storage st = new Storage(null);
            st.SetDevice(device);
            st.AddHighscore(new Highscore(DateTime.Now, "ann", "1", 10, 0, ""), true, true);
            st.AddHighscore(new Highscore(DateTime.Now, "bob", "1", 30, 0, ""), true, true);
            st.AddHighscore(new Highscore(DateTime.Now, "cid", "1", 20, 0, ""), true, true);
            st.AddHighscore(new Highscore(DateTime.Now, "ann", "2", 50, 0, ""), true, true);
            st.AddHighscore(new Highscore(DateTime.Now, "ann", "1", 5, 0, ""), true, true);

            Storage again = new Storage(null);
            bool complete = false;
            again.LoadComplete += delegate { complete = true; };
            again.SetDevice(device);
            again.StartLoading();
            Assert.False(complete); // raised from Update, after the caller has marked itself loading
            again.Update(new GameTime());
            Assert.True(complete);
            foreach (Storage s in new[] { st, again })
            {
                Assert.Equal(new[] { "bob", "cid" }, s.QueryHighscores(null, "1", null, null, 2).Select(h => h.Gamertag));
                Assert.Equal(3, s.QueryHighscores(null, "1", null, null, 50).Length);
                Assert.Equal(10, s.QueryHighscores("ann", "1", null, null, 1).Single().Score);
            }
        }

        [Fact]
        public void HighscoreReadsBackFromAPacketBeforeTheNextValue()
        {
            PacketWriter writer = new PacketWriter();
            new Highscore(DateTime.Now, "ann", "5", 42, 3, "x").writeHighscore(writer);
            writer.Write(7);
            PacketReader reader = new PacketReader();
            reader.BaseStream.Write(((MemoryStream)writer.BaseStream).ToArray());
            reader.BaseStream.Position = 0;

            Highscore h = new Highscore();
            h.readHighscore(reader);
            Assert.Equal(7, reader.ReadInt32());
            Assert.Equal(new object[] { "ann", "5", 42, 3, "x" }, new object[] { h.Gamertag, h.List, h.Score, h.Extra, h.Comment });
        }

        [Fact]
        public void AnimationFramesAreTakenRelativeToTheBindPose()
        {
            string dir = Directory.CreateTempSubdirectory().FullName;
            string scene = Path.Combine(dir, "scene.dae"), anim = Path.Combine(dir, "anim.dae");
            string moved = "1 0 0 4 0 1 0 5 0 0 1 6 0 0 0 1";
            File.WriteAllText(scene, "<COLLADA><visual_scene><node name=\"Bip01_0\"><translate>1 2 3</translate></node>"
                + "<node name=\"Bip01_2\"><matrix>" + moved + "</matrix></node></visual_scene></COLLADA>");
            string id = "node-Bip01_2_transform-matrix-output";
            File.WriteAllText(anim, "<COLLADA><animation><source id=\"" + id + "\"><float_array id=\"" + id + "-array\" count=\"32\">"
                + moved + " 1 0 0 5 0 1 0 5 0 0 1 6 0 0 0 1</float_array></source></animation></COLLADA>");

            CAvatarBindPose bind = new CAvatarBindPose();
            bind.loadBindPoseFile(scene);
            Assert.Equal(new Vector3(1, 2, 3), bind.bind_pose[0].Translation);
            Assert.Equal(new Vector3(4, 5, 6), bind.bind_pose[2].Translation); // the last node, stored when the scene closes

            CAvatarAnimation animation = new CAvatarAnimation();
            animation.loadAnimation(anim);
            animation.setBindPose(bind);
            Assert.Equal(2, animation.nframes);
            Assert.Null(animation.bones[0]);
            Assert.Equal(Matrix.Identity, animation.bones[2].frames[0]);
            Assert.Equal(new Vector3(1, 0, 0), animation.bones[2].frames[1].Translation);
        }
    }
}
