/*
 * Validates and parses numeric text, and shifts every vertex of a closed border by a fixed
 * distance perpendicular to the chord joining its neighbours. The side of the shift is chosen by
 * testing the candidate point with in_out against the unshifted border.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Globalization;

namespace GeneralDll
{
    public partial class SurveyGeometry
    {
        /// <summary>
        /// Only an optional leading sign followed by digits and dots passes the character scan;
        /// empty or misformatted text such as "1.2.3" still fails TryParse. Either failure sets
        /// iCond to -99.
        /// </summary>
        public static void CheckText(string sText, out double tText, out int iCond)
        {
            Char DotChar = '.';
            Char MinChar = '-';
            Char PlsChar = '+';
            tText = 0;
            iCond = 0;
            for (int i = 0; i < sText.Length; i++)
            {
                if (i == 0 & (sText[i] == MinChar || sText[i] == PlsChar))
                {
                }
                else
                {
                    if ((!char.IsDigit(sText[i]) && !(sText[i] == DotChar)))
                    {
                        iCond = -99;
                        break;
                    }
                }
            }
            if (iCond == 0 && !double.TryParse(sText, NumberStyles.Float, CultureInfo.InvariantCulture, out tText))
                iCond = -99;
        }
        public static void BorderExtension(double dMove, int kBord, double[] xBord, double[] yBord)
        {
            double x2, y2, x0, y0, angx, param, PI = 3.1415926;
            if (dMove <= 0) dMove = 0.1;
            double XN, YN;
            int l_prev, l_next, m;
            l_prev = l_next = 0;
            // Copies keep neighbour directions and the in_out test based on the unmoved vertices
            // while xBord and yBord are overwritten.
            double[] xOrig = (double[])xBord.Clone();
            double[] yOrig = (double[])yBord.Clone();
            for (int i = 0; i < kBord; i++)
            {
                if (i == 0) { l_prev = kBord - 1; l_next = 1; }
                if (i > 0) { l_prev = i - 1; l_next = i + 1; }
                x2 = xOrig[l_next] - xOrig[l_prev];
                y2 = yOrig[l_next] - yOrig[l_prev];
                angx = Math.Atan2(y2, x2);
                if (angx < 0)
                    angx = angx + 2 * PI;
                // Rotates the chord direction by a quarter turn; for neighbours (0,0) and (2,0)
                // the angle is 0, so the candidate offset is (0, dMove).
                param = angx + 0.5 * PI;
                if (param >= 2 * PI)
                    param = param - 2 * PI;
                XN = xBord[i] + dMove * Math.Cos(param);
                YN = yBord[i] + dMove * Math.Sin(param);
                m = in_out(kBord, ref xOrig, ref yOrig, XN, YN);
                // A result of 0 keeps this candidate; any other result moves the vertex the same
                // distance in the opposite direction.
                if (m == 0)
                {
                    xBord[i] = XN;
                    yBord[i] = YN;
                }
                else
                {
                    XN = xBord[i] - dMove * Math.Cos(param);
                    YN = yBord[i] - dMove * Math.Sin(param);
                    xBord[i] = XN;
                    yBord[i] = YN;
                }
            }
        }
    }
}
