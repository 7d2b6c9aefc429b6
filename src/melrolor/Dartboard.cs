/*
 * Holds the geometry shared by dartboards: scoring rings given as fractions of the board's radius,
 * an overridable center point, and a crosshair read from the left thumbstick. Subclasses turn a
 * position or the throw bars into a Dart, and a number into an angle, using these bounds. The
 * radius is set only by the constructor that takes a location, as half the sprite width.
 */
using Microsoft.Xna.Framework;

namespace melrolor
{
    public abstract class Dartboard : Sprite
    {
	public const float LAYER = 0.9f;
        /// <summary>
        /// Ring bounds are fractions of MaxRadius measured from the center; on a 620-pixel-wide
        /// board the radius is 310, so tripleStart 0.39 lies about 121 pixels out.
        /// </summary>
        protected double doubleBullStart = 0.0;
        protected double doubleBullEnd = 0.035;
        protected double bullStart = 0.035;
        protected double bullEnd = 0.07;
        protected double tripleStart = 0.39;
        protected double tripleEnd = 0.44;
        protected double doubleStart = 0.655;
        protected double doubleEnd = 0.705;
        protected double singleStart1 = 0.075;
        protected double singleEnd1 = 0.66;
        protected double singleStart2 = 0.42;
        protected double singleEnd2 = 0.66;
        protected double missStart = 0.705;
        protected double missEnd = 0.9;

        private double crosshairX = 0;
        private double crosshairY = 0;

        private MatchLayout matchLayout;
        public MatchLayout MatchLayout { get { return matchLayout; } }

	/// <summary>
	/// Stays 0 when the constructor without a location is used, which makes every ring radius 0.
	/// </summary>
	double maxRadius;

        public Dartboard(MatchLayout layout)
        {
            matchLayout = layout;
        }

        public Dartboard(MatchLayout layout, Rectangle location)
            : base(location)
        {
            matchLayout = layout;
            this.maxRadius = Size.X / 2f;
        }

        public override void HandleInput(InputState input)
        {
            this.crosshairX = input.CurrentGamePadState.ThumbSticks.Left.X;
            // Y is negated so that pushing the stick up gives a negative value, matching screen
            // coordinates where Y grows downward.
            this.crosshairY = input.CurrentGamePadState.ThumbSticks.Left.Y * -1;
        }

        /// <summary>
        /// Defaults to Position; subclasses may shift it so that it lines up with their texture.
        /// </summary>
        public virtual double CenterX { get { return Position.X; } }
        public virtual double CenterY { get { return Position.Y; } }
        public double MaxRadius { get { return maxRadius; } }
        public double CrosshairX { get { return crosshairX; } }
        public double CrosshairY { get { return crosshairY; } }
        public double DoubleBullStart { get { return doubleBullStart; } }
        public double DoubleBullEnd { get { return doubleBullEnd; } }
        public double BullStart { get { return bullStart; } }
        public double BullEnd { get { return bullEnd; } }
        public double TripleStart { get { return tripleStart; } }
        public double TripleEnd { get { return tripleEnd; } }
        public double DoubleStart { get { return doubleStart; } }
        public double DoubleEnd { get { return doubleEnd; } }
        public double SingleStart1 { get { return singleStart1; } }
        public double SingleEnd1 { get { return singleEnd1; } }
        public double SingleStart2 { get { return singleStart2; } }
        public double SingleEnd2 { get { return singleEnd2; } }
        public double MissStart { get { return missStart; } }
        public double MissEnd { get { return missEnd; } }

        public abstract Dart determineThrow(ThrowBars throwBars);
        public abstract Dart determineThrow(Vector2 pos);
        public abstract double determineAngle(int number);
    }
}
