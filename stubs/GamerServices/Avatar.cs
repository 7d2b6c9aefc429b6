// Stand-in for the console's avatar system: descriptions are random bytes that carry a body type,
// the renderer draws nothing and animations hold identity bones while their clock runs.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum AvatarBodyType
    {
        Female,
        Male
    }

    public class AvatarDescription
    {
        const int Size = 1021;
        static readonly Random random = new Random();

        byte[] description;

        public AvatarDescription(byte[] data)
        {
            if (data == null)
                throw new ArgumentNullException("data");
            description = (byte[])data.Clone();
        }

        public byte[] Description
        {
            get { return (byte[])description.Clone(); }
        }

        // The body type is the first byte.
        public AvatarBodyType BodyType
        {
            get { return description.Length > 0 && description[0] == (byte)AvatarBodyType.Male ? AvatarBodyType.Male : AvatarBodyType.Female; }
        }

        public static AvatarDescription CreateRandom()
        {
            lock (random)
                return CreateRandom((AvatarBodyType)random.Next(2));
        }

        public static AvatarDescription CreateRandom(AvatarBodyType bodyType)
        {
            byte[] data = new byte[Size];
            lock (random)
                random.NextBytes(data);
            data[0] = (byte)bodyType;
            return new AvatarDescription(data);
        }
    }

    public enum AvatarAnimationPreset
    {
        Celebrate,
        Clap,
        FemaleAngry,
        FemaleConfused,
        FemaleCry,
        FemaleIdleCheckNails,
        FemaleIdleLookAround,
        FemaleIdleShiftWeight,
        FemaleLaugh,
        FemaleShocked,
        FemaleYawn,
        MaleAngry,
        MaleConfused,
        MaleCry,
        MaleIdleCheckHand,
        MaleIdleLookAround,
        MaleIdleShiftWeight,
        MaleLaugh,
        MaleSurprised,
        MaleYawn,
        Stand0,
        Stand1,
        Stand2,
        Stand3,
        Stand4,
        Stand5,
        Stand6,
        Stand7,
        Wave
    }

    // A neutral face; the stand-in renderer ignores it.
    public struct AvatarExpression
    {
    }

    public class AvatarRenderer : IDisposable
    {
        public const int BoneCount = 71;

        public AvatarRenderer(AvatarDescription avatarDescription)
        {
            if (avatarDescription == null)
                throw new ArgumentNullException("avatarDescription");
            World = Matrix.Identity;
            View = Matrix.Identity;
            Projection = Matrix.Identity;
        }

        public Matrix World { get; set; }
        public Matrix View { get; set; }
        public Matrix Projection { get; set; }

        /// <summary>
        /// Draws nothing in this stub, unlike XNA's renderer, which draws the described avatar
        /// posed by the given bones and expression.
        /// </summary>
        public void Draw(IList<Matrix> bones, AvatarExpression expression)
        {
        }

        public void Dispose()
        {
        }
    }

    public class AvatarAnimation
    {
        static readonly ReadOnlyCollection<Matrix> identityBones = MakeBones();

        TimeSpan currentPosition;

        /// <summary>
        /// The preset is ignored in this stub: every animation lasts three seconds and keeps all
        /// bones at identity, whereas XNA plays that preset's own motion for that preset's own
        /// length.
        /// </summary>
        public AvatarAnimation(AvatarAnimationPreset animationPreset)
        {
            Length = TimeSpan.FromSeconds(3);
        }

        public ReadOnlyCollection<Matrix> BoneTransforms
        {
            get { return identityBones; }
        }

        public AvatarExpression Expression
        {
            get { return new AvatarExpression(); }
        }

        public TimeSpan Length { get; private set; }

        public TimeSpan CurrentPosition
        {
            get { return currentPosition; }
            set { currentPosition = value; }
        }

        // Advances the clock; a looping run wraps at Length, otherwise it stops there.
        public void Update(TimeSpan elapsedAnimationTime, bool loop)
        {
            currentPosition += elapsedAnimationTime;
            if (currentPosition >= Length)
                currentPosition = loop ? TimeSpan.FromTicks(currentPosition.Ticks % Length.Ticks) : Length;
        }

        static ReadOnlyCollection<Matrix> MakeBones()
        {
            Matrix[] bones = new Matrix[AvatarRenderer.BoneCount];
            for (int i = 0; i < bones.Length; i++)
                bones[i] = Matrix.Identity;
            return new ReadOnlyCollection<Matrix>(bones);
        }
    }
}
