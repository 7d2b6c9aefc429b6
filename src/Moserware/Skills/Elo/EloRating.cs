namespace Moserware.Skills.Elo
{
    /// <summary>
    /// An Elo rating is a single number: the mean, with no deviation.
    /// </summary>
    public class EloRating : Rating
    {
        public EloRating(double rating)
            : base(rating, 0)
        {
        }
    }
}
