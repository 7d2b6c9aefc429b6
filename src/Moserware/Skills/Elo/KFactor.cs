/*
 * Holds one fixed K-factor that GetValueForRating returns for any rating; subclasses can override
 * it and use the protected constructor.
 */
namespace Moserware.Skills.Elo
{
    public class KFactor
    {
        private double _Value;
        protected KFactor() { }

        public KFactor(double exactKFactor) 
        { 
            _Value = exactKFactor; 
        }

        public virtual double GetValueForRating(double rating)
        {
            return _Value;
        }
    }
}
