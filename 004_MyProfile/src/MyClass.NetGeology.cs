/*
 * Builds a geological cross-section between two ends chosen for an input map point, cuts it into
 * layer polygons and reports the layer column at that point. The same code also writes and reloads
 * per-net records in two binary files. GeolPointDat picks the section ends, loads their layer
 * columns and adds lake points and boundary lines. It then hands the assembled lines to the
 * polygon builder and reads the column at the input point. Keep800Geo and Keep800Item add one
 * record per call, creating the file on first use, while Load800Geo and Load800Item scan a file
 * for the records of one net name. Arrays here are used from index 1, and the working arrays not
 * declared locally are fields of the class that later steps reuse.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

namespace MyProfile
{
    public partial class MyClass
    {
        /// <summary>
        /// Returns the layer column at (xInput, yInput) in kLayerCol, nLayerCol and hLayerCol. When
        /// selection gives the same name twice, it fills these from one file, sets selName and
        /// stops early; otherwise selName stays empty. kPntSide and kLineSide are value parameters
        /// that the method reassigns as its own counters, so callers see no change in them.
        /// </summary>
        public void GeolPointDat (double xInput, double yInput, int kWellTre, int kPntSide, int kLineSide,
                                  out int kLayerCol, int[] nLayerCol, double[] hLayerCol,
                                  double dTol, double tolDist, double distMin, out string selName)
        {
            int ia, i, j, ig;
            int n1, n2, kWork, kLAF, kWell0;
            int kLayer1, kDenu1, kLayer2, kDenu2;
            int nPoint1, kProf, kLast, kNear, kCol, kAllLine, kPoly, nLine;
            string fileP, fileM, fileW, name1, name2;
            double zMin, z0, zMax, rL;
            double x1, y1, zn1, dn1, x2, y2, zn2, dn2;
            double xd, yd, xs, ys, dx, dy, dt, rd, rdMin, dist1, dist2;
            double Yf1, Yf2, zSel1, zSel2, xn, yn;
            // Only index 1 of X and Y is used, carrying the input point into SelectWellTre.
            double[] X = new double[5];
            double[] Y = new double[5];

            double tolLake = 0.11;
            string kTmp = "";
            selName = "";
            kLayerCol = 0;
            xd = yd = xs = ys = 0;
            zMin = z0 = zMax = rL = 0;
            x1 = y1 = zn1 = 0;
            x2 = y2 = zn2 = 0;
            kLayer1 = kLayer2 = 0;

            // Elevation range of the triangle vertices zTre[1..kTriang], used only in the final
            // check. With kTriang of 0 the sentinels stay inverted, so any ordinary result falls
            // outside the range.
            double zMinTre = 9.9999999e+06;
            double zMaxTre = -9.9999999e+06;
            if (kTriang > 0)
                for (i = 1; i <= kTriang; i++)
                {
                    if (zTre[i] < zMinTre) zMinTre = zTre[i];
                    if (zTre[i] > zMaxTre) zMaxTre = zTre[i];
                }

            // SelectWellTre works on the single point at index 1, and its results are read back at
            // index 1 of sWork1, sWork2, nameDop, xOut and yOut.
            kWork = 1;
            X[1] = xInput;
            Y[1] = yInput;
            SelectWellTre(fileWell, kWork, distMin, kWork, X, Y, listWell, xHole, yHole, zHole, nLayerCol,
                          hLayerCol, kWellTre, sWellTre, xWellTre, yWellTre, out n1, nameDop,
                          sWork1, sWork2, xOut, yOut, out n2, xTop, yTop);

            zMin = z0 = 0;
            fileW = "";
            ia = 0;
            // Called with an empty file name, LoadWell yields kWell0, the entry count of listWell,
            // xHole and yHole that the name lookups below scan.
            LoadWell(fileWell, fileW, out kWell0, listWell, xHole, yHole, zHole, ref kTmp, ref zMin,
                     ref z0, ref zMax, ref rL, ref ia, nPik, zPik);

            name1 = sWork1[1];
            name2 = sWork2[1];

            // When both selected names match, the column comes straight from the nameDop[1] file
            // and no section is built; selName gets the name LoadWell returns in kTmp.
            if (name1 == name2)
            {
                fileW = nameDop[1];
                LoadWell(fileWell, fileW, out kLAF, listWell, xHole, yHole, zHole, ref kTmp, ref zMin, ref z0,
                         ref zMax, ref rL, ref kLayerCol, nLayerCol, hLayerCol);
                selName = kTmp;
                return;
            }

            // Here the LoadWell positions that elsewhere receive zMin, z0 and zMax take x1, y1 and
            // zn1, the first end of the section, along with its layer set kLayer1, n1Layer and
            // h1Layer.
            fileW = nameDop[1];
            LoadWell(fileWell, fileW, out kLAF, listWell, xHole, yHole, zHole, ref kTmp, ref x1, ref y1,
                     ref zn1, ref rL, ref kLayer1, n1Layer, h1Layer);

            // Looks up hole coordinates for both names; the first match wins, and a name that is
            // not found leaves its coordinates at 0 from the initialization above.
            for (i = 1; i <= kWell0; i++)
            {
                if (listWell[i] != name1)
                    continue;
                xd = xHole[i];
                yd = yHole[i];
                break;
            }
            for (i = 1; i <= kWell0; i++)
            {
                if (listWell[i] != name2)
                    continue;
                xs = xHole[i];
                ys = yHole[i];
                break;
            }

            // The second end of the section is (xOut[1], yOut[1]); dist1 and dist2 measure how far
            // each named hole lies from it.
            x2 = xOut[1];
            y2 = yOut[1];
            dx = xd - x2;
            dy = yd - y2;
            dist1 = Math.Sqrt(dx * dx + dy * dy);
            dx = xs - x2;
            dy = ys - y2;
            dist2 = Math.Sqrt(dx * dx + dy * dy);
            zn2 = 0;
            // A hole within distMin supplies zn2 from its zMax and the second layer set. If both
            // holes are close, both branches run and name2, loaded last, wins. For example, with
            // distMin 50, dist1 30 and dist2 40, zn2 ends as name2's zMax.
            if (dist1 <= distMin)
            {
                fileW = name1;
                LoadWell(fileWell, fileW, out kLAF, listWell, xHole, yHole, zHole, ref kTmp, ref zMin,
                         ref z0, ref zMax, ref rL, ref kLayer2, n2Layer, h2Layer);
                zn2 = zMax;
            }

            if (dist2 <= distMin)
            {
                fileW = name2;
                LoadWell(fileWell, fileW, out kLAF, listWell, xHole, yHole, zHole, ref kTmp, ref zMin,
                         ref z0, ref zMax, ref rL, ref kLayer2, n2Layer, h2Layer);
                zn2 = zMax;
            }

            dn1 = dn2 = 0;
            // With both holes beyond distMin, their values in the rL slot go to dn1 and dn2, and
            // ProfWells derives zn2 and the second layer set for (x2, y2) from the two holes.
            if (dist1 > distMin && dist2 > distMin)
            {
                fileW = name1;
                LoadWell(fileWell, fileW, out kLAF, listWell, xHole, yHole, zHole, ref kTmp, ref zMin,
                         ref z0, ref zMax, ref dn1, ref kLayer2, n2Layer, h2Layer);
                fileW = name2;
                LoadWell(fileWell, fileW, out kLAF, listWell, xHole, yHole, zHole, ref kTmp, ref zMin,
                         ref z0, ref zMax, ref dn2, ref kLayer2, n2Layer, h2Layer);
                ProfWells(fPolyLayer, tolLake, name1, xd, yd, name2, xs, ys, x2, y2,
                          nWork1, xWork1, yWork1, rWork, nDop1, nDop2, xWork2, yWork2, out zn2,
                          out kLayer2, n2Layer, h2Layer, DopX, DopY, nDop3, yPik, DopZ, out ia,
                          nParc, xAdd, yAdd);
            }

            // The first end is labelled with the nameDop[1] file name and the second with the
            // fixed label F1; LineLake returns kWork records tagged by a label pair in sWork1 and
            // sWork2.
            fileP = nameDop[1];
            fileM = "F" + string.Format("{0}", 1);
            BorderPointMerger.LineLake(kLineInput, LineStartIndex, LineEndIndex, nLineCode, LineX, LineY,
                                       fileP, x1, y1, zn1, fileM, x2, y2, zn2, out kWork, nWork, sWork1, sWork2,
                                       xWork, yWork, zWork);
            // Only records whose label pair is (fileP, fileM) in either order are kept, packed
            // from index 1 into the lake point arrays.
            nPoint1 = 0;
            if (kWork > 0)
                for (i = 1; i <= kWork; i++)
                {
                    if (sWork1[i] == fileP && sWork2[i] == fileM)
                    {
                        nPoint1 = nPoint1 + 1;
                        nPointLake[nPoint1] = nWork[i];
                        xPointLake[nPoint1] = xWork[i];
                        yPointLake[nPoint1] = yWork[i];
                        zPointLake[nPoint1] = zWork[i];
                    }

                    if (sWork1[i] == fileM && sWork2[i] == fileP)
                    {
                        nPoint1 = nPoint1 + 1;
                        nPointLake[nPoint1] = nWork[i];
                        xPointLake[nPoint1] = xWork[i];
                        yPointLake[nPoint1] = yWork[i];
                        zPointLake[nPoint1] = zWork[i];
                    }
                }

            // ProfilLine gets the first entry of each layer list as kDenu1 and kDenu2. It returns
            // kProf vertices with map position in xWork and yWork, elevation in zWork, and a pWork
            // value that becomes the section x coordinate.
            kDenu1 = n1Layer[1];
            kDenu2 = n2Layer[1];
            BorderPointMerger.ProfilLine(fileP, x1, y1, zn1, kDenu1, fileM, x2, y2, zn2, kDenu2, kTriang,
                                         xTre, yTre, zTre, kLineInput, LineStartIndex, LineEndIndex, nLineCode,
                                         LineX, LineY, out kProf, nameWork, xWork, yWork, zWork, pWork, nWork,
                                         tolDist);
            for (i = 1; i <= kProf; i++)
            {
                xPntProf[i] = pWork[i];
                yPntProf[i] = zWork[i];
            }

            // Each kept point takes the elevation of the nearest ProfilLine vertex by map
            // distance; with kProf of 0, kNear stays 0 and the point keeps its own z.
            if (nPoint1 > 0)
                for (i = 1; i <= nPoint1; i++)
                {
                    rdMin = 9.9999999e+06;
                    kNear = 0;
                    for (j = 1; j <= kProf; j++)
                    {
                        dx = xPointLake[i] - xWork[j];
                        dy = yPointLake[i] - yWork[j];
                        rd = Math.Sqrt(dx * dx + dy * dy);
                        if (rd < rdMin)
                        {
                            rdMin = rd;
                            kNear = j;
                        }
                    }

                    if (kNear > 0)
                        zPointLake[i] = zWork[kNear];
                }

            // kSideLine[i] is the vertex count of side line i from its inclusive range, so kSide1
            // 5 and kSide2 9 give 5. This uses the kLineSide passed in and the ranges as they
            // stand before BorderBuild replaces them.
            for (i = 1; i <= kLineSide; i++)
            {
                n1 = kSide1[i];
                n2 = kSide2[i];
                kSideLine[i] = n2 - n1 + 1;
            }

            if (nPoint1 > 0)
            {
                // Exchange sort of the point coordinates, ascending by distance from the first end
                // (x1, y1) held in rWork; a single point needs no ordering.
                if (nPoint1 > 1)
                {
                    for (i = 1; i <= nPoint1; i++)
                    {
                        dx = xPointLake[i] - x1;
                        dy = yPointLake[i] - y1;
                        rWork[i] = Math.Sqrt(dx * dx + dy * dy);
                    }

                    for (i = 1; i < nPoint1; i++)
                    {
                        for (ig = i + 1; ig <= nPoint1; ig++)
                        {
                            if (!(rWork[i] > rWork[ig])) continue;
                            dx = xPointLake[i];
                            dy = yPointLake[i];
                            dt = zPointLake[i];
                            rd = rWork[i];
                            xPointLake[i] = xPointLake[ig];
                            yPointLake[i] = yPointLake[ig];
                            zPointLake[i] = zPointLake[ig];
                            rWork[i] = rWork[ig];
                            xPointLake[ig] = dx;
                            yPointLake[ig] = dy;
                            zPointLake[ig] = dt;
                            rWork[ig] = rd;
                        }
                    }
                }

                // Converts each point to section coordinates: x becomes the distance from (x1, y1)
                // and y the elevation, so a point at (103, 104) with the first end at (100, 100)
                // gets x 5. After this, xPointLake and yPointLake no longer hold map positions.
                for (j = 1; j <= nPoint1; j++)
                {
                    dx = xPointLake[j] - x1;
                    dy = yPointLake[j] - y1;
                    xPointLake[j] = Math.Sqrt(dx * dx + dy * dy);
                    yPointLake[j] = zPointLake[j];
                }
            }

            // Lake point labels are the nPointLake numbers written as text.
            for (i = 1; i <= nPoint1; i++)
                nameInter[i] = string.Format("{0}", nPointLake[i]);

            BorderPointMerger.ProfilLake(0, n1Layer, n2Layer, ref kProf, nameWork, xPntProf, yPntProf, nPoint1,
                                         nameInter, xPointLake, yPointLake);

            // kLast keeps the vertex count after ProfilLake so its last name can be reused. The
            // surface line is then rebuilt: start at (0, zn1), the lake points in order, and end
            // at the full map length with zn2.
            kLast = kProf;
            dx = x2 - x1;
            dy = y2 - y1;
            kProf = 1;
            xPntProf[1] = 0;
            yPntProf[1] = zn1;
            if (nPoint1 > 0)
                for (i = 1; i <= nPoint1; i++)
                {
                    // With exactly three lake points the middle one is left out, so the rebuilt
                    // line has four vertices.
                    if (nPoint1 == 3 && i == 2) continue;
                    kProf++;
                    nameWork[kProf] = nameInter[i];
                    xPntProf[kProf] = xPointLake[i];
                    yPntProf[kProf] = yPointLake[i];
                }

            // The end vertex x is the straight map distance between the ends, so ends at (0, 0)
            // and (300, 400) give 500.
            kProf++;
            nameWork[kProf] = nameWork[kLast];
            xPntProf[kProf] = Math.Sqrt(dx * dx + dy * dy);
            yPntProf[kProf] = zn2;

            // BorderBuild replaces kLineSide, kSide1, kSide2 and the side line vertices, and it
            // returns kCol sign points in nPntSign, xPntSign and yPntSign.
            BorderPointMerger.BorderBuild(fileP, x1, y1, zn1, kLayer1, n1Layer, h1Layer, fileM, x2, y2,
                                          zn2, kLayer2, n2Layer, h2Layer, nPoint1, xPointLake, yPointLake,
                                          out kLineSide, kSide1, kSide2, xSideLine, ySideLine, out kCol, nPntSign,
                                          xPntSign, yPntSign, nWork, nWork1, nWork2, xWork, yWork, dTol);

            // DoubleBorder takes the side lines together with the rebuilt surface line and may
            // change kLineSide and kPntSide through its ref arguments.
            BorderPointMerger.DoubleBorder(ref kLineSide, kSide1, kSide2, xSideLine, ySideLine, kProf, xPntProf,
                                           yPntProf, ref kPntSide, nExter, xPntSide, yPntSide, nWork, nWork1,
                                           nWork2, xWork, yWork);

            // ProfilGeoUse returns kAllLine index ranges in kBord1 and kBord2 over the vertex
            // arrays xNewBord and yNewBord.
            BorderPointMerger.ProfilGeoUse(kProf, xPntProf, yPntProf, nPoint1, xPointLake, yPointLake, kLineSide,
                                           kSideLine, kSide1, kSide2, xSideLine, ySideLine,
                                           out kAllLine, kBord1, kBord2, xNewBord, yNewBord, xWork1, yWork1,
                                           xWork2, yWork2, pWork);

            nLine = 0;
            kLineSide = kAllLine;

            // Copies the ProfilGeoUse lines back into the side line arrays. The ranges keep their
            // kBord indices while the vertices are packed from index 1, so the two agree only when
            // those ranges run contiguously from 1.
            for (i = 1; i <= kAllLine; i++)
            {
                kSide1[i] = kBord1[i];
                kSide2[i] = kBord2[i];
                n1 = kBord1[i];
                n2 = kBord2[i];
                for (ig = n1; ig <= n2; ig++)
                {
                    nLine++;
                    xSideLine[nLine] = xNewBord[ig];
                    ySideLine[nLine] = yNewBord[ig];
                }
            }

            // Further vertices are appended after the end of the last range, which is what the
            // kSide1 and kSide2 arithmetic below relies on.
            nLine = kSide2[kLineSide];

            kPntSide = 1;                          // Вспомогательные точки для стороны 1 разреза
            xPntSide[kPntSide] = 0;                // Side of profile
            yPntSide[kPntSide] = zn1;
            // Left side points at x 0 run from zn1 down by cumulative layer thickness; zn1 100 and
            // thicknesses 10 and 20 give y 100, 90 and 70, with kPntSide 3.
            Yf1 = 0;
            for (i = 1; i <= kLayer1; i++)
            {
                Yf1 += h1Layer[i];
                kPntSide = kPntSide + 1;
                xPntSide[kPntSide] = 0;
                yPntSide[kPntSide] = zn1 - Yf1;
            }

            // n1 marks the last left side point. Each neighbouring pair becomes its own two-vertex
            // line whose range starts right after the previous line's end, so kSide2 of the last
            // line must hold its true end.
            n1 = kPntSide;
            for(i = 2; i <= kPntSide; i++)
            {
                nLine++;
                xSideLine[nLine] = xPntSide[i-1];
                ySideLine[nLine] = yPntSide[i-1];
                nLine++;
                xSideLine[nLine] = xPntSide[i];
                ySideLine[nLine] = yPntSide[i];
                kLineSide++;
                kSide1[kLineSide] = kSide2[kLineSide-1] + 1;
                kSide2[kLineSide] = kSide2[kLineSide-1] + 2;
            }

            dx = x2 - x1;
            dy = y2 - y1;
            rd = Math.Sqrt(dx * dx + dy * dy);

            // The right side starts at index n1 + 1, with x equal to the section length rd.
            kPntSide = kPntSide + 1;

            xPntSide[kPntSide] = rd;               // Side of profile
            yPntSide[kPntSide] = zn2;
            Yf2 = 0;
            for (i = 1; i <= kLayer2; i++)
            {
                Yf2 = Yf2 + h2Layer[i];
                kPntSide++;
                xPntSide[kPntSide] = rd;
                yPntSide[kPntSide] = zn2 - Yf2;
            }

            // Starting at n1 + 2 pairs only right side points, so no line joins the bottom of the
            // left side to the top of the right.
            for(i = n1 + 2; i <= kPntSide; i++)
            {
                nLine++;
                xSideLine[nLine] = xPntSide[i-1];
                ySideLine[nLine] = yPntSide[i-1];
                nLine++;
                xSideLine[nLine] = xPntSide[i];
                ySideLine[nLine] = yPntSide[i];
                kLineSide++;
                kSide1[kLineSide] = kSide2[kLineSide-1] + 1;
                kSide2[kLineSide] = kSide2[kLineSide-1] + 2;
            }

            for (i = 1; i <= kProf; i++)                   // Geological profile - single polygon
            {
                nLine++;
                xSideLine[nLine] = xPntProf[i];
                ySideLine[nLine] = yPntProf[i];
            }

            // The surface line is registered as one range of kProf vertices that follows the last
            // two-vertex side line.
            kLineSide++;
            kSide1[kLineSide] = kSide2[kLineSide - 1] + 1;
            kSide2[kLineSide] = kSide2[kLineSide - 1] + kProf;

            // Copies go to KeepLoadProcess by reference, so changes it makes land in these locals
            // rather than in fileP, x1, zn1 or the other section values.
            name1 = fileP;
            xd = x1;
            yd = y1;
            zSel1 = zn1;
            name2 = fileM;
            xs = x2;
            ys = y2;
            zSel2 = zn2;

            KeepLoadProcess(1, fColonka, ref xInput, ref yInput, ref name1, ref xd, ref yd, ref zSel1, ref kLayer1,
                            n1Layer, h1Layer, ref name2, ref xs, ref ys, ref zSel2, ref kLayer2, n2Layer, h2Layer,
                            ref kProf, xPntProf, yPntProf, ref kPntSide, xPntSide, yPntSide, ref kCol, nPntSign,
                            xPntSign, yPntSign, ref kLineSide, kSide1, kSide2, xSideLine, ySideLine);

            // PolyLayerBuild outputs kPoly and fills nWork1, xWork1, yWork1, nDop1, nDop2, xWork2
            // and yWork2, which LabelGeoLayer and GeolPoint then read.
            BorderPointMerger.PolyLayerBuild(kPntSide, xPntSide, yPntSide, ref kLineSide, kSide1, kSide2, xSideLine,
                                             ySideLine, kCol, nPntSign, xPntSign, yPntSign, nWork,
                                             xWork, yWork, out kPoly, nWork1, xWork1, yWork1,
                                             xWork2, yWork2, zAdd, DopZ, ref nDop1, ref nDop2,
                                             nDop3, kParc, kParc1, kParc2);

            // Without polygons the method ends with kLayerCol 0 and selName empty, as set at the
            // start.
            if (kPoly == 0) return;

            LabelGeoLayer(kPoly, nWork1, xWork1, yWork1, nDop1, nDop2, xWork2, yWork2,
                          kProfSymb, sProfSymb, nprSign1, nprSign2, xWork, yWork);

            // a section between two wells keeps its layer polygons for its pair (ProfWells reads them)
            if (dist1 <= distMin || dist2 <= distMin)
                KeepPolyLayer(fPolyLayer, fileAdd, fileP, fileW, ref kPoly, nWork1, xWork1, yWork1, ref nDop1,
                              ref nDop2, xWork2, yWork2, kParc1, kParc2, nWork, xWork, yWork, zWork, xAdd, yAdd);

            // The column point is read back from X[1] and Y[1], the values handed to
            // SelectWellTre, rather than from xInput and yInput, which KeepLoadProcess takes by
            // reference.
            xn = X[1];
            yn = Y[1];

            // GeolPoint fills the output column and returns zMax, which is compared with the
            // triangle elevation range.
            GeolPoint(tolLake, x1, y1, zn1, dn1, x2, y2, zn2, dn2,
                      xn, yn, kPoly, nWork1, xWork1, yWork1, nDop1, nDop2, xWork2, yWork2,
                      out kLayerCol, nLayerCol, hLayerCol, out zMax, out rL, xAdd, yAdd);

            // Outside that range only a warning box appears; the column is still returned to the
            // caller.
            if (zMax < zMinTre || zMax > zMaxTre)
                MessageBox.Show("Point out of model", "Check layers' construction of model",
                                MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

        }

        /// <summary>
        /// Adds one record for nameNet to f800Geo, appending when the file exists and creating it
        /// otherwise. A record holds the net name and kFake, then for each item a string, four
        /// doubles and an inclusive index range kFake1 to kFake2, followed by one int and one
        /// double for each index in that range.
        /// </summary>
        public void Keep800Geo (string f800Geo, string fileAdd, string nameNet,
                                int kFake, string[] sFake, double[] xFake, double[] yFake,
                                double[] zFake, double[] dFake, int[] kFake1, int[] kFake2,
                                int[] nFake, double[] hFake, int[] nDop, double[] hDop)
        {
            int n1, n2;

            if (System.IO.File.Exists(f800Geo) == true)             // 800Geo.??? - файл общей геологии
            {
                // fileAdd is rewritten on each call as a standalone copy of the new record.
                if (System.IO.File.Exists(fileAdd) == true)
                    System.IO.File.Delete(fileAdd);
                // FileMode.CreateNew throws if the file already exists, which is why the delete
                // above runs first.
                FileStream WriteFileStream = new FileStream(fileAdd, FileMode.CreateNew);
                BinaryWriter WriteFile = new BinaryWriter(WriteFileStream);
                try
                {
                    WriteFile.Write(nameNet);                       // Current net name
                    WriteFile.Write(kFake);                         // Number of fake profiles on net
                    if (kFake > 0)
                        for (int i = 1; i <= kFake; i++)
                        {
                            WriteFile.Write(sFake[i]);
                            WriteFile.Write(xFake[i]);
                            WriteFile.Write(yFake[i]);
                            WriteFile.Write(zFake[i]);
                            WriteFile.Write(dFake[i]);
                            WriteFile.Write(kFake1[i]);
                            WriteFile.Write(kFake2[i]);
                            n1 = kFake1[i];
                            n2 = kFake2[i];
                            for (int j = n1; j <= n2; j++)
                            {
                                WriteFile.Write(nFake[j]);
                                WriteFile.Write(hFake[j]);
                            }
                        }
                }

                catch (Exception)
                {
                    System.Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    WriteFileStream.Close();
                    WriteFile.Close();
                }

                // Scans the existing file. BinaryReader.ReadString throws at end of stream instead
                // of returning null, so this loop ends through the catch, which prints its
                // message. The per-index values read here go into nDop and hDop.
                FileStream ReadFileStream = new FileStream(f800Geo, FileMode.Open, FileAccess.Read);
                BinaryReader ReadFile = new BinaryReader(ReadFileStream);
                try
                {
                    while (ReadFile.ReadString() != null)
                    {
                        int kOld = ReadFile.ReadInt32();
                        if (kOld > 0)
                            for (int i = 1; i <= kOld; i++)
                            {
                                ReadFile.ReadString();
                                ReadFile.ReadDouble();
                                ReadFile.ReadDouble();
                                ReadFile.ReadDouble();
                                ReadFile.ReadDouble();
                                n1 = ReadFile.ReadInt32();
                                n2 = ReadFile.ReadInt32();
                                for (int j = n1; j <= n2; j++)
                                {
                                    nDop[j] = ReadFile.ReadInt32();
                                    hDop[j] = ReadFile.ReadDouble();
                                }
                            }
                    }
                }
                catch (Exception)
                {
                    System.Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    ReadFileStream.Close();
                    ReadFile.Close();
                }

                // The record is read back from fileAdd into the same arrays and locals just before
                // being appended.
                FileStream OldReadFileStream = new FileStream(fileAdd, FileMode.Open, FileAccess.Read);
                BinaryReader OldReadFile = new BinaryReader(OldReadFileStream);
                try
                {
                    nameNet = OldReadFile.ReadString();                 // Current net name
                    kFake = OldReadFile.ReadInt32();                    // Number of fake profiles on net
                    if (kFake > 0)
                        for (int i = 1; i <= kFake; i++)
                        {
                            sFake[i] = OldReadFile.ReadString();
                            xFake[i] = OldReadFile.ReadDouble();
                            yFake[i] = OldReadFile.ReadDouble();
                            zFake[i] = OldReadFile.ReadDouble();
                            dFake[i] = OldReadFile.ReadDouble();
                            kFake1[i] = OldReadFile.ReadInt32();
                            kFake2[i] = OldReadFile.ReadInt32();
                            n1 = kFake1[i];
                            n2 = kFake2[i];
                            for (int j = n1; j <= n2; j++)
                            {
                                nFake[j] = OldReadFile.ReadInt32();
                                hFake[j] = OldReadFile.ReadDouble();
                            }
                        }
                }
                catch (Exception)
                {
                    System.Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    OldReadFileStream.Close();
                    OldReadFile.Close();
                }

                // FileMode.Append writes after the existing content, so earlier records stay in
                // place.
                FileStream AppendOldFileStream = new FileStream(f800Geo, FileMode.Append, FileAccess.Write);
                BinaryWriter AppendOldFile = new BinaryWriter(AppendOldFileStream);
                try
                {
                    AppendOldFile.Write(nameNet);                       // Current net name
                    AppendOldFile.Write(kFake);                         // Number of fake profiles on net
                    if (kFake > 0)
                        for (int i = 1; i <= kFake; i++)
                        {
                            AppendOldFile.Write(sFake[i]);
                            AppendOldFile.Write(xFake[i]);
                            AppendOldFile.Write(yFake[i]);
                            AppendOldFile.Write(zFake[i]);
                            AppendOldFile.Write(dFake[i]);
                            AppendOldFile.Write(kFake1[i]);
                            AppendOldFile.Write(kFake2[i]);
                            n1 = kFake1[i];
                            n2 = kFake2[i];
                            for (int j = n1; j <= n2; j++)
                            {
                                AppendOldFile.Write(nFake[j]);
                                AppendOldFile.Write(hFake[j]);
                            }
                        }
                }
                catch (Exception)
                {
                    System.Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    AppendOldFileStream.Close();
                    AppendOldFile.Close();
                }
            }

            // This check follows the append block, so an existing file is not written twice; a new
            // file with the single record is created only when none existed at the start.
            if (System.IO.File.Exists(f800Geo) == false)             // 800Geo.????) отсутствует
            {
                FileStream NewWriteFileStream = new FileStream(f800Geo, FileMode.CreateNew);
                BinaryWriter NewWriteFile = new BinaryWriter(NewWriteFileStream);
                try
                {
                    NewWriteFile.Write(nameNet);                        // Current net name
                    NewWriteFile.Write(kFake);                          // Number of fake profiles on net
                    if (kFake > 0)
                        for (int i = 1; i <= kFake; i++)
                        {
                            NewWriteFile.Write(sFake[i]);
                            NewWriteFile.Write(xFake[i]);
                            NewWriteFile.Write(yFake[i]);
                            NewWriteFile.Write(zFake[i]);
                            NewWriteFile.Write(dFake[i]);
                            NewWriteFile.Write(kFake1[i]);
                            NewWriteFile.Write(kFake2[i]);
                            n1 = kFake1[i];
                            n2 = kFake2[i];
                            for (int j = n1; j <= n2; j++)
                            {
                                NewWriteFile.Write(nFake[j]);
                                NewWriteFile.Write(hFake[j]);
                            }
                        }
                }
                catch (Exception)
                {
                    System.Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    NewWriteFileStream.Close();
                    NewWriteFile.Close();
                }
            }
        }

        /// <summary>
        /// Fills kFake and the fake arrays from the f800Geo record whose net name equals nameNet;
        /// kFake stays 0 when the file is absent or has no such record. If several records match,
        /// each one overwrites the arrays and the last one sets kFake.
        /// </summary>
        public void Load800Geo (string f800Geo, string nameNet, out int kFake, string[] sFake, double[] xFake,
                                double[] yFake, double[] zFake, double[] dFake, int[] kFake1, int[] kFake2, int[] nFake, double[] hFake)

        {
            string kTmp;
            int n1, n2;

            kFake = 0;
            if (System.IO.File.Exists(f800Geo) == false) return;
            FileStream ReadOldFileStream = new FileStream(f800Geo, FileMode.Open, FileAccess.Read);
            BinaryReader ReadOldFile = new BinaryReader(ReadOldFileStream);
            try
            {
                // The loop ends when ReadString throws at end of file; the exception is caught and
                // printed, so the method returns normally with whatever it has already read.
                while ((kTmp = ReadOldFile.ReadString()) != null)
                {
                    int kRec = ReadOldFile.ReadInt32();
                    if (nameNet != kTmp)
                    {
                        // Skipping must read every field in order, including each int and double
                        // pair of the range, or the next name would be read from the middle of a
                        // record.
                        for (int j = 1; j <= kRec; j++)
                        {
                            ReadOldFile.ReadString();
                            ReadOldFile.ReadDouble();
                            ReadOldFile.ReadDouble();
                            ReadOldFile.ReadDouble();
                            ReadOldFile.ReadDouble();
                            n1 = ReadOldFile.ReadInt32();
                            n2 = ReadOldFile.ReadInt32();
                            for (int i = n1; i <= n2; i++)
                            {
                                ReadOldFile.ReadInt32();
                                ReadOldFile.ReadDouble();
                            }
                        }
                        continue;
                    }
                    kFake = kRec;
                    if (kFake > 0)
                        for (int j = 1; j <= kFake; j++)
                        {
                            sFake[j] = ReadOldFile.ReadString();
                            xFake[j] = ReadOldFile.ReadDouble();
                            yFake[j] = ReadOldFile.ReadDouble();
                            zFake[j] = ReadOldFile.ReadDouble();
                            dFake[j] = ReadOldFile.ReadDouble();
                            kFake1[j] = ReadOldFile.ReadInt32();
                            kFake2[j] = ReadOldFile.ReadInt32();
                            n1 = kFake1[j];
                            n2 = kFake2[j];
                            for (int i = n1; i <= n2; i++)
                            {
                                nFake[i] = ReadOldFile.ReadInt32();
                                hFake[i] = ReadOldFile.ReadDouble();
                            }
                        }
                }

            }
            catch (Exception)
            {
                System.Console.WriteLine("The Read operation failed as expected.");
            }
            finally
            {
                ReadOldFileStream.Close();
                ReadOldFile.Close();
            }
        }

        /// <summary>
        /// Adds one record for nameNet to f800Item, creating or appending the same way as
        /// Keep800Geo. A record holds the net name, numItem, factor, xCur, yCur, ixItem, iyItem and
        /// kPixes, then kPixes triples of ixSqu, iySqu and nColItem.
        /// </summary>
        public void Keep800Item(string f800Item, string fileAdd, string nameNet, int numItem, double xCur,
                                double yCur, int ixItem, int iyItem, int kPixes, int[] ixSqu, int[] iySqu,
                                int[] nColItem, double factor)
        {
            if (System.IO.File.Exists(f800Item) == true)                        // файл общей информации о лентах
            {
                if (System.IO.File.Exists(fileAdd) == true)
                    System.IO.File.Delete(fileAdd);
                FileStream WriteFileStream = new FileStream(fileAdd, FileMode.CreateNew);
                BinaryWriter WriteFile = new BinaryWriter(WriteFileStream);
                try
                {
                    WriteFile.Write(nameNet);
                    WriteFile.Write(numItem);
                    WriteFile.Write(factor);
                    WriteFile.Write(xCur);
                    WriteFile.Write(yCur);
                    WriteFile.Write(ixItem);
                    WriteFile.Write(iyItem);
                    WriteFile.Write(kPixes);
                    if (kPixes > 0)
                        for (int i = 1; i <= kPixes; i++)
                        {
                            WriteFile.Write(ixSqu[i]);
                            WriteFile.Write(iySqu[i]);
                            WriteFile.Write(nColItem[i]);
                        }
                }
                catch (Exception)
                {
                    System.Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    WriteFile.Close();
                    WriteFileStream.Close();
                }

                // This scan reads every record into the parameters and into ixSqu, iySqu and
                // nColItem, overwriting the caller's values. The copy kept in fileAdd is read back
                // next to restore them before the append. Like the other scans, the loop ends when
                // ReadString throws at end of file.
                FileStream ReadFileStream = new FileStream(f800Item, FileMode.Open, FileAccess.Read);
                BinaryReader ReadFile = new BinaryReader(ReadFileStream);
                try
                {
                    while ((nameNet = ReadFile.ReadString()) != null)
                    {
                        numItem = ReadFile.ReadInt32();
                        factor = ReadFile.ReadDouble();
                        xCur = ReadFile.ReadDouble();
                        yCur = ReadFile.ReadDouble();
                        ixItem = ReadFile.ReadInt32();
                        iyItem = ReadFile.ReadInt32();
                        kPixes = ReadFile.ReadInt32();
                        if (kPixes > 0)
                            for (int i = 1; i <= kPixes; i++)
                            {
                                ixSqu[i] = ReadFile.ReadInt32();
                                iySqu[i] = ReadFile.ReadInt32();
                                nColItem[i] = ReadFile.ReadInt32();
                            }
                    }
                }
                catch (Exception)
                {
                    System.Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    ReadFileStream.Close();
                    ReadFile.Close();
                }

                FileStream OldReadFileStream = new FileStream(fileAdd, FileMode.Open, FileAccess.Read);
                BinaryReader OldReadFile = new BinaryReader(OldReadFileStream);
                try
                {
                    nameNet = OldReadFile.ReadString();
                    numItem = OldReadFile.ReadInt32();
                    factor = OldReadFile.ReadDouble();
                    xCur = OldReadFile.ReadDouble();
                    yCur = OldReadFile.ReadDouble();
                    ixItem = OldReadFile.ReadInt32();
                    iyItem = OldReadFile.ReadInt32();
                    kPixes = OldReadFile.ReadInt32();
                    if (kPixes > 0)
                        for (int i = 1; i <= kPixes; i++)
                        {
                            ixSqu[i] = OldReadFile.ReadInt32();
                            iySqu[i] = OldReadFile.ReadInt32();
                            nColItem[i] = OldReadFile.ReadInt32();
                        }
                }
                catch (Exception)
                {
                    System.Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    OldReadFile.Close();
                    OldReadFileStream.Close();
                }

                // The restored record is appended after the existing ones.
                FileStream AppendOldFileStream = new FileStream(f800Item, FileMode.Append, FileAccess.Write);
                BinaryWriter AppendOldFile = new BinaryWriter(AppendOldFileStream);
                try
                {
                    AppendOldFile.Write(nameNet);
                    AppendOldFile.Write(numItem);
                    AppendOldFile.Write(factor);
                    AppendOldFile.Write(xCur);
                    AppendOldFile.Write(yCur);
                    AppendOldFile.Write(ixItem);
                    AppendOldFile.Write(iyItem);
                    AppendOldFile.Write(kPixes);
                    if (kPixes > 0)
                        for (int i = 1; i <= kPixes; i++)
                        {
                            AppendOldFile.Write(ixSqu[i]);
                            AppendOldFile.Write(iySqu[i]);
                            AppendOldFile.Write(nColItem[i]);
                        }
                }
                catch (Exception)
                {
                    System.Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    AppendOldFileStream.Close();
                    AppendOldFile.Close();
                }
            }

            // As in Keep800Geo, creation runs only when the file did not exist before the call.
            if (System.IO.File.Exists(f800Item) == false)             // 800Item.??? отсутствует
            {
                FileStream NewWriteFileStream = new FileStream(f800Item, FileMode.CreateNew);
                BinaryWriter NewWriteFile = new BinaryWriter(NewWriteFileStream);
                try
                {
                    NewWriteFile.Write(nameNet);
                    NewWriteFile.Write(numItem);
                    NewWriteFile.Write(factor);
                    NewWriteFile.Write(xCur);
                    NewWriteFile.Write(yCur);
                    NewWriteFile.Write(ixItem);
                    NewWriteFile.Write(iyItem);
                    NewWriteFile.Write(kPixes);
                    if (kPixes > 0)
                        for (int i = 1; i <= kPixes; i++)
                        {
                            NewWriteFile.Write(ixSqu[i]);
                            NewWriteFile.Write(iySqu[i]);
                            NewWriteFile.Write(nColItem[i]);
                        }
                }
                catch (Exception)
                {
                    System.Console.WriteLine("The Read operation failed as expected.");
                }
                NewWriteFileStream.Close();
                NewWriteFile.Close();
            }
        }

        /// <summary>
        /// Collects, in file order, every f800Item record whose net name is nameNet. kFullItem
        /// counts the matches, nItem gets numItem, and xSel and ySel get the stored position. With
        /// iParam above 0, x is scaled by the record's factor, so xCur 10 and factor 2.5 give 25.
        /// </summary>
        public void Load800Item (string f800Item, string nameNet, out int kFullItem, int[] nItem, double[] xSel,
                                 double[] ySel, int[] ixSqu, int[] iySqu, int[] nColItem, int iParam)

        {
            string nameNet0 = "";
            kFullItem = 0;
            if (System.IO.File.Exists(f800Item) == true)                     // файл общей информации о лентах
            {
                int iMax;
                double xCur, yCur, factor;
                FileStream ReadFileStream = new FileStream(f800Item, FileMode.Open, FileAccess.Read);
                BinaryReader ReadFile = new BinaryReader(ReadFileStream);
                try
                {
                    // The loop ends when ReadString throws at end of file; the catch only prints,
                    // so the matches gathered so far are kept.
                    while ((nameNet0 = ReadFile.ReadString()) != null)
                    {
                        int numItem0 = ReadFile.ReadInt32();
                        factor = ReadFile.ReadDouble();
                        xCur = ReadFile.ReadDouble();
                        yCur = ReadFile.ReadDouble();
                        // ixItem and iyItem are read and dropped. ixSqu, iySqu and nColItem are
                        // refilled by every record read, matching or not, so afterwards they hold
                        // the pixel list of the last record read.
                        ReadFile.ReadInt32();
                        ReadFile.ReadInt32();
                        iMax = ReadFile.ReadInt32();
                        if (iMax > 0)
                            for (int i = 1; i <= iMax; i++)
                            {
                                ixSqu[i] = ReadFile.ReadInt32();
                                iySqu[i] = ReadFile.ReadInt32();
                                nColItem[i] = ReadFile.ReadInt32();
                            }

                        // Matches are appended from index 1 with no check for duplicates, so
                        // repeated records of one net appear once for each time they were written.
                        if (nameNet0 == nameNet)
                        {
                            kFullItem++;
                            nItem[kFullItem] = numItem0;
                            xSel[kFullItem] = xCur;
                            if (iParam > 0)
                                xSel[kFullItem] = xCur * factor;
                            ySel[kFullItem] = yCur;
                        }
                    }
                }
                catch (Exception)
                {
                    System.Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    ReadFileStream.Close();
                    ReadFile.Close();
                }
            }
        }
    }
}
