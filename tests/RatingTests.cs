/*
 * Checks the rating calculators against hand-worked figures: two-player TrueSkill after a win,
 * after a draw and for match quality, FIDE and Gaussian Elo after an upset, and the rejection of a
 * third team. Each test builds two single-player teams with Pair and passes one rank per team, a
 * lower rank meaning a better finish, so ranks 2, 1 make the second player the winner.
 */
using System;
using System.Collections.Generic;
using Moserware.Skills;
using Moserware.Skills.Elo;
using Moserware.Skills.TrueSkill;
using Xunit;

namespace Tests
{
    public class RatingTests
    {
        static readonly Player P1 = new Player(1), P2 = new Player(2);

        /// <summary>
        /// Returns the two teams in the order the rank arguments follow: r1 belongs to P1 and the
        /// first rank, r2 to P2 and the second.
        /// </summary>
        static IEnumerable<IDictionary<Player, Rating>> Pair(Rating r1, Rating r2)
        {
            return Teams.Concat(new Team(P1, r1), new Team(P2, r2));
        }

        // Defaults: σ² = 69.444, β² = 17.361, τ² = 0.00694; c = √(2σ² + 2β²) = 13.1762.
        // ε = Φ⁻¹(0.55)·√2·β = 0.12566·1.41421·4.16667 = 0.74047, ε/c = 0.05620.
        [Fact]
        public void TrueSkillWinMovesMeansAndShrinksDeviations()
        {
            var info = GameInfo.DefaultGameInfo;
            // Ranks 2 and 1 let P2 beat P1; both start from the default rating, so the two means
            // move by the same amount in opposite directions.
            var r = new TwoPlayerTrueSkillCalculator().CalculateNewRatings(info, Pair(info.DefaultRating, info.DefaultRating), 2, 1);
            // v = N(-0.05620)/Φ(-0.05620) = 0.39831/0.47759 = 0.83400; w = v(v - 0.05620) = 0.64869.
            // μ = 25 ± (69.451/13.1762)·0.834 = 25 ± 4.396; σ = √(69.451·(1 - 0.64869·69.451/173.611)) = 7.1714.
            Assert.Equal(29.396, r[P2].Mean, 3);
            Assert.Equal(20.604, r[P1].Mean, 3);
            // Equal priors and a single comparison give winner and loser the same new deviation.
            Assert.Equal(7.1714, r[P1].StandardDeviation, 3);
            Assert.Equal(7.1714, r[P2].StandardDeviation, 3);
        }

        [Fact]
        public void TrueSkillDrawBetweenEqualsKeepsMeans()
        {
            var info = GameInfo.DefaultGameInfo;
            var r = new TwoPlayerTrueSkillCalculator().CalculateNewRatings(info, Pair(info.DefaultRating, info.DefaultRating), 1, 1);
            // t = 0: v = 0; w = 2e·N(e)/(2Φ(e) - 1) with e = 0.05620, ≈ 1 - e²/3 = 0.99895.
            // σ = √(69.451·(1 - 0.99895·0.40004)) = 6.4573.
            Assert.Equal(25, r[P1].Mean, 6);
            Assert.Equal(25, r[P2].Mean, 6);
            Assert.Equal(6.4573, r[P1].StandardDeviation, 3);
        }

        [Fact]
        public void TrueSkillMatchQualityOfTwoDefaults()
        {
            var info = GameInfo.DefaultGameInfo;
            // √(2β²/(2β² + 2σ²)) = √(34.722/173.611) = √0.2 = 0.44721.
            Assert.Equal(0.44721, new TwoPlayerTrueSkillCalculator().CalculateMatchQuality(info, Pair(info.DefaultRating, info.DefaultRating)), 4);
        }

        [Fact]
        public void FideEloUpsetWin()
        {
            var info = new GameInfo(1200, 0, 200, 0, 0);
            // Ranks 1 and 2 let the lower-rated P1 win: 15·0.75975 = 11.396 is gained by one
            // player and lost by the other.
            var r = new FideEloCalculator().CalculateNewRatings(info, Pair(new EloRating(2000), new EloRating(2200)), 1, 2);
            // E = 1/(1 + 10^(200/400)) = 0.24025; K = 15 below 2400: 2000 + 15·0.75975, 2200 - 15·0.75975.
            Assert.Equal(2011.396, r[P1].Mean, 3);
            Assert.Equal(2188.604, r[P2].Mean, 3);
        }

        [Fact]
        public void GaussianEloUpsetWin()
        {
            var info = new GameInfo(1200, 0, 200, 0, 0);
            // With a gap of 100, 24·0.63816 = 15.316 moves each way, so the two ratings still sum
            // to 3100.
            var r = new GaussianEloCalculator().CalculateNewRatings(info, Pair(new EloRating(1500), new EloRating(1600)), 1, 2);
            // E = Φ(-100/(√2·200)) = Φ(-0.35355) = 0.36184; K = 24: 1500 + 24·0.63816, 1600 - 24·0.63816.
            Assert.Equal(1515.316, r[P1].Mean, 3);
            Assert.Equal(1584.684, r[P2].Mean, 3);
        }

        [Fact]
        public void WrongTeamCountThrows()
        {
            var info = GameInfo.DefaultGameInfo;
            var three = Teams.Concat(new Team(P1, info.DefaultRating), new Team(P2, info.DefaultRating), new Team(new Player(3), info.DefaultRating));
            // Three teams with three ranks: the two-player calculator rejects the third team with
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => new TwoPlayerTrueSkillCalculator().CalculateNewRatings(info, three, 1, 2, 3));
        }
    }
}
