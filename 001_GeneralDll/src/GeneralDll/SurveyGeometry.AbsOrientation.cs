/*
 * Fits photogrammetric model or photo point coordinates to ground control points and then refines
 * the fit. AbsOrient and ModOrient each try four ways of swapping x and y, on the control side and
 * on the point side. For each way they orient the points with GeoOrient or ModelOrient and store
 * the result as a block in the Fin arrays. When all four are done, the winning block is moved to
 * the front. GeoOrient runs TransItems, AbsItems and AbsOrient2 in that order to build and apply a
 * scaled rotation; Polynom corrects each axis with first- or second-degree polynomials, and
 * RelItems, ModelIndepend, Factors and Parallax work on image pairs. All arrays are used from
 * index 1, so element 0 is never touched by the loops.
 */
using System;

namespace GeneralDll
{
    public partial class SurveyGeometry
    {
        /// <summary>
        /// Orients the kPnt points to the kGeo control points under four axis-swap variants and
        /// returns the best one in the Fin arrays, with kFin entries. Points are matched to control
        /// points by exact name equality. The Foto arrays are scratch space that every variant
        /// overwrites. The Fin arrays must hold four blocks of kPnt entries, at indices 1 to
        /// 4*kPnt, because every variant is stored before the choice is made.
        /// </summary>
        public static void AbsOrient(int kGeo,string[] nameGeo,double[]  xGeo,double[] yGeo,double[] zGeo,int kPnt,string[] namePnt,double[] xPnt,
           double[] yPnt,double[] zPnt,ref string[] dopName, ref double[] xDop,ref double[] yDop,
           ref string[] fotoName,ref double[] xFoto,ref double[] yFoto, ref double[] zFoto,
           out int kFin, ref string[] nameFin, ref double[]  xFin,ref double[]  yFin,ref double[] zFin )
        {
            int   i, j, variant, count, first, last, bestSwap, bestVariant, pos;
            // swapMode, planErr, heightErr and total are indexed by variant 1 to 4; slot 0 and the
            // slots above 4 stay unused.
            int[] swapMode = new int[10];
            int[] blockStart = new int[10];
            int[] blockEnd = new int[10];
            double metric, metricSwapped;
            double[] total = new double[10];
            double[] planErr = new double[10];
            double[] heightErr = new double[10];
            count = 0;
            bestVariant = 0;
            kFin = 0;
            bestSwap = 0;
            double dx, dy, dz, planSum, heightSum;
            // size starts far above any real length and is handed by reference to the array
            // helpers. It is reset before each group, so the check after a group reflects only
            // that group's arrays.
            int size = 999999;
            stringArray(nameGeo, ref size); doubleArray(xGeo, ref size); doubleArray(yGeo, ref size); doubleArray(zGeo, ref size);
            // When a size check fails, a message box is shown and the method returns with kFin
            // still 0 and the Fin arrays unchanged.
            if (kGeo > size)
            {
                System.Windows.Forms.MessageBox.Show("Index array AbsOrient");
                return;
            }
            size = 999999;
            stringArray(namePnt, ref size); doubleArray(xPnt, ref size); doubleArray(yPnt, ref size); doubleArray(zPnt, ref size);
            if (kPnt > size)
            {
                System.Windows.Forms.MessageBox.Show("Index array AbsOrient");
                return;
            }
            size = 999999;
            stringArray(fotoName, ref size); doubleArray(xFoto, ref size); doubleArray(yFoto, ref size); doubleArray(zFoto, ref size);
            // The Foto arrays are checked against kPnt because each variant copies the kPnt input
            // points into them.
            if (kPnt > size)
            {
                System.Windows.Forms.MessageBox.Show("Index array AbsOrient");
                return;
            }
            size = 999999;
            stringArray(dopName, ref size); doubleArray(xDop, ref size); doubleArray(yDop, ref size);
            // The Dop arrays are passed to GeoOrient on every variant and are held to the same
            // kPnt bound.
            if (kPnt > size)
            {
                System.Windows.Forms.MessageBox.Show("Index array AbsOrient");
                return;
            }
            size = 999999;
            // The Fin arrays are not compared against kPnt here; the bound is checked entry by
            // entry as variants are appended below.
            stringArray(nameFin, ref size); doubleArray(xFin, ref size); doubleArray(yFin, ref size); doubleArray(zFin, ref size);
            pos = 0;
            // Passes 1 to 4 each orient a fresh copy of the points. Pass 5 orients nothing and
            // only picks the winner from the four recorded error sums.
            for (variant = 1; variant <= 5; variant++)
            {
                if (variant == 5)
                {
                    // A variant's score is its plan residual plus its height residual. The
                    // comparison is strict, so a tie keeps the lower-numbered variant: totals 4.1,
                    // 3.2, 3.2, 7.0 pick variant 2.
                    total[1] = planErr[1] + heightErr[1];
                    total[2] = planErr[2] + heightErr[2];
                    total[3] = planErr[3] + heightErr[3];
                    total[4] = planErr[4] + heightErr[4];
                    metric = 9.9999999E+06;
                    for (i = 1; i <= 4; i++)
                    {
                        if (total[i] < metric)
                        {
                            metric = total[i];
                            bestSwap = swapMode[i];
                            bestVariant = i;
                        }
                    }

                    break;
                }

                // The Foto arrays are reloaded from the input on each pass because GeoOrient
                // transforms them in place; without this, one variant's output would feed the
                // next.
                count = kPnt;
                for (i = 1; i <= kPnt; i++)
                {
                    fotoName[i] = namePnt[i];
                    xFoto[i] = xPnt[i];
                    yFoto[i] = yPnt[i];
                    zFoto[i] = zPnt[i];
                }

                // Variant 1 uses both systems as given. Variant 2 exchanges the control x and y.
                // Variant 3 exchanges the point x and y by passing yFoto where xFoto is expected.
                // Variant 4 exchanges both.
                if (variant == 1)
                    GeoOrient(kGeo, nameGeo, xGeo, yGeo, zGeo, count,
                        ref fotoName, ref xFoto, ref yFoto, ref zFoto, ref dopName, ref xDop, ref yDop);
                if (variant == 2)
                    GeoOrient(kGeo, nameGeo, yGeo, xGeo, zGeo, count,
                        ref fotoName, ref xFoto, ref yFoto, ref zFoto, ref dopName, ref xDop, ref yDop);
                if (variant == 3)
                    GeoOrient(kGeo, nameGeo, xGeo, yGeo, zGeo, count, ref fotoName,
                        ref yFoto, ref xFoto, ref zFoto, ref dopName, ref xDop, ref yDop);
                if (variant == 4)
                    GeoOrient(kGeo, nameGeo, yGeo, xGeo, zGeo, count, ref fotoName,
                        ref yFoto, ref xFoto, ref zFoto, ref dopName, ref xDop, ref yDop);

                // Appends this variant's transformed points as the next block of the Fin arrays,
                // so variant v fills positions (v-1)*count+1 to v*count; pos is not reset between
                // variants.
                for (i = 1; i <= count; i++)
                {
                    pos = pos + 1;
                    if (pos > size)
                    {
                        System.Windows.Forms.MessageBox.Show("Index array AbsOrient");
                        return;
                    }
                    nameFin[pos] = fotoName[i];
                    xFin[pos] = xFoto[i];
                    yFin[pos] = yFoto[i];
                    zFin[pos] = zFoto[i];
                }

                // metric sums the planar distances from each matched point to its control point as
                // stored. metricSwapped does the same with the point's x and y exchanged. The
                // smaller of the two shows which axis assignment this variant actually produced.
                metric = 0;
                metricSwapped = 0;
                for (i = 1; i <= kGeo; i++)
                {
                    for (j = 1; j <= count; j++)
                    {
                        if (nameGeo[i] == fotoName[j])
                        {
                            // A control point whose x and y are both zero has no plan position and
                            // is skipped. The break also ends the search for that control name, so
                            // only the first point with a matching name is ever used.
                            if (xGeo[i] == 0 && yGeo[i] == 0) break;

                            dx = xFoto[j] - xGeo[i];
                            dy = yFoto[j] - yGeo[i];
                            metric = metric + Math.Sqrt((dx * dx) + (dy * dy));
                            dx = yFoto[j] - xGeo[i];
                            dy = xFoto[j] - yGeo[i];
                            metricSwapped = metricSwapped + Math.Sqrt((dx * dx) + (dy * dy));
                            break;
                        }
                    }
                }

                // Residual sums are taken in whichever axis assignment matched better. When metric
                // and metricSwapped are exactly equal, neither branch runs and planSum stays 0 for
                // this variant.
                planSum = 0;
                heightSum = 0;
                for (i = 1; i <= kGeo; i++)
                {
                    for (j = 1; j <= count; j++)
                    {
                        if (nameGeo[i] == fotoName[j])
                        {
                            if (xGeo[i] != 0 || yGeo[i] != 0)
                            {
                                if (metric < metricSwapped)
                                {
                                    dx = xFoto[j] - xGeo[i];
                                    dy = yFoto[j] - yGeo[i];
                                    planSum = planSum + Math.Sqrt((dx * dx) + (dy * dy));
                                }

                                if (metricSwapped < metric)
                                {
                                    dx = yFoto[j] - xGeo[i];
                                    dy = xFoto[j] - yGeo[i];
                                    planSum = planSum + Math.Sqrt((dx * dx) + (dy * dy));
                                }
                            }

                            // The height residual uses only control points with a nonzero z, so a
                            // point without plan coordinates can still contribute its height.
                            // Math.Sqrt(dz*dz) is the absolute height difference.
                            if (zGeo[i] == 0) break;

                            dz = zFoto[j] - zGeo[i];
                            heightSum = heightSum + Math.Sqrt(dz * dz);
                            break;
                        }
                    }
                }

                planErr[variant] = planSum;
                heightErr[variant] = heightSum;
                // swapMode 1 means this variant's x and y line up with the control as stored; 2
                // means they line up only after exchanging them. The compaction below reads this
                // to decide whether to exchange them.
                swapMode[variant] = 1;
                if (metricSwapped < metric)
                    swapMode[variant] = 2;
            }

            // Rebuilds the block boundaries used when the variants were stored; with count 10 the
            // blocks are 1-10, 11-20, 21-30 and 31-40.
            blockStart[1] = 1;
            blockEnd[1] = count;
            for (i = 2; i <= 4; i++)
            {
                blockStart[i] = blockEnd[i - 1] + 1;
                blockEnd[i] = blockEnd[i - 1] + count;
            }
            first = blockStart[bestVariant];
            last = blockEnd[bestVariant];

            pos = 0;
            // Moves the winning block to positions 1..count. Since pos never exceeds i, each
            // source entry is read before its slot can be overwritten. In swap mode 2, x and y are
            // exchanged through a temporary, so the final coordinates follow the control's axis
            // order even when pos equals i.
            for (i = first; i <= last; i++)
            {
                pos = pos + 1;
                nameFin[pos] = nameFin[i];
                if (bestSwap == 1)
                {
                    xFin[pos] = xFin[i];
                    yFin[pos] = yFin[i];
                }

                if (bestSwap == 2)
                {
                    dy = yFin[i];
                    yFin[pos] = xFin[i];
                    xFin[pos] = dy;
                }

                zFin[pos] = zFin[i];
            }

            // kFin ends equal to the number of entries copied from the chosen block.
            kFin = pos;
        }

        /// <summary>
        /// Applies polynomial corrections to the oriented Fin coordinates against the control
        /// points. iParam 1 corrects x and then y; iParam 3 corrects z. Each axis is fitted at
        /// degree 1 and at degree 2, and the degree-2 result is kept only if its sum of absolute
        /// residuals at control points is strictly smaller. The Dop arrays hold a working copy of
        /// the coordinates, and xyzCenter fills the Fot, dDop and Add arrays used as fitting input.
        /// Any other iParam leaves the Fin coordinates unchanged.
        /// </summary>
        public static void Polynom(int iParam, int kGeo,string[] nameGeo, double[] xGeo,double[]  yGeo,double[]  zGeo,int kFin,ref string[] nameFin,
            ref double[]  xFin,ref  double[] yFin,ref double[]  zFin,ref double[] xFot,ref  double[] yFot,ref double[] zFot,
            ref double[]  dxDop,ref  double[] dyDop,ref  double[] dzDop,ref double[]  xDop,ref  double[] yDop, ref double[] zDop,
            ref double[]  xAdd,ref  double[]  yAdd)
        {
            int i, j, coefCount, degree, planCount, heightCount;
            double[] coef = new double[10];
            double xCenter, yCenter, zCenter, diffX, errX1, errX2, diffY, errY1, errY2, diffZ, errZ1, errZ2;
            int size = 999999;
            // There are two separate bounds: the control arrays are checked against kGeo, and
            // every per-point and working array against kFin.
            stringArray(nameGeo, ref size); doubleArray(xGeo, ref size); doubleArray(yGeo, ref size); doubleArray(zGeo, ref size);
            if (kGeo > size)
            {
                System.Windows.Forms.MessageBox.Show("Index array Polynom");
                return;
            }
            size = 999999;
            stringArray(nameFin, ref size); doubleArray(xFin, ref size); doubleArray(yFin, ref size); doubleArray(zFin, ref size);
            doubleArray(xFot, ref size); doubleArray(yFot, ref size); doubleArray(zFot, ref size);
            doubleArray(xDop, ref size); doubleArray(yDop, ref size); doubleArray(zDop, ref size);
            doubleArray(dxDop, ref size); doubleArray(dyDop, ref size); doubleArray(dzDop, ref size);
            doubleArray(xAdd, ref size); doubleArray(yAdd, ref size);
            if (kFin > size)
            {
                System.Windows.Forms.MessageBox.Show("Index array Polynom");
                return;
            }
            // Takes a snapshot of the uncorrected coordinates. The degree-1 fit writes into the
            // Fin arrays and the degree-2 fit into this copy, so both start from the same input.
            for (j = 1; j <= kFin; j++)
            {
                xDop[j] = xFin[j]; yDop[j] = yFin[j]; zDop[j] = zFin[j];
            }

            if (iParam == 1)
            {
                // xyzCenter returns planCount, the centre values and the fitting inputs used
                // below. Subtracting the centres from xFot and yFot makes the fit work on centred
                // coordinates.
                xyzCenter(kGeo, nameGeo, xGeo, yGeo, zGeo, kFin,ref nameFin, ref xFin, ref yFin, ref zFin,
                    out planCount, out xCenter, out yCenter, ref xFot, ref yFot, ref dxDop, ref dyDop,
                    out heightCount, out zCenter, ref xAdd, ref yAdd, ref zFot,  ref dzDop);
                for (i = 1; i <= planCount; i++)
                {
                    xFot[i] = xFot[i] - xCenter;
                    yFot[i] = yFot[i] - yCenter;
                }

                degree = 1;
                // Fits dxDop over the centred positions at degree 1. PolyCoor then applies the fit
                // to axis 1 (x) of all kFin points, with xCenter given as the centre for that
                // axis.
                PolyFact(planCount, xFot, yFot, dxDop, out coefCount, ref coef, degree);
                PolyCoor(kFin, 1, ref xFin, ref yFin,ref zFin, xCenter, yCenter, xCenter, coefCount, coef, degree);
                // errX1 is the sum of |x - xGeo| over matched control points. Here a control point
                // is skipped if either plan coordinate is zero, whereas AbsOrient skips it only
                // when both are zero.
                errX1 = 0;
                for (i = 1; i <= kGeo; i++)
                {
                    for (j = 1; j <= kFin; j++)
                    {
                        if (nameGeo[i] == nameFin[j])
                        {
                            if (xGeo[i] == 0 || yGeo[i] == 0) break;

                            diffX = xFin[j] - xGeo[i];
                            errX1 = errX1 + Math.Abs(diffX);
                            break;
                        }
                    }
                }

                // The fitting inputs are rebuilt from the untouched copy because the first fit has
                // already changed xFin; otherwise the degree-2 fit would be made against corrected
                // coordinates.
                xyzCenter(kGeo, nameGeo, xGeo, yGeo, zGeo, kFin, ref nameFin, ref xDop, ref yDop,ref zDop,
                    out planCount, out xCenter, out yCenter, ref xFot, ref yFot, ref dxDop,ref dyDop,
                    out heightCount, out zCenter, ref xAdd,  ref yAdd, ref zFot, ref dzDop);
                for (i = 1; i <= planCount; i++)
                {
                    xFot[i] = xFot[i] - xCenter;
                    yFot[i] = yFot[i] - yCenter;
                }

                degree = 2;
                PolyFact(planCount, xFot, yFot, dxDop, out coefCount, ref coef, degree);
                PolyCoor(kFin, 1, ref xDop, ref yDop,ref zDop, xCenter, yCenter, xCenter, coefCount, coef, degree);
                errX2 = 0;
                for (i = 1; i <= kGeo; i++)
                {
                    for (j = 1; j <= kFin; j++)
                    {
                        if (nameGeo[i] == nameFin[j])
                        {
                            if (xGeo[i] == 0 || yGeo[i] == 0) break;

                            diffX = xDop[j] - xGeo[i];
                            errX2 = errX2 + Math.Abs(diffX);
                            break;
                        }
                    }
                }

                // The comparison is strict, so on equal error the degree-1 result stays. Example:
                // errX1 = 0.84 and errX2 = 0.61 copies all three Dop arrays into Fin.
                if (errX2 < errX1)
                {
                    for (j = 1; j <= kFin; j++)
                    {
                        xFin[j] = xDop[j]; yFin[j] = yDop[j];zFin[j] = zDop[j];
                    }
                }

                // Resynchronises the copy with whichever x result won, so both y fits start from
                // the x-corrected coordinates.
                for (j = 1; j <= kFin; j++)
                {
                    xDop[j] = xFin[j]; yDop[j] = yFin[j]; zDop[j] = zFin[j];
                }

                // The y pass repeats the x pass, fitting dyDop instead, applying it to axis 2 with
                // yCenter, and scoring by |y - yGeo|.
                xyzCenter(kGeo, nameGeo, xGeo, yGeo, zGeo, kFin, ref nameFin,ref xFin, ref yFin, ref zFin,
                    out planCount, out xCenter, out yCenter, ref xFot, ref yFot, ref dxDop, ref dyDop,
                    out heightCount, out zCenter, ref xAdd,ref yAdd, ref zFot, ref dzDop);
                for (i = 1; i <= planCount; i++)
                {
                    xFot[i] = xFot[i] - xCenter;
                    yFot[i] = yFot[i] - yCenter;
                }

                degree = 1;
                PolyFact(planCount, xFot, yFot, dyDop, out coefCount, ref coef, degree);
                PolyCoor(kFin, 2, ref xFin, ref yFin,ref zFin, xCenter, yCenter, yCenter, coefCount, coef, degree);
                errY1 = 0;
                for (i = 1; i <= kGeo; i++)
                {
                    for (j = 1; j <= kFin; j++)
                    {
                        if (nameGeo[i] == nameFin[j])
                        {
                            if (xGeo[i] == 0 || yGeo[i] == 0) break;

                            diffY = yFin[j] - yGeo[i];
                            errY1 = errY1 + Math.Abs(diffY);
                            break;
                        }
                    }
                }

                xyzCenter(kGeo, nameGeo, xGeo, yGeo, zGeo, kFin, ref nameFin, ref xDop, ref yDop,ref zDop,
                    out planCount, out xCenter, out yCenter, ref xFot, ref yFot, ref dxDop,ref dyDop,
                    out heightCount, out zCenter, ref xAdd,ref yAdd, ref zFot, ref dzDop);
                for (i = 1; i <= planCount; i++)
                {
                    xFot[i] = xFot[i] - xCenter;
                    yFot[i] = yFot[i] - yCenter;
                }

                degree = 2;
                PolyFact(planCount, xFot, yFot, dyDop, out coefCount, ref coef, degree);
                PolyCoor(kFin, 2, ref xDop, ref yDop,ref zDop, xCenter, yCenter, yCenter, coefCount, coef, degree);
                errY2 = 0;
                for (i = 1; i <= kGeo; i++)
                {
                    for (j = 1; j <= kFin; j++)
                    {
                        if (nameGeo[i] == nameFin[j])
                        {
                            if (xGeo[i] == 0 || yGeo[i] == 0) break;

                            diffY = yDop[j] - yGeo[i];
                            errY2 = errY2 + Math.Abs(diffY);
                            break;
                        }
                    }
                }

                if (errY2 < errY1)
                {
                    for (j = 1; j <= kFin; j++)
                    {
                        xFin[j] = xDop[j]; yFin[j] = yDop[j]; zFin[j] = zDop[j];
                    }
                }
            }

            // Refreshes the copy again so the two height fits start from the same plan-corrected
            // coordinates.
            for (j = 1; j <= kFin; j++)
            {
                xDop[j] = xFin[j];yDop[j] = yFin[j];zDop[j] = zFin[j];
            }

            // The height correction fits dzDop over xAdd and yAdd for heightCount pairs, centred
            // with the same plan centres. Only control points with a nonzero z are scored.
            if (iParam == 3)
            {
                xyzCenter(kGeo, nameGeo, xGeo, yGeo, zGeo, kFin,ref nameFin,ref xFin,ref yFin, ref zFin,
                    out planCount, out xCenter, out yCenter, ref xFot, ref yFot, ref dxDop, ref dyDop,
                    out heightCount, out zCenter, ref xAdd, ref yAdd, ref zFot, ref dzDop);
                degree = 1;
                for (i = 1; i <= heightCount; i++)
                {
                    xAdd[i] = xAdd[i] - xCenter;yAdd[i] = yAdd[i] - yCenter;
                }

                PolyFact(heightCount, xAdd, yAdd, dzDop, out coefCount, ref coef, degree);
                PolyCoor(kFin, 3, ref xFin, ref yFin, ref zFin, xCenter, yCenter, zCenter, coefCount, coef, degree);
                errZ1 = 0;
                for (i = 1; i <= kGeo; i++)
                {
                    for (j = 1; j <= kFin; j++)
                    {
                        if (nameGeo[i] == nameFin[j])
                        {
                            if (zGeo[i] == 0) break;

                            diffZ = zFin[j] - zGeo[i];
                            errZ1 = errZ1 + Math.Abs(diffZ);
                            break;
                        }
                    }
                }

                xyzCenter(kGeo, nameGeo, xGeo, yGeo, zGeo, kFin,ref nameFin, ref xDop,ref yDop,ref zDop,
                    out planCount, out xCenter, out yCenter, ref xFot, ref yFot, ref dxDop, ref dyDop,
                    out heightCount, out zCenter, ref xAdd,ref yAdd, ref zFot, ref dzDop);
                for (i = 1; i <= heightCount; i++)
                {
                    xAdd[i] = xAdd[i] - xCenter; yAdd[i] = yAdd[i] - yCenter;
                }

                degree = 2;
                PolyFact(heightCount, xAdd, yAdd, dzDop, out coefCount, ref coef, degree);
                PolyCoor(kFin, 3, ref xDop,ref yDop,ref zDop, xCenter, yCenter, zCenter, coefCount, coef, degree);
                errZ2 = 0;
                for (i = 1; i <= kGeo; i++)
                {
                    for (j = 1; j <= kFin; j++)
                    {
                        if (nameGeo[i] == nameFin[j])
                        {
                            if (zGeo[i] == 0) break;

                            diffZ = zDop[j] - zGeo[i];
                            errZ2 = errZ2 + Math.Abs(diffZ);
                            break;
                        }
                    }
                }

                // As for x and y, the quadratic result replaces the linear one only when the total
                // |z - zGeo| is strictly smaller.
                if (errZ2 < errZ1)
                {
                    for (j = 1; j <= kFin; j++)
                    {
                        xFin[j] = xDop[j]; yFin[j] = yDop[j];zFin[j] = zDop[j];
                    }
                }
            }
        }

        /// <summary>
        /// Solves for five orientation angles of an image pair by iterated least squares on the
        /// coplanarity condition. The left image's second angle is held at zero, so e1 and e3 vary
        /// on the left and e4, e5 and e6 on the right. The ref angles supply the starting values
        /// and receive the result. At most 10 iterations run, stopping early once every correction
        /// is at most 0.00003.
        /// </summary>
        public static void RelItems(int k,double[]  x1,double[]  y1, double[]  x2, double[]  y2, double fk,
            ref double e1, ref double e4, ref double e5,  ref double e3, ref double e6)
        {
            int i, iter, bigCount;
            // pivotRow, pivotCol and normal are work arrays for Minv. normal holds a 5 by 5 matrix
            // stored flat in entries 1 to 25.
            int[] pivotRow = new int[15];
            int[] pivotCol = new int[15];
            double[] row = new double[15];
            double[] normal = new double[125];
            double[] rhs = new double[15];
            double l11, l12, l13;
            double fixedAngle = 0;
            for (iter = 1; iter <= 10; iter++)
            {
                // rhs and normal are cleared on each pass because FormMatrix is called once per
                // point into the same arrays, building up this iteration's normal equations.
                for (i = 1; i <= 5; i++)
                {
                    rhs[i] = 0;
                }

                for (i = 1; i <= 25; i++)
                {
                    normal[i] = 0;
                }

                // The rotation matrices are recomputed on every iteration because the angles
                // change after each solve.
                DirCosin(e1, fixedAngle, e3, out l11, out l12, out l13, out var l21, out var l22,
                    out var l23, out var l31, out var l32, out var l33);
                DirCosin(e4, e5, e6, out var r11, out var r12, out var r13, out var r21,
                    out var r22, out var r23, out var r31, out var r32, out var r33);
                for (i = 1; i <= k; i++)
                {
                    // Each image point (x, y, -fk) is rotated into model space: (u1, v1, w1) is
                    // the left ray and (u2, v2, w2) the right ray.
                    var u1 = (l11 * x1[i]) + (l12 * y1[i]) - (l13 * fk);
                    var v1 = (l21 * x1[i]) + (l22 * y1[i]) - (l23 * fk);
                    var w1 = (l31 * x1[i]) + (l32 * y1[i]) - (l33 * fk);
                    var u2 = (r11 * x2[i]) + (r12 * y2[i]) - (r13 * fk);
                    var v2 = (r21 * x2[i]) + (r22 * y2[i]) - (r23 * fk);
                    var w2 = (r31 * x2[i]) + (r32 * y2[i]) - (r33 * fk);
                    // t1 to t7 are intermediate terms of the misclosure's derivatives. row[1] to
                    // row[5] are ordered e1, e4, e5, e3, e6 to match the updates made after the
                    // solve.
                    var t1 = (l22 * x1[i]) - (l21 * y1[i]);
                    var t2 = (l32 * x1[i]) - (l31 * y1[i]);
                    var t3 = (r22 * x2[i]) - (r21 * y2[i]);
                    var t4 = (r32 * x2[i]) - (r31 * y2[i]);
                    var t5 = v2 * Math.Cos(e4);
                    var t6 = (x2[i] * Math.Sin(e6)) - (y2[i] * Math.Cos(e6));
                    var t7 = (r23 * t6) + (fk * Math.Cos(e5));
                    row[1] = -u1 * v2;
                    row[2] = u2 * v1;
                    row[3] = (v1 * t5) - (w1 * t7);
                    row[4] = (t1 * w2) - (t2 * v2);
                    row[5] = (t4 * v1) - (w1 * t3);
                    // The misclosure v1*w2 - v2*w1 is zero when the two rays and a base along x
                    // lie in one plane. FormMatrix adds this point's row and misclosure into
                    // normal and rhs.
                    var misclosure = (v1 * w2) - (v2 * w1);
                    FormMatrix(row,ref normal, misclosure,ref rhs, 5, 1);
                }

                // The right-hand side is negated so that the product below gives corrections that
                // reduce the misclosures.
                for (i = 1; i <= 5; i++)
                {
                    row[i] = -rhs[i];
                }

                // Minv replaces normal with its inverse. Gmprd then multiplies the inverse
                // by the negated right-hand side, leaving the five corrections in rhs.
                Minv(ref normal, 5, out double determinant,ref pivotRow,ref pivotCol);
                Gmprd(normal,row,ref rhs, 5, 5, 1);
                e1 = e1 + rhs[1];
                e4 = e4 + rhs[2];
                e5 = e5 + rhs[3];
                e3 = e3 + rhs[4];
                e6 = e6 + rhs[5];
                // bigCount only flags whether any correction exceeded the threshold, and the loop
                // breaks at the first one that does. Example: corrections 0.00001, -0.00002,
                // 0.00001, 0 and 0.00002 give bigCount 0 and end the iteration.
                bigCount = 0;
                for (i = 1; i <= 5; i++)
                {
                    var correction = rhs[i];
                    if (Math.Abs(correction) > 0.00003)
                    {
                        bigCount = bigCount + 1;
                        break;
                    }
                }

                if (bigCount == 0) return;
            }
        }

         /// <summary>
         /// Finds the entry of remPar with the largest magnitude and adds it, sign included, to the
         /// same entry of y2. Example: remPar 0.2, -0.5, 0.3 selects index 2 and changes y2[2] by
         /// -0.5. Ties keep the earlier index, and if every entry is zero or kt is below 1, nothing
         /// changes.
         /// </summary>
         public static void Parallax(int kt, double[] remPar, ref double[] y2)
        {
            int i, maxIndex;
            double maxValue;
            maxValue = 0;
            maxIndex = 0;
            for (i = 1; i <= kt; i++)
            {
                if (Math.Abs(remPar[i]) > Math.Abs(maxValue))
                {
                    maxIndex = i;
                    maxValue = remPar[i];
                }
            }

            if (maxIndex == 0)
            {
                return;
            }

            y2[maxIndex] = y2[maxIndex] + maxValue;
        }

        /// <summary>
        /// Multiplies the rotation from e1, e2, e3 with the vectors (f1,f2,f3), (f4,f5,f6) and
        /// (f7,f8,f9), writing the results to r1 in triples. It then applies the transpose of the
        /// rotation from e4, e5, e6 to each triple to get r2. Both arrays need entries up to index
        /// 9.
        /// </summary>
        public static void Factors(double e1, double e2,double e3, double e4,
            double e5,double e6,double f1,double f2,double f3, double f4,double f5,double f6,double f7,double f8,double f9,
            ref double[] r1, ref double[] r2)
        {
            double m11, m12, m13, m21, m22, m23, m31, m32, m33;
            DirCosin(e1, e2, e3, out m11, out m12, out m13, out m21, out m22, out m23, out m31, out m32, out m33);
            r1[1] = (f1 * m11) + (f2 * m12) + (f3 * m13);
            r1[2] = (f1 * m21) + (f2 * m22) + (f3 * m23);
            r1[3] = (f1 * m31) + (f2 * m32) + (f3 * m33);
            r1[4] = (f4 * m11) + (f5 * m12) + (f6 * m13);
            r1[5] = (f4 * m21) + (f5 * m22) + (f6 * m23);
            r1[6] = (f4 * m31) + (f5 * m32) + (f6 * m33);
            r1[7] = (f7 * m11) + (f8 * m12) + (f9 * m13);
            r1[8] = (f7 * m21) + (f8 * m22) + (f9 * m23);
            r1[9] = (f7 * m31) + (f8 * m32) + (f9 * m33);
            DirCosin(e4, e5, e6, out m11, out m12, out m13, out m21, out m22, out m23, out m31, out m32, out m33);
            // The second matrix is read by columns (m11, m21, m31 make the first row of the
            // product), which is multiplication by its transpose.
            r2[1] = (m11 * r1[1]) + (m21 * r1[2]) + (m31 * r1[3]);
            r2[2] = (m12 * r1[1]) + (m22 * r1[2]) + (m32 * r1[3]);
            r2[3] = (m13 * r1[1]) + (m23 * r1[2])+ (m33 * r1[3]);
            r2[4] = (m11 * r1[4]) + (m21 * r1[5])+(m31 * r1[6]);
            r2[5] = (m12 * r1[4])+(m22 * r1[5])+(m32 * r1[6]);
            r2[6] = (m13 * r1[4]) + (m23 * r1[5]) + (m33 * r1[6]);
            r2[7] = (m11 * r1[7]) + (m21 * r1[8])+(m31*r1[9]);
            r2[8] = (m12 * r1[7])+(m22 * r1[8])+(m32 * r1[9]);
            r2[9] = (m13 * r1[7]) + (m23 * r1[8]) + (m33 * r1[9]);
        }

        /// <summary>
        /// Computes model coordinates for kq point pairs by intersecting the rays from a left and a
        /// right image. The images are separated by the base bas along x and share the focal length
        /// fk. Angles e1 to e3 orient the left image and e4 to e6 the right.
        /// </summary>
        public static
            void ModelIndepend(double fk, double bas, double e1, double e2,double e3,double e4,double e5,
            double e6,int kq,double[] xl, double[]yl, double[]xp, double[] yp, ref double[] xPhot, 
            ref double[] yPhot, ref double[] zPhot)
        {
            double l11, l12, l13, l21, l22, l23, l31, l32, l33;
            double r11, r12, r13, r21, r22, r23, r31, r32, r33;
            double leftX, leftY, rightX, denom;
            int size = 999999;
            doubleArray(xl, ref size); doubleArray(yl, ref size);
            doubleArray(xp, ref size); doubleArray(yp, ref size);
            doubleArray(xPhot, ref size); doubleArray(yPhot, ref size);
            doubleArray(zPhot, ref size);
            if (kq > size)
            {
                System.Windows.Forms.MessageBox.Show("Index array ModelIndepend");
                return;
            }
            DirCosin(e1, e2, e3, out l11, out l12, out l13, out l21, out l22,out l23, out l31, out l32, out l33);
            DirCosin(e4, e5, e6, out r11, out r12, out r13, out r21, out r22, out r23, out r31, out r32, out r33);
            for (int i = 1; i <= kq; i++)
            {
                // Each rotated ray is projected back onto a plane at distance fk: leftX = -fk*u/w,
                // and leftY likewise. For the right image only the x coordinate is needed.
                denom = (l31 * xl[i]) + (l32 * yl[i]) - (l33 * fk);
                leftX = (l11 * xl[i]) + (l12 * yl[i]) - (l13 * fk);
                leftX = -fk * leftX / denom;
                leftY = (l21 * xl[i]) + (l22 * yl[i]) - (l23 * fk);
                leftY = -fk * leftY / denom;
                denom = (r31 * xp[i]) + (r32 * yp[i]) - (r33 * fk);
                rightX = (r11 * xp[i]) + (r12 * yp[i]) - (r13 * fk);
                rightX = -fk * rightX / denom;
                // The x-parallax leftX - rightX sets the depth. Example: fk 100, bas 1, leftX 10
                // and rightX -10 give a parallax of 20, so X = 0.5 and Z = -5. A parallax or
                // denominator of zero yields infinity or NaN rather than an exception, because
                // these are double divisions.
                xPhot[i] = bas * leftX / (leftX - rightX);
                yPhot[i] = bas * leftY / (leftX - rightX);
                zPhot[i] = -bas * fk / (leftX - rightX);
            }
        }

        /// <summary>
        /// Runs the same four-variant search as AbsOrient, but orients with ModelOrient, which also
        /// returns a scale. The final block and axis order are not chosen by control residuals.
        /// They are chosen by how well the span between the two points with extreme input x,
        /// divided by that scale, reproduces the span of those points in the input.
        /// </summary>
        public static void ModOrient(int kGeo,string[] nameGeo, double[] xGeo, double []yGeo, double[] zGeo,
            int kPnt, string[] namePnt, double[] xPnt, double[] yPnt, double[] zPnt,ref string[] dopName,
            ref double[] xDop, ref double[] yDop, ref string[] fotoName, ref double[] xFoto, ref double[] yFoto,
            ref double[] zFoto, out int kFin, ref string[] nameFin, ref double[] xFin, ref double[] yFin, ref double[] zFin)
        {
            int i, j, variant, count, first, last, swap, bestMode, pos;
            int[] swapMode = new int[10];
            int[] blockStart = new int[10];
            int[] blockEnd = new int[10];
            double metric, metricSwapped;
            double[] total = new double[10];
            double[] planErr = new double[10];
            double[] heightErr = new double[10];
            double dx, dy, dz, planSum, heightSum;
            string minName = "";
            string maxName = "";
            double minX, minY, maxX, maxY, baseLength, scaledLength;
            double scale = 0;
            kFin = 0;
            count = 0;
            bestMode = 0;
            // minName and maxName are the points with the smallest and largest input x, and
            // baseLength is their x-distance in the input system. Because the comparisons are
            // strict, the first point found wins any tie.
            minX = 9.9999999E+06;
            maxX = -9.9999999E+06;
            minY = 0;
            maxY = 0;
            for (i = 1; i <= kPnt; i++)
            {
                if (xPnt[i] < minX)
                {
                    minName = namePnt[i];
                    minX = xPnt[i];
                    minY = yPnt[i];
                }

                if (xPnt[i] > maxX)
                {
                    maxName = namePnt[i];
                    maxX = xPnt[i];
                    maxY = yPnt[i];
                }
            }

            baseLength = maxX - minX;
            swap = 0;
            pos = 0;
            for (variant = 1; variant <= 5; variant++)
            {
                // This selection sets swap and bestMode, but the span search below replaces both
                // whenever it accepts a candidate.
                if (variant == 5)
                {
                    total[1] = heightErr[1] + planErr[1];
                    total[2] = heightErr[2] + planErr[2];
                    total[3] = heightErr[3] + planErr[3];
                    total[4] = heightErr[4] + planErr[4];
                    metric = 9.9999999E+06;
                    for (i = 1; i <= 4; i++)
                    {
                        if (total[i] < metric)
                        {
                            metric = total[i];
                            swap = swapMode[i];
                            bestMode = i;
                        }
                    }

                    break;
                }

                count = kPnt;
                for (i = 1; i <= kPnt; i++)
                {
                    fotoName[i] = namePnt[i];
                    xFoto[i] = xPnt[i];
                    yFoto[i] = yPnt[i];
                    zFoto[i] = zPnt[i];
                }

                // scale carries over from the previous call, so each check tests the most recent
                // ModelOrient result. A zero scale shows a message and returns with kFin 0.
                if (variant == 1)
                    ModelOrient(kGeo, nameGeo, xGeo, yGeo, zGeo, count, ref fotoName, ref xFoto, ref yFoto, ref zFoto,
                        ref dopName, ref xDop, ref yDop, out scale);
                if (scale == 0)
                {
                    System.Windows.Forms.MessageBox.Show("Index array ModOrient");
                    return;
                }
                if (variant == 2)
                    ModelOrient(kGeo, nameGeo, yGeo, xGeo, zGeo, count, ref fotoName, ref xFoto, ref yFoto, ref zFoto,
                        ref dopName, ref xDop, ref yDop, out scale);
                if (scale == 0)
                {
                    System.Windows.Forms.MessageBox.Show("Index array ModOrient");
                    return;
                }
                if (variant == 3)
                    ModelOrient(kGeo, nameGeo, xGeo, yGeo, zGeo, count, ref fotoName, ref yFoto, ref xFoto, ref zFoto,
                        ref dopName, ref xDop, ref yDop, out scale);
                if (scale == 0)
                {
                    System.Windows.Forms.MessageBox.Show("Index array ModOrient");
                    return;
                }
                if (variant == 4)
                    ModelOrient(kGeo, nameGeo, yGeo, xGeo, zGeo, count, ref fotoName, ref yFoto, ref xFoto, ref zFoto,
                        ref dopName, ref xDop, ref yDop, out scale);
                if (scale == 0)
                {
                    System.Windows.Forms.MessageBox.Show("Index array ModOrient");
                    return;
                }

                // The Fin arrays must hold 4*kPnt entries after index 0, one block per variant.
                for (i = 1; i <= count; i++)
                {
                    pos = pos + 1;
                    nameFin[pos] = fotoName[i];
                    xFin[pos] = xFoto[i];
                    yFin[pos] = yFoto[i];
                    zFin[pos] = zFoto[i];
                }

                metric = 0;
                metricSwapped = 0;
                for (i = 1; i <= kGeo; i++)
                {
                    for (j = 1; j <= count; j++)
                    {
                        if (nameGeo[i] == fotoName[j])
                        {
                            if (xGeo[i] == 0 && yGeo[i] == 0) break;

                            dx = xFoto[j] - xGeo[i];
                            dy = yFoto[j] - yGeo[i];
                            metric = metric + Math.Sqrt((dx * dx) + (dy * dy));
                            dx = yFoto[j] - xGeo[i];
                            dy = xFoto[j] - yGeo[i];
                            metricSwapped = metricSwapped + Math.Sqrt((dx * dx) + (dy * dy));
                            break;
                        }
                    }
                }

                planSum = 0;
                heightSum = 0;
                for (i = 1; i <= kGeo; i++)
                {
                    for (j = 1; j <= count; j++)
                    {
                        if (nameGeo[i] == fotoName[j])
                        {
                            if (xGeo[i] != 0 || yGeo[i] != 0)
                            {
                                if (metric < metricSwapped)
                                {
                                    dx = xFoto[j] - xGeo[i];
                                    dy = yFoto[j] - yGeo[i];
                                    planSum = planSum + Math.Sqrt((dx * dx) + (dy * dy));
                                }

                                if (metricSwapped < metric)
                                {
                                    dx = yFoto[j] - xGeo[i];
                                    dy = xFoto[j] - yGeo[i];
                                    planSum = planSum + Math.Sqrt((dx * dx) + (dy * dy));
                                }
                            }

                            if (zGeo[i] == 0) break;

                            dz = zFoto[j] - zGeo[i];
                            heightSum = heightSum + Math.Sqrt(dz * dz);
                            break;
                        }
                    }
                }

                planErr[variant] = planSum;
                heightErr[variant] = heightSum;
                swapMode[variant] = 1;
                if (metricSwapped < metric)
                    swapMode[variant] = 2;
            }

            blockStart[1] = 1;
            blockEnd[1] = count;
            for (i = 2; i <= 4; i++)
            {
                blockStart[i] = blockEnd[i - 1] + 1;
                blockEnd[i] = blockEnd[i - 1] + count;
            }
            // Tries every stored block with x and y taken as stored (mode 1) and exchanged (mode
            // 2), eight candidates in all. planSum and heightSum are reused here as the best
            // difference so far and the current span.
            int bestFirst = blockStart[bestMode], bestLast = blockEnd[bestMode];
            bestMode = swap;
            planSum = 9.999999E+06;
            for (int mode = 1; mode <= 2; mode++)
            {
                swap = mode;
                for (variant = 1; variant <= 4; variant++)
                {
                    first = blockStart[variant];
                    last = blockEnd[variant];
                    pos = 0;
                    for (i = first; i <= last; i++)
                    {
                        pos = pos + 1;
                        fotoName[pos] = nameFin[i];
                        if (swap == 1)
                        {
                            xFoto[pos] = xFin[i];
                            yFoto[pos] = yFin[i];
                        }

                        if (swap == 2)
                        {
                            xFoto[pos] = yFin[i];
                            yFoto[pos] = xFin[i];
                        }

                        zFoto[pos] = zFin[i];
                    }

                    // Finds the transformed positions of the two extreme points in this candidate.
                    // Candidates where their x order is reversed or equal are skipped.
                    for (i = 1; i <= pos; i++)
                    {
                        if (fotoName[i] == minName)
                        {
                            minX = xFoto[i];
                            minY = yFoto[i];
                        }

                        if (fotoName[i] == maxName)
                        {
                            maxX = xFoto[i];
                            maxY = yFoto[i];
                        }
                    }

                    if (minX >= maxX)
                        continue;

                    // The span is divided by the scale from the last ModelOrient call and compared
                    // with the input span as an absolute difference. Example: baseLength 120, span
                    // 600 and scale 5 give scaledLength 120 and a difference of 0; later
                    // candidates can at best tie, and a tie keeps the earlier candidate.
                    heightSum = maxX - minX;
                    scaledLength = heightSum / scale;
                    if (baseLength >= scaledLength)
                        heightSum = baseLength - scaledLength;
                    if (baseLength < scaledLength)
                        heightSum = scaledLength - baseLength;
                    if (planSum > heightSum)
                    {
                        planSum = heightSum;
                        bestFirst = first;
                        bestLast = last;
                        bestMode = swap;
                    }
                }
            }

            // Moves the chosen block to the front exactly as AbsOrient does, exchanging x and y
            // when mode 2 won.
            pos = 0;
            for (i = bestFirst; i <= bestLast; i++)
            {
                pos = pos + 1;
                nameFin[pos] = nameFin[i];
                if (bestMode == 1)
                {
                    xFin[pos] = xFin[i];
                    yFin[pos] = yFin[i];
                }

                if (bestMode == 2)
                {
                    dy = yFin[i];
                    yFin[pos] = xFin[i];
                    xFin[pos] = dy;
                }

                zFin[pos] = zFin[i];
            }

            kFin = pos;
        }

        /// <summary>
        /// Applies a similarity transform in place to kFot points. Each point has the centre (xof,
        /// yof, zof) subtracted, is multiplied by rcp, is rotated by e1, e2 and e3 through Trans,
        /// and then has (xo, yo, zo) added.
        /// </summary>
        public static void AbsOrient2(int kFot,ref double[] xFot,ref double[] yFot,ref double[] zFot,
            double xo, double yo,double zo,double xof,double yof,double zof,
            double rcp, double e1, double e2,double e3)
        {
            int i;
            double dx, dy, dz, rotY, rotX, rotZ;
            int size = 999999;
            doubleArray(xFot, ref size); doubleArray(yFot, ref size); doubleArray(zFot, ref size);
            if (kFot > size)
            {
                System.Windows.Forms.MessageBox.Show("Index array AbsOrient2");
                return;
            }
            for (i = 1; i <= kFot; i++)
            {
                dx = (xFot[i] - xof) * rcp;
                dy = (yFot[i] - yof) * rcp;
                dz = (zFot[i] - zof) * rcp;
                // Trans receives the y offset as its first input and x as its second, and its
                // first output becomes the new x. After the two reassignments below, xFot = rotX +
                // xo and yFot = rotY + yo.
                Trans(dy, dx, dz, e1, e2, e3, out rotX, out rotY, out rotZ);
                dx = rotY;
                dy = rotX;
                dz = rotZ;
                xFot[i] = dy + xo;
                yFot[i] = dx + yo;
                zFot[i] = dz + zo;
            }
        }

        /// <summary>
        /// Orients kFot photo points to the control points in three steps. TransItems fills
        /// items[1..3] and items[4..6] with the control-side and photo-side centres and items[7]
        /// with a scale estimate. AbsItems turns these into three angles, a shift and a scale.
        /// AbsOrient2 applies that transform in place to the Foto arrays, subtracting the
        /// photo-side centres and adding the shift.
        /// </summary>
        public static void GeoOrient(int kGeo, string[] nameGeo, double[] xGeo, double[] yGeo, double[] zGeo,
            int kFot, ref string[] fotoName, ref double[] xFoto, ref double[] yFoto, ref double[] zFoto,
            ref string[] dopName, ref double[] xDop, ref double[] yDop)
        {
            int commonCount;
            double scaleEstimate;
            double[] items = new double[10];
            TransItems(kGeo, nameGeo, xGeo, yGeo, zGeo, kFot, fotoName, xFoto, yFoto, zFoto,
                out commonCount,ref dopName, ref xDop, ref yDop, ref items);
            double xGeoCenter = items[1];
            double yGeoCenter = items[2];
            double zGeoCenter = items[3];
            double scale;
            double xFotoCenter = items[4];
            double yFotoCenter = items[5];
            double zFotoCenter = items[6];
            scaleEstimate = items[7];
            double angle1, angle2, angle3, xShift, yShift, zShift;
            AbsItems(kGeo, nameGeo, xGeo, yGeo, zGeo, kFot, fotoName, xFoto, yFoto, zFoto,
                scaleEstimate, xGeoCenter, yGeoCenter, zGeoCenter, xFotoCenter, yFotoCenter, zFotoCenter,
                out angle1, out angle2, out angle3, out xShift, out yShift, out zShift,out scale);
            AbsOrient2(kFot, ref xFoto, ref yFoto, ref zFoto, xShift, yShift, zShift,
                xFotoCenter, yFotoCenter, zFotoCenter, scale, angle1, angle2, angle3);
        }
    }
}
