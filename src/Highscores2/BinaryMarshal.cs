/*
 * Moves values one way through a single binary stream. Built with a writer, it stores each value;
 * built with a reader, it replaces the referenced value with the next one read. Names are ignored,
 * so reads must come in exactly the order and types of the writes.
 */
using System;
using System.IO;

namespace Highscores2
{
    /// <summary>
    /// Marshals into a binary writer, or out of a binary reader; names are not stored.
    /// </summary>
    public class BinaryMarshal : Marshal
    {
        BinaryWriter writer;
        BinaryReader reader;

        public BinaryMarshal(BinaryWriter writer)
        {
            this.writer = writer;
        }

        public BinaryMarshal(BinaryReader reader)
        {
            this.reader = reader;
        }

        public void Marshal(String name, ref DateTime date)
        {
            // The direction is fixed by which constructor ran, because writer stays null in a
            // marshal built from a reader.
            if (writer != null)
                writer.Write(date.ToBinary());
            else
                date = DateTime.FromBinary(reader.ReadInt64());
        }

        public void Marshal(String name, ref String txt)
        {
            if (writer != null)
                writer.Write(txt);
            else
                txt = reader.ReadString();
        }

        public void Marshal(string name, ref int val)
        {
            if (writer != null)
                writer.Write(val);
            else
                val = reader.ReadInt32();
        }
    }
}
