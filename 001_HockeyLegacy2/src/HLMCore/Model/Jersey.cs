/*
 * Holds a team's jersey colors and stroke settings and converts them to and from a single
 * semicolon-separated line. The string constructor parses exactly the field order that Save
 * writes, so a Save result can be passed back in to rebuild the jersey, and any change to field
 * order must be made in both places. Colors are three-element int arrays written as "r,g,b". The
 * five-argument constructor and Copy build jerseys in code, and the stroke setters turn strokes
 * on.
 */
using System;
using System.Collections.Generic;

namespace HLMCore.Model
{
    [Serializable]
    public class Jersey
    {
        /// <summary>
        /// Each color is an int array read as r, g, b by index; SaveColor and the parser use only
        /// the first three entries.
        /// </summary>
        public int[] ColorOne { get; set; }
        public int[] ColorTwo { get; set; }
        public int[] ColorThree { get; set; }
        public int[] NameColor { get; set; }
        public int[] NumberColor { get; set; }
        public int Model { get; set; }

        /// <summary>
        /// Each flag is saved as "1" or "0" ahead of its color groups, and the stroke color is
        /// saved whatever the flag.
        /// </summary>
        public bool HasNumberStroke { get; set; }
        public bool HasNameStroke { get; set; }

        public int[] NumberStrokeColor { get; set; }
        public int[] NameStrokeColor { get; set; }

        public int TeamId { get; set; }

        /// <summary>
        /// Expects eleven ';' fields: team id, model, three colors, name-stroke flag, name color,
        /// name-stroke color, number-stroke flag, number color, number-stroke color. Too few
        /// fields, or too few ',' parts in a color, throws IndexOutOfRangeException. Non-numeric
        /// parts make Convert.ToInt32 throw FormatException.
        /// </summary>
        public Jersey (string content)
        {
            string[] split = content.Split(';');

            TeamId = Convert.ToInt32(split[0]);
            Model = Convert.ToInt32(split[1]);

            var one = split[2];
            string[] oneSplit = one.Split(',');
            var r = Convert.ToInt32(oneSplit[0]);
            var g = Convert.ToInt32(oneSplit[1]);
            var b = Convert.ToInt32(oneSplit[2]);

            ColorOne = new int[] { r, g, b };

            var two = split[3];
            string[] twoSplit = two.Split(',');
            r = Convert.ToInt32(twoSplit[0]);
            g = Convert.ToInt32(twoSplit[1]);
            b = Convert.ToInt32(twoSplit[2]);

            ColorTwo = new int[] { r, g, b };

            var three = split[4];
            string[] threeSplit = three.Split(',');
            r = Convert.ToInt32(threeSplit[0]);
            g = Convert.ToInt32(threeSplit[1]);
            b = Convert.ToInt32(threeSplit[2]);

            ColorThree = new int[] { r, g, b };

            // Only the exact text "1" counts as true; any other value, including "true", gives
            // false.
            HasNameStroke = split[5] == "1";

            var nc = split[6];
            string[] ncSplit = nc.Split(',');
            r = Convert.ToInt32(ncSplit[0]);
            g = Convert.ToInt32(ncSplit[1]);
            b = Convert.ToInt32(ncSplit[2]);

            NameColor = new int[] { r, g, b };

            nc = split[7];
            ncSplit = nc.Split(',');
            r = Convert.ToInt32(ncSplit[0]);
            g = Convert.ToInt32(ncSplit[1]);
            b = Convert.ToInt32(ncSplit[2]);

            NameStrokeColor = new int[] { r, g, b };

            HasNumberStroke = split[8] == "1";

            var nucolor = split[9];
            string[] nucolorSplit = nucolor.Split(',');
            r = Convert.ToInt32(nucolorSplit[0]);
            g = Convert.ToInt32(nucolorSplit[1]);
            b = Convert.ToInt32(nucolorSplit[2]);

            NumberColor = new int[] { r, g, b };

            nucolor = split[10];
            nucolorSplit = nucolor.Split(',');
            r = Convert.ToInt32(nucolorSplit[0]);
            g = Convert.ToInt32(nucolorSplit[1]);
            b = Convert.ToInt32(nucolorSplit[2]);

            NumberStrokeColor = new int[] { r, g, b };
        }

        /// <summary>
        /// Name and number text default to white. The stroke flags stay false and the stroke colors
        /// stay null until SetNameStroke or SetNumberStroke is called.
        /// </summary>
        public Jersey (int teamId, int model, int[] colorOne, int[] colorTwo, int[] colorThree)
        {
            TeamId = teamId;
            Model = model;
            ColorOne = colorOne;
            ColorTwo = colorTwo;
            ColorThree = colorThree;

            NameColor = new int[] { 255, 255, 255 };
            NumberColor = new int[] { 255, 255, 255 };
        }

        /// <summary>
        /// Turns the number stroke on and sets its color in one step.
        /// </summary>
        public void SetNumberStroke(int[] color)
        {
            HasNumberStroke = true;
            NumberStrokeColor = color;
        }

        public void SetNameStroke(int[] color)
        {
            HasNameStroke = true;
            NameStrokeColor = color;
        }

        /// <summary>
        /// Arrays are assigned by reference, so the copy shares every color array with this jersey.
        /// Changing an element of one changes the other, while assigning a new array to a property
        /// does not.
        /// </summary>
        public Jersey Copy()
        {
            return new Jersey(TeamId, Model, ColorOne, ColorTwo, ColorThree) { NameColor = this.NameColor, NumberColor = this.NumberColor, HasNumberStroke = this.HasNumberStroke, HasNameStroke = this.HasNameStroke, NumberStrokeColor = this.NumberStrokeColor, NameStrokeColor = this.NameStrokeColor};
        }

        /// <summary>
        /// Writes the fields in the order the string constructor reads them, joins them with ';'
        /// and then drops the trailing separator.
        /// </summary>
        public string Save()
        {
            List<string> content = new List<string>();
            content.Add(TeamId.ToString());
            content.Add(Model.ToString());
            content.Add(SaveColor(ColorOne));
            content.Add(SaveColor(ColorTwo));
            content.Add(SaveColor(ColorThree));
            content.Add(HasNameStroke ? "1" : "0");
            content.Add(SaveColor(NameColor));
            content.Add(SaveColor(NameStrokeColor));
            content.Add(HasNumberStroke ? "1" : "0");
            content.Add(SaveColor(NumberColor));
            content.Add(SaveColor(NumberStrokeColor));

            string save = "";

            foreach (var c in content)
                save += c + ";";

            return save.Substring(0, save.Length - 1);
        }

        /// <summary>
        /// A null color, such as a stroke color left unset by the five-argument constructor, is
        /// written as "0,0,0", so reloading gives a black array rather than null.
        /// </summary>
        private string SaveColor(int[] color)
        {
            if (color == null) return "0,0,0";

            return color[0].ToString() + "," + color[1].ToString() + "," + color[2].ToString();
        }
    }
}
