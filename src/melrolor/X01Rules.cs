/*
 * Picks the crowd sound, caller sound and avatar animation that answer an X01 throw result, on top
 * of the general match rules. determineScoreReaction checks its flags in a fixed order: match won,
 * leg won, bust, a score of 100 or more, then any other score. Only the first one that holds is
 * used. Subclasses supply startLeg, and this class handles no input.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace melrolor
{
    public abstract class X01Rules : MatchRules
    {
       /// <summary>
       /// Game type given to the constructor; this class only stores it.
       /// </summary>
       public int X01MatchType;

       public X01Rules(int type, int bestOfLegs): base (bestOfLegs)
        {
            X01MatchType = type;
        }


       public abstract void startLeg();

       /// <summary>
       /// Every branch casts the layout to X01Layout, so the match must use that layout or the cast
       /// throws.
       /// </summary>
       public void determineScoreReaction(X01DartsPlayer player, int score, bool bust, bool legWon, bool matchWon)
       {
          // Match and leg wins both play applause and a name built from the player's position:
          // MatchIndex 0 gives "player1wins" and 1 gives "player2wins". Any other position builds
          // a name playSound does not list, so only the applause sounds.
          if (matchWon)
          {
             ((X01Layout)DartsMatch.MatchLayout).playSound("applause");
             ((X01Layout)DartsMatch.MatchLayout).playSound("player" + (player.MatchIndex + 1) + "wins");
             // Avatar reactions are skipped when the player has none; Rnd.Next(0, 3) picks one of
             // three presets with equal chance.
             if (player.avatar != null)
             {
                switch (DartsArena.Global.Rnd.Next(0,3))
                {
                    case 0:
                        player.avatar.StartAnimation(AvatarWrapper.AvatarGenderNeutralAnimationPreset.Celebrate, false);
                        break;
                    case 1:
                        player.avatar.StartAnimation(AvatarWrapper.AvatarGenderNeutralAnimationPreset.Surpise, false);
                        break;
                    case 2:
                        player.avatar.StartAnimation(AvatarWrapper.AvatarGenderNeutralAnimationPreset.Wave, false);
                        break;
                }
             }
          }
          else if (legWon)
          {
              ((X01Layout)DartsMatch.MatchLayout).playSound("applause");
              ((X01Layout)DartsMatch.MatchLayout).playSound("player" + (player.MatchIndex + 1) + "wins");
              if (player.avatar != null)
             {
                switch (DartsArena.Global.Rnd.Next(0, 3))
                {
                    case 0:
                        player.avatar.StartAnimation(AvatarWrapper.AvatarGenderNeutralAnimationPreset.Celebrate, false);
                        break;
                    case 1:
                        player.avatar.StartAnimation(AvatarWrapper.AvatarGenderNeutralAnimationPreset.Surpise, false);
                        break;
                    case 2:
                        player.avatar.StartAnimation(AvatarWrapper.AvatarGenderNeutralAnimationPreset.Wave, false);
                        break;
                }
             }
          }
          else if (bust)
          {
              ((X01Layout)DartsMatch.MatchLayout).playSound("groan");
              ((X01Layout)DartsMatch.MatchLayout).playSound("noscore");
              // In a bust, the groan and the no-score call-out play, the latter known only to
              // X01Layout's playSound, and a disappointed preset is picked here.
              if (player.avatar != null)
             {
                switch (DartsArena.Global.Rnd.Next(0, 3))
                {
                    case 0:
                        player.avatar.StartAnimation(AvatarWrapper.AvatarGenderNeutralAnimationPreset.Cry, false);
                        break;
                    case 1:
                        player.avatar.StartAnimation(AvatarWrapper.AvatarGenderNeutralAnimationPreset.Angry, false);
                        break;
                    case 2:
                        player.avatar.StartAnimation(AvatarWrapper.AvatarGenderNeutralAnimationPreset.Confused, false);
                        break;
                }
             }
          }
          else if (score >= 100)
          {
             ((X01Layout)DartsMatch.MatchLayout).playScoreSound(score);
             ((X01Layout)DartsMatch.MatchLayout).playSound("applause");
             // A score of 100 or more has its number called together with applause before a
             // cheerful preset is picked.
             if (player.avatar != null)
             {
                switch (DartsArena.Global.Rnd.Next(0, 3))
                {
                    case 0:
                        player.avatar.StartAnimation(AvatarWrapper.AvatarGenderNeutralAnimationPreset.Celebrate, false);
                        break;
                    case 1:
                        player.avatar.StartAnimation(AvatarWrapper.AvatarGenderNeutralAnimationPreset.Surpise, false);
                        break;
                    case 2:
                        player.avatar.StartAnimation(AvatarWrapper.AvatarGenderNeutralAnimationPreset.Wave, false);
                        break;
                }
             }
          }
          else
          {
              ((X01Layout)DartsMatch.MatchLayout).playScoreSound(score);
              // Scores under 100 get only their number called, such as 45, with no crowd sound.
              if (player.avatar != null)
             {
                // Ten presets are picked with equal chance; the Stand presets are started with
                // true as the second argument and the others with false.
                switch (DartsArena.Global.Rnd.Next(0, 10))
                {
                    case 0:
                        player.avatar.StartAnimation(AvatarWrapper.AvatarGenderNeutralAnimationPreset.Clap, false);
                        break;
                    case 1:
                        player.avatar.StartAnimation(AvatarWrapper.AvatarGenderNeutralAnimationPreset.CheckHand, false);
                        break;
                    case 2:
                        player.avatar.StartAnimation(AvatarWrapper.AvatarGenderNeutralAnimationPreset.Laugh, false);
                        break;
                    case 3:
                        player.avatar.StartAnimation(AvatarWrapper.AvatarGenderNeutralAnimationPreset.ShiftWeight, false);
                        break;
                    case 4:
                        player.avatar.StartAnimation(AvatarWrapper.AvatarGenderNeutralAnimationPreset.Stand7, true);
                        break;
                    case 5:
                        player.avatar.StartAnimation(AvatarWrapper.AvatarGenderNeutralAnimationPreset.Stand6, true);
                        break;
                    case 6:
                        player.avatar.StartAnimation(AvatarWrapper.AvatarGenderNeutralAnimationPreset.Stand5, true);
                        break;
                    case 7:
                        player.avatar.StartAnimation(AvatarWrapper.AvatarGenderNeutralAnimationPreset.Stand4, true);
                        break;
                    case 8:
                        player.avatar.StartAnimation(AvatarWrapper.AvatarGenderNeutralAnimationPreset.Stand3, true);
                        break;
                    case 9:
                        player.avatar.StartAnimation(AvatarWrapper.AvatarGenderNeutralAnimationPreset.Stand2, true);
                        break;
                }
             }
          }
       }


       /// <summary>
       /// Empty, so input is not handled at this level.
       /// </summary>
       public override void HandleInput(InputState input)
       {
       }
    }
}
