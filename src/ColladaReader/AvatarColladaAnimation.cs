using Microsoft.Xna.Framework;

namespace ColladaReader
{
    /// <summary>
    /// An avatar animation read from content: for each bone, a rotation and a translation per
    /// frame.
    /// </summary>
    public class AvatarColladaAnimation
    {
        public class SFrame
        {
            public Vector3[] translation;
            public Quaternion[] rotation;
        }

        SFrame[] framesValue;
        int frameCountValue;

        public AvatarColladaAnimation(SFrame[] frames, int frameCount)
        {
            framesValue = frames;
            frameCountValue = frameCount;
        }

        public SFrame[] Frames
        {
            get { return framesValue; }
        }

        public int FrameCount
        {
            get { return frameCountValue; }
        }
    }
}
