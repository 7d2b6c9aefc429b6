namespace Moserware.Skills
{
    /// <summary>
    /// A player's skill as a Gaussian belief: the mean and its standard deviation.
    /// </summary>
    public class Rating
    {
        private const double ConservativeStandardDeviationMultiplier = 3;

        // XmlSerializer needs a public parameterless constructor and public read/write values.
        public Rating()
        {
        }

        public Rating(double mean, double standardDeviation)
        {
            Mean = mean;
            StandardDeviation = standardDeviation;
        }

        public double Mean { get; set; }

        public double StandardDeviation { get; set; }

        /// <summary>
        /// A skill the player has with high probability: the mean less three deviations.
        /// </summary>
        public double ConservativeRating
        {
            get { return Mean - ConservativeStandardDeviationMultiplier * StandardDeviation; }
        }
    }
}
