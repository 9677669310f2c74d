/*
 * Builds an outer border polygon around a scattered point set and refines it, drives TIN
 * construction for a bordered area, and derives points along stream and lake lines and along a
 * profile between two wells. The border is built by walking from the lowest point to a nearby
 * neighbour chosen by azimuth. Passes that repeat until nothing changes then insert points lying
 * close to its edges. All methods work on parallel coordinate arrays with a separate count: inputs
 * are often 0-based with the count being the last index, while work and result arrays are mostly
 * 1-based. Triangle arrays hold four entries per triangle, with the fourth closing the ring back
 * to the first. Progress goes to a StatusBarPanel, and capacity overruns are reported with a
 * MessageBox and an early return.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace MyProfile
{
  partial class BorderPointMerger
  {

    //------------ Building External Borders  - инициализация границы по контуру трещин и точкам замеров мощности
    public static void BorderBuilding(ref int kPnt, ref double[] xPnt, ref double[] yPnt, out int kOut, double[] xOut, double[] yOut,
        int[] na, double[] xa, double[] ya, double[] azim, int[] nOut, int[] nIndex, StatusBarPanel panel)
    {
      //
      //  na       - index array
      //  xa, ya   - work array
      //  azim     - work array
      //  xOut, yOut, nOut, nIndex - work array
      //
      int K, L, J, N, M, I;
      double X1, Y1, X2, Y2, X0, Y0, X3, Y3, Az, Az0, Pi, A, B, Dlina, dLina, Xn, Yn, dX, dY;
      Pi = 3.1415926;
      // Scales the neighbour search radius, which is sqrt(core * bounding-box area / kPnt), so a
      // larger value lets each step of the walk reach farther points.
      int core = 30;//очень чувствительный показатель - скорость оконтуривания
      kOut = 0;
      X2 = Y2 = 0;
      panel.Text = "Wait.....Points Sorting";
      Cursor.Current = Cursors.WaitCursor;
      // N999999 goes by ref to the array initialisers. The value left in it, less 3, is the
      // highest index the correction phase may write into nOut and na before it reports "Index
      // array PolyExterior".
      int N999999 = 999999;
      doubleArray(xOut, ref N999999);
      doubleArray(yOut, ref N999999);
      doubleArray(xa, ref N999999);
      doubleArray(ya, ref N999999);
      doubleArray(azim, ref N999999);
      N999999 -= 3;
      A = 9999999;
      B = 9999999;
      X3 = -9999999;    
      Y3 = -9999999;
      // kPnt is the last index, not a count, so points 0..kPnt are scanned here and in every loop
      // below; A, B and X3, Y3 become the bounding-box minimum and maximum.
      for (J = 0; J <= kPnt; J++)
      {
        if (xPnt[J] < A) A = xPnt[J];
        if (yPnt[J] < B) B = yPnt[J];
        if (xPnt[J] > X3) X3 = xPnt[J];
        if (yPnt[J] > Y3) Y3 = yPnt[J];
      }
      // Exchange sort by ascending Y that swaps x together with y so the pairs stay intact. It
      // reorders the caller's arrays in place and leaves xPnt[0] as a lowest point, which is where
      // the walk starts.
      for (J = 0; J < kPnt; J++)
      {
        L = J + 1;
        for (K = L; K <= kPnt; K++)
        {
          if (yPnt[J] > yPnt[K])
          {
            X0 = xPnt[J];
            Y0 = yPnt[J];
            xPnt[J] = xPnt[K];
            yPnt[J] = yPnt[K];
            xPnt[K] = X0;
            yPnt[K] = Y0;
          }
        }
      }
      // Worked example: a 100 by 50 box holding kPnt = 300 gives Dlina = 30 * 5000 / 300 = 500 and
      // a search radius dLina of about 22.4.
      X0 = X3 - A;
      Y0 = Y3 - B;
      X1 = X0 * Y0;
      Dlina = Convert.ToDouble(core * X1 / kPnt);
      dLina = Math.Sqrt(Dlina);
      // Border vertices are kept 1-based: na holds indices into xPnt, while xa and ya hold copies
      // of their coordinates. J is the index of the last vertex added.
      J = 1;
      na[J] = 0;
      xa[J] = xPnt[0];
      ya[J] = yPnt[0];
      // The first reference direction is 1.5π, which points along negative Y in Atan2 terms; it is
      // later replaced after every step.
      Az0 = Pi + 0.5 * Pi;
      L = 1;
      // Each pass appends at most one vertex, so the walk is capped at kPnt + 1 steps even if it
      // never closes.
      for (int j = 0; j <= kPnt; j++)
      {
        panel.Text = "Wait.....Border building-1- " + Convert.ToString(j);
        // Once past the first step, L = 2 drops the start vertex na[1] from the used-vertex check.
        // This lets the walk come back to it and close the ring.
        if (J > 1)
          L = 2;
        K = -1;
        for (int k = 0; k <= kPnt; k++)
        {
          N = 0;
          if (J > 0)
          {
            for (int n = L; n <= J; n++)
            {
              if (na[n] == k) { N++; break; }
            }
          }
          if ((N > 0))
            continue;
          int m = 0;
          // A candidate whose segment from the current vertex would cross an earlier border edge
          // is rejected. A crossing within 0.003 of the start vertex is allowed, because that is
          // the ring closing. Only an intersection with both coordinates nonzero counts as a
          // crossing.
          if (J > 2)
          {
            X3 = xa[J];
            Y3 = ya[J];
            X1 = xPnt[k];
            Y1 = yPnt[k];
            for (int j1 = 2; j1 < J; j1++)
            {
              A = xa[j1 - 1];
              B = ya[j1 - 1];
              X0 = xa[j1];
              Y0 = ya[j1];
              X2 = 0;
              Y2 = 0;
              N = 1;
              TwoLine(A, B, X3, Y3, X0, Y0, X1, Y1, out X2, out Y2, ref N);
              if ((X2 != 0) && (Y2 != 0))
              {
                X0 = xa[1] - X2;
                Y0 = ya[1] - Y2;
                X1 = Math.Sqrt(X0 * X0 + Y0 * Y0);
                if (X1 < 0.003)
                  break;
                m++;
                break;
              }
            }
          }
          if ((m > 0))
            continue;
          // Points farther than dLina from the current vertex are ignored. The rest get an azimuth
          // in [0, 2π) and are packed from index 0 into azim, nIndex, xOut and yOut, with K as the
          // last filled index.
          X0 = xPnt[k] - xa[J];
          Y0 = yPnt[k] - ya[J];
          X1 = Math.Sqrt(X0 * X0 + Y0 * Y0);
          if ((X1 > dLina))
            continue;
          X0 = xPnt[k] - xa[J];
          Y0 = yPnt[k] - ya[J];
          Az = Math.Atan2(Y0, X0);
          if ((Az < 0))
            Az += 2 * Pi;
          K++;
          azim[K] = Az;
          nIndex[K] = k;
          xOut[K] = xPnt[k];
          yOut[K] = yPnt[k];
        }
        // If no point is reachable, the walk ends with the vertices found so far.
        if ((K < 0))
          break;
        // NearLine picks, from the K + 1 candidates, the xPnt index N to append, using their
        // azimuths and the reference Az0. The last argument is 1 in this pass and 2 in the second
        // pass.
        NearLine(K, azim, nIndex, Az0, out N, 1);
        X2 = xPnt[N];
        Y2 = yPnt[N];
        J++;
        na[J] = N;
        xa[J] = X2;
        ya[J] = Y2;
        // The walk stops as soon as the new vertex lands within 0.003 of the start vertex, so the
        // closing vertex is stored as a repeat of the first.
        X0 = xa[J] - xa[1];
        Y0 = ya[J] - ya[1];
        X1 = Math.Sqrt(X0 * X0 + Y0 * Y0);
        if (X1 < 0.003)
          break;
        // The next reference is the back azimuth from the new vertex to the previous one, turned
        // by 0.03π. Example: previous (0,0) and new (10,0) give Atan2(0,-10) = π, so Az0 becomes
        // 1.03π.
        X0 = xa[J - 1] - xa[J];
        Y0 = ya[J - 1] - ya[J];
        Az0 = Math.Atan2(Y0, X0);
        if ((Az0 < 0))
          Az0 += 2 * Pi;
        Az0 += 0.03 * Pi;
        if ((Az0 >= 2 * Pi))
          Az0 -= 2 * Pi;
      }
      // With fewer than four stored entries there is no usable polygon, and the method returns
      // with kOut still 0.
      if (((J < 4)))
        return;
      // The result is copied to the 0-based nOut, xOut and yOut, so kOut = J - 1 is the last
      // index, not a count.
      N = -1;
      for (K = 1; K <= J; K++)
      {
        N++;
        nOut[N] = na[K];
        xOut[N] = xa[K];
        yOut[N] = ya[K];
      }
      kOut = N;
      X0 = xOut[kOut] - xOut[0];
      Y0 = yOut[kOut] - yOut[0];
      X1 = Math.Sqrt(X0 * X0 + Y0 * Y0);
      // If the last vertex does not coincide with the first, the ring did not close. The walk is
      // then redone from the same start, with NearLine mode 2 and a different turning rule.
      if ((X1 > 0.003))
      {
        J = 1;
        na[J] = 0;
        xa[J] = xPnt[0];
        ya[J] = yPnt[0];
        Az0 = Pi + 0.5 * Pi;
        L = 1;
        for (int j2 = 0; j2 <= kPnt; j2++)
        {
          panel.Text = "Wait.....Border building-2- " + Convert.ToString(j2);
          if (J > 1)
            L = 2;
          K = -1;
          for (int k = 0; k <= kPnt; k++)
          {
            N = 0;
            if (J > 0)
            {
              for (int n = L; n <= J; n++)
              {
                if (na[n] == k) { N++; break; }
              }
            }
            if ((N > 0))
              continue;
            int m = 0;
            if (J > 2)
            {
              X3 = xa[J];
              Y3 = ya[J];
              X1 = xPnt[k];
              Y1 = yPnt[k];
              for (int j1 = 2; j1 < J; j1++)
              {
                A = xa[j1 - 1];
                B = ya[j1 - 1];
                X0 = xa[j1];
                Y0 = ya[j1];
                X2 = 0;
                Y2 = 0;
                N = 1;
                TwoLine(A, B, X3, Y3, X0, Y0, X1, Y1, out X2, out Y2, ref N);
                if ((X2 != 0) && (Y2 != 0))
                {
                  X0 = xa[1] - X2;
                  Y0 = ya[1] - Y2;
                  X1 = Math.Sqrt(X0 * X0 + Y0 * Y0);
                  if (X1 < 0.003)
                    break;
                  m++;
                  break;
                }
              }
            }
            if ((m > 0))
              continue;
            X0 = xPnt[k] - xa[J];
            Y0 = yPnt[k] - ya[J];
            X1 = Math.Sqrt(X0 * X0 + Y0 * Y0);
            if ((X1 > dLina))
              continue;
            X0 = xPnt[k] - xa[J];
            Y0 = yPnt[k] - ya[J];
            Az = Math.Atan2(Y0, X0);
            if ((Az < 0))
              Az += 2 * Pi;
            K++;
            azim[K] = Az;
            nIndex[K] = k;
            xOut[K] = xPnt[k];
            yOut[K] = yPnt[k];
          }
          if ((K < 0))
            break;
          NearLine(K, azim, nIndex, Az0, out N, 2);
          X2 = xPnt[N];
          Y2 = yPnt[N];
          J++;
          na[J] = N;
          xa[J] = X2;
          ya[J] = Y2;
          X0 = xa[J] - xa[1];
          Y0 = ya[J] - ya[1];
          X1 = Math.Sqrt(X0 * X0 + Y0 * Y0);
          if (X1 < 0.003)
            break;
          X0 = xa[J - 1] - xa[J];
          Y0 = ya[J - 1] - ya[J];
          Az0 = Math.Atan2(Y0, X0);
          if ((Az0 < 0))
            Az0 += 2 * Pi;
          // In this pass the reference is the back azimuth turned back by a quarter turn and
          // wrapped into [0, 2π). Example: a back azimuth of 0.25π gives 1.75π.
          Az0 -= 0.5 * Pi;
          if ((Az0 < 0))
            Az0 += 2 * Pi;
        }
        if (((J < 4)))
          return;
        N = -1;
        for (K = 1; K <= J; K++)
        {
          N++;
          nOut[N] = na[K];
          xOut[N] = xa[K];
          yOut[N] = ya[K];
        }
        kOut = N;
      }
      // Correction phase: each pass rebuilds the border into nOut, xOut and yOut, inserting at
      // most one extra point per edge, and copies the result back into na, xa and ya. Passes
      // repeat until one inserts nothing or kPnt passes have run.
      N = 0;
      nOut[N] = na[1];
      xOut[N] = xa[1];
      yOut[N] = ya[1];
      Xn = Yn = 0;
      for (int j = 1; j <= kPnt; j++)
      {
        panel.Text = "Wait.....Border correction " + Convert.ToString(j);
        L = 0;
        N = 0;
        nOut[N] = na[1];
        xOut[N] = xa[1];
        yOut[N] = ya[1];
        // For edge K-1 to K, X1 is the edge length. Only points not already on the border and
        // within X1 of both edge ends are considered.
        for (K = 2; K <= J; K++)
        {
          A = xa[K - 1];
          B = ya[K - 1];
          X0 = xa[K];
          Y0 = ya[K];
          X2 = X0 - A;
          Y2 = Y0 - B;
          X1 = Math.Sqrt(X2 * X2 + Y2 * Y2);
          X2 = 9999999;
          M = -1;
          for (int k = 0; k <= kPnt; k++)
          {
            I = 0;
            for (int m = 1; m <= J; m++)
            {
              if (na[m] == k) { I++; break; }
            }
            if ((I > 0))
              continue;
            X0 = xPnt[k] - A;
            Y0 = yPnt[k] - B;
            X3 = Math.Sqrt(X0 * X0 + Y0 * Y0);
            if ((X3 > X1))
              continue;
            X0 = xPnt[k] - xa[K];
            Y0 = yPnt[k] - ya[K];
            X3 = Math.Sqrt(X0 * X0 + Y0 * Y0);
            if ((X3 > X1))
              continue;
            DistPnt(xPnt[k], yPnt[k], A, B, xa[K], ya[K], out X3, out I, out X0, out Y0);
            if ((I != 0))
            {
              dX = X0 - A;
              dY = Y0 - B;
              Dlina = Math.Sqrt(dX * dX + dY * dY);
              dX = X0 - xa[K];
              dY = Y0 - ya[K];
              dLina = Math.Sqrt(dX * dX + dY * dY);
              if (Dlina <= 0.05 * X1) continue;
              if ((dLina <= 0.05 * X1)) continue;
              if ((X2 <= X3)) continue;
              X2 = X3;
              M = k;
              Xn = xPnt[k];
              Yn = yPnt[k];
            }
          }
          // The nearest candidate is inserted between the edge ends when it lies closer than 0.16
          // of the edge length. Example: for an edge of length 100, its foot must be more than 5
          // from each end and the point within 16 of the edge.
          if ((X2 < 0.16 * X1))
          {
            if (N > N999999)
            {
              MessageBox.Show("Index array PolyExterior");
              return;
            }
            L++;
            N++;
            nOut[N] = M;
            xOut[N] = Xn;
            yOut[N] = Yn;
          }
          // The capacity is checked before every write so that N + 1 stays within the initialised
          // arrays.
          if (N > N999999)
          {
            MessageBox.Show("Index array PolyExterior");
            return;
          }
          N++;
          nOut[N] = na[K];
          xOut[N] = xa[K];
          yOut[N] = ya[K];
        }
        // L counts insertions in this pass; zero means the border no longer changes.
        if ((L == 0))
          break;
        // The rebuilt border is copied back into the 1-based na, xa and ya, and J becomes its new
        // vertex count for the next pass.
        J = 0;
        for (int n = 0; n <= N; n++)
        {
          if (J > N999999)
          {
            MessageBox.Show("Index array PolyExterior");
            return;
          }
          J++;
          na[J] = nOut[n];
          xa[J] = xOut[n];
          ya[J] = yOut[n];
        }
      }
      // kOut is the last 0-based index of the final border in nOut, xOut and yOut.
      kOut = N;
      panel.Text = "Ready...";
    }
    //----------------------End of the Bordering

    //--------------------------------------------------------
    //       Построить TIN-поверхность в границах
    //
    //     fileAdd            - имя входного файла isopach
    //
    //     kBorder            - количество вершин границы
    //     xBorder            - координата Х вершин границы
    //     yBorder            - координата Y вершин границы
    //     kPntVert           - количество точек замера
    //     nHeig              - код точки замера
    //     xPnt               - координата Х точки замера
    //     yPnt               - координата Y точки замера
    //     zPnt               - координата Z точки замера
    //
    //     kSqu               - количество вершин гидросети
    //     xWork1             
    //     yWork1             
    //     xWork2             
    //     yWork2             
    //     nDop1              - массивы для гидросети       
    //     nDop2              
    //     nDop3              
    //     nPik               
    //     xPik               
    //     yPik               
    //     zPik               
    //
    //     kTriang            - количество треугольников
    //     nTre, xTre, yTre, zTre - TIN-поверхность
    //
    //   параметры построения TIN:
    //
    //     kMaxTre  -  maximal number of triangles
    //
    //   параметры построения гидросети
    //
    //     nWork1, xAdd, yAdd, zAdd
    //     nSour1, nSour2, nSpot, xSpot, ySpot, zSpot - рабочие массивы для гидросети
    //     xOut, yOut, nWork2, np1, np2, xDop, yDop - рабочие массивы для гидросети
    //
    //     параметры включения в TIN-поверхность дополнительных вершин
    //              и улучшения формы получаемых треугольников
    //
    //     nCent    -  код вершины (if nCent < 0 TIN-vertex cannot change by NodeForm)
    //     xCent, yCent, zCent - координаты дополнительных вершин
    //
    //   параметры включения дополнительных параметров
    //             - вершин исходного полигона
    //
    //            xPol, yPol  - координаты вершин полигона
    //
    public static void TinCreate(string fileAdd, int kBorder, double[] xBorder, double[] yBorder, int kPntVert,
        int[] nHeig, double[] xPnt, double[] yPnt, double[] zPnt,
        out int kSqu, double[] xWork1, double[] yWork1, double[] xWork2, double[] yWork2,
        int[] nDop1, int[] nDop2, int[] nDop3, int[] nPik, double[] xPik, double[] yPik, double[] zPik,
        out int kTriang, int[] nTre, double[] xTre, double[] yTre, double[] zTre,
        int[] nWork1, double[] xAdd, double[] yAdd, double[] zAdd, int[] nSour1, int[] nSour2,
        int[] nSpot, double[] xSpot, double[] ySpot, double[] zSpot, double[] xOut, double[] yOut,
        int[] nWork2, int[] np1, int[] np2, double[] xDop, double[] yDop, double[] zDop,
        int[] nCent, double[] xCent, double[] yCent, double[] zCent,
        double[] xPol, double[] yPol, int[] nWork, double[] xWork, double[] yWork, double[] zWork,
        int[] nParc, double[] xParc, double[] yParc, double[] zParc, double[] pWork, double[] rWork,
        double[] xSel, double[] ySel, int kMaxTre, StatusBarPanel panel1)
    {
      kTriang = 0;
      kSqu = 0;
      int N18;
      double X1, Y1, X2;
      // N18, as left by the initialisers and less 4, is the cap on kTriang checked after
      // DivideArea and after TreArea.
      N18 = 999999;
      intArray(nTre, ref N18);
      doubleArray(xTre, ref N18);
      doubleArray(yTre, ref N18);
      doubleArray(zTre, ref N18);
      N18 -= 4;
      // DivideArea fills kSqu, the hydro-network work arrays and the first triangle arrays. Its
      // kTriang is checked against the cap before TinInBorder reads the arrays.
      DivideArea(kBorder, xBorder, yBorder, kPntVert, nHeig, xPnt, yPnt, zPnt, out kSqu, xWork1, yWork1, xWork2, yWork2, nDop1, nDop2, nDop3, nPik, xPik, yPik, zPik, out kTriang, nTre, xTre, yTre, zTre, nWork1, xAdd, yAdd, zAdd, nSour1, nSour2, nSpot, xSpot, ySpot, zSpot, xOut, yOut, nWork2, np1, np2, xDop, yDop, panel1);
      if (kTriang > N18)
      {
        MessageBox.Show("Index array TinCreate");
        return;
      }
      panel1.Text = "Wait......TIN sorting - 1";
      // TinInBorder takes the border polygon and may change kTriang. It runs once after DivideArea
      // and again after TreArea.
      TinInBorder(kBorder, xBorder, yBorder, ref kTriang, nTre, xTre, yTre, zTre);
      panel1.Text = "Ready..";
      // TreArea works on the triangle arrays by ref, together with the work arrays DivideArea
      // filled, the extra vertices in nCent, xCent, yCent and zCent, and the polygon in xPol and
      // yPol.
      TreArea(fileAdd, kSqu, xWork1, yWork1, xWork2, yWork2, nDop1, nDop2, nDop3, nPik, xPik, yPik, zPik, ref kTriang, ref nTre, ref xTre, ref yTre, ref zTre, nWork1, xDop, yDop, zDop, nWork2, xAdd, yAdd, zAdd, nCent, xCent, yCent, zCent, xPol, yPol, nSpot, xSpot, ySpot, zSpot, nWork, xWork, yWork, zWork, xOut, yOut, nParc, xParc, yParc, zParc, pWork, rWork, xSel, ySel, kMaxTre, panel1);
      if (kTriang > N18)
      {
        MessageBox.Show("Index array TinCreate");
        return;
      }
      panel1.Text = "Wait......TIN sorting - 2";
      TinInBorder(kBorder, xBorder, yBorder, ref kTriang, nTre, xTre, yTre, zTre);
      panel1.Text = "Ready..";
      panel1.Text = "Wait......TIN correction";
      TriangleForm(ref kTriang, nTre, xTre, yTre, zTre,panel1);
      panel1.Text = "Ready..";
      // Every triangle vertex entry 1..kTriang lying within 0.09 of a measurement point
      // 0..kPntVert takes that point's z, and the first match wins. Example: vertex (10,10) and
      // point (10.05,10.05) are about 0.071 apart, so the point's z is taken.
      for (int i = 1; i <= kTriang; i++)
      {
        for (int j = 0; j <= kPntVert; j++)
        {
          X1 = xTre[i] - xPnt[j];
          Y1 = yTre[i] - yPnt[j];
          X2 = Math.Sqrt(X1 * X1 + Y1 * Y1);
          if ((X2 < 0.09))
          {
            zTre[i] = zPnt[j];
            break;
          }
        }
      }
    }
    //------------------------------------End of TIN-Surfaccing

    //---------------------------------------------------------
    //    определение точек линий ручьев и озер
    //    для интерполирования значений эквипотенциалей
    //    при построении линий Isopach
    //
    //    kLineInput             -   количество линий
    //    k1, k2, 
    //    nLineCode              -   код линии: ручей, озеро и др.
    //    xLin, yLin             -   координаты вершин
    //
    //    kSide                  -   количество сторон выборки
    //    s1Name, s2Name         -   имена начальной и конечной точек
    //    x1Side, y1Side         -   координаты начальной точки стороны
    //    z1Side, z2Side         -   значения на концах стоваемого отрезка
    //    x2Side, y2Side         -   координаты конечной точки стороны
    //
    //    kPntLake               -   количество точек на линиях ручьев и озер
    //    nLake                  -   код линии ручья, озера и др.
    //    xLake,yLake, zLake     -   координаты и значения на точках
    //    sLake1, sLake2         -   имена начальной и конечной скважин
    //
    public static void PointLake(int kLineInput, int[] k1, int[] k2, int[] nLineCode, double[] xLin, double[] yLin,
                                int kSide, string[] s1Name, double[] x1Side, double[] y1Side, double[] z1Side,
                                string[] s2Name, double[] x2Side, double[] y2Side, double[] z2Side,
                                out int kPntLake, int[] nLake, string[] sLake1, string[] sLake2, double[] xLake, double[] yLake, double[] zLake)
    {
      kPntLake = 0;
      int M, N, I, J;
      double Xb, Yb, Xe, Ye, X1, Y1, X2, Y2, X9, Y9, X0, Z, Dlina, dLina;
      int N999999 = 999999;
      // Output arrays are 1-based with kPntLake as the count. The initialised length, less 3,
      // bounds kPntLake.
      intArray(nLake, ref N999999);
      stringArray(sLake1, ref N999999);
      stringArray(sLake2, ref N999999);
      doubleArray(xLake, ref N999999);
      doubleArray(yLake, ref N999999);
      doubleArray(zLake, ref N999999);
      N999999 -= 3;
      // Each side j runs from (x1Side,y1Side) to (x2Side,y2Side). dLina is its length and Z is the
      // change in value from its start to its end.
      for (int j = 1; j <= kSide; j++)
      {
        Xb = x1Side[j];
        Yb = y1Side[j];
        Xe = x2Side[j];
        Ye = y2Side[j];

        X9 = Xe - Xb;
        Y9 = Ye - Yb;
        dLina = Math.Sqrt(X9 * X9 + Y9 * Y9);

        Z = z2Side[j] - z1Side[j];
        for (int i = 1; i <= kLineInput; i++)
        {
          // Only lines coded 95 to 99 are used. Their vertices k1[i]..k2[i] in xLin and yLin form
          // consecutive segments, each tested against the side.
          if ((nLineCode[i] >= 95) && (nLineCode[i] <= 99))
          {
            M = k1[i];
            N = k2[i];
            for (I = M + 1; I <= N; I++)
            {
              X1 = xLin[I - 1];
              Y1 = yLin[I - 1];
              X2 = xLin[I];
              Y2 = yLin[I];
              J = 1;
              // X1 and Y1 go in by value as the segment start and come back through out as the
              // crossing point. The values passed in are copied before TwoLine writes them. A
              // result of exactly (0,0) is treated as no crossing.
              TwoLine(Xb, Yb, X1, Y1, Xe, Ye, X2, Y2, out X1, out Y1, ref J);
              if ((X1 != 0) || (Y1 != 0))
              {
                kPntLake = kPntLake + 1;
                nLake[kPntLake] = nLineCode[i];
                sLake1[kPntLake] = s1Name[j];
                sLake2[kPntLake] = s2Name[j];
                xLake[kPntLake] = X1;
                yLake[kPntLake] = Y1;
                X9 = X1 - Xb;
                Y9 = Y1 - Yb;
                Dlina = Math.Sqrt(X9 * X9 + Y9 * Y9);
                // The value is interpolated linearly along the side. Example: z1 = 10, z2 = 20, a
                // side 100 long and a crossing 30 from its start give 10 + 10 * 30 / 100 = 13.
                X0 = z1Side[j] + Z * Dlina / dLina;
                zLake[kPntLake] = X0;
                if ((kPntLake > N999999))
                {
                  MessageBox.Show("Index array PointLake");
                  return;
                }
              }
             }
           }
        }
      }
    }
    //-------------- END of PointLake

    //-------------------------------------------------------
    //        определение разреза по линии ручьев, озер
    //        сортировка по расстоянию от первой точки
    //        определяется протяженность разреза
    //
    //    sName1             - name of the first point
    //    x1Well, y1Well     - well coordinates
    //    z1Well             - isopach value on the first well
    //    sName2             - name of the last point
    //    x2Well, y2Well     - well coordinates
    //    z2Well             - isopach value on the last well
    //
    //    kLineInput         - number of points of the stream
    //    k1, k2: xLin, yLin - arrays of coordinates
    //
    //    kTriang            - number of triangles
    //    xTre,yTre,zTre     - arrays of coordinates and code values
    //
    //    kPntProf           - number of point of the profile
    //    sPntProf           - output code value
    //    xPntProf, yPntProf - output coordinates
    //    zPntProf           - output value: from isopach
    //
    //    tolDist            - допустимое отклонение основной кривой от побочных
    //
    public static void ProfilLine(string sName1, double x1Well, double y1Well, double z1Well, int n1Layer,
                              string sName2, double x2Well, double y2Well, double z2Well, int n2Layer,
                              int kTriang, double[] xTre, double[] yTre, double[] zTre,
                              int kLineInput, int[] k1, int[] k2, int[] nLineCode, double[] xLin, double[] yLin,
                              out int kPntProf, string[] sPntProf, double[] xPntProf, double[] yPntProf, double[] zPntProf,
                              double[] pWork, int[] nWork, double tolDist)
    {
      int N, M, I, K, KK, II, M1, N1, J;
      // Entries 1..4 of these arrays hold one triangle's vertex entries at a time.
      double[] xTr = new double[6];
      double[] yTr = new double[6];
      double[] zTr = new double[6];
      double X0, Y0, R, S, X1, Y1, X2, Y2, X9, Y9, Z, Dist, dLina, minDist, maxDist;
      string s0 = "";
      kPntProf = 0;
      // A non-positive tolerance falls back to 0.5. This is the minimum spacing between a new
      // triangle-edge crossing and any profile point already stored.
      if (tolDist <= 0)
        tolDist = 0.5;
      int N999999 = 999999;
      doubleArray(xPntProf, ref N999999);
      doubleArray(yPntProf, ref N999999);
      N999999 -= 3;
      //---------------------------------
      //       определение точек кривой
      //---------------------------------
      //---------------------------------
      // первая точка - она есть всегда
      //---------------------------------
      kPntProf = kPntProf + 1;
      // All profile arrays are 1-based. nWork holds each point's line code, and pWork holds its
      // distance from well 1, which serves as the sort key; the first well sits at distance 0.
      nWork[kPntProf] = 0;
      sPntProf[kPntProf] = sName1;
      xPntProf[kPntProf] = x1Well;
      yPntProf[kPntProf] = y1Well;
      zPntProf[kPntProf] = z1Well;
      pWork[kPntProf] = 0;
      // A layer code of 95 to 99 marks the first well as lying on a stream or lake line. Its label
      // becomes that code.
      if ((n1Layer > 94) && (n1Layer < 100))
      {
        nWork[kPntProf] = n1Layer;
        sPntProf[kPntProf] = string.Format("{0}", n1Layer);
      }
      //--------------------------------------------------
      //  возможные точки - два ручья, два озера
      //  требуемая точка определяется интерполяцией
      //  определяется расстояние от первой точки
      //--------------------------------------------------
      if (kLineInput > 0)
      {
        // Crossings of the well-to-well line with every input line are added whatever their code.
        // Their z stays 0 so that it is filled from the TIN later.
        for (int i = 1; i <= kLineInput; i++)
        {
          M1 = k1[i];
          N1 = k2[i];
          for (I = M1 + 1; I <= N1; I++)
          {
            X0 = xLin[I - 1];
            Y0 = yLin[I - 1];
            X2 = xLin[I];
            Y2 = yLin[I];
            Y9 = Y2 - Y0;
            X9 = X2 - X0;
            J = 1;
            TwoLine(x1Well, y1Well, X0, Y0, x2Well, y2Well, X2, Y2, out X1, out Y1, ref J);
            if ((X1 != 0) || (Y1 != 0))
            {
              if ((kPntProf > N999999))
              {
                MessageBox.Show("Index array ProfilLine");
                return;
              }
              kPntProf = kPntProf + 1;
              nWork[kPntProf] = nLineCode[i];
              sPntProf[kPntProf] = string.Format("{0}", nLineCode[i]);
              xPntProf[kPntProf] = X1;
              yPntProf[kPntProf] = Y1;
              zPntProf[kPntProf] = 0;
              Y0 = x1Well - X1;
              X0 = y1Well - Y1;
              dLina = Math.Sqrt(Y0 * Y0 + X0 * X0);
              pWork[kPntProf] = dLina;
            }
          }
        }
      }
      //--------------------------------
      //    последняя точка - есть всегда
      //--------------------------------
      kPntProf = kPntProf + 1;
      nWork[kPntProf] = 0;
      sPntProf[kPntProf] = sName2;
      xPntProf[kPntProf] = x2Well;
      yPntProf[kPntProf] = y2Well;
      zPntProf[kPntProf] = z2Well;
      // The second well's key is the full well-to-well length.
      Y9 = x2Well - x1Well;
      X9 = y2Well - y1Well;
      dLina = Math.Sqrt(Y9 * Y9 + X9 * X9);
      pWork[kPntProf] = dLina;
      if ((n2Layer > 94) && (n2Layer < 100))
      {
        nWork[kPntProf] = n2Layer;
        sPntProf[kPntProf] = string.Format("{0}", n2Layer);
      }
      minDist = maxDist = 0;
      //--------------------------------
      //       сортировка по dLina
      //--------------------------------
      if (kPntProf > 1)
      {
        // Exchange sort by ascending distance that moves all five parallel arrays together, so
        // each point's code, name, coordinates and value stay aligned.
        for (int i = 1; i < kPntProf; i++)
        {
          J = i + 1;
          for (int j = J; j <= kPntProf; j++)
          {
            if ((pWork[i] > pWork[j]))
            {
              N = nWork[i];
              s0 = sPntProf[i];
              X1 = xPntProf[i];
              Y1 = yPntProf[i];
              Z = zPntProf[i];
              dLina = pWork[i];
              nWork[i] = nWork[j];
              sPntProf[i] = sPntProf[j];
              xPntProf[i] = xPntProf[j];
              yPntProf[i] = yPntProf[j];
              zPntProf[i] = zPntProf[j];
              pWork[i] = pWork[j];
              nWork[j] = N;
              sPntProf[j] = s0;
              xPntProf[j] = X1;
              yPntProf[j] = Y1;
              zPntProf[j] = Z;
              pWork[j] = dLina;
            }
          }
        }
      }
      // When both wells are coded the method ends here. No triangle crossings are added, and line
      // crossings keep z = 0, because the height fill further down is skipped.
      if ((n1Layer > 94) && (n1Layer < 100) && (n2Layer > 94) && (n2Layer < 100))
        return;
      // Only the first well is coded. The stretch from it to the next sorted point is bounded by
      // minDist and maxDist, and that next point takes the first well's value. Example: keys 0 and
      // 40 give the range (0, 40).
      if ((n1Layer > 94) && (n1Layer < 100))
      {
        if ((n2Layer < 95) || (n2Layer > 99))
        {
          minDist = pWork[1];
          maxDist = pWork[2];
          zPntProf[2] = z1Well;
        }
      }
      // This mirrors the case above for a coded second well, using the last two sorted points.
      if ((n1Layer < 95) || (n1Layer > 99))
      {
        if ((n2Layer > 94) && (n2Layer < 100))
        {
          minDist = pWork[kPntProf - 1];
          maxDist = pWork[kPntProf];
          zPntProf[kPntProf - 1] = z2Well;
        }
      }
      //---------------------------------
      //       определение точек границы
      //---------------------------------
      N = kTriang / 4;
      II = -3;
      for (int i = 1; i <= N; i++)
      {
        II = II + 4;
        xTr[1] = xTre[II];
        yTr[1] = yTre[II];
        zTr[1] = zTre[II];
        xTr[2] = xTre[II + 1];
        yTr[2] = yTre[II + 1];
        zTr[2] = zTre[II + 1];
        xTr[3] = xTre[II + 2];
        yTr[3] = yTre[II + 2];
        zTr[3] = zTre[II + 2];
        xTr[4] = xTre[II + 3];
        yTr[4] = yTre[II + 3];
        zTr[4] = zTre[II + 3];
        M = 4;
        for (KK = 2; KK <= M; KK++)
        {
          X0 = xTr[KK - 1];
          Y0 = yTr[KK - 1];
          R = zTr[KK - 1];
          X1 = xTr[KK];
          Y1 = yTr[KK];
          S = zTr[KK];
          Y2 = S - R;
          Y9 = X1 - X0;
          X9 = Y1 - Y0;
          // The edge length is taken before TwoLine overwrites X1 and Y1 with the crossing. Z is
          // interpolated from R to S along the edge. Example: R = 10, S = 14, length 2 and a
          // crossing 0.5 from the edge start give 11.
          dLina = Math.Sqrt(Y9 * Y9 + X9 * X9);
          J = 1;
          TwoLine(x1Well, y1Well, X0, Y0, x2Well, y2Well, X1, Y1, out X1, out Y1, ref J);
          if ((X1 != 0) || (Y1 != 0))
          {
            Y9 = X1 - X0;
            X9 = Y1 - Y0;
            Dist = Math.Sqrt(Y9 * Y9 + X9 * X9);
            Z = R + Dist * Y2 / dLina;
            // A crossing within tolDist of any point already stored is skipped. This includes
            // earlier triangle crossings, so an edge shared by two triangles adds one point.
            J = 0;
            if ((kPntProf > 0))
            {
              for (K = 1; K <= kPntProf; K++)
              {
                Y9 = xPntProf[K] - X1;
                X9 = yPntProf[K] - Y1;
                dLina = Math.Sqrt(Y9 * Y9 + X9 * X9);
                if ((dLina < tolDist))
                {
                  J++;
                  break;
                }
              }
            }
            if ((J > 0))
              continue;
            if ((kPntProf > N999999))
            {
              MessageBox.Show("Index array ProfilLine");
              return;
            }
            kPntProf = kPntProf + 1;
            nWork[kPntProf] = 0;
            sPntProf[kPntProf] = "A";
            xPntProf[kPntProf] = X1;
            yPntProf[kPntProf] = Y1;
            zPntProf[kPntProf] = Z;
            Y9 = x1Well - X1;
            X9 = y1Well - Y1;
            dLina = Math.Sqrt(Y9 * Y9 + X9 * X9);
            pWork[kPntProf] = dLina;
            // A crossing strictly inside the coded stretch inherits that well's layer code, with
            // n2Layer tested first.
            if ((maxDist > 0) && (dLina > minDist) && (dLina < maxDist) && (n2Layer > 94) && (n2Layer < 100))
            {
              nWork[kPntProf] = n2Layer;
              sPntProf[kPntProf] = string.Format("{0}", n2Layer);
            }
            else if ((maxDist > 0) && (dLina > minDist) && (dLina < maxDist) && (n1Layer > 94) && (n1Layer < 100))
            {
              nWork[kPntProf] = n1Layer;
              sPntProf[kPntProf] = string.Format("{0}", n1Layer);
            }
          }
        }
      }
      //--------------------------------------------------
      //       сортировка точек
      //--------------------------------------------------
      if (kPntProf < 2)
        return;
      for (int i = 1; i < kPntProf; i++)
      {
        J = i + 1;
        for (int j = J; j <= kPntProf; j++)
        {
          if ((pWork[i] > pWork[j]))
          {
            N = nWork[i];
            s0 = sPntProf[i];
            X1 = xPntProf[i];
            Y1 = yPntProf[i];
            Z = zPntProf[i];
            dLina = pWork[i];
            nWork[i] = nWork[j];
            sPntProf[i] = sPntProf[j];
            xPntProf[i] = xPntProf[j];
            yPntProf[i] = yPntProf[j];
            zPntProf[i] = zPntProf[j];
            pWork[i] = pWork[j];
            nWork[j] = N;
            sPntProf[j] = s0;
            xPntProf[j] = X1;
            yPntProf[j] = Y1;
            zPntProf[j] = Z;
            pWork[j] = dLina;
          }
        }
      }
      // Points 0.2 or closer together are thinned, and a point is marked removed by setting both
      // coordinates to 0. A point whose predecessor is already removed is left alone.
      J = 0;
      for (K = 2; K <= kPntProf; K++)
      {
        if ((xPntProf[K - 1] == 0) && (yPntProf[K - 1] == 0)) continue;
        if ((K < kPntProf))
        {
          // Interior points coded 95 to 99 are always kept. Other interior points too close to
          // their predecessor are removed.
          if ((nWork[K] > 94) && (nWork[K] < 100)) 
            continue;
          Y9 = xPntProf[K] - xPntProf[K - 1];
          X9 = yPntProf[K] - yPntProf[K - 1];
          dLina = Math.Sqrt(Y9 * Y9 + X9 * X9);
          if ((dLina < 0.2))
          {
            xPntProf[K] = 0;
            yPntProf[K] = 0;
            continue;
          }
        }
        // The last point is always kept. Instead, its predecessor is dropped when it is too close
        // and not coded.
        if ((K == kPntProf))
        {
          Y9 = xPntProf[K] - xPntProf[K - 1];
          X9 = yPntProf[K] - yPntProf[K - 1];
          dLina = Math.Sqrt(Y9 * Y9 + X9 * X9);
          if (dLina < 0.2 && xPntProf[K - 1] != 0 && yPntProf[K - 1] != 0)
          {
            if ((nWork[K - 1] <= 94) || (nWork[K - 1] >= 100))
            {
              xPntProf[K - 1] = 0;
              yPntProf[K - 1] = 0;
            }
          }
        }
      }
      // Removed entries, and any entry lying at exactly (0,0), are squeezed out. Any kept point
      // whose value is 0 gets its height from the triangles through HeightPoint.
      J = 0;
      for (int k = 1; k <= kPntProf; k++)
      {
        if ((xPntProf[k] == 0) && (yPntProf[k] == 0))
          continue; 
        J++;
        nWork[J] = nWork[k];
        sPntProf[J] = sPntProf[k];
        xPntProf[J] = xPntProf[k];
        yPntProf[J] = yPntProf[k];
        zPntProf[J] = zPntProf[k];
        pWork[J] = pWork[k];
        X1 = 0;
        if (zPntProf[J] == 0)
        {
          HeightPoint(kTriang, xTre, yTre, zTre, xPntProf[J], yPntProf[J], out X1);
          zPntProf[J] = X1;
        }
      }
      kPntProf = J;
      //---------------------------------
      //       замена номеров точек
      //       значений z-заданных точек
      //---------------------------------
      if ((n1Layer > 94) && (n1Layer < 100))
      {
        if ((n2Layer < 95) || (n2Layer > 99))
        {
          sPntProf[1] = string.Format("{0}", n1Layer); 
          for (K = 2; K <= kPntProf; K++)
          {
            if (nWork[K] == n1Layer)
              zPntProf[K] = zPntProf[1];
          }
        }
      }
      if ((n2Layer > 94) && (n2Layer < 100))
      {
        if ((n1Layer < 95) || (n1Layer > 99))
        {
          sPntProf[kPntProf] = string.Format("{0}", n2Layer); 
          for (K = 1; K < kPntProf; K++)
          {
            if (nWork[K] == n2Layer)
              zPntProf[K] = zPntProf[kPntProf];
          }
        }
      }
      return;
    }
    //--------------- END of ProfilLine
   
    //------------------------------------------------------
    //      определение скважин, ближайших к выбранной точке
    //
    //     xc, yc           - координаты выбранной точки
    //
    //     kWellTre         - массив MIF-TIN-поверхности, по которой строится профиль
    //     wellTre          - коды скважин
    //     xWellTre         - координата Х скважины
    //     yWellTre         - координата Y скважины
    //     zWellTre         - координата Z скважины
    //
    //     sWell1           - первая возможная скважина
    //     sWell2           - вторая возможная скважина
    //
    public static void DepthWell(double xc, double yc, int kWellTre, string[] wellTre, double[] xWellTre, double[] yWellTre, double[] zWellTre, 
      out string sWell1, out string sWell2)
    {
      int L, K, I, M;
      string[] aSA = new string[6];
      double[] aSP = new double[6], aSE = new double[6];
      sWell1 = sWell2 = "";
      int N = 0;
      // L is the number of triangles. Their entries come in groups of four starting at K = 1, 5, 9
      // and so on.
      L = kWellTre / 4;
      K = -3;
      double X0, Y0, R, S;
      double minDist = 9999999;
      double X1, Y1, dist;
      int Den_1, Den_2;
      // The first pass finds, over all triangles, the edge nearest the picked point among those
      // for which DistPnt reports M > 0. N remembers the group start of that edge's triangle.
      for (Den_1 = 1; Den_1 <= L; Den_1++)
      {
        K = K + 4;
        aSA[1] = wellTre[K];
        aSP[1] = xWellTre[K];
        aSE[1] = yWellTre[K];
        aSA[2] = wellTre[K + 1];
        aSP[2] = xWellTre[K + 1];
        aSE[2] = yWellTre[K + 1];
        aSA[3] = wellTre[K + 2];
        aSP[3] = xWellTre[K + 2];
        aSE[3] = yWellTre[K + 2];
        aSA[4] = wellTre[K + 3];
        aSP[4] = xWellTre[K + 3];
        aSE[4] = yWellTre[K + 3];
        I = 4;
        for (Den_2 = 2; Den_2 <= I; Den_2++)
        {
          X0 = aSP[Den_2 - 1];
          Y0 = aSE[Den_2 - 1];
          X1 = aSP[Den_2];
          Y1 = aSE[Den_2];
          DistPnt(xc, yc, X0, Y0, X1, Y1, out dist, out M, out R, out S);
          if ((M > 0) && (minDist > dist))
          {
            minDist = dist;
            N = K;
            // The name taken is the vertex opposite the edge: edge 1-2 gives entry 3, edge 2-3
            // gives entry 1, and edge 3-4 gives entry 2, since entry 4 repeats entry 1.
            if (Den_2 == 2) sWell1 = aSA[3];
            if (Den_2 == 3) sWell1 = aSA[1];
            if (Den_2 == 4) sWell1 = aSA[2];
          }
        }
      }
      // The second pass skips the first pass's triangle and picks the opposite vertex of the
      // nearest edge among the others. If no edge qualifies, the name stays empty. Because K is
      // never 0, nothing is skipped when the first pass found nothing.
      K = -3;
      minDist = 9999999;
      for (Den_1 = 1; Den_1 <= L; Den_1++)
      {
        K = K + 4;
        if (N == K) continue;
        aSA[1] = wellTre[K];
        aSP[1] = xWellTre[K];
        aSE[1] = yWellTre[K];
        aSA[2] = wellTre[K + 1];
        aSP[2] = xWellTre[K + 1];
        aSE[2] = yWellTre[K + 1];
        aSA[3] = wellTre[K + 2];
        aSP[3] = xWellTre[K + 2];
        aSE[3] = yWellTre[K + 2];
        aSA[4] = wellTre[K + 3];
        aSP[4] = xWellTre[K + 3];
        aSE[4] = yWellTre[K + 3];
        I = 4;
        for (Den_2 = 2; Den_2 <= I; Den_2++)
        {
          X0 = aSP[Den_2 - 1];
          Y0 = aSE[Den_2 - 1];
          X1 = aSP[Den_2];
          Y1 = aSE[Den_2];
          DistPnt(xc, yc, X0, Y0, X1, Y1, out dist, out M, out R, out S);
          if ((M > 0) && (minDist > dist))
          {
            minDist = dist;
            if (Den_2 == 2) sWell2 = aSA[3];
            if (Den_2 == 3) sWell2 = aSA[1];
            if (Den_2 == 4) sWell2 = aSA[2];
          }
        }
      }
    }

  }
}
