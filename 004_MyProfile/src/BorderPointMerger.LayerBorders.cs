using System;
using System.Windows.Forms;

namespace MyProfile
{
    partial class BorderPointMerger
    {
        //
        // Crossings of the project's water lines (codes 95-99, lakes and streams, as the well
        // columns mark water) with the section sName1 (x1,y1) - sName2 (x2,y2).
        //   kWork                      - number of crossings
        //   nWork                      - code of the crossed line
        //   sWork1, sWork2             - names of the section's ends
        //   xWork, yWork, zWork        - crossing point; z interpolated between z1 and z2
        //
        public static void LineLake(int kLineInput, int[] k1, int[] k2, int[] nLineCode, double[] xLin, double[] yLin,
                                    string sName1, double x1, double y1, double z1,
                                    string sName2, double x2, double y2, double z2,
                                    out int kWork, int[] nWork, string[] sWork1, string[] sWork2,
                                    double[] xWork, double[] yWork, double[] zWork)
        {
            int J;
            double X0, Y0, X2, Y2, xc, yc, dx, dy, dist, dLina;

            kWork = 0;
            dx = x2 - x1;
            dy = y2 - y1;
            dist = Math.Sqrt(dx * dx + dy * dy);
            if (dist < 0.003) return;

            for (int i = 1; i <= kLineInput; i++)
            {
                if (nLineCode[i] < 95 || nLineCode[i] > 99) continue;

                for (int I = k1[i] + 1; I <= k2[i]; I++)
                {
                    X0 = xLin[I - 1];
                    Y0 = yLin[I - 1];
                    X2 = xLin[I];
                    Y2 = yLin[I];
                    J = 1;
                    TwoLine(x1, y1, X0, Y0, x2, y2, X2, Y2, out xc, out yc, ref J);
                    if (xc == 0 && yc == 0) continue;

                    dx = xc - x1;
                    dy = yc - y1;
                    dLina = Math.Sqrt(dx * dx + dy * dy);

                    kWork++;
                    nWork[kWork] = nLineCode[i];
                    sWork1[kWork] = sName1;
                    sWork2[kWork] = sName2;
                    xWork[kWork] = xc;
                    yWork[kWork] = yc;
                    zWork[kWork] = z1 + (z2 - z1) * dLina / dist;
                }
            }
        }

        //
        // Layer borders between the columns of two wells, in section coordinates
        // (x - distance from well 1, y - height).
        //   well 1 at x = 0, well 2 at x = |(x2,y2)-(x1,y1)|; a column is zn minus the
        //   running sum of the layer thicknesses hLayer, top down, with the codes nLayer.
        //   A layer found in both columns (same code, in the same order) gets its bottom
        //   border from column to column, with a node in the middle of the section.
        //   A layer found in one column only thins out at the middle node of the border
        //   above it; a water layer (95-99) at the top thins out at the shore point
        //   (xPointLake, yPointLake) when there is one.
        //   Layers thinner than dTol are left out.
        //   kLineSide, kSide1, kSide2, xSideLine, ySideLine - the border lines
        //   kCol, nPntSign, xPntSign, yPntSign - layer codes at the middle of each layer of
        //   each column (PolyLayerBuild labels the layer polygons from them)
        //
        public static void BorderBuild(string sName1, double x1, double y1, double zn1, int kLayer1, int[] n1Layer, double[] h1Layer,
                                       string sName2, double x2, double y2, double zn2, int kLayer2, int[] n2Layer, double[] h2Layer,
                                       int kPointLake, double[] xPointLake, double[] yPointLake,
                                       out int kLineSide, int[] kSide1, int[] kSide2, double[] xSideLine, double[] ySideLine,
                                       out int kCol, int[] nPntSign, double[] xPntSign, double[] yPntSign,
                                       int[] nw, int[] nw1, int[] nw2, double[] xw, double[] yw, double dTol)
        {
            int i, j, jNext, kPnt;
            double dx, dy, rd, xMid, yMidTop, zTop1, zTop2, zBot1, zBot2;

            kLineSide = 0;
            kCol = 0;
            kPnt = 0;

            dx = x2 - x1;
            dy = y2 - y1;
            rd = Math.Sqrt(dx * dx + dy * dy);
            xMid = 0.5 * rd;

            // the layers kept in each column: nw1 / nw2 hold their numbers, xw / yw their bottoms
            int k1 = 0, k2 = 0;
            zTop1 = zn1;
            for (i = 1; i <= kLayer1; i++)
            {
                zBot1 = zTop1 - h1Layer[i];
                if (h1Layer[i] >= dTol)
                {
                    k1++;
                    nw1[k1] = i;
                    xw[k1] = zBot1;
                    kCol++;
                    nPntSign[kCol] = n1Layer[i];
                    xPntSign[kCol] = 0;
                    yPntSign[kCol] = 0.5 * (zTop1 + zBot1);
                }
                zTop1 = zBot1;
            }
            zTop2 = zn2;
            for (i = 1; i <= kLayer2; i++)
            {
                zBot2 = zTop2 - h2Layer[i];
                if (h2Layer[i] >= dTol)
                {
                    k2++;
                    nw2[k2] = i;
                    yw[k2] = zBot2;
                    kCol++;
                    nPntSign[kCol] = n2Layer[i];
                    xPntSign[kCol] = rd;
                    yPntSign[kCol] = 0.5 * (zTop2 + zBot2);
                }
                zTop2 = zBot2;
            }

            // middle of the ground line: the top border of the first layers
            yMidTop = 0.5 * (zn1 + zn2);

            j = 1;
            for (i = 1; i <= k1; i++)
            {
                int nCode = n1Layer[nw1[i]];
                jNext = 0;
                for (int m = j; m <= k2; m++)
                {
                    if (n2Layer[nw2[m]] == nCode) { jNext = m; break; }
                }

                if (jNext == 0)
                {
                    // layer of well 1 only: thins out towards well 2
                    if (i == 1 && nCode > 94 && nCode < 100 && kPointLake > 0)
                        AddBorder(ref kLineSide, ref kPnt, kSide1, kSide2, xSideLine, ySideLine,
                                  0, xw[i], xPointLake[1], yPointLake[1], -1, 0);
                    else
                        AddBorder(ref kLineSide, ref kPnt, kSide1, kSide2, xSideLine, ySideLine,
                                  0, xw[i], xMid, yMidTop, -1, 0);
                    continue;
                }

                // layers of well 2 only, above the matched one: thin out towards well 1
                for (int m = j; m < jNext; m++)
                {
                    int nCode2 = n2Layer[nw2[m]];
                    if (m == 1 && nCode2 > 94 && nCode2 < 100 && kPointLake > 0)
                        AddBorder(ref kLineSide, ref kPnt, kSide1, kSide2, xSideLine, ySideLine,
                                  rd, yw[m], xPointLake[kPointLake], yPointLake[kPointLake], -1, 0);
                    else
                        AddBorder(ref kLineSide, ref kPnt, kSide1, kSide2, xSideLine, ySideLine,
                                  rd, yw[m], xMid, yMidTop, -1, 0);
                }

                // bottom of the layer found in both columns
                double yMid = 0.5 * (xw[i] + yw[jNext]);
                AddBorder(ref kLineSide, ref kPnt, kSide1, kSide2, xSideLine, ySideLine,
                          0, xw[i], xMid, yMid, rd, yw[jNext]);
                yMidTop = yMid;
                j = jNext + 1;
            }

            // layers of well 2 below the last matched layer
            for (int m = j; m <= k2; m++)
                AddBorder(ref kLineSide, ref kPnt, kSide1, kSide2, xSideLine, ySideLine,
                          rd, yw[m], xMid, yMidTop, -1, 0);
        }

        // one border line of two points, or of three points when xc >= 0
        static void AddBorder(ref int kLineSide, ref int kPnt, int[] kSide1, int[] kSide2,
                              double[] xSideLine, double[] ySideLine,
                              double xa, double ya, double xb, double yb, double xc, double yc)
        {
            kLineSide++;
            kSide1[kLineSide] = kPnt + 1;
            kPnt++;
            xSideLine[kPnt] = xa;
            ySideLine[kPnt] = ya;
            kPnt++;
            xSideLine[kPnt] = xb;
            ySideLine[kPnt] = yb;
            if (xc >= 0)
            {
                kPnt++;
                xSideLine[kPnt] = xc;
                ySideLine[kPnt] = yc;
            }
            kSide2[kLineSide] = kPnt;
        }
    }
}
