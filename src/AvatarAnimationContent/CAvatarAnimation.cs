/*
 * Turns the matrix tracks of a COLLADA-style animation file into per-bone frame lists.
 * loadAnimation hands the file to the base parser, which calls onStartElement, onData and
 * onEndElement as it walks the XML. The start and end handlers track whether parsing is inside an
 * animation element and which float_array id holds matrix output. onData parses that array into
 * frames for the bone number found in the id. setBindPose is then called with a loaded bind pose
 * and rewrites every stored frame using the inverse bind matrix of the same bone index.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using System.Globalization;
using XMLParser;

namespace AvatarAnimationContent
{
    /// <summary>
    /// Class extracting an AvatarAnimation object from an XML based 3D animation file
    /// </summary>
    public class CAvatarAnimation : XMLParser.CXmlParser
    {
        public string path = "";
        /// <summary>
        /// Set by setBindPose and indexed by the same bone number as bones.
        /// </summary>
        public CAvatarBindPose bind_pose;

        private int getBoneID(string bone_name)
        {
            int bone_id = -1;
            if (bone_name.IndexOf("node-Bip01") >= 0)
            {
                // The bone number is read from index 11 up to the next underscore. For an id
                // beginning "node-Bip01_12_", the next '_' is at 13, so Substring(11, 2) gives 12.
                // Names without the prefix give -1. A name with the prefix but no later underscore
                // makes Substring throw.
                int end = bone_name.IndexOf('_', 11);
                bone_id = int.Parse(bone_name.Substring(11, end - 11));
            }
            return bone_id;
        }

        /// <summary>
        /// Parse an XML based 3DAnimation file
        /// </summary>
        /// <param name="filename">the name and path of the file</param>
        public void loadAnimation(string filename)
        {
            // parse the xml file
            xmlParseFile(filename);
        }

        /// <summary>
        /// Must run after loadAnimation, because it rewrites frames already in bones. Each call
        /// multiplies again, so calling it twice applies the inverse bind matrix twice. Bones with
        /// no track stay null and are skipped.
        /// </summary>
        public void setBindPose(CAvatarBindPose bind)
        {
            bind_pose = bind;

            for (int i = 0; i < bones.Length; i++)
            {
                if (bones[i] != null)
                {
                    for (int j = 0; j < bones[i].frames.Count; j++)
                    {
                        // With XNA row vectors the frame is applied first and then the inverse of
                        // the bind matrix, so bind_pose must hold bone i's matrix at index i.
                        bones[i].frames[j] = bones[i].frames[j] * Matrix.Invert(bind_pose.bind_pose[i]);
                    }
                }
            }
        }
        /// <summary>
        /// a new element is found
        /// </summary>
        /// <param name="elem">element name</param>
        /// <param name="atts">a reference to the tag attributes of the element</param>
        public override void onStartElement(string elem, MKeyValue atts)
        {
            // The flag stays on until an animation end tag in onEndElement, so only sources and
            // arrays inside animation elements are considered.
            if (elem == "animation")
            {
                read_animation = true;
            }

            if (read_animation)
            {
                if (elem == "source")
                {
                    string id = atts.getString("id", "");
                    // A source is kept only when its id contains "matrix-output" after its first
                    // character. Its float array is expected to carry the same id plus "-array",
                    // which onData compares against. Any other source clears the target, so a
                    // later unrelated array is ignored.
                    if (id.IndexOf("matrix-output") > 0)
                    {
                        current_source = id + "-array";
                    }
                    else
                    {
                        current_source = "";
                    }

                }
            }
            base.onStartElement(elem, atts);
        }

        /// <summary>
        /// Each group of 16 numbers fills the matrix column by column, so the file's row order is
        /// transposed into XNA's row-vector layout. Values are split on single spaces, so a doubled
        /// space leaves an empty entry and float.Parse throws. Fewer than 16 * count values throws
        /// IndexOutOfRangeException.
        /// </summary>
        private Matrix [] getMatrices(string data,int count)        
        {
            Matrix[] m = new Matrix[count];
            
            string[] substrings = data.Split(' ');
            int cs = 0;

            for (int i = 0; i < count;i++ )
            {
                // The en-US culture keeps '.' as the decimal separator whatever the machine locale
                // is.
                m[i].M11 = float.Parse(substrings[cs++], culture);
                m[i].M21 = float.Parse(substrings[cs++], culture);
                m[i].M31 = float.Parse(substrings[cs++], culture);
                m[i].M41 = float.Parse(substrings[cs++], culture);

                m[i].M12 = float.Parse(substrings[cs++], culture);
                m[i].M22 = float.Parse(substrings[cs++], culture);
                m[i].M32 = float.Parse(substrings[cs++], culture);
                m[i].M42 = float.Parse(substrings[cs++], culture);

                m[i].M13 = float.Parse(substrings[cs++], culture);
                m[i].M23 = float.Parse(substrings[cs++], culture);
                m[i].M33 = float.Parse(substrings[cs++], culture);
                m[i].M43 = float.Parse(substrings[cs++], culture);
                
                m[i].M14 = float.Parse(substrings[cs++], culture);
                m[i].M24 = float.Parse(substrings[cs++], culture);
                m[i].M34 = float.Parse(substrings[cs++], culture);
                m[i].M44 = float.Parse(substrings[cs++], culture);
            }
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
            if (read_animation)
            {
                if (prev_elem == "float_array")
                {
                    string id = prev_atts.getString("id", "");
                    if (id == current_source)
                    {
                        int count = prev_atts.getInt("count", 0);
                        if (count > 0)
                        {
                            // Integer division: a count of 480 gives 30 frames. A count below 16
                            // gives 0, which still creates the bone with an empty frame list.
                            count /= 16;    //<--each matrix is 16 floats

                            // The bone number comes from the array id, not from the animation
                            // element.
                            int b_i = getBoneID(id);
                            if (b_i >= 0)
                            {
                                Matrix[] ls = getMatrices(data, count);                                
                                // A fresh SBones replaces any earlier track for the same bone
                                // number, so a repeated array keeps only its last frames. A bone
                                // number of 71 or more is outside bones and throws.
                                bones[b_i] = new SBones();
                                bones[b_i].frames.AddRange(ls);

                                // nframes comes from the first track that has frames; later bones
                                // with a different frame count do not change it.
                                if (count > 0 && nframes == 0) nframes = count;
                            }
                        }
                    }
                }
            }

            base.onData(data, prev_elem, prev_atts);
        }
        /// <summary>
        /// an element was closed
        /// </summary>
        /// <param name="elem">closed element name</param>

        public override void onEndElement(string elem)
        {
            if (elem == "animation")
            {
                read_animation = false;
            }

            base.onEndElement(elem);
        }

        /// <summary>
        /// Internal bone structure
        /// </summary>
        public class SBones
        {
            /// <summary>
            /// One matrix per frame, in file order.
            /// </summary>
            public List<Matrix> frames = new List<Matrix>();
        }

        /// <summary>
        /// Sizes bones, so bone numbers from getBoneID must stay below it.
        /// </summary>
        public const int BoneCount = 71;

        /// <summary>
        /// Entries stay null for bones without a matrix track.
        /// </summary>
        public SBones[] bones = new SBones[BoneCount];

        /// <summary>
        /// Zero until a track with at least one frame is read.
        /// </summary>
        public int nframes = 0;

        private bool read_animation = false;
        /// <summary>
        /// Expected id of the float_array to read; empty when the last source seen was not a matrix
        /// output.
        /// </summary>
        private string current_source = "";
        CultureInfo culture = CultureInfo.GetCultureInfo("en-US");
    }
}
