/*
 * Computer-controlled player for the ATC rules that aims each dart at the number after lastHit: 1
 * when lastHit is 0, the bull (25) after 20. The aimed single goes through generateActualThrow,
 * which scatters it by skill, and the number and multiplier actually hit are copied back. Position
 * is then recomputed by getAim from that hit, so the dart lands inside the hit segment rather than
 * at the scattered point.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace melrolor {
    public class ATCDartsPlayer : DartsPlayer {
        public int lastHit;

        /// <summary>
        /// Constructor leeg voor reflection XNA-Android
        /// </summary>
        public ATCDartsPlayer() {
        }

        public ATCDartsPlayer(PlayerTypeEnum playerType, String name)
            : base(playerType, name) {
        }

        public override void startLeg() {
            // ATCMatchType 1 gives lastHit 0, so the first aim is the 1.
            lastHit = ((ATCRules)MatchLayout.DartsMatch.MatchRules).ATCMatchType - 1;
        }

        /// <summary>
        /// Overrides without calling the base, so DartsPlayer.startMatch's dart, throw-bar and Legs
        /// resets do not run for this player.
        /// </summary>
        public override void startMatch() {

        }

        public override Dart determineAndroidThrow() {
            Dart aimedThrow = GetDartAtIndex(currentTurn.ThrowCount);
            aimedThrow.Multiplier = 1;
            if (lastHit != 0) {
                if (lastHit < 20) {
                    aimedThrow.Number = lastHit + 1;
                } else {
                    if (lastHit == 20) {
                        aimedThrow.Number = 25;
                    }
                }
            } else {
                aimedThrow.Number = 1;
            }

            Dart actualThrow = generateActualThrow(aimedThrow);

            aimedThrow.Multiplier = actualThrow.Multiplier;
            aimedThrow.Number = actualThrow.Number;

            aimedThrow.Position = getAim(aimedThrow);
            return aimedThrow;
        }


    }
}
