/*
 * Static helpers that edit and draw a triangulated network and polygon layers. Triangles are
 * stored as groups of four consecutive 1-based entries in parallel arrays. DrawTre paints the
 * groups, WellTreDel removes groups around a selected point, and NewDiagonal swaps the shared edge
 * of two neighbouring groups. Polygons are stored as labels plus kPol1/kPol2 index ranges into
 * shared xPol/yPol vertex arrays. ZeroPolyDel, PolygonOrder and InfoLayer compact, reorder and
 * summarize that layout. The other helpers validate azimuth text, collect points on two vertical
 * well lines and size a print page. Each method works only on the caller's arrays, counts and
 * values, changing them in place or through ref/out parameters.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace MyProfile
{
  partial class BorderPointMerger
  {
//----------------------------------------------------------------------------//
    public static void DrawTre(PaintEventArgs e, int ktin, double[] xtin,
                               double[] ytin,
                               int kCent, double[] xCent, double[] yCent,
                               double scaleWin, double xBeg, double yBeg,
                               int xWin, int yWin)
    {
      // Draws each stored group as a gray polyline and each xCent/yCent point as a small gray
      // square, converting map coordinates to window pixels with XYtoWIN.
      Graphics grf = e.Graphics;
      
      int j, k, kend, ix1, iy1, ix2, iy2;
      double[] xd = new double[5], yd = new double[5];

      Cursor.Current = Cursors.WaitCursor;

      // intMax starts at 999999 and is passed by reference to doubleArray for both arrays. If ktin
      // is above the value it comes back with, drawing is abandoned with a message before anything
      // is painted.
      int intMax = 999999;
      doubleArray(xtin, ref intMax);
      doubleArray(ytin, ref intMax);
      if (ktin > intMax)
      {
        MessageBox.Show("Index array DrawTre");
        return;
      }

      // The same guard is applied to the marker arrays and kCent.
      intMax = 999999;
      doubleArray(xCent, ref intMax);
      doubleArray(yCent, ref intMax);
      if (kCent > intMax)
      {
        MessageBox.Show("Index array DrawTre");
        return;
      }

      SolidBrush solidBrush = new SolidBrush(Color.Gray);
      Pen pen = new Pen(Color.Gray);

      // Groups start at 1-based index j = 1, 5, 9, and so on. With ktin = 10, k = 2, so entries 9
      // and 10 are never drawn.
      k = ktin / 4;
      j = -3;
      for (int n = 1; n <= k; n++)
      {
        j += 4;
        xd[1] = xtin[j];
        yd[1] = ytin[j];
        xd[2] = xtin[j + 1];
        yd[2] = ytin[j + 1];
        xd[3] = xtin[j + 2];
        yd[3] = ytin[j + 2];
        xd[4] = xtin[j + 3];
        yd[4] = ytin[j + 3];
        kend = 4;
        // Three segments are drawn per group: points 1-2, 2-3 and 3-4.
        for (int m = 2; m <= kend; m++)
        {
          XYtoWIN(xd[m - 1], yd[m - 1], scaleWin,
                                      xBeg, yBeg, xWin, yWin, out ix1, out iy1);
          // A window point of (0,0) from XYtoWIN is treated as unusable, so any segment with such
          // an end is skipped. The second end is converted only when the first end passes.
          if (ix1 != 0 || iy1 != 0)
          {
            XYtoWIN(xd[m], yd[m], scaleWin, xBeg, yBeg, xWin, yWin, out ix2, out iy2);
            if (ix2 != 0 || iy2 != 0)
            {
              grf.DrawLine(pen, ix1, iy1, ix2, iy2);
            }//if
          }//if
        }//m
      }//n

      if (kCent > 0)
      {
        for (int m = 1; m <= kCent; m++)
        {
          XYtoWIN(xCent[m], yCent[m], scaleWin, xBeg, yBeg, xWin, yWin, out ix1, out iy1);
          if (ix1 != 0 || iy1 != 0)
          {
            // A 3 by 3 pixel square centred on the converted point.
            grf.FillRectangle(solidBrush, ix1 - 1, iy1 - 1, 3, 3);
          }
        }
      }
      solidBrush.Dispose();
      pen.Dispose();
    }

//----------------------------------------------------------------------------//
    public static void WellTreDel(double xSelect, double ySelect,
                                  ref int kt, ref string[] st, ref double[] xt,
                                  ref double[] yt, ref double[] zt, ref int kCent,
                                  ref double[] xCent, ref double[] yCent)
    {
      // Removes triangle groups from st, xt, yt and zt near the selected point, compacts the
      // arrays in place and rewrites kt. It also refills xCent/yCent from the groups kept by the
      // first pass.
      int k1, j, nr, jsh;
      int nt;
      string[] s = new string[5];
      double[] xtr = new double[5], ytr = new double[5], ztr = new double[5];
      double xcent, ycent, distp, dx, dy;
      double max = 0.0;
      double min;

      // kCent restarts at zero, so the centroid list is rebuilt rather than appended to.
      kCent = 0;

      min = ycent = xcent = dy = dx = distp = max;

      Cursor.Current = Cursors.WaitCursor;

      k1 = -3;
      j = 0;
      jsh = 0;
      for (int m = 1; m <= (kt / 4); m++)
      {
        k1 += 4;
        s[0] = st[k1]; xtr[0] = xt[k1]; ytr[0] = yt[k1]; ztr[0] = zt[k1];
        s[1] = st[k1 + 1]; xtr[1] = xt[k1 + 1]; ytr[1] = yt[k1 + 1]; ztr[1] = zt[k1 + 1];
        s[2] = st[k1 + 2]; xtr[2] = xt[k1 + 2]; ytr[2] = yt[k1 + 2]; ztr[2] = zt[k1 + 2];
        s[3] = st[k1 + 3]; xtr[3] = xt[k1 + 3]; ytr[3] = yt[k1 + 3]; ztr[3] = zt[k1 + 3];
        nr = 3;
        // in_out receives the group's points in slots 0..3 with nr = 3. A group for which it
        // returns a positive value is dropped and counted in jsh.
        nt = in_out(nr, ref xtr, ref ytr, xSelect, ySelect);
        if (nt > 0)
        {
          jsh++;
        }
        else
        {
          // Centroid of the first three points; for example, (0,0), (3,0) and (0,3) give (1,1).
          kCent = kCent + 1;
          xCent[kCent] = (xtr[0] + xtr[1] + xtr[2]) / 3;
          yCent[kCent] = (ytr[0] + ytr[1] + ytr[2]) / 3;

          // Kept groups are written back from index 1. The write index never passes the read index
          // k1 + 3, and the group is already held in s/xtr/ytr/ztr, so compacting in place reads
          // nothing it has overwritten.
          j += 1; st[j] = s[0]; xt[j] = xtr[0]; yt[j] = ytr[0]; zt[j] = ztr[0];
          j += 1; st[j] = s[1]; xt[j] = xtr[1]; yt[j] = ytr[1]; zt[j] = ztr[1];
          j += 1; st[j] = s[2]; xt[j] = xtr[2]; yt[j] = ytr[2]; zt[j] = ztr[2];
          j += 1; st[j] = s[3]; xt[j] = xtr[3]; yt[j] = ytr[3]; zt[j] = ztr[3];
        }
      }

      kt = j;

      // If the first pass dropped anything, deletion ends here. Otherwise the steps below remove
      // the single group with the nearest centroid.
      if (jsh > 0)
      {
        return;
      }
      
      // Searches for the group whose centroid is nearest the selected point. A centroid
      // 9.9999999e6 or more away is never chosen; jsh then stays 0, which matches no group start,
      // so nothing is removed.
      min = 9.9999999e6;
      jsh = 0;
      k1 = -3;
      for (int m = 1; m <= (kt / 4); m++)
      {
        k1 += 4;
        xtr[1] = xt[k1]; ytr[1] = yt[k1];
        xtr[2] = xt[k1 + 1]; ytr[2] = yt[k1 + 1];
        xtr[3] = xt[k1 + 2]; ytr[3] = yt[k1 + 2];
        xcent = (xtr[1] + xtr[2] + xtr[3]) / 3;
        ycent = (ytr[1] + ytr[2] + ytr[3]) / 3;
        dx = xSelect - xcent;
        dy = ySelect - ycent;
        distp = Math.Sqrt(dx * dx + dy * dy);
        // Strict < keeps the earliest group when distances tie.
        if (distp < min)
        {
          min = distp;
          jsh = k1;
        }
      }//m

      // Every group except the one starting at jsh is copied back. xCent/yCent are not rebuilt
      // here and still hold the first pass's centroids.
      k1 = -3;
      j = 0;
      for (int m = 1; m <= (kt / 4); m++)
      {
        k1 += 4;
        s[0] = st[k1]; xtr[0] = xt[k1]; ytr[0] = yt[k1]; ztr[0] = zt[k1];
        s[1] = st[k1 + 1]; xtr[1] = xt[k1 + 1]; ytr[1] = yt[k1 + 1]; ztr[1] = zt[k1 + 1];
        s[2] = st[k1 + 2]; xtr[2] = xt[k1 + 2]; ytr[2] = yt[k1 + 2]; ztr[2] = zt[k1 + 2];
        s[3] = st[k1 + 3]; xtr[3] = xt[k1 + 3]; ytr[3] = yt[k1 + 3]; ztr[3] = zt[k1 + 3];
        if (jsh != k1)
        {
          j += 1; st[j] = s[0]; xt[j] = xtr[0]; yt[j] = ytr[0]; zt[j] = ztr[0];
          j += 1; st[j] = s[1]; xt[j] = xtr[1]; yt[j] = ytr[1]; zt[j] = ztr[1];
          j += 1; st[j] = s[2]; xt[j] = xtr[2]; yt[j] = ytr[2]; zt[j] = ztr[2];
          j += 1; st[j] = s[3]; xt[j] = xtr[3]; yt[j] = ytr[3]; zt[j] = ztr[3];
        }
      }//m

      // kt shrinks by 4 when a group was removed.
      kt = j;
    }//WellTreDel

    //--------------------------------------------------------------------------//
    public static void InfoLayer(int kProfFull, int[] nLab, double[] xLab,
                          double[] yLab, int[] kPol1, int[] kPol2, double[] xPol,
                          double[] yPol, int kProfSymb, string[] sProfSymb,
                          int[] nprSign1, int[] nprSign2,
                          out int kArea, string[] nameArea, double[] sArea,
                          double[] xd, double[] yd)
    {
      // For each profile symbol, adds up the areas of polygons whose label equals either of its
      // two codes. It keeps the symbols with a positive total, sorts them by area (largest first)
      // and turns each name into a fixed-layout text row with its area.
      int n1, n2, n3, n, i;
      double s, s1;
      string sheadLab = "", s0 = "";
      char[] zerArea = new char[50];

      kArea = 0;

      for (int m = 1; m <= kProfSymb; m++)
      {
        s1 = 0.0;
        for (i = 1; i <= kProfFull; i++)
        {
          // Polygons with label 0 are never counted.
          if (nLab[i] != 0)
          {
            n1 = kPol1[i];
            n2 = kPol2[i];
              // A single OR test means a polygon is counted once even when both codes match.
              if(nprSign1[m] == nLab[i] || nprSign2[m] == nLab[i])
              {
                n3 = 0;
                // Vertices kPol1[i]..kPol2[i] are copied to xd/yd from index 1, so n3 is the
                // vertex count given to PolyArea1.
                for (n = n1; n <= n2; n++)
                {
                  n3++;
                  xd[n3] = xPol[n];
                  yd[n3] = yPol[n];
                }//n
                PolyArea1(n3, xd, yd, out s);
                s1 += s;
              }//if
          }//if
        }//i
        // Only symbols with a total above zero get a row, numbered from 1 in kArea.
        if (s1 > 0.0)
        {
          kArea = kArea + 1;
          nameArea[kArea] = sProfSymb[m];
          sArea[kArea] = s1;
        }//
      }//m

      if (kArea > 1)
      {
        // Exchange sort on sArea, largest first; each name moves with its area.
        for (n1 = 1; n1 < kArea; n1++)
        {
          n2 = n1 + 1;
          for (n = n2; n <= kArea; n++)
          {
            if (sArea[n1] < sArea[n])
            {
              sheadLab = nameArea[n1];
              s = sArea[n1];
              nameArea[n1] = nameArea[n];
              sArea[n1] = sArea[n];
              nameArea[n] = sheadLab;
              sArea[n] = s;
            }//if
          }//n
        }//n1
      }//if

      // Each row is built in a 50-character buffer prefilled with '_'. The name starts at column 0
      // and the area, with two decimals, starts at column 31.
      for (int m = 1; m <= kArea; m++)
      {
        for (i = 0; i < 50; i++)
        {
          zerArea[i] = '_';
        }//i

        sheadLab = nameArea[m];

        for (i = 0; i < sheadLab.Length; i++)
        {
          zerArea[i] = sheadLab[i];

        }//i

        // For example, name "Sand" with area 12.5 gives " Sand", then 27 underscores, then
        // "12.50". A name longer than 31 characters is partly overwritten by the area.
        s0 = string.Format("{0:F2}", sArea[m]);

        n2 = 30;
        for (n1 = 0; n1 < s0.Length; n1++)
          {
            n2++;
            zerArea[n2] = s0[n1];
          }
          // The row starts with one space and ends at the area's last character, so underscores
          // after the area are dropped.
          sheadLab = " ";
          for (i = 0; i <= n2; i++)
          {
            sheadLab = sheadLab + char.ToString(zerArea[i]);
          }

        nameArea[m] = sheadLab;
      }//m
    }//InfoLayer

    //-------------------------------------------------------------------------//
    public static void NewDiagonal(double xSel, double ySel,
                                   ref int kTin, int[] nTin, double[] xTin,
                                   double[] yTin, double[] zTin)
    {
      // Finds the nearest qualifying edge a-b in the nearest triangle and the nearest edge of any
      // other triangle. It replaces both triangles with (a, p, t0) and (b, p, t0), where p and t0
      // are the vertices opposite those edges.
      int i1, k1a, k12, jt1, j, j1, j2;
      int k, k1, k11, jt, jtri;
      int i3, i4;
      int[] nt = new int[10];
      double[] xt = new double[10], yt = new double[10], zt = new double[10];
      int[] nTin1 = new int[10];
      double[] xTin1 = new double[10], yTin1 = new double[10], zTin1 = new double[10];
      double a, a0, xa, ya, za, xb, yb, zb, xp, yp, zp;
      double c3, c4, c7, c8;

      k = k1a = jtri = i1 = i4 = i3 = j1 = j2 = jt = jt1 = k11 = k1 = k12 = 0;

      a = a0 = xa = ya = za = xb = yb = zb = xp = yp = zp = c3 = c4 = c7 = c8 = 0.0;

      // k1 is the number of four-entry groups. Slot 4 is rebuilt from slot 1 on every read, so the
      // stored fourth entry is not used.
      k1 = kTin / 4;

      j = -3;
      j1 = 0;
      a0 = 9.9999999e6;
      for (int n = 1; n <= k1; n++)
      {
        j += 4;
        nt[1] = nTin[j]; xt[1] = xTin[j]; yt[1] = yTin[j]; zt[1] = zTin[j];
        nt[2] = nTin[j + 1]; xt[2] = xTin[j + 1]; yt[2] = yTin[j + 1]; zt[2] = zTin[j + 1];
        nt[3] = nTin[j + 2]; xt[3] = xTin[j + 2]; yt[3] = yTin[j + 2]; zt[3] = zTin[j + 2];
        nt[4] = nTin[j]; xt[4] = xTin[j]; yt[4] = yTin[j]; zt[4] = zTin[j];

        // The three edges are 1-2, 2-3 and 3-1, since slot 4 repeats slot 1; m names each edge by
        // its end slot.
        for (int m = 2; m <= 4; m++)
        {
          DistPnt(xSel, ySel, xt[m - 1], yt[m - 1], xt[m], yt[m], out a,
                                               out k12, out c3, out c4);
          // Only edges for which DistPnt sets k12 above zero are candidates. The smallest distance
          // a wins, and its group start and edge are recorded in j1 and i1.
          if (k12 > 0 && a0 > a)
          {
            a0 = a;
            j1 = j;
            i1 = m;
          }
        }//m
      }//n 

      j = -3;
      j2 = 0;
      a0 = 9.9999999e6;
      for (int n = 1; n <= k1; n++)
      {
        j += 4;
        // The same search over every other group gives j2 and edge k1a in the second triangle.
        if (j1 != j)
        {
          nt[1] = nTin[j]; xt[1] = xTin[j]; yt[1] = yTin[j]; zt[1] = zTin[j];
          nt[2] = nTin[j + 1]; xt[2] = xTin[j + 1]; yt[2] = yTin[j + 1]; zt[2] = zTin[j + 1];
          nt[3] = nTin[j + 2]; xt[3] = xTin[j + 2]; yt[3] = yTin[j + 2]; zt[3] = zTin[j + 2];
          nt[4] = nTin[j]; xt[4] = xTin[j]; yt[4] = yTin[j]; zt[4] = zTin[j];

          for (int m = 2; m <= 4; m++)
          {
            DistPnt(xSel, ySel, xt[m - 1], yt[m - 1], xt[m], yt[m], out a, out k12, out c3, out c4);
            if (k12 > 0 && a0 > a)
            {
              a0 = a;
              j2 = j;
              k1a = m;
            }
          }//m
        }
      }//n

      j = j1;
      nt[1] = nTin[j]; xt[1] = xTin[j]; yt[1] = yTin[j]; zt[1] = zTin[j];
      nt[2] = nTin[j + 1]; xt[2] = xTin[j + 1]; yt[2] = yTin[j + 1]; zt[2] = zTin[j + 1];
      nt[3] = nTin[j + 2]; xt[3] = xTin[j + 2]; yt[3] = yTin[j + 2]; zt[3] = zTin[j + 2];
      nt[4] = nTin[j]; xt[4] = xTin[j]; yt[4] = yTin[j]; zt[4] = zTin[j];

      j = j2;
      nTin1[1] = nTin[j]; xTin1[1] = xTin[j]; yTin1[1] = yTin[j]; zTin1[1] = zTin[j];
      nTin1[2] = nTin[j + 1]; xTin1[2] = xTin[j + 1]; yTin1[2] = yTin[j + 1]; zTin1[2] = zTin[j + 1];
      nTin1[3] = nTin[j + 2]; xTin1[3] = xTin[j + 2]; yTin1[3] = yTin[j + 2]; zTin1[3] = zTin[j + 2];
      nTin1[4] = nTin[j]; xTin1[4] = xTin[j]; yTin1[4] = yTin[j]; zTin1[4] = zTin[j];

      // If no group had a qualifying edge, the network is left unchanged.
      if (i1 == 0) return;
      // Finds the slot opposite the chosen edge: edge 1-2 (i1 = 2) faces slot 3, edge 2-3 faces
      // slot 1, and edge 3-1 faces slot 2. jt1 is found the same way from k1a.
      if (i1 == 2) k11 = 3;
      if (i1 == 3) k11 = 1;
      if (i1 == 4) k11 = 2;
      if (k1a == 2) jt1 = 3;
      if (k1a == 3) jt1 = 1;
      if (k1a == 4) jt1 = 2;

      // a and b are the ends of the chosen edge and p is the opposite vertex in the first
      // triangle. t0, the second triangle's opposite vertex, is kept in slot 0 of xt/yt/zt.
      i3 = nt[i1 - 1];
      xa = xt[i1 - 1];
      ya = yt[i1 - 1];
      za = zt[i1 - 1];
      i4 = nt[i1];
      xb = xt[i1];
      yb = yt[i1];
      zb = zt[i1];
      jtri = nt[k11];
      xp = xt[k11];
      yp = yt[k11];
      zp = zt[k11];
      jt = nTin1[jt1];
      xt[0] = xTin1[jt1];
      yt[0] = yTin1[jt1];
      zt[0] = zTin1[jt1];
      k1a = 1;
      TwoLine(xa, ya, xp, yp, xb, yb, xt[0], yt[0], out c7, out c8, ref k1a);
      // If TwoLine returns zero for both c7 and c8, the swap is abandoned. nTin and the coordinate
      // arrays have not been written at this point.
      if (c7 == 0.0 && c8 == 0.0)
      {
        return;
      }
      // First new triangle a, p, t0, closed by repeating a in slot 4.
      nTin1[1] = i3;
      xTin1[1] = xa;
      yTin1[1] = ya;
      zTin1[1] = za;
      nTin1[2] = jtri;
      xTin1[2] = xp;
      yTin1[2] = yp;
      zTin1[2] = zp;
      nTin1[3] = jt;
      xTin1[3] = xt[0];
      yTin1[3] = yt[0];
      zTin1[3] = zt[0];
      nTin1[4] = i3;
      xTin1[4] = xa;
      yTin1[4] = ya;
      zTin1[4] = za;
      // Second new triangle b, p, t0, closed by repeating b in slot 8.
      nTin1[5] = i4;
      xTin1[5] = xb;
      yTin1[5] = yb;
      zTin1[5] = zb;
      nTin1[6] = jtri;
      xTin1[6] = xp;
      yTin1[6] = yp;
      zTin1[6] = zp;
      nTin1[7] = jt;
      xTin1[7] = xTin1[3];
      yTin1[7] = yTin1[3];
      zTin1[7] = zTin1[3];
      nTin1[8] = i4;
      xTin1[8] = xb;
      yTin1[8] = yb;
      zTin1[8] = zb;

      // All groups except j1 and j2 are compacted in place from index 1, then the two new groups
      // are appended. When the second search found a group, kTin comes out unchanged.
      j = -3;
      k = 0;
      for (int n = 1; n <= k1; n++)
      {
        j += 4;
        if (j != j1 && j != j2)
        {
          nt[1] = nTin[j]; xt[1] = xTin[j]; yt[1] = yTin[j]; zt[1] = zTin[j];
          nt[2] = nTin[j + 1]; xt[2] = xTin[j + 1]; yt[2] = yTin[j + 1]; zt[2] = zTin[j + 1];
          nt[3] = nTin[j + 2]; xt[3] = xTin[j + 2]; yt[3] = yTin[j + 2]; zt[3] = zTin[j + 2];
          nt[4] = nTin[j]; xt[4] = xTin[j]; yt[4] = yTin[j]; zt[4] = zTin[j];

          for (int m = 1; m <= 4; m++)
          {
            k++;
            nTin[k] = nt[m];
            xTin[k] = xt[m];
            yTin[k] = yt[m];
            zTin[k] = zt[m];
          }//m
        }
      }//n 

      for (int m = 1; m <= 8; m++)
      {
        k++;
        nTin[k] = nTin1[m];
        xTin[k] = xTin1[m];
        yTin[k] = yTin1[m];
        zTin[k] = zTin1[m];
      }//m

      kTin = k;

      return;
    }//NewDiagonal

//---------------------------------------------------------------------------//
    public static void SetAzimut(string sDegr, string sMin, string sSec,
                                 out string sAzim, out int iCond)
    {
      // Checks degree, minute and second text and joins them into one string. iCond is set to 1, 2
      // or 3 for the first field that fails, and sAzim stays empty in that case.
      int i;
      double a;
      string s1, s2, s3;

      iCond = 0;
      sAzim = "";

      int ik = sDegr.Length;
      s1 = sDegr;
      if (ik == 0)
      {
        s1 = "";
      }
      // Degrees may have up to three characters and are not padded. Empty degrees skip the numeric
      // check and add nothing.
      if(ik > 3)
      {
        iCond = 1;
        return;
      }
      if(s1 != "")
      {
        CheckText(s1, out a, out i);
        // Degrees are rejected when CheckText returns a negative i or a value above 359.
        if(i < 0 || a > 359)
        {
          iCond = 1;
          return;
        }
      }

      ik = sMin.Length;
      s2 = sMin;
      // Minutes are padded to two characters: empty becomes "00" and "7" becomes "07".
      if(ik == 0)
      {
        s2 = "00";
      }
      if(ik == 1)
      {
        s2 = "0" + sMin;
      }//if

      // Length is checked on the raw input, so three or more characters fail before CheckText is
      // called.
      if(ik > 2)
      {
        iCond = 2;
        return;
      }
      CheckText(s2, out a, out i);
        if(i < 0 || a > 59)
        {
          iCond = 2;
          return;
        }

      // Seconds follow the same rules as minutes and fail with iCond = 3.
      ik = sSec.Length;
      s3 = sSec;
      if(ik == 0)
      {
        s3 = "00";
      }
      if(ik == 1)
      {
        s3 = "0" + sSec;
      }//if

      if(ik > 2)
      {
        iCond = 3;
        return;
      }
      CheckText(s3, out a, out i);
        if(i < 0 || a > 59)
        {
          iCond = 3;
          return;
        }

      // For example, "45", "7", "" give "450700", while "5", "30", "15" give "53015".
      sAzim = s1 + s2 + s3;

    }//SetAzimut

    //-------------------------------------------------------------------------//
    public static void ZeroPolyDel(ref int kPoly, int[] nLab, double[] xLab,
                                   double[] yLab, int[] kPol1, int[] kPol2, double[] xPol,
                                   double[] yPol, int[] newLab, double[] xNewLab, double[] yNewLab,
                                   double[] xNew, double[] yNew, int[] nRab)
    {
      // Deletes polygons with label 0, compacting labels, label positions and vertex lists, then
      // rebuilds kPol1/kPol2. newLab through nRab are scratch arrays supplied by the caller.
      int n, n1, n2, n3;
      int k = 0;

      n = 0;
      for (int i = 1; i <= kPoly; i++)
      {
        if (nLab[i] == 0)
        {
          n++;
        }
      }//i
      // With nothing to delete, every array is left as it is.
      if (n == 0)
      {
        return;
      }
      n1 = 0;
      // Vertices of the kept polygons are gathered in order into xNew/yNew, with each polygon's
      // count in nRab, and then copied back over xPol/yPol.
      for (int i = 1; i <= kPoly; i++)
      {
        if (nLab[i] != 0)
        {
          k++;
          newLab[k] = nLab[i];
          xNewLab[k] = xLab[i];
          yNewLab[k] = yLab[i];
          n = 0;
          n2 = kPol1[i];

          n3 = kPol2[i];
          for (int m = n2; m <= n3; m++)
          {
            n++;
            n1++;
            xNew[n1] = xPol[m];
            yNew[n1] = yPol[m];
          }//m
          nRab[k] = n;
        }//if
      }//i

      for (int i = 1; i <= n1; i++)
      {
        xPol[i] = xNew[i];
        yPol[i] = yNew[i];
      }//i

      kPoly = k;

      for (int i = 1; i <= kPoly; i++)
      {
        nLab[i] = newLab[i];
        xLab[i] = xNewLab[i];
        yLab[i] = yNewLab[i];

      }//i

      // Ranges are rebuilt from the counts; for example, counts 4 and 5 give 1..4 and 5..9.
      kPol1[1] = 1;
      kPol2[1] = nRab[1];
      if (kPoly > 1)
      {
        for (int i = 2; i <= kPoly; i++)
        {
          kPol1[i] = kPol2[i - 1] + 1;
          kPol2[i] = kPol2[i - 1] + nRab[i];
        }//i
      }//if
    }//ZeroPolyDel

    //---------------------------------------------------------------------------//

    public static void AddFunction(double xminWell, double zWell1, double xmaxWell,
                                   double zWell2, int kPoly, int[] nDop2,
                                   double[] xWork2, double[] yWork2, out int k1Lay,
                                   double[] x1Pix, double[] y1Pix, out int k2Lay,
                                   double[] x2Pix, double[] y2Pix)
    {
      // Collects the working points that lie on the vertical lines x = xminWell and x = xmaxWell.
      // Each list is seeded with its well point and sorted by y, highest first.
      k1Lay = k2Lay = 0;
      int j;
      int ik0;
      double ds, ds1;
      // intMax passes through doubleArray for all four output arrays and is then reduced by 3. A
      // count exceeding it ends the method with a message; if that happens in the first list,
      // k2Lay stays 0.
      int intMax = 999999;
      doubleArray(x1Pix, ref intMax);
      doubleArray(y1Pix, ref intMax);
      doubleArray(x2Pix, ref intMax);
      doubleArray(y2Pix, ref intMax);
      intMax -= 3;

      k1Lay = 1;
      x1Pix[1] = xminWell;
      y1Pix[1] = zWell1;
      // Only the first nDop2[kPoly] working points are scanned.
      j = nDop2[kPoly];
      for (int i = 1; i <= j; i++)
      {
        ds = Math.Abs(xWork2[i] - xminWell);
        // A point counts as on the line when its x is within 0.005 of xminWell.
        if (ds < 0.005)
        {
          ik0 = 0;
          // A point is skipped if its y is within 0.005 of a y already listed, including the seed.
          // For example, with xminWell = 10, (10.003, 5) is added, (10.001, 5.002) is skipped as a
          // duplicate, and (9.99, 7) is off the line.
          for (int k = 1; k <= k1Lay; k++)
          {
            ds1 = Math.Abs(y1Pix[k] - yWork2[i]);
            if (ds1 < 0.005)
            {
              ik0++;
              break;
            }
          }//k

          if (ik0 <= 0)
          {
            k1Lay = k1Lay + 1;
            x1Pix[k1Lay] = xWork2[i];
            y1Pix[k1Lay] = yWork2[i];
            if (k1Lay > intMax)
            {
              MessageBox.Show("Index array AddFunction");
              return;
            }
          }//
        }//if
      }//i

      // Exchange sort by y, largest first; x moves with y.
      for (int i = 1; i < k1Lay; i++)
      {
        ik0 = i + 1;
        for (int k = ik0; k <= k1Lay; k++)
        {
          if (y1Pix[i] < y1Pix[k])
          {
            ds = x1Pix[i];
            ds1 = y1Pix[i];
            x1Pix[i] = x1Pix[k];
            y1Pix[i] = y1Pix[k];
            x1Pix[k] = ds;
            y1Pix[k] = ds1; 
          }//if
        }//k
      }//i

      // The second list repeats the same steps for xmaxWell and zWell2.
      k2Lay = 1;
      x2Pix[1] = xmaxWell;
      y2Pix[1] = zWell2;

      for (int i = 1; i <= j; i++)
      {
        ds = Math.Abs(xWork2[i] - xmaxWell);
        if (ds < 0.005)
        {
          ik0 = 0;
          for (int k = 1; k <= k2Lay; k++)
          {
            ds1 = Math.Abs(y2Pix[k] - yWork2[i]);
            if (ds1 < 0.005)
            {
              ik0++;
              break;
            }
          }//k

          if (ik0 <= 0)
          {
            k2Lay = k2Lay + 1;
            x2Pix[k2Lay] = xWork2[i];
            y2Pix[k2Lay] = yWork2[i];
            if (k2Lay > intMax)
            {
              MessageBox.Show("Index array AddFunction");
              return;
            }
          }//
        }//if
      }//i

      for (int i = 1; i < k2Lay; i++)
      {
        ik0 = i + 1;
        for (int k = ik0; k <= k2Lay; k++)
        {
          if (y2Pix[i] < y2Pix[k])
          {
            ds = x2Pix[i];
            ds1 = y2Pix[i];
            x2Pix[i] = x2Pix[k];
            y2Pix[i] = y2Pix[k];
            x2Pix[k] = ds;
            y2Pix[k] = ds1;
          }//if
        }//k
      }//i
    }//AddFunction
    //--------------------------------------------------------------------------//
    public static void Size_ProfPage(double sPixInch, int dxSheet, int dySheet,
                                     int dxPage, int dyPage, out int ixBeg,
                                     out int iyBeg, out int ixPixel, out int iyPixel)
    {
      // Page size in pixels is the page extent divided by sPixInch, rounded by Convert.ToInt32 to
      // the nearest integer with ties to even. For example, dxPage = 800 and sPixInch = 0.25 give
      // 3200.
      ixPixel = Convert.ToInt32(dxPage / sPixInch);
      iyPixel = Convert.ToInt32(dyPage / sPixInch);
      ixBeg = Convert.ToInt32((0.5 * (dxSheet - dxPage)) / sPixInch);
      iyBeg = Convert.ToInt32((0.5 * (dySheet - dyPage)) / sPixInch);
      // Both returned margins end as 5.0 / sPixInch, for example 20 when sPixInch = 0.25, whatever
      // the sheet size.
      ixBeg = Convert.ToInt32(5.0 / sPixInch);
      iyBeg = ixBeg;
    }//Size_ProfPage
    //------------------------------------------------------------------------//
    public static void PolygonOrder(int kPoly, int[] nLab, double[] xLab,
                                    double[] yLab, double[] sArea,
                                    int[] kPol1, int[] kPol2, double[] xPol, double[] yPol,
                                    out int kNewPoly,
                                    int[] nLabNew, double[] xLabNew, double[] yLabNew,
                                    int[] kNew1, int[] kNew2,
                                    double[] xNew, double[] yNew, int[] nr, int[] nd)
    {
      // Orders polygons by area, largest first, placing polygons with a nonzero label ahead of
      // those with label <= 0. It rewrites labels, ranges and vertices in that order; sArea ends
      // sorted and nr holds the original indices.
      kNewPoly = 0;
      int n, k, n1, n2, n3, k1; //index
      double s;

      // A vertex copy stops with a message once an index passes the value intMax has after
      // doubleArray, less 3. The label, range and vertex arrays have not been written back at that
      // point.
      int intMax = 999999;
      doubleArray(xNew, ref intMax);
      doubleArray(yNew, ref intMax);
      intMax -= 3;
     
      for (int m = 1; m <= kPoly; m++)
      {
       n1 = kPol1[m];
       n2 = kPol2[m];
        // For the area, each polygon is copied to xNew/yNew from index 0, so n3 ends as the last
        // index (count minus 1) passed to PolyArea.
        n3 = -1;
        for (int i = n1; i <= n2; i++)
        {
          if (n3 > intMax)
          {
            MessageBox.Show("Index array PolygonOrder");
            return;
          }

          n3++;
          xNew[n3] = xPol[i];
          yNew[n3] = yPol[i];
        }//i
        PolyArea(n3, xNew, yNew, out s);
        sArea[m] = s;
        nr[m] = m;
      }//m

      // Exchange sort on sArea, largest first; nr keeps each area's original polygon index.
      if (kPoly > 1)
      {
        for (int m = 1; m < kPoly; m++)
        {
          n = m + 1;
          for (int i = n; i <= kPoly; i++)
          {
            if (sArea[m] < sArea[i])
            {
              n1 = nr[m];
              s = sArea[m];
              nr[m] = nr[i];
              sArea[m] = sArea[i];
              nr[i] = n1;
              sArea[i] = s;
            }//if
          }//i
        }//m
      }//if

      kNewPoly = kPoly;

      k1 = 0;
      int kk = 0;
      // First, polygons with a nonzero label are appended in area order, with their vertex counts
      // in nd and their labels in nLabNew.
      for (int m = 1; m <= kNewPoly; m++)
      {
        k = nr[m];
        n1 = kPol1[k];
        n2 = kPol2[k];
        if (nLab[k] != 0)
        {
          n3 = 0;
          for (int i = n1; i <= n2; i++)
          {
            if (k1 > intMax)
            {
              MessageBox.Show("Index array PolygonOrder");
              return;
            }

            n3++;
            k1++;
            xNew[k1] = xPol[i];
            yNew[k1] = yPol[i];
          }//i

          kk++;
          nd[kk] = n3;
          nLabNew[kk] = nLab[k];
          xLabNew[kk] = xLab[k];
          yLabNew[kk] = yLab[k];
        }//if
      }//m

      // Then polygons with label <= 0 are appended, also in area order.
      for (int m = 1; m <= kNewPoly; m++)
      {
        k = nr[m];
        n1 = kPol1[k];
        n2 = kPol2[k];
        if (nLab[k] <= 0)
        {
          n3 = 0;
          for (int i = n1; i <= n2; i++)
          {
             if (k1 > intMax)
            {
              MessageBox.Show("Index array PolygonOrder");
              return;
            }

            n3++;
            k1++;
            xNew[k1] = xPol[i];
            yNew[k1] = yPol[i];
          }//i

          kk++;
          nd[kk] = n3;
          nLabNew[kk] = nLab[k];
          xLabNew[kk] = xLab[k];
          yLabNew[kk] = yLab[k];
        }//if
      }//m
      
      // Ranges are rebuilt from the counts; for example, counts 3 and 5 give 1..3 and 4..8.
      kNew1[1] = 1;
      kNew2[1] = nd[1];
      if (kk > 1)
      {
        for (int m = 2; m <= kk; m++)
        {
          kNew1[m] = kNew2[m - 1] + 1;
          kNew2[m] = kNew2[m - 1] + nd[m];
        }//m
      }//if

      // Only the first kk label and range entries and the first k1 vertices are rewritten.
      for (int m = 1; m <= kk; m++)
      {
        nLab[m] = nLabNew[m];
        xLab[m] = xLabNew[m];
        yLab[m] = yLabNew[m];
        kPol1[m] = kNew1[m];
        kPol2[m] = kNew2[m];
      }//m

      for (int i = 1; i <= k1; i++)
      {
        xPol[i] = xNew[i];
        yPol[i] = yNew[i];
      }//i

    }//PolygonOrder

//---------------------------------------------------------------------------//
  } //BorderPointMerger
}//MyProfile
