/*
 * Lists the animation presets an avatar can play, from emotional reactions and gestures to eight
 * numbered standing poses and a wave.
 */
namespace AvatarWrapper
{
    /// <summary>
    /// Avatar animation presets.
    /// </summary>
    public enum AvatarGenderNeutralAnimationPreset
    {
        Celebrate,
        Clap,
        Angry,
        Confused,
        Cry,
        CheckHand,
        LookAround,
        ShiftWeight,
        Laugh,
        Surpise,
        Yawn,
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
}
