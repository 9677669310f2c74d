/*
 * Routines for a triangulated relief model and for sets of polylines, all on parallel arrays that
 * use indices from 1. TreStrip runs TrexAxis along horizontal strips and appends the point records
 * each strip returns. ChangeTre visits every edge that two triangles share. It turns the edge into
 * the other diagonal of their quadrilateral when the shape tests or a height estimate from
 * TwoTriangle favour it, and RestoreTre rewrites the triangle list. DangleDelete drops polylines
 * with a free end, and LineTopoDel drops one chosen polyline; both pack the kept points together
 * and rebuild the start and end indices. TolerFormula strips and checks a character formula,
 * values its parts through TolerAction, TolerForm1 and TolerForm2, and combines them with
 * TolerSum.
 */
using System;
using System.Windows.Forms;


namespace GeneralDll
{
    public partial class SurveyGeometry
    {

        //--------------------------------------------------------------
        public static void TreStrip(double x1, double y1, double x2, double y2, int kyAxis, double[] yAxis,
                        double[] xax1, double[] xax2, int kSqu, int[] sqPntk1, int[] sqPntk2,
                        double[] sqPnty1, double[] sqPnty2, int[] sqPntnt, double[] sqPntx,
                        double[] sqPnty, double[] sqPntz, int[] ntr, double[] xtr,
                        double[] ytr, double[] ztr, int[] nt, double[] xt, double[] yt, double[] zt,
                        double[] xcr, double[] ycr, out int ktrx, int[] ntk, double[] xtk, double[] ytk,
                        double[] ztk, System.Windows.Forms.StatusBarPanel panel1)
        {
            int ia, k, kk, ntk0, kstrip;
            double optx1, opty1, optx2, opty2, DXDX, DYDY, scopy = 0;

            // panel1 must not be null. Its text is replaced again for each strip that returns
            // records, and the wait cursor is not reset in this method.
            panel1.Text = "Wait...Model of Relief";
            Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

            // At first ktrx counts the strips that returned records, and that count is shown on
            // the panel. At the end it is replaced by the total number of appended records.
            ktrx = 0;
            kstrip = 0;
            ntk0 = 0;
            // Each pass takes one strip, with x running from xax1[ia] to xax2[ia] at the single
            // height yAxis[ia], for ia = 1..kyAxis.
            for (ia = 1; ia <= kyAxis; ia++)  //Cycle by Line Length
            {
                optx1 = xax1[ia];
                optx2 = xax2[ia];
                opty1 = yAxis[ia];
                opty2 = yAxis[ia];

                // Both y values come from yAxis[ia], so DYDY is always 0. scopy is therefore 1.5
                // times the strip length when xax2 >= xax1, and 0 when xax2 is smaller. For
                // example, x from 100 to 140 gives DXDX 40 and scopy 60.
                DXDX = optx2 - optx1;
                DYDY = opty2 - opty1;
                if (DXDX >= DYDY) scopy = 1.5 * DXDX;
                if (DXDX < DYDY) scopy = 1.5 * DYDY;

                // TrexAxis fills ntr/xtr/ytr/ztr from index 1 and returns their count in k. These
                // four arrays are scratch space that each strip overwrites.
                TrexAxis(optx1, opty1, optx2, opty2, scopy, kSqu, sqPntk1, sqPntk2,
                    sqPnty1, sqPnty2, sqPntnt, sqPntx, sqPnty, sqPntz, out ntk0, nt, xt, yt, zt, out k, ntr, xtr, ytr, ztr, xcr, ycr);

                // A strip that yields no records (k == 0) adds nothing and does not advance the
                // group number shown.
                if (k != 0)
                {
                    ktrx++;
                    panel1.Text = "Sorting Group=" + string.Format("{0}", ktrx);

                    // Each strip's records go after those of the earlier strips, so
                    // ntk/xtk/ytk/ztk must hold the sum of all k values. For example, strips
                    // returning 4 and 8 records fill slots 1..12.
                    for (kk = 1; kk <= k; kk++)
                    {
                        kstrip++;
                        ntk[kstrip] = ntr[kk];
                        xtk[kstrip] = xtr[kk];
                        ytk[kstrip] = ytr[kk];
                        ztk[kstrip] = ztr[kk];


                    }
                }

            }

            // The out value is the number of appended records, not the number of groups shown on
            // the panel.
            ktrx = kstrip;
        }
        //===========================================
        public static void ChangeTre(double hRel, ref int ktr, ref int[] ntr, ref double[] xtr, ref double[] ytr, ref double[] ztr,
                out  int ktre, ref double[] xcs, ref double[] ycs, ref double[] zcon, ref int[] tPntnt,
                ref double[] tPntx, ref double[] tPnty, ref double[] tPntz,
                ref int[] nt, ref double[] x, ref double[] y, ref double[] z, ref double[] xth, ref double[] zth, ref double[] xti, ref double[] zti,
                ref double[] xcr, ref double[] ycr,
                ref int[] ne, ref double[] xe, ref double[] ye, ref double[] ze, ref double[] xc, ref double[] yc)
        {

            int i, c1, k, j, jkt, p = 0, p1, kk, nek;
            int nec, kc, kez, kTrn, kTrNew, kcc, ie, i1, i2, nflag, dim;
            int nSide1 = 0, nSide2 = 0, nOpp1 = 0, nOpp2 = 0;
            // Scratch copies of one triangle as a closed ring. Slots 0..3 hold the three vertices
            // and a closing record, so side p1 runs from slot p1-1 to slot p1 for p1 = 1..3. The
            // swaps below write slot 3 equal to slot 0.
            int[] sent = new int[10];
            int[] ecnt = new int[10];
            int[] nent = new int[10];
            double[] secx = new double[10];
            double[] secy = new double[10];
            double[] secz = new double[10];
            double[] ecx = new double[10];
            double[] ecy = new double[10];
            double[] ecz = new double[10];
            double[] necx = new double[10];
            double[] necy = new double[10];
            double[] necz = new double[10];

            double optx1, opty1, xc1, yc1, hs, bDlina;
            double scpx1 = 0, scpy1 = 0, scpz1 = 0, scpx2 = 0, scpy2 = 0, scpz2 = 0;
            double csx, csy;
            double ecpx1 = 0, ecpy1 = 0, ecpz1 = 0, ecpx2 = 0, ecpy2 = 0, ecpz2 = 0;
            double hPoi, hSide, hDiag, hMin = 0, hMax = 0;
            double sideLen, diagLen, dist1, dist2, rest1, rest2, ratio;
            double sscsx = 0, sscsy = 0;
            int s1 = 0, s2 = 0;

            // ktre stays 0 on every early return, even when RestoreTre has already rewritten
            // triangles.
            ktre = 0;
            ie = 0;
            // With no records there are no triangles, and the arrays are left as they are.
            if (ktr == 0) return;

            //-------------------------

            dim = 999999;
            // dim starts at 999999 and is passed by ref through intArray/doubleArray for each
            // input array. The result is the bound that ktr, and later ie, must not exceed.
            intArray(ntr, ref dim);
            doubleArray(xtr, ref dim);
            doubleArray(ytr, ref dim);
            doubleArray(ztr, ref dim);
            if (ktr > dim)
            {
                // If the bound is exceeded, a message box is shown and nothing is changed.
                MessageBox.Show("Index array ChangeTre");
                return;
            }
            dim = 999999;
            doubleArray(xcs, ref dim);
            doubleArray(ycs, ref dim);

            // Triangles are read four records at a time, so i1 takes the values 1, 5, 9, and so
            // on. ktr / 4 drops any incomplete group at the end; for example, ktr = 14 gives three
            // triangles.
            i1 = -3;
            kTrn = ktr / 4;

            for (i = 1; i <= kTrn; i++)  //CYCLE BY TRIANGLES
            {
                i1 = i1 + 4;
                sent[0] = ntr[i1]; secx[0] = xtr[i1]; secy[0] = ytr[i1]; secz[0] = ztr[i1];
                sent[1] = ntr[i1 + 1]; secx[1] = xtr[i1 + 1]; secy[1] = ytr[i1 + 1]; secz[1] = ztr[i1 + 1];
                sent[2] = ntr[i1 + 2]; secx[2] = xtr[i1 + 2]; secy[2] = ytr[i1 + 2]; secz[2] = ztr[i1 + 2];
                sent[3] = ntr[i1 + 3]; secx[3] = xtr[i1 + 3]; secy[3] = ytr[i1 + 3]; secz[3] = ztr[i1 + 3];

                p = 3; //number of sides in triangle

                // Stores the midpoint of every side only once. A midpoint within 0.003 of one
                // already stored is taken to be the same edge seen from the neighbouring triangle.
                // As a result, xcs/ycs[1..ie] hold one entry per distinct edge, and an inner edge
                // is stored once rather than twice.
                for (p1 = 1;p1<=p;p1++) //сonstructing medium points
                //--------------------------
                {
                    csx = 0.5 * (secx[p1 - 1] + secx[p1]);
                    csy = 0.5 * (secy[p1 - 1] + secy[p1]);

                    kk = 0;
                    if (ie > 0)
                    {
                        for (j = 1; j <= ie; j++)
                        {
                            sscsx = xcs[j] - csx;
                            sscsy = ycs[j] - csy;
                            bDlina = Math.Sqrt(sscsx * sscsx + sscsy * sscsy);
                            if (bDlina < 0.003)
                            {
                                kk++;
                                break;
                            }

                        }
                    }

                    if (kk == 0)
                    {
                        ie++;
                        // ie is checked against dim before each store, and the method stops with a
                        // message when the edge list is full.
                        if (ie > dim)
                        {
                            MessageBox.Show("Index array ChangeTre");
                            return;
                        }
                        xcs[ie] = csx;
                        ycs[ie] = csy;
                    }
                }

            }
            //-----------------------------------------
            //--------------------------------------------


            for (i = 1; i <= ie; i++)  /*CYCLE BY THE SIDES*/
            {
                // An entry set to (0,0) marks an edge as finished, whether it was kept, skipped or
                // swapped. A real midpoint lying exactly at the origin is therefore never
                // examined. ie is fixed before this loop, so sides created by swaps are not added
                // to the list.
                if (xcs[i] == 0 && ycs[i] == 0) continue;
                optx1 = xcs[i];
                opty1 = ycs[i];
                i1 = -3;
                kTrn = ktr / 4;
                c1 = 0;

                // Finds the first triangle with a side whose midpoint matches this edge. c1
                // records that triangle's start index, nSide1/nSide2 and scp1/scp2 the side's end
                // points, and nOpp1/ecp1 the vertex opposite. ecnt/ecx/ecy/ecz receive a copy of
                // the whole triangle.
                for (k = 1; k <= kTrn; k++)
                {
                    i1 = i1 + 4;
                    sent[0] = ntr[i1]; secx[0] = xtr[i1]; secy[0] = ytr[i1]; secz[0] = ztr[i1];
                    sent[1] = ntr[i1 + 1]; secx[1] = xtr[i1 + 1]; secy[1] = ytr[i1 + 1]; secz[1] = ztr[i1 + 1];
                    sent[2] = ntr[i1 + 2]; secx[2] = xtr[i1 + 2]; secy[2] = ytr[i1 + 2]; secz[2] = ztr[i1 + 2];
                    sent[3] = ntr[i1 + 3]; secx[3] = xtr[i1 + 3]; secy[3] = ytr[i1 + 3]; secz[3] = ztr[i1 + 3];

                    p = 3; // number of sides in triangle
                    kk = 0;

                    for (p1 = 1; p1<=p;p1++) /*initial finding Two Triangles*/
                    {
                        csx = 0.5 * (secx[p1 - 1] + secx[p1]);
                        csy = 0.5 * (secy[p1 - 1] + secy[p1]);
                        sscsx = optx1 - csx;
                        sscsy = opty1 - csy;
                        bDlina = Math.Sqrt(sscsx * sscsx + sscsy * sscsy);
                        if (bDlina < 0.003)  /*Initial Side Finding*/
                        {
                            kk++;
                            c1 = i1;
                            // The opposite vertex is slot p1+1. For p1 = 3 that would be slot 4,
                            // so it wraps to slot 1; for example, the side from slot 2 to slot 3
                            // has slot 1 opposite.
                            nOpp1 = sent[p1 + 1];
                            ecpx1 = secx[p1 + 1];
                            ecpy1 = secy[p1 + 1];
                            ecpz1 = secz[p1 + 1];
                            if (p1 == 3)
                            {
                                nOpp1 = sent[1];
                                ecpx1 = secx[1];
                                ecpy1 = secy[1];
                                ecpz1 = secz[1];
                            }
                            nSide1 = sent[p1 - 1];
                            scpx1 = secx[p1 - 1];
                            scpy1 = secy[p1 - 1];
                            scpz1 = secz[p1 - 1];
                            nSide2 = sent[p1];
                            scpx2 = secx[p1];
                            scpy2 = secy[p1];
                            scpz2 = secz[p1];
                            s1 = p;
                            for (i2 = 0;i2<=s1;i2++)
                            {
                                ecnt[i2] = sent[i2];
                                ecx[i2] = secx[i2];
                                ecy[i2] = secy[i2];
                                ecz[i2] = secz[i2];
                            }
                            break;

                        }

                    }

                    if (kk > 0) break;

                }
                //---------------------
                nek = 0;
                i1 = -3;
                kTrn = ktr / 4;
                // Finds the other triangle that shares the edge, skipping the one at c1. nek takes
                // its start index, nOpp2/ecp2 its opposite vertex, and nent/necx its copy.
                // Together these give the quadrilateral nSide1, nOpp1, nSide2, nOpp2 around the
                // shared side.
                for (k = 1;k<=kTrn;k++)  /*search Second Common Side*/
                {
                    i1 = i1 + 4;
                    if (c1 == i1) continue;
                    sent[0] = ntr[i1]; secx[0] = xtr[i1]; secy[0] = ytr[i1]; secz[0] = ztr[i1];
                    sent[1] = ntr[i1 + 1]; secx[1] = xtr[i1 + 1]; secy[1] = ytr[i1 + 1]; secz[1] = ztr[i1 + 1];
                    sent[2] = ntr[i1 + 2]; secx[2] = xtr[i1 + 2]; secy[2] = ytr[i1 + 2]; secz[2] = ztr[i1 + 2];
                    sent[3] = ntr[i1 + 3]; secx[3] = xtr[i1 + 3]; secy[3] = ytr[i1 + 3]; secz[3] = ztr[i1 + 3];

                    p = 3;
                    kk = 0;
                    for (p1 = 1; p1<=p;p1++)
                    {
                        csx = 0.5 * (secx[p1 - 1] + secx[p1]);
                        csy = 0.5 * (secy[p1 - 1] + secy[p1]);
                        sscsx = optx1 - csx;
                        sscsy = opty1 - csy;
                        bDlina = Math.Sqrt(sscsx * sscsx + sscsy * sscsy);
                        if (bDlina < 0.003)  /*Common Line*/
                        {
                            kk++;

                            nek = i1;
                            nOpp2 = sent[p1 + 1];
                            ecpx2 = secx[p1 + 1];
                            ecpy2 = secy[p1 + 1];
                            ecpz2 = secz[p1 + 1];
                            if (p1 == 3)
                            {
                                nOpp2 = sent[1];
                                ecpx2 = secx[1];
                                ecpy2 = secy[1];
                                ecpz2 = secz[1];
                            }
                            s2 = p;
                            for (i2 = 0; i2 <= s2; i2++)
                            {
                                nent[i2] = sent[i2];
                                necx[i2] = secx[i2];
                                necy[i2] = secy[i2];
                                necz[i2] = secz[i2];
                            }
                            break;
                        }
                    }
                    if (kk > 0) break;
                }

                // With no second triangle the edge is on the boundary, and it has no other
                // diagonal to swap to.
                if (nek == 0)
                {
                    xcs[i] = 0;
                    ycs[i] = 0;
                    continue;
                }

                nflag = 1;
                xc1 = 0;
                yc1 = 0;
                // TwoLine receives the shared side's end points and both opposite vertices. Its
                // point (xc1, yc1) is measured below along the shared side and along the diagonal
                // from nOpp1 to nOpp2. A result of (0,0) is taken to mean there is no crossing.
                TwoLine(scpx1, scpy1, ecpx1, ecpy1, scpx2, scpy2, ecpx2, ecpy2, out xc1, out yc1, nflag);
                if (xc1 == 0 && yc1 == 0)
                {
                    xcs[i] = 0;
                    ycs[i] = 0;
                    continue;
                }

                // ratio is the shorter distance from the crossing to an end of the shared side,
                // divided by the side length; it stays 1 when the crossing is exactly central. For
                // example, side 10 with the crossing 2 from scp1 gives 0.2 < 0.3, and the edge is
                // left alone. A crossing more than one side length from scp1 makes rest1 negative
                // and is skipped as well.
                sscsx = scpx2 - scpx1;
                sscsy = scpy2 - scpy1;
                sideLen = Math.Sqrt(sscsx * sscsx + sscsy * sscsy);
                sscsx = xc1 - scpx1;
                sscsy = yc1 - scpy1;
                dist1 = Math.Sqrt(sscsx * sscsx + sscsy * sscsy);
                rest1 = sideLen - dist1;
                ratio = 1;
                if (dist1 < rest1) ratio = dist1 / sideLen;
                if (dist1 > rest1) ratio = rest1 / sideLen;
                if (ratio < 0.3)
                {
                    xcs[i] = 0;
                    ycs[i] = 0;
                    continue;
                }

                // Applies the same measure along the diagonal between the two opposite vertices. A
                // value below 0.1 swaps the side at once, without the height test. This includes
                // negative values, which arise when the crossing lies farther than the diagonal's
                // length from nOpp1.
                sscsx = ecpx2 - ecpx1;
                sscsy = ecpy2 - ecpy1;
                diagLen = Math.Sqrt(sscsx * sscsx + sscsy * sscsy);
                sscsx = xc1 - ecpx1;
                sscsy = yc1 - ecpy1;
                dist2 = Math.Sqrt(sscsx * sscsx + sscsy * sscsy);
                rest2 = diagLen - dist2;
                ratio = 1;
                if (dist2 < rest2) ratio = dist2 / diagLen;
                if (dist2 > rest2) ratio = rest2 / diagLen;

                if (ratio < 0.1)  /*swap the common side*/
                {
                    xcs[i] = 0;
                    ycs[i] = 0;
                    // The two new triangles replace the shared side by the diagonal: (nSide1,
                    // nOpp2, nOpp1) and (nSide2, nOpp1, nOpp2). Each is closed by repeating its
                    // first vertex in slot 3.
                    ecnt[0] = nSide1; ecx[0] = scpx1; ecy[0] = scpy1; ecz[0] = scpz1;
                    ecnt[1] = nOpp2; ecx[1] = ecpx2; ecy[1] = ecpy2; ecz[1] = ecpz2;
                    ecnt[2] = nOpp1; ecx[2] = ecpx1; ecy[2] = ecpy1; ecz[2] = ecpz1;
                    ecnt[3] = nSide1; ecx[3] = scpx1; ecy[3] = scpy1; ecz[3] = scpz1;
                    s1 = 3;
                    nent[0] = nSide2; necx[0] = scpx2; necy[0] = scpy2; necz[0] = scpz2;
                    nent[1] = nOpp1; necx[1] = ecpx1; necy[1] = ecpy1; necz[1] = ecpz1;
                    nent[2] = nOpp2; necx[2] = ecpx2; necy[2] = ecpy2; necz[2] = ecpz2;
                    nent[3] = nSide2; necx[3] = scpx2; necy[3] = scpy2; necz[3] = scpz2;
                    s2 = 3;
                    // RestoreTre replaces the triangles at c1 and nek and returns the new record
                    // count. A count of 0 ends the method, with ktre still 0.
                    RestoreTre(c1, nek, ref ktr, ref ntr, ref xtr, ref ytr, ref ztr, ref s1, ref ecnt, ref ecx, ref ecy, ref ecz,
                        ref s2, ref nent, ref necx, ref necy, ref necz, out kTrNew, ref tPntnt, ref tPntx, ref tPnty, ref tPntz);
                    if (kTrNew == 0) return;
                    ktr = kTrNew;

                    // Zeroes stored midpoints on the sides of the triangle still held in
                    // secx/secy, which is the one found at nek, and on the sides of the new second
                    // triangle. Those edges are not processed again in this run.
                    for (p1 = 1; p1 <= p; p1++)
                    {
                        csx = 0.5 * (secx[p1 - 1] + secx[p1]);
                        csy = 0.5 * (secy[p1 - 1] + secy[p1]);
                        for (j = 1; j <= ie; j++)
                        {
                            if (xcs[j] == 0 && ycs[j] == 0) continue;
                            sscsx = xcs[j] - csx;
                            sscsy = ycs[j] - csy;
                            bDlina = Math.Sqrt(sscsx * sscsx + sscsy * sscsy);
                            if (bDlina < 0.003)
                            {
                                xcs[j] = 0;
                                ycs[j] = 0;
                                break;
                            }
                        }
                    }
                    for (p1 = 1; p1 <= s2; p1++)
                    {
                        csx = 0.5 * (necx[p1 - 1] + necx[p1]);
                        csy = 0.5 * (necy[p1 - 1] + necy[p1]);
                        for (j = 1; j <= ie; j++)
                        {
                            if (xcs[j] == 0 && ycs[j] == 0) continue;
                            sscsx = xcs[j] - csx;
                            sscsy = ycs[j] - csy;
                            bDlina = Math.Sqrt(sscsx * sscsx + sscsy * sscsy);
                            if (bDlina < 0.003)
                            {
                                xcs[j] = 0;
                                ycs[j] = 0;
                                break;
                            }
                        }
                    }
                    continue;
                }

                // Skips quadrilaterals whose side and diagonal lengths differ by more than a
                // factor of two. For example, side 10 and diagonal 4 give 0.4 < 0.5.
                ratio = 1;
                if (diagLen < sideLen) ratio = diagLen / sideLen;
                if (diagLen > sideLen) ratio = sideLen / diagLen;
                if (ratio < 0.5)
                {
                    xcs[i] = 0;
                    ycs[i] = 0;
                    continue;
                }

                /*heights in the crossing point*/
                sscsx = scpx2 - scpx1;
                sscsy = scpy2 - scpy1;
                bDlina = Math.Sqrt(sscsx * sscsx + sscsy * sscsy);
                sscsx = xc1 - scpx1;
                sscsy = yc1 - scpy1;
                hs = Math.Sqrt(sscsx * sscsx + sscsy * sscsy);
                // hSide is z interpolated linearly along the shared side at the crossing. For
                // example, end heights 100 and 110 on a side of length 10, with the crossing 4
                // from scp1, give 100 + 4 * 10 / 10 = 104.
                hSide = scpz1 + hs * (scpz2 - scpz1) / bDlina;
                sscsx = ecpx2 - ecpx1;
                sscsy = ecpy2 - ecpy1;
                bDlina = Math.Sqrt(sscsx * sscsx + sscsy * sscsy);
                sscsx = xc1 - ecpx1;
                sscsy = yc1 - ecpy1;
                hs = Math.Sqrt(sscsx * sscsx + sscsy * sscsy);
                // hDiag is interpolated the same way between the two opposite vertices, which
                // gives the height the surface would have at the crossing after a swap.
                hDiag = ecpz1 + hs * (ecpz2 - ecpz1) / bDlina;
                // hMin and hMax put the two heights in order. When the heights are equal, no level
                // can fall strictly between them.
                if (hSide <= hDiag)
                {
                    hMin = hSide;
                    hMax = hDiag;
                }
                if (hSide > hDiag)
                {
                    hMin = hDiag;
                    hMax = hSide;
                }

                // Counts contour levels that lie strictly between hMin and hMax. The levels are
                // spaced hRel apart and stepped up from -500. For example, hRel 1, hMin 103.4 and
                // hMax 105.2 put 104 and 105 into zcon[1..2]. At most 100000 steps are taken.
                hPoi = -500;
                kc = 0;
                for (jkt = 1; jkt <= 100000; jkt++)  /*contour levels between heights*/
                {
                    hPoi = hPoi + hRel;
                    if (hPoi >= hMax) break;
                    if (hPoi > hMin)
                    {
                        kc++;
                        zcon[kc] = hPoi;
                    }
                }
                // With no level between the two heights, both choices give the same contours, so
                // the edge is kept.
                if (kc == 0)
                {
                    xcs[i] = 0;
                    ycs[i] = 0;
                    continue;
                }

                // ne/xe/ye/ze gather the neighbourhood passed to TwoTriangle. They start with the
                // four records of each of the two triangles, so nec is 8, and then take records of
                // nearby triangles.
                dim = 999999;
                intArray(ne, ref dim);
                doubleArray(xe, ref dim);
                doubleArray(ye, ref dim);
                doubleArray(ze, ref dim);
                nec = 0;
                for (p1 = 0; p1 <= s1; p1++)
                {
                    nec++;
                    if (nec > dim)
                    {
                        MessageBox.Show("Index array ChangeTre");
                        return;
                    }
                    ne[nec] = ecnt[p1];
                    xe[nec] = ecx[p1];
                    ye[nec] = ecy[p1];
                    ze[nec] = ecz[p1];
                }
                for (p1 = 0; p1 <= s2; p1++)
                {
                    nec++;
                    if (nec > dim)
                    {
                        MessageBox.Show("Index array ChangeTre");
                        return;
                    }
                    ne[nec] = nent[p1];
                    xe[nec] = necx[p1];
                    ye[nec] = necy[p1];
                    ze[nec] = necz[p1];
                }
                kcc = 2;
                // The centroids of the two triangles seed the list used below to avoid adding any
                // triangle twice.
                xc[1] = (ecx[0] + ecx[1] + ecx[2]) / 3;
                yc[1] = (ecy[0] + ecy[1] + ecy[2]) / 3;
                xc[2] = (necx[0] + necx[1] + necx[2]) / 3;
                yc[2] = (necy[0] + necy[1] + necy[2]) / 3;

                i1 = -3;
                kTrn = ktr / 4;
                // Adds every triangle that has any vertex numbered nSide1, nSide2, nOpp1 or nOpp2;
                // the match is by point number, not by coordinates. A triangle whose centroid lies
                // within 0.003 of one already taken is skipped, and this includes the pair itself.
                for (k = 1; k <= kTrn; k++)  /*neighbour triangles*/
                {
                    i1 = i1 + 4;
                    sent[0] = ntr[i1]; secx[0] = xtr[i1]; secy[0] = ytr[i1]; secz[0] = ztr[i1];
                    sent[1] = ntr[i1 + 1]; secx[1] = xtr[i1 + 1]; secy[1] = ytr[i1 + 1]; secz[1] = ztr[i1 + 1];
                    sent[2] = ntr[i1 + 2]; secx[2] = xtr[i1 + 2]; secy[2] = ytr[i1 + 2]; secz[2] = ztr[i1 + 2];
                    sent[3] = ntr[i1 + 3]; secx[3] = xtr[i1 + 3]; secy[3] = ytr[i1 + 3]; secz[3] = ztr[i1 + 3];

                    p = 3;
                    nflag = 0;
                    for (p1 = 0; p1 <= p; p1++)
                    {
                        if (sent[p1] == nSide1 || sent[p1] == nSide2)
                        {
                            nflag++;
                            break;
                        }
                    }
                    kez = 0;
                    for (p1 = 0; p1 <= p; p1++)
                    {
                        if (sent[p1] == nOpp1 || sent[p1] == nOpp2)
                        {
                            kez++;
                            break;
                        }
                    }
                    if (nflag == 0 && kez == 0) continue;

                    csx = (secx[0] + secx[1] + secx[2]) / 3;
                    csy = (secy[0] + secy[1] + secy[2]) / 3;
                    kk = 0;
                    for (p1 = 1; p1 <= kcc; p1++)
                    {
                        sscsx = xc[p1] - csx;
                        sscsy = yc[p1] - csy;
                        bDlina = Math.Sqrt(sscsx * sscsx + sscsy * sscsy);
                        if (bDlina < 0.003)
                        {
                            kk++;
                            break;
                        }
                    }
                    if (kk > 0) continue;

                    kcc++;
                    xc[kcc] = csx;
                    yc[kcc] = csy;
                    for (p1 = 0; p1 <= p; p1++)
                    {
                        nec++;
                        ne[nec] = sent[p1];
                        xe[nec] = secx[p1];
                        ye[nec] = secy[p1];
                        ze[nec] = secz[p1];
                    }
                }

                int nAngle = 45;
                int kAngle = 0;
                double[] angles = new double[365];
                // TwoTriangle uses nAngle 45, the crossing point and the gathered records to
                // produce hPoi, which is compared below with both interpolated heights. An hPoi of
                // 0 is treated as no estimate, and the edge is kept.
                TwoTriangle(nAngle, xc1, yc1, ref nec, ref xe, ref ye, ref ze, out hPoi, out kAngle, angles, ref xth, ref zth, ref xti, ref zti, ref xcr, ref ycr);
                if (hPoi == 0)
                {
                    xcs[i] = 0;
                    ycs[i] = 0;
                    continue;
                }

                // Keeps the current side when its interpolated height is at least as close to hPoi
                // as the diagonal's height. For example, hSide 104, hDiag 106 and hPoi 105.5 give
                // 1.5 against 0.5, so the side is swapped for the diagonal.
                dist1 = Math.Abs(hSide - hPoi);
                dist2 = Math.Abs(hDiag - hPoi);
                if (dist1 <= dist2)
                {
                    xcs[i] = 0;
                    ycs[i] = 0;
                    continue;
                }

                if (dist2 < dist1)  /*swap the common side*/
                {
                    xcs[i] = 0;
                    ycs[i] = 0;
                    ecnt[0] = nSide1; ecx[0] = scpx1; ecy[0] = scpy1; ecz[0] = scpz1;
                    ecnt[1] = nOpp2; ecx[1] = ecpx2; ecy[1] = ecpy2; ecz[1] = ecpz2;
                    ecnt[2] = nOpp1; ecx[2] = ecpx1; ecy[2] = ecpy1; ecz[2] = ecpz1;
                    ecnt[3] = nSide1; ecx[3] = scpx1; ecy[3] = scpy1; ecz[3] = scpz1;
                    s1 = 3;
                    nent[0] = nSide2; necx[0] = scpx2; necy[0] = scpy2; necz[0] = scpz2;
                    nent[1] = nOpp1; necx[1] = ecpx1; necy[1] = ecpy1; necz[1] = ecpz1;
                    nent[2] = nOpp2; necx[2] = ecpx2; necy[2] = ecpy2; necz[2] = ecpz2;
                    nent[3] = nSide2; necx[3] = scpx2; necy[3] = scpy2; necz[3] = scpz2;
                    s2 = 3;
                    RestoreTre(c1, nek, ref ktr, ref ntr, ref xtr, ref ytr, ref ztr, ref s1, ref ecnt, ref ecx, ref ecy, ref ecz,
                        ref s2, ref nent, ref necx, ref necy, ref necz, out kTrNew, ref tPntnt, ref tPntx, ref tPnty, ref tPntz);
                    if (kTrNew == 0) return;
                    ktr = kTrNew;

                    // After this swap, midpoints on the sides of both new triangles are cleared
                    // from the edge list, so the outer sides of the quadrilateral are not
                    // revisited in this run.
                    for (p1 = 1; p1 <= s1; p1++)
                    {
                        csx = 0.5 * (ecx[p1 - 1] + ecx[p1]);
                        csy = 0.5 * (ecy[p1 - 1] + ecy[p1]);
                        for (j = 1; j <= ie; j++)
                        {
                            if (xcs[j] == 0 && ycs[j] == 0) continue;
                            sscsx = xcs[j] - csx;
                            sscsy = ycs[j] - csy;
                            bDlina = Math.Sqrt(sscsx * sscsx + sscsy * sscsy);
                            if (bDlina < 0.003)
                            {
                                xcs[j] = 0;
                                ycs[j] = 0;
                                break;
                            }
                        }
                    }
                    for (p1 = 1; p1 <= s2; p1++)
                    {
                        csx = 0.5 * (necx[p1 - 1] + necx[p1]);
                        csy = 0.5 * (necy[p1 - 1] + necy[p1]);
                        for (j = 1; j <= ie; j++)
                        {
                            if (xcs[j] == 0 && ycs[j] == 0) continue;
                            sscsx = xcs[j] - csx;
                            sscsy = ycs[j] - csy;
                            bDlina = Math.Sqrt(sscsx * sscsx + sscsy * sscsy);
                            if (bDlina < 0.003)
                            {
                                xcs[j] = 0;
                                ycs[j] = 0;
                                break;
                            }
                        }
                    }
                }

            }

            // Returns the triangle record count, which changes whenever RestoreTre returned a new
            // count.
            ktre = ktr;
        }

        //===================================
        public static void DangleDelete(int kLine1, ref double[] rd1, ref int[] k1, ref int[] k2, ref double[] x1,
                ref double[] y1, out int kLine2, ref double[] rd2, ref int[] kt1, ref int[] kt2, ref double[] x2,
                ref double[] y2, double tol, out int kDan, ref int[] nLin, ref int[] ktt)
        {

            int k, ind, ia, ka, i, j, i1, i2, i3, i4, k1f, k2f;
            double ADlina, BDlina;

            kLine2 = 0;
            kDan = 0;

            // A tolerance below 0.003 is raised to 0.003, the same match distance that ChangeTre
            // uses.
            if (tol < 0.003) tol = 0.003;

//--------------------
            do
            {
                // Passes repeat until one adds no line to nLin, because dropping a line can leave
                // a neighbour with a free end. For example, a chain A–B–C hanging off a network,
                // scanned in that order, loses C in the first pass, B in the second and A in the
                // third.
                ind = 0;
                // nLin[1..kDan] lists the indices of removed lines. A line in that list is skipped
                // both as a candidate and as a neighbour.
                for (ia = 1; ia <= kLine1; ia++)
                {
                    k = 0;
                    if (kDan > 0)
                    {
                        for (i = 1;i<=kDan;i++)
                        {
                            if (nLin[i] == ia)
                            {
                                k++;
                                break;
                            }
                        }
                    }
                    if (k>0)continue;
                    // Line ia uses points k1[ia]..k2[ia]. When its first and last points lie
                    // within tol of each other it is a closed ring and is never removed.
                    k1f = k1[ia];
                    k2f = k2[ia];
                    ADlina = x1[k1f] - x1[k2f];
                    BDlina = y1[k1f] - y1[k2f];
                    ADlina = Math.Sqrt(ADlina * ADlina + BDlina * BDlina);
                    if (ADlina < tol)continue;

                    i1 = 0;
                    i2 = 0;

                    // i1 counts the end points of other live lines that touch this line's start,
                    // and i2 those that touch its end.
                    for (ka = 1; ka <= kLine1; ka++)  //CYCLE BY LINES
                    {
                        if (ia == ka) continue;
                        k = 0;
                        if (kDan > 0)
                        {
                            for (i = 1; i <= kDan; i++)
                            {
                                if (nLin[i] == ka)
                                {
                                    k++;
                                    break;
                                }
                            }
                        }
                        if (k > 0) continue;
                        i3 = k1[ka];
                        i4 = k2[ka];
                        ADlina = x1[k1f] - x1[i3];
                        BDlina = y1[k1f] - y1[i3];
                        ADlina = Math.Sqrt(ADlina * ADlina + BDlina * BDlina);
                        if (ADlina < tol) i1++;

                        ADlina = x1[k1f] - x1[i4];
                        BDlina = y1[k1f] - y1[i4];
                        ADlina = Math.Sqrt(ADlina * ADlina + BDlina * BDlina);
                        if (ADlina < tol) i1++;

                        ADlina = x1[k2f] - x1[i3];
                        BDlina = y1[k2f] - y1[i3];
                        ADlina = Math.Sqrt(ADlina * ADlina + BDlina * BDlina);
                        if (ADlina < tol) i2++;

                        ADlina = x1[k2f] - x1[i4];
                        BDlina = y1[k2f] - y1[i4];
                        ADlina = Math.Sqrt(ADlina * ADlina + BDlina * BDlina);
                        if (ADlina < tol) i2++;

                    }
                    // A line is kept only when both of its ends touch some other line. Otherwise
                    // it is dangling and is added to the removed list straight away, so later
                    // lines in the same pass already see it as gone.
                    if (i1 > 0 && i2 > 0) continue;
                    ind++;
                    kDan++;
                    nLin[kDan] = ia;
                }
            }
            while (ind > 0);

//-----------------------
            i = 0;

            // Copies the points of every line not in nLin, in order, into x2/y2 from index 1. i
            // runs over all copied points, while i1 is used for the list scan so that the running
            // index is not disturbed.
            for (ia = 1; ia <= kLine1; ia++)  //RE-COUNT
            {
                k1f = k1[ia];
                k2f = k2[ia];

                k = 0;
                if (kDan > 0)
                {
                    for (i1 = 1; i1 <= kDan; i1++)
                    {
                        if (nLin[i1] == ia)
                        {
                            k++;
                            break;
                        }
                    }
                }
                if (k > 0) continue;

                k = 0;
                for (j = k1f; j <= k2f; j++)
                {
                    i++;
                    k++;
                    x2[i] = x1[j];
                    y2[i] = y1[j];
                }
                // rd2 carries over the line's rd1 value, and ktt its point count.
                kLine2++;
                rd2[kLine2] = rd1[ia];
                ktt[kLine2] = k;
            }

            // Start and end indices come from running sums of the counts. For example, ktt = 3, 5,
            // 2 gives kt1 = 1, 4, 9 and kt2 = 3, 8, 10.
            kt1[1] = 1;
            kt2[1] = ktt[1];
            if (kLine2 <= 1) return;
            for (ka = 2; ka <= kLine2; ka++)
            {
                kt1[ka] = kt2[ka - 1] + 1;
                kt2[ka] = kt2[ka - 1] + ktt[ka];
            }
        }


//--------------------------------------
        public static void LineTopoDel(int indDel, int kLine, ref double[] Rad, ref int[] k1, ref int[] k2, ref double[] xLin,
                  ref double[] yLin, out int kNew, ref double[] radNew, ref int[] kt1, ref int[] kt2, ref double[] xNew,
                  ref double[] yNew, ref int[] ktt)
        {

            // kNew stays 0 if a bound check fails.
            kNew = 0;
            int c, c1, ja, jb, j;

            // dim goes through intArray/doubleArray for the per-line arrays and is compared with
            // kLine. The same is then done for the point arrays, compared against k2[kLine], the
            // last point index.
            int dim = 999999;
            intArray(k1, ref dim);
            intArray(k2, ref dim);
            intArray(kt1, ref dim);
            intArray(kt2, ref dim);
            doubleArray(Rad, ref dim);
            doubleArray(radNew, ref dim);

            if (kLine > dim)
            {
                MessageBox.Show("Index array LineTopoDel");
                return;
            }

            dim = 999999;
            // ja holds the last point index only for the check. It is reset to 0 below and reused
            // as the running output point index.
            ja = k2[kLine];
            doubleArray(xLin, ref dim);
            doubleArray(yLin, ref dim);
            doubleArray(xNew, ref dim);
            doubleArray(yNew, ref dim);

            if (ja > dim)
            {
                MessageBox.Show("Index array LineTopoDel");
                return;
            }
            
            j = 0;
            c1 = j;
            c = j;
            ja = j;

            // Copies every line except indDel, together with its points and Rad value; an indDel
            // outside 1..kLine removes nothing. For example, lines of 3, 4 and 2 points with
            // indDel = 2 give xNew[1..5], ktt = 3, 2, kt1 = 1, 4 and kt2 = 3, 5.
            for (int i = 1; i <= kLine; i++)
            {
                if (i == indDel) continue;
                jb = k1[i];
                c = k2[i];
                c1 = 0;
                for (j = jb; j <= c; j++)
                {
                    c1++;
                    ja++;
                    xNew[ja] = xLin[j];
                    yNew[ja] = yLin[j];
                }
                kNew++;
                radNew[kNew] = Rad[i];
                ktt[kNew] = c1;
            }
            kt1[1] = 1;
            kt2[1] = ktt[1];
            if (kNew > 1)
            {
                for (j = 2; j <= kNew; j++)
                {
                    kt1[j] = kt2[j - 1] + 1;
                    kt2[j] = kt2[j - 1] + ktt[j];
                }
            }
        }
//---------------------------------------

    public static void TolerFormula(ref char[] sFormula, double A,
           out double toler)
        {
            int i, k, ch, ik, ce, n, kf, l, k_form, ins_form, im4, im7;
            char smb;
            double prom, totler;
            int m, ra, ist, dist;

            // mas_smb receives the allowed character codes from fixed ranges, 27 entries in all,
            // so k ends at 26. The check below compares against slots 0..k.
            int[] mas_smb = new int[50];
            int[] iforms = new int[10];
            int[] ind1 = new int[10];
            int[] ind2 = new int[10];
            int[] itpe = new int[10];
            int[] iindex = new int[10];
            int[] iform = new int[10];
            int[] ifnum = new int[10];
            double[] fnums = new double[10];
            char[] str1 = new char[50];

            // toler stays 0 when the formula holds any character outside the allowed set.
            toler = 0;
            ce = 0;
            ik = 0;
            k = 0;
            im7 = 0;
            n = 0;
            kf = 0;
            l = 0;
            prom = totler = 0;

            k = -1;
            for (ch = 40; ch <= 43; ch++)
            {
                k++;
                mas_smb[k] = ch;
            }

            for (ch = 45; ch <= 57; ch++)
            {
                k++;
                mas_smb[k] = ch;
            }

            k++;
            mas_smb[k] = 65;
            k++;
            mas_smb[k] = 97;
            for (ch = 81; ch <= 84; ch++)
            {
                k++;
                mas_smb[k] = ch;
            }
            for (ch = 113; ch <= 116; ch++)
            {
                k++;
                mas_smb[k] = ch;
            }

//CYCLE BY FORMULA POSITION

            ik = sFormula.Length;
            // Packs sFormula in place, dropping NUL and space characters. ist ends at the index of
            // the last kept character, or -1 when nothing is kept. The caller's array is changed
            // in place.
            ist = -1;
            for (ch = 0; ch < ik; ch++)
            {
                smb = sFormula[ch];
                m = smb;
                switch (m)
                {
                    case 0:
                        continue;

                    case ' ':
                        continue;


                }

                ist++;
                sFormula[ist] = sFormula[ch];
            }
            ik = ist;

            // Rejects the whole formula at the first character not in mas_smb and returns with
            // toler 0.
            for (ch = 0; ch <= ik; ch++)
            {
                n = 0;
                smb = sFormula[ch];
                m = smb;
//First Condition
                for (ra = 0; ra <= k; ra++)
                {
                    if (mas_smb[ra] != m) continue;
                    n++;
                    break;     
                }

                if (n == 0) return;

            }

            // ik becomes the cleaned length, and a NUL is written after the last kept character.
            // The array is grown by resize when it has no spare slot; an empty array becomes one
            // NUL. For example, five characters that include two spaces give ik = 3 and a NUL at
            // index 3.
            ik++;
            if (ik >= sFormula.Length) Array.Resize(ref sFormula, ik + 1);
            sFormula[ik] = '\0';

  //After First Operations   
            TolerAction(ik, ref sFormula, out ins_form, ref ind1, ref ind2, out l, ref iform, ref itpe, out kf, ref ifnum, ref iindex);

            k_form = 0; // amount of rows with formula


            dist = 0;

            // Each part is copied into str1 and terminated with NUL, from just past its leading
            // characters up to but not including ind2[n], then valued by TolerForm2 with A. A part
            // whose first code is 40 skips one character. A part whose first code is 83 or 115
            // skips five characters and takes the square root of the result.
            if (ins_form > 0)
            {
                for (n = 1; n <= ins_form; n++)
                {
                    ce = ind1[n]; ist = ind2[n];
                    ra = ce;
                    smb = sFormula[ce];
                    i = smb;
                    if (i == 83 || i == 115) ra = ce + 5;
                    if (i == 40) ra = ce + 1;

                    dist = -1;
                    for (ch = ra; ch < ist; ch++)
                    {
                        dist++;
                        str1[dist] = sFormula[ch];
                    }
                    dist++;
                    str1[dist] = '\0';
                    TolerForm2(dist, ref str1, A, out prom);

                    if (i == 83 || i == 115) prom = Math.Sqrt(prom);
                    // Each value is stored with its position in the formula, so that all operands
                    // can be put back in order before summing.
                    k_form++;
                    iforms[k_form] = ind1[n];
                    fnums[k_form] = prom;
                }
            }

            // An operand whose first code is a digit is read as the run of digits and decimal
            // points from ifnum[n] up to the end, and parsed by TolerForm1. An operand with code
            // 65 or 97 takes the value A, and other codes add nothing.
            if (kf > 0)
            {
                for (n = 1; n <= kf; n++)
                {
                    i = iindex[n];
                    if (i > 47 && i < 58)
                    {
                        ra = ifnum[n];
                        dist = -1;
                        for (ch = ra; ch <= ik; ch++)
                        {
                            smb = sFormula[ch];
                            im7 = smb;
                            if (im7 == 46)
                            {
                                dist++;
                                str1[dist] = sFormula[ch];
                            }
                            else
                            {
                                if (im7 < 48 || im7 > 57) break;
                                dist++;
                                str1[dist] = sFormula[ch];
                            }
                        }
                        dist++;
                        str1[dist] = '\0';
                        TolerForm1(dist, ref str1, out prom);
                        k_form++;
                        iforms[k_form] = ifnum[n];
                        fnums[k_form] = prom;
                    }

                    if (i == 65 || i == 97)
                    {
                        k_form++;
                        iforms[k_form] = ifnum[n];
                        fnums[k_form] = A;
                    }


                }
            }

// Forms Sorting by their position in formula   
            for (i = 1; i < k_form; i++)
            {
                // Exchange sort on position that moves fnums along with it, so iforms[1..k_form]
                // ascend. For example, positions 7, 0, 3 end as 0, 3, 7.
                k = i + 1;
                for (ch = k; ch <= k_form; ch++)
                {
                    if (iforms[i] <= iforms[ch]) continue;
                    im4 = iforms[i];
                    prom = fnums[i];
                    iforms[i] = iforms[ch];
                    fnums[i] = fnums[ch];
                    iforms[ch] = im4;
                    fnums[ch] = prom;
                }
            }


            // TolerSum combines the ordered values with the operator data from TolerAction, and
            // its result is returned as toler.
            TolerSum(k_form, ref iforms, ref fnums, l, ref iform, ref itpe, out totler);

            toler = totler;
        }


    }
}
