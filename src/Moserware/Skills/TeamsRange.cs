/*
 * Concrete range used through Range's factories, for example TeamsRange.Inclusive(2, 4). The
 * public parameterless constructor only serves as the prototype, and Create builds real instances
 * through the private constructor.
 */
using Moserware.Skills.Numerics;

namespace Moserware.Skills
{

    public class TeamsRange : Range<TeamsRange>
    {
        /// <summary>
        /// Constuctor
        /// </summary>
        public TeamsRange() : base(int.MinValue, int.MinValue)
        {            
        }

        private TeamsRange(int min, int max) : base(min, max)
        {
        }

        protected override TeamsRange Create(int min, int max)
        {
            return new TeamsRange(min, max);
        }
    }

}
