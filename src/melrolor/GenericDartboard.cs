/*
 * Scores throws on a board drawn from a texture, turning a screen position into a Dart by
 * measuring distance and angle from a slightly offset center. The distance divided by the radius
 * picks the multiplier ring, and the Atan2 angle picks one of twenty 18° sectors through a fixed
 * lookup. Throw bars are mapped onto the board's bounding square before the same scoring runs. The
 * reverse lookup walks the sectors to find a number and returns a random angle inside its sector.
 * Debug helpers plot the ring circles and sector lines one pixel at a time.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using static melrolor.DartsArena;

namespace melrolor
{
    public class GenericDartboard : Dartboard
    {
        private Texture2D boardTexture;

        public GenericDartboard(MatchLayout layout, Rectangle location)
            : base(layout, location)
        {
            //these are nearly perfect, but a tad low on the zone between double and single
            doubleBullStart = 0.000;
            // These override the base ring bounds to fit this texture; only the triple bounds
            // differ from the defaults.
            doubleBullEnd = 0.035;
            bullStart = 0.035;
            bullEnd = 0.07;
            tripleStart = 0.389;
            tripleEnd = 0.442;
            doubleStart = 0.655;
            doubleEnd = 0.705;
            singleStart1 = 0.075;   //lower
            singleEnd1 = 0.66;     //higher
            singleStart2 = 0.42;    //lower
            singleEnd2 = 0.66;     //higher
            missStart = 0.705;
            missEnd = 0.9;
        }

        /// <summary>
        /// The center is shifted one pixel left and three pixels down from Position to match the
        /// drawn board, and every scoring and drawing step uses this shifted center.
        /// </summary>
        public override double CenterX { get { return Position.X - 1; } }
        public override double CenterY { get { return Position.Y + 3; } }

        public override void LoadContent(ContentManager content)
        {
            boardTexture = Global.FxManager.getTexture("Textures/dartboards/dartboard2");
        }

        public override void Update(GameTime gameTime) { }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
	    spriteBatch.Draw(boardTexture, Location, null, Color.White, 0f, Vector2.Zero, SpriteEffects.None, LAYER);
        }

        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);
        }

        /// <summary>
        /// Draw the scoring circles
        /// </summary>
        public void drawScoringCircles()
        {
            // Each circle's radius is a ring fraction times MaxRadius, so the circles show where
            // the scoring bounds fall on the texture.
            drawCircle(new Vector2((float)CenterX, (float)CenterY), MaxRadius * this.doubleBullEnd, Color.Yellow);
            drawCircle(new Vector2((float)CenterX, (float)CenterY), MaxRadius * this.bullEnd, Color.Yellow);
            drawCircle(new Vector2((float)CenterX, (float)CenterY), MaxRadius * this.tripleStart, Color.Yellow);
            drawCircle(new Vector2((float)CenterX, (float)CenterY), MaxRadius * this.tripleEnd, Color.Yellow);
            drawCircle(new Vector2((float)CenterX, (float)CenterY), MaxRadius * this.doubleStart, Color.Yellow);
            drawCircle(new Vector2((float)CenterX, (float)CenterY), MaxRadius * this.doubleEnd, Color.Yellow);
            drawNumbers(new Vector2((float)CenterX, (float)CenterY));
        }

        /// <summary>
        /// Draws the numbers circle on the dartboard
        /// </summary>
        /// <param name="center"></param>
        public void drawNumbers(Vector2 center)
        {
            // Lines start half a sector (9°) from zero and step 18°, so they fall on sector
            // borders; the inclusive end can reach the starting angle again after a full turn and
            // redraw that line.
            double offset = MathHelper.Pi / 20;
            for (double angle = offset; angle <= offset + MathHelper.TwoPi; angle += MathHelper.Pi / 10)
            {
                drawAngle(angle, center);
            }
        }

        /// <summary>
        /// Draws a line on the angle
        /// </summary>
        /// <param name="angle"></param>
        /// <param name="center"></param>
        public void drawAngle(double angle, Vector2 center)
        {
            double tempX;
            double tempY;

            // Plots one 1-pixel rectangle for each unit of distance from the center out to the
            // radius.
            for (double i = 0; i < MaxRadius; i++)
            {
                tempX = (center.X) + (Math.Cos(angle) * i);
                tempY = (center.Y) + (Math.Sin(angle) * i);
                Global.ScreenManager.DrawRectangle(new Rectangle((int)tempX, (int)tempY, 1, 1), Color.Orange);
            }
        }

        public void drawCircle(Vector2 center, double radius, Color color)
        {
            double tempX;
            double tempY;

            // Steps of 0.1 radians give about 63 points per circle, so large circles appear
            // dotted.
            for (double angle = 0; angle < MathHelper.TwoPi; angle += 0.1)
            {
                tempX = (center.X) + (Math.Cos(angle) * radius);
                tempY = (center.Y) + (Math.Sin(angle) * radius);
                Global.ScreenManager.DrawRectangle(new Rectangle((int)tempX, (int)tempY, 1, 1), color);
            }
        }

        /// <summary>
        /// Determine the throw using a vector2
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        public override Dart determineThrow(Vector2 pos)
        {
            double xPos = pos.X;
            double yPos = pos.Y;

            // Screen Y grows downward, so positive angles from Atan2 point below the center and
            // run clockwise on screen.
            double nX = xPos - CenterX;
            double nY = yPos - CenterY;

            double angle = Math.Atan2(nY, nX);

            // Dividing by MaxRadius puts the distance in the same fractional units as the ring
            // bounds; for example, 155 pixels on a 310 radius gives 0.5, which falls through to a
            // single.
            double magnitude = Math.Sqrt( Math.Pow((nX), 2) + Math.Pow((nY), 2) ) /  this.MaxRadius;

            Dart returnValue = new Dart(null);
            returnValue.Position = new Vector2((float)xPos, (float)yPos);
            // The sector number is set first and is replaced only when the throw lands in a bull
            // ring.
            returnValue.Number = determineNumber(angle);

            // Rings are tested from the center outward, and the bounds are inclusive, so a value
            // on a shared bound such as 0.035 counts as the inner ring.
            if (this.DoubleBullStart <= magnitude && this.DoubleBullEnd >= magnitude)
            {
                returnValue.Multiplier = 2;
                returnValue.Number = 25;
            }
            else if (this.BullStart <= magnitude && this.BullEnd >= magnitude)
            {
                returnValue.Multiplier = 1;
                returnValue.Number = 25;
            }
            else if (this.TripleStart <= magnitude && this.TripleEnd >= magnitude)
            {
                returnValue.Multiplier = 3;
            }
            else if (this.DoubleStart <= magnitude && this.DoubleEnd >= magnitude)
            {
                returnValue.Multiplier = 2;
            }
            else if (this.DoubleEnd <= magnitude)
            {
                returnValue.Multiplier = 0;
            }
            else
            {
                // The remaining gaps, between the bull and the triple and between the triple and
                // the double, score as singles.
                returnValue.Multiplier = 1;
            }

            return returnValue;
        }

        /// <summary>
        /// Determine the throw by the position of the throw bars
        /// </summary>
        /// <param name="throwBars"></param>
        /// <returns></returns>
        public override Dart determineThrow(ThrowBars throwBars)
        {
            // Maps throw-bar values onto the bounding square: 0 gives the left or top edge, 0.5
            // the center and 1 the right or bottom edge. For example, X 0.75 with radius 310 lands
            // 155 pixels right of the center.
            double xPos = CenterX - MaxRadius + throwBars.ThrowPosition.X * (2 * MaxRadius);
            double yPos = CenterY - MaxRadius + throwBars.ThrowPosition.Y * (2 * MaxRadius);

            return determineThrow(new Vector2((float)xPos, (float)yPos));
        }

        /// <summary>
        /// Given a radian angle returns a dart number
        /// </summary>
        /// <param name="angle"></param>
        /// <returns></returns>
        private int determineNumber(double angle)
        {
            // Each sector spans π/10 (18°) and is centered on a multiple of 18°, so sector k
            // covers k·18° ± 9°. Angle 0 points right, which is 6, and positive angles turn
            // clockwise on screen through 10, 15, 2 and onward.
            double sector = MathHelper.Pi / 10;
            double edge = -1 * (sector / 2);
            double doubleEdge = edge + sector;

            // Bounds are inclusive, so an angle exactly on a border gets the first sector that
            // matches in this order.
            if (angle >= edge && angle <= 0) { return 6; }
            else if (angle >= 0 && angle <= (doubleEdge + (0 * sector))) { return 6; }
            else if (angle >= (edge+(1*sector)) && angle <= (doubleEdge+(1*sector))) { return 10; }
            else if (angle >= (edge+(2*sector)) && angle <= (doubleEdge+(2*sector))) { return 15; }
            else if (angle >= (edge+(3*sector)) && angle <= (doubleEdge+(3*sector))) { return 2; }
            else if (angle >= (edge+(4*sector)) && angle <= (doubleEdge+(4*sector))) { return 17; }
            else if (angle >= (edge+(5*sector)) && angle <= (doubleEdge+(5*sector))) { return 3; }
            else if (angle >= (edge+(6*sector)) && angle <= (doubleEdge+(6*sector))) { return 19; }
            else if (angle >= (edge+(7*sector)) && angle <= (doubleEdge+(7*sector))) { return 7; }
            else if (angle >= (edge+(8*sector)) && angle <= (doubleEdge+(8*sector))) { return 16; }
            else if (angle >= (edge+(9*sector)) && angle <= (doubleEdge+(9*sector))) { return 8; }
            else if (angle >= (edge-(1*sector)) && angle <= (doubleEdge-(1*sector))) { return 13; }
            else if (angle >= (edge-(2*sector)) && angle <= (doubleEdge-(2*sector))) { return 4; }
            else if (angle >= (edge-(3*sector)) && angle <= (doubleEdge-(3*sector))) { return 18; }
            else if (angle >= (edge-(4*sector)) && angle <= (doubleEdge-(4*sector))) { return 1; }
            else if (angle >= (edge-(5*sector)) && angle <= (doubleEdge-(5*sector))) { return 20; }
            else if (angle >= (edge-(6*sector)) && angle <= (doubleEdge-(6*sector))) { return 5; }
            else if (angle >= (edge-(7*sector)) && angle <= (doubleEdge-(7*sector))) { return 12; }
            else if (angle >= (edge-(8*sector)) && angle <= (doubleEdge-(8*sector))) { return 9; }
            else if (angle >= (edge-(9*sector)) && angle <= (doubleEdge-(9*sector))) { return 14; }
            else if (angle <= -MathHelper.Pi+(sector/2) && angle >= -MathHelper.Pi) { return 11; }
            else if (angle >= MathHelper.Pi-(sector/2) && angle <= MathHelper.Pi) { return 11; }

            // Reached only when no range matched, such as for a NaN angle.
            return 0;
        }

        /// <summary>
        /// Given a dart number returns a dart angle
        /// </summary>
        /// <returns></returns>
        public override double determineAngle(int number)
        {
            // Walks the sector centers upward from −π in 18° steps and asks determineNumber which
            // number each center belongs to. For 20, the walk reaches −π + 5·18° = −90° (straight
            // up on screen) and returns an angle between −99° and −81°.
            double sector = MathHelper.Pi / 10;
            double angle = -MathHelper.Pi;

            for (int i = 1; i <= 20; i++)
            {
                if (number == determineNumber(angle))
                {
                    // Adds a random offset of up to half a sector on either side of the center.
                    return (angle - (sector / 2) + (Global.Rnd.NextDouble() * sector));
                }
                angle += sector;
            }

            // Returned for any number that has no sector, such as 25 for the bull or 0.
            return 0;
        }
    }
}
