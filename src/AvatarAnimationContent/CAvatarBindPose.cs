using System;
using Microsoft.Xna.Framework;
using System.Globalization;
using XMLParser;

namespace AvatarAnimationContent
{
    /// <summary>
    /// Class extracting the avatar bind pose from an XML based 3D scene file
    /// </summary>
    public class CAvatarBindPose : XMLParser.CXmlParser
    {
        /// <summary>
        /// Returns the number after the first six characters when the name contains "Bip01",
        /// otherwise -1; a name of six characters gives an empty substring, which int.Parse
        /// rejects.
        /// </summary>
        private int getBoneID(string bone_name)
        {
            int bone_id = -1;
            if (bone_name.Length >= 6)
            {
                if (bone_name.IndexOf("Bip01") >= 0)
                {
                    // the id is everything after the node name
                    bone_id = int.Parse(bone_name.Substring(6));
                }
            }
            return bone_id;
        }

        /// <summary>
        /// Parse an XML based 3DAnimation file
        /// </summary>
        /// <param name="filename">the name and path of the file</param>
        public void loadBindPoseFile(string filename)
        {
            // parse the xml file
            xmlParseFile(filename);
        }

        /// <summary>
        /// Reads sixteen space-separated floats in row-major order from the file and writes each
        /// row into a matrix column, so the result is the transpose that XNA's row-vector
        /// convention expects.
        /// </summary>
        private Matrix getMatrix(string data)
        {
            Matrix m = new Matrix();
            string[] substrings = data.Split(' ');
            int cs = 0;

            m.M11 = float.Parse(substrings[cs++], culture);
            m.M21 = float.Parse(substrings[cs++], culture);
            m.M31 = float.Parse(substrings[cs++], culture);
            m.M41 = float.Parse(substrings[cs++], culture);

            m.M12 = float.Parse(substrings[cs++], culture);
            m.M22 = float.Parse(substrings[cs++], culture);
            m.M32 = float.Parse(substrings[cs++], culture);
            m.M42 = float.Parse(substrings[cs++], culture);

            m.M13 = float.Parse(substrings[cs++], culture);
            m.M23 = float.Parse(substrings[cs++], culture);
            m.M33 = float.Parse(substrings[cs++], culture);
            m.M43 = float.Parse(substrings[cs++], culture);

            m.M14 = float.Parse(substrings[cs++], culture);
            m.M24 = float.Parse(substrings[cs++], culture);
            m.M34 = float.Parse(substrings[cs++], culture);
            m.M44 = float.Parse(substrings[cs++], culture);
            return m;
        }

        /// <summary>
        /// Parse the data in the xml file
        /// </summary>
        /// <param name="data">the current data contained between two tags</param>
        /// <param name="prev_elem">the parent tag</param>
        /// <param name="prev_atts">the parent tag attributes object</param>
        public override void onData(string data, string prev_elem, MKeyValue prev_atts)
        {
            if (prev_elem == "rotate")
            {
                string id = prev_atts.getString("sid", "");

                string[] substrings = data.Split(' ');
                // The fourth value is the angle in degrees; the first three form the axis and are
                // ignored, because the sid picks the axis.
                float angle = MathHelper.ToRadians(float.Parse(substrings[3], culture));

                // Each rotation and translation multiplies onto the left, so the first transform
                // listed is the outermost, as COLLADA composes them; an unknown sid is skipped.
                if (id == "rotateZ") current_bone_matrix = Matrix.CreateRotationZ(angle) * current_bone_matrix;
                else if (id == "rotateY") current_bone_matrix = Matrix.CreateRotationY(angle) * current_bone_matrix;
                else if (id == "rotateX") current_bone_matrix = Matrix.CreateRotationX(angle) * current_bone_matrix;
            }
            else if (prev_elem == "translate")
            {
                Vector3 v = Vector3.Zero;
                string[] substrings = data.Split(' ');
                v.X = float.Parse(substrings[0], culture);
                v.Y = float.Parse(substrings[1], culture);
                v.Z = float.Parse(substrings[2], culture);

                current_bone_matrix = Matrix.CreateTranslation(v) * current_bone_matrix;
            }
            else if (prev_elem == "matrix")
            {
                // A matrix element replaces anything accumulated so far for this node rather than
                // combining with it.
                current_bone_matrix = getMatrix(data);
            }
            
            base.onData(data, prev_elem, prev_atts);
        }
      
        /// <summary>
        /// a new element is found
        /// </summary>
        /// <param name="elem">element name</param>
        /// <param name="atts">a reference to the tag attributes of the element</param>
        public override void onStartElement(string elem, MKeyValue atts)
        {
            // A node's matrix is stored only when the next node starts or the scene closes, so the
            // last node must be flushed in onEndElement.
            if (elem == "node")
            {
                if (current_bone_id >= 0)
                {
                    // The bone id must be below BoneCount (71), or the array write throws.
                    bind_pose[current_bone_id] = current_bone_matrix;
                }
                
                current_bone_id = getBoneID(atts.getString("name", ""));
                // Every node starts from identity so transforms never carry over from the previous
                // node.
                current_bone_matrix = Matrix.Identity;
            }

            base.onStartElement(elem, atts);
        }

        /// <summary>
        /// an element was closed
        /// </summary>
        /// <param name="elem">closed element name</param>

        public override void onEndElement(string elem)
        {
            if (elem == "visual_scene")
            {
                // Flushes the final node, which no later node start will store.
                if (current_bone_id >= 0)
                {
                    bind_pose[current_bone_id] = current_bone_matrix;
                }
                
                current_bone_id = -1;
            }

            base.onEndElement(elem);
        }

        /// <summary>
        /// Must match the bone count in CAvatarAnimation, which indexes this bind pose by the same
        /// ids.
        /// </summary>
        public const int BoneCount = 71;

        public Matrix[] bind_pose = new Matrix[BoneCount];
        Matrix current_bone_matrix;
        int current_bone_id = -1;
        /// <summary>
        /// A fixed culture so that '.' always parses as the decimal separator whatever the machine
        /// locale.
        /// </summary>
        CultureInfo culture = CultureInfo.GetCultureInfo("en-US");

    }
}
