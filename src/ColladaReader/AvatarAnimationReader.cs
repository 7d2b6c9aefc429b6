/*
 * Builds an AvatarColladaAnimation from XNB content as per-bone rotation and translation tracks.
 * Read takes, in order, a frame count, a bone count, then for each of the fixed BoneCount bones a
 * keyframe count followed by that many matrices, so this layout must match the content that was
 * written. Bones with fewer keyframes than frames are padded, and the root bone is given an extra
 * -90 degree pitch.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace ColladaReader
{
    public class AvatarAnimationReader : ContentTypeReader<AvatarColladaAnimation>
    {
        public const int BoneCount = 71;

        protected override AvatarColladaAnimation Read(ContentReader input, AvatarColladaAnimation existingInstance)
        {
            int nFrames = input.ReadInt32();
            AvatarColladaAnimation.SFrame[] frames = new AvatarColladaAnimation.SFrame[BoneCount];
            Matrix m;
            // Read our keyframes from XNB
            int nBones = input.ReadInt32();
            // The bone count is only tested for being positive; when it is zero or less, no bone
            // data is read and the array goes out unfilled.
            if (nBones > 0)
            {
                for (int b = 0; b < frames.Length; b++)
                {
                    int nBoneFrames = input.ReadInt32();

                    frames[b] = new AvatarColladaAnimation.SFrame();
                    frames[b].translation = new Vector3[nFrames];
                    frames[b].rotation = new Quaternion[nFrames];

                    // With nFrames = 4 and nBoneFrames = 2, frames 0 and 1 are read from matrices
                    // and frames 2 and 3 become identity rotation with zero translation.
                    for (int f = 0; f < nFrames; f++)
                    {
                        // No keyframe explicitly given, fill with blanks
                        if (f < nBoneFrames)
                        {
                            m = input.ReadMatrix();
                            frames[b].rotation[f] = Quaternion.CreateFromRotationMatrix(m);
                            frames[b].translation[f] = m.Translation;
                        }
                        else
                        {
                            frames[b].rotation[f] = Quaternion.Identity;
                            frames[b].translation[f] = Vector3.Zero;
                        }
                    }
                }

                // Follows the root bone's rotation with a -90 degree pitch in every frame.
                for (int f = 0; f < frames[0].rotation.Length; f++)
                {
                    // Quaternion.Concatenate applies the fixed pitch after each frame's own root
                    // rotation.
                    frames[0].rotation[f] = Quaternion.Concatenate(frames[0].rotation[f], Quaternion.CreateFromYawPitchRoll(0, MathHelper.ToRadians(-90), 0));
                }
            }
            // frames.length is 71, which is assuming that they always have 71 bones 
            return new AvatarColladaAnimation(frames, nFrames);
        }
    }
}
