/*
 * Survey computations and line handling for a Windows Forms mining tool. AllPointsInput reads a
 * station-and-observation text file and turns polar observations into x, y, z. GradToRad converts
 * the packed angle readings used throughout to radians. SelectLine filters line groups from the
 * binary fileLine into fileAdd, matching names against known points (nameGeo, GeoX, GeoY, GeoZ,
 * 1..GeoCount) and added points (nameAdd, xAdd, yAdd, zAdd, 1..kAdd). PrevPrint_Lines draws
 * clipped lines for print preview, Inverse averages a point from several stations, and CalcAngle,
 * CalcLine and AdjustLine move between traverse angles, azimuths and coordinates. Most arrays are
 * 1-based, but AllPointsInput fills its output from index 0.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;

namespace MyMining
{
    public partial class MyClass
    {
        /// <summary>
        /// Lets the user pick a text file of station blocks, each a station line followed by
        /// observation lines, and computes a point for each observation. iCond returns 0 on success
        /// and -99 on cancel, on a missing reference point, or if any line was malformed. kAdd
        /// returns the index of the last computed point, so -1 means none and entries fill from
        /// index 0. Stations go into the class arrays nameStat, hStat, xStat, yStat, zStat from
        /// index 1. nameFin..zFin are searched over indices 0 through kGeoFin inclusive.
        /// </summary>
        public void AllPointsInput(out int iCond, int kGeoFin, string[] nameFin, double[] xFin, double[] yFin, double[] zFin, double zeroSpot, out int kAdd, string[] nameAdd, double[] xAdd, double[] yAdd, double[] zAdd, int[] nUniq)
        {
            Stream sr;

            string[] rec;

            string k5 = "";

            // iStat is 0 while the next full record must be a station line and becomes positive
            // once a station is set. nSt counts stations and is also the slot that holds the
            // current station.
            int i, j, k = 0, kIn = 50, iStat = 0, nSt = 0;

            int flag, iDiag, iDiag2, iDiag3;

            double nGrad;

            double dir1;

            double pi = 3.1415926;

            double x1Rev = 0, y1Rev = 0, az = 0;

            double xFin1 = 0, yFin1 = 0, zFin1 = 0;

            kAdd = -1;
            iCond = 0;

            flag = 0;

            // sDiag collects the numbers of rejected lines and is shown once, after the whole file
            // has been read.
            sDiag = "Lines Number with error: ";

            // Any existing fileAdd is removed before input starts; SelectLine creates it again.
            if (File.Exists(fileAdd)) File.Delete(fileAdd);

            OpenFileDialog openFileDialog1 = new OpenFileDialog();

            openFileDialog1.Title = "Source Data";
            openFileDialog1.Filter = "All files (*.*)|*.*";

                string FileName = "";
                openFileDialog1.FileName = FileName;

                openFileDialog1.FilterIndex = 2;
                openFileDialog1.RestoreDirectory = true;

            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                if ((sr = openFileDialog1.OpenFile()) != null)
                {
                    Cursor.Current = Cursors.WaitCursor;
                    FileName = openFileDialog1.FileName;

                    StreamReader srData = new StreamReader(FileName);
                    iStat = 0;
                    // GeoCount is a class field that SelectLine uses as the number of known points
                    // to match against, so after this line SelectLine matches no known points
                    // until GeoCount is set again.
                    GeoCount = 0;
                    iDiag = 0;
                    kAdd = -1;
                    try
                    {
                    while ((k5 = srData.ReadLine()) != null)
                    {
                        iDiag = iDiag + 1;

                        // The code reads rec[1] through rec[k], so k acts as the highest field
                        // index of the split line.
                        MiningGeometry.ShareString(k5, kIn, seps, out k, out rec);

                        // A record with fewer than two fields, such as a separator line, switches
                        // back to station mode, so the next full record starts a new station
                        // block.
                        if (k < 2)

                        {
                            iStat = 0;
                        }

                        else if (k < 4)

                        {
                            // Two or three fields are too few for either record kind. The 1-based
                            // line number is appended, giving for example "Lines Number with
                            // error: 7;12;". Reading continues, and the whole input is rejected
                            // after the loop.
                            flag = flag + 1;
                            k5 = Convert.ToString(iDiag);
                            sDiag = sDiag + k5 + ";";
                        }

                        else if (iStat == 0)
                        {
                            // Station record: rec[1] is the station name, rec[2] the instrument
                            // height, rec[3] the backsight point name and rec[4] the backsight
                            // horizontal reading. That reading becomes HorAngle1, which is
                            // subtracted from every later reading in the block.
                            statName = rec[1];
                            statHeig = Convert.ToDouble(rec[2]);

                            k5 = Convert.ToString(rec[3]);
                            nGrad = Convert.ToDouble(rec[4]);

                            GradToRad(nGrad, ref HorAngle1);

                            iDiag2 = 0;
                            iDiag3 = 0;
                            // Only the first matching name is used, because both searches break on
                            // a hit.
                            for (i = 0; i <= kGeoFin; i++)
                            {
                                if (nameFin[i] == statName)
                                {
                                    iDiag2 = iDiag2 + 1;
                                    xFin1 = xFin[i];
                                    yFin1 = yFin[i];
                                    zFin1 = zFin[i];
                                    break;
                                }
                            }

                            for (j = 0; j <= kGeoFin; j++)
                            {
                                if (nameFin[j] == k5)
                                {
                                    iDiag3 = iDiag3 + 1;
                                    x1Rev = xFin[j];
                                    y1Rev = yFin[j];
                                    break;
                                }
                            }

                            // A missing station or backsight aborts with iCond -99. Points already
                            // computed for earlier blocks stay in the Add arrays and in kAdd.
                            if (iDiag2 == 0)
                            {
                                MessageBox.Show("Didn't find Basic Point", statName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                iCond = -99;
                                srData.Close();
                                sr.Close();
                                return;
                            }

                            if (iDiag3 == 0)
                            {
                                MessageBox.Show("Didn't find Basic Point", k5, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                iCond = -99;
                                srData.Close();
                                sr.Close();
                                return;
                            }

                            DeltaX = x1Rev - xFin1;
                            DeltaY = y1Rev - yFin1;
                            // The azimuth is counterclockwise from the x axis and is wrapped into
                            // [0, 2π). Example: station (100, 200) and backsight (100, 300) give
                            // dx 0, dy 100 and az π/2.
                            az = Math.Atan2(DeltaY, DeltaX);

                            if (az < 0) az = az + 2 * pi;

                            // nSt is incremented first, so stations occupy slots from 1. The
                            // following observations take their base coordinates from this slot.
                            nSt = nSt + 1;
                            nameStat[nSt] = statName;
                            hStat[nSt] = statHeig;
                            xStat[nSt] = xFin1;
                            yStat[nSt] = yFin1;
                            zStat[nSt] = zFin1;

                            // Later lines are now parsed as observations until a short line resets
                            // iStat.
                            iStat = iStat + 1;
                        }

                        else if (iStat > 0)
                        {
                            // Observation record: rec[1] name, rec[2] slope distance, rec[3]
                            // horizontal reading, rec[4] vertical reading, an optional rec[5]
                            // target height and an optional rec[6] integer stored in nUniq.
                            kAdd = kAdd + 1;

                            nameAdd[kAdd] = rec[1];
                            dist2 = Convert.ToDouble(rec[2]);

                            nGrad = Convert.ToDouble(rec[3]);
                            GradToRad(nGrad, ref HorAngle2);

                            nGrad = Convert.ToDouble(rec[4]);
                            GradToRad(nGrad, ref VerAngle2);

                            // VerAngle holds a target height here. It is the instrument height
                            // unless a five-field line gives a nonzero rec[5]. On a six-field line
                            // rec[5] is not read.
                            VerAngle = statHeig;
                            if (k == 5)
                            {
                                VerAngle = Convert.ToDouble(rec[5]);
                                if (VerAngle == 0.0) VerAngle = Convert.ToDouble(statHeig);
                            };

                            // zeroSpot is the vertical reading that counts as level, so VerAngle1
                            // is the elevation angle. dist1 is the horizontal projection of the
                            // slope distance.
                            VerAngle1 = VerAngle2 - zeroSpot;

                            dist1 = dist2 * Math.Cos(VerAngle1);

                            // dist2·cos·tan equals dist2·sin(VerAngle1), the height difference.
                            // The instrument height is added and the target height subtracted.
                            // Example: station z 50, dist2 100, VerAngle1 0.1 and both heights 1.5
                            // give z ≈ 50 + 9.98 = 59.98.
                            zAdd[kAdd] = zStat[nSt] + dist2 * Math.Cos(VerAngle1) * Math.Tan(VerAngle1) - VerAngle + statHeig;

                            // The direction is the backsight azimuth plus the angle turned from
                            // the backsight reading. Continuing the station example with az π/2, a
                            // turn of π/2 and dist1 50: dir1 is π and the point is (50, 200). Only
                            // negative values are wrapped; a value above 2π is left as is, which
                            // Cos and Sin accept.
                            dir1 = az + (HorAngle2 - HorAngle1);
                            if (dir1 < 0) dir1 = dir1 + 2 * pi;

                            xAdd[kAdd] = xStat[nSt] + dist1 * Math.Cos(dir1);
                            yAdd[kAdd] = yStat[nSt] + dist1 * Math.Sin(dir1);

                            // nUniq defaults to 0 unless a sixth field is present.
                            nUniq[kAdd] = 0;
                            if (k == 6) nUniq[kAdd] = Convert.ToInt32(rec[6]);
                        }
                    }
                    }
                    finally
                    {
                        // The finally block closes both readers on every exit from the loop,
                        // including the early returns for missing points.
                        srData.Close();
                        sr.Close();
                    }
                }

                sr.Close();

                // Any malformed line rejects the run after the list is shown, though the points
                // computed from valid lines stay in the output arrays.
                if (flag > 0)
                {
                    MessageBox.Show(sDiag, "Source Data File Input", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    iCond = -99;
                    return;
                }
            }
            else
            {
                // A cancelled dialog reports -99 and leaves kAdd at -1.
                iCond = -99;
            }
        }

        /// <summary>
        /// Draws kLine polylines (1-based) on a print page. Each is passed through
        /// MiningGeometry.ClipLine against the frame in xCorner/yCorner, and an optional length
        /// label is drawn for each clipped piece. Line j10 uses points k1[j10]..k2[j10] of
        /// xLin/yLin, and radLin/xRad/yRad are handed to the clipper unchanged. The clipper's
        /// output lands in the class work arrays nWork1, nWork2, xWork1, yWork1. World coordinates
        /// are taken relative to corner 2 and mapped to pixels around (ix, iy).
        /// </summary>
        public void PrevPrint_Lines(PrintPageEventArgs e, double sPixInch, int iScaleMap, double[] xCorner, double[] yCorner, int kLine, double[] radLin, double[] xRad, double[] yRad, int[] k1,
                                      int[] k2, double[] xLin, double[] yLin, double[] xta, double[] yta, int ix, int iy, int ixPixel, int iyPixel, int iLength)
        {
            double a, x, y, cnstar, Xo, Yo, r, Dx, Dy;

            int i, j, i1 = 0, j1 = 0, i2 = 0, j2 = 0, k = -1;
            int k1L, k2L;

            double[] xLoc = new double[10];
            double[] yLoc = new double[10];

            int err;
            double theta;
            int theta1, idisa;

            double angl;

            string astr1 = "";

            SolidBrush myBrush1 = new SolidBrush(Color.Black);

            Color mypenColor1 = Color.Black;
            Pen myPen1 = new Pen(mypenColor1);
            myPen1.Width = 1;

            // With no lines there is nothing to draw, so the pen and brush are disposed before
            // returning.
            if (kLine == 0)
            {
                myPen1.Dispose();
                myBrush1.Dispose();
                return;
            }

            // A pixel offset is 10·d/(a·sPixInch) with a = iScaleMap/100. Example: iScaleMap 1000
            // gives a = 10; with sPixInch 0.5 a world offset of 25 maps to 10·25/10/0.5 = 50
            // pixels.
            a = 0.01 * iScaleMap;

            k = -1;
            // Frame corners 1..5 are copied to slots 0..4, and k ends at 4, the value passed to
            // ClipLine for the frame.
            for (int iLoc = 1; iLoc <= 5; iLoc++)
            {
                k = k + 1;
                xLoc[k] = xCorner[iLoc];
                yLoc[k] = yCorner[iLoc];
            }

            for (int j10 = 1; j10 <= kLine; j10++)
            {
                cnstar = radLin[j10];
                Xo = xRad[j10];
                Yo = yRad[j10];

                k1L = k1[j10];
                k2L = k2[j10];

                // icount ends as the last used index in xta/yta, that is k2 - k1. xta/yta are
                // caller-owned scratch arrays and must hold the longest line.
                int icount = -1;
                for (int kLoc = k1L; kLoc <= k2L; kLoc++)
                {
                    icount = icount + 1;
                    xta[icount] = xLin[kLoc];
                    yta[icount] = yLin[kLoc];
                }

                MiningGeometry.ClipLine(k, xLoc, yLoc, icount, xta, yta, cnstar, Xo, Yo, out err, nWork1, nWork2, xWork1, yWork1, nWork, xWork2, yWork2);

                // As used here, a negative err means nothing is drawn. Otherwise err is the last
                // piece index, and piece i30 spans xWork1/yWork1 from nWork1[i30] to nWork2[i30].
                if (err >= 0)
                {
                    if (err > -1)
                    {
                        for (int i30 = 0; i30 <= err; i30++)
                        {
                            k1L = nWork1[i30];
                            k2L = nWork2[i30];

                            int imod = k1L + 1;

                            // Each step joins point i40-1 to i40, so a piece of n points gives n-1
                            // segments.
                            for (int i40 = imod; i40 <= k2L; i40++)
                            {
                                x = xWork1[i40 - 1] - xCorner[2];
                                y = yWork1[i40 - 1] - yCorner[2];

                                i = Convert.ToInt32(10.0 * x / a / sPixInch);
                                j = Convert.ToInt32(10.0 * y / a / sPixInch);

                                i1 = ix + i;
                                // The y offset is subtracted because page y grows downward while
                                // world y grows upward.
                                j1 = iy - j;

                                x = xWork1[i40] - xCorner[2];
                                y = yWork1[i40] - yCorner[2];

                                i = Convert.ToInt32(10.0 * x / a / sPixInch);
                                j = Convert.ToInt32(10.0 * y / a / sPixInch);

                                i2 = ix + i;
                                j2 = iy - j;

                                Point mypoint1 = new Point(i1, j1);
                                Point mypoint2 = new Point(i2, j2);

                                e.Graphics.DrawLine(myPen1, mypoint1, mypoint2);
                            }
                            // The label is the straight distance between the first and last points
                            // of the clipped piece, not the polyline's path length. It is written
                            // to two decimals at the midpoint of that chord.
                            if (iLength > 0)
                            {
                                Dx = xWork1[k2L] - xWork1[k1L];
                                Dy = yWork1[k2L] - yWork1[k1L];
                                r = Math.Sqrt(Dx * Dx + Dy * Dy);

                                theta = Math.Atan2(Dy, Dx);
                                if (theta < 0) theta = theta + 2 * 3.1415926;

                                x = 0.5 * (xWork1[k1L] + xWork1[k2L]);
                                y = 0.5 * (yWork1[k1L] + yWork1[k2L]);

                                x = x - xCorner[2];
                                y = y - yCorner[2];

                                i = Convert.ToInt32(10.0 * x / a / sPixInch);
                                j = Convert.ToInt32(10.0 * y / a / sPixInch);

                                i1 = ix + i;
                                j1 = iy - j;

                                astr1 = string.Format("{0:F2}", r);

                                theta1 = MiningGeometry.RadGrad(theta);

                                // theta1 is 360 minus the RadGrad result, mirroring the angle for
                                // the downward page y. It is then tested in 45-wide bands.
                                theta1 = 360 - theta1;

                                idisa = 8;

                                // angl is roughly a quarter turn from the chord, and the label is
                                // shifted 6 pixels along it with the sign chosen by band. A theta1
                                // outside 0..360 matches no band, and i2, j2 then keep the last
                                // segment's end pixel.
                                angl = theta + 1.57;

                                if (angl >= 2 * 3.1415926) angl = angl - 2 * 3.1415926;

                                if (theta1 >= 0 && theta1 <= 45)
                                {
                                    i2 = i1 - Convert.ToInt32(6.0 * Math.Cos(angl));
                                    j2 = j1 - Convert.ToInt32(6.0 * Math.Sin(angl));
                                }

                                if (theta1 > 45 && theta1 <= 90)
                                {
                                    i2 = i1 + Convert.ToInt32(6.0 * Math.Cos(angl));
                                    j2 = j1 + Convert.ToInt32(6.0 * Math.Sin(angl));
                                }

                                if (theta1 > 90 && theta1 <= 135)
                                {
                                    i2 = i1 - Convert.ToInt32(6.0 * Math.Cos(angl));
                                    j2 = j1 - Convert.ToInt32(6.0 * Math.Sin(angl));
                                }

                                if (theta1 > 135 && theta1 <= 180)
                                {
                                    i2 = i1 + Convert.ToInt32(6.0 * Math.Cos(angl));
                                    j2 = j1 + Convert.ToInt32(6.0 * Math.Sin(angl));
                                }

                                if (theta1 > 180 && theta1 <= 225)
                                {
                                    i2 = i1 + Convert.ToInt32(6.0 * Math.Cos(angl));
                                    j2 = j1 + Convert.ToInt32(6.0 * Math.Sin(angl));
                                }

                                if (theta1 > 225 && theta1 < 270)
                                {
                                    i2 = i1 - Convert.ToInt32(6.0 * Math.Cos(angl));
                                    j2 = j1 - Convert.ToInt32(6.0 * Math.Sin(angl));
                                }

                                if (theta1 >= 270 && theta1 < 315)
                                {
                                    i2 = i1 + Convert.ToInt32(6.0 * Math.Cos(angl));
                                    j2 = j1 + Convert.ToInt32(6.0 * Math.Sin(angl));
                                }

                                if (theta1 >= 315 && theta1 <= 360)
                                {
                                    i2 = i1 - Convert.ToInt32(6.0 * Math.Cos(angl));
                                    j2 = j1 - Convert.ToInt32(6.0 * Math.Sin(angl));
                                }

                                MiningGeometry.RotTextPrevPrint(e, astr1, i2, j2, idisa, theta1, myBrush1, 1);
                            }
                        }
                    }
                }
            }
            // The pen and brush are disposed after all lines and labels are drawn.
            myPen1.Dispose();
            myBrush1.Dispose();
        }

        public void GeoLineSelect(int kLine, string[] namePnt1, double[] xPnt1, double[] yPnt1, string[] namePnt2, double[] xPnt2, double[] yPnt2,
                                 int kGeo, string[] nameGeo, out int kLineGeo, double[] xLineGeo, double[] yLineGeo)

        {
            kLineGeo = 0;

            int i1, i2, ilin = 0;

            if (kLine == 0) return;

            for (int j10 = 1; j10 <= kLine; j10++)
            {
                i1 = 0;
                i2 = 0;
                for (int j15 = 1; j15 <= kGeo; j15++)
                {
                    if (namePnt1[j10] == nameGeo[j15]) i1 = 1;
                    if (namePnt2[j10] == nameGeo[j15]) i2 = 1;
                }

                if (i1 > 0 && i2 > 0)
                {
                    kLineGeo = kLineGeo + 1;

                    ilin = ilin + 1;

                    xLineGeo[ilin] = xPnt1[j10];
                    yLineGeo[ilin] = yPnt1[j10];

                    ilin = ilin + 1;
                    xLineGeo[ilin] = xPnt2[j10];
                    yLineGeo[ilin] = yPnt2[j10];
                }
            }
        }

        /// <summary>
        /// Reads grad as packed degrees.MMSS and returns radians. al, d1 and d2 are radians per
        /// degree, minute and second. Example: 45.3015 gives nDeg 45, B 3015, nMin 30 and Min 15,
        /// which is 45°30'15", about 0.79420 rad. Digits past the fourth decimal become fractional
        /// seconds. Negative input truncates toward zero, so every part carries the same sign.
        /// </summary>
        public void GradToRad(double grad, ref double rad)
        {
            int nDeg, nMin;

            double r1, r2, r3, B, Min;

            double al = Pi / 180;

            double d1 = Pi / 10800;

            double d2 = Pi / 648000;

            nDeg = (int)grad;

            // Rounding removes binary residue. Without it, 45.30 would give B = 2999.99…, nMin 29
            // and Min 99.99 instead of 30 and 0.
            B = Math.Round(10000.0 * (grad - Convert.ToDouble(1.0 * nDeg)), 6);
            nMin = (int)(Convert.ToDouble(0.01 * B));
            Min = B - 100.0 * nMin;

            r1 = Convert.ToDouble(nDeg) * al;
            r2 = Convert.ToDouble(nMin) * d1;
            r3 = Convert.ToDouble(Min) * d2;

            rad = r1 + r2 + r3;
        }

        /// <summary>
        /// Estimates one point from stations 0..k, each with coordinates, a direction dir and a
        /// distance rs. The stations are sorted by direction, neighbouring pairs are solved as
        /// triangles, and both vertex estimates from every usable pair are averaged. The arrays are
        /// reordered in place, and slot k+1 is overwritten, so each array needs k+2 slots.
        /// </summary>
        public void Inverse(int k, ref double[] x, ref double[] y, ref double[] dir, ref double[] rs, out double xpt, out double ypt)
        {
            double a, b, c;
            double pi = 3.1415926;
            double pi2 = 2 * pi;
            double qp, rp, up, vp, wp, eps, dz, r2, s2, xta, yta;
            int i, j;

            // An exchange sort orders the stations by ascending dir and carries x, y and rs along
            // with each direction.
            for (i = 0; i < k; i++)
            {
                j = i + 1;
                for (int j1 = j; j1 <= k; j1++)
                {
                    if (dir[i] > dir[j1])
                    {
                        a = x[i];
                        b = y[i];
                        c = dir[i];
                        r2 = rs[i];

                        x[i] = x[j1];
                        y[i] = y[j1];
                        dir[i] = dir[j1];
                        rs[i] = rs[j1];

                        x[j1] = a;
                        y[j1] = b;
                        dir[j1] = c;
                        rs[j1] = r2;
                    }
                }
            }

            // The first station is copied to slot k+1 so the last pair runs from the largest
            // direction back to the smallest. For that pair dz is at most 0.
            j = k + 1;
            x[j] = x[0];
            y[j] = y[0];
            dir[j] = dir[0];
            rs[j] = rs[0];

            qp = 0;
            a = 0;
            b = 0;

            for (i = 1; i <= j; i++)
            {
                vp = x[i] - x[i - 1];
                wp = y[i] - y[i - 1];

                c = Math.Atan2(wp, vp);

                if (c < 0) c = c + pi2;

                r2 = Math.Sqrt(vp * vp + wp * wp);

                // dz is the direction difference between the two stations of the pair. Pairs with
                // dz of π or more are skipped.
                dz = dir[i] - dir[i - 1];
                if (dz >= pi) continue;

                // By the law of sines in triangle P(i-1), P(i), target, rp is the sine of the
                // angle at P(i-1). A value outside [-1, 1] makes Asin return NaN, which then
                // spreads into the average.
                rp = rs[i] * Math.Sin(dz) / r2;

                s2 = Math.Asin(rp);

                // First estimate: from P(i-1), go rs[i-1] along the baseline azimuth turned by s2.
                up = c + s2;
                if (up >= pi2) up = up - pi2;

                xta = x[i - 1] + rs[i - 1] * Math.Cos(up);
                yta = y[i - 1] + rs[i - 1] * Math.Sin(up);

                qp = qp + 1;
                a = a + xta;
                b = b + yta;

                // eps is the remaining angle at P(i). The second estimate goes from P(i) rs[i]
                // along the reversed baseline turned back by eps.
                eps = pi - dz - s2;

                c = c + pi;
                if (c >= pi2) c = c - pi2;

                up = c - eps;
                if (up < 0) up = up + pi2;

                xta = x[i] + rs[i] * Math.Cos(up);
                yta = y[i] + rs[i] * Math.Sin(up);

                qp = qp + 1;
                a = a + xta;
                b = b + yta;
            }

            // The result is the mean of all estimates, two per usable pair. If every pair is
            // skipped, qp stays 0 and the result is 0/0, which is NaN.
            xpt = a / qp;
            ypt = b / qp;
        }

        /// <summary>
        /// Reads line groups from fileLine and writes selected lines to a new fileAdd in three
        /// passes over the same file, setting kLine to the number of lines written. A group is
        /// taken by at most one pass; groups are identified by their 1-based position, recorded in
        /// indLine. A name pair is written at most once in either direction, tracked through
        /// FirstPointName, EndPointNames and distDop. Before writing, endpoints are updated from
        /// known points and from added points.
        /// </summary>
        public void SelectLine()
        {
            kLine = 0;
            int j, k, j1, kAddLin = 0, iDiag;
            int kPoint, j2, j3;
            int kPoint1 = 0, k2, k3, k4;

            if (!File.Exists(fileLine)) return;

            // Input layout: an int group count, then for each group an int record count followed
            // by records of start name, x, y, z, end name, x, y, z, distAver, horAver, verAver.
            // Output records use the same eleven fields with no counts, so a reader of fileAdd
            // needs kLine.
            FileStream fsIn = new FileStream(fileLine, FileMode.Open, FileAccess.Read);
            BinaryReader brIn = new BinaryReader(fsIn);

            if (File.Exists(fileAdd)) File.Delete(fileAdd);

            FileStream fsOut = new FileStream(fileAdd, FileMode.CreateNew);
            BinaryWriter bwOut = new BinaryWriter(fsOut);

            int kLen = brIn.ReadInt32();
            for (int i = 1; i <= kLen; i++)
            {
                kPoint = brIn.ReadInt32();
                for (j = 1; j <= kPoint; j++)
                {
                    namePnt1[j] = brIn.ReadString();
                    Point1X[j] = brIn.ReadDouble();
                    Point1Y[j] = brIn.ReadDouble();
                    Point1Z[j] = brIn.ReadDouble();

                    namePnt2[j] = brIn.ReadString();
                    EndX[j] = brIn.ReadDouble();
                    EndY[j] = brIn.ReadDouble();
                    EndZ[j] = brIn.ReadDouble();

                    distAver[j] = brIn.ReadDouble();
                    horAver[j] = brIn.ReadDouble();
                    verAver[j] = brIn.ReadDouble();
                }

                // Single-record groups are never written in any pass.
                if (kPoint == 1) continue;

                iDiag = 0;
                if (kAddLin > 0)
                {
                    for (j1 = 1; j1 <= kAddLin; j1++)
                    {
                        if (indLine[j1] == i)
                        {
                            iDiag = iDiag + 1;
                            break;
                        }
                    }
                }

                if (iDiag > 0) continue;

                iDiag = 0;
                // Start coordinates of records whose start name is a known point are replaced by
                // the known coordinates. Pass 1 needs at least one such start.
                for (j = 1; j <= kPoint; j++)
                {
                    for (k = 1; k <= GeoCount; k++)
                    {
                        if (namePnt1[j] == nameGeo[k])
                        {
                            iDiag = iDiag + 1;
                            Point1X[j] = GeoX[k];
                            Point1Y[j] = GeoY[k];
                            Point1Z[j] = GeoZ[k];

                            break;
                        }
                    }
                }

                if (iDiag == 0) continue;

                j1 = 0;
                for (j = 1; j <= kPoint; j++)
                {
                    for (k = 1; k <= GeoCount; k++)
                    {
                        if (namePnt2[j] == nameGeo[k])
                        {
                            j1 = j1 + 1;
                            EndX[j] = GeoX[k];
                            EndY[j] = GeoY[k];
                            EndZ[j] = GeoZ[k];

                            break;
                        }
                    }
                }

                if (j1 == 0) continue;

                // Pass 1 takes groups where some, but not all, end names are known. Example: in a
                // group with ends A (known), B and C, the records ending at B and C are written
                // and the A record is skipped at the later check.
                iDiag = 0;
                for (j2 = 1; j2 <= kPoint; j2++)

                {
                    for (k2 = 1; k2 <= GeoCount; k2++)
                    {
                        if (namePnt2[j2] == nameGeo[k2])
                        {
                            iDiag = iDiag + 1;
                            break;
                        }
                    }
                }

                if (iDiag == kPoint) continue;

                kAddLin = kAddLin + 1;
                indLine[kAddLin] = i;

                // In pass 1 only records whose end is not a known point are written.
                for (j3 = 1; j3 <= kPoint; j3++)
                {
                    iDiag = 0;
                    for (k3 = 1; k3 <= GeoCount; k3++)
                    {
                        if (namePnt2[j3] == nameGeo[k3])
                        {
                            iDiag = iDiag + 1;
                            break;
                        }
                    }

                    if (iDiag > 0) continue;

                    iDiag = 0;
                    // The first check skips a pair already written in the reverse direction; the
                    // second check skips the same direction.
                    if (kPoint1 > 0)
                    {
                        for (k4 = 1; k4 <= kPoint1; k4++)
                        {
                            if (namePnt1[j3] == EndPointNames[k4] && namePnt2[j3] == FirstPointName[k4])
                            {
                                iDiag = iDiag + 1;
                                break;
                            }
                        }
                    }

                    if (iDiag > 0) continue;

                    iDiag = 0;
                    if (kPoint1 > 0)
                    {
                        for (k4 = 1; k4 <= kPoint1; k4++)
                        {
                            if (namePnt1[j3] == FirstPointName[k4] && namePnt2[j3] == EndPointNames[k4])
                            {
                                iDiag = iDiag + 1;
                                break;
                            }
                        }
                    }

                    if (iDiag > 0) continue;

                    kPoint1 = kPoint1 + 1;

                    FirstPointName[kPoint1] = namePnt1[j3];
                    EndPointNames[kPoint1] = namePnt2[j3];

                    distDop[kPoint1] = distAver[j3];

                    kLine = kLine + 1;

                    bwOut.Write(namePnt1[j3]);
                    bwOut.Write(Point1X[j3]);
                    bwOut.Write(Point1Y[j3]);
                    bwOut.Write(Point1Z[j3]);

                    bwOut.Write(namePnt2[j3]);

                    // The end coordinates take the last matching added point among entries
                    // 1..kAdd. The loop does not break, so a later duplicate name wins.
                    if (kAdd > 0)
                    {
                        for (k4 = 1; k4 <= kAdd; k4++)
                        {
                            if (namePnt2[j3] == nameAdd[k4])
                            {
                                EndX[j3] = xAdd[k4];
                                EndY[j3] = yAdd[k4];
                                EndZ[j3] = zAdd[k4];
                            }
                        }
                    }

                    bwOut.Write(EndX[j3]);
                    bwOut.Write(EndY[j3]);
                    bwOut.Write(EndZ[j3]);
                    bwOut.Write(distAver[j3]);
                    bwOut.Write(horAver[j3]);
                    bwOut.Write(verAver[j3]);
                }
            }

            // fileLine is read again from the start. indLine holds group positions, so the passes
            // depend on the file keeping the same group order.
            fsIn.Close();
            brIn.Close();

            FileStream fsIn1 = new FileStream(fileLine, FileMode.Open, FileAccess.Read);
            BinaryReader brIn1 = new BinaryReader(fsIn1);

            // Pass 2 takes groups not yet taken where at least one start is known and no end is
            // known. Every record goes on to the duplicate checks.
            int kLen1 = brIn1.ReadInt32();
            for (int i11 = 1; i11 <= kLen1; i11++)
            {
                kPoint = brIn1.ReadInt32();
                for (int j11 = 1; j11 <= kPoint; j11++)
                {
                    namePnt1[j11] = brIn1.ReadString();
                    Point1X[j11] = brIn1.ReadDouble();
                    Point1Y[j11] = brIn1.ReadDouble();
                    Point1Z[j11] = brIn1.ReadDouble();

                    namePnt2[j11] = brIn1.ReadString();
                    EndX[j11] = brIn1.ReadDouble();
                    EndY[j11] = brIn1.ReadDouble();
                    EndZ[j11] = brIn1.ReadDouble();

                    distAver[j11] = brIn1.ReadDouble();
                    horAver[j11] = brIn1.ReadDouble();
                    verAver[j11] = brIn1.ReadDouble();
                }

                if (kPoint == 1) continue;

                iDiag = 0;
                if (kAddLin > 0)
                {
                    for (int j12 = 1; j12 <= kAddLin; j12++)
                    {
                        if (indLine[j12] == i11)
                        {
                            iDiag = iDiag + 1;
                            break;
                        }
                    }
                }

                if (iDiag > 0) continue;

                iDiag = 0;
                for (int j13 = 1; j13 <= kPoint; j13++)
                {
                    for (int k5 = 1; k5 <= GeoCount; k5++)
                    {
                        if (namePnt1[j13] == nameGeo[k5])
                        {
                            iDiag = iDiag + 1;

                            Point1X[j13] = GeoX[k5];
                            Point1Y[j13] = GeoY[k5];
                            Point1Z[j13] = GeoZ[k5];

                            break;
                        }
                    }
                }

                if (iDiag == 0) continue;

                j1 = 0;
                for (int j13 = 1; j13 <= kPoint; j13++)
                {
                    for (int k5 = 1; k5 <= GeoCount; k5++)
                    {
                        if (namePnt2[j13] == nameGeo[k5])
                        {
                            j1 = j1 + 1;
                            EndX[j13] = GeoX[k5];
                            EndY[j13] = GeoY[k5];
                            EndZ[j13] = GeoZ[k5];

                            break;
                        }
                    }
                }

                // A group with any known end was either taken in pass 1 or stays for pass 3.
                if (j1 > 0) continue;

                kAddLin = kAddLin + 1;
                indLine[kAddLin] = i11;

                for (int j13 = 1; j13 <= kPoint; j13++)
                {
                    iDiag = 0;
                    if (kPoint1 > 0)
                    {
                        for (int k5 = 1; k5 <= kPoint1; k5++)
                        {
                            if (namePnt1[j13] == EndPointNames[k5] && namePnt2[j13] == FirstPointName[k5])
                            {
                                iDiag = iDiag + 1;
                                break;
                            }
                        }
                    }

                    if (iDiag > 0) continue;

                    iDiag = 0;
                    if (kPoint1 > 0)
                    {
                        for (int k5 = 1; k5 <= kPoint1; k5++)
                        {
                            if (namePnt1[j13] == FirstPointName[k5] && namePnt2[j13] == EndPointNames[k5])
                            {
                                iDiag = iDiag + 1;
                                break;
                            }
                        }
                    }

                    if (iDiag > 0) continue;

                    kPoint1 = kPoint1 + 1;

                    FirstPointName[kPoint1] = namePnt1[j13];
                    EndPointNames[kPoint1] = namePnt2[j13];
                    distDop[kPoint1] = distAver[j13];

                    kLine = kLine + 1;

                    bwOut.Write(namePnt1[j13]);
                    bwOut.Write(Point1X[j13]);
                    bwOut.Write(Point1Y[j13]);
                    bwOut.Write(Point1Z[j13]);

                    bwOut.Write(namePnt2[j13]);
                    if (kAdd > 0)
                    {
                        for (int k5 = 1; k5 <= kAdd; k5++)
                        {
                            if (namePnt2[j13] == nameAdd[k5])
                            {
                                EndX[j13] = xAdd[k5];
                                EndY[j13] = yAdd[k5];
                                EndZ[j13] = zAdd[k5];
                            }
                        }
                    }

                    bwOut.Write(EndX[j13]);
                    bwOut.Write(EndY[j13]);
                    bwOut.Write(EndZ[j13]);
                    bwOut.Write(distAver[j13]);
                    bwOut.Write(horAver[j13]);
                    bwOut.Write(verAver[j13]);
                }
            }

            fsIn1.Close();
            brIn1.Close();

            if (!File.Exists(fileLine)) return;

            FileStream fsIn3 = new FileStream(fileLine, FileMode.Open, FileAccess.Read);
            BinaryReader brIn3 = new BinaryReader(fsIn3);

            // Pass 3 takes the remaining groups with no known start. j1 records whether any end in
            // the group is known.
            kLen = brIn3.ReadInt32();

            for (int i17 = 1; i17 <= kLen; i17++)
            {
                kPoint = brIn3.ReadInt32();
                for (int j17 = 1; j17 <= kPoint; j17++)
                {
                    namePnt1[j17] = brIn3.ReadString();
                    Point1X[j17] = brIn3.ReadDouble();
                    Point1Y[j17] = brIn3.ReadDouble();
                    Point1Z[j17] = brIn3.ReadDouble();

                    namePnt2[j17] = brIn3.ReadString();
                    EndX[j17] = brIn3.ReadDouble();
                    EndY[j17] = brIn3.ReadDouble();
                    EndZ[j17] = brIn3.ReadDouble();

                    distAver[j17] = brIn3.ReadDouble();
                    horAver[j17] = brIn3.ReadDouble();
                    verAver[j17] = brIn3.ReadDouble();
                }

                if (kPoint == 1) continue;

                iDiag = 0;
                if (kAddLin > 0)
                {
                    for (int j18 = 1; j18 <= kAddLin; j18++)
                    {
                        if (indLine[j18] == i17)
                        {
                            iDiag = iDiag + 1;
                            break;
                        }
                    }
                }

                if (iDiag > 0) continue;

                iDiag = 0;
                for (int j19 = 1; j19 <= kPoint; j19++)
                {
                    for (int k10 = 1; k10 <= GeoCount; k10++)
                    {
                        if (namePnt1[j19] == nameGeo[k10])
                        {
                            iDiag = iDiag + 1;
                            Point1X[j19] = GeoX[k10];
                            Point1Y[j19] = GeoY[k10];
                            Point1Z[j19] = GeoZ[k10];

                            break;
                        }
                    }
                }

                // Any known start excludes the group here, since passes 1 and 2 handle those.
                if (iDiag > 0) continue;

                j1 = 0;
                for (int j19 = 1; j19 <= kPoint; j19++)
                {
                    for (int k10 = 1; k10 <= GeoCount; k10++)
                    {
                        if (namePnt2[j19] == nameGeo[k10])
                        {
                            j1 = j1 + 1;
                            EndX[j19] = GeoX[k10];
                            EndY[j19] = GeoY[k10];
                            EndZ[j19] = GeoZ[k10];

                            break;
                        }
                    }
                }

                kAddLin = kAddLin + 1;
                indLine[kAddLin] = i17;

                for (int j19 = 1; j19 <= kPoint; j19++)
                {
                    iDiag = 0;
                    if (kPoint1 > 0)
                    {
                        for (int k10 = 1; k10 <= kPoint1; k10++)
                        {
                            if (namePnt1[j19] == EndPointNames[k10] && namePnt2[j19] == FirstPointName[k10])
                            {
                                iDiag = iDiag + 1;
                                break;
                            }
                        }
                    }

                    if (iDiag > 0) continue;

                    iDiag = 0;
                    if (kPoint1 > 0)
                    {
                        for (int k10 = 1; k10 <= kPoint1; k10++)
                        {
                            if (namePnt1[j19] == FirstPointName[k10] && namePnt2[j19] == EndPointNames[k10])
                            {
                                iDiag = iDiag + 1;
                                break;
                            }
                        }
                    }

                    if (iDiag > 0) continue;

                    kPoint1 = kPoint1 + 1;
                    FirstPointName[kPoint1] = namePnt1[j19];
                    EndPointNames[kPoint1] = namePnt2[j19];

                    distDop[kPoint1] = distAver[j19];

                    kLine = kLine + 1;

                    // Starts always take matching added-point coordinates. Ends take them only
                    // when no end in the group was a known point. Example: starts D and E unknown
                    // and end F known give j1 = 1, so only D and E are replaced.
                    if (kAdd > 0)
                    {
                        for (int k10 = 1; k10 <= kAdd; k10++)
                        {
                            if (namePnt1[j19] == nameAdd[k10])
                            {
                                Point1X[j19] = xAdd[k10];
                                Point1Y[j19] = yAdd[k10];
                                Point1Z[j19] = zAdd[k10];
                            }

                            if (j1 == 0 && namePnt2[j19] == nameAdd[k10])
                            {
                                EndX[j19] = xAdd[k10];
                                EndY[j19] = yAdd[k10];
                                EndZ[j19] = zAdd[k10];
                            }
                        }
                    }

                    bwOut.Write(namePnt1[j19]);
                    bwOut.Write(Point1X[j19]);
                    bwOut.Write(Point1Y[j19]);
                    bwOut.Write(Point1Z[j19]);

                    bwOut.Write(namePnt2[j19]);

                    bwOut.Write(EndX[j19]);
                    bwOut.Write(EndY[j19]);
                    bwOut.Write(EndZ[j19]);
                    bwOut.Write(distAver[j19]);
                    bwOut.Write(horAver[j19]);
                    bwOut.Write(verAver[j19]);
                }
            }

            fsIn3.Close();
            brIn3.Close();
            // fileAdd is complete only once fsOut and bwOut are closed.
            fsOut.Close();
            bwOut.Close();
        }

        /// <summary>
        /// Sets ang[i-1] = hor[i] - rev[i-1] for i from 2 to k, adding 2·pi2 once (pi2 holds
        /// 3.1415926) when the result is negative. Example: hor[2] 1.0 and rev[1] 2.5 give -1.5,
        /// stored as 4.7831852. With k below 3, ang is left untouched.
        /// </summary>
        public void CalcAngle(int k, ref double[] rev, ref double[] hor, ref double[] ang)
        {
            double pi2 = 3.1415926;

            if (k < 3) return;

            // Zeroing includes ang[k], which the loop never writes.
            for (int i = 1; i <= k; i++) ang[i] = 0;

            for (int i = 2; i <= k; i++)
            {
                ang[i - 1] = 0;

                ang[i - 1] = hor[i] - rev[i - 1];
                if (ang[i - 1] < 0) ang[i - 1] = ang[i - 1] + 2 * pi2;
            }
        }

        /// <summary>
        /// Propagates a traverse from point 1. az[1] is taken from the coordinates of points 1 and
        /// 2. Each later azimuth is the back azimuth of the previous leg plus the turned angle, and
        /// each point is the previous point plus its leg. x[2] and y[2] are recomputed from
        /// dist[1], replacing the input values. Example: points (0,0) and (0,10) give az[1] = π/2;
        /// ang[1] = π gives back azimuth 3π/2 and az[2] = π/2, a straight continuation.
        /// </summary>
        public void CalcLine(int k, ref double[] x, ref double[] y, ref double[] dist, ref double[] ang, ref double[] az)
        {
            double dx, dy, r1, r2, pi2 = 3.1415926, xa, ya;

            r1 = 0;
            r2 = r1;
            dy = r1;
            dx = r1;

            dx = x[2] - x[1];
            dy = y[2] - y[1];

            r1 = Math.Atan2(dy, dx);
            if (r1 < 0) r1 = r1 + 2 * pi2;

            az[1] = r1;

            // With k below 3 only az[1] is set and no coordinates change.
            if (k < 3) return;

            for (int j1 = 2; j1 <= k; j1++)
            {
                // Subtracting pi2 (π) and wrapping gives the back azimuth of the previous leg.
                r2 = az[j1 - 1] - pi2;
                if (r2 < 0) r2 = r2 + 2 * pi2;

                az[j1] = r2 + ang[j1 - 1];
                if (az[j1] >= 2 * pi2) az[j1] = az[j1] - 2 * pi2;

                // Leg j1-1 runs from point j1-1 to j1 using dist[j1-1] and az[j1-1]. az[k] is
                // computed but no point follows it.
                xa = dist[j1 - 1] * Math.Cos(az[j1 - 1]);
                ya = dist[j1 - 1] * Math.Sin(az[j1 - 1]);

                x[j1] = x[j1 - 1] + xa;
                y[j1] = y[j1 - 1] + ya;
            }
        }

        /// <summary>
        /// Recomputes dist, az and ang from coordinates for legs 1..k-1, in the form CalcLine
        /// consumes. ang[j1] is the next leg's azimuth minus the back azimuth of leg j1, wrapped to
        /// be nonnegative. Example: (0,0), (0,10), (0,20) give az[1] = az[2] = π/2, back azimuth
        /// 3π/2 and ang[1] = π, which CalcLine turns back into the same line.
        /// </summary>
        public void AdjustLine(int k, ref string[] namePnt, ref double[] x, ref double[] y, ref double[] dist, ref double[] ang, ref double[] az)
        {
            double dx, dy, r1, r2, pi2 = 3.1415926;

            double r5 = 0;

            for (int j1 = 1; j1 < k; j1++)
            {
                az[j1] = 0;

                dx = x[j1 + 1] - x[j1];
                dy = y[j1 + 1] - y[j1];

                r5 = Math.Sqrt(dx * dx + dy * dy);
                dist[j1] = r5;

                r1 = Math.Atan2(dy, dx);
                if (r1 < 0) r1 = r1 + 2 * pi2;
                az[j1] = r1;

                r2 = r1 - pi2;
                if (r2 < 0) r2 = r2 + 2 * pi2;

                // The next leg's azimuth is computed ahead only while a next leg exists. On the
                // last leg, ang[k-1] uses az[k] as it stood before the call.
                if (j1 + 1 < k)
                {
                    dx = x[j1 + 2] - x[j1 + 1];
                    dy = y[j1 + 2] - y[j1 + 1];
                    r1 = Math.Atan2(dy, dx);
                    if (r1 < 0) r1 = r1 + 2 * pi2;
                    az[j1 + 1] = r1;
                }

                ang[j1] = az[j1 + 1] - r2;
                if (ang[j1] < 0) ang[j1] = ang[j1] + 2 * pi2;
            }
        }
    }
}
