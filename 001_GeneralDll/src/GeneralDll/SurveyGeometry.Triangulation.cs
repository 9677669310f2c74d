/*
 * Builds, outlines and reshapes a triangulated surface from survey points, using one-based arrays
 * in which each stored triangle takes four consecutive slots, the fourth repeating the first, so a
 * vertex count kTin means kTin / 4 triangles. BuildTriangulation grows triangles from the sides of
 * a sector toward the point that sees each side at the widest angle, filtering candidates with
 * CheckTriang, TinInTin, SelIntersect and the hull test in_out. BuildSidesFromTriangles turns
 * stored triangles back into boundary sides by keeping sides on or inside the hull and dropping
 * sides whose midpoints coincide. SidesGvul prunes dangling and duplicate sides, and MergeGvul
 * chains sides into closed polygons, calling SidesGvul between rounds. TriangleForm rewrites pairs
 * of neighbouring triangles in place, and everywhere two points closer than 0.003 count as the
 * same point.
 */
using System;
using System.Windows.Forms;

namespace GeneralDll
{
    public partial class SurveyGeometry
    {
        /// <summary>
        /// Every active sector side (ns nonzero) may become the base of one new triangle whose
        /// third vertex comes from xto/yto/zto. Accepted triangles are appended to xTin/yTin/zTin
        /// in four-slot groups from index 1, and kTin returns the vertex count. ns is consumed in
        /// place, so the caller's sector list has changed on return. xp1..yp2 need room for kSect
        /// entries plus two more for each triangle built.
        /// </summary>
        public static void BuildTriangulation
      (int kGvul, double[] xGvul, double[] yGvul,

       int kSect, int[] ns, double[] xs, double[] ys,
       double[] xs1, double[] ys1, double[] zs1,
       double[] xs2, double[] ys2, double[] zs2,

       int kto, double[] xto, double[] yto, double[] zto,

       out int kTin, double[] xTin, double[] yTin,
       double[] zTin,

       double[] xp1, double[] yp1, double[] xp2,
       double[] yp2,

       double[] xct, double[] yct
      )
        {
            // kGvul  - количество вершин в оболочке точек
            // xGvul  - абсциссы вершин в оболочке точек
            // yGvul  - ординаты вершины в оболочке точек
            //
            // kSect  - количество сторон сектора
            // ns     - номера сторон сектора
            // xs     - абсциссы середин сторон сектора
            // ys     - ординаты середин сторон сектора
            // xs1    - абсциссы начал сторон сектора
            // ys1    - ординаты начал сторон сектора
            // zs1    - высоты начал сторон сектора
            // xs2    - абсциссы концов сторон сектора
            // ys2    - ординаты концов сторон сектора
            // zs2    - высоты концов сторон сектора
            //
            // kto    - количество точек в исходной информации
            // xto    - абсциссы точек в исходной информации
            // yto    - ординаты точек в исходной информации
            // zto    - высоты точек в исходной информации
            //
            // kTin   - количество вершин в сформированных
            //          треугольниках МКЭ
            // xTin   - абсциссы вершин в сформированных
            //          треугольниках МКЭ
            // yTin   - ординаты вершин в сформированных
            //          треугольниках МКЭ
            // zTin   - высоты вершин в сформированных
            //          треугольниках МКЭ
            //
            // xp1, yp1, xp2, yp2 - массивы для текущих
            //                      координат сторон сектора
            //
            // xct,yct - массивы координат середин сторон
            //           сформированных треугольников

            double[] xac = new double[10];         // абсциссы вершин текущего
                                                   // треугольника
            double[] yac = new double[10];         // ординаты вершин текущего
                                                   // треугольника
            double[] zac = new double[10];         // высоты вершин текущего
                                                   // треугольника
            int n2;
            int iCond;
            int k;
            int kcand;
            int a2;
            int d;
            int j1;
            int j2;
            int j3;

            double s;
            double a3;
            double a4;
            double minAngle;
            double xtest;
            double ytest;
            double xaa;
            double yaa;
            double dist1;
            double dist2;

            double dj2;
            double dj3;
            double dj4;
            double el1;

            //
            // Вычисление количества построенных треугольников МКЭ.
            //
            kTin = 0;

            d = 0;

            //
            // Формирование массива координат сторон сектора
            //
            a2 = 0;
            // The sector sides fill the first kSect slots of xp1..yp2, and a2 marks the last used
            // slot, so sides of new triangles can be appended behind them and the whole list can
            // be passed to SelIntersect.
            for (j1 = 1; j1 <= kSect; j1++)
            {
                a2++;
                xp1[a2] = xs1[j1];
                yp1[a2] = ys1[j1];
                xp2[a2] = xs2[j1];
                yp2[a2] = ys2[j1];
            }
            // Формирование треугольников МКЭ из сторон сектора

            for (j1 = 1; j1 <= kSect; j1++)
            {
                // n2 counts triangles built in this pass. The pass loop runs at most kSect times
                // and ends early once a pass adds nothing.
                n2 = 0;
                // Each pass visits the sector sides in order. A side already used as a base, or
                // closed because a new triangle side covers it, has ns 0 and is skipped.
                for (j2 = 1; j2 <= kSect; j2++)
                {
                    // Переход к новой стороне сектора

                    if (ns[j2] != 0)
                    {
                        // Slots 1 and 2 of the work triangle hold the side's endpoints with their
                        // heights. Slot 3 will hold the chosen point and slot 4 a copy of slot 1.
                        xac[1] = xs1[j2];
                        yac[1] = ys1[j2];
                        zac[1] = zs1[j2];
                        xac[2] = xs2[j2];
                        yac[2] = ys2[j2];
                        zac[2] = zs2[j2];

                        //
                        // Формируется новый треугольник
                        //
                        dj2 = xac[2] - xac[1];
                        // el1 is the squared length of the base. It serves as the c² term of the
                        // law of cosines below.
                        dj3 = yac[2] - yac[1];
                        el1 = dj2 * dj2 + dj3 * dj3;
                        // minAngle holds the smallest cosine found so far. A cosine is never above
                        // 1, so a start near 1e7 lets the first valid candidate always replace it.
                        minAngle = 9.9999999e+6; // Начальное значение минимального
                                                 // косинуса угла при третьей вершине

                        kcand = 2;
                        // Each point is tried as the apex. A candidate is used only if it passes,
                        // in order: the flatness check, the hull test on the centroid, the overlap
                        // test against stored triangles, the crossing test against known sides,
                        // and a minimum distance of 0.003 from both base endpoints. Only then is
                        // its angle compared.
                        for (k = 0; k <= kto; k++)
                        {
                            // Проверка, не вырожден ли треугольник со стороной
                            // сектора и точкой (xto[k],yto[k])

                            CheckTriang(xac[1], yac[1], xac[2], yac[2], xto[k], yto[k], out iCond, out xaa);
                            // CheckTriang returns iCond 1 for a nearly flat triangle, and such a
                            // point is skipped.
                            if (iCond <= 0)
                            {
                                // The centroid stands for the whole triangle in the hull test.
                                xtest = (xac[1] + xac[2] + xto[k]) / 3.0;
                                ytest = (yac[1] + yac[2] + yto[k]) / 3.0;

                                // A nonzero in_out result for the centroid is taken as inside the
                                // hull, and triangles outside are rejected.
                                iCond = in_out(kGvul, ref xGvul, ref yGvul, xtest, ytest);
                                if (iCond != 0)
                                {
                                    // Текущий треугольник находится внутри
                                    // оболочки точек

                                    TinInTin(xac[1], yac[1], xac[2], yac[2], xto[k], yto[k], kTin, xTin, yTin, out iCond);
                                    // TinInTin returns 1 when this triangle and some stored
                                    // triangle each hold the other's centroid. Such a triangle is
                                    // not built on top of the mesh already grown.
                                    if (iCond <= 0)
                                    {
                                        // SelIntersect receives all a2 known sides, the original
                                        // sector sides and the sides added by earlier triangles.
                                        // An iCond above 0 rejects the point.
                                        SelIntersect(xac[1], yac[1], xac[2], yac[2], xto[k], yto[k], a2, xp1, yp1, xp2, yp2, out iCond, out xtest, out ytest);
                                        if (iCond <= 0)
                                        {
                                            // проверка на длину
                                            dj2 = xto[k] - xac[1];
                                            dj3 = yto[k] - yac[1];
                                            a3 = dj2 * dj2 + dj3 * dj3;
                                            dist1 = Math.Sqrt(a3);
                                            // A point within 0.003 of a base endpoint counts as
                                            // that endpoint. Keeping it would give a zero-length
                                            // side and a zero divisor in the cosine below.
                                            if (dist1 >= 0.003)
                                            {
                                                dj2 = xto[k] - xac[2];
                                                dj3 = yto[k] - yac[2];
                                                a4 = dj2 * dj2 + dj3 * dj3;
                                                dist2 = Math.Sqrt(a4);
                                                if (dist2 >= 0.003)
                                                {
                                                    // By the law of cosines the angle at the apex has
                                                    // cos = (a² + b² − c²) / (2ab). For base
                                                    // (0,0)–(2,0), the point (1,1) gives (2 + 2 − 4) /
                                                    // (2·√2·√2) = 0, a right angle. The point (1,3)
                                                    // gives (10 + 10 − 4) / 20 = 0.8, about 37 degrees,
                                                    // so (1,1) is chosen.
                                                    s = (a3 + a4 - el1) / (2.0 * dist1 * dist2);
                                                    // A smaller cosine means a wider angle at the apex.
                                                    // The comparison is strict, so on a tie the earlier
                                                    // point stays.
                                                    if (s < minAngle)
                                                    {
                                                        minAngle = s;
                                                        // В качестве кандидата выбирается точка,
                                                        // из которой сторона видна под наибольшим
                                                        // углом

                                                        kcand = 3;
                                                        // Slot 3 is overwritten by each better point, so
                                                        // after the scan it holds the best one. kcand 3
                                                        // shows that at least one point passed every test.
                                                        xac[kcand] = xto[k];
                                                        yac[kcand] = yto[k];
                                                        zac[kcand] = zto[k];
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // kcand stays 2 when no point passed. The side then remains active and is
                        // tried again in the next pass.
                        if (kcand >= 3)
                        {
                            // Сделан выбор кандидата для формирования треугольника

                            n2++;
                            // The base side is consumed here and never becomes active again.
                            ns[j2] = 0;
                            // The fourth slot repeats the first vertex. This gives the four-slot
                            // layout that TinInTin, BuildSidesFromTriangles and TriangleForm step
                            // through by fours.
                            kcand = 4;
                            xac[kcand] = xac[1];
                            yac[kcand] = yac[1];
                            zac[kcand] = zac[1];
                            // формирование и запись новых сторон сектора
                            a2++;
                            // The two new sides, each base endpoint to the apex, are appended only
                            // to xp1..yp2, so later SelIntersect calls see them as existing sides.
                            // They are not added to ns, so this method grows no triangle from
                            // them.
                            xp1[a2] = xac[1];
                            yp1[a2] = yac[1];
                            xp2[a2] = xac[3];
                            yp2[a2] = yac[3];
                            // Midpoints identify the new sides below. A sector side whose midpoint
                            // lies within 0.003 of either one is treated as the same segment.
                            xtest = 0.5 * (xac[1] + xac[3]);
                            ytest = 0.5 * (yac[1] + yac[3]);
                            a2++;
                            xp1[a2] = xac[2];
                            yp1[a2] = yac[2];
                            xp2[a2] = xac[3];
                            yp2[a2] = yac[3];
                            xaa = 0.5 * (xac[2] + xac[3]);
                            yaa = 0.5 * (yac[2] + yac[3]);

                            //
                            // Отметка сторон сектора, совпадающих с новыми
                            // сторонами построенного треугольника
                            //

                            for (j3 = 1; j3 <= kSect; j3++)
                            {
                                // An active sector side that coincides with a side of the new
                                // triangle already has a triangle on it. It is closed here so that
                                // no second triangle is grown on it.
                                if (ns[j3] != 0)
                                {
                                    dj2 = xs[j3] - xtest;
                                    dj3 = ys[j3] - ytest;
                                    dj4 = Math.Sqrt(dj2 * dj2 + dj3 * dj3);
                                    // The break ends the scan at the first match. At most one
                                    // sector side is closed per new triangle, even if both new
                                    // sides coincide with sector sides.
                                    if (dj4 < 0.003)
                                    {
                                        ns[j3] = 0;
                                        break;

                                    }
                                    dj2 = xs[j3] - xaa;
                                    dj3 = ys[j3] - yaa;
                                    dj4 = Math.Sqrt(dj2 * dj2 + dj3 * dj3);
                                    if (dj4 < 0.003)
                                    {
                                        ns[j3] = 0;
                                        break;
                                    }
                                }
                            }

                            //
                            // Перенос координат построенного треугольника в
                            // рабочий массив с заданной структурой
                            //
                            for (j3 = 1; j3 <= kcand; j3++)
                            {
                                // The four slots are appended after the current end, so kTin stays
                                // a multiple of 4 and kTin / 4 is the triangle count.
                                kTin = kTin + 1;
                                xTin[kTin] = xac[j3];
                                yTin[kTin] = yac[j3];
                                zTin[kTin] = zac[j3];
                            }
                            // CenterTre is called after each stored triangle with the updated
                            // vertex count and the xct, yct arrays.
                            CenterTre(kTin, xTin, yTin, out d, xct, yct);
                        }
                    }
                }
                // A pass that built nothing ends the loop. Otherwise another pass retries the
                // sides still active, now against the larger set of stored triangles and sides.
                if (n2 == 0)
                {
                    break;
                }

            }

        }


        /// <summary>
        /// Cleans a sector side list in place. It repeatedly removes sides with an endpoint that
        /// touches no other active side, then removes sides whose midpoint repeats an earlier
        /// side's midpoint. Finally it compacts the arrays and writes the new count to kSect. On
        /// return, entry k of ns holds the position that side had before the last compaction, which
        /// is always nonzero, so any ns above 0 can be read as active.
        /// </summary>
        public static void SidesGvul
    (ref int kSect, int[] ns, double[] xs, double[] ys,
     double[] xs1, double[] ys1, double[] xs2, double[] ys2
    )
        {
            //
            // kSect - количество сторон сектора
            // ns    - номера сторон сектора
            // xs    - абсциссы середин сторон сектора
            // ys    - ординаты середин сторон сектора
            // xs1   - абсциссы первых вершин сторон сектора
            // ys1   - ординаты первых вершин сторон сектора
            // xs2   - абсциссы вторых вершин сторон сектора
            // ys2   - ординаты вторых вершин сторон сектора
            //

            int j1;
            int j2;
            int j3;
            int j4;

            double x1;
            double y1;
            double dist;

            int n1;
            int n2;
            int nPass;
            int nStart;
            int nEnd;

            //
            // Вычисление предварительных значений
            //

            for (j1 = 1; j1 <= kSect; j1++)
            {
                // Every side starts active. ns uses 0 as the removed mark, so the positions from 1
                // upward double as active flags.
                ns[j1] = j1;
            }

            // nPass caps the pruning passes at kSect. Each pass removes at most one side, so this
            // cap is enough to strip every side in the worst case.
            nPass = kSect;
            n1 = kSect;

            //
            // Исключение сторон, у которых одна из вершин не совпадает
            // ни с одной вершиной других сторон
            //

            for (j3 = 1; j3 <= nPass; j3++)
            {
                // j4 counts removals in this pass. Because of the breaks below it ends as 0 or 1.
                j4 = 0;
                for (j1 = 1; j1 <= n1; j1++)
                {
                    if (ns[j1] != 0)
                    {
                        //
                        // Начало текущей стороны сектора
                        //
                        nStart = 0;
                        // A start is anchored when it lies within 0.003 of either endpoint of some
                        // other active side. The search stops at the first such side.
                        for (j2 = 1; j2 <= n1; j2++)
                        {
                            //
                            // Проверяется, совпадает ли первая вершина какой-либо
                            // стороны сектора с началом текущей стороны
                            //

                            if (j1 != j2 && ns[j2] != 0)
                            {
                                x1 = xs1[j1] - xs1[j2];
                                y1 = ys1[j1] - ys1[j2];
                                dist = Math.Sqrt(x1 * x1 + y1 * y1);
                                if (dist < 0.003)
                                {
                                    nStart = nStart + 1;
                                    break;

                                }
                                //
                                // Проверяется, совпадает ли вторая вершина какой-либо
                                // стороны сектора с началом текущей стороны
                                //

                                x1 = xs1[j1] - xs2[j2];
                                y1 = ys1[j1] - ys2[j2];
                                dist = Math.Sqrt(x1 * x1 + y1 * y1);
                                if (dist < 0.003)
                                {
                                    nStart = nStart + 1;
                                    break;

                                }
                            }

                        }
                        // A dangling start removes the side at once, and the break leaves the side
                        // loop, so the arrays are compacted before any other side is judged.
                        // Example: in an open chain A–B, B–C, the first pass removes A–B because A
                        // touches nothing. The next pass removes B–C, whose start B has lost its
                        // partner.
                        if (nStart == 0)
                        {
                            //
                            // Обнаружена сторона сектора, которую необходимо 
                            // исключить
                            //

                            j4 = j4 + 1;
                            ns[j1] = 0;
                            break;
                        }

                        //
                        // Конец текущей стороны сектора
                        //

                        nEnd = 0;
                        // The end is checked the same way, against both endpoints of every other
                        // active side.
                        for (j2 = 1; j2 <= n1; j2++)
                        {
                            //
                            // Проверяется, совпадает ли первая вершина какой-либо
                            // стороны сектора с концом текущей стороны
                            //

                            if (j1 != j2 && ns[j2] != 0)
                            {
                                x1 = xs2[j1] - xs1[j2];
                                y1 = ys2[j1] - ys1[j2];
                                dist = Math.Sqrt(x1 * x1 + y1 * y1);
                                if (dist < 0.003)
                                {
                                    nEnd = nEnd + 1;
                                    break;
                                }

                                //
                                // Проверяется, совпадает ли вторая вершина какой-либо
                                // стороны сектора с концом текущей стороны
                                //

                                x1 = xs2[j1] - xs2[j2];
                                y1 = ys2[j1] - ys2[j2];
                                dist = Math.Sqrt(x1 * x1 + y1 * y1);
                                if (dist < 0.003)
                                {
                                    nEnd = nEnd + 1;
                                    break;

                                }
                            }


                        }
                        // A dangling end removes the side just as a dangling start does, again
                        // ending the pass after one removal.
                        if (nEnd == 0)
                        {
                            //
                            // Обнаружена сторона сектора, которую необходимо 
                            // исключить
                            //

                            j4 = j4 + 1;
                            ns[j1] = 0;
                            break;
                        }


                    }
                }
                // A pass without removal means each remaining side is anchored at both ends, so
                // pruning stops without compaction. If this happens on the first pass, xs/ys must
                // already hold the midpoints from the caller, because the duplicate check below
                // reads them.
                if (j4 == 0)
                {
                    break;
                }
                //
                // Сжатие массивов оставшихся сторон сектора
                //

                n2 = 0;
                // Compaction moves active sides to the front in their order. It records the old
                // position in ns and recomputes the midpoints from the moved endpoints.
                for (j1 = 1; j1 <= n1; j1++)
                {
                    if (ns[j1] != 0)
                    {
                        n2 = n2 + 1;
                        ns[n2] = j1;
                        xs1[n2] = xs1[j1];
                        ys1[n2] = ys1[j1];
                        xs2[n2] = xs2[j1];
                        ys2[n2] = ys2[j1];
                        xs[n2] = 0.5 * (xs1[n2] + xs2[n2]);
                        ys[n2] = 0.5 * (ys1[n2] + ys2[n2]);
                    }
                }

                // n1 shrinks to the number of survivors, so the next pass scans only them.
                n1 = n2;
            }
            //
            // Удаление совпадающих сторон сектора
            //

            for (j1 = 1; j1 < n1; j1++)
            {
                // Sides are compared by midpoint only. When two midpoints lie within 0.003, the
                // later side gets ns 0 and the earlier one is kept. The outer index does not check
                // ns, so a side already marked here still serves as the earlier member of later
                // comparisons.
                j2 = j1 + 1;
                for (j3 = j2; j3 <= n1; j3++)
                {
                    x1 = xs[j1] - xs[j3];
                    y1 = ys[j1] - ys[j3];
                    dist = Math.Sqrt(x1 * x1 + y1 * y1);
                    if (dist < 0.003)
                    {
                        ns[j3] = 0;
                    }
                }
            }

            //
            // Подготовка памяти для межпроцедурного обмена
            //

            n2 = 0;
            // The final compaction gives contiguous sides 1..kSect, with midpoints that match the
            // moved endpoints.
            for (j1 = 1; j1 <= n1; j1++)
            {
                if (ns[j1] != 0)
                {
                    n2++;
                    ns[n2] = j1;
                    xs1[n2] = xs1[j1];
                    ys1[n2] = ys1[j1];
                    xs2[n2] = xs2[j1];
                    ys2[n2] = ys2[j1];
                    xs[n2] = 0.5 * (xs1[n2] + xs2[n2]);
                    ys[n2] = 0.5 * (ys1[n2] + ys2[n2]);
                }
            }
            // kSect returns the survivor count. Array entries beyond it keep their old values.
            kSect = n2;



        }

        /// <summary>
        /// Chains sector sides into closed polygons. The side list is flattened into xp/yp and
        /// traced twice. The two passes differ only in the pass number given to NearLine when
        /// choosing among sides that meet at a vertex, and in where polygons go: kt, xPol and yPol
        /// in pass 1; ktt, xt and yt in pass 2. Each pass traces polylines until they close,
        /// records closed ones, removes their sides, tidies the rest with SidesGvul, and stops once
        /// fewer than three sides remain. The side arrays, ns, x and y are used as scratch space
        /// and overwritten.
        /// </summary>
        public static void MergeGvul
  (int iParam, int kSect, int[] ns, double[] xs, double[] ys,
   double[] xs1, double[] ys1, double[] xs2, double[] ys2,

   out int kPoly, int[] kt, int[] k1, int[] k2, double[] xPol,
   double[] yPol,
   double[] x, double[] y, double[] xp, double[] yp, int[] ktt,
   double[] xt, double[] yt
  )
        {

            //
            // iParam - параметр управления:
            //                1 - остается один полигон с наибольшим
            //                    количеством вершин
            //                2 - остаются все полигоны
            //
            // kSect - количество сторон сектора
            // ns    - номера сторон сектора
            // xs    - абсциссы середин сторон сектора
            // ys    - ординаты середин сторон сектора
            // xs1   - абсциссы первых вершин сторон сектора
            // ys1   - ординаты первых вершин сторон сектора
            // xs2   - абсциссы вторых вершин сторон сектора
            // ys2   - ординаты вторых вершин сторон сектора
            //
            // kPoly - количество полигонов
            // k1    - начальные индексы координат вершин полигона
            // k2    - последние индексы координат вершин полигона
            // kt    - количество вершин полигона (первый проход)
            // xPol  - абсциссы вершин полигонов
            // yPol  - ординаты вершин полигонов
            // x     - абсциссы вершин текущей ломаной
            // y     - ординаты вершин текущей ломаной
            //
            // xp - вспомогательный массив  абсцисс  первых и
            //      вторых    вершин  сторон сектора
            // yp - вспомогательный массив  ординат первых и
            //      вторых вершин сторон сектора
            //
            // ktt, xt, yt - количество вершин и координаты вершин
            //               полигонов второго прохода
            //

            int j;          // Количество вершин во вспомогательном массиве
            int j1;         // Номер прохода
            int j2;         // Индекс последней записанной вершины полигонов
            int j3;         // Количество вершин текущей ломаной
            int j4;
            int j5;
            int j6;
            int n1;
            int n2;
            int kk;
            int nPoly;
            int i1;
            int i2;
            int i3;
            int i4;
            int nMax;
            int jMax;

            double vx;
            double vy;
            double cs;
            double ug;
            double ugMin;

            // This approximation of π is used only to move negative Atan2 angles into the range 0
            // to 2π.
            double pi = 3.1415926;

            // Candidate arrays are filled from index 0, and n2 holds the last filled index.
            int[] nCand = new int[10];        // Номера сторон, примыкающих к вершине
            double[] ugCand = new double[10]; // Направления этих сторон
            // jp[1] and jp[2] receive the polygon counts of the two passes, and these counts
            // decide the result at the end.
            int[] jp = new int[5];            // Количество полигонов по проходам

            j4 = 0;
            kPoly = 0;

            j = 0;
            // Each side puts its two endpoints into xp/yp, side k at positions 2k−1 and 2k. j ends
            // at 2·kSect, and each pass can rebuild the original list from these arrays.
            for (int j10 = 1; j10 <= kSect; j10++)
            {
                j++;
                xp[j] = xs1[j10];
                yp[j] = ys1[j10];
                j++;
                xp[j] = xs2[j10];
                yp[j] = ys2[j10];
            }

            // kk, the input side count, bounds the number of tracing rounds in each pass.
            int kkStart = kSect;
            kk = kkStart;

            j2 = 0;

            //
            // Обнаружение замкнутых полигонов
            //

            for (j1 = 1; j1 <= 2; j1++)
            {
                // The side list is rebuilt from xp/yp, so pass 2 starts from the same input as
                // pass 1, even though pass 1 consumed and compacted the working arrays.
                kSect = j / 2;
                // j2 starts at −1 and steps by 2, reading the pairs (1,2), (3,4) and so on.
                j2 = -1;
                for (int j11 = 1; j11 <= kSect; j11++)
                {
                    //
                    // Формирование координат сторон сектора
                    // 

                    j2 = j2 + 2;
                    xs1[j11] = xp[j2];
                    ys1[j11] = yp[j2];
                    xs2[j11] = xp[j2 + 1];
                    ys2[j11] = yp[j2 + 1];
                    ns[j11] = j11;
                    xs[j11] = 0.5 * (xs1[j11] + xs2[j11]);
                    ys[j11] = 0.5 * (ys1[j11] + ys2[j11]);

                }

                // n1 is the number of sides this round scans. j2 is reset to count vertices
                // written to this pass's polygon arrays.
                n1 = kSect;
                jp[j1] = 0;
                j2 = 0;
                nPoly = 0;
                // Each round traces over the current side list. nPoly and j2 are not reset inside
                // this loop, so polygons and vertex positions accumulate across rounds.
                for (int j12 = 1; j12 <= kk; j12++)
                {
                    kSect = n1;

                    for (int j13 = 1; j13 <= n1; j13++)
                    {

                        // Any still-active side starts a new polyline. Sides taken into a polyline
                        // that never closes keep ns 0 for the rest of this sweep.
                        if (ns[j13] != 0)
                        {
                            //
                            // Выбранная сторона есть первая сторона ломаной
                            //

                            j3 = 2;
                            // The polyline buffer x/y starts with this side's endpoints in stored
                            // order, and j3 is its vertex count.
                            x[1] = xs1[j13];
                            y[1] = ys1[j13];
                            x[2] = xs2[j13];
                            y[2] = ys2[j13];

                            // ugMin is the direction from the second vertex back to the first, in
                            // 0 to 2π. In other words, it is the incoming side as seen from the
                            // current end.
                            vx = x[1] - x[2];
                            vy = y[1] - y[2];

                            ugMin = Math.Atan2(vy, vx);
                            if (ugMin < 0)
                            {
                                ugMin = ugMin + 2.0 * pi;
                            }

                            // The first side is consumed at once, so it cannot be picked again as
                            // its own continuation.
                            ns[j13] = 0;

                            //
                            // Наращивание ломаной путем подбора сторон,
                            // примыкающих к ее последней вершине
                            //

                            for (int j14 = 1; j14 <= kSect; j14++)
                            {
                                //
                                // Обнаружение примыкающих сторон
                                //
                                n2 = -1;
                                // This collects each active side that has an endpoint within 0.003
                                // of the polyline's end, with the direction from the end to that
                                // side's far endpoint. The endpoint that touches decides which one
                                // is far.
                                for (int j15 = 1; j15 <= kSect; j15++)
                                {
                                    if (ns[j15] != 0)
                                    {
                                        vx = x[j3] - xs1[j15];
                                        vy = y[j3] - ys1[j15];
                                        cs = Math.Sqrt(vx * vx + vy * vy);
                                        if (cs < 0.003)
                                        {
                                            // n2 is raised before storing, so the first candidate
                                            // lands at index 0.
                                            n2++;
                                            nCand[n2] = ns[j15];
                                            vx = xs2[j15] - x[j3];
                                            vy = ys2[j15] - y[j3];
                                            ug = Math.Atan2(vy, vx);
                                            if (ug < 0)
                                            {
                                                ug = ug + 2.0 * pi;
                                            }
                                            ugCand[n2] = ug;
                                        }
                                        else
                                        {
                                            vx = x[j3] - xs2[j15];
                                            vy = y[j3] - ys2[j15];
                                            cs = Math.Sqrt(vx * vx + vy * vy);
                                            if (cs < 0.003)
                                            {
                                                n2++;
                                                nCand[n2] = ns[j15];

                                                vx = xs1[j15] - x[j3];
                                                vy = ys1[j15] - y[j3];
                                                ug = Math.Atan2(vy, vx);
                                                if (ug < 0)
                                                {
                                                    ug = ug + 2.0 * pi;
                                                }
                                                ugCand[n2] = ug;
                                            }
                                        }

                                    }
                                }
                                // With at least one candidate, NearLine chooses among them using
                                // ugMin and the pass number j1, and returns j4, which is used
                                // directly as a side position below. With no candidate the
                                // polyline is stuck, and the remaining steps of this loop find
                                // nothing.
                                if (n2 >= 0)
                                {
                                    //
                                    // Выбор очередной (следующей) стороны
                                    //

                                    NearLine(n2, ugCand, nCand, ugMin, out j4, j1);

                                    //
                                    // Проверка, с какой вершиной выбранной стороны
                                    // совпадает последняя вершина ломаной (0.003 м)
                                    //
                                    j5 = 0;
                                    j6 = 0;
                                    // The chosen side is removed and appended by its far endpoint.
                                    // If its first endpoint touches the polyline end, the second
                                    // endpoint is added; otherwise the first.
                                    ns[j4] = 0;
                                    vx = x[j3] - xs1[j4];
                                    vy = y[j3] - ys1[j4];
                                    cs = Math.Sqrt(vx * vx + vy * vy);
                                    if (cs < 0.003)
                                    {
                                        j5++;
                                        j6++;

                                        // j3 grows by one vertex for each appended side.
                                        j3++;
                                        x[j3] = xs2[j4];
                                        y[j3] = ys2[j4];
                                    }
                                    if (j5 == 0)
                                    {

                                        vx = x[j3] - xs2[j4];
                                        vy = y[j3] - ys2[j4];
                                        cs = Math.Sqrt(vx * vx + vy * vy);
                                        if (cs < 0.003)
                                        {
                                            j6++;

                                            j3++;
                                            x[j3] = xs1[j4];
                                            y[j3] = ys1[j4];

                                        }
                                    }

                                    // Once the polyline has more than two vertices, the new end is
                                    // compared with all earlier vertices. A match within 0.003
                                    // closes a polygon.
                                    if (j3 > 2)
                                    {
                                        //
                                        // Проверка, повторилась ли вершина
                                        // ломаной (нашли замкнутый полигон)
                                        //

                                        j4 = 0;
                                        for (int j16 = 1; j16 < j3; j16++)
                                        {
                                            vx = x[j16] - x[j3];
                                            vy = y[j16] - y[j3];
                                            cs = Math.Sqrt(vx * vx + vy * vy);
                                            if (cs < 0.003)
                                            {
                                                j4 = j16;
                                                break; // Выход из цикла
                                            }
                                        }

                                        if (j4 > 0)
                                        {
                                            //
                                            // Получилась замкнутая ломаная
                                            //
                                            if (j4 > 1)
                                            {
                                                //
                                                // Отбрасываются вершины, лежащие до
                                                // повторившейся вершины
                                                //
                                                j5 = 0;
                                                // If the loop closes at vertex j4 > 1, the lead-in
                                                // before it is dropped. Example: vertices A, B, C,
                                                // D, B give j4 = 2 and keep B, C, D, B, four entries
                                                // with the closing vertex repeated.
                                                for (int j17 = j4; j17 <= j3; j17++)
                                                {
                                                    j5++;
                                                    x[j5] = x[j17];
                                                    y[j5] = y[j17];

                                                }
                                                j3 = j5;
                                            }

                                            // nPoly counts the closed polygons of this pass across
                                            // all rounds.
                                            nPoly++;

                                            // kt and ktt store each polygon's vertex count,
                                            // including the repeated closing vertex. The vertices
                                            // are packed back to back in xPol/yPol or xt/yt, with
                                            // j2 as the running last position.
                                            if (j1 == 1)
                                            {
                                                // Перенос вершин полигона
                                                kt[nPoly] = j3;

                                                for (int j18 = 1; j18 <= j3; j18++)
                                                {
                                                    j2++;

                                                    xPol[j2] = x[j18];
                                                    yPol[j2] = y[j18];
                                                }
                                            }
                                            if (j1 == 2)
                                            {
                                                // Перенос вершин полигона
                                                // второго прохода

                                                ktt[nPoly] = j3;

                                                for (int j18 = 1; j18 <= j3; j18++)
                                                {
                                                    j2++;

                                                    xt[j2] = x[j18];
                                                    yt[j2] = y[j18];
                                                }
                                            }

                                            // Resetting j3 and breaking ends this polyline. The
                                            // sweep then looks for the next active side to start
                                            // another one.
                                            j3 = 0;
                                            break; // Выход из цикла построения
                                                   // ломаной
                                        }
                                    }
                                    //
                                    // Направление последней стороны ломаной
                                    //
                                    vx = x[j3 - 1] - x[j3];
                                    // The direction from the new end back to the previous vertex
                                    // becomes ugMin for the next choice.
                                    vy = y[j3 - 1] - y[j3];
                                    ugMin = Math.Atan2(vy, vx);
                                    if (ugMin < 0)
                                    {
                                        ugMin = ugMin + 2.0 * pi;
                                    }
                                }
                            }

                        }
                    }
                    // This block runs whenever the pass has closed a polygon so far, including in
                    // earlier rounds. If none has closed, the sweep has consumed every side, so
                    // later rounds find nothing to trace.
                    if (nPoly > 0)
                    {
                        //
                        // Вычисление начальных и последних индексов вершин
                        // полигонов
                        //
                        if (j1 == 1)
                        {
                            // k1 and k2 give each polygon's first and last positions. Example:
                            // counts 5 and 4 give ranges 1–5 and 6–9.
                            k1[1] = 1;
                            k2[1] = kt[1];
                            if (nPoly > 1)
                            {
                                for (j6 = 2; j6 <= nPoly; j6++)
                                {
                                    k1[j6] = k2[j6 - 1] + 1;
                                    k2[j6] = k2[j6 - 1] + kt[j6];
                                }
                            }

                        }

                        if (j1 == 2)
                        {
                            k1[1] = 1;
                            k2[1] = ktt[1];
                            if (nPoly > 1)
                            {
                                for (j6 = 2; j6 <= nPoly; j6++)
                                {
                                    k1[j6] = k2[j6 - 1] + 1;
                                    k2[j6] = k2[j6 - 1] + ktt[j6];
                                }
                            }

                        }


                        //
                        // Вычисление координат середин сторон полигонов
                        //

                        j3 = 0;
                        // The midpoints of every polygon side are gathered into x/y, reusing the
                        // polyline buffer. j3 ends as their number.
                        if (j1 == 1)
                        {
                            for (j6 = 1; j6 <= nPoly; j6++)
                            {
                                i1 = k1[j6];
                                i2 = k2[j6];
                                // A range of m positions yields m − 1 sides, because the closing
                                // vertex is stored twice.
                                for (int j19 = i1 + 1; j19 <= i2; j19++)
                                {
                                    j3++;
                                    x[j3] = 0.5 * (xPol[j19 - 1] + xPol[j19]);
                                    y[j3] = 0.5 * (yPol[j19 - 1] + yPol[j19]);
                                }
                            }

                        }

                        if (j1 == 2)
                        {
                            for (j6 = 1; j6 <= nPoly; j6++)
                            {
                                i1 = k1[j6];
                                i2 = k2[j6];
                                for (int j19 = i1 + 1; j19 <= i2; j19++)
                                {
                                    j3++;
                                    x[j3] = 0.5 * (xt[j19 - 1] + xt[j19]);
                                    y[j3] = 0.5 * (yt[j19 - 1] + yt[j19]);
                                }
                            }

                        }
                        //
                        // Удаление сторон сектора, вошедших в построенные
                        // полигоны
                        //

                        j4 = 0;
                        // A side survives only if its midpoint matches no polygon side midpoint
                        // within 0.003. Survivors are packed to the front with ns renumbered 1, 2,
                        // 3 and fresh midpoints. The test reads xs/ys, not ns, so sides consumed
                        // by an unclosed polyline return when they lie on no polygon.
                        for (int j20 = 1; j20 <= kSect; j20++)
                        {
                            j5 = 0;
                            for (int j21 = 1; j21 <= j3; j21++)
                            {
                                vx = xs[j20] - x[j21];
                                vy = ys[j20] - y[j21];
                                cs = Math.Sqrt(vx * vx + vy * vy);
                                if (cs < 0.003)
                                {
                                    j5++;
                                    break;
                                }
                            }
                            if (j5 <= 0)
                            {
                                //
                                // Оставшиеся стороны записываются в начало
                                // рабочих массивов
                                //
                                j4++;
                                ns[j4] = j4;
                                xs1[j4] = xs1[j20];
                                ys1[j4] = ys1[j20];
                                xs2[j4] = xs2[j20];
                                ys2[j4] = ys2[j20];
                                xs[j4] = 0.5 * (xs1[j4] + xs2[j4]);
                                ys[j4] = 0.5 * (ys1[j4] + ys2[j4]);
                            }
                        }

                        // Fewer than three sides cannot form another closed polygon, so the pass
                        // ends.
                        if (j4 < 3)
                        {
                            break;
                        }
                        //
                        // Построение и анализ новых сторон сектора
                        //

                        j5 = j4;
                        // SidesGvul is called until the count stops changing, at most j5 times. It
                        // removes dangling and duplicate sides left behind by the removed
                        // polygons.
                        for (j6 = 1; j6 <= j5; j6++)
                        {
                            j3 = j4;
                            SidesGvul
                            (ref j4, ns, xs, ys, xs1, ys1, xs2, ys2);

                            if (j3 == j4)
                            {
                                break;
                            }
                        }
                        // The same three-side limit applies after cleaning.
                        if (j4 < 3)
                        {
                            break;
                        }

                        // The cleaned list becomes the input of the next round.
                        n1 = j4;
                    }
                }
                // The pass's final polygon count is kept for the selection below.
                jp[j1] = nPoly;
            }
            //
            // Выбор результата в соответствии с параметром управления
            //

            i1 = jp[1];
            // With iParam 1, a single polygon, the one with the most vertices, is returned in
            // xPol/yPol. With iParam 2, all polygons of the pass that found more are described by
            // k1/k2. Pass 1 wins ties.
            i2 = jp[2];
            if (iParam == 1)
            {
                // When both passes found exactly one polygon, pass 1's is returned.
                if (i1 == 1 && i2 == 1)
                {
                    kPoly = 1;
                    k1[1] = 1;
                    k2[1] = kt[1];
                    return;
                }

                // k1/k2 are recomputed from kt because the last rounds of pass 2 overwrote them.
                if (i1 == i2 || i1 > i2)
                {
                    k1[1] = 1;
                    k2[1] = kt[1];
                    if (i1 > 1)
                    {
                        for (j1 = 2; j1 <= i1; j1++)
                        {
                            k1[j1] = k2[j1 - 1] + 1;
                            k2[j1] = k2[j1 - 1] + kt[j1];
                        }
                    }
                    //
                    // Поиск полигона с наибольшим количеством вершин
                    //

                    nMax = 0;
                    // The comparison is strict, so the first polygon with the largest count wins.
                    jMax = 0;
                    for (j1 = 1; j1 <= i1; j1++)
                    {
                        if (kt[j1] > nMax)
                        {
                            nMax = kt[j1];
                            jMax = j1;
                        }
                    }
                    // The winner's k1/k2 entries give its slice of xPol/yPol.
                    i3 = k1[jMax];
                    i4 = k2[jMax];
                    j3 = 0;
                    // The chosen polygon is moved to the front of xPol/yPol. The write index never
                    // passes the read index, so no entry is overwritten before it is read.
                    for (j1 = i3; j1 <= i4; j1++)
                    {
                        j3++;
                        xPol[j3] = xPol[j1];
                        yPol[j3] = yPol[j1];
                    }
                    kPoly = 1;
                    k1[1] = 1;

                    k2[1] = j3;
                    return;
                }
                // When pass 2 found more polygons, its largest one is copied from xt/yt into
                // xPol/yPol. The caller then reads the same arrays in both cases.
                if (i2 > i1)
                {
                    k1[1] = 1;
                    k2[1] = ktt[1];
                    if (i2 > 1)
                    {
                        for (j1 = 2; j1 <= i2; j1++)
                        {
                            k1[j1] = k2[j1 - 1] + 1;
                            k2[j1] = k2[j1 - 1] + ktt[j1];
                        }
                    }
                    //
                    // Поиск полигона с наибольшим количеством вершин
                    //

                    nMax = 0;
                    jMax = 0;
                    for (j1 = 1; j1 <= i2; j1++)
                    {
                        if (ktt[j1] > nMax)
                        {
                            nMax = ktt[j1];
                            jMax = j1;
                        }
                    }
                    i3 = k1[jMax];
                    i4 = k2[jMax];
                    j3 = 0;
                    for (j1 = i3; j1 <= i4; j1++)
                    {
                        j3++;
                        xPol[j3] = xt[j1];
                        yPol[j3] = yt[j1];
                    }
                    kPoly = 1;
                    k1[1] = 1;

                    k2[1] = j3;
                    return;
                }
            }

            // With iParam 2 no vertices are copied. When pass 2 wins, k1/k2 index into xt/yt while
            // xPol/yPol still hold pass 1's polygons. If neither pass found a polygon, kPoly
            // becomes 0. Any iParam other than 1 or 2 also leaves kPoly at 0.
            if (iParam == 2)
            {
                if (i1 == 1 && i2 == 1)
                {
                    kPoly = 1;
                    k1[1] = 1;
                    k2[1] = kt[1];
                    return;
                }

                if (i1 == i2 || i1 > i2)
                {
                    // All pass-1 polygons are reported, with k1/k2 rebuilt from kt.
                    kPoly = i1;

                    k1[1] = 1;
                    k2[1] = kt[1];
                    if (i1 > 1)
                    {
                        for (j1 = 2; j1 <= i1; j1++)
                        {
                            k1[j1] = k2[j1 - 1] + 1;
                            k2[j1] = k2[j1 - 1] + kt[j1];
                        }
                    }
                }
                if (i2 > i1)
                {
                    // All pass-2 polygons are reported, with k1/k2 rebuilt from ktt. Their
                    // vertices are in xt/yt.
                    kPoly = i2;

                    k1[1] = 1;
                    k2[1] = ktt[1];
                    if (i2 > 1)
                    {
                        for (j1 = 2; j1 <= i2; j1++)
                        {
                            k1[j1] = k2[j1 - 1] + 1;
                            k2[j1] = k2[j1 - 1] + ktt[j1];
                        }
                    }

                }
            }

        }


        //
        // Новый алгоритм поиска границ
        //

        public static void BuildSidesFromTriangles(
   int kTin, double[] xTin, double[] yTin, // Триангуляция МКЭ
   int kGvul, double[] xGvul, double[] yGvul, // Оболочка
   out int kSect, int[] ns, double[] xs, double[] ys, // Параметры сегмента
   double[] xs1, double[] ys1, // Вспомогательные массивы
   double[] xs2, double[] ys2
  )
        {
            // kTin - количество вершин треугольников МКЭ
            // xTin	- абсциссы вершин
            // yTin	- ординаты вершин
            //
            // kGvul - Оболочка точек
            // xGvul	-
            // yGvul	-
            //
            // kSect - Сегменты искусственной оболочки
            // ns - номера сторон
            // xs	- Середины сторон
            // ys	-
            // xs1	- Начала сторон
            // ys1	-
            // xs2	- Концы сторон
            // ys2	-

            int k1 = kTin / 4;
            // k1 is the triangle count. jj starts at −3, so the first step lands on slot 1 and
            // each later step on the next group of four.
            int j1, j, j2;
            int jj;
            jj = -3;
            j1 = 0;
            int i3;
            int i4; int i5;
            double x, y, x1, y1, dist1;
            // Each triangle's three sides are slots (jj, jj+1), (jj+1, jj+2) and (jj+2, jj+3). The
            // last side uses the repeated first vertex, so no wrap-around index is needed.
            for (j = 1; j <= k1; j++)
            {
                jj = jj + 4;
                x = 0.5 * (xTin[jj] + xTin[jj + 1]);
                y = 0.5 * (yTin[jj] + yTin[jj + 1]);
                // A side is kept when the hull test on its midpoint is positive. Only when that
                // test returns 0 are its endpoints tried, first one and then the other, and a
                // positive result for either keeps the side.
                i3 = in_out(kGvul, ref xGvul, ref yGvul, x, y);
                if (i3 == 0)
                {
                    i4 = in_out(kGvul, ref xGvul, ref yGvul, xTin[jj], 
                        yTin[jj]);
                    if (i4 > 0)
                    {
                        i3 = 1;
                    }
                    if (i4 == 0)
                    {
                        i5 = in_out(kGvul, ref xGvul, ref yGvul, xTin[jj + 1], 
                            yTin[jj + 1]);
                        if (i5 > 0)
                        {
                            i3 = 1;
                        }
                    }
                }

                if (i3 > 0)
                {

                    // Kept sides are appended from index 1, with endpoints in triangle order and
                    // their midpoint.
                    j1 = j1 + 1;
                    xs1[j1] = xTin[jj];
                    ys1[j1] = yTin[jj];
                    xs2[j1] = xTin[jj + 1];
                    ys2[j1] = yTin[jj + 1];
                    xs[j1] = 0.5 * (xTin[jj] + xTin[jj + 1]);
                    ys[j1] = 0.5 * (yTin[jj] + yTin[jj + 1]);
                }
                // The second side, from slot jj+1 to jj+2, goes through the same test.
                x = 0.5 * (xTin[jj + 1] + xTin[jj + 2]);
                y = 0.5 * (yTin[jj + 1] + yTin[jj + 2]);
                i3 = in_out(kGvul, ref xGvul, ref yGvul, x, y);
                if (i3 == 0)
                {
                    i4 = in_out(kGvul, ref xGvul, ref yGvul, xTin[jj + 1], 
                        yTin[jj + 1]);
                    if (i4 > 0)
                    {
                        i3 = 1;
                    }
                    if (i4 == 0)
                    {
                        i5 = in_out(kGvul, ref xGvul, ref yGvul, xTin[jj + 2], 
                            yTin[jj + 2]);
                        if (i5 > 0)
                        {
                            i3 = 1;
                        }
                    }
                }

                if (i3 > 0)
                {
                    j1 = j1 + 1;
                    xs1[j1] = xTin[jj + 1];
                    ys1[j1] = yTin[jj + 1];
                    xs2[j1] = xTin[jj + 2];
                    ys2[j1] = yTin[jj + 2];
                    xs[j1] = 0.5 * (xTin[jj + 1] + xTin[jj + 2]);
                    ys[j1] = 0.5 * (yTin[jj + 1] + yTin[jj + 2]);
                }
                // The third side closes back to the first vertex through slot jj+3.
                x = 0.5 * (xTin[jj + 2] + xTin[jj + 3]);
                y = 0.5 * (yTin[jj + 2] + yTin[jj + 3]);
                i3 = in_out(kGvul, ref xGvul, ref yGvul, x, y);
                if (i3 == 0)
                {
                    i4 = in_out(kGvul, ref xGvul, ref yGvul, xTin[jj + 2], 
                        yTin[jj + 2]);
                    if (i4 > 0)
                    {
                        i3 = 1;
                    }
                    if (i4 == 0)
                    {
                        i5 = in_out(kGvul, ref xGvul, ref yGvul, xTin[jj + 3], 
                            yTin[jj + 3]);
                        if (i5 > 0)
                        {
                            i3 = 1;
                        }
                    }
                }

                if (i3 > 0)
                {
                    j1 = j1 + 1;
                    xs1[j1] = xTin[jj + 2];
                    ys1[j1] = yTin[jj + 2];
                    xs2[j1] = xTin[jj + 3];
                    ys2[j1] = yTin[jj + 3];
                    xs[j1] = 0.5 * (xTin[jj + 2] + xTin[jj + 3]);
                    ys[j1] = 0.5 * (yTin[jj + 2] + yTin[jj + 3]);
                }


            }
            //
            // Поиск и отсечка одинаковых сторон сегмента
            //

            for (int ii = 1; ii < j1; ii++)
            {
                // Sides whose midpoints coincide within 0.003 belong to two triangles, and both
                // copies are blanked by zeroing the midpoint. A midpoint of exactly (0, 0) is the
                // removed mark, so blanked sides are skipped as partners. The inner search stops
                // at the first match, so a third copy of the same side stays.
                if (xs[ii] != 0.0 || ys[ii] != 0.0)
                {
                    j2 = ii + 1;
                    for (int ir = j2; ir <= j1; ir++)
                    {
                        if (xs[ir] != 0.0 || ys[ir] != 0.0)
                        {
                            x1 = xs[ii] - xs[ir];
                            y1 = ys[ii] - ys[ir];
                            dist1 = Math.Sqrt(x1 * x1 + y1 * y1);
                            if (dist1 < 0.003)
                            {
                                xs[ii] = 0.0;
                                ys[ii] = 0.0;
                                xs[ir] = 0.0;
                                ys[ir] = 0.0;
                                break;
                            }
                        }
                    }
                }
            }

            //
            // Сжатие массивов сторон сегмента
            //
            j = 0;
            // Compaction keeps sides with a nonzero midpoint, renumbers ns 1..j and returns the
            // count in kSect. The result holds the sides stored only once that passed the hull
            // test.
            for (int j3 = 1; j3 <= j1; j3++)
            {
                if (xs[j3] != 0.0 || ys[j3] != 0.0)
                {
                    j++;
                    ns[j] = j;
                    xs[j] = xs[j3];
                    ys[j] = ys[j3];
                    xs1[j] = xs1[j3];
                    ys1[j] = ys1[j3];
                    xs2[j] = xs2[j3];
                    ys2[j] = ys2[j3];
                }
            }
            kSect = j;


        }


        //
        // Установление наличия треугольника внутри другого
        //
        public static void TinInTin(
   double x1, double y1, double x2, double y2,
   double x3, double y3, int kTin,
   double[] xTin, double[] yTin, out int iCond
  )
        {
            //
            // x3, y3 - координаты вершины вновь формирующегося треугольника
            //
            // kTin - количество вершин сформированных треугольников
            // xTin - абсциссы вершин
            // yTin - ординаты вершин
            //
            // iCond = 1 shadow is detected
            // iCond = 0 good

            int j;
            int i,
            k;
            int i1;
            double xc, yc;
            double xc2, yc2;

            double[] xac = new double[5];
            double[] yac = new double[5];

            double[] xtt = new double[5];
            double[] ytt = new double[5];




            // iCond 0 means no overlap. With fewer than four stored vertex slots there is no
            // complete triangle to compare, so the method returns at once.
            iCond = 0;
            if (kTin < 4)
            {
                return;
            }


            //
            // Формирование массива координат вершин треугольника, для которого 
            // проверяется, не перекрывается ли он другими треугольниками,
            // входящими в множество построенных треугольников
            //

            xtt[0] = x1;
            // The candidate triangle is written as a closed ring in slots 0 to 3, with the first
            // vertex repeated. Each stored triangle is read into the same ring shape below.
            ytt[0] = y1;
            xtt[1] = x2;
            ytt[1] = y2;
            xtt[2] = x3;
            ytt[2] = y3;
            xtt[3] = x1;
            ytt[3] = y1;
            // The candidate's centroid is tested against each stored triangle.
            xc = (x1 + x2 + x3) / 3.0;
            yc = (y1 + y2 + y3) / 3.0;
            // j steps 1, 5, 9 and so on, the first slot of each stored four-slot triangle.
            j = -3; // Step of cycle
            i = kTin / 4;

            for (k = 1; k <= i; k++)
            {
                j = j + 4;
                xac[0] = xTin[j];
                yac[0] = yTin[j];
                xac[1] = xTin[j + 1];
                yac[1] = yTin[j + 1];
                xac[2] = xTin[j + 2];
                yac[2] = yTin[j + 2];
                xac[3] = xTin[j];
                yac[3] = yTin[j];
                // A positive in_out result puts the candidate's centroid inside a stored triangle.
                // The first such overlap ends the search with iCond 1.
                i1
                   = in_out(3, ref xac, ref yac, xc, yc);
                if (i1 > 0)
                {
                    // Shadow is detected
                    iCond = 1;
                    return;
                }

                // The reverse test finds a stored triangle that lies inside the candidate, whose
                // centroid the first test need not catch.
                xc2 = (xac[0] + xac[1] + xac[2]) / 3.0;
                yc2 = (yac[0] + yac[1] + yac[2]) / 3.0;
                i1 = in_out(3, ref xtt, ref ytt, xc2, yc2);
                if (i1 > 0)
                {
                    // Shadow is detected
                    iCond = 1;
                    return;
                }
            }

        }



        //
        // Проверка вырожденности треугольника: высота, опущенная на
        // наибольшую сторону, менее 0.004
        //
        public static void CheckTriang(
   double xa, double ya, double xb, double yb, double xc, double yc,
   out int iCond, out double h
  )
        {
            int n;
            int j;
            int k;
            double dj2;
            double dj3;
            double dj4;

            double x1;
            double y1;
            double x2;
            double y2;
            double xt;
            double yt;

            double[] xac = new double[5];
            double[] yac = new double[5];

            // iCond 0 means acceptable until the height test says otherwise.
            iCond = 0;
            h = 0.0;

            //
            // Отбор самой большой стороны треугольника
            //
            k = 0;
            // dj2 tracks the longest side so far, and k records the slot where it ends. k stays 0
            // only if all three sides have zero length.
            dj2 = 0.0;
            y2 = 0.0;
            x2 = 0.0;
            xt = 0.0;
            yt = 0.0;
            x1 = 0.0;
            y1 = 0.0;
            // Vertices sit in slots 1 to 3, with slot 4 repeating slot 1, so n from 2 to 4 walks
            // the sides 1–2, 2–3 and 3–1.
            xac[1] = xa;
            yac[1] = ya;
            xac[2] = xb;
            yac[2] = yb;
            xac[3] = xc;
            yac[3] = yc;
            xac[4] = xa;
            yac[4] = ya;

            for (n = 2; n <= 4; n++)
            {
                dj3 = xac[n] - xac[n - 1];
                dj4 = yac[n] - yac[n - 1];
                double el1 = Math.Sqrt(dj3 * dj3 + dj4 * dj4);

                // The comparison is strict, so the first of equally long sides is kept.
                if (el1 > dj2)
                {
                    dj2 = el1;
                    k = n;
                    xt = xac[n - 1];
                    yt = yac[n - 1];
                    x1 = xac[n];
                    y1 = yac[n];
                }
            }
            // The apex is the vertex not on the longest side. Side 1–2 (k 2) leaves vertex 3, side
            // 2–3 (k 3) leaves vertex 1, and side 3–1 (k 4) leaves vertex 2.
            if (k == 2)
            {
                j = 3;
                x2 = xac[j];
                y2 = yac[j];
            }
            if (k == 3)
            {
                j = 1;
                x2 = xac[j];
                y2 = yac[j];
            }

            if (k == 4)
            {
                j = 2;
                x2 = xac[j];
                y2 = yac[j];
            }
            // DistPnt receives the apex and the two endpoints of the longest side. Only its first
            // output, h, is read here.
            DistPnt
                       (x2, y2, xt, yt, x1, y1, out h, out j, out dj3, out dj4);


            // Each height of a triangle equals twice its area divided by the matching side. The
            // height on the longest side is therefore the smallest of the three, so comparing it
            // with 0.004 requires every height to reach that value.
            if (h < 0.004)
            {
                iCond = 1;
                return;
            }


        }



        /// <summary>
        /// Rewrites stored triangles in place. For each pair sharing a side, it checks whether the
        /// segment joining the two opposite vertices is longer than the shared side. It also checks
        /// whether the crossing point from TwoLine sits far inside one segment but near an end of
        /// the other. If so, the shared side is replaced by that segment. Vertex numbers in nTin
        /// move together with x, y and z. panel shows progress text during the work.
        /// </summary>
        public static void TriangleForm(
            ref int kTin, int[] nTin, double[] xTin, double[] yTin, double[] zTin,
            StatusBarPanel panel
            )
        {
            // nTin - номера вершин треугольников
            // xTin - абсциссы вершин треугольников
            // yTin - ординаты вершин треугольников
            // zTin - высоты    вершин треугольников

            int nTin1 = 0; int nTin2 = 0; int nTin3 = 0; int nTin4 = 0;

            double xTin1 = 0;
            double yTin1 = 0;
            double zTin1 = 0;
            double xTin2 = 0;
            double yTin2 = 0;
            double zTin2 = 0;
            double xTin3 = 0;
            double yTin3 = 0;
            double zTin3 = 0;
            double xTin4 = 0;
            double yTin4 = 0;
            double zTin4 = 0;

            // Вершины текущего треугольника
            int[] ntin = new int[10];
            // These arrays hold the current triangle's vertices in slots 1 to 4, with slot 4
            // repeating slot 1.
            double[] x = new double[10];
            double[] y = new double[10];
            double[] z = new double[10];

            // Вершины сравниваемого треугольника
            int[] nTin3temp = new int[10];
            // These arrays hold the compared triangle in the same closed layout.
            double[] xTin3temp = new double[10];
            double[] yTin3temp = new double[10];
            double[] zTin3temp = new double[10];

            double xpoint1;
            double ypoint1;
            double xa1;
            double ya1;
            double dx;
            double dy;
            double dist;
            double dst = 0;
            double el4;
            double el8;
            double d1;
            double d1b;
            double d2;
            double d2b;
            double d4;
            double d5;

            // ddd and dfg are relative thresholds. The crossing point must lie more than 0.3 of
            // one segment's length from that segment's nearer end, and less than 0.1 of the
            // other's length from its nearer end.
            double ddd = 0.3;
            double dfg = 0.1;

            int kp2;
            int i11;
            int iCur = 0;
            int iSide;
            int j3;
            int j6;
            int j7 = 0;
            int j8 = 0;
            int kkk = 0;
            int kChanged;
            int u = 0;
            int nPass;

            // Each sweep compares every triangle with every later one, so the work grows with the
            // square of the count. Above 20000 vertex slots, that is 5000 triangles, only one
            // sweep is made.
            nPass = 2;
            if (kTin > 20000)
            {
                nPass = 1;
            }

            for (int i13 = 1; i13 <= nPass; i13++)
            {

                // kp2 is the triangle count. kTin itself never changes, because flips rewrite
                // slots without adding any.
                kp2 = kTin / 4;

                i11 = -3;
                // kChanged counts flips in this sweep. A sweep without flips ends the method.
                kChanged = 0;
                // During the scan, panel.Text shows the current triangle number. After each flip
                // it shows the running flip count u instead.
                for (int j1 = 1; j1 <= kp2; j1++)
                {
                    // Поиск в треугольнике сторон, общих с другими
                    // треугольниками
                    //

                    panel.Text = "Wait...Triangles correction-"
                        + String.Format("{0}", j1);


                    // i11 steps 1, 5, 9 and so on, the first slot of triangle j1. Its vertices are
                    // copied into ntin, x, y and z.
                    i11 = i11 + 4;
                    ntin[1] = nTin[i11];
                    x[1] = xTin[i11];
                    y[1] = yTin[i11];
                    z[1] = zTin[i11];
                    ntin[2] = nTin[i11 + 1];
                    x[2] = xTin[i11 + 1];
                    y[2] = yTin[i11 + 1];
                    z[2] = zTin[i11 + 1];
                    ntin[3] = nTin[i11 + 2];
                    x[3] = xTin[i11 + 2];
                    y[3] = yTin[i11 + 2];
                    z[3] = zTin[i11 + 2];
                    ntin[4] = nTin[i11];
                    x[4] = xTin[i11];
                    y[4] = yTin[i11];
                    z[4] = zTin[i11];

                    iCur = i11;
                    // Side j4 runs from slot j4−1 to slot j4, so iSide values 2, 3 and 4 mean
                    // sides 1–2, 2–3 and 3–1.
                    for (int j4 = 2; j4 <= 4; j4++)
                    {
                        // Цикл по сторонам текущего треугольника
                        //
                        // Середина активной стороны треугольника
                        xTin2 = 0.5 * (x[j4 - 1] + x[j4]);
                        yTin2 = 0.5 * (y[j4 - 1] + y[j4]);
                        iSide = j4;

                        j3 = -3;
                        kkk = 0;
                        for (int j5 = 1; j5 <= kp2; j5++)
                        {
                            j3 = j3 + 4;
                            // Only later triangles are compared, so each pair is examined once,
                            // from its lower-numbered member. Triangle j1 is still read from the
                            // copies in x, y and z. Those copies remain valid because a flip ends
                            // the work on j1.
                            if (j5 > j1)
                            {
                                // Анализ сторон только последующих треугольников
                                xTin2 = 0.5 * (x[j4 - 1] + x[j4]);
                                yTin2 = 0.5 * (y[j4 - 1] + y[j4]);
                                //
                                nTin3temp[1] = nTin[j3];
                                xTin3temp[1] = xTin[j3];
                                yTin3temp[1] = yTin[j3];
                                zTin3temp[1] = zTin[j3];
                                nTin3temp[2] = nTin[j3 + 1];
                                xTin3temp[2] = xTin[j3 + 1];
                                yTin3temp[2] = yTin[j3 + 1];
                                zTin3temp[2] = zTin[j3 + 1];
                                nTin3temp[3] = nTin[j3 + 2];
                                xTin3temp[3] = xTin[j3 + 2];
                                yTin3temp[3] = yTin[j3 + 2];
                                zTin3temp[3] = zTin[j3 + 2];
                                nTin3temp[4] = nTin[j3];
                                xTin3temp[4] = xTin[j3];
                                yTin3temp[4] = yTin[j3];
                                zTin3temp[4] = zTin[j3];

                                // Поиск стороны с той же серединой
                                j6 = 0;
                                // A neighbour side matches when its midpoint lies within 0.003 of
                                // the active side's midpoint. dst keeps the length of that side
                                // for the comparison below.
                                for (int j9 = 2; j9 <= 4; j9++)
                                {
                                    dx = xTin3temp[j9] - xTin3temp[j9 - 1];
                                    dy = yTin3temp[j9] - yTin3temp[j9 - 1];
                                    dst = Math.Sqrt(dx * dx + dy * dy);
                                    xa1 = 0.5 * (xTin3temp[j9 - 1] + xTin3temp[j9]);
                                    ya1 = 0.5 * (yTin3temp[j9 - 1] + yTin3temp[j9]);

                                    dx = xa1 - xTin2;
                                    dy = ya1 - yTin2;
                                    dist = Math.Sqrt(dx * dx + dy * dy);
                                    if (dist < 0.003)
                                    {
                                        j6 = j9;
                                        break;
                                    }
                                }

                                // The vertex opposite a side is the one not on it. A side ending
                                // in slot 2 leaves slot 3, slot 3 leaves slot 1, and slot 4 leaves
                                // slot 2. j7 is found this way for the current triangle and j8 for
                                // the neighbour.
                                if (j6 != 0)
                                {
                                    // Обнаружена общая сторона двух треугольников.
                                    // Определяются противолежащие ей вершины
                                    //

                                    if (iSide == 2)
                                    {
                                        j7 = 3;
                                    }
                                    if (iSide == 3)
                                    {
                                        j7 = 1;
                                    }
                                    if (iSide == 4)
                                    {
                                        j7 = 2;
                                    }
                                    if (j6 == 2)
                                    {
                                        j8 = 3;
                                    }
                                    if (j6 == 3)
                                    {
                                        j8 = 1;
                                    }
                                    if (j6 == 4)
                                    {
                                        j8 = 2;
                                    }
                                    // dist joins the two opposite vertices. If the shared side is
                                    // at least as long, the pair is left alone and the search
                                    // moves to the next later triangle. Example: a shared side of
                                    // 4 and an opposite distance of 6 go on to the crossing test.
                                    dx = x[j7] - xTin3temp[j8];
                                    dy = y[j7] - yTin3temp[j8];
                                    dist = Math.Sqrt(dx * dx + dy * dy);
                                    if (dst >= dist)
                                    {
                                        continue;
                                    }

                                    //
                                    // Общая сторона короче диагонали между
                                    // противолежащими вершинами
                                    //

                                    nTin2 = ntin[iSide - 1];
                                    // Corner names from here on: 2 and 3 are the shared side's
                                    // endpoints in the current triangle's order, 1 is the current
                                    // triangle's opposite vertex, and 4 is the neighbour's.
                                    xTin2 = x[iSide - 1];
                                    yTin2 = y[iSide - 1];
                                    zTin2 = z[iSide - 1];
                                    nTin3 = ntin[iSide];
                                    xTin3 = x[iSide];
                                    yTin3 = y[iSide];
                                    zTin3 = z[iSide];
                                    nTin1 = ntin[j7];
                                    xTin1 = x[j7];
                                    yTin1 = y[j7];
                                    zTin1 = z[j7];
                                    nTin4 = nTin3temp[j8];
                                    xTin4 = xTin3temp[j8];
                                    yTin4 = yTin3temp[j8];
                                    zTin4 = zTin3temp[j8];

                                    TwoLine
                                    (xTin2, yTin2, xTin1, yTin1,
                                       xTin3, yTin3, xTin4, yTin4,
                                       out xpoint1, out ypoint1, 1
                                    );
                                    if (xpoint1 == 0.0
                                       && ypoint1 == 0.0
                                       )
                                    {
                                        // Пересечений нет
                                        continue;
                                    }

                                    // Проверяется длина участков общей стороны
                                    dx = xTin3 - xTin2;
                                    // d4 is the distance from the crossing point to the nearer end
                                    // of the shared side. It is taken as the smaller of the
                                    // distance from corner 2 and the side length minus that
                                    // distance.
                                    dy = yTin3 - yTin2;
                                    el4 = Math.Sqrt(dx * dx + dy * dy);
                                    dx = xTin2 - xpoint1;
                                    dy = yTin2 - ypoint1;
                                    d1 = Math.Sqrt(dx * dx + dy * dy);
                                    d1b = el4 - d1;
                                    d4 = d1;
                                    if (d1b < d1)
                                    {
                                        d4 = d1b;
                                    }

                                    // Проверяется длина участков диагонали
                                    dx = xTin4 - xTin1;
                                    // d5 is the same measure along the segment from corner 1 to
                                    // corner 4.
                                    dy = yTin4 - yTin1;
                                    el8 = Math.Sqrt(dx * dx + dy * dy);
                                    dx = xTin1 - xpoint1;
                                    dy = yTin1 - ypoint1;
                                    d2 = Math.Sqrt(dx * dx + dy * dy);
                                    d2b = el8 - d2;
                                    d5 = d2;
                                    if (d2b < d2)
                                    {
                                        d5 = d2b;
                                    }

                                    // Equal lengths give no decision. Otherwise the ratios d1 = d4
                                    // / el4 and d2 = d5 / el8 are tested. Example: el4 = 10, el8 =
                                    // 12, with the crossing 4 from one end of the shared side and
                                    // 1 from one end of the other segment, gives d1 = 0.4 > 0.3
                                    // and d2 ≈ 0.083 < 0.1, so this neighbour is selected.
                                    if (el8 != el4)
                                    {
                                        // Относительное положение точки пересечения
                                        // на диагонали и на общей стороне
                                        //
                                        d2 = d5 / el8;
                                        d1 = d4 / el4;
                                        if (
                                           el8 > el4 && d1 > ddd && d2 < dfg
                                           )
                                        {
                                            kkk = j3;
                                            break;
                                        }
                                        // This is the mirror of the test above, with the roles of
                                        // the two segments exchanged.
                                        if (
                                           el4 > el8 && d2 > ddd && d1 < dfg
                                           )
                                        {
                                            kkk = j3;
                                            break;
                                        }
                                    }
                                }
                            }
                        }

                        //
                        // Преобразование выбранной пары треугольников
                        //

                        if (kkk != 0)
                        {
                            // kkk holds the neighbour's first slot. The pair is rewritten as
                            // corners (2, 1, 4) and (3, 1, 4), so segment 1–4 replaces the shared
                            // side 2–3.
                            u++;

                            panel.Text = "Wait...Triangles correction-" + String.Format("{0}", u);

                            kChanged++;

                            // Текущий треугольник: первая вершина общей стороны,
                            // противолежащие вершины
                            //
                            nTin[iCur] = nTin2;
                            // The current triangle becomes corners 2, 1, 4, with corner 2 repeated
                            // in the fourth slot to keep the closed four-slot layout.
                            xTin[iCur] = xTin2;
                            yTin[iCur] = yTin2;
                            zTin[iCur] = zTin2;

                            nTin[iCur + 1] = nTin1;
                            xTin[iCur + 1] = xTin1;
                            yTin[iCur + 1] = yTin1;
                            zTin[iCur + 1] = zTin1;

                            nTin[iCur + 2] = nTin4;
                            xTin[iCur + 2] = xTin4;
                            yTin[iCur + 2] = yTin4;
                            zTin[iCur + 2] = zTin4;

                            nTin[iCur + 3] = nTin2;
                            xTin[iCur + 3] = xTin2;
                            yTin[iCur + 3] = yTin2;
                            zTin[iCur + 3] = zTin2;

                            // Соседний треугольник: вторая вершина общей стороны,
                            // противолежащие вершины
                            //
                            nTin[kkk] = nTin3;
                            // The neighbour becomes corners 3, 1, 4, with corner 3 repeated in the
                            // fourth slot.
                            xTin[kkk] = xTin3;
                            yTin[kkk] = yTin3;
                            zTin[kkk] = zTin3;

                            nTin[kkk + 1] = nTin1;
                            xTin[kkk + 1] = xTin1;
                            yTin[kkk + 1] = yTin1;
                            zTin[kkk + 1] = zTin1;

                            nTin[kkk + 2] = nTin4;
                            xTin[kkk + 2] = xTin4;
                            yTin[kkk + 2] = yTin4;
                            zTin[kkk + 2] = zTin4;

                            nTin[kkk + 3] = nTin3;
                            xTin[kkk + 3] = xTin3;
                            yTin[kkk + 3] = yTin3;
                            zTin[kkk + 3] = zTin3;

                            // A flip ends the work on triangle j1, whose copied vertices are now
                            // out of date, and the sweep moves to the next triangle.
                            break;
                        }
                    }
                }

                // A sweep without flips leaves the data unchanged, so another sweep would repeat
                // the same comparisons, and the method returns. Otherwise the second sweep, when
                // allowed, runs over the updated triangles.
                if (kChanged == 0)
                {
                    return;
                }



            }

        }
    }

}
