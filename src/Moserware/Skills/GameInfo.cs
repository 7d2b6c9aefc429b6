namespace Moserware.Skills
{
    /// <summary>
    /// The parameters of the game's rating environment.
    /// </summary>
    public class GameInfo
    {
        private const double DefaultInitialMean = 25.0;
        private const double DefaultBeta = DefaultInitialMean / 6.0;
        private const double DefaultDrawProbability = 0.10;
        private const double DefaultDynamicsFactor = DefaultInitialMean / 300.0;
        private const double DefaultInitialStandardDeviation = DefaultInitialMean / 3.0;

        private readonly double _InitialMean;
        private readonly double _InitialStandardDeviation;

        public GameInfo(double initialMean, double initialStandardDeviation, double beta, double dynamicFactor, double drawProbability)
        {
            _InitialMean = initialMean;
            _InitialStandardDeviation = initialStandardDeviation;
            Beta = beta;
            DynamicsFactor = dynamicFactor;
            DrawProbability = drawProbability;
        }

        /// <summary>
        /// The spread of one game's performance around the player's skill.
        /// </summary>
        public double Beta { get; private set; }

        /// <summary>
        /// The deviation added before each game, so ratings can keep moving.
        /// </summary>
        public double DynamicsFactor { get; private set; }

        public double DrawProbability { get; private set; }

        /// <summary>
        /// A new rating each read, so callers never share one instance.
        /// </summary>
        public Rating DefaultRating
        {
            get { return new Rating(_InitialMean, _InitialStandardDeviation); }
        }

        public static GameInfo DefaultGameInfo
        {
            get
            {
                return new GameInfo(DefaultInitialMean,
                                    DefaultInitialStandardDeviation,
                                    DefaultBeta,
                                    DefaultDynamicsFactor,
                                    DefaultDrawProbability);
            }
        }
    }
}
