/*
 * Base rules for around-the-clock matches, where a player must hit the numbers in sequence and
 * then 25 to win the leg. addThrow judges the current dart of a player's turn against that
 * player's last hit and advances the progress on a correct hit. When 25 is hit after 20, it ends
 * the leg through legWon. Otherwise it calls determineThrowReaction for sounds and a random avatar
 * animation, and reports whether the turn continues or ends, depending on the match rule type.
 * Subclasses supply startLeg.
 */
using System;
using Microsoft.Xna.Framework;
using SkinnedModel;
using Microsoft.Xna.Framework.GamerServices;
using static melrolor.DartsArena;

namespace melrolor
{
    public abstract class ATCRules : MatchRules
    {
        public int ATCMatchType;

        public abstract void startLeg();

        public ATCRules(int type,int bestOfLegs)
            : base(bestOfLegs)
        {
            ATCMatchType = type;
        }

        /// <summary>
        /// Chooses the reaction by priority: match win, then leg win, then hit, then miss, so a
        /// winning dart never also gets the ordinary hit sound. Animations are skipped when the
        /// player has no avatar, but sounds still play.
        /// </summary>
        public void determineThrowReaction(ATCDartsPlayer player, int targetNr, Boolean hit,Boolean legWon,Boolean setWon,Boolean matchWon)
        {
            // Match and leg wins play applause plus a win sound named by the one-based seat; for
            // example, MatchIndex 0 plays "player1wins".
            if (matchWon)
            {
                ((ATCLayout)DartsMatch.MatchLayout).playSound("applause");
                ((ATCLayout)DartsMatch.MatchLayout).playSound("player" + (player.MatchIndex + 1) + "wins");

                if (player.avatar != null)
                {
                    // Next(0, 3) returns 0, 1 or 2, so each of the three animations is equally
                    // likely.
                    switch (Global.Rnd.Next(0, 3))
                    {
                        case 0: player.avatar.StartAnimation(AvatarWrapper.AvatarGenderNeutralAnimationPreset.Celebrate, false); break;
                        case 1: player.avatar.StartAnimation(AvatarWrapper.AvatarGenderNeutralAnimationPreset.Surpise, false); break;
                        case 2: player.avatar.StartAnimation(AvatarWrapper.AvatarGenderNeutralAnimationPreset.Wave, false); break;
                    }
                }
            }
            else if (legWon)
            {
                ((ATCLayout)DartsMatch.MatchLayout).playSound("applause");
                ((ATCLayout)DartsMatch.MatchLayout).playSound("player" + (player.MatchIndex + 1) + "wins");

                if (player.avatar != null)
                {
                    switch (Global.Rnd.Next(0, 3))
                    {
                        case 0: player.avatar.StartAnimation(AvatarWrapper.AvatarGenderNeutralAnimationPreset.Celebrate, false); break;
                        case 1: player.avatar.StartAnimation(AvatarWrapper.AvatarGenderNeutralAnimationPreset.Surpise, false); break;
                        case 2: player.avatar.StartAnimation(AvatarWrapper.AvatarGenderNeutralAnimationPreset.Wave, false); break;
                    }
                }
            }
            else if (hit)
            {
                // A hit plays the sound for the dart just thrown, while a miss plays no sound and
                // shows only a disappointed animation.
                this.DartsMatch.MatchLayout.playThrowSound(player.CurrentTurn.getCurrentThrow());

                if (player.avatar != null)
                {
                    switch (Global.Rnd.Next(0, 3))
                    {
                        case 0: player.avatar.StartAnimation(AvatarWrapper.AvatarGenderNeutralAnimationPreset.Celebrate, false); break;
                        case 1: player.avatar.StartAnimation(AvatarWrapper.AvatarGenderNeutralAnimationPreset.Surpise, false); break;
                        case 2: player.avatar.StartAnimation(AvatarWrapper.AvatarGenderNeutralAnimationPreset.Wave, false); break;
                    }
                }
            }
            else
            {
                if (player.avatar != null)
                {
                    switch (Global.Rnd.Next(0, 3))
                    {
                        case 0: player.avatar.StartAnimation(AvatarWrapper.AvatarGenderNeutralAnimationPreset.Cry, false); break;
                        case 1: player.avatar.StartAnimation(AvatarWrapper.AvatarGenderNeutralAnimationPreset.Angry, false); break;
                        case 2: player.avatar.StartAnimation(AvatarWrapper.AvatarGenderNeutralAnimationPreset.Confused, false); break;
                    }
                }
            }
        }

        /// <summary>
        /// Example: with lastHit 7, a dart on 8 with a non-zero multiplier sets lastHit to 8 and
        /// counts as a hit. A dart on 9, or an 8 with multiplier 0, is a miss. With lastHit 20,
        /// only 25 scores, and it ends the leg.
        /// </summary>
        public virtual MatchRules.ThrowResult addThrow(ATCDartsPlayer p)
        {
            // Set before any branch, including the early return for a won leg.
            this.DartsMatch.GameState = DartsMatch.GameStateEnum.Busy;

            int lastHit = p.lastHit;

            Turn currentTurn = p.CurrentTurn;
            Dart currentThrow = currentTurn.getCurrentThrow();

            bool hit = false;

            if (lastHit < 20)
            {
                // A zero multiplier is rejected even when the number is the right one.
                if (currentThrow.Number == lastHit + 1 && currentThrow.Multiplier > 0)
                {
                    p.lastHit = currentThrow.Number;
                    hit = true;
                }
            }
            else if (lastHit == 20)
            {
                if (currentThrow.Number == 25 && currentThrow.Multiplier > 0)
                {
                    p.lastHit = currentThrow.Number;
                    // Returns at once with legWon's result, skipping both the reaction and the
                    // turn-end check below.
                    return legWon(p);
                }
            }
            else
            {
                hit = false;
            }

            // All three won flags are false here, so only the hit or the miss branch can run.
            determineThrowReaction(p, currentThrow.Number, hit, false,false,false);
            // Classic turns end once ThrowCount reaches 3, while any other rule type ends the turn
            // after every dart. Example: at ThrowCount 2, Classic returns ThrowOk; at 3, it
            // returns TurnEnd.
            if (MatchRuleType == MatchRules.MatchRuleTypeEnum.Classic)
            {
                if (currentTurn.ThrowCount >= 3)
                {
                    return ThrowResult.TurnEnd;
                }
                else
                {
                    return ThrowResult.ThrowOk;
                }
            }
            else
            {
                if (currentTurn.ThrowCount >= 1)
                {
                    return ThrowResult.TurnEnd;
                }
                else
                {
                    return ThrowResult.ThrowOk;
                }
            }
        }

        public override void HandleInput(InputState input)
        {
            
        }
    }
}
