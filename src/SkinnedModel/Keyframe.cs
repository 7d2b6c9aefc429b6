/*
 * Holds one animation keyframe: the bone index it applies to, its time offset, and that bone's
 * transform at that time. All three values are set only in the constructor and are exposed as
 * read-only properties.
 */
using System;
using Microsoft.Xna.Framework;

namespace SkinnedModel
{
    public class Keyframe
    {
        int boneValue;
        TimeSpan timeValue;
        Matrix transformValue;

        public Keyframe(int bone, TimeSpan time, Matrix transform)
        {
            boneValue = bone;
            timeValue = time;
            transformValue = transform;
        }

        public int Bone
        {
            get { return boneValue; }
        }


        public TimeSpan Time
        {
            get { return timeValue; }
        }


        public Matrix Transform
        {
            get { return transformValue; }
        }
    }
}
