/*
 * Exercises library code outside the game loop. It saves highscores to a storage device and loads
 * them back, writes a highscore into a packet and reads it back, runs the COLLADA bind pose and
 * animation loaders, and feeds the animation content reader a hand-built XNB through a
 * ContentManager that reads from memory. Each test builds its own input in temporary files or in
 * memory.
 */
using System;
using System.IO;
using System.Linq;
using AvatarAnimationContent;
using Highscores2;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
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
            // StorageDevice.Root reads DARTS_STORAGE each time a container opens, so a fresh
            // folder keeps scores from earlier runs out of these queries.
            Environment.SetEnvironmentVariable("DARTS_STORAGE", Path.Combine(Path.GetTempPath(), "hs" + Guid.NewGuid().ToString("N")));
            StorageDevice device = new StorageDevice();
            Storage st = new Storage(null);
            st.SetDevice(device);
            // The five adds put three gamers on list "1" and ann once on list "2", then add a
            // second, lower score of 5 for ann on list "1".
            st.AddHighscore(new Highscore(DateTime.Now, "ann", "1", 10, 0, ""), true, true);
            st.AddHighscore(new Highscore(DateTime.Now, "bob", "1", 30, 0, ""), true, true);
            st.AddHighscore(new Highscore(DateTime.Now, "cid", "1", 20, 0, ""), true, true);
            st.AddHighscore(new Highscore(DateTime.Now, "ann", "2", 50, 0, ""), true, true);
            st.AddHighscore(new Highscore(DateTime.Now, "ann", "1", 5, 0, ""), true, true);

            // A second Storage over the same device can only see what the first one wrote to it.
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
                // Best first, list "1" gives bob 30, cid 20, ann 10. The count of three and the
                // single entry of 10 for ann show that her later 5 neither added a row nor
                // replaced her better score. Both the writing storage and the reloaded one must
                // show this.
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
            // The written bytes are copied into the reader's stream and rewound, as with a
            // received packet. The int 7 written after the highscore must be the next value read,
            // which proves readHighscore takes exactly the bytes writeHighscore wrote.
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
            // Row-major, with the translation (4, 5, 6) in the last column; the bind_pose[2]
            // assertion shows the loader moves it into Matrix.Translation.
            string moved = "1 0 0 4 0 1 0 5 0 0 1 6 0 0 0 1";
            File.WriteAllText(scene, "<COLLADA><visual_scene><node name=\"Bip01_0\"><translate>1 2 3</translate></node>"
                + "<node name=\"Bip01_2\"><matrix>" + moved + "</matrix></node></visual_scene></COLLADA>");
            string id = "node-Bip01_2_transform-matrix-output";
            // The 32 floats are two 16-float frames for node Bip01_2: the first equals its bind
            // pose, and the second moves x from 4 to 5.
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
            // Bip01_0 has no animation source, so it has no bone track. Frame 0 equals the bind
            // pose and comes out as Identity. Frame 1 differs by one in x and comes out as
            // translation (1, 0, 0).
            Assert.Null(animation.bones[0]);
            Assert.Equal(Matrix.Identity, animation.bones[2].frames[0]);
            Assert.Equal(new Vector3(1, 0, 0), animation.bones[2].frames[1].Translation);
        }

        [Fact]
        public void BindPoseRotatesInDegreesThenTranslatesAsListed()
        {
            string scene = Path.Combine(Directory.CreateTempSubdirectory().FullName, "scene.dae");
            File.WriteAllText(scene, "<COLLADA><visual_scene><node name=\"Bip01_0\"><translate>1 2 3</translate>"
                + "<rotate sid=\"rotateZ\">0 0 1 90</rotate></node></visual_scene></COLLADA>");
            CAvatarBindPose bind = new CAvatarBindPose();
            bind.loadBindPoseFile(scene);
            // A 90 degree turn about Z in XNA's row-vector layout (first row cos 0, sin 1), then
            // the listed translation (1, 2, 3) in the last row. The comparison uses five decimals
            // because cos of 90 degrees in single precision is not exactly zero.
            float[] expected = Matrix.ToFloatArray(new Matrix(0, 1, 0, 0, -1, 0, 0, 0, 0, 0, 1, 0, 1, 2, 3, 1));
            float[] read = Matrix.ToFloatArray(bind.bind_pose[0]);
            for (int i = 0; i < 16; i++)
                Assert.Equal(expected[i], read[i], 5);
        }

        [Fact]
        public void AnimationReaderFollowsTheRootRotationWithThePitch()
        {
            // An XNB for DesktopGL: the reader list, no shared resources, then one frame of one bone.
            MemoryStream xnb = new MemoryStream();
            BinaryWriter w = new BinaryWriter(xnb);
            // The magic with its platform letter, format version 5 and no flags come first, then
            // the 4-byte file size, which is patched in below.
            w.Write("XNBd".ToCharArray());
            w.Write((byte)5);
            w.Write((byte)0);
            w.Write(0);
            // One type reader, given by type and assembly name with version 0, and no shared
            // resources; the byte 1 that follows picks that first reader for the asset, since 0
            // would mean a null object.
            w.Write((byte)1);
            w.Write("ColladaReader.AvatarAnimationReader, DartsArena");
            w.Write(0);
            w.Write((byte)0);
            w.Write((byte)1);
            // The integers and floats from here on are the asset body that AvatarAnimationReader
            // reads: the identity matrix for the first bone, then a 0 for each later bone up to
            // BoneCount.
            w.Write(1);
            w.Write(1);
            w.Write(1);
            foreach (float f in Matrix.ToFloatArray(Matrix.Identity))
                w.Write(f);
            for (int b = 1; b < ColladaReader.AvatarAnimationReader.BoneCount; b++)
                w.Write(0);
            // The size field sits at offset 6, after the four magic characters, the version byte
            // and the flag byte. It is written last, once the whole length is known.
            w.Seek(6, SeekOrigin.Begin);
            w.Write((int)xnb.Length);
            GameServiceContainer services = new GameServiceContainer();
            services.AddService(typeof(IGraphicsDeviceService), new NoDevice());
            ColladaReader.AvatarColladaAnimation animation = new XnbContent(services, xnb.ToArray()).Load<ColladaReader.AvatarColladaAnimation>("anim");
            // An identity input for the root comes out as (-0.70711, 0, 0, 0.70711), a unit
            // quaternion for a turn of -90 degrees about X. So the reader applies that pitch on
            // top of the root rotation it reads.
            Quaternion root = animation.Frames[0].rotation[0];
            Assert.Equal(-0.70711f, root.X, 4);
            Assert.Equal(0.70711f, root.W, 4);
            Assert.Equal(1f, root.Length(), 4);
        }

        /// <summary>
        /// MonoGame's ContentManager looks up an IGraphicsDeviceService among its services when it
        /// loads. This one answers with no device, which is enough for an asset that needs none.
        /// </summary>
        class NoDevice : IGraphicsDeviceService
        {
            public GraphicsDevice GraphicsDevice { get { return null; } }
            public event EventHandler<EventArgs> DeviceCreated, DeviceDisposing, DeviceReset, DeviceResetting;
        }

        /// <summary>
        /// Returns the same XNB bytes for any asset name, each time over a fresh stream, so Load
        /// never opens a file.
        /// </summary>
        class XnbContent : ContentManager
        {
            byte[] xnb;
            public XnbContent(IServiceProvider services, byte[] xnb) : base(services) { this.xnb = xnb; }
            protected override Stream OpenStream(string assetName) { return new MemoryStream(xnb); }
        }
    }
}
