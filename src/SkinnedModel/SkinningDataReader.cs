/*
 * XNA content readers that rebuild skinning data from compiled content. SkinningDataReader reads
 * the clip dictionary, bind pose, inverse bind pose and skeleton hierarchy. ReadObject dispatches
 * the nested clips and keyframes to the reader registered for their type, which includes the two
 * other readers here. Each reader takes its fields in a fixed order that must match the order the
 * content was written in, or every later read goes wrong. existingInstance is ignored, so each
 * Read returns a new object.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;

namespace SkinnedModel
{
    public class SkinningDataReader : ContentTypeReader<SkinningData>
    {
        protected override SkinningData Read(ContentReader input, SkinningData existingInstance)
        {
            IDictionary<string, AnimationClip> animationClips = input.ReadObject<IDictionary<string, AnimationClip>>();
            IList<Matrix> bindPose = input.ReadObject<IList<Matrix>>();
            IList<Matrix> inverseBindPose = input.ReadObject<IList<Matrix>>();
            IList<int> skeletonHierarchy = input.ReadObject<IList<int>>();
            
            return new SkinningData(animationClips, bindPose, inverseBindPose, skeletonHierarchy);
        }
    }

    public class AnimationClipReader : ContentTypeReader<AnimationClip>
    {
        protected override AnimationClip Read(ContentReader input, AnimationClip existingInstance)
        {
            TimeSpan duration = input.ReadObject<TimeSpan>();
            IList<Keyframe> keyframes = input.ReadObject<IList<Keyframe>>();
            return new AnimationClip(duration, keyframes);
        }
    }

    public class KeyframeReader : ContentTypeReader<Keyframe>
    {
        protected override Keyframe Read(ContentReader input, Keyframe existingInstance)
        {
            int bone = input.ReadObject<int>();
            TimeSpan time = input.ReadObject<TimeSpan>();
            Matrix transform = input.ReadObject<Matrix>();
            return new Keyframe(bone, time, transform);
        }
    }
}
