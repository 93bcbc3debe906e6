/*
 * Holds a minimum and maximum as doubles, built from numbers or from text. Nothing requires the
 * minimum to be below the maximum.
 */
using System;

namespace Pelrevan.CONEXIOD.CommonApplet.AppletToolBox
{
    public class Range
    {
        private double m_minimum;
        private double m_maximum;

        public double Minimum
        {
            get
            {
                return m_minimum;
            }
            set
            {
                m_minimum = value;
            }
        }

        public double Maximum
        {
            get
            {
                return m_maximum;
            }
            set
            {
                m_maximum = value;
            }
        }

        public Range(int minimum, int maximum)
        {
            this.m_minimum = minimum;
            this.m_maximum = maximum;
        }

        public Range(double minimum, double maximum)
        {
            this.m_minimum = minimum;
            this.m_maximum = maximum;
        }

        public Range(string minimum, string maximum)
        {
            // double.Parse uses the current culture and throws on text that is not a number.
            this.m_minimum = double.Parse(minimum);
            this.m_maximum = double.Parse(maximum);
        }

        public static Range Parse(string value)
        {
            // Returned as 0..0 when the text does not hold exactly two parts.
            Range range = new Range(0, 0);

            // "-10; 10" splits into two trimmed parts and gives -10..10. "5" or "1;2;3" gives
            // 0..0, and an unparsable part throws.
            String[] minMaxString = value.Split(';');

            if (minMaxString.Length == 2)
            {
                range.Minimum = double.Parse(minMaxString[0].Trim());
                range.Maximum = double.Parse(minMaxString[1].Trim());
            }

            return range;
        }
    }
}
