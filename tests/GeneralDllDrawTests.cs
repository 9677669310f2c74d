using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;
using GeneralDll;
using Xunit;

public class GeneralDllDrawTests
{
    static int[] I(int n = 12000) { return new int[n]; }
    static double[] D(int n = 12000) { return new double[n]; }

    // Points on an (n+1) x (n+1) grid of step 2 (inner ones slightly shifted), z = x + 2y, less
    // the corner i, j > h (an L when h < n); the border runs through all the outer points.
    static int Grid(int n, int h, double[] x, double[] y, double[] z, double[] xB, double[] yB, out int kB)
    {
        var path = new System.Collections.Generic.List<int[]>();
        for (int i = 0; i < n; i++) path.Add(new[] { i, 0 });
        for (int j = 0; j < h; j++) path.Add(new[] { n, j });
        for (int i = n; i > h; i--) path.Add(new[] { i, h });
        for (int j = h; j < n; j++) path.Add(new[] { h, j });
        for (int i = h; i > 0; i--) path.Add(new[] { i, n });
        for (int j = n; j >= 0; j--) path.Add(new[] { 0, j });
        kB = -1;
        foreach (int[] p in path)
        {
            kB++;
            xB[kB] = 0.37 + 2 * p[0];
            yB[kB] = 0.41 + 2 * p[1];
        }
        int k = -1;
        for (int i = 0; i <= n; i++)
            for (int j = 0; j <= n; j++)
            {
                if (i > h && j > h) continue;
                bool edge = path.Exists(p => p[0] == i && p[1] == j);
                k++;
                x[k] = 0.37 + 2 * i + (edge ? 0 : 0.13 * ((i * 7 + j * 3) % 5) - 0.26);
                y[k] = 0.41 + 2 * j + (edge ? 0 : 0.11 * ((i * 3 + j * 5) % 5) - 0.22);
                z[k] = x[k] + 2 * y[k];
            }
        return k;
    }

    // Triangles (four entries each, from index 1) must cover the bordered area without overlap
    // (their areas add up to it) and carry z = x + 2y at every vertex.
    static void CheckTin(int kTre, double[] x, double[] y, double[] z, double areaAll)
    {
        Assert.True(kTre > 0);
        double area = 0;
        for (int t = 1; t + 3 <= kTre; t += 4)
        {
            area += 0.5 * Math.Abs((x[t + 1] - x[t]) * (y[t + 2] - y[t]) - (x[t + 2] - x[t]) * (y[t + 1] - y[t]));
            for (int v = 0; v < 4; v++)
                Assert.Equal(x[t + v] + 2 * y[t + v], z[t + v], 6);
        }
        Assert.Equal(areaAll, area, 3);
    }

    // TinCreate of SurveyGeometry, or of a program's helper class that holds its own copy of it.
    static int Create(int kB, double[] xB, double[] yB, int kPnt, double[] xPnt, double[] yPnt, double[] zPnt,
        double[] xTre, double[] yTre, double[] zTre, Type helper = null, int[] nPnt = null)
    {
        string fa = Path.GetTempFileName();
        object[] a = { fa, kB, xB, yB, kPnt, nPnt ?? I(), xPnt, yPnt, zPnt, 0, D(), D(), D(), D(), I(), I(), I(), I(), D(), D(), D(), 0, I(), xTre, yTre, zTre,
            I(), D(), D(), D(), I(), I(), I(), D(), D(), D(), D(), D(), I(), I(), I(), D(), D(), D(), I(), D(), D(), D(), D(), D(), I(), D(), D(), D(), I(), D(), D(), D(), D(), D(), D(), D(), 6000, new StatusBarPanel() };
        (helper ?? typeof(SurveyGeometry)).GetMethod("TinCreate").Invoke(null, a);
        File.Delete(fa);
        return (int)a[21];
    }

    [Fact]
    public void Tin_CreateCoversTheBorderedArea()
    {
        double[] xPnt = D(), yPnt = D(), zPnt = D(), xB = D(), yB = D(), xTre = D(), yTre = D(), zTre = D();
        int kB;
        int kPnt = Grid(10, 10, xPnt, yPnt, zPnt, xB, yB, out kB);
        int kTre = Create(kB, xB, yB, kPnt, xPnt, yPnt, zPnt, xTre, yTre, zTre);
        Assert.Equal(800, kTre);
        CheckTin(kTre, xTre, yTre, zTre, 400);
    }

    static void Delone(int kB, double[] xB, double[] yB, int kPnt, double[] xPnt, double[] yPnt, double[] zPnt,
        out int kTre, double[] xTre, double[] yTre, double[] zTre)
    {
        SurveyGeometry.TinDelone(kB, I(), xB, yB, D(), kPnt, I(), xPnt, yPnt, zPnt, out kTre, I(), xTre, yTre, zTre,
            I(), D(), D(), D(), I(), I(), I(), I(), D(), D(), D(), I(), D(), D(), D(), I(), D(), D(), D(), D(),
            I(), D(), D(), D(), I(), D(), D(), D(), D(), D(), I(), D(), D(), D(), I(), D(), D(), D(), I(), D(),
            D(), D(), I(), D(), D(), D(), D(), D(), new StatusBarPanel());
    }

    [Fact]
    public void Tin_DeloneCoversTheBorderedArea()
    {
        // 341 points in an L: a 5 x 5 lattice, so horizontal strips, vertical cuts that leave and
        // re-enter the border (TreIntersect) and cells filled through PolyParallel.
        double[] xPnt = D(), yPnt = D(), zPnt = D(), xB = D(), yB = D(), xTre = D(), yTre = D(), zTre = D();
        int kB, kTre;
        int kPnt = Grid(20, 10, xPnt, yPnt, zPnt, xB, yB, out kB);
        Delone(kB, xB, yB, kPnt, xPnt, yPnt, zPnt, out kTre, xTre, yTre, zTre);
        Assert.Equal(2400, kTre);
        CheckTin(kTre, xTre, yTre, zTre, 1200);

        // Four points: one lattice cell, two triangles.
        double[] px = { 0.3, 10.3, 10.3, 0.3, 0.3, 0 }, py = { 0.4, 0.4, 10.4, 10.4, 0.4, 0 };
        Array.Copy(px, xPnt, 6); Array.Copy(py, yPnt, 6); Array.Copy(px, xB, 6); Array.Copy(py, yB, 6);
        for (int i = 0; i < 4; i++) zPnt[i] = px[i] + 2 * py[i];
        Delone(4, xB, yB, 3, xPnt, yPnt, zPnt, out kTre, xTre, yTre, zTre);
        Assert.Equal(8, kTre);
    }

    // 200 seeded random points (cm) in a 60 m square whose border runs through points 1-4 m
    // apart, z = x + 2y; returns the last point index.
    static int RandomPoints(int seed, double[] xPnt, double[] yPnt, double[] zPnt, double[] xB, double[] yB, out int kB)
    {
        double[] cx = { 0.5, 60.5, 60.5, 0.5, 0.5 }, cy = { 0.7, 0.7, 60.7, 60.7, 0.7 };
        var r = new Random(seed);
        int k = -1;
        for (int e = 0; e < 4; e++)
            for (double t = 0; t < 59.99; t = t > 59.5 - 4 ? 60 : t + 1 + 3 * r.NextDouble())
            {
                k++;
                xB[k] = xPnt[k] = Math.Round(cx[e] + (cx[e + 1] - cx[e]) * t / 60, 2);
                yB[k] = yPnt[k] = Math.Round(cy[e] + (cy[e + 1] - cy[e]) * t / 60, 2);
            }
        xB[k + 1] = xB[0]; yB[k + 1] = yB[0];
        kB = k + 1;
        while (k < 199)
        {
            k++;
            xPnt[k] = Math.Round(0.5 + 60 * r.NextDouble(), 2);
            yPnt[k] = Math.Round(0.7 + 60 * r.NextDouble(), 2);
        }
        for (int i = 0; i <= k; i++) zPnt[i] = xPnt[i] + 2 * yPnt[i];
        return k;
    }

    // Every spot of that square lies in exactly one triangle.
    static void CoversOnce(int seed, int kTre, double[] xTre, double[] yTre)
    {
        for (double sx = 0.6237; sx < 60.5; sx += 0.5)
            for (double sy = 0.8351; sy < 60.7; sy += 0.5)
            {
                int n = 0;
                for (int t = 1; t + 3 <= kTre; t += 4)
                {
                    double d1 = (xTre[t + 1] - xTre[t]) * (sy - yTre[t]) - (yTre[t + 1] - yTre[t]) * (sx - xTre[t]);
                    double d2 = (xTre[t + 2] - xTre[t + 1]) * (sy - yTre[t + 1]) - (yTre[t + 2] - yTre[t + 1]) * (sx - xTre[t + 1]);
                    double d3 = (xTre[t] - xTre[t + 2]) * (sy - yTre[t + 2]) - (yTre[t] - yTre[t + 2]) * (sx - xTre[t + 2]);
                    if ((d1 >= 0 && d2 >= 0 && d3 >= 0) || (d1 <= 0 && d2 <= 0 && d3 <= 0))
                        n++;
                }
                Assert.True(n == 1, string.Format("set {0}: ({1}, {2}) in {3} triangles", seed, sx, sy, n));
            }
    }

    [Fact]
    public void Tin_DeloneCoversRandomPointsOnce()
    {
        // Set 120: cells with two holes, passes with several polygons; set 5: a vertical cut whose
        // front reaches the end of its gap.
        foreach (int seed in new[] { 120, 5 })
        {
            double[] xPnt = D(), yPnt = D(), zPnt = D(), xB = D(), yB = D(), xTre = D(), yTre = D(), zTre = D();
            int kB, kTre;
            int k = RandomPoints(seed, xPnt, yPnt, zPnt, xB, yB, out kB);
            Delone(kB, xB, yB, k, xPnt, yPnt, zPnt, out kTre, xTre, yTre, zTre);
            CheckTin(kTre, xTre, yTre, zTre, 3600);
            CoversOnce(seed, kTre, xTre, yTre);
        }
    }

    [Fact]
    public void Tin_CreateCoversRandomPointsOnce()
    {
        // Sets 8 and 38: a square's front (SecondTre) must not lose a side, which left triangles
        // at the top border unbuilt. (Points closer than 0.09 share a height in TinCreate, so the
        // sets have none.)
        // MiningGeometry and BorderPointMerger hold their own copies of TinCreate and SecondTre.
        foreach (Type helper in new[] { typeof(SurveyGeometry), typeof(MyMining.MiningGeometry), typeof(MyProfile.BorderPointMerger) })
        foreach (int seed in new[] { 8, 38 })
        {
            double[] xPnt = D(), yPnt = D(), zPnt = D(), xB = D(), yB = D(), xTre = D(), yTre = D(), zTre = D();
            int kB;
            int k = RandomPoints(seed, xPnt, yPnt, zPnt, xB, yB, out kB);
            int kTre = Create(kB, xB, yB, k, xPnt, yPnt, zPnt, xTre, yTre, zTre, helper);
            CheckTin(kTre, xTre, yTre, zTre, 3600);
            CoversOnce(seed, kTre, xTre, yTre);
        }
    }

    // The points px/py (every one on the border, which runs through them) to TinCreate of the helper,
    // numbered 1..n when numbered (as MyProfile's Well network numbers its wells).
    static int OnBorder(double[] px, double[] py, double area, Type helper, bool numbered = false)
    {
        double[] xPnt = D(), yPnt = D(), zPnt = D(), xB = D(), yB = D(), xTre = D(), yTre = D(), zTre = D();
        int[] nPnt = I();
        int n = px.Length;
        for (int i = 0; i <= n; i++)
        {
            xB[i] = xPnt[i % n] = px[i % n]; yB[i] = yPnt[i % n] = py[i % n]; zPnt[i % n] = px[i % n] + 2 * py[i % n];
            nPnt[i % n] = numbered ? i % n + 1 : 0;
        }
        int kTre = Create(n, xB, yB, n - 1, xPnt, yPnt, zPnt, xTre, yTre, zTre, helper, nPnt);
        CheckTin(kTre, xTre, yTre, zTre, area);
        return kTre;
    }

    [Fact]
    public void Tin_CreateWithNoPointInsideTheBorder()
    {
        // Four wells at the corners of a field: two triangles; five on a pentagon: three (DivideArea
        // refused fewer than six points). Each copy of TinCreate.
        foreach (Type helper in new[] { typeof(SurveyGeometry), typeof(MyMining.MiningGeometry), typeof(MyProfile.BorderPointMerger) })
        {
            Assert.Equal(8, OnBorder(new[] { 0.3, 40.3, 40.3, 0.3 }, new[] { 0.4, 0.4, 30.4, 30.4 }, 1200, helper));
            Assert.Equal(12, OnBorder(new[] { 0.3, 40.3, 50.3, 20.3, -5.7 }, new[] { 0.4, 0.4, 20.4, 35.4, 18.4 }, 1360, helper));
        }
        // Five wells numbered 1..5: DivideArea's renumbering after the sort by y left the last
        // point (C3) with its number 3, which C1 had taken, and BorderX built 2 triangles, not 3.
        Assert.Equal(12, OnBorder(new[] { 1100.0, 1200, 1200, 1000, 1000 }, new[] { 940.0, 1000, 1160, 1160, 1000 }, 38000, typeof(SurveyGeometry), true));
    }

    [Fact]
    public void Tin_CreateOverAGridWhoseCutCrossesAnEdgeAtXZero()
    {
        // A 9 x 12 grid of step 10 (x -20..60, y -80..30): the horizontal cut crosses the edge
        // x = 0 at x = 0, which BorderX took for "no crossing" (TwoLine's (0, 0)), so its walk
        // stopped there and left the row of squares to the right without triangles.
        foreach (Type helper in new[] { typeof(SurveyGeometry), typeof(MyMining.MiningGeometry), typeof(MyProfile.BorderPointMerger) })
        {
            double[] xPnt = D(), yPnt = D(), zPnt = D(), xB = D(), yB = D(), xTre = D(), yTre = D(), zTre = D();
            int k = -1, kB = -1;
            for (int gx = -20; gx <= 60; gx += 10)
                for (int gy = -80; gy <= 30; gy += 10)
                {
                    k++; xPnt[k] = gx; yPnt[k] = gy; zPnt[k] = gx + 2 * gy;
                }
            double[] cx = { -20, 60, 60, -20, -20 }, cy = { -80, -80, 30, 30, -80 };
            for (int e = 0; e < 4; e++)
                for (int s = 0; s < (e % 2 == 0 ? 8 : 11); s++)
                {
                    kB++;
                    xB[kB] = cx[e] + (cx[e + 1] - cx[e]) * s / (e % 2 == 0 ? 8 : 11);
                    yB[kB] = cy[e] + (cy[e + 1] - cy[e]) * s / (e % 2 == 0 ? 8 : 11);
                }
            xB[kB + 1] = xB[0]; yB[kB + 1] = yB[0]; kB++;
            int kTre = Create(kB, xB, yB, k, xPnt, yPnt, zPnt, xTre, yTre, zTre, helper);
            Assert.Equal(8 * 11 * 2 * 4, kTre);
            CheckTin(kTre, xTre, yTre, zTre, 80 * 110);
        }
    }

    // Two triangles over the square 0..10 (four entries each from index 1), z = x + 2y.
    static double[] tx = { 0, 0, 10, 10, 0, 0, 10, 0, 0 }, ty = { 0, 0, 0, 10, 0, 0, 10, 10, 0 };
    static double[] tz = { 0, 0, 10, 30, 0, 0, 30, 20, 0 };

    [Fact]
    public void Lattice_NodesTakeTheTinHeight()
    {
        int kLat, kx, ky;
        double[] xLat = D(100), yLat = D(100), zLat = D(100);
        SurveyGeometry.Lattice(2.5, 8, tx, ty, tz, out kLat, out kx, out ky, xLat, yLat, zLat, 1);
        Assert.Equal(6, kx);
        Assert.Equal(6, ky);
        Assert.Equal(36, kLat);
        Assert.Equal(-0.25, xLat[1], 6);
        Assert.Equal(2.25, yLat[7], 6);
        for (int i = 1; i <= kLat; i++)
        {
            bool inside = xLat[i] > 0 && xLat[i] < 10 && yLat[i] > 0 && yLat[i] < 10;
            Assert.Equal(inside ? xLat[i] + 2 * yLat[i] : 0, zLat[i], 6);
        }

        // LatGrid: the extent rounded and widened by 1, then the step.
        SurveyGeometry.LatGrid(5, 3, new double[] { 0.2, 9.6, 9.6, 0.2 }, new double[] { 0.1, 0.1, 4.8, 4.8 }, out kx, xLat, out ky, yLat);
        Assert.Equal(new[] { -1.0, 4, 9, 14 }, new[] { xLat[1], xLat[2], xLat[3], xLat[4] });
        Assert.Equal(4, kx);
        Assert.Equal(3, ky);

        // LatticeHeight: given nodes get the height of the triangle they fall in, outside 0.
        kLat = 3;
        xLat[1] = 7; yLat[1] = 2; xLat[2] = 3; yLat[2] = 8; xLat[3] = 12; yLat[3] = 5;
        SurveyGeometry.LatticeHeight(8, tx, ty, tz, ref kLat, ref xLat, ref yLat, ref zLat);
        Assert.Equal(new[] { 11.0, 19, 0 }, new[] { zLat[1], zLat[2], zLat[3] });
        // Without a whole triangle nothing is computed.
        zLat[1] = -5;
        SurveyGeometry.LatticeHeight(3, tx, ty, tz, ref kLat, ref xLat, ref yLat, ref zLat);
        Assert.Equal(-5, zLat[1]);
    }

    [Fact]
    public void Contours_FromTinToFileSmoothedAndClipped()
    {
        double[] xPnt = D(), yPnt = D(), zPnt = D(), xB = D(), yB = D(), xTre = D(), yTre = D(), zTre = D();
        int kB, kz;
        int kPnt = Grid(10, 10, xPnt, yPnt, zPnt, xB, yB, out kB);
        int kTre = Create(kB, xB, yB, kPnt, xPnt, yPnt, zPnt, xTre, yTre, zTre);
        double[] zcon = D(), xg = D(), yg = D();
        int[] k1 = I(), k2 = I();
        SurveyGeometry.ContSquare(10, kTre, xTre, yTre, zTre, I(), D(), D(), D(), D(), D(), D(), D(), D(), D(), D(), out kz, zcon, k1, k2, I(), xg, yg, new StatusBarPanel());
        Assert.Equal(5, kz);

        string fa = Path.GetTempFileName(), fc = Path.GetTempFileName();
        SurveyGeometry.ContToDraw(fa, fc, 10, kz, zcon, k1, k2, xg, yg, I(), D(), D(), D(), D(), D(), D(), D(), D(), new StatusBarPanel(), 500);
        using (var r = new BinaryReader(File.OpenRead(fc)))
        {
            Assert.Equal(10.0, r.ReadDouble());
            Assert.Equal(5, r.ReadInt32());
            for (int c = 1; c <= 5; c++)
            {
                int j = r.ReadInt32();
                for (int q = 0; q <= 2 * j + 1; q++) r.ReadDouble();
                double z = r.ReadDouble();
                Assert.Equal(10.0 * c, z);
                r.ReadDouble();
                double lx = r.ReadDouble(), ly = r.ReadDouble();
                // Only the index contour (5 x 10) is labelled.
                Assert.Equal(c == 5, lx != 0 || ly != 0);
                r.ReadInt32(); r.ReadInt32();
                int m = r.ReadInt32();
                Assert.True(m >= 2);
                for (int q = 0; q <= m; q++)
                {
                    double x = r.ReadDouble(), y = r.ReadDouble();
                    Assert.True(Math.Abs(x + 2 * y - z) < 1.0, "curve point off its height");
                }
            }
        }
        File.Delete(fa); File.Delete(fc);

        // Smooth1 (hSect 0.5) pulls a curve halfway towards the line it was drawn from.
        double[] lx0 = { 0, 10 }, ly0 = { 0, 0 };
        double[] cx = { 0, 2, 4, 6, 8, 10 }, cy = { 0, 1, 2, 2, 1, 0 };
        SurveyGeometry.Smooth1(0.5, 1, lx0, ly0, 5, cx, cy);
        double[] half = { 0, 0.5, 1, 1, 0.5, 0 };
        for (int i = 0; i <= 5; i++)
        {
            Assert.Equal(half[i], cy[i], 6);
            Assert.Equal(2.0 * i, cx[i], 6);
        }
        // A section Smooth1 has no factor for (0.25) leaves the curve as it was.
        double[] cx3 = { 0, 2, 4, 6, 8, 10 }, cy3 = { 0, 1, 2, 2, 1, 0 };
        SurveyGeometry.Smooth1(0.25, 1, lx0, ly0, 5, cx3, cy3);
        Assert.Equal(new double[] { 0, 1, 2, 2, 1, 0 }, cy3);
        Assert.Equal(new double[] { 0, 2, 4, 6, 8, 10 }, cx3);

        // Smooth2 first drops line vertices more than 0.6 from the curve, then does the same.
        double[] lx2 = { 0, 5, 10 }, ly2 = { 0, -3, 0 };
        double[] cy2 = { 0, 1, 2, 2, 1, 0 };
        SurveyGeometry.Smooth2(2, lx2, ly2, 5, new double[] { 0, 2, 4, 6, 8, 10 }, cy2);
        Assert.Equal(10, lx2[1]);
        for (int i = 0; i <= 5; i++)
            Assert.Equal(half[i], cy2[i], 6);

        // ClipLine cuts a line at the polygon's sides (pieces from index 0).
        double[] sq = { 1, 11, 11, 1, 1, 0 }, sqy = { 1, 1, 11, 11, 1, 0 };
        double[] xl = D(20), yl = D(20);
        int kl; int[] l1 = I(20), l2 = I(20);
        SurveyGeometry.ClipLine(4, sq, sqy, 1, new double[] { -5, 15 }, new double[] { 5, 5 }, 0, 0, 0, out kl, l1, l2, xl, yl, I(20), D(20), D(20));
        Assert.Equal(0, kl);
        Assert.Equal(new[] { 1.0, 5, 11, 5 }, new[] { xl[l1[0]], yl[l1[0]], xl[l2[0]], yl[l2[0]] });
        SurveyGeometry.ClipLine(4, sq, sqy, 1, new double[] { -5, -5 }, new double[] { 5, 8 }, 0, 0, 0, out kl, l1, l2, xl, yl, I(20), D(20), D(20));
        Assert.Equal(-1, kl);

        // ContourClip keeps the segments whose middles fall inside the polygon, in parts.
        double[] px = { 0, 10, 10, 0, 0, 0 }, py = { 0, 0, 10, 10, 0, 0 };
        double[] tx = { -5, 2, 8, 15, 15, 8, 4 }, ty = { 5, 5, 5, 5, 7, 7, 7 };
        double[] xc = D(20), yc = D(20);
        int kc; int[] kp = I(20), c1 = I(20), c2 = I(20);
        SurveyGeometry.ContourClip(4, px, py, 6, tx, ty, out kc, kp, c1, c2, xc, yc);
        Assert.Equal(2, kc);
        Assert.Equal(new[] { 1, 2, 3, 4 }, new[] { c1[1], c2[1], c1[2], c2[2] });
        Assert.Equal(new[] { 2.0, 8, 8, 4 }, new[] { xc[1], xc[2], xc[3], xc[4] });
    }

    // Screen drawing: a 200 x 200 white bitmap; map metres (x, y) land on pixels (10x, 200 - 10y).
    static Bitmap Paint(Action<PaintEventArgs> draw)
    {
        var bmp = new Bitmap(200, 200);
        using (Graphics g = Graphics.FromImage(bmp))
        {
            g.Clear(Color.White);
            draw(new PaintEventArgs(g, new Rectangle(0, 0, 200, 200)));
        }
        return bmp;
    }

    static bool Ink(Bitmap b, int x, int y) { return b.GetPixel(x, y).ToArgb() != Color.White.ToArgb(); }
    static bool Is(Bitmap b, int x, int y, Color c) { return b.GetPixel(x, y).ToArgb() == c.ToArgb(); }
    static int InkIn(Bitmap b, int x1, int y1, int x2, int y2)
    {
        int n = 0;
        for (int x = x1; x <= x2; x++)
            for (int y = y1; y <= y2; y++)
                if (Ink(b, x, y)) n++;
        return n;
    }

    static Bitmap Line(int style, int symbol, Pen[] pens, double rad = 0, int nBase = 0, double[] xLin = null, double[] yLin = null)
    {
        return Paint(e => SurveyGeometry.DrawLine(e, 1, new[] { 0, 0 }, new[] { 0, 1 }, xLin ?? new double[] { 2, 18 }, yLin ?? new double[] { 10, 10 },
            new[] { 0, symbol }, D(5), new double[] { 0, rad }, D(5), D(5), 10, 0, 0, 0, 200, new[] { 0, 1 }, new[] { 0, 1 }, new[] { 0, 1 },
            new[] { 0, style }, new[] { 0, style }, new[] { 0, nBase }, D(50), D(50), D(50), D(50), D(50), D(50), 0, new[] { 1 }, new[] { 0 },
            new[] { 0, 0 }, new[] { "", "" }, new[] { new SolidBrush(Color.Black), new SolidBrush(Color.Red) }, pens));
    }

    [Fact]
    public void Draw_LineInItsStyle()
    {
        // The line runs on row 100 from x 20 to 180 in the symbol's colour (red).
        Pen[] pens = { new Pen(Color.Black), new Pen(Color.Red) };
        Bitmap b = Line(1, 1, pens);
        Assert.True(Is(b, 30, 100, Color.Red) && Is(b, 42, 100, Color.Red) && Is(b, 170, 100, Color.Red));
        Assert.False(Ink(b, 10, 100) || Ink(b, 100, 95));
        // Style 3: 20 px dashes with 5 px gaps.
        b = Line(3, 1, pens);
        Assert.True(Is(b, 30, 100, Color.Red) && Is(b, 50, 100, Color.Red));
        Assert.False(Ink(b, 42, 100) || Ink(b, 43, 100));
        // Style 7: 2 x 2 dots every 5 px.
        b = Line(7, 1, pens);
        Assert.True(Is(b, 25, 100, Color.Red) && Is(b, 30, 100, Color.Red));
        Assert.False(Ink(b, 22, 100) || Ink(b, 27, 100));
        // Style 14 (dotted, drawn by LineStyleSymbol): broken, and the shared pen is left solid.
        b = Line(14, 1, pens);
        int ink = InkIn(b, 20, 100, 179, 100);
        Assert.True(ink > 20 && ink < 140);
        Assert.Equal(System.Drawing.Drawing2D.DashStyle.Solid, pens[1].DashStyle);
        // A line stored as an arc (radius > 1) is drawn through its points in the arc branch.
        b = Line(8, 1, pens, 5);
        Assert.True(Is(b, 42, 100, Color.Red) && Is(b, 170, 100, Color.Red));
        // Base 15 (embankment): the two parallels 1 m (10 px) to each side, not the line itself.
        b = Line(1, 1, pens, 0, 15);
        Assert.True(Is(b, 100, 90, Color.Red) && Is(b, 100, 110, Color.Red) && !Ink(b, 100, 100));
        // The same along a line running down column 100: one parallel to each side.
        b = Line(1, 1, pens, 0, 15, new double[] { 10, 10 }, new double[] { 18, 2 });
        Assert.True(Is(b, 90, 100, Color.Red) && Is(b, 110, 100, Color.Red) && !Ink(b, 100, 100));
        // A line whose symbol is not in the list is drawn thin and black.
        b = Line(3, 5, pens);
        Assert.True(Is(b, 42, 100, Color.Black));
    }

    [Fact]
    public void Draw_PointsSymbolsLabelsFillsAndTriangles()
    {
        // PointDraw (points 0..kPnt): the point mark, the symbol of its code (index 1 = circle of 8 px) and its name.
        var brushes = new[] { new SolidBrush(Color.Black), new SolidBrush(Color.Blue) };
        var pens = new[] { new Pen(Color.Black), new Pen(Color.Blue) };
        Bitmap b = Paint(e => SurveyGeometry.PointDraw(e, 0, 1, new[] { "P1", "P2" }, new double[] { 10, 15 }, new double[] { 10, 15 }, new double[] { 5, 5 },
            new double[] { 10, 15 }, new double[] { 10, 15 }, new[] { 0, 0 }, 10, 0, 0, 0, 200, 1, new[] { 0, 7 }, new[] { 0, 0 }, new[] { 7, 0 }, new[] { 0, 0 },
            new[] { 0, 1 }, brushes, pens));
        Assert.True(Ink(b, 100, 100));
        Assert.True(Is(b, 104, 100, Color.Blue) || Is(b, 96, 100, Color.Blue));
        Assert.True(InkIn(b, 106, 92, 140, 110) > 5);
        // A code without a symbol draws the mark only.
        b = Paint(e => SurveyGeometry.PointDraw(e, -1, 1, new[] { "P1", "P2" }, new double[] { 10, 15 }, new double[] { 10, 15 }, new double[] { 5, 5 },
            new double[] { 10, 15 }, new double[] { 10, 15 }, new[] { 0, 0 }, 10, 0, 0, 0, 200, 1, new[] { 0, 7 }, new[] { 0, 0 }, new[] { 9, 0 }, new[] { 0, 0 },
            new[] { 0, 1 }, brushes, pens));
        Assert.True(Ink(b, 100, 100) && Ink(b, 150, 50));
        Assert.Equal(4, InkIn(b, 90, 90, 110, 110));

        // DrawSymbol: code 1 is a circle of 8 px with a dot, 10 px below the given point.
        b = Paint(e => SurveyGeometry.DrawSymbol(1, 100, 90, e, brushes[1], pens[1]));
        Assert.True(Ink(b, 96, 100) && Ink(b, 104, 100) && !Ink(b, 110, 100));

        // LabelDraw: name and a 4 px square at the label point; iParam 3 draws a cross instead.
        b = Paint(e => SurveyGeometry.LabelDraw(e, 1, new[] { "", "A1" }, new double[] { 0, 10 }, new double[] { 0, 10 }, new[] { 0, 0 },
            10, 0, 0, 0, 200, brushes, 1));
        Assert.True(Is(b, 99, 99, Color.Blue) && Is(b, 101, 101, Color.Blue));
        Assert.True(InkIn(b, 103, 90, 130, 100) > 5);
        b = Paint(e => SurveyGeometry.LabelDraw(e, 1, new[] { "", "A1" }, new double[] { 0, 10 }, new double[] { 0, 10 }, new[] { 0, 0 },
            10, 0, 0, 0, 200, new[] { brushes[0], brushes[1], brushes[1], brushes[1] }, 3));
        Assert.True(Is(b, 103, 103, Color.DarkGreen) && !Ink(b, 100, 103));

        // PolyFill (pixel coordinates): dots inside the square 20..180, none in its hole 80..120.
        double[] px = { 20, 180, 180, 20, 20, 0 }, py = { 20, 20, 180, 180, 20, 0 };
        double[] hx = { 80, 120, 120, 80, 80, 0 }, hy = { 80, 80, 120, 120, 80, 0 };
        b = Paint(e => SurveyGeometry.PolyFill(e, 4, px, py, 0, 0, 0, "", 0, 1, new[] { 0, 0 }, new[] { 0, 4 }, hx, hy, 4, 0,
            brushes[1], pens[1], brushes[1], pens[1], brushes[1], pens[1], 0, 10, D(20), D(20)));
        Assert.True(InkIn(b, 20, 20, 180, 180) > 100);
        Assert.Equal(0, InkIn(b, 84, 84, 116, 116));
        Assert.Equal(0, InkIn(b, 0, 0, 199, 15) + InkIn(b, 185, 0, 199, 199));

        // DrawTre: the edges of two triangles over 0..10 m (pixels 50..150) and a centre mark.
        b = Paint(e => SurveyGeometry.DrawTre(e, 8, tx, ty, 1, new double[] { 0, 5 }, new double[] { 0, 2 }, 10, -5, -5, 0, 200));
        Assert.True(Is(b, 100, 100, Color.Blue) && Is(b, 50, 120, Color.Blue) && Is(b, 100, 150, Color.Blue));
        Assert.True(Is(b, 100, 130, Color.Blue) && !Ink(b, 120, 75));
    }

    // Printing: the PrintPage handler draws on a page printed to a PreviewPrintController; the
    // preview's page image (827 x 1169, one pixel a page unit) is looked at.
    static Bitmap Print(Action<PrintPageEventArgs> draw)
    {
        var doc = new PrintDocument();
        var preview = new PreviewPrintController();
        doc.PrintController = preview;
        int ran = 0;
        doc.PrintPage += (s, e) => { ran++; draw(e); };
        doc.Print();
        PreviewPageInfo[] pages = preview.GetPreviewPageInfo();
        Assert.Equal(1, ran);
        Assert.Single(pages);
        return new Bitmap(pages[0].Image);
    }

    static int LowestInk(Bitmap b)
    {
        for (int y = b.Height - 1; y >= 0; y--)
            for (int x = 0; x < b.Width; x += 2)
                if (Ink(b, x, y)) return y;
        return -1;
    }

    [Fact]
    public void Print_PageFrameFillAndTables()
    {
        // Page_PrevPrint: frame 400 x 300 at (100, 100) for 0..300 m at 1:1000: ticks every
        // 100 m (100 units), page number on top.
        double[] xc = { 0, 0, 0, 400, 400 }, yc = { 0, 0, 300, 300, 0 };
        Bitmap b = Print(e => SurveyGeometry.Page_PrevPrint(e, 1, 1000, xc, yc, 100, 100, 400, 300, 1));
        Assert.True(Ink(b, 100, 250) && Ink(b, 500, 250) && Ink(b, 300, 100) && Ink(b, 300, 400));
        Assert.True(Ink(b, 106, 300) && Ink(b, 106, 200) && !Ink(b, 106, 250) && !Ink(b, 300, 250));
        Assert.True(Ink(b, 200, 395) && !Ink(b, 250, 395));
        Assert.True(InkIn(b, 370, 10, 430, 30) > 10);

        // Print_PolyFill: dots inside the parcel 100..400 but only where the sheet (100..250)
        // lets them.
        double[] px = { 100, 400, 400, 100, 100, 0 }, py = { 100, 100, 400, 400, 100, 0 };
        double[] gx = { 100, 250, 250, 100, 100, 0 }, gy = { 90, 90, 410, 410, 90, 0 };
        var br = new SolidBrush(Color.Blue);
        var pn = new Pen(Color.Blue);
        b = Print(e => SurveyGeometry.Print_PolyFill(e, 4, px, py, 0, 0, 0, "", 0, 0, I(2), I(2), D(2), D(2), 4, 0,
            br, pn, br, pn, br, pn, 0, 10, D(20), D(20), 4, gx, gy));
        Assert.True(InkIn(b, 100, 100, 250, 400) > 100);
        Assert.Equal(0, InkIn(b, 260, 100, 400, 400) + InkIn(b, 0, 0, 99, 500));

        // Print_Report: one division (code 210) makes one table.
        string[] msg = { "", "Start", "210 Division", "F1500.00 x OLD", "1000.00 x P1", "500.00 x P2", "END", "END" };
        int nTable = -1;
        b = Print(e => SurveyGeometry.Print_Report(e, 1, 800, 1100, 10, 7, msg, 1, new[] { 0, 1 }, new[] { 0, 7 }, 1, 0, out nTable, 1, 2, new string[10]));
        Assert.Equal(1, nTable);
        int oneTable = LowestInk(b);
        Assert.True(oneTable > 150);
        // Plain lines only: the title and no table.
        b = Print(e => SurveyGeometry.Print_Report(e, 1, 800, 1100, 10, 3, new[] { "", "a", "b", "c" }, 1, new[] { 0, 1 }, new[] { 0, 3 }, 1, 0, out nTable, 1, 2, new string[10]));
        Assert.Equal(0, nTable);
        Assert.True(LowestInk(b) < 80);

        // Print_Area: a row per parcel, then the totals; a second parcel adds a row.
        string[] area = { "", "P1 1000.25 1000.00", "P2 500.00 501.00" };
        b = Print(e => SurveyGeometry.Print_Area(e, 1, 800, 1100, 10, 2, area, 1, new[] { 0, 1 }, new[] { 0, 1 }, 1, 1, 2, 0, new char[0]));
        int oneRow = LowestInk(b);
        b = Print(e => SurveyGeometry.Print_Area(e, 1, 800, 1100, 10, 2, area, 1, new[] { 0, 1 }, new[] { 0, 2 }, 1, 1, 2, 0, new char[0]));
        Assert.True(LowestInk(b) >= oneRow + 14);
    }

    [Fact]
    public void Contours_StepOutsideTheLabelList_AreWrittenUnlabelled()
    {
        double[] xPnt = D(), yPnt = D(), zPnt = D(), xB = D(), yB = D(), xTre = D(), yTre = D(), zTre = D();
        int kB, kz;
        int kPnt = Grid(10, 10, xPnt, yPnt, zPnt, xB, yB, out kB);
        int kTre = Create(kB, xB, yB, kPnt, xPnt, yPnt, zPnt, xTre, yTre, zTre);
        double[] zcon = D(), xg = D(), yg = D();
        int[] k1 = I(), k2 = I();
        SurveyGeometry.ContSquare(15, kTre, xTre, yTre, zTre, I(), D(), D(), D(), D(), D(), D(), D(), D(), D(), D(), out kz, zcon, k1, k2, I(), xg, yg, new StatusBarPanel());
        Assert.True(kz > 0);
        // A step of 15 has no index-contour spacing: the contours are written, none is labelled.
        string fa = Path.GetTempFileName(), fc = Path.GetTempFileName();
        SurveyGeometry.ContToDraw(fa, fc, 15, kz, zcon, k1, k2, xg, yg, I(), D(), D(), D(), D(), D(), D(), D(), D(), new StatusBarPanel(), 500);
        using (var r = new BinaryReader(File.OpenRead(fc)))
        {
            Assert.Equal(15.0, r.ReadDouble());
            Assert.Equal(kz, r.ReadInt32());
            for (int c = 1; c <= kz; c++)
            {
                int j = r.ReadInt32();
                for (int q = 0; q <= 2 * j + 1; q++) r.ReadDouble();
                r.ReadDouble(); r.ReadDouble();
                Assert.Equal(new[] { 0.0, 0.0 }, new[] { r.ReadDouble(), r.ReadDouble() });
                r.ReadInt32(); r.ReadInt32();
                int m = r.ReadInt32();
                for (int q = 0; q <= 2 * m + 1; q++) r.ReadDouble();
            }
        }
        File.Delete(fa); File.Delete(fc);
    }

    [Fact]
    public void ClipLine_SegmentLeavingAndReenteringTheBorder_IsCutInTwo()
    {
        // A U-shaped border: the segment (1,5)-(9,5) has both ends inside and crosses the notch 3 < x < 7.
        double[] ux = { 0, 10, 10, 7, 7, 3, 3, 0, 0, 0 }, uy = { 0, 0, 10, 10, 3, 3, 10, 10, 0, 0 };
        double[] xl = D(20), yl = D(20);
        int kl; int[] l1 = I(20), l2 = I(20);
        SurveyGeometry.ClipLine(8, ux, uy, 1, new double[] { 1, 9 }, new double[] { 5, 5 }, 0, 0, 0, out kl, l1, l2, xl, yl, I(20), D(20), D(20));
        Assert.Equal(1, kl);
        Assert.Equal(new[] { 1.0, 3, 7, 9 }, new[] { xl[l1[0]], xl[l2[0]], xl[l1[1]], xl[l2[1]] });
    }
}
