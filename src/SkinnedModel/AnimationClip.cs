using System;
using System.Collections.Generic;

namespace SkinnedModel
{
    /// <summary>
    /// An animation clip: a duration and the keyframes it is made of.
    /// </summary>
    public class AnimationClip
    {
        TimeSpan durationValue;
        IList<Keyframe> keyframesValue;

        /// <summary>
        /// The given list is kept by reference, so later changes by the caller show through
        /// Keyframes.
        /// </summary>
        public AnimationClip(TimeSpan duration, IList<Keyframe> keyframes)
        {
            durationValue = duration;
            keyframesValue = keyframes;
        }

        public TimeSpan Duration
        {
            get { return durationValue; }
        }

        public IList<Keyframe> Keyframes
        {
            get { return keyframesValue; }
        }
    }
}
