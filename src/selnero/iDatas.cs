/*
 * Holds one score record (score, level, name and date) behind public properties, with a
 * parameterless constructor that sets defaults.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using System.Xml.Serialization;
#endregion

namespace selnero
{
    public class iDatas
    {
        public int iScore { get; set; }
        public int iLevel { get; set; }
        public string iName { get; set; }
        public DateTime iDate { get; set; }

        public iDatas()
        {
            iScore = 0;
            iLevel = 0;
            iName = "";
            // New records start with zero values, an empty name and a fixed placeholder date.
            iDate = new DateTime(2000, 1, 1, 0, 0, 0);
        }

    }
}
