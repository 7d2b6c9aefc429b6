/*
 * Keeps a cricket player's marks per board number and score, and chooses the computer player's
 * target. Hits is indexed directly by board number, and startLeg replaces it with a fresh zeroed
 * array. determineAndroidThrow picks an intended dart from the player's own open numbers and then
 * from the opponents'. It passes that dart through generateActualThrow and stores the outcome,
 * with its aim position, in the current throw slot.
 */
using System;

namespace melrolor
{
    public class CricketDartsPlayer : DartsPlayer
    {
        /// <summary>
        /// Sized 26 so that index 25 exists; a number stays open while it has fewer than three
        /// marks.
        /// </summary>
        public int[] Hits = new int[26];
        public int Score = 0;

        public CricketDartsPlayer()
            : base()
        {
            
        }

        public CricketDartsPlayer(PlayerTypeEnum playerType, string name)
            : base(playerType,name)
        {
            
        }

        public override void startLeg()
        {
            Hits = new int[26];
            Score = 0;
        }

        public override void startMatch()
        {
            
        }

        public int getSkill()
        {
            return 0;
        }

        public bool isOpen(int nr)
        {
            return Hits[nr]<3;
        }

        public int getHits(int nr)
        {
            return Hits[nr];
        }

        public void setHits(int nr,int value)
        {
            Hits[nr] = value;
        }

        public bool isFinished()
        {
            bool result=true;
            // Requires exactly three marks on each of 15 to 20 and on 25; a single number short of
            // three gives false.
            for (int i = 15; i <= 20; i++) result = result && Hits[i]==3;
            result = result && Hits[25] == 3;
            return result;
        }

        public override Dart determineAndroidThrow()
        {
            Dart result = GetDartAtIndex(currentTurn.ThrowCount);

            result.Multiplier = 1;
            // Number 1 marks that no target has been chosen yet, since every real choice below is
            // 15 to 20 or 25. Example: with 20 closed and 19 on one mark, the loop aims at treble
            // 19.
            result.Number = 1;

            for (int i = 20; i >= 15; i--)
            {
                if (isOpen(i))
                {
                    result.Number = i;
                    result.Multiplier = 3;
                    break;
                }
            }
            // no throw in the range has been chosen, try bulls eye
            if (result.Number == 1)
            {
                if (isOpen(25))
                {
                    result.Number = 25;
                    result.Multiplier = 2;
                }
            }
            
            // aiming has not been successful, throw at busy targets
            if (result.Number == 1)
            {
                for (int i = 20; i >= 15; i--)
                {
                    bool anyOpponentOpen = false;
                    // Every entry is cast to CricketDartsPlayer, so the list must hold only
                    // cricket players. Opponents are told apart by Name, so a player with this
                    // player's name is skipped.
                    foreach (CricketDartsPlayer player in MatchLayout.PlayerList)
                    {
                        if (!Name.Equals(player.Name))
                        {
                            anyOpponentOpen = anyOpponentOpen || player.isOpen(i);
                        }
                    }

                    if (anyOpponentOpen)
                    {
                        result.Number = i;
                        result.Multiplier = 3;
                        break;
                    }
                }
                // When every number is closed for everyone, the fallback is double 25.
                if (result.Number == 1)
                {
                    result.Number = 25;
                    result.Multiplier=2;
                }
            }
            
            // The intended dart is overwritten with generateActualThrow's result, and getAim then
            // positions the dart from that outcome rather than from the aim.
            Dart actual = generateActualThrow(result);
            result.Multiplier = actual.Multiplier;
            result.Number = actual.Number;

            result.Position = getAim(result);

            return result;
        }
    }
}
