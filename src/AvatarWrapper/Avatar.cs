using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarWrapper
{
    /// <summary>
    /// An avatar drawn by the gamer services renderer, playing one preset animation at a time.
    /// </summary>
    public class Avatar
    {
        /// <summary>
        /// Animation sets hold one animation per preset; two avatars on one set share its clocks.
        /// </summary>
        public static AvatarAnimation[] animationsSet1;
        public static AvatarAnimation[] animationsSet2;

        // The console preset for each gender-neutral one, in the order of that enum.
        static readonly AvatarAnimationPreset[] malePresets = {
            AvatarAnimationPreset.Celebrate, AvatarAnimationPreset.Clap, AvatarAnimationPreset.MaleAngry,
            AvatarAnimationPreset.MaleConfused, AvatarAnimationPreset.MaleCry, AvatarAnimationPreset.MaleIdleCheckHand,
            AvatarAnimationPreset.MaleIdleLookAround, AvatarAnimationPreset.MaleIdleShiftWeight, AvatarAnimationPreset.MaleLaugh,
            AvatarAnimationPreset.MaleSurprised, AvatarAnimationPreset.MaleYawn };
        static readonly AvatarAnimationPreset[] femalePresets = {
            AvatarAnimationPreset.Celebrate, AvatarAnimationPreset.Clap, AvatarAnimationPreset.FemaleAngry,
            AvatarAnimationPreset.FemaleConfused, AvatarAnimationPreset.FemaleCry, AvatarAnimationPreset.FemaleIdleCheckNails,
            AvatarAnimationPreset.FemaleIdleLookAround, AvatarAnimationPreset.FemaleIdleShiftWeight, AvatarAnimationPreset.FemaleLaugh,
            AvatarAnimationPreset.FemaleShocked, AvatarAnimationPreset.FemaleYawn };

        public Vector3 Position;
        public Vector3 Rotation;
        public Matrix View;
        public Matrix Projection;

        AvatarDescription description;
        AvatarRenderer renderer;
        AvatarAnimation[] animations;
        AvatarAnimationPreset preset;
        bool loop;

        public Avatar(AvatarDescription description)
        {
            this.description = description;
            renderer = new AvatarRenderer(description);
            animations = createSet();
        }

        public AvatarDescription Description
        {
            get { return description; }
        }

        /// <summary>
        /// Creates the shared animation sets; the renderer needs no content of its own.
        /// </summary>
        public static void Initialize(GraphicsDevice graphicsDevice, ContentManager content)
        {
            animationsSet1 = createSet();
            animationsSet2 = createSet();
        }

        static AvatarAnimation[] createSet()
        {
            AvatarAnimation[] set = new AvatarAnimation[Enum.GetValues(typeof(AvatarAnimationPreset)).Length];
            for (int i = 0; i < set.Length; i++)
            {
                set[i] = new AvatarAnimation((AvatarAnimationPreset)i);
            }
            return set;
        }

        public void useAnimationSet(AvatarAnimation[] set)
        {
            animations = set;
        }

        /// <summary>
        /// Plays the preset from its start. Stand0 to Stand7 and Wave end both enums in the same
        /// order, after the presets that depend on the body type.
        /// </summary>
        public void StartAnimation(AvatarGenderNeutralAnimationPreset animation, bool loop)
        {
            AvatarAnimationPreset[] presets = description.BodyType == AvatarBodyType.Male ? malePresets : femalePresets;
            if ((int)animation < presets.Length)
                preset = presets[(int)animation];
            else
                preset = AvatarAnimationPreset.Stand0 + (animation - AvatarGenderNeutralAnimationPreset.Stand0);
            this.loop = loop;
            animations[(int)preset].CurrentPosition = TimeSpan.Zero;
        }

        public void Update(GameTime gameTime)
        {
            animations[(int)preset].Update(gameTime.ElapsedGameTime, loop);
        }

        public void Draw()
        {
            renderer.World = Matrix.CreateFromYawPitchRoll(Rotation.Y, Rotation.X, Rotation.Z) * Matrix.CreateTranslation(Position);
            renderer.View = View;
            renderer.Projection = Projection;
            renderer.Draw(animations[(int)preset].BoneTransforms, animations[(int)preset].Expression);
        }
    }
}
