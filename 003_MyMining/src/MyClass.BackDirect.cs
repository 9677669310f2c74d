/*
 * Refines aerotriangulation block coordinates by repeatedly alternating photo resection and model
 * intersection, then keeps the pass that fits the control points best. Control points, block
 * points, photo records, strip model counts and relative-orientation model points are read from
 * five binary files into shared class arrays, which are all indexed from 1. Each pass solves every
 * photo's orientation from its matched block points, then re-intersects every model's points,
 * merges them, and scores the block against control. The best-scoring pass is written to fileAdd
 * and aerialPhoto as it is found. After the loop that block is reloaded and passed through
 * Polynom, its residuals become this mode's tolerance, and difTarget and aeroBlock are rewritten
 * only when that tolerance is the smallest of the five slots.
 */
using System;
using System.Windows.Forms;
using System.IO;

namespace MyMining
{
    public partial class MyClass
    {
        /// <summary>
        /// numXYZ picks which residual components score a pass and which tolerance slot is filled:
        /// 1 scores X+Y+Z into slot 3, 2 scores X+Y into slot 4, 3 scores Z into slot 5. iCond is
        /// set to -1 on a missing file, a failed read or a failed resection; the later early
        /// returns (q, x or w equal to zero) leave it at 0.
        /// </summary>
        public void BackDirect(out int iCond, int numXYZ)
        {
            int a, b, c, d, e, h, i, j, k, m, n, p, q, r, w, x, y, z, aa, ab, ac, ad, ae, af, ag, ah, ai, aj, ak, al;
            double x1, y1, z1, x2, y2, z2, r1, r2, r3, xo, p1, p2, p3, p4, p5, p6;
            double xLeftFoto, xLeftMod, xRightFoto, xRightMod, ldz, sumCount, sumMax;
            double x00, y00, x01, y01, x10, y10, x11, y11, dis1, dis2, difx1, dify1, difx, dify, dif1, dif2;
            double xMinFoto, xMaxFoto, yMinFoto, yMaxFoto, xLeftPnt, yLeftPnt, xRightPnt, yRightPnt;
            double focus, xoFoto, yoFoto, e1Foto, e2Foto, e3Foto, xsFoto, ysFoto, zsFoto;
            double moveX, moveY;
            string s1, strName = "";
            j = 0;
            System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
            ah = al = ak = 0;
            x1 = y1 = z1 = x2 = y2 = z2 = r1 = r2 = r3 = 0;
            difx1 = dify1 = dis1 = dis2 = sumCount = 0;
            focus = xoFoto = yoFoto = e1Foto = e2Foto = e3Foto = xsFoto = ysFoto = zsFoto = moveX = moveY = 0;
            x00 = y00=x01=y01=x10=y10=x11=y11=difx=dify = 0;
            q = aj = 0;
            iCond=0;
            // The slot for this mode is cleared first, so an early return leaves it at zero, and
            // the final selection skips zero totals.
            if (numXYZ == 1)
            {
                ToleranceDx[3] = 0;
                ToleranceDy[3] = 0;
                ToleranceDz[3] = 0;
            }
            if (numXYZ == 2)
            {
                ToleranceDx[4] = 0;
                ToleranceDy[4] = 0;
                ToleranceDz[4] = 0;
            }
            if (numXYZ == 3)
            {
                ToleranceDx[5] = 0;
                ToleranceDy[5] = 0;
                ToleranceDz[5] = 0;
            }
            x = 0; y = 0; z = 0;

            e = 0;
            // Layout is an Int32 count, then per point a name string and X, Y, Z doubles. x, y and
            // z count full 3D points, plan-only points (Z zero) and height-only points (X and Y
            // zero); x is overwritten later by DifCoord.
            if (File.Exists(fileGeo))
            {
                FileStream fs = new FileStream(fileGeo, FileMode.Open, FileAccess.Read);
                BinaryReader br = new BinaryReader(fs);
                try
                {
                    e = br.ReadInt32();
                    for (a = 1; a <= e; a++)
                    {
                        geoName[a] = br.ReadString();
                        GeoX[a] = br.ReadDouble();
                        GeoY[a] = br.ReadDouble();
                        GeoZ[a] = br.ReadDouble();
                        if (GeoX[a] != 0 && GeoY[a] != 0 && GeoZ[a] != 0)
                            x = x + 1;
                        if (GeoX[a] != 0 && GeoY[a] != 0 && GeoZ[a] == 0)
                            y = y + 1;
                        if (GeoX[a] == 0 && GeoY[a] == 0 && GeoZ[a] != 0)
                            z = z + 1;
                    }
                }
                catch (Exception e1)
                {
                    System.Console.WriteLine("The Read operation failed as expected.");
                    // A failed or short read is treated like a missing file: e becomes 0 and the
                    // control-point warning below is shown.
                    e = 0;
                }
                finally
                {
                    fs.Close();
                    br.Close();
                }
            }
            // Without control points no pass can be scored, so the method stops before reading
            // anything else.
            if (e == 0)
            {
                MessageBox.Show("Input Control Points", "Aerotriangulation", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                iCond = -1;
                return;
            }
            if (!File.Exists(aeroBlock))
            {
                MessageBox.Show("Beginning values of coordinates points are absent", "Aerotriangulation", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                iCond = -1;
                return;
            }
            // Layout is the six bounding-box doubles (xmin, ymin, xmax, ymax, zmin, zmax), an
            // Int32 count, then name and X, Y, Z per point; the same layout is written back at the
            // end.
            FileStream fs1 = new FileStream(aeroBlock, FileMode.Open, FileAccess.Read);
            BinaryReader br1 = new BinaryReader(fs1);
            try
            {
                xmin = br1.ReadDouble();
                ymin = br1.ReadDouble();
                xmax = br1.ReadDouble();
                ymax = br1.ReadDouble();
                zmin = br1.ReadDouble();
                zmax = br1.ReadDouble();
                ah = br1.ReadInt32();
                for (a = 1; a <= ah; a++)
                {
                    nameBlock[a] = br1.ReadString();
                    xBlock[a] = br1.ReadDouble();
                    yBlock[a] = br1.ReadDouble();
                    zBlock[a] = br1.ReadDouble();
                }
            }
            catch (Exception e2)
            {
                System.Console.WriteLine("The Read operation failed as expected.");
                iCond = -1;
                return;
            }
            finally
            {
                fs1.Close();
                br1.Close();
            }


            if (!File.Exists(aerialPhoto))
            {
                MessageBox.Show("Aerial photos file isn't created", "Aerotriangulation", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                iCond = -1;
                return;
            }
            FileStream fs2 = new FileStream(aerialPhoto, FileMode.Open, FileAccess.Read);
            BinaryReader br2 = new BinaryReader(fs2);
            try {

                // Per photo this reads a header, then the measurements whose indices run from
                // k1Photo to k2Photo in the flat namePhoto/xPhoto/yPhoto arrays. The records must
                // therefore sit in the file in the same index order. The layout matches what is
                // written back when a pass improves.
                ak = br2.ReadInt32();
                for (h = 1; h <= ak; h++)
                {
                    numPhoto[h] = br2.ReadInt32();
                    ktPhoto[h] = br2.ReadInt32();
                    k1Photo[h] = br2.ReadInt32();
                    k2Photo[h] = br2.ReadInt32();
                    focPhoto[h] = br2.ReadDouble();
                    xoPhoto[h] = br2.ReadDouble();
                    yoPhoto[h] = br2.ReadDouble();
                    xsPhoto[h] = br2.ReadDouble();
                    ysPhoto[h] = br2.ReadDouble();
                    zsPhoto[h] = br2.ReadDouble();
                    e1Photo[h] = br2.ReadDouble();
                    e2Photo[h] = br2.ReadDouble();
                    e3Photo[h] = br2.ReadDouble();
                    iVariantPhoto[h] = br2.ReadInt32();
                    xMovePhoto[h] = br2.ReadDouble();
                    yMovePhoto[h] = br2.ReadDouble();
                    c = k1Photo[h];
                    d = k2Photo[h];
                    for (a = c; a <= d; a++)
                    {
                        namePhoto[a] = br2.ReadString();
                        xPhoto[a] = br2.ReadDouble();
                        yPhoto[a] = br2.ReadDouble();
                    }
                }

            }
            catch (Exception e3)
            {
                System.Console.WriteLine("The Read operation failed as expected.");
                iCond = -1;
                return;
            }
            finally
            {
                fs2.Close();
                br2.Close();
            }


            if (!File.Exists(aeroStrip))
            {
                MessageBox.Show("Try again from Beginning", "Aerotriangulation", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                iCond = -1;
                return;
            }
            FileStream fs3 = new FileStream(aeroStrip, FileMode.Open, FileAccess.Read);
            BinaryReader br3 = new BinaryReader(fs3);
            try
            {
                // Per strip this reads the number of models and an Int64 camera value. A read
                // failure here is only logged: iCond is not set and al keeps whatever count was
                // read.
                al = br3.ReadInt32();
                for (a = 1; a <= al; a++)
                {
                    kModelStrip[a] = br3.ReadInt32();
                    numCamera[a] = br3.ReadInt64();
                }
            }
            catch (Exception e4)
            {
                System.Console.WriteLine("The Read operation failed as expected.");
            }
            finally
            {
                fs3.Close();
                br3.Close();
            }


            if (!File.Exists(frelOrient))
            {
                MessageBox.Show("Try again from Beginning", "Aerotriangulation", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                iCond = -1;
                return;
            }

            // p counts models across all strips and n counts points across all models, so modLeft,
            // modRight, modPoint and the point arrays become flat lists in file order.
            n=p = 0;
            FileStream fs4 = new FileStream(frelOrient, FileMode.Open, FileAccess.Read);
            BinaryReader br4 = new BinaryReader(fs4);
            try
            {
                for (ad = 1; ad <= al; ad++)
                {
                    ai = kModelStrip[ad];
                    for (h = 1; h <= ai; h++)
                    {
                        p++;
                        numModel[h] = br4.ReadInt64();
                        // af and ag are the photo numbers of the model's left and right images;
                        // they are matched against numPhoto during intersection. The orientation
                        // doubles read into temporaries here, and the three skipped values, are
                        // not kept.
                        af = br4.ReadInt32();
                        ag = br4.ReadInt32();
                        e1Foto = br4.ReadDouble();
                        e3Foto = br4.ReadDouble();
                        r1 = br4.ReadDouble();
                        r2 = br4.ReadDouble();
                        r3 = br4.ReadDouble();
                        br4.ReadDouble();
                        br4.ReadDouble();
                        br4.ReadDouble();
                        xoFoto = br4.ReadDouble();
                        yoFoto = br4.ReadDouble();
                        ae = br4.ReadInt32();
                        modLeft[p] = af;
                        modRight[p] = ag;
                        modPoint[p] = ae;
                        for (a = 1; a <= ae; a++)
                        {
                            s1 = br4.ReadString();
                            xLeftPnt = br4.ReadDouble(); yLeftPnt = br4.ReadDouble();
                            xRightPnt = br4.ReadDouble(); yRightPnt = br4.ReadDouble();
                            n++;
                            strName = s1;
                            pntName[n] = strName;
                            xLeft[n] = xLeftPnt;
                            yLeft[n] = yLeftPnt;
                            xRight[n] = xRightPnt;
                            yRight[n] = yRightPnt;
                        }
                    }
                }

              }
            catch (Exception e5)
            {
                System.Console.WriteLine("The Read operation failed as expected.");
                iCond = -1;
                return;
            }
            finally
            {
                fs4.Close();
                br4.Close();
            }

            // This converts per-model point counts into inclusive index ranges in the flat point
            // arrays. For example, modPoint 5, 7, 4 gives ranges 1–5, 6–12 and 13–16.
            kp1Foto[1] = 1;
            kp2Foto[1] = modPoint[1];
            if (p > 1)
                for (a = 2; a <= p; a++)
                {
                    kp1Foto[a] = kp2Foto[a - 1] + 1;
                    kp2Foto[a] = kp2Foto[a - 1] + modPoint[a];
                }
            // sumMax starts above any realistic score, so the first pass whose score is below it
            // is saved.
            sumMax = 9.9999999E+06;
            // Each pass resects every photo, intersects every model and scores the result. The
            // break below fires at pass 298 at the latest, so no more than 298 passes run.
            for (aa = 1; aa <= 300; aa++)
            {
                for (h = 1; h <= ak; h++)
                {
                    // moveX and moveY stay 0 unless a mirror is chosen for this photo; aj is 1 for
                    // the normal axis order and 2 once X and Y are swapped.
                    moveX = moveY = 0;
                    aj = 1;
                    c = k1Photo[h];
                    d = k2Photo[h];
                    i = numPhoto[h];
                    focus = focPhoto[h];
                    xoFoto = xoPhoto[h];
                    yoFoto = yoPhoto[h];
                    e1Foto = e1Photo[h];
                    e2Foto = e2Photo[h];
                    e3Foto = e3Photo[h];
                    xsFoto = xsPhoto[h];
                    ysFoto = ysPhoto[h];
                    zsFoto = zsPhoto[h];
                    k = 0;
                    // This pairs each measurement on photo h with the first block point of the
                    // same name. k is the number of pairs in the xFin/xFoto working arrays, and
                    // unmatched measurements are dropped.
                    for (a = c; a <= d; a++)
                        for (b = 1; b <= ah; b++)
                        {
                            if (namePhoto[a] == nameBlock[b])
                            {
                                k = k + 1;
                                nameFin[k] = namePhoto[a];
                                xFin[k] = xBlock[b];
                                yFin[k] = yBlock[b];
                                zFin[k] = zBlock[b];
                                xFoto[k] = xPhoto[a];
                                yFoto[k] = yPhoto[a];
                                break;
                            }

                        }
                    // Control values replace block values by name: plan coordinates when X or Y is
                    // nonzero, height when Z is nonzero. A height-only control point therefore
                    // keeps its block X and Y.
                    for (a = 1; a <= k; a++)
                        for (b = 1; b <= e; b++)
                        {
                            if (nameFin[a] == geoName[b])
                            {
                                if (GeoX[b] != 0 || GeoY[b] != 0)
                                {
                                    xFin[a] = GeoX[b];
                                    yFin[a] = GeoY[b];
                                }
                                if (GeoZ[b] != 0)
                                    zFin[a] = GeoZ[b];
                                break;
                            }
                        }

                    // The photo x range is split into thirds to pick a left band and a right band
                    // of points. The 0.1 margin lets the extreme points pass the strict
                    // comparisons. For example, with xFoto from -90 to 90, difx is 60, the left
                    // band is (-90.1, -30) and the right band is (30, 90.1).
                    xMinFoto = 999999.9; xMaxFoto = -9.9999999E+06;
                    for (a = 1; a <= k; a++)
                    {
                        if (xFoto[a] < xMinFoto) xMinFoto = xFoto[a];
                        if (xFoto[a] > xMaxFoto) xMaxFoto = xFoto[a];
                    }

                    difx = (xMaxFoto - xMinFoto) / 3;
                    xLeftFoto = xMinFoto - 0.1; xLeftMod = xMinFoto + difx; xRightFoto = xMaxFoto - difx; xRightMod = xMaxFoto + 0.1;
                    ab = ac = 0;
                    for (a = 1; a <= k; a++) 
                    {
                        if (xFoto[a] > xLeftFoto && xFoto[a] < xLeftMod)
                        {
                            ab = ab + 1;
                            xAdd[ab] = xFin[a];
                            yAdd[ab] = yFin[a];
                            xlBlock[ab] = xFoto[a];
                            ylBlock[ab] = yFoto[a];
                        }
                        if (xFoto[a] > xRightFoto && xFoto[a] < xRightMod)
                        {
                            ac = ac + 1;
                            xRes[ac] = xFin[a];
                            yRes[ac] = yFin[a];
                            xrBlock[ac] = xFoto[a];
                            yrBlock[ac] = yFoto[a];
                        }
                    }
                    yMinFoto = 9.9999999E+06; yMaxFoto = -9.9999999E+06;
                    x00 = x10 = y00 = y10 = difx = dify = dis1 = 0;

                    // In each band, the points with the lowest and highest photo y give a ground
                    // vector (difx, dify) and a photo-y span dis1. At least two band points are
                    // needed; otherwise all these values stay 0.
                    if (ab > 1)
                    {
                        for (a = 1; a <= ab; a++)
                        {
                            if (ylBlock[a] < yMinFoto)
                            {
                                yMinFoto = ylBlock[a]; x10 = xAdd[a]; y10 = yAdd[a];
                            }
                            if (ylBlock[a] > yMaxFoto)
                            {
                                yMaxFoto = ylBlock[a]; x00 = xAdd[a]; y00 = yAdd[a];
                            }

                        }
                        difx = x00 - x10;
                        dify = y00 - y10; dis1 = yMaxFoto - yMinFoto;
                    }
                    // The same search on the right band gives difx1, dify1 and the span dis2.
                    yMinFoto = 9.9999999E+06; yMaxFoto = -9.9999999E+06;
                    x01 = x11 = y01 = y11 = difx1 = dify1 = dis2 = 0;
                    if (ac > 1)
                    {
                        for (a = 1; a <= ac; a++)
                        {
                            if (yrBlock[a] < yMinFoto)
                            {
                                yMinFoto = yrBlock[a]; x11 = xRes[a]; y11 = yRes[a];
                            }
                            if (yrBlock[a] > yMaxFoto)
                            { yMaxFoto = yrBlock[a]; x01 = xRes[a]; y01 = yRes[a]; }
                        }
                        difx1 = x01 - x11;
                        dify1 = y01 - y11; dis2 = yMaxFoto - yMinFoto;
                    }

                    // If, in both bands, moving up the photo y axis moves mostly along ground X,
                    // the photo is turned relative to the ground frame. Ground X and Y are then
                    // swapped for all points and for the centre, and aj = 2 records this. Example:
                    // difx 50, dify 5 and difx1 48, dify1 -3 cause a swap.
                    if (Math.Abs(difx) > Math.Abs(dify) && Math.Abs(difx1) > Math.Abs(dify1))
                    {
                        aj = 2;
                        for (a = 1; a <= k; a++)
                        {
                            xo = xFin[a];
                            xFin[a] = yFin[a];
                            yFin[a] = xo;
                        }
                        xo = xsFoto;
                        xsFoto = ysFoto;
                        ysFoto = xo;
                    }

                    // The bands are rebuilt so that the band vectors used below reflect the
                    // swapped ground coordinates; the photo coordinates, and so the band
                    // membership, do not change.
                    xMinFoto = 999999.9; xMaxFoto = -9.9999999E+06;
                    for (a = 1; a <= k; a++)
                    {
                        if (xFoto[a] < xMinFoto) xMinFoto = xFoto[a];
                        if (xFoto[a] > xMaxFoto) xMaxFoto = xFoto[a];
                    }
                    difx = (xMaxFoto - xMinFoto) / 3;
                    xLeftFoto = xMinFoto - 0.1; xLeftMod = xMinFoto + difx; xRightFoto = xMaxFoto - difx; xRightMod = xMaxFoto + 0.1;
                    ab = ac = 0;
                    for (a = 1; a <= k; a++)
                    {
                        if (xFoto[a] > xLeftFoto && xFoto[a] < xLeftMod)
                        {
                            ab = ab + 1;
                            xAdd[ab] = xFin[a]; yAdd[ab] = yFin[a];
                            xlBlock[ab] = xFoto[a]; ylBlock[ab] = yFoto[a];
                        }
                        if (xFoto[a] > xRightFoto && xFoto[a] < xRightMod)
                        {
                            ac = ac + 1;
                            xRes[ac] = xFin[a]; yRes[ac] = yFin[a];
                            xrBlock[ac] = xFoto[a]; yrBlock[ac] = yFoto[a];
                        }
                    }
                    yMinFoto = 9.9999999E+06; yMaxFoto = -9.9999999E+06;
                    x00 = x10 = y00 = y10 = difx = dify = dis1 = 0;
                    if (ab > 1)
                    {
                        for (a = 1; a <= ab; a++)
                        {
                            if (ylBlock[a] < yMinFoto)
                            {
                                yMinFoto = ylBlock[a]; x10 = xAdd[a]; y10 = yAdd[a];
                            }
                            if (ylBlock[a] > yMaxFoto)
                            {
                                yMaxFoto = ylBlock[a]; x00 = xAdd[a]; y00 = yAdd[a];
                            }
                        }
                        difx = x00 - x10; dify = y00 - y10; dis1 = yMaxFoto - yMinFoto;
                    }
                    yMinFoto = 9.9999999E+06; yMaxFoto = -9.9999999E+06;
                    x01 = x11 = y01 = y11 = difx1 = dify1 = dis2 = 0;
                    if (ac > 1)
                    {
                        for (a = 1; a <= ac; a++)
                        {
                            if (yrBlock[a] < yMinFoto)
                            {
                                yMinFoto = yrBlock[a]; x11 = xRes[a]; y11 = yRes[a];
                            }
                            if (yrBlock[a] > yMaxFoto)
                            {
                                yMaxFoto = yrBlock[a]; x01 = xRes[a]; y01 = yRes[a];
                            }
                        }
                        difx1 = x01 - x11; dify1 = y01 - y11; dis2 = yMaxFoto - yMinFoto;
                    }


                    // The band with the longer photo-y span decides the mirroring. If its dominant
                    // ground component runs backwards, that axis is reflected about the projection
                    // centre. xlBlock serves as scratch: moveX = 1000 and xFin = 1030 give -970 +
                    // ... i.e. 1000 - 30 = 970.
                    if (dis1 >= dis2)
                    {
                        if (Math.Abs(difx) > Math.Abs(dify))
                        {
                            if (difx < 0)
                            {
                                moveX = xsFoto;
                                for (a = 1; a <= k; a++)
                                    xlBlock[a] = xFin[a] - moveX;
                                for (a = 1; a <= k; a++)
                                    xFin[a] = moveX - xlBlock[a];
                            }
                            // The other axis is mirrored only when both the lowest-y and the
                            // highest-y points decrease from the left band to the right band.
                            dif1 = y11 - y10; dif2 = y01 - y00;
                            if (dif1 < 0 && dif2 < 0)
                            {
                                moveY = ysFoto;
                                for (a = 1; a <= k; a++)
                                    ylBlock[a] = yFin[a] - moveY;
                                for (a = 1; a <= k; a++)
                                    yFin[a] = moveY - ylBlock[a];
                            }
                        }
                        // With Y dominant, the same tests run with the axes exchanged. An exact
                        // tie between |difx| and |dify| triggers neither branch.
                        if (Math.Abs(dify) > Math.Abs(difx))
                        {
                            if (dify < 0)
                            {
                                moveY = ysFoto;
                                for (a = 1; a <= k; a++)
                                    ylBlock[a] = yFin[a] - moveY;
                                for (a = 1; a <= k; a++)
                                    yFin[a] = moveY - ylBlock[a];
                            }
                            dif1 = x11 - x10; dif2 = x01 - x00;
                            if (dif1 < 0 && dif2 < 0)
                            {
                                moveX = xsFoto;
                                for (a = 1; a <= k; a++)
                                    xlBlock[a] = xFin[a] - moveX;
                                for (a = 1; a <= k; a++)
                                    xFin[a] = moveX - xlBlock[a];
                            }
                        }
                    }
                    // The same decision is made from the right band when its photo-y span is
                    // longer.
                    if (dis1 < dis2)
                    {
                        if (Math.Abs(difx1) > Math.Abs(dify1))
                        {
                            if (difx1 < 0)
                            {
                                moveX = xsFoto;
                                for (a = 1; a <= k; a++)
                                    xlBlock[a] = xFin[a] - moveX;
                                for (a = 1; a <= k; a++)
                                    xFin[a] = moveX - xlBlock[a];
                            }
                            dif1 = y11 - y10; dif2 = y01 - y00;
                            if (dif1 < 0 && dif2 < 0)
                            {
                                moveY = ysFoto;
                                for (a = 1; a <= k; a++)
                                    ylBlock[a] = yFin[a] - moveY;
                                for (a = 1; a <= k; a++)
                                    yFin[a] = moveY - ylBlock[a];
                            }
                        }
                        if (Math.Abs(dify1) > Math.Abs(difx1))
                        {
                            if (dify1 < 0)
                            {
                                moveY = ysFoto;
                                for (a = 1; a <= k; a++)
                                    ylBlock[a] = yFin[a] - moveY;
                                for (a = 1; a <= k; a++)
                                    yFin[a] = moveY - ylBlock[a];
                            }
                            dif1 = x11 - x10; dif2 = x01 - x00;
                            if (dif1 < 0 && dif2 < 0)
                            {
                                moveX = xsFoto;
                                for (a = 1; a <= k; a++)
                                    xlBlock[a] = xFin[a] - moveX;
                                for (a = 1; a <= k; a++)
                                    xFin[a] = moveX - xlBlock[a];
                            }
                        }
                    }

                    // The mirror centres and the axis variant are kept per photo because the
                    // intersection phase must put model coordinates into the same frame.
                    xMovePhoto[h] = moveX;
                    yMovePhoto[h] = moveY;
                    iVariantPhoto[h] = aj;
                    // moveX was copied from xsFoto, so reflecting the centre about itself keeps
                    // it: xsFoto = moveX = 500 gives difx 0 and 500 again.
                    if (moveX != 0) { difx = xsFoto - moveX; xsFoto = moveX - difx; }
                    if (moveY != 0) { dify = ysFoto - moveY; ysFoto = moveY - dify; }
                    System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

                    // Given the focal length, the k ground/photo pairs and the current angles and
                    // centre as starting values, this returns three angles in p1–p3 and the centre
                    // in p4–p6. These are in the swapped and mirrored working frame.
                    MiningGeometry.InverseResection(focus, k, ref xFin, ref yFin, ref zFin,
                                          xFoto, yFoto, ref e1Foto, ref e2Foto, ref e3Foto,
                                          ref xsFoto, ref ysFoto, ref zsFoto,
                                          out p1, out p2, out p3, out p4, out p5, out p6, out m);

                    // An all-zero centre is taken as a failed solution. The method aborts, and the
                    // files keep the last best pass.
                    if (p4 == 0 && p5 == 0 && p6 == 0)
                    { iCond = -1; return; }

                    // Undoing the mirror and then the swap returns the stored centre to the ground
                    // frame; the angles are stored as solved.
                    if (moveX != 0) { difx = p4 - moveX; p4 = moveX - difx; }
                    if (moveY != 0) { dify = p5 - moveY; p5 = moveY - dify; }
                    xsPhoto[h] = p4; ysPhoto[h] = p5;
                    if (aj == 2) { xsPhoto[h] = p5; ysPhoto[h] = p4; }
                    zsPhoto[h] = p6;
                    focPhoto[h] = focus; xoPhoto[h] = xoFoto; yoPhoto[h] = yoFoto;
                    e1Photo[h] = p1; e2Photo[h] = p2; e3Photo[h] = p3;
                    // The projection centre is also a block point, named by the negated photo
                    // number (photo 12 is "-12"). Its coordinates are refreshed in whichever axis
                    // order lies nearer the previous position.
                    n = -i; strName = Convert.ToString(n);
                    for (b = 1; b <= ah; b++)
                    {
                        if (strName == nameBlock[b])
                        {
                            difx = xBlock[b] - p4; dify = yBlock[b] - p5;
                            dis1 = Math.Sqrt((difx * difx) + (dify * dify));
                            difx = xBlock[b] - p5; dify = yBlock[b] - p4;
                            dis2 = Math.Sqrt((difx * difx) + (dify * dify));
                            xBlock[b] = p4; yBlock[b] = p5;
                            if (dis2 < dis1)
                            {
                                xBlock[b] = p5; yBlock[b] = p4;
                            }
                            zBlock[b] = p6;
                            break;
                        }
                    }
                }
                // Phase two intersects every model; n restarts and counts the points written into
                // the flat xBase list.
                n = 0;
                for (h = 1; h <= p; h++)
                {
                    // The model's points are copied into the band arrays, which are reused here as
                    // left and right image coordinate buffers.
                    c = kp1Foto[h];
                    d = kp2Foto[h];
                    ae = 0;
                    for (a = c; a <= d; a++)
                    {
                        ae = ae + 1;
                        blockName[ae] = pntName[a];
                        xlBlock[ae] = xLeft[a];
                        ylBlock[ae] = yLeft[a];
                        xrBlock[ae] = xRight[a];
                        yrBlock[ae] = yRight[a];
                    }
                    af = modLeft[h];
                    ag = modRight[h];

                    // This looks up the left photo's centre and angles, back in the working frame
                    // when aj is 2. moveX, moveY and aj are assigned before the match test, so
                    // they hold the matched photo's values, or the last photo's values if none
                    // matches.
                    for (r = 1; r <= ak; r++)
                    {
                        i = numPhoto[r];
                        moveX = xMovePhoto[r];
                        moveY = yMovePhoto[r];
                        aj = iVariantPhoto[r];
                        if (af == i)
                        {
                            x1 = xsPhoto[r]; y1 = ysPhoto[r];
                            if (aj == 2)
                            { y1 = xsPhoto[r]; x1 = ysPhoto[r]; }
                            focus = focPhoto[r]; xoFoto = xoPhoto[r]; yoFoto = yoPhoto[r];
                            z1 = zsPhoto[r];
                            e1Foto = e1Photo[r]; e2Foto = e2Photo[r]; e3Foto = e3Photo[r];

                            break;
                        }
                    }
                    // The right photo is put in the frame of the left photo's aj, and its focus
                    // and principal point overwrite the left photo's values.
                    for (r = 1; r <= ak; r++)
                    {
                        i = numPhoto[r];
                        if (ag == i)
                        {
                            x2 = xsPhoto[r]; y2 = ysPhoto[r];
                            if (aj == 2) { y2 = xsPhoto[r]; x2 = ysPhoto[r]; }
                            focus = focPhoto[r]; xoFoto = xoPhoto[r]; yoFoto = yoPhoto[r];
                            z2 = zsPhoto[r];
                            r1 = e1Photo[r]; r2 = e2Photo[r]; r3 = e3Photo[r];
                            break;
                        }
                    }
                    // Both centres are reflected about the left photo's mirror centres, e.g. moveX
                    // 1000 and x2 1040 give 960.
                    if (moveX != 0)
                    {
                        difx = x1 - moveX; x1 = moveX - difx;
                        difx = x2 - moveX; x2 = moveX - difx;
                    }
                    if (moveY != 0)
                    {
                        dify = y1 - moveY; y1 = moveY - dify;
                        dify = y2 - moveY; y2 = moveY - dify;

                    }
                    System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
                    // This intersects the ae point pairs from the two oriented photos and writes
                    // their ground coordinates into xFin, yFin and zFin.
                    MiningGeometry.DirectResection(
                        focus,
                        x1, y1, z1,
                        e1Foto, e2Foto, e3Foto,
                        x2, y2, z2,
                        r1, r2, r3,
                        ae,
                        xlBlock, ylBlock, xrBlock, yrBlock,
                        ref xFin, ref yFin, ref zFin);
                    // The results are mirrored back, using xAdd and yAdd as scratch, before the
                    // swap is undone below.
                    if (moveX != 0)
                    {
                        for (a = 1; a <= ae; a++)
                            xAdd[a] = xFin[a] - moveX;
                        for (a = 1; a <= ae; a++)
                            xFin[a] = moveX - xAdd[a];
                    }
                    if (moveY != 0)
                    {
                        for (a = 1; a <= ae; a++)
                            yAdd[a] = yFin[a] - moveY;
                        for (a = 1; a <= ae; a++)
                            yFin[a] = moveY - yAdd[a];
                    }
                    // Points are appended per model in ground axis order, so a point seen in
                    // several models appears several times in the list.
                    for (a = 1; a <= ae; a++)
                    {
                        n++;
                        fotoName[n] = blockName[a];
                        xBase[n] = xFin[a];
                        yBase[n] = yFin[a];
                        if (aj == 2) { xBase[n] = yFin[a]; yBase[n] = xFin[a]; }
                        zBase[n] = zFin[a];
                    }
                }
                // The n model points go in; the q points returned in nameFin/xFin/yFin/zFin then
                // overwrite block coordinates by name. If q is 0 the method returns with iCond
                // still 0.
                MiningGeometry.MiddleCoord(n, ref fotoName, ref xBase, ref yBase, ref zBase,
                    out q, ref nameFin, ref xFin, ref yFin, ref zFin, ref DifCounts);
                if (q == 0) { return; }
                for (a = 1; a <= ah; a++)
                    for (b = 1; b <= q; b++)
                    {
                        if (nameBlock[a] == nameFin[b])
                        {
                            xBlock[a] = xFin[b]; yBlock[a] = yFin[b];
                            zBlock[a] = zFin[b];
                            break;
                        }
                    }
                // This compares control points with block points. The count comes back in x, and
                // the per-point values in xFin/yFin/zFin are summed as absolute values to score
                // the pass.
                MiningGeometry.DifCoord(e, geoName, GeoX, GeoY, GeoZ,
                                            ah, nameBlock, xBlock, yBlock, zBlock,
                                            out x, ref tmpName1, ref xFin, ref yFin, ref zFin, ref sBase);
                if (x == 0) { return; }
                difx = dify = ldz = 0;
                if (x > 0)
                    for (a = 1; a <= x; a++)
                    {
                        difx = difx + Math.Abs(xFin[a]);
                        dify = dify + Math.Abs(yFin[a]);
                        ldz = ldz + Math.Abs(zFin[a]);
                    }
                // Example with numXYZ 2 and values (0.3, -0.2, 5) and (-0.1, 0.4, -2): the score
                // is 0.3 + 0.2 + 0.1 + 0.4 = 1.0, and Z is ignored.
                if (numXYZ == 1) sumCount = difx + dify + ldz;
                if (numXYZ == 2) sumCount = difx + dify;
                if (numXYZ == 3) sumCount = ldz;
                // Only a strict improvement saves; a tie keeps the earlier pass. j records which
                // pass was best.
                if (sumMax > sumCount)
                {
                    sumMax = sumCount;
                    j = aa;
                    if (File.Exists(fileAdd))
                        File.Delete(fileAdd);
                    // The snapshot is a count plus name and X, Y, Z per point, with no bounding
                    // box, unlike aeroBlock.
                    FileStream fsb1 = new FileStream(fileAdd, FileMode.CreateNew);
                    BinaryWriter br = new BinaryWriter(fsb1);
                    br.Write(ah);
                    for (a = 1; a <= ah; a++)
                    {
                        br.Write(nameBlock[a]);
                        br.Write(xBlock[a]);
                        br.Write(yBlock[a]);
                        br.Write(zBlock[a]);
                    }
                    br.Close();
                    fsb1.Close();

                    if (File.Exists(aerialPhoto))
                        File.Delete(aerialPhoto);
                    // The photo file is rewritten in the layout it was read in, carrying the new
                    // centres, angles, axis variants and mirror centres of the best pass so far.
                    FileStream fsb5 = new FileStream(aerialPhoto, FileMode.CreateNew);
                    BinaryWriter br5 = new BinaryWriter(fsb5);
                    br5.Write(ak);
                    for (h = 1; h <= ak; h++)
                    {
                        br5.Write(numPhoto[h]);
                        br5.Write(ktPhoto[h]);
                        br5.Write(k1Photo[h]);
                        br5.Write(k2Photo[h]);
                        br5.Write(focPhoto[h]);
                        br5.Write(xoPhoto[h]);
                        br5.Write(yoPhoto[h]);
                        br5.Write(xsPhoto[h]);
                        br5.Write(ysPhoto[h]);
                        br5.Write(zsPhoto[h]);
                        br5.Write(e1Photo[h]);
                        br5.Write(e2Photo[h]);
                        br5.Write(e3Photo[h]);
                        br5.Write(iVariantPhoto[h]);
                        br5.Write(xMovePhoto[h]);
                        br5.Write(yMovePhoto[h]);
                        c = k1Photo[h];
                        d = k2Photo[h];
                        for (a = c; a <= d; a++)
                        {
                            br5.Write(namePhoto[a]);
                            br5.Write(xPhoto[a]);
                            br5.Write(yPhoto[a]);
                        }
                    }
                    br5.Close();
                    fsb5.Close();
                }
                // The loop stops once the score is under 0.001, or at pass 298.
                if (sumCount < 0.001 || aa==298)
                    break;
            }
            // numApprox stays 0 if no pass scored below the initial sumMax.
            numApprox = j;
            // The best pass's block is reloaded into the Fin arrays. If the file is missing, q and
            // the Fin arrays keep the last MiddleCoord result; a read failure is only logged.
            if (File.Exists(fileAdd))
            {
                FileStream fs6 = new FileStream(fileAdd, FileMode.Open, FileAccess.Read);
                BinaryReader br6 = new BinaryReader(fs6);
                try {

                    q = br6.ReadInt32();
                    for (a = 1; a <= q; a++)
                    {
                        nameFin[a] = br6.ReadString();
                        xFin[a] = br6.ReadDouble();
                        yFin[a] = br6.ReadDouble();
                        zFin[a] = br6.ReadDouble();
                    }

                }
                catch (Exception e6)
                {
                    System.Console.WriteLine("The Read operation failed as expected.");
                }
                finally
                {
                    fs6.Close();
                    br6.Close();
                }

            }

            // Polynom runs with mode 1 and then mode 3 on the reloaded block. Control data goes in
            // by value; the block, photo angle and centre arrays go in by ref, so either call can
            // update them.
            MiningGeometry.Polynom(1, e, geoName, GeoX, GeoY, GeoZ,
                            q, ref nameFin, ref xFin, ref yFin, ref zFin,
                            ref e1Photo, ref e2Photo, ref e3Photo,
                            ref xBase, ref yBase, ref zBase,
                            ref xsPhoto, ref ysPhoto, ref zsPhoto,
                            ref xAdd, ref yAdd);

            MiningGeometry.Polynom(3, e, geoName, GeoX, GeoY, GeoZ,
                            q, ref nameFin, ref xFin, ref yFin, ref zFin,
                            ref e1Photo, ref e2Photo, ref e3Photo,
                            ref xBase, ref yBase, ref zBase,
                            ref xsPhoto, ref ysPhoto, ref zsPhoto,
                            ref xAdd, ref yAdd);

            // The adjusted block is scored against control again. The count w and the per-point
            // values in xBase/yBase/zBase are written to difTarget below.
            MiningGeometry.DifCoord(e, geoName, GeoX, GeoY, GeoZ, q, nameFin, xFin, yFin, zFin,
                                out w, ref tmpName, ref xBase, ref yBase, ref zBase, ref sBase);
            
            if (w == 0) return;
            difx = dify = ldz = 0;
            if (w > 0)
                for (a = 1; a <= w; a++)
                {
                    difx = difx + Math.Abs(xBase[a]);
                    dify = dify + Math.Abs(yBase[a]);
                    ldz = ldz + Math.Abs(zBase[a]);
                }
            // An exact fit is bumped to 0.0001 per axis so that this mode's tolerance stays
            // nonzero and is not skipped by the selection below.
            if(difx==0 && dify==0 && ldz==0)
            {
                difx = 0.0001;dify = 0.0001;ldz=0.0001;
            }
            // Each axis's mean absolute value goes into the slot for this mode. Example: w 4 with
            // X values summing to 1.2 gives ToleranceDx 0.3.
            if (numXYZ == 1)
            {
                ToleranceDx[3] = difx / w;
                ToleranceDy[3] = dify / w;
                ToleranceDz[3] = ldz / w;
            }
            if (numXYZ == 2)
            {
                ToleranceDx[4] = difx / w;
                ToleranceDy[4] = dify / w;
                ToleranceDz[4] = ldz / w;
            }
            if (numXYZ == 3)
            {
                ToleranceDx[5] = difx / w;
                ToleranceDy[5] = dify / w;
                ToleranceDz[5] = ldz / w;
            }
            // Each slot's three mean residuals are combined into one length. For example, (0.3,
            // 0.4, 1.2) gives 1.3. Slots 1 and 2 are read here as they stand in the fields.
            sumTol[1] = Math.Sqrt(ToleranceDx[1] * ToleranceDx[1] + ToleranceDy[1] * ToleranceDy[1] + ToleranceDz[1] * ToleranceDz[1]);
            sumTol[2] = Math.Sqrt(ToleranceDx[2] * ToleranceDx[2] + ToleranceDy[2] * ToleranceDy[2] + ToleranceDz[2] * ToleranceDz[2]);
            sumTol[3] = Math.Sqrt(ToleranceDx[3] * ToleranceDx[3] + ToleranceDy[3] * ToleranceDy[3] + ToleranceDz[3] * ToleranceDz[3]);
            sumTol[4] = Math.Sqrt(ToleranceDx[4] * ToleranceDx[4] + ToleranceDy[4] * ToleranceDy[4] + ToleranceDz[4] * ToleranceDz[4]);
            sumTol[5] = Math.Sqrt(ToleranceDx[5] * ToleranceDx[5] + ToleranceDy[5] * ToleranceDy[5] + ToleranceDz[5] * ToleranceDz[5]);
            aa = 0;
            sumCount = 9.9999999E+06;
            // This picks the slot with the smallest nonzero length; on a tie the lower slot wins.
            for (a = 1; a <= 5; a++)
            {
                if (sumTol[a] != 0 && sumTol[a] < sumCount)
                {
                    sumCount = sumTol[a];
                    aa = a;
                }
            }

            // Results are written only when this run's own slot (3, 4 or 5) is the best of all
            // five.
            k = 0;
            if (numXYZ == 1 && aa == 3) k = 1;
            if (numXYZ == 2 && aa == 4) k = 2;
            if (numXYZ == 3 && aa == 5) k = 3;
            if (k > 0)
            {
                if (File.Exists(difTarget))
                    File.Delete(difTarget);
                // Layout is an Int32 count, then per point a name and X, Y, Z doubles taken from
                // the last DifCoord.
                FileStream fs7 = new FileStream(difTarget, FileMode.CreateNew);
                BinaryWriter br7 = new BinaryWriter(fs7);
                br7.Write(w);
                for (a = 1; a <= w; a++)
                {
                    br7.Write(tmpName[a]);
                    br7.Write(xBase[a]);
                    br7.Write(yBase[a]);
                    br7.Write(zBase[a]);
                }
                br7.Close();
                fs7.Close();

                // The bounding box is recomputed from the final q points so that aeroBlock is
                // rewritten in the layout read at the start. This lets a later run begin from the
                // refined coordinates.
                xmin = 9.9999999E+06; ymin = 9.9999999E+06; zmin = 9.9999999E+06;
                xmax = -9.9999999E+06; ymax = -9.9999999E+06; zmax = -9.9999999E+06;
                for (a = 1; a <= q; a++)
                {
                    if (xFin[a] < xmin) xmin = xFin[a];
                    if (xFin[a] > xmax) xmax = xFin[a];
                    if (yFin[a] < ymin) ymin = yFin[a];
                    if (yFin[a] > ymax) ymax = yFin[a];
                    if (zFin[a] < zmin) zmin = zFin[a];
                    if (zFin[a] > zmax) zmax = zFin[a];
                }
                if (File.Exists(aeroBlock))
                    File.Delete(aeroBlock);
                FileStream fs10 = new FileStream(aeroBlock, FileMode.CreateNew);
                BinaryWriter br10 = new BinaryWriter(fs10);
                br10.Write(xmin);
                br10.Write(ymin);
                br10.Write(xmax);
                br10.Write(ymax);
                br10.Write(zmin);
                br10.Write(zmax);
                br10.Write(q);
                for (a = 1; a <= q; a++)
                {
                    br10.Write(nameFin[a]);
                    br10.Write(xFin[a]);
                    br10.Write(yFin[a]);
                    br10.Write(zFin[a]);
                }
                br10.Close();
                fs10.Close();

            }
        }

    }
}
