/*
 * Holds the darts of one turn in throw order. It forwards update and draw calls to each dart and
 * sums the score of completed throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Xml.Serialization;

namespace melrolor
{
    public class Turn
    {
        private List<Dart> throws = new List<Dart>();

        public Turn() { }
        public Turn(Dart d1) { this.addThrow(d1); }
        public Turn(Dart d1, Dart d2) { this.addThrow(d1); this.addThrow(d2); }
        public Turn(Dart d1, Dart d2, Dart d3) { this.addThrow(d1); this.addThrow(d2); this.addThrow(d3); }


        public void addThrow(Dart t) { this.throws.Add(t); }
        /// <summary>
        /// Returns the live list, so changes made through it alter this turn.
        /// </summary>
        public List<Dart> Throws { get { return throws; } }

        public Dart getThrow(int nr)
        {
            // An index past the last throw gives null. A negative index is not caught here, and
            // the array access throws.
            if (nr > ThrowCount - 1) return null;
            return throws.ToArray()[nr];
        }
        public Dart getCurrentThrow() { if (ThrowCount > 0) { return getThrow(ThrowCount - 1); } else return null; }
        public int ThrowCount { get { return throws.Count; } }
        public int Score
        {
            get
            {
                int score = 0;
                // Darts whose ThrowState is not Completed add nothing to the total.
                foreach (Dart dart in throws) if (dart.ThrowState == Dart.ThrowStateEnum.Completed) { score += dart.Score; }
                return score;
            }
        }
        public void Update(GameTime gameTime)
        {
            foreach (Dart dart in throws) dart.Update(gameTime);
        }
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            foreach (Dart dart in throws) dart.Draw(gameTime, spriteBatch);
        }
        public override String ToString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (Dart dart in throws) sb.Append(dart.ToString() + " ");
            // Joins the darts with single spaces and right-aligns the result to at least 9
            // characters; longer text is not cut.
            return sb.ToString().Trim().PadLeft(9);

        }
    }
}
