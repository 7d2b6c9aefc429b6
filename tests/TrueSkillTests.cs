using System;
using Moserware.Skills;
using Xunit;

namespace Tests
{
    public class TrueSkillTests
    {
        static readonly GameInfo Info = GameInfo.DefaultGameInfo;
        static readonly Player P1 = new Player(1), P2 = new Player(2), P3 = new Player(3);

        [Fact]
        public void TwoPlayerWinMatchesTheTwoPlayerCalculator()
        {
            var r = TrueSkillCalculator.CalculateNewRatings(Info, Teams.Concat(new Team(P1, Info.DefaultRating), new Team(P2, Info.DefaultRating)), 2, 1);
            // The same figures as RatingTests: the graph adds τ² to c as well, which moves only the fourth decimal.
            Assert.Equal(29.396, r[P2].Mean, 3);
            Assert.Equal(20.604, r[P1].Mean, 3);
            Assert.Equal(7.171, r[P1].StandardDeviation, 3);
            Assert.Equal(7.171, r[P2].StandardDeviation, 3);
        }

        [Fact]
        public void DrawKeepsMeansAndShrinksLikeTheTwoPlayerCalculator()
        {
            var r = TrueSkillCalculator.CalculateNewRatings(Info, Teams.Concat(new Team(P1, Info.DefaultRating), new Team(P2, Info.DefaultRating)), 1, 1);
            Assert.Equal(25, r[P1].Mean, 6);
            // 6.4573 in RatingTests; τ² in c gives 6.4575 here.
            Assert.Equal(6.4573, r[P2].StandardDeviation, 0.001);
        }

        [Fact]
        public void TwoTeamsOfTwo()
        {
            Player p4 = new Player(4);
            var r = TrueSkillCalculator.CalculateNewRatings(Info, Teams.Concat(new Team().AddPlayer(P1, Info.DefaultRating).AddPlayer(P2, Info.DefaultRating),
                                                                             new Team().AddPlayer(P3, Info.DefaultRating).AddPlayer(p4, Info.DefaultRating)), 1, 2);
            // One difference, so the graph is exact: c² = 4(σ² + τ² + β²), the library's ε = Φ⁻¹(0.55)·√2·β,
            // μ' = μ ± (σ² + τ²)/c·v(0, ε/c), σ'² = (σ² + τ²)(1 - (σ² + τ²)/c²·w(0, ε/c)).
            Assert.Equal(28.0686, r[P1].Mean, 3);
            Assert.Equal(28.0686, r[P2].Mean, 3);
            Assert.Equal(21.9314, r[p4].Mean, 3);
            Assert.Equal(7.7775, r[P3].StandardDeviation, 0.0005);
        }

        [Fact]
        public void ThreeTeamsWithADraw()
        {
            // The first two draw, both ahead of the third: the within factor holds their means together,
            // and the second, who meets the third, ends a little higher.
            var r = TrueSkillCalculator.CalculateNewRatings(Info, Teams.Concat(new Team(P1, Info.DefaultRating), new Team(P2, Info.DefaultRating), new Team(P3, Info.DefaultRating)), 1, 1, 2);
            Assert.Equal(r[P1].Mean, r[P2].Mean, 0.01);
            Assert.True(r[P2].Mean >= r[P1].Mean && r[P1].Mean > 27);
            // Beaten by both, the third falls further than the two rise.
            Assert.True(r[P3].Mean < 50 - r[P2].Mean);
            Assert.True(r[P1].StandardDeviation < r[P3].StandardDeviation && r[P3].StandardDeviation < 7);
        }

        [Fact]
        public void MatchQuality()
        {
            // √(2β²/(2β² + 2σ²)) = √0.2 = 0.44721.
            Assert.Equal(0.44721, TrueSkillCalculator.CalculateMatchQuality(Info, Teams.Concat(new Team(P1, Info.DefaultRating), new Team(P2, Info.DefaultRating))), 4);
            // Three players, means 30, 25, 20, equal σ: C = (β² + σ²)AᵀA with AᵀA = [[2,-1],[-1,2]], Aᵀμ = (5, 5).
            // √det ratio = β²/(β² + σ²) = 0.2; exponent = -½·(5,5)(AᵀA)⁻¹(5,5)ᵀ/86.806 = -25/86.806; 0.2·e^-0.28800 = 0.14995.
            var three = Teams.Concat(new Team(P1, new Rating(30, 25 / 3.0)), new Team(P2, Info.DefaultRating), new Team(P3, new Rating(20, 25 / 3.0)));
            Assert.Equal(0.14995, TrueSkillCalculator.CalculateMatchQuality(Info, three), 4);
        }

        [Fact]
        public void OneTeamOrAnEmptyTeamThrows()
        {
            Assert.Throws<ArgumentException>(() => TrueSkillCalculator.CalculateNewRatings(Info, Teams.Concat(new Team(P1, Info.DefaultRating)), 1));
            Assert.Throws<ArgumentException>(() => TrueSkillCalculator.CalculateNewRatings(Info, Teams.Concat(new Team(P1, Info.DefaultRating), new Team()), 1, 2));
        }
    }
}
