/*
 * Shared cricket scoring for the cricket rule variants. addThrow marks the current dart against
 * the numbers 15 to 20 and the bull, and awards points only while some opponent still has that
 * number open. It ends the leg once the thrower is finished and not behind on score. Otherwise it
 * triggers a random sound and avatar reaction through determineThrowReaction, then decides whether
 * the turn goes on. Subclasses supply startLeg. Every entry in the layout's player list is cast to
 * CricketDartsPlayer, so the list must hold only that type.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using static melrolor.DartsArena;
#endregion



namespace melrolor
{
    /// <summary>
    /// Abstract rules for the cricket match type.
    /// Classes that inherit define how legs are started.
    /// </summary>
    public abstract class CricketRules : MatchRules
    {
        public CricketRules(int bestOfLegs)
            : base(bestOfLegs)
        {
            // Sets BestOfLegs here as well as passing the value to the base constructor.
            this.BestOfLegs = bestOfLegs;
        }

        public abstract void startLeg();
        /// <summary>
        /// Checks if the player has the highest score.
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        protected bool hasHighestScore(CricketDartsPlayer p)
        {
            int pScore = p.Score;
            CricketDartsPlayer player;

            foreach (DartsPlayer dp in this.DartsMatch.MatchLayout.PlayerList)
            {
                player = (CricketDartsPlayer)dp;
                // Players are told apart by Name, so the thrower is skipped by name rather than by
                // reference, and any other player sharing that name is skipped too.
                if (!p.Name.Equals(player.Name))
                {
                    // Only a strictly higher opponent score fails the check, so a tie counts as
                    // highest.
                    if (player.Score > pScore)
                        return false;
                }


            }
            return true;
        }

        public void determineThrowReaction(CricketDartsPlayer player, bool hit, bool legWon, bool setWon, bool matchWon)
        {
            // Match and leg wins get the same applause, a per-player win sound numbered from
            // MatchIndex + 1, and a random celebration when the player has an avatar.
            if (matchWon == true)
            {
                ((CricketLayout)this.DartsMatch.MatchLayout).playSound("applause");
                ((CricketLayout)this.DartsMatch.MatchLayout).playSound("player" + (player.MatchIndex + 1) + "wins");
                if (player.avatar != null)
                {
                    // Random.Next(0, 3) excludes its upper bound, so exactly one of the cases 0, 1
                    // or 2 is taken.
                    switch (Global.Rnd.Next(0, 3))
                    {
                        case (0):
                            player.avatar.StartAnimation(AvatarWrapper.AvatarGenderNeutralAnimationPreset.Celebrate, false);
                            break;
                        case (1):
                            player.avatar.StartAnimation(AvatarWrapper.AvatarGenderNeutralAnimationPreset.Surpise, false);
                            break;
                        case (2):
                            player.avatar.StartAnimation(AvatarWrapper.AvatarGenderNeutralAnimationPreset.Wave, false);
                            break;
                    }

                }
            }
            else if (legWon == true)
            {
                ((CricketLayout)this.DartsMatch.MatchLayout).playSound("applause");
                ((CricketLayout)this.DartsMatch.MatchLayout).playSound("player" + (player.MatchIndex + 1) + "wins");
                if (player.avatar != null)
                {
                    switch (Global.Rnd.Next(0, 3))
                    {
                        case (0):
                            player.avatar.StartAnimation(AvatarWrapper.AvatarGenderNeutralAnimationPreset.Celebrate, false);
                            break;
                        case (1):
                            player.avatar.StartAnimation(AvatarWrapper.AvatarGenderNeutralAnimationPreset.Surpise, false);
                            break;
                        case (2):
                            player.avatar.StartAnimation(AvatarWrapper.AvatarGenderNeutralAnimationPreset.Wave, false);
                            break;
                    }
                }
            }


            else
            {
                // For an ordinary throw, a hit plays the throw's sound and a happy animation,
                // while a miss plays only a disappointed animation.
                if (hit == true)
                {
                    this.DartsMatch.MatchLayout.playThrowSound(player.CurrentTurn.getCurrentThrow());
                    if (player.avatar != null)
                    {
                        switch (Global.Rnd.Next(0, 3))
                        {
                            case (0):
                                player.avatar.StartAnimation(AvatarWrapper.AvatarGenderNeutralAnimationPreset.Celebrate, false);
                                break;
                            case (1):
                                player.avatar.StartAnimation(AvatarWrapper.AvatarGenderNeutralAnimationPreset.Surpise, false);
                                break;
                            case (2):
                                player.avatar.StartAnimation(AvatarWrapper.AvatarGenderNeutralAnimationPreset.Wave, false);
                                break;
                        }
                    }

                }
                else
                {
                    if (player.avatar != null)
                    {
                        switch (Global.Rnd.Next(0, 3))
                        {
                            case (0):
                                player.avatar.StartAnimation(AvatarWrapper.AvatarGenderNeutralAnimationPreset.Cry, false);
                                break;
                            case (1):
                                player.avatar.StartAnimation(AvatarWrapper.AvatarGenderNeutralAnimationPreset.Angry, false);
                                break;
                            case (2):
                                player.avatar.StartAnimation(AvatarWrapper.AvatarGenderNeutralAnimationPreset.Confused, false);
                                break;
                        }
                    }
                }
            }
        }

        public virtual MatchRules.ThrowResult addThrow(CricketDartsPlayer p)
        {
            // Marks the match busy while the throw is processed; nothing in this method sets it
            // back.
            DartsMatch.GameState = melrolor.DartsMatch.GameStateEnum.Busy;
            Turn t = p.CurrentTurn;
            Dart currentThrow = t.getCurrentThrow();
            bool anyOpponentOpen = false;
            CricketDartsPlayer player;


            // anyOpponentOpen ends up true when any other player still has the thrown number open, which is
            // what allows extra marks to score.
            foreach (DartsPlayer dp in this.DartsMatch.MatchLayout.PlayerList)
            {
                player = (CricketDartsPlayer)dp;
                if (!p.Name.Equals(player.Name))
                {
                    anyOpponentOpen = anyOpponentOpen || player.isOpen(currentThrow.Number);
                }
            }

            bool hit = false;
            // Only 15 to 20 with a non-zero multiplier, or the bull (25), count toward marks; any
            // other number leaves hit false.
            if ((currentThrow.Multiplier > 0 && currentThrow.Number >= 15 && currentThrow.Number <= 20)
            || currentThrow.Number == 25)
            {
                int hits = p.getHits(currentThrow.Number);
                hits += currentThrow.Multiplier;
                // Marks beyond the third score only while an opponent is open. Example: two marks
                // on 20 plus a treble gives hits = 5, so the number closes at 3 and 2 × 20 = 40
                // points are added. When every opponent has closed it, the count is still capped
                // at 3, but nothing scores and hit stays false.
                if (hits > 3)
                {
                    if (anyOpponentOpen)
                    {
                        p.setHits(currentThrow.Number, 3);
                        p.Score = p.Score + (hits - 3) * currentThrow.Number;
                        hit = true;
                    }
                    else
                    {
                        p.setHits(currentThrow.Number, 3);
                    }
                }
                else
                {
                    p.setHits(currentThrow.Number, hits);
                    hit = true;
                }
            }
            else
            {
                hit = false;
            }

            // The leg ends only when the thrower has finished and no opponent has a higher score;
            // legWon then supplies the result instead of the normal reaction.
            if (p.isFinished() && hasHighestScore(p))
            {
                return legWon(p);
            }
            else
            {
                determineThrowReaction(p, hit, false, false, false);
                // Classic rules allow three darts per turn and other rule types one; the turn ends
                // once ThrowCount reaches that limit.
                if (this.MatchRuleType == MatchRules.MatchRuleTypeEnum.Classic)
                {
                    if (t.ThrowCount < 3)
                    {
                        return MatchRules.ThrowResult.ThrowOk;
                    }
                    else
                    {
                        return MatchRules.ThrowResult.TurnEnd;
                    }
                }
                else
                {
                    if (t.ThrowCount < 1)
                    {
                        return MatchRules.ThrowResult.ThrowOk;
                    }
                    else
                    {
                        return MatchRules.ThrowResult.TurnEnd;
                    }
                }
            }
        }
        public override void HandleInput(InputState input)
        {

        }



    }
}
