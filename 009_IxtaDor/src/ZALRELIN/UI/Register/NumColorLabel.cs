/*
 * Draws label text with every run of digits in large bold red Tahoma and the rest in black in the
 * label's font, lowered so it sits near the bottom of the digits. Words that would pass the clip
 * width are drawn on a second row below. Text metrics are measured once on the first paint and
 * shared by all instances.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Drawing;
using WUL.Forms;
using WUL.Ctrls;
namespace ZALRELIN.UI.Register
{
    class NumColorLabel : WUL.Ctrls.GLabel
    {
        /// <summary>
        /// The capturing group makes Regex.Split keep the digit runs, so "Enter 3 keys" splits into
        /// "Enter ", "3" and " keys".
        /// </summary>
        private const string pattern = @"(\d+)";
        private readonly static Font munFont = new Font("Tahoma", 20,FontStyle.Bold);
        private readonly static Brush munBrush = new SolidBrush(Color.Red);
        private readonly static Brush charBrush = new SolidBrush(Color.Black);
        /// <summary>
        /// Static, so the heights measured on the first paint, with the first painted label's font,
        /// are reused by every instance.
        /// </summary>
        private static float munHeight = 0;
        private static float charHerght = 0;
        /// <summary>
        /// Vertical offset for normal text: digit height minus text height minus 5 pixels.
        /// </summary>
        private static float limtHeight = 0;
        protected override void OnPaintForeground(SkinPaintEventArgs e)
        {
            Graphics g = e.Graphics;
            if (munHeight == 0)
            {
                munHeight = g.MeasureString("A", munFont).Height;
                charHerght = g.MeasureString("A", this.Font).Height;
                limtHeight = munHeight - charHerght-5;
            }
            // x is the pen position on the first row and y the pen position on the second row;
            // both start at the clip left.
            string[] arr = Regex.Split(this.Text,pattern);
            float x = 0;
            float y = 0;
            foreach (string str in arr)
            {
                if (string.IsNullOrEmpty(str))
                    continue;
                if (IsInt(str))
                {
                    g.DrawString(str, munFont, munBrush, e.ClipRectangle.X + x, e.ClipRectangle.Y);
                    x += g.MeasureString(str, munFont).Width;
                }
                else
                {
                    string[] strArr = str.Split(' ');
                    foreach(string _str in strArr)
                    {
                        var len = g.MeasureString(_str,this.Font).Width;
                        // A word stays on the first row while it fits within the clip width.
                        // Otherwise it goes to the second row, one digit-height down, whose
                        // position advances separately; the spaces removed by the split are not
                        // drawn.
                        if (x + len <=e.ClipRectangle.Width)
                        {
                            g.DrawString(_str, this.Font, charBrush, e.ClipRectangle.X + x, e.ClipRectangle.Y + limtHeight);
                            x += len;
                        }
                        else
                        {
                            g.DrawString(_str, this.Font, charBrush, e.ClipRectangle.X + y, e.ClipRectangle.Y + munHeight);
                            y += len;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Matches an optional sign followed by zero or more digits, so "+" and "" also count;
        /// Paint skips empty parts before calling it.
        /// </summary>
        public static bool IsInt(string value)
        {
            return Regex.IsMatch(value, @"^[+-]?\d*$");
        }
    }
}
