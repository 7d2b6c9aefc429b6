/*
 * Holds one score record and moves its six fields through a Marshal. One method serves for both
 * writing and reading, and the packet methods wrap a network packet writer or reader in a
 * BinaryMarshal for this.
 */
using System;
using Microsoft.Xna.Framework.Net;

namespace Highscores2
{
    /// <summary>
    /// One score of a gamertag on a named list.
    /// </summary>
    public class Highscore
    {
        DateTime date;
        string gamertag;
        string list;
        int score;
        int extra;
        string comment;

        /// <summary>
        /// An empty record, to be filled by readHighscore or by marshal with a reading Marshal.
        /// </summary>
        public Highscore()
        {
        }

        public Highscore(DateTime date, string gamertag, string list, int score, int extra, string comment)
        {
            this.date = date;
            this.gamertag = gamertag;
            this.list = list;
            this.score = score;
            this.extra = extra;
            this.comment = comment;
        }

        public string Gamertag
        {
            get { return gamertag; }
        }

        public string List
        {
            get { return list; }
        }

        public int Score
        {
            get { return score; }
        }

        public int Extra
        {
            get { return extra; }
        }

        public string Comment
        {
            get { return comment; }
        }

        /// <summary>
        /// Writes or reads every field through m, always in this order.
        /// </summary>
        public void marshal(Marshal m)
        {
            // Readers take fields in exactly this sequence, so reordering or adding a field
            // changes the binary layout, and data stored earlier no longer reads correctly.
            m.Marshal("date", ref date);
            m.Marshal("gamertag", ref gamertag);
            m.Marshal("list", ref list);
            m.Marshal("score", ref score);
            m.Marshal("extra", ref extra);
            m.Marshal("comment", ref comment);
        }

        public void writeHighscore(PacketWriter writer)
        {
            // PacketWriter derives from BinaryWriter, so the binary marshal writes straight into
            // the packet.
            marshal(new BinaryMarshal(writer));
        }

        public void readHighscore(PacketReader reader)
        {
            marshal(new BinaryMarshal(reader));
        }
    }
}
