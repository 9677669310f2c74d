using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;

namespace GeneralDll
{
    public partial class SurveyGeometry
    {
        /// <summary>
        /// For each line j from 1 to kLine, looks up its symbol entry, picks the item and its
        /// spacing, and appends evenly spaced item positions along xLin/yLin[k1[j]..k2[j]]. Each
        /// placement is stored from index 1 upward: the symbol entry in numSign, the item in
        /// numItem, the world position in xItem/yItem and the direction in az. kItem returns the
        /// count. xr/yr and x/y are scratch copies of the current line. A line code with no symbol
        /// entry stops the whole run with a message.
        /// </summary>
        public static void LineItemCoor(string fitemLine,
                       int[] nColItem, int[] ixq, int[] iyq, int kLine,
                        double[] rRadLine, int[] k1, int[] k2, double[] xLin,
                        double[] yLin, int[] nSymb, int kSymbLine, int[] nItem, int[] n1Sign,
                        int[] n2Sign, int[] iDensity, out int kItem, int[] numSign, int[] numItem,
                        double[] xItem, double[] yItem, double[] az, double[] xr, double[] yr,
                        double[] x, double[] y,
                        double scaleWin, double xBeg, double yBeg, int xWin, int yWin, double scaleGeo)

        {

            string n1stat;
            string korr;
            int a; int b; int d; int e; int g; int h; int i; int itemCod; int j; int l;
            int m; int n; int p; int mSign; int mItem; int mItem2;
            int q; int r; int s; int ss; int w; int z;
            double aa; double al; double am; double ao; double ar;
            double bg; double n_max; double av; double bb; double alfa;
            double yis2; double xis2;

            int l1 = 0;
            int l2 = 0;

            double pi = 3.1415926;

            n = 0; g = 0; d = 0; i = 0;
            z = 0; s = 0; h = 0; w = 0; kItem = 0;
            n1stat = ""; korr = "";


            // With no lines, nothing is placed and kItem stays 0.
            if (kLine == 0)
                return;


            // maximum index in output array ////////////
            int n_max2 = 999999;
            // n_max2 is one bound shared by all five output arrays, less 3; kItem is compared with
            // it after each placement.
            intArray(numSign, ref n_max2);
            intArray(numItem, ref n_max2);
            doubleArray(xItem, ref n_max2);
            doubleArray(yItem, ref n_max2);
            doubleArray(az, ref n_max2);
            n_max2 = n_max2 - 3;

            for (j = 1; j <= kLine; j++)
            {
                korr = "";
                itemCod = 0;
                mSign = 0;
                // nSymb[j] is matched first against n2Sign and, only if that fails, against
                // n1Sign, reading entries from index 1. Either way, mSign becomes the n1Sign value
                // of the first matching entry.
                for (ss = 1; ss <= kSymbLine; ss++)
                {
                    if (n2Sign[ss] > 0 && n2Sign[ss] == nSymb[j])
                    {
                        mSign = n1Sign[ss];
                        break;
                    }
                }
                if (mSign == 0)
                {
                    for (ss = 1; ss <= kSymbLine; ss++)
                    {
                        if (n1Sign[ss] > 0 && n1Sign[ss] == nSymb[j])
                        {
                            mSign = n1Sign[ss];
                            break;
                        }
                    }
                }

                n1stat = string.Format("{0}", nSymb[j]);
                if (mSign == 0)
                {
                    System.Windows.Forms.MessageBox.Show(n1stat,
                    "User's code line error",
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Exclamation);
                    return;
                }

                // mSign then indexes nItem and iDensity directly, and a line whose entry has no
                // item is skipped.
                mItem = nItem[mSign];
                p = iDensity[mSign];
                if (mItem == 0)
                    continue;

                // SelItemLine fills the item's parameters from fitemLine. A positive itemCod skips
                // the line, and l sets both the spacing unit and the first offset below.
                SelItemLine(fitemLine, mItem, out itemCod, out l, out m, out d,
                                 ixq, iyq, nColItem, out korr, out e);

                if (itemCod > 0)
                    continue;

                l1 = k1[j];
                l2 = k2[j];
                a = -1;
                b = -1;
                // xr/yr keep the line's world coordinates and x/y its window coordinates; a ends
                // as the last vertex index.
                for (int f1 = l1; f1 <= l2; f1++)
                {
                    b = b + 1;
                    xr[b] = xLin[f1];
                    yr[b] = yLin[f1];
                    XYtoWIN(xLin[f1], yLin[f1], scaleWin, xBeg, yBeg, xWin, yWin,
                    out g, out h);
                    a = a + 1;
                    x[a] = g;
                    y[a] = h;
                }

                // Density 1 to 5 maps to a spacing w of 5l down to l, so a higher density packs
                // items closer. Example: l = 8 and p = 2 give w = 32.
                w = 0;
                if (p == 1)
                    w = 5 * l;
                if (p == 2)
                    w = 4 * l;
                if (p == 3)
                    w = 3 * l;
                if (p == 4)
                    w = 2 * l;
                if (p == 5)
                    w = l;


                // n_max is the line's total length in window units.
                aa = 0.0;
                for (int f = 1; f <= a; f++)
                {
                    al = x[f] - x[f - 1];
                    am = y[f] - y[f - 1];
                    ao = Math.Sqrt(al * al + am * am);
                    aa = aa + ao;
                }
                n_max = aa;
                // z positions are tried, the first at l/2 and then every w, with l/2 as integer
                // division. Example: length 100, l = 8, w = 32 gives z = Convert.ToInt32(3.125) +
                // 1 = 4 and positions 4, 36, 68 and 100. A position beyond the line's end finds no
                // segment and places nothing.
                z = Convert.ToInt32(n_max / w) + 1;
                av = 0.0;
                bb = 0.0;
                ar = -w + l / 2;
                for (int f = 1; f <= z; f++)
                {
                    ar = ar + w;
                    aa = 0.0;
                    q = 0;
                    // Walks the segments, accumulating length in aa, until the first one whose end
                    // reaches ar; bg is then how far into that segment ar falls.
                    for (int f2 = 1; f2 <= a; f2++)
                    {
                        al = x[f2] - x[f2 - 1];
                        am = y[f2] - y[f2 - 1];
                        ao = Math.Sqrt(al * al + am * am);
                        aa = aa + ao;

                        // For lines with rRadLine[j] > 0, the direction comes from a chord
                        // spanning up to two vertices either side of the segment, with a shorter
                        // chord used near the ends. In the remaining cases, such as the first or
                        // last segment, the segment's own direction stays.
                        if (rRadLine[j] > 0.0)
                        {
                            xis2 = f2;
                            yis2 = a - f2;
                            if (xis2 > 2 && yis2 > 2)
                            {
                                al = x[f2 + 2] - x[f2 - 2];
                                am = y[f2 + 2] - y[f2 - 2];
                            }
                            if (xis2 == 2 && yis2 > 2)
                            {
                                al = x[f2 + 2] - x[f2 - 1];
                                am = y[f2 + 2] - y[f2 - 1];
                            }
                            if (xis2 > 2 && yis2 == 2)
                            {
                                al = x[f2 + 1] - x[f2 - 2];
                                am = y[f2 + 1] - y[f2 - 2];
                            }
                        }

                        alfa = Math.Atan2(am, al);
                        if (alfa < 0.0)
                            alfa = alfa + 2.0 * pi;
                        // The item point is bg along alfa from the segment's start vertex, rounded
                        // to whole window units and converted back to world coordinates by
                        // WINtoXY.
                        if (ar <= aa)
                        {
                            bg = ao - (aa - ar);
                            g = Convert.ToInt32(x[f2 - 1] + bg * Math.Cos(alfa));
                            h = Convert.ToInt32(y[f2 - 1] + bg * Math.Sin(alfa));
                            WindowToGeo(g, h, scaleGeo, xBeg, yBeg, xWin, yWin,
                            out bb, out av);
                            // kItem is incremented before storing, so index 0 of the outputs is
                            // never written; az receives alfa in [0, 2π).
                            q = q + 1;
                            kItem = kItem + 1;
                            numSign[kItem] = mSign;
                            numItem[kItem] = mItem;
                            xItem[kItem] = bb;
                            yItem[kItem] = av;
                            az[kItem] = alfa;
                            if (kItem > n_max2)
                            {
                                System.Windows.Forms.MessageBox.Show("Index array LineItemCoor");
                                return;
                            }
                            // After one item is placed, the segment walk stops, and the next
                            // position starts again from the first segment.
                            break;

                        } // if


                    }
                } // for (int f = 1; f <= z; f++)
            }

        }

    }
}
