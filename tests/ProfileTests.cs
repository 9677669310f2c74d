using System;
using System.IO;
using System.Windows.Forms;
using MyProfile;
using Xunit;

// MyProfile's jobs as its main window joins them. Archives and ArchLayer take their paths from
// FilePath (the settings under "/"), so the tests that open them save and restore the files there.
[Collection("BrProfile")]
public class ProfileTests : IDisposable
{
    readonly string dir = Path.Combine(Path.GetTempPath(), "p004_" + Guid.NewGuid().ToString("N"));
    readonly string[] saved = { "/BrProfile/brproj.dat", "/BrProfile/brarchive.arh", "/BrProfile/brarchlay.arh" };
    // forms are disposed on the test's thread (a finalizer thread must not reach the X server)
    readonly System.Collections.Generic.List<Form> forms = new System.Collections.Generic.List<Form>();
    T Own<T>(T f) where T : Form { forms.Add(f); return f; }

    // the section window's print handler on one white A4 page at 100 dpi: the whole section on that one page
    static System.Drawing.Bitmap PrintedPage(SectionView view)
    {
        var page = new System.Drawing.Bitmap(827, 1169);
        using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(page))
        {
            g.Clear(System.Drawing.Color.White);
            var ev = new System.Drawing.Printing.PrintPageEventArgs(g, new System.Drawing.Rectangle(0, 0, 827, 1169),
                new System.Drawing.Rectangle(0, 0, 827, 1169), new System.Drawing.Printing.PageSettings());
            view.PrintSection(null, ev);
            Assert.False(ev.HasMorePages);
        }
        return page;
    }

    // a project number and well names of this run's own (other runs may share the folder under "/")
    readonly int number = 9000 + new Random().Next(900);
    string Tag => "_" + number;

    public ProfileTests()
    {
        Directory.CreateDirectory(dir);
        foreach (string f in saved)
            if (File.Exists(f)) File.Copy(f, dir + "/saved_" + Path.GetFileName(f));
    }

    public void Dispose()
    {
        foreach (Form f in forms) f.Dispose();
        foreach (string f in saved)
        {
            string s = dir + "/saved_" + Path.GetFileName(f);
            if (File.Exists(s)) File.Copy(s, f, true);
            else if (File.Exists(f)) File.Delete(f);
        }
        string project = "/BrProfile/BrProj" + number;
        if (Directory.Exists(project)) Directory.Delete(project, true);
        Directory.Delete(dir, true);
    }

    static string WellText =
        "W1 1000.0 2000.0\n150.5 148.0\n1 2.5\n2 4.0\n0\n" +
        "W2 1100.0 2050.0\n152.0 149.5\n1 3.0\n2 5.5\n3 1.0\n0\n";

    // a file dialog under test is answered by a timer: the file name is typed into it and "Open" pressed
    static Timer AnswerFile(string title, string file)
    {
        Timer t = new Timer { Interval = 1000 };
        t.Tick += (s, e) =>
        {
            foreach (Form f in Application.OpenForms)
            {
                if (f.Text != title) continue;
                t.Stop();
                Button open = null;
                foreach (Control c in f.Controls)
                {
                    if (c is ComboBox && ((ComboBox)c).DropDownStyle != ComboBoxStyle.DropDownList) c.Text = file;
                    if (c is Button && c.Text == "Open") open = (Button)c;
                }
                open.PerformClick();
                break;
            }
        };
        t.Start();
        return t;
    }

    // closes every message box from a timer while the call runs; returns how many
    static int CloseMessageBoxes(Action act)
    {
        int closed = 0;
        var t = new Timer { Interval = 300 };
        t.Tick += (s, e) =>
        {
            var forms = Application.OpenForms;
            for (int i = forms.Count - 1; i >= 0; i--)
                if (forms[i].GetType().Name.Contains("MessageBox")) { forms[i].Close(); closed++; }
        };
        t.Start();
        try { act(); } finally { t.Stop(); t.Dispose(); }
        return closed;
    }

    // a modal form under test is closed by a timer once it is shown
    static Timer CloseForm<T>() where T : Form
    {
        Timer t = new Timer { Interval = 1000 };
        t.Tick += (s, e) =>
        {
            foreach (Form f in Application.OpenForms)
                if (f is T) { t.Stop(); f.Close(); break; }
        };
        t.Start();
        return t;
    }

    [Fact]
    public void NewProject_IsReadBackByFilePath()
    {
        MainProfile main = Own(new MainProfile());
        main.NewProject(number, "Test section");
        MyClass my = new MyClass();
        my.FilePath();
        Assert.Equal("Test section", my.curProject);
        Assert.EndsWith("BrProj" + number, my.cadPath);
        Assert.True(Directory.Exists(my.cadPath));

        main.DeleteProject();
        Assert.False(Directory.Exists(my.cadPath));
        Assert.False(File.Exists(my.fileProj));
    }

    [Fact]
    public void ImportWells_FillsArchive_AndArchivesTask60WritesFileWell()
    {
        MainProfile main = Own(new MainProfile());
        main.NewProject(number, "Wells");
        string wellFile = dir + "/wells.txt";
        File.WriteAllText(wellFile, WellText.Replace("W1", "W1" + Tag).Replace("W2", "W2" + Tag));
        if (File.Exists(main.mySub.fArchive)) File.Delete(main.mySub.fArchive);

        int kw, iCnd;
        MyClass my = main.mySub;
        using (AnswerFile("Input Wells' File", wellFile))
            my.WellFileInput(out kw, my.nameDop, my.DopX, my.DopY, my.DopZ, my.zAdd,
                             my.nDop1, my.nDop2, my.nDop3, my.nWork, my.rWork, out iCnd);
        Assert.Equal("2 0", kw + " " + iCnd);
        main.ImportWells(kw);

        int kWell, kLayer;
        string name;
        double x, y, z, w;
        my.ArchiveLoad(my.fArchive, "W2" + Tag, out kWell, my.listWell, my.xHole, my.yHole, my.zHole, my.pWork,
                       out name, out x, out y, out z, out w, out kLayer, my.nLayer, my.hLayer);
        Assert.Equal("W2" + Tag, name);
        Assert.Equal(3, kLayer);
        Assert.Equal(5.5, my.hLayer[2]);
        Assert.Equal(149.5, w);

        // the same well again (within the tolerance) replaces the old record
        main.ImportWells(1);
        my.ArchiveLoad(my.fArchive, "", out kWell, my.listWell, my.xHole, my.yHole, my.zHole, my.pWork,
                       out name, out x, out y, out z, out w, out kLayer, my.nLayer, my.hLayer);
        Assert.Equal("archive 2", "archive " + kWell);

        main.ArchiveTask(60);
        using (CloseForm<Archives>())
            Own(new Archives()).ShowDialog();
        string wellName = "";
        double xw = 0, yw = 0, zw = 0, sw = 0;
        int kl = 0;
        my.LoadWell(my.fileWell, "", out kWell, my.listWell, my.xHole, my.yHole, my.zHole,
                    ref wellName, ref xw, ref yw, ref zw, ref sw, ref kl, my.nLayer, my.hLayer);
        Assert.Equal("fileWell 2", "fileWell " + kWell);
        Assert.Equal("W1" + Tag, my.listWell[1]);
        Assert.Equal(2050.0, my.yHole[2]);
        main.DeleteProject();
    }

    // a main window whose MyClass keeps the project's files in the temporary folder
    MainProfile TempProject()
    {
        MainProfile main = Own(new MainProfile());
        MyClass my = main.mySub;
        my.cadPath = dir;
        my.filePnt = dir + "/dtm.pnt";
        my.fileHeight = dir + "/fheight.pnt";
        my.fileTrian = dir + "/ftriang.tin";
        my.fileAdd = dir + "/bradd.dat";
        my.fileWell = dir + "/fwell.pnt";
        my.fWellTre = dir + "/fwelltre.pnt";
        my.fColonka = dir + "/fColonka.lay";
        my.fPolyLayer = dir + "/fpLayer.pol";
        my.fileLine = dir + "/dtm.lin";
        my.fWaterLevel = dir + "/fWater.lin";
        my.f700Geo = dir + "/f700Geo.geo";
        my.fProfLayer = dir + "/fprLayer.pol";
        my.f750Geo = dir + "/f750Geo.geo"; my.f750Poly = dir + "/f750Poly.lin";
        my.f900Geo = dir + "/f900Geo.geo"; my.f900Layer = dir + "/f900Layer.pol";
        my.f800Geo = dir + "/f800Geo.geo"; my.f800Full = dir + "/f800Full.lin";
        my.fArchLayer = dir + "/brarchlay.arh";
        return main;
    }

    [Fact]
    public void Tin_OfTheProjectPoints_KeptAndCorrected()
    {
        MainProfile main = TempProject();
        MyClass my = main.mySub;
        double[] x = { 3, 97, 104, 1, 52, 30, 75, 28, 71, 50 }, y = { 2, 6, 95, 101, 47, 20, 25, 80, 77, 99 }, z = { 10, 12, 14, 12, 20, 13, 13, 13, 13, 12 };
        int kHeight = 9;
        for (int i = 0; i <= 9; i++)
        {
            my.namePnt[i] = "P" + i; my.PointX[i] = x[i]; my.PointY[i] = y[i]; my.PointZ[i] = z[i];
        }
        BorderPointMerger.KeepPntHeig(my.filePnt, my.fileHeight, ref my.xmin, ref my.ymin, ref my.xmax, ref my.ymax,
            ref my.zmin, ref my.zmax, 9, 9, my.namePnt, my.PointX, my.PointY, my.PointZ, my.nCode1, my.nCode2,
            ref kHeight, my.nameHeig, my.xHeig, my.yHeig, my.zHeig);

        main.TinBuild();
        int kTri = my.kTriang;
        Assert.True(kTri >= 4 * 10 && kTri % 4 == 0);      // triangles of 4 vertices (the first repeated)
        for (int i = 1; i <= kTri; i++)
        {
            int k = Array.FindIndex(x, v => Math.Abs(v - my.xTre[i]) < 0.01);
            Assert.True(k >= 0 && Math.Abs(y[k] - my.yTre[i]) < 0.01 && z[k] == my.zTre[i]);
        }

        main.TinCorrect(0.5);
        Assert.Equal(kTri, my.kTriang);                     // turning diagonals keeps the number of triangles

        // a 5 x 5 grid with a ridge along x + y = 40: the diagonals of the ridge's squares are turned along it
        int n = -1;
        for (int i = 0; i <= 4; i++)
            for (int j = 0; j <= 4; j++)
            {
                n++; my.namePnt[n] = "R" + n; my.PointX[n] = 10 * i; my.PointY[n] = 10 * j;
                my.PointZ[n] = 105 - 0.25 * Math.Abs(10 * i + 10 * j - 40);
            }
        kHeight = n;
        BorderPointMerger.KeepPntHeig(my.filePnt, my.fileHeight, ref my.xmin, ref my.ymin, ref my.xmax, ref my.ymax,
            ref my.zmin, ref my.zmax, n, n, my.namePnt, my.PointX, my.PointY, my.PointZ, my.nCode1, my.nCode2,
            ref kHeight, my.nameHeig, my.xHeig, my.yHeig, my.zHeig);
        main.TinBuild();
        Assert.Equal(3, main.TinCorrect(1.0));
        for (int i = 0; i < 4; i++)
        {
            bool along = false;                             // a triangle holds the ridge's side (10i, 40-10i)-(10i+10, 30-10i)
            for (int t = 1; t < my.kTriang; t += 4)
            {
                int k = 0;
                for (int v = t; v < t + 3; v++)
                    if (my.xTre[v] + my.yTre[v] == 40 && (my.xTre[v] == 10 * i || my.xTre[v] == 10 * i + 10)) k++;
                along |= k == 2;
            }
            Assert.True(along);
        }
        double[] treX = (double[])my.xTre.Clone(), treZ = (double[])my.zTre.Clone();
        kTri = my.kTriang;
        my.kTriang = 0; Array.Clear(my.xTre, 0, my.xTre.Length); Array.Clear(my.zTre, 0, my.zTre.Length);
        main.FormLoad();                                    // the project opened again reads its corrected TIN
        Assert.Equal(kTri, my.kTriang);
        for (int i = 1; i <= kTri; i++)
            Assert.True(treX[i] == my.xTre[i] && treZ[i] == my.zTre[i]);
    }

    // section data of an editing session round-trips through its files
    [Fact]
    public void SectionData_KeepLoadRoundTrips()
    {
        MyClass my = new MyClass();
        string add = dir + "/bradd.dat";
        int[] k1 = { 0, 1, 3 }, k2 = { 0, 2, 5 };
        double[] xs = { 0, 0, 10, 0, 5, 10 }, ys = { 0, 100, 98, 95, 94, 93 };
        int kLine = 2;

        // layer borders by well pair: a pair kept again replaces its old record, in either order of the names
        string fBord = dir + "/fbordSide.lin";
        my.KeepBordSide(fBord, add, "W1", "W2", ref kLine, k1, k2, xs, ys, my.xWork, my.yWork, my.nWork1, my.nWork2);
        kLine = 1;
        my.KeepBordSide(fBord, add, "W2", "W3", ref kLine, k1, k2, xs, ys, my.xWork, my.yWork, my.nWork1, my.nWork2);
        kLine = 1;
        my.KeepBordSide(fBord, add, "W2", "W1", ref kLine, new[] { 0, 1 }, new[] { 0, 3 }, new double[] { 0, 1, 2, 3 }, new double[] { 0, 7, 8, 9 },
                        my.xWork, my.yWork, my.nWork1, my.nWork2);
        int kl, kl3;
        int[] n1 = new int[10], n2 = new int[10];
        double[] xl = new double[10], yl = new double[10];
        my.LoadBordSide(fBord, "W1", "W2", out kl, n1, n2, xl, yl);
        Assert.Equal(1, kl);
        Assert.Equal(new double[] { 7, 8, 9 }, new[] { yl[1], yl[2], yl[3] });
        my.LoadBordSide(fBord, "W3", "W2", out kl3, n1, n2, xl, yl);
        Assert.Equal(1, kl3);
        my.LoadBordSide(fBord, "W1", "W3", out kl, n1, n2, xl, yl);
        Assert.Equal(0, kl);

        // polygons of the full section
        string fFull = dir + "/fprFull.lin";
        my.KeepProfFull(fFull, 1, new[] { 0, 12 }, new[] { 0, 5.0 }, new[] { 0, 97.0 }, new[] { 0, 1 }, new[] { 0, 4 },
                        new double[] { 0, 0, 10, 10, 0 }, new double[] { 0, 100, 98, 90, 100 });
        int kFull;
        int[] lab = new int[5], p1 = new int[5], p2 = new int[5];
        double[] xlab = new double[5], ylab = new double[5], xp = new double[10], yp = new double[10];
        my.LoadProfFull(fFull, out kFull, lab, xlab, ylab, p1, p2, xp, yp);
        Assert.Equal(1, kFull);
        Assert.Equal(12, lab[1]);
        Assert.Equal(90.0, yp[3]);

        // named profile points, radius points and top line: fewer than two points are not kept
        string fProf = dir + "/fPntProf.pnt";
        int kProf = 2;
        my.KeepLoadProf(1, fProf, ref kProf, new[] { "", "a", "b" }, new[] { 0, 1.0, 2.0 }, new[] { 0, 3.0, 4.0 });
        string[] nm = new string[5];
        double[] xa = new double[5], ya = new double[5];
        kProf = 0;
        my.KeepLoadProf(2, fProf, ref kProf, nm, xa, ya);
        Assert.Equal(2, kProf);
        Assert.Equal("b", nm[2]);
        Assert.Equal(4.0, ya[2]);
        kProf = 1;
        my.KeepLoadProf(1, dir + "/one.pnt", ref kProf, nm, xa, ya);
        Assert.False(File.Exists(dir + "/one.pnt"));

        string fRad = dir + "/fradius.rad";
        int kRad = 3;
        my.KeepLoadRad(1, fRad, ref kRad, new[] { 0, 1.0, 2.0, 3.0 }, new[] { 0, 4.0, 5.0, 6.0 });
        kRad = 0;
        my.KeepLoadRad(2, fRad, ref kRad, xa, ya);
        Assert.Equal(3, kRad);
        Assert.Equal(6.0, ya[3]);
    }

    // the project's well file
    [Fact]
    public void WellFile_KeepSelectChangeDelete()
    {
        MyClass my = new MyClass();
        my.fileWell = dir + "/fwell.pnt";
        my.fileAdd = dir + "/bradd.dat";
        my.KeepWellGeo(my.fileWell, "W1", 0, 0, 100, 98, 2, new[] { 0, 1, 2 }, new[] { 0, 3.0, 4.0 });
        my.KeepWellGeo(my.fileWell, "W2", 30, 40, 102, 99, 1, new[] { 0, 1 }, new[] { 0, 5.0 });
        my.KeepWellGeo(my.fileWell, "W3", 60, 0, 101, 97, 0, new int[1], new double[1]);

        string s1 = "W1", s2 = "W2";
        double x1, y1, z1, w1, x2, y2, z2, w2;
        int k1, k2, kSide;
        int[] n1 = new int[10], n2 = new int[10];
        double[] h1 = new double[10], h2 = new double[10], xs = new double[20], ys = new double[20];
        my.SelectWell(my.fileWell, ref s1, ref s2, my.nLayer, my.hLayer, out x1, out y1, out z1, out w1, out k1, n1, h1,
                      out x2, out y2, out z2, out w2, out k2, n2, h2, out kSide, xs, ys);
        Assert.Equal(2, k1);
        Assert.Equal(5.0, h2[1]);
        Assert.Equal(5, kSide);                              // two columns: top and layer bottoms
        Assert.Equal(new[] { 0, 0, 0, 50.0, 50.0 }, new[] { xs[1], xs[2], xs[3], xs[4], xs[5] });
        Assert.Equal(new[] { 100, 97, 93, 102, 97.0 }, new[] { ys[1], ys[2], ys[3], ys[4], ys[5] });

        my.nLayer[1] = 4; my.hLayer[1] = 6.0;
        my.KeepChange(my.fileWell, 2, "W2", 30, 40, 105, 99, 1, my.nLayer, my.hLayer);
        my.WellDelete(1, my.nLayer, my.hLayer);
        int kWell = 0, kLayer = 0;
        string name = "";
        double x = 0, y = 0, z = 0, w = 0;
        my.LoadWell(my.fileWell, "", out kWell, my.listWell, my.xHole, my.yHole, my.zHole,
                    ref name, ref x, ref y, ref z, ref w, ref kLayer, my.nLayer, my.hLayer);
        Assert.Equal(2, kWell);
        Assert.Equal(new[] { "W2", "W3" }, new[] { my.listWell[1], my.listWell[2] });
        Assert.Equal(105.0, my.zHole[1]);
        my.LoadWell(my.fileWell, "W2", out kWell, my.listWell, my.xHole, my.yHole, my.zHole,
                    ref name, ref x, ref y, ref z, ref w, ref kLayer, my.nLayer, my.hLayer);
        Assert.Equal(1, kLayer);
        Assert.Equal(4, my.nLayer[1]);

        // the two wells of the well network around a point: the ones facing its nearest sides
        string[] sTre = { "", "A", "B", "C", "A", "B", "D", "C", "B" };
        double[] xTre = { 0, 0, 10, 0, 0, 10, 10, 0, 10 }, yTre = { 0, 0, 0, 10, 0, 0, 10, 10, 0 };
        string sw1, sw2;
        BorderPointMerger.DepthWell(2, 1, 8, sTre, xTre, yTre, new double[9], out sw1, out sw2);
        Assert.Equal("C D", sw1 + " " + sw2);
    }

    // section geometry of BorderPointMerger
    [Fact]
    public void SectionGeometry_AzimuthLabelsMirror()
    {
        string az;
        int iCond;
        BorderPointMerger.SetAzimut("45", "7", "", out az, out iCond);
        Assert.Equal("45" + "07" + "00", az);
        BorderPointMerger.SetAzimut("360", "0", "0", out az, out iCond);
        Assert.Equal(1, iCond);
        BorderPointMerger.SetAzimut("10", "60", "0", out az, out iCond);
        Assert.Equal(2, iCond);
        BorderPointMerger.SetAzimut("10", "5", "75", out az, out iCond);
        Assert.Equal(3, iCond);

        // polygons without a label are dropped, the others packed
        int kPoly = 3;
        int[] lab = { 0, 5, 0, 7 }, p1 = { 0, 1, 4, 7 }, p2 = { 0, 3, 6, 9 };
        double[] xl = { 0, 1, 2, 3 }, yl = new double[4];
        double[] xp = { 0, 1, 1, 1, 2, 2, 2, 3, 3, 3 }, yp = new double[10];
        BorderPointMerger.ZeroPolyDel(ref kPoly, lab, xl, yl, p1, p2, xp, yp, new int[5], new double[5], new double[5],
                                      new double[10], new double[10], new int[5]);
        Assert.Equal(2, kPoly);
        Assert.Equal(new[] { 5, 7 }, new[] { lab[1], lab[2] });
        Assert.Equal(new[] { 4, 6 }, new[] { p1[2], p2[2] });
        Assert.Equal(3.0, xp[4]);

        // the section turned over: x mirrored at its largest x
        int kLine = 1;
        double[] xs = { 0, 0, 40, 100 }, ys = { 0, 9, 8, 7 };
        BorderPointMerger.LayerTurnOver(ref kLine, new[] { 0, 1 }, new[] { 0, 3 }, xs, ys, new double[5], new double[5]);
        Assert.Equal(new[] { 100, 60, 0.0 }, new[] { xs[1], xs[2], xs[3] });
        Assert.Equal(8.0, ys[2]);
    }

    // COGO of BorderPointMerger
    [Fact]
    public void Cogo_PerpendicularAndLinearResection()
    {
        double xt, yt;
        // 30 along the base (0,0)-(100,0), then 10 to the left (1) or the right (2)
        BorderPointMerger.Perpendicular(1, 0, 0, 100, 0, 30, 10, out xt, out yt);
        Assert.Equal(30.0, xt, 4);
        Assert.Equal(10.0, yt, 4);
        BorderPointMerger.Perpendicular(2, 0, 0, 100, 0, 30, 10, out xt, out yt);
        Assert.Equal(-10.0, yt, 4);

        // distances 3 and 4 from the ends of a base of 5: the 3-4-5 triangle
        BorderPointMerger.LinearResect(1, 0, 0, 5, 0, 3, 4, out xt, out yt);
        Assert.Equal(1.8, xt, 4);
        Assert.Equal(2.4, yt, 4);
        BorderPointMerger.LinearResect(2, 0, 0, 5, 0, 3, 4, out xt, out yt);
        Assert.Equal(-2.4, yt, 4);
        // distances that do not reach each other: no point
        BorderPointMerger.LinearResect(1, 0, 0, 10, 0, 3, 4, out xt, out yt);
        Assert.Equal(0.0, xt);
        Assert.Equal(0.0, yt);

        // the area tolerance formula: A is the area; a character outside the formula's set gives 0
        double toler;
        char[] f = "Sqrt(A)/10 ".ToCharArray();
        BorderPointMerger.TolerFormula(ref f, 400, out toler);
        Assert.Equal(2.0, toler, 6);
        f = "Sqrt(A)/x10 ".ToCharArray();
        BorderPointMerger.TolerFormula(ref f, 400, out toler);
        Assert.Equal(0.0, toler);
        // where the system's decimal separator is a comma, the point is still the decimal point
        var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
        System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        try { f = "Sqrt(A)/2.5 ".ToCharArray(); BorderPointMerger.TolerFormula(ref f, 400, out toler); }
        finally { System.Threading.Thread.CurrentThread.CurrentCulture = culture; }
        Assert.Equal(8.0, toler, 6);
        // numbers inside nested groups: 2 * (400 + 1), and one level deeper
        f = "(2*(A+1)) ".ToCharArray();
        BorderPointMerger.TolerFormula(ref f, 400, out toler);
        Assert.Equal(802.0, toler, 6);
        f = "(1*(2*(A+1))) ".ToCharArray();
        BorderPointMerger.TolerFormula(ref f, 400, out toler);
        Assert.Equal(802.0, toler, 6);
    }

    // project data of the cadastre kind
    [Fact]
    public void ProjectData_PointsAndNodesRoundTrip()
    {
        MyClass my = new MyClass();
        my.filePnt = dir + "/dtm.pnt";
        my.fileNode = dir + "/fnode.nod";
        my.kPntPlus = 2;
        my.kPntInput = 2;
        double[] x = { 10, 30, 20 }, y = { 5, 15, 40 }, z = { 0, 101.5, 99.0 };
        for (int i = 0; i <= 2; i++)
        {
            my.namePnt[i] = "P" + i; my.PointX[i] = x[i]; my.PointY[i] = y[i]; my.PointZ[i] = z[i];
            my.nCode1[i] = i; my.nCode2[i] = 0;
        }
        my.KeepPoint();
        Assert.Equal(99.0, my.zmin);                          // points without a height are left out of the range
        my.kPntPlus = 0;
        my.PointX[1] = 0;
        my.PointLoad();
        Assert.Equal(2, my.kPntPlus);
        Assert.Equal("P2", my.namePnt[2]);
        Assert.Equal(30.0, my.PointX[1]);
        Assert.Equal(new[] { 10, 5, 99.0, 30, 40, 101.5 }, new[] { my.xmin, my.ymin, my.zmin, my.xmax, my.ymax, my.zmax });

        my.kNodeTopo = 2;
        my.nameNode[1] = "N1"; my.xNode[1] = 1; my.yNode[1] = 2;
        my.nameNode[2] = "N2"; my.xNode[2] = 3; my.yNode[2] = 4;
        my.KeepNode();
        my.kNodeTopo = 0;
        my.LoadNode();
        Assert.Equal(2, my.kNodeTopo);
        Assert.Equal("N2", my.nameNode[2]);
        Assert.Equal(4.0, my.yNode[2]);
    }

    // the section symbol library is made from the description, kept, loaded again and drawn by the window
    [Fact]
    public void ProfSymbols_DescriptionKeptAndLoaded()
    {
        ProfSymbols form = Own(new ProfSymbols());
        MyClass my = form.mySub;
        my.fsymbProf = dir + "/brsymb.crs";
        form.Description();
        my.ProfSymbolKeep(form.kProfSymb, my.fsymbProf, form.hSymbProf);

        MyClass other = new MyClass();
        int kProf = 0, hProf;
        other.ProfSymbolLoad(ref kProf, my.fsymbProf, out hProf);
        Assert.Equal(5, kProf);
        Assert.Equal(20, hProf);
        Assert.Equal(new[] { 95, 99 }, new[] { other.nprSign2[1], other.nprSign2[5] });
        Assert.Equal(new[] { 20, 100 }, new[] { other.yprSign1[1], other.yprSign1[5] });   // one row of hProf a symbol
        Assert.Equal(275, other.xprSign2[3]);

        // the window's panel draws the library as a legend (RectProfSign cells 90 x 40, SymbProfDraw's background
        // 25 wide at 40 into the cell): symbol 2 given yellow, the others stay white
        my.nprBackCol[2] = 7;
        Control panel = form.Controls["panel7"];
        using (System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(panel.Width, panel.Height))
        {
            panel.DrawToBitmap(bmp, new System.Drawing.Rectangle(0, 0, panel.Width, panel.Height));
            Assert.Equal(System.Drawing.Color.Yellow.ToArgb(), bmp.GetPixel(5 + 90 + 40 + 12, 20 + 15).ToArgb());
            Assert.Equal(System.Drawing.Color.White.ToArgb(), bmp.GetPixel(5 + 180 + 40 + 12, 20 + 15).ToArgb());
            Assert.Equal(System.Drawing.Color.Gray.ToArgb(), bmp.GetPixel(5 + 90 - 1, 20 + 15).ToArgb());   // cell 2's frame
        }
    }

    // a polygon symbol library copied and loaded
    [Fact]
    public void PolySymbols_CopiedAndLoaded()
    {
        string f1 = dir + "/brsymb.pol", f2 = dir + "/copy.pol";
        using (BinaryWriter w = new BinaryWriter(File.Create(f1)))
        {
            w.Write(2); w.Write(18);
            for (int i = 1; i <= 2; i++)
            {
                w.Write("Poly " + i);
                for (int k = 1; k <= 15; k++) w.Write(100 * i + k);
            }
        }
        MyClass my = new MyClass();
        my.PolySymbolCopy(f1, f2);
        MyClass other = new MyClass();
        int kPoly, hPoly;
        other.PolySymbolLoad(f2, out kPoly, out hPoly);
        Assert.Equal(2, kPoly);
        Assert.Equal(18, hPoly);
        Assert.Equal("Poly 2", other.sPolySymb[2]);
        Assert.Equal(201, other.npSign1[2]);
        Assert.Equal(215, other.nOneSymb[2]);
        Assert.Equal(File.ReadAllBytes(f1), File.ReadAllBytes(f2));
    }

    // a well network of wells all on its border: four wells at a field's corners and one below it give three
    // triangles, kept in fWellTre (the last well in y order kept its old number and a triangle was lost)
    [Fact]
    public void WellNetwork_FiveBorderWells_ThreeTriangles()
    {
        MainProfile main = TempProject();
        MyClass my = main.mySub;
        double[] xw = { 1000, 1200, 1200, 1000, 1100 }, yw = { 1000, 1000, 1160, 1160, 940 };
        for (int i = 0; i < 5; i++)
            my.KeepWellGeo(my.fileWell, "C" + (i + 1), xw[i], yw[i], 100, 2, 1, new[] { 0, 1 }, new[] { 0, 5.0 });
        main.WellNetwork();
        int kTre = 0, kCent = 0;
        string[] s = new string[20];
        double[] x = new double[20], y = new double[20], z = new double[20];
        my.KeepLoadWellTre(2, my.fWellTre, ref kTre, s, x, y, z, ref kCent, new double[20], new double[20]);
        Assert.Equal(new[] { 12, 12 }, new[] { main.kWellTre, kTre });
        double area = 0;
        for (int i = 1; i <= kTre; i += 4)
        {
            area += Math.Abs((x[i + 1] - x[i]) * (y[i + 2] - y[i]) - (x[i + 2] - x[i]) * (y[i + 1] - y[i])) / 2;
            Assert.Matches("^C\\dC\\dC\\d$", s[i] + s[i + 1] + s[i + 2]);     // vertices named by their wells
        }
        Assert.Equal(38000.0, area, 6);                              // the three triangles cover the field
    }

    // the section at a point between two wells of the well network, and its layer column
    [Fact]
    public void Section_AtPointNearWellEdge_GivesInterpolatedColumn()
    {
        MainProfile main = TempProject();
        MyClass my = main.mySub;
        // ground: a plane z = 150 + 0.04 (x - 990) on a 10 m grid
        int k = -1;
        for (int gx = 980; gx <= 1080; gx += 10)
            for (int gy = 1975; gy <= 2055; gy += 10)
            {
                k++;
                my.namePnt[k] = "P" + k; my.PointX[k] = gx + 0.1 * (k % 3); my.PointY[k] = gy + 0.1 * (k % 2);
                my.PointZ[k] = 150 + 0.04 * (my.PointX[k] - 990);
            }
        int kh = k;
        BorderPointMerger.KeepPntHeig(my.filePnt, my.fileHeight, ref my.xmin, ref my.ymin, ref my.xmax, ref my.ymax,
            ref my.zmin, ref my.zmax, k, k, my.namePnt, my.PointX, my.PointY, my.PointZ, my.nCode1, my.nCode2,
            ref kh, my.nameHeig, my.xHeig, my.yHeig, my.zHeig);
        main.TinBuild();

        // wells: W1 and W2 have layers 1, 2, 3; W2 lacks layer 2; water 2 m below the ground, 2.5 m at W2
        double[,] w = { { 1000, 2000 }, { 1030, 2008 }, { 1015, 2035 }, { 1045, 2040 }, { 995, 2030 }, { 1040, 1985 }, { 1060, 2015 } };
        for (int i = 0; i < 7; i++)
        {
            double z = 150 + 0.04 * (w[i, 0] - 990);
            if (i == 1)
                my.KeepWellGeo(my.fileWell, "W2", w[i, 0], w[i, 1], z, 2.5, 2, new[] { 0, 1, 3 }, new[] { 0, 4.0, 6.0 });
            else
                my.KeepWellGeo(my.fileWell, "W" + (i + 1), w[i, 0], w[i, 1], z, 2, 3, new[] { 0, 1, 2, 3 }, new[] { 0, 3.0, 4.5, 6.5 });
        }
        main.WellNetwork();
        Assert.True(main.kWellTre >= 16);

        // outside the well network there is no section
        Assert.Equal(-1, main.Section(1070, 2050, out _));

        // a point on the edge W1-W2, a third of the way from W1
        string well;
        int kCol = main.Section(1010, 2002.7, out well);
        Assert.Equal("", well);                                      // between the wells: a section
        Assert.Equal(3, kCol);
        Assert.Equal(new[] { 1, 2, 3 }, new[] { my.nLayerCol[1], my.nLayerCol[2], my.nLayerCol[3] });
        Assert.Equal(3.33, my.hLayerCol[1], 1);                      // 3 at W1, 4 at W2
        Assert.Equal(12.67, my.hLayerCol[1] + my.hLayerCol[2] + my.hLayerCol[3], 1);  // 14 at W1, 10 at W2

        SectionView view = Own(new SectionView(my, kCol));
        Assert.Equal(3, view.k1Layer + view.k2Layer - 2);            // the section's two columns: 2 and 3 layers
        int kPoly = view.kPoly;
        Assert.True(kPoly >= 3);
        Assert.Equal(1, view.kWaterLine);                            // the water level of the two wells
        int kWat = 0;
        double[] xWat = new double[5], yWat = new double[5];
        my.KeepLoadWater(my.fWaterLevel, 2, 0, new double[5], new double[5], new double[5], ref kWat, new int[5], new int[5], xWat, yWat, new int[5]);
        Assert.Equal(new[] { 151.6 - 2.5, 150.4 - 2 }, new[] { Math.Round(yWat[1], 6), Math.Round(yWat[2], 6) });  // W2 to W1: z less the depth

        // the section printed on one A4 page; the window's well columns stay as they were
        int[] n1 = (int[])view.n1Layer.Clone();
        double[] h1 = (double[])view.h1Layer.Clone();
        using (System.Drawing.Bitmap page = PrintedPage(view))
        {
            int dark = 0;
            for (int x = 0; x < 827; x += 2)
                for (int y = 0; y < 1169; y += 2)
                    if (page.GetPixel(x, y).GetBrightness() < 0.5) dark++;
            Assert.True(dark > 1000, "dark pixels: " + dark);
        }
        Assert.Equal(n1, view.n1Layer);
        Assert.Equal(h1, view.h1Layer);
        // "Print page" prints it: the PDF printer (the default printer, README) writes a page to ~/PDF
        DateTime start = DateTime.Now.AddSeconds(-1);
        view.PrintPage();
        string pdf = null, pdfDir = Environment.GetEnvironmentVariable("HOME") + "/PDF";
        for (int t = 0; t < 60 && pdf == null; t++, System.Threading.Thread.Sleep(500))
            if (Directory.Exists(pdfDir))                             // the first page printed makes the folder
                pdf = Array.Find(Directory.GetFiles(pdfDir, "*.pdf"),
                                 f => File.GetLastWriteTime(f) >= start && new FileInfo(f).Length > 1000);
        Assert.NotNull(pdf);

        // the section archived (task 700), found again by number, and removed
        view.ArchiveSection(700);
        int kArch;
        my.LoadArchLayer(my.fArchLayer, my.nWork1, my.xWork1, my.yWork1, my.nDop1, my.nDop2, my.xWork2, my.yWork2,
                         out kArch, my.nameNode, my.xNode, my.yNode, my.nExter);
        Assert.Equal(2, kArch);                                       // one section: its two end nodes
        Assert.Equal(new[] { view.sName1, view.sName2 }, new[] { my.nameNode[1], my.nameNode[2] });
        Assert.Equal(700, my.nExter[1]);
        int kSel, nProc;
        string sw1, sw2;
        double x1, y1, z1, w1, x2, y2, z2, w2;
        my.SelArchProf(my.fArchLayer, 1, my.nWork1, my.xWork1, my.yWork1, my.nDop1, my.nDop2, my.xWork2, my.yWork2,
                       out kSel, out sw1, out x1, out y1, out z1, out w1, out sw2, out x2, out y2, out z2, out w2, out nProc);
        Assert.Equal(kPoly, kSel);
        Assert.Equal(view.sName1, sw1);
        // the same section in the 750, 800 and 900 sets: each replaces it, with its task and layers
        foreach (int nSet in new[] { 750, 800, 900 })
        {
            view.ArchiveSection(nSet);
            my.LoadArchLayer(my.fArchLayer, my.nWork1, my.xWork1, my.yWork1, my.nDop1, my.nDop2, my.xWork2, my.yWork2,
                             out kArch, my.nameNode, my.xNode, my.yNode, my.nExter);
            Assert.Equal(new[] { 2, nSet }, new[] { kArch, my.nExter[1] });
            my.SelArchProf(my.fArchLayer, 1, my.nWork1, my.xWork1, my.yWork1, my.nDop1, my.nDop2, my.xWork2, my.yWork2,
                           out kSel, out sw1, out x1, out y1, out z1, out w1, out sw2, out x2, out y2, out z2, out w2, out nProc);
            Assert.Equal(new[] { kPoly, nSet }, new[] { kSel, nProc });
            Assert.Equal(new[] { view.sName1, view.sName2 }, new[] { sw1, sw2 });
            Assert.Equal(view.s2Soil, w2);
        }
        my.indPol[1] = 1;
        my.DelArchProf(my.fArchLayer, my.fileAdd, 1, my.indPol, my.nWork1, my.xWork1, my.yWork1, my.nDop1, my.nDop2,
                       my.xWork2, my.yWork2);
        my.LoadArchLayer(my.fArchLayer, my.nWork1, my.xWork1, my.yWork1, my.nDop1, my.nDop2, my.xWork2, my.yWork2,
                         out kArch, my.nameNode, my.xNode, my.yNode, my.nExter);
        Assert.Equal(0, kArch);

        // Section at point, picked 2 m from W1: the pick ends at the well and its column, and no window opens with the
        // section still in fColonka
        var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
        Func<string, object> field = name => typeof(MainProfile).GetField(name, flags).GetValue(main);
        main.FormLoad();
        int xw, yw;
        BorderPointMerger.XYtoWIN(1001.5, 2001.5, (double)field("scaleToWin"), (double)field("xBegX"), (double)field("yBegY"),
                                  (int)field("xBegWin"), (int)field("yBegWin"), out xw, out yw);
        using (Timer t = new Timer { Interval = 500 })
        {
            bool opened = false;
            t.Tick += (o, e) =>
            {
                foreach (Form f in Application.OpenForms)
                    if (f is SectionView) { opened = true; f.Close(); break; }
            };
            t.Start();
            typeof(MainProfile).GetMethod("SectionPoint_Click", flags).Invoke(main, new object[] { null, EventArgs.Empty });
            typeof(MainProfile).GetMethod("panel7_MouseUp", flags).Invoke(main, new object[] { null, new MouseEventArgs(MouseButtons.Left, 1, xw, yw, 0) });
            Assert.False(opened);
        }
        Assert.Equal("Section: the point is at well W1, its column is the well's (3 layers)", ((StatusBarPanel)field("panel1")).Text);
        Assert.Equal(new[] { 3.0, 4.5, 6.5 }, new[] { my.hLayerCol[1], my.hLayerCol[2], my.hLayerCol[3] });
    }

    // a section with a leg of the ground longer than a sheet holds at 1:200 (W2 to F1 on W4-W5, 93 m, over a
    // points TIN of four corners and a middle point) prints whole, at 1:500: its one page reaches its far end
    [Fact]
    public void Section_LongerThanASheet_PrintsWhole()
    {
        MainProfile main = TempProject();
        MyClass my = main.mySub;
        double[] xs = { 950, 1250, 1250, 950, 1100 }, ys = { 950, 950, 1210, 1210, 1080 }, zs = { 149, 151, 155, 153, 152.5 };
        for (int i = 0; i < 5; i++)
        {
            my.namePnt[i] = "P" + i; my.PointX[i] = xs[i]; my.PointY[i] = ys[i]; my.PointZ[i] = zs[i];
        }
        int kh = 4;
        BorderPointMerger.KeepPntHeig(my.filePnt, my.fileHeight, ref my.xmin, ref my.ymin, ref my.xmax, ref my.ymax,
            ref my.zmin, ref my.zmax, 4, 4, my.namePnt, my.PointX, my.PointY, my.PointZ, my.nCode1, my.nCode2,
            ref kh, my.nameHeig, my.xHeig, my.yHeig, my.zHeig);
        main.TinBuild();
        double[,] w = { { 2, 1100, 1000, 151 }, { 4, 1150, 1080, 153 }, { 5, 1050, 1090, 152 } };
        for (int i = 0; i < 3; i++)
            my.KeepWellGeo(my.fileWell, "W" + w[i, 0], w[i, 1], w[i, 2], w[i, 3], 1.2, 2, new[] { 0, 1, 2 }, new[] { 0, 2.0, 3.0 });
        main.WellNetwork();
        SectionView view = Own(new SectionView(my, main.Section(1107.02, 1011.82, out _)));
        Assert.Equal("W2 F1 93.3", view.sName1 + " " + view.sName2 + " " + Math.Round(my.xPntProf[view.kPntProf], 1));
        int first = -1, last = -1;
        using (System.Drawing.Bitmap page = PrintedPage(view))
        {
            // right of the table, the lines of the two well columns stand at picket 0 and at the far end:
            // 93 m at 1:500 are 18.6 cm, 732 pixels at 100 dpi (at 1:200 the page held only picket 0)
            for (int y = 0; y < 1169; y++)
            {
                int dark = 0;
                for (int x = 600; x < 827; x += 2)
                    if (page.GetPixel(x, y).GetBrightness() < 0.5) dark++;
                if (dark > 57)
                {
                    if (first < 0) first = y;
                    last = y;
                }
            }
            Assert.InRange(last - first, 728, 736);
            // the ground and water lines rise to F1 (153, above W2's 151) and stay on the page: its heights were taken
            // without F1's ground point (picket 93.3, past the page's end picket 93) and they ran off its top edge
            int edge = 0;
            for (int y = 0; y < 1169; y++)
                for (int x = 822; x < 827; x++)
                    if (page.GetPixel(x, y).GetBrightness() < 0.5) edge++;
            Assert.InRange(edge, 0, 50);
            // the columns fit above the datum at the vertical 1:100: W2's 5 m are 5 cm, 197 pixels
            Assert.InRange(ColumnPixels(page, first - 2, first + 4), 195, 202);
        }
        // the columns 15 m (W2) and 17 m (F1, on W4) deep reach below the datum at 1:100 and ran down into the table:
        // at 1:200 they stand whole above it, 7.5 and 8.5 cm long
        File.Delete(my.fileWell);
        double[,] d = { { 4, 5, 6 }, { 5, 5, 7 }, { 5, 5, 6 } };
        for (int i = 0; i < 3; i++)
            my.KeepWellGeo(my.fileWell, "W" + w[i, 0], w[i, 1], w[i, 2], w[i, 3], 1.2, 3, new[] { 0, 1, 2, 3 }, new[] { 0, d[i, 0], d[i, 1], d[i, 2] });
        main.WellNetwork();
        view = Own(new SectionView(my, main.Section(1107.02, 1011.82, out _)));
        using (System.Drawing.Bitmap page = PrintedPage(view))
        {
            Assert.InRange(ColumnPixels(page, first - 2, first + 4), 293, 300);
            Assert.InRange(ColumnPixels(page, last - 4, last + 2), 333, 340);
        }
    }

    // the length in pixels of a well column's line on a printed page, in rows y0..y1 around it: the shortest of the rows'
    // longest runs of ink (black, and the blue water line that crosses it) above 50 pixels (the pen is three rows wide, and
    // the picket's grid line in one of them runs longer)
    static int ColumnPixels(System.Drawing.Bitmap page, int y0, int y1)
    {
        int shortest = int.MaxValue;
        for (int y = y0; y <= y1; y++)
        {
            int run = 0, longest = 0;
            for (int x = 0; x < page.Width; x++)
            {
                run = page.GetPixel(x, y).R < 128 ? run + 1 : 0;
                longest = Math.Max(longest, run);
            }
            if (longest > 50) shortest = Math.Min(shortest, longest);
        }
        return shortest;
    }

    // a section at a point inside a triangle of the well network takes its far end's layers from the layer
    // polygons that the section along that edge, from well to well, kept (fpLayer.pol)
    [Fact]
    public void Section_InsideTriangle_FarEndLayersFromTheEdgeSection()
    {
        MainProfile main = TempProject();
        MyClass my = main.mySub;
        int k = -1;                                                  // ground: z = 100 + 0.05 x on a 10 m grid
        for (int gx = -20; gx <= 60; gx += 10)
            for (int gy = -80; gy <= 30; gy += 10)
            {
                k++;
                my.namePnt[k] = "P" + k; my.PointX[k] = gx; my.PointY[k] = gy; my.PointZ[k] = 100 + 0.05 * gx;
            }
        int kh = k;
        BorderPointMerger.KeepPntHeig(my.filePnt, my.fileHeight, ref my.xmin, ref my.ymin, ref my.xmax, ref my.ymax,
            ref my.zmin, ref my.zmax, k, k, my.namePnt, my.PointX, my.PointY, my.PointZ, my.nCode1, my.nCode2,
            ref kh, my.nameHeig, my.xHeig, my.yHeig, my.zHeig);
        main.TinBuild();
        // B-C: the short edge between a low triangle (B, C, V) and a tall one (B, C, T)
        my.KeepWellGeo(my.fileWell, "B", 0, 0, 100, 2, 2, new[] { 0, 1, 2 }, new[] { 0, 3.0, 4.0 });
        my.KeepWellGeo(my.fileWell, "C", 40, 0, 102, 2, 2, new[] { 0, 1, 2 }, new[] { 0, 5.0, 2.0 });
        my.KeepWellGeo(my.fileWell, "V", 20, 8, 101, 2, 2, new[] { 0, 1, 2 }, new[] { 0, 4.0, 3.0 });
        my.KeepWellGeo(my.fileWell, "T", 20, -60, 101, 2, 2, new[] { 0, 1, 2 }, new[] { 0, 4.0, 3.0 });
        main.WellNetwork();
        Assert.Equal(8, main.kWellTre);
        using (Timer t = new Timer { Interval = 500 })
        {
            string box = "";
            t.Tick += (o, e) =>
            {
                foreach (Form f in Application.OpenForms)
                    if (f.Text == "Check layers' construction of model") { box = f.Text; f.Close(); break; }
            };
            t.Start();
            main.Section(12, -0.5, out _);                           // from B along the edge: F1 at C
            int kCol = main.Section(30, 2, out _);                   // from V to F1 on B-C, 33.3 m from B
            SectionView view = Own(new SectionView(my, kCol));
            Assert.Equal("V F1 2", view.sName1 + " " + view.sName2 + " " + view.k2Layer);
            Assert.Equal(new[] { 1, 2 }, new[] { view.n2Layer[1], view.n2Layer[2] });
            // between B (3, 4 m) and C (5, 2 m), 33.3 of 40 m from B: 4.67 and 2.33 m under the ground at 101.67
            Assert.Equal(new[] { 4.67, 2.33, 101.67 }, new[] { Math.Round(view.h2Layer[1], 2), Math.Round(view.h2Layer[2], 2), Math.Round(view.z2Well, 2) });
            Assert.Equal("", box);                                   // no "Point out of model"
        }
    }

    // DelArchProf removes the picked sections only, keeping the others in their order
    [Fact]
    public void DelArchProf_KeepsTheOtherSections()
    {
        MyClass my = new MyClass();
        string fArch = dir + "/brarchlay.arh", add = dir + "/bradd.dat";
        for (int i = 1; i <= 3; i++)
        {
            int k = 1;
            int[] p1 = { 0, 1 }, p2 = { 0, 4 };
            my.KeepArchLayer(fArch, add, "A" + i, 10 * i, 0, 100, 99, "B" + i, 10 * i, 50, 101, 99, ref k, new[] { 0, i },
                             new[] { 0, 1.0 }, new[] { 0, 2.0 }, ref p1, ref p2, new double[] { 0, 0, 5, 5, 0 },
                             new double[] { 0, 100, 100, 90, 100 }, new int[10], new int[10], new int[10], new double[10],
                             new double[10], new double[10], new double[10], new double[10], 700 + i);
        }
        my.DelArchProf(fArch, add, 1, new[] { 0, 2 }, my.nWork1, my.xWork1, my.yWork1, my.nDop1, my.nDop2,
                       my.xWork2, my.yWork2);
        int kArch;
        my.LoadArchLayer(fArch, my.nWork1, my.xWork1, my.yWork1, my.nDop1, my.nDop2, my.xWork2, my.yWork2,
                         out kArch, my.nameNode, my.xNode, my.yNode, my.nExter);
        Assert.Equal(4, kArch);
        Assert.Equal(new[] { "A1", "B1", "A3", "B3" }, new[] { my.nameNode[1], my.nameNode[2], my.nameNode[3], my.nameNode[4] });
        Assert.Equal(703, my.nExter[3]);
        Assert.Equal(3, my.nWork1[1]);                                // the last section read back whole
    }

    // the two pieces GeolPointDat rests on: crossings with water lines, and the layer borders
    [Fact]
    public void LineLakeAndBorderBuild_Rules()
    {
        // a stream (code 96) and a road (code 5) both cross the section (0,0)-(100,0)
        int kw;
        int[] nw = new int[10];
        string[] s1 = new string[10], s2 = new string[10];
        double[] xw = new double[10], yw = new double[10], zw = new double[10];
        BorderPointMerger.LineLake(2, new[] { 0, 1, 3 }, new[] { 0, 2, 4 }, new[] { 0, 96, 5 },
            new double[] { 0, 25, 25, 60, 60 }, new double[] { 0, -10, 10, -10, 10 },
            "A", 0, 0, 100, "B", 100, 0, 80, out kw, nw, s1, s2, xw, yw, zw);
        Assert.Equal(1, kw);
        Assert.Equal(96, nw[1]);
        Assert.Equal(25.0, xw[1], 6);
        Assert.Equal(95.0, zw[1], 6);
        Assert.Equal("A B", s1[1] + " " + s2[1]);

        // well 1 (x 0): layers 1, 2, 3; well 2 (x 100): layers 1, 3 and a layer 4 below
        int kLine, kCol;
        int[] k1 = new int[20], k2 = new int[20], nSign = new int[20];
        double[] xs = new double[40], ys = new double[40], xSign = new double[20], ySign = new double[20];
        BorderPointMerger.BorderBuild("A", 0, 0, 100, 3, new[] { 0, 1, 2, 3 }, new[] { 0, 2.0, 3.0, 5.0 },
            "B", 100, 0, 90, 3, new[] { 0, 1, 3, 4 }, new[] { 0, 4.0, 6.0, 2.0 }, 0, new double[1], new double[1],
            out kLine, k1, k2, xs, ys, out kCol, nSign, xSign, ySign, new int[20], new int[20], new int[20],
            new double[20], new double[20], 0.01);
        Assert.Equal(4, kLine);
        Assert.Equal(6, kCol);
        // bottom of layer 1: from 98 at well 1 over 92 at the middle to 86 at well 2
        Assert.Equal(new[] { 0, 98, 50, 92, 100, 86.0 }, new[] { xs[k1[1]], ys[k1[1]], xs[k1[1] + 1], ys[k1[1] + 1], xs[k2[1]], ys[k2[1]] });
        // layer 2 (well 1 only) thins out at the middle of the border above it
        Assert.Equal(new[] { 0, 95, 50, 92.0 }, new[] { xs[k1[2]], ys[k1[2]], xs[k2[2]], ys[k2[2]] });
        // bottom of layer 3 from 90 to 80; layer 4 (well 2 only) thins out at its middle, 85
        Assert.Equal(new[] { 90, 85, 80.0 }, new[] { ys[k1[3]], ys[k1[3] + 1], ys[k2[3]] });
        Assert.Equal(new[] { 100, 78, 50, 85.0 }, new[] { xs[k1[4]], ys[k1[4]], xs[k2[4]], ys[k2[4]] });
        // the layer codes sit in the middle of each layer of each column
        Assert.Equal(new[] { 2, 96.5 }, new[] { nSign[2], ySign[2] });
        Assert.Equal(new[] { 100, 79.0 }, new[] { xSign[6], ySign[6] });
    }

    // the 700, 750 and 900 sets of a route (its wells and the layers between them) archived with their task codes
    [Fact]
    public void ArchiveSets_700_750_900()
    {
        MyClass my = new MyClass();
        my.fileAdd = dir + "/bradd.dat";
        my.fArchLayer = dir + "/brarchlay.arh";
        my.f700Geo = dir + "/f700Geo.geo"; my.fProfLayer = dir + "/fprLayer.pol";
        my.f750Geo = dir + "/f750Geo.geo"; my.f750Poly = dir + "/f750Poly.lin";
        my.f900Geo = dir + "/f900Geo.geo"; my.f900Layer = dir + "/f900Layer.pol";
        string[] geo = { my.f700Geo, my.f750Geo, my.f900Geo }, lay = { my.fProfLayer, my.f750Poly, my.f900Layer };
        for (int i = 0; i < 3; i++)
        {
            string a = "A" + i, b = "B" + i;
            my.KeepWellGeo(geo[i], a, 100 * i, 0, 100, 98, 1, new[] { 0, 1 }, new[] { 0, 5.0 });
            my.KeepWellGeo(geo[i], b, 100 * i, 40, 101, 99, 1, new[] { 0, 1 }, new[] { 0, 6.0 });
            int k = 1;
            int[] p1 = { 0, 1 }, p2 = { 0, 5 };
            my.KeepProfLayer(lay[i], a, b, ref k, new[] { 0, 1 }, new[] { 0, 20.0 }, new[] { 0, 97.0 }, new[] { 0, 200.0 }, ref p1, ref p2,
                             new double[] { 0, 0, 40, 40, 0, 0 }, new double[] { 0, 100, 101, 95, 95, 100 },
                             new int[5], new int[5], new int[5], new double[5], new double[5], new double[5], new double[10], new double[10]);
        }
        my.ForthArchive();
        my.SeventhArchive();
        my.SixthArchive();
        int kArch;
        my.LoadArchLayer(my.fArchLayer, my.nWork1, my.xWork1, my.yWork1, my.nDop1, my.nDop2, my.xWork2, my.yWork2,
                         out kArch, my.nameNode, my.xNode, my.yNode, my.nExter);
        Assert.Equal(6, kArch);
        Assert.Equal(new[] { 700, 750, 900 }, new[] { my.nExter[1], my.nExter[3], my.nExter[5] });
        Assert.Equal(new[] { "A2", "B2" }, new[] { my.nameNode[5], my.nameNode[6] });
        Assert.Equal(95.0, my.yWork2[3]);                             // the layer polygon of the last section
        for (int i = 1; i <= 3; i++)
        {
            int kSel, nProc;
            string sw1, sw2;
            double x1, y1, z1, w1, x2, y2, z2, w2;
            my.SelArchProf(my.fArchLayer, i, my.nWork1, my.xWork1, my.yWork1, my.nDop1, my.nDop2, my.xWork2, my.yWork2,
                           out kSel, out sw1, out x1, out y1, out z1, out w1, out sw2, out x2, out y2, out z2, out w2, out nProc);
            Assert.Equal(new[] { 98, 99.0 }, new[] { w1, w2 });       // the wells' water levels go with every set
        }

        // archiving a section between the same wells again replaces it
        my.ForthArchive();
        my.LoadArchLayer(my.fArchLayer, my.nWork1, my.xWork1, my.yWork1, my.nDop1, my.nDop2, my.xWork2, my.yWork2,
                         out kArch, my.nameNode, my.xNode, my.yNode, my.nExter);
        Assert.Equal(6, kArch);
        Assert.Equal(700, my.nExter[5]);
    }

    // the "800" set of a well net: geology, full section and texts kept per net, then archived (task 800)
    [Fact]
    public void Set800_KeptLoadedAndArchived()
    {
        MyClass my = new MyClass();
        my.fileAdd = dir + "/bradd.dat";
        my.fArchLayer = dir + "/brarchlay.arh";
        my.f800Geo = dir + "/f800Geo.geo";
        my.f800Full = dir + "/f800Full.lin";
        my.f800Text = dir + "/f800Text.tex";

        foreach (string net in new[] { "N1", "N2" })
        {
            double x0 = net == "N1" ? 0 : 500;
            my.Keep800Geo(my.f800Geo, my.fileAdd, net, 2, new[] { "", net + "a", net + "b" }, new[] { 0, x0, x0 + 50 },
                          new[] { 0, 10.0, 20.0 }, new[] { 0, 100.0, 102.0 }, new[] { 0, 1.5, 2.0 }, new[] { 0, 1, 2 }, new[] { 0, 1, 2 },
                          new[] { 0, 1, 1 }, new[] { 0, 4.0, 5.0 }, new int[5], new double[5]);
            my.Keep800Full(my.f800Full, my.fileAdd, net, 2, new[] { "", "a", "b" }, new[] { 0, 0, 50.0 }, new[] { 0, 100, 102.0 },
                           1, new[] { 0, 1 }, new[] { 0, 25.0 }, new[] { 0, 99.0 }, new[] { 0, 1 }, new[] { 0, 5 },
                           new double[] { 0, 0, 50, 50, 0, 0 }, new double[] { 0, 100, 102, 97, 96, 100 });
        }
        int kFake;
        string[] sf = new string[5];
        double[] xf = new double[5], yf = new double[5], zf = new double[5], df = new double[5], hf = new double[5];
        int[] k1 = new int[5], k2 = new int[5], nf = new int[5];
        my.Load800Geo(my.f800Geo, "N1", out kFake, sf, xf, yf, zf, df, k1, k2, nf, hf);
        Assert.Equal(2, kFake);
        Assert.Equal("N1b", sf[2]);
        Assert.Equal(5.0, hf[2]);

        // texts: the latest of a net is the one removed
        my.Keep800Text(my.f800Text, my.fileAdd, "N1", 10, 100, 1, "sand", 2.0);
        my.Keep800Text(my.f800Text, my.fileAdd, "N2", 20, 100, 1, "clay", 2.0);
        my.Keep800Text(my.f800Text, my.fileAdd, "N1", 30, 99, 2, "loam", 2.0);
        int kText;
        double[] xt = new double[5], yt = new double[5];
        int[] it = new int[5];
        string[] st = new string[5];
        my.Load800Text(my.f800Text, "N1", out kText, xt, yt, it, st, 1);
        Assert.Equal(2, kText);
        Assert.Equal(60.0, xt[2]);                                    // x stretched by the factor
        my.Text800Del(my.f800Text, my.fileAdd, "N1");
        my.Load800Text(my.f800Text, "N1", out kText, xt, yt, it, st, 0);
        Assert.Equal(1, kText);
        Assert.Equal("sand", st[1]);

        my.FifthArchive();
        int kArch;
        my.LoadArchLayer(my.fArchLayer, my.nWork1, my.xWork1, my.yWork1, my.nDop1, my.nDop2, my.xWork2, my.yWork2,
                         out kArch, my.nameNode, my.xNode, my.yNode, my.nExter);
        Assert.Equal(4, kArch);
        Assert.Equal(new[] { "N1a", "N1b", "N2a", "N2b" }, new[] { my.nameNode[1], my.nameNode[2], my.nameNode[3], my.nameNode[4] });
        Assert.Equal(800, my.nExter[4]);
        Assert.Equal(550.0, my.xNode[4]);
    }
    // 004's own Fillet (it hides 001's): the radius of a cut corner, crossing lines drawn either way, equal far ends
    [Fact]
    public void Fillet_CornerCrossingAndEqualEnds()
    {
        double[] xa = new double[3000], ya = new double[3000], xt = new double[10], yt = new double[10];
        double r, xc, yc;
        int kt;
        // the lines stop short of the corner (100,100): an arc of radius 5 centred at (105,105)
        BorderPointMerger.Fillet(1, 100, 120, 100, 103, 103, 100, 120, 100, 0, 5, out r, out xc, out yc, out kt, ref xa, ref ya, ref xt, ref yt);
        Assert.Equal(new[] { 5.0, 105, 105 }, new[] { r, Math.Round(xc, 5), Math.Round(yc, 5) });
        // crossing lines, given in either direction: the longer parts are kept and rounded off at the corner
        foreach (var l in new[] { new double[] { 100, 120, 100, 95, 95, 100, 120, 100 }, new double[] { 100, 95, 100, 120, 120, 100, 95, 100 } })
        {
            BorderPointMerger.Fillet(1, l[0], l[1], l[2], l[3], l[4], l[5], l[6], l[7], 0, 5, out r, out xc, out yc, out kt, ref xa, ref ya, ref xt, ref yt);
            Assert.Equal(new[] { 5.0, 105, 105, 100, 105, 105, 100 }, new[] { r, Math.Round(xc, 5), Math.Round(yc, 5),
                Math.Round(xt[0], 5), Math.Round(yt[0], 5), Math.Round(xt[2], 5), Math.Round(yt[2], 5) });
        }
        // one line runs past the corner, the other stops 3 m short; both far ends 20 m away
        BorderPointMerger.Fillet(1, 100, 95, 100, 120, 103, 100, 120, 100, 0, 5, out r, out xc, out yc, out kt, ref xa, ref ya, ref xt, ref yt);
        Assert.Equal(new[] { 5.0, 105, 105, 105 }, new[] { r, Math.Round(xc, 5), Math.Round(yc, 5), Math.Round(yt[0], 5) });
    }
    // 004's own LineDivide: a polyline cut at a node inside its first segment, one inside its last segment and its end
    [Fact]
    public void LineDivide_NodesInsideSegmentsAndAtTheEnd()
    {
        // (arrays a few places longer than used: LineDivide asks for room beyond the last index)
        double[] rad = new double[9], x = new double[9], y = new double[9], xnd = new double[9], ynd = new double[9];
        double[] rNew = new double[9], xn = new double[20], yn = new double[20];
        int[] k1 = { 0, 1, 0, 0 }, k2 = { 0, 3, 0, 0 }, kn1 = new int[9], kn2 = new int[9], kn = new int[9];
        x[2] = x[3] = 10; y[3] = 10;
        xnd[1] = 5; xnd[2] = xnd[3] = 10; ynd[2] = 10; ynd[3] = 5;
        int kNew;
        BorderPointMerger.LineDivide(1, ref rad, ref k1, ref k2, ref x, ref y, 3, ref xnd, ref ynd, out kNew, ref rNew,
                                     ref kn1, ref kn2, ref kn, ref xn, ref yn, 0.01);
        // (0,0)-(5,0), (5,0)-(10,0)-(10,5), (10,5)-(10,10)
        Assert.Equal(new[] { 3, 2, 3, 2 }, new[] { kNew, kn[1], kn[2], kn[3] });
        Assert.Equal(new double[] { 5, 0, 10, 0, 10, 5, 10, 10 }, new[] { xn[3], yn[3], xn[4], yn[4], xn[5], yn[5], xn[7], yn[7] });
    }
    // 004's own RemoveDoubleLine: the second line repeats both segments of the first and is cut in two; the third
    // repeats the second's last segment and is cut as well. Each piece keeps its line's radius in rNew.
    [Fact]
    public void RemoveDoubleLine_EveryRepeatCutAndRadiiKept()
    {
        double[] x = new double[30], y = new double[30], rRad = new double[30], rNew = new double[30];
        new double[] { 0, 10, 20, 30, 0, 10, 20, 30, 40, 30, 40, 50 }.CopyTo(x, 0);
        int[] k1 = new int[30], k2 = new int[30], kt1 = new int[30], kt2 = new int[30], ktt = new int[30];
        int[] kn1 = new int[30], kn2 = new int[30];
        k1[1] = 1; k2[1] = 3; k1[2] = 4; k2[2] = 8; k1[3] = 9; k2[3] = 11;
        rRad[1] = 1; rRad[2] = 2; rRad[3] = 3;
        double[] xNew = new double[30], yNew = new double[30], xDop = new double[30], yDop = new double[30];
        int kLine = 3, kNew;
        BorderPointMerger.RemoveDoubleLine(0.01, ref kLine, ref rRad, ref k1, ref k2, ref x, ref y, out kNew, ref rNew,
            ref kt1, ref kt2, ref xNew, ref yNew, ref xDop, ref yDop, ref ktt, ref kn1, ref kn2);
        // (10..30), (0..10), (30..40), (40..50)
        Assert.Equal(new[] { 4, 4, 1, 3, 4, 5, 6, 7, 8, 9 }, new[] { kNew, kLine, k1[1], k2[1], k1[2], k2[2], k1[3], k2[3], k1[4], k2[4] });
        Assert.Equal(new double[] { 10, 20, 30, 0, 10, 30, 40, 40, 50 }, new[] { x[1], x[2], x[3], x[4], x[5], x[6], x[7], x[8], x[9] });
        Assert.Equal(new double[] { 1, 2, 2, 3 }, new[] { rNew[1], rNew[2], rNew[3], rNew[4] });
        Assert.Equal(new double[] { 1, 2, 3 }, new[] { rRad[1], rRad[2], rRad[3] });

        // the topology of three lines, the second repeating the first's last segment: after the repeat is cut out, each
        // line of three points or more has its own radius
        const int N = 200;
        Func<double[]> d = () => new double[N];
        Func<int[]> n = () => new int[N];
        double[] xl = d(), yl = d(), rr = d(), xp = d(), yp = d(), xNod = d(), yNod = d(), radLine = d(), xTop = d(), yTop = d();
        double[] xW = d(), yW = d(), zW = d(), pW = d(), rW = d(), xW1 = d(), yW1 = d(), xA = d(), yA = d(), xD = d(), yD = d();
        double[] xPk = d(), yPk = d();
        int[] kl1 = n(), kl2 = n(), t1 = n(), t2 = n(), nW = n(), nW1 = n(), nW2 = n(), nD1 = n(), nD2 = n();
        new double[] { 0, 0, 10, 20, 30, 20, 30, 40, 50, 60, 70, 80 }.CopyTo(xl, 0);
        new double[] { 0, 0, 0, 0, 0, 0, 0, 10, 0, 0, 5, 0 }.CopyTo(yl, 0);
        k1 = n(); k2 = n();
        new[] { 0, 1, 5, 9 }.CopyTo(k1, 0);
        new[] { 0, 4, 8, 11 }.CopyTo(k2, 0);
        rr[1] = 5; rr[2] = 9; rr[3] = 7;
        int kPnt = 0, kNode, kTopo;
        kLine = 3;
        BorderPointMerger.LineTopology(0.01, ref kPnt, ref xp, ref yp, ref kLine, ref rr, ref k1, ref k2, ref xl, ref yl, out kNode,
            ref xNod, ref yNod, out kTopo, ref radLine, ref kl1, ref kl2, ref xTop, ref yTop, ref t1, ref t2, ref nW, ref nW1, ref nW2,
            ref xW, ref yW, ref zW, ref pW, ref rW, ref xW1, ref yW1, ref xA, ref yA, ref nD1, ref nD2, ref xD, ref yD, ref xPk, ref yPk);
        // (0..20) and (30,0)-(40,10)-(50,0) of radius 5 and 9, the cut (20..30) of none, the third line of radius 7
        Assert.Equal(new[] { 4, 1, 3, 6, 8 }, new[] { kTopo, kl1[1], kl2[1], kl1[3], kl2[3] });
        Assert.Equal(new double[] { 5, 0, 9, 7 }, new[] { radLine[1], radLine[2], radLine[3], radLine[4] });
    }
    // the plan band of a printed route: the survey points near a curve's start and end are plotted as their deviation
    // from the route, all of them (two in each rectangle give one line each); a route of two tops with curve stations
    // leaves the caller's stations as they were, so the next page shifts them by pikZero only once
    [Fact]
    public void PrintRoutePlan_CurveDeviationsAndStationsKept()
    {
        System.Drawing.SolidBrush[] br = new System.Drawing.SolidBrush[50];
        System.Drawing.Pen[] pn = new System.Drawing.Pen[50];
        BorderPointMerger.SetColour(br, pn);
        Func<int, double[], double[], double[], System.Drawing.Bitmap> print = (kTop, pikTop, begTop, endTop) =>
        {
            // tops (0,0), (100,0), (100,100): a curve of radius 20 at the second, from (80,0) at 80 to (100,20) at 111.42
            double[] xTop = { 0, 0, 100, 100 }, yTop = { 0, 0, 0, 100 };
            double[] xBeg = { 0, 0, 80, 0 }, yBeg = new double[4], xEnd = { 0, 0, 100, 0 }, yEnd = { 0, 0, 20, 0 };
            // survey points: two beside the straight before the curve start, two beside the one after its end
            double[] xp = { 500, 85, 92, 103, 97 }, yp = { 500, 3, -2, 5, 14 };
            var page = new System.Drawing.Bitmap(200, 900);
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(page))
            {
                g.Clear(System.Drawing.Color.White);
                var ev = new System.Drawing.Printing.PrintPageEventArgs(g, new System.Drawing.Rectangle(0, 0, 200, 900),
                    new System.Drawing.Rectangle(0, 0, 200, 900), new System.Drawing.Printing.PageSettings());
                BorderPointMerger.PrintRoutePlan(ev, kTop == 2 ? 50 : 0, 0.254, 0, 200, 100, 10, 10, 110, 850, 8, 1000, kTop,
                    new[] { "", "T1", "T2", "T3" }, xTop, yTop, pikTop, new double[4], begTop, xBeg, yBeg, endTop, xEnd, yEnd,
                    4, xp, yp, 0, new int[10], new int[10], new int[10], new double[10], new double[10], new double[100],
                    new double[100], new int[100], new int[100], new double[100], new double[100], new int[100], new double[100],
                    new double[100], 0, new int[10], new string[10], br, pn);
            }
            return page;
        };
        double[] pik = { 0, 0, 100, 191.42 }, beg = { 0, 0, 80, 0 }, end = { 0, 0, 111.42, 0 };
        var printed = print(3, pik, beg, end);
        // the deviation lines, 2-3 m (8-12 pixels) left of the route's axis (x 60): at the pickets 85-92 (y 345-372)
        // and 96.4-105.4 (y 390-425); looked for above and below the top's sign, a triangle from (60,362) to (35,387)
        // to (60,412)
        Func<int, int, int, int, int> dark = (x1, x2, y1, y2) =>
        {
            int n = 0;
            for (int y = y1; y <= y2; y++)
                for (int x = x1; x <= x2; x++)
                    if (printed.GetPixel(x, y).GetBrightness() < 0.5) n++;
            return n;
        };
        Assert.True(dark(40, 56, 340, 360) > 0);
        Assert.True(dark(40, 52, 414, 424) > 0);
        printed.Dispose();
        // two tops, printed with pikZero 50 twice: the pickets and curve stations are the caller's again each time
        double[] pik2 = { 0, 0, 150 }, beg2 = { 0, 20, 0 }, end2 = { 0, 40, 0 };
        print(2, pik2, beg2, end2).Dispose();
        print(2, pik2, beg2, end2).Dispose();
        Assert.Equal(new double[] { 0, 150, 20, 40 }, new[] { pik2[1], pik2[2], beg2[1], end2[1] });
    }

    // the valley model grows triangles from the front of the given ones; where its tin arrays are full it says so and
    // stops with the triangles it kept, instead of writing past them
    [Fact]
    public void SecondTre_ZipperStopsAtTheTinArraysEnd()
    {
        foreach (int part in new[] { 1, 3, 4 })
        foreach (int size in new[] { 40, 8 })
        {
            double[] xg = { 0, 100, 100, 0, 0, 0 }, yg = { 0, 0, 100, 100, 0, 0 };
            int[] nt = { 0, 1, 2, 3, 4 };
            double[] xt = { 0, 10, 20, 15, 15 }, yt = { 0, 10, 10, 18, 2 }, zt = { 0, 1, 2, 3, 4 };
            int[] ntin = new int[size];
            double[] xtin = new double[size], ytin = new double[size], ztin = new double[size];
            new[] { 0, 1, 2, 3, 1 }.CopyTo(ntin, 0);
            new double[] { 0, 10, 20, 15, 10 }.CopyTo(xtin, 0);
            new double[] { 0, 10, 10, 18, 10 }.CopyTo(ytin, 0);
            int kti = -1;
            Func<double[]> d = () => new double[100];
            Func<int[]> n = () => new int[100];
            // the same zipper in GeneralDll's and MyMining's copies
            int boxes = CloseMessageBoxes(() =>
            {
                if (part == 1) GeneralDll.SurveyGeometry.SecondTre(4, xg, yg, 4, nt, xt, yt, zt, 4, ntin, xtin, ytin, ztin,
                    out kti, d(), d(), n(), d(), d(), d(), n(), d(), d(), d(), n(), d(), d(), d(), d(), d(), n(), d(), d(), d(),
                    d(), d(), d(), d(), new StatusBarPanel());
                if (part == 3) MyMining.MiningGeometry.SecondTre(4, xg, yg, 4, nt, xt, yt, zt, 4, ntin, xtin, ytin, ztin,
                    out kti, d(), d(), n(), d(), d(), d(), n(), d(), d(), d(), n(), d(), d(), d(), d(), d(), n(), d(), d(), d(),
                    d(), d(), d(), d(), new StatusBarPanel());
                if (part == 4) BorderPointMerger.SecondTre(4, xg, yg, 4, nt, xt, yt, zt, 4, ntin, xtin, ytin, ztin,
                    out kti, d(), d(), n(), d(), d(), d(), n(), d(), d(), d(), n(), d(), d(), d(), d(), d(), n(), d(), d(), d(),
                    d(), d(), d(), d(), new StatusBarPanel());
            });
            Assert.Equal(size == 8 ? new[] { 1, 4 } : new[] { 0, 8 }, new[] { boxes, kti });
        }
    }
    // the point and line symbol libraries and the pattern editor's item files: copied, loaded, the last
    // symbol or item removed; a symbol's squares turned into grid pixels and drawn
    [Fact]
    public void SymbolLibraries_CopiedLoadedLastRemovedAndGridDrawn()
    {
        MyClass my = new MyClass();
        string p1 = dir + "/brsymb.pnt", p2 = dir + "/pixel.pnt";
        using (BinaryWriter w = new BinaryWriter(File.Create(p1)))
        {
            w.Write("1"); w.Write(0); w.Write(7); w.Write("Pole"); w.Write(0.0); w.Write(0.0); w.Write(5); w.Write(6);
            w.Write(1); w.Write(1.0); w.Write(2.0); w.Write(3);                       // one square
            w.Write(2); w.Write(1); w.Write(2); w.Write(3); w.Write(4); w.Write(5); w.Write(1);  // two pixels
            w.Write("2"); w.Write(1); w.Write(9); w.Write(2); w.Write("T"); w.Write(8); w.Write("Text"); w.Write(0.0); w.Write(0.0); w.Write(1); w.Write(1);
        }
        BorderPointMerger.PointSymbolCopy(p1, p2);
        Assert.Equal(File.ReadAllBytes(p1), File.ReadAllBytes(p2));
        int kSymb, kSymb2, iLong;
        string sOrder, sUser, sDescript;
        BorderPointMerger.PointSymbLoad(p2, out kSymb, my.numRec, my.numbUser, my.heiSymb);
        my.PointSymbLoad(p2, out kSymb2, my.nWork, my.nWork1, my.nWork2);
        Assert.Equal(new[] { 2, 2, 7, 8, 6, 9, 8 }, new[] { kSymb, kSymb2, my.numbUser[1], my.numbUser[2], my.heiSymb[1], my.heiSymb[2], my.nWork1[2] });
        BorderPointMerger.SymbolSelect(p2, 2, out sOrder, out sUser, out sDescript, out iLong);
        Assert.Equal("2 8 Text 1", sOrder + " " + sUser + " " + sDescript + " " + iLong);
        BorderPointMerger.LastDelete(p1, p2, ref kSymb);                            // p1 rebuilt from p2 without the last
        BorderPointMerger.PointSymbLoad(p1, out kSymb2, my.numRec, my.numbUser, my.heiSymb);
        Assert.Equal(new[] { 1, 1, 7 }, new[] { kSymb, kSymb2, my.numbUser[1] });

        // item files (polygon and line patterns): the last of two records is dropped
        byte[] first;
        using (MemoryStream m = new MemoryStream())
        using (BinaryWriter w = new BinaryWriter(m))
        {
            w.Write("1"); w.Write(0); w.Write(0.0); w.Write(0.0); w.Write(4); w.Write(4); w.Write(1); w.Write(2); w.Write(3); w.Write(5);
            first = m.ToArray();
            w.Write("2"); w.Write(1); w.Write(0); w.Write(4); w.Write("A"); w.Write(0.0); w.Write(0.0); w.Write(4); w.Write(4);
            File.WriteAllBytes(dir + "/pixel.itm", m.ToArray());
        }
        int kPoly = 2, kLine = 2;
        BorderPointMerger.PolyLastItem(ref kPoly, dir + "/poly.itm", dir + "/pixel.itm");
        BorderPointMerger.LastLineItem(ref kLine, dir + "/line.itm", dir + "/pixel.itm");
        Assert.Equal(new[] { 1, 1 }, new[] { kPoly, kLine });
        Assert.Equal(first, File.ReadAllBytes(dir + "/poly.itm"));
        Assert.Equal(first, File.ReadAllBytes(dir + "/line.itm"));

        // line symbols: copied by MyClass, loaded by MyClass and BorderPointMerger
        using (BinaryWriter w = new BinaryWriter(File.Create(dir + "/brsymb.lin")))
        {
            w.Write(1); w.Write(18); w.Write("Edge");
            for (int i = 1; i <= 22; i++) w.Write(i);
            w.Write("Ins"); w.Write(2.5); w.Write(23); w.Write(24);
        }
        my.LineSymbolCopy(dir + "/brsymb.lin", dir + "/copy.lin");
        Assert.Equal(File.ReadAllBytes(dir + "/brsymb.lin"), File.ReadAllBytes(dir + "/copy.lin"));
        MyClass other = new MyClass();
        int kl, hl, kl2, hl2;
        BorderPointMerger.LineSymbolLoad(dir + "/copy.lin", out kl, out hl, other.sSymbLine, other.x1Line, other.y1Line, other.x2Line,
            other.y2Line, other.xDescr, other.yDescr, other.x1Dens, other.y1Dens, other.x1Sign, other.y1Sign, other.x2Sign, other.y2Sign,
            other.n1Sign, other.n2Sign, other.iStyle1, other.iStyle2, other.iWidth1, other.iWidth2, other.nColLine, other.nItem,
            other.itemLoc, other.nBaseSymb, other.sInscr, other.hInscr, other.iColInscr, other.iDensity);
        Assert.Equal(new[] { 1, 18, 1, 14, 22, 24 }, new[] { kl, hl, other.x1Line[1], other.n2Sign[1], other.nBaseSymb[1], other.iDensity[1] });
        Assert.Equal("Edge Ins 2.5", other.sSymbLine[1] + " " + other.sInscr[1] + " " + other.hInscr[1]);
        other.LineSymbolLoad(dir + "/copy.lin", out kl2, out hl2, my.sSymbLine, my.x1Line, my.y1Line, my.x2Line,
            my.y2Line, my.xDescr, my.yDescr, my.x1Dens, my.y1Dens, my.x1Sign, my.y1Sign, my.x2Sign, my.y2Sign,
            my.n1Sign, my.n2Sign, my.iStyle1, my.iStyle2, my.iWidth1, my.iWidth2, my.nColLine, my.nItem,
            my.itemLoc, my.nBaseSymb, my.sInscr, my.hInscr, my.iColInscr, my.iDensity);
        Assert.Equal(new[] { 1, 18, 21, 23 }, new[] { kl2, hl2, my.itemLoc[1], my.iColInscr[1] });

        // two 8-pixel squares of the pattern grid (origin 100, 50): grid pixels (1, 2) and (3, 0), drawn in their colours
        double[] xs = new double[20], ys = new double[20];
        int[] nc = new int[20], gx = new int[20], gy = new int[20], gc = new int[20];
        int kSqu = 0, kPixel;
        foreach (int[] q in new[] { new[] { 108, 66, 2 }, new[] { 124, 50, 3 } })
        {
            int[] cx = { 0, 0, 8, 8, 0 }, cy = { 0, 8, 8, 0, 0 };
            for (int c = 0; c < 5; c++) { kSqu++; xs[kSqu] = q[0] + cx[c]; ys[kSqu] = q[1] + cy[c]; nc[kSqu] = q[2]; }
        }
        BorderPointMerger.GridPixel(kSqu, xs, ys, nc, out kPixel, gx, gy, gc, 100, 50);
        Assert.Equal(new[] { 2, 1, 2, 2, 3, 0, 3 }, new[] { kPixel, gx[1], gy[1], gc[1], gx[2], gy[2], gc[2] });
        BorderPointMerger.SetColour(my.brColor, my.pnColor);
        using (System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(200, 100))
        using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bmp))
        {
            g.Clear(System.Drawing.Color.White);
            BorderPointMerger.DrawGrid(new PaintEventArgs(g, new System.Drawing.Rectangle(0, 0, 200, 100)), kSqu, xs, ys, nc, my.brColor);
            Assert.Equal(my.brColor[2].Color.ToArgb(), bmp.GetPixel(112, 70).ToArgb());
            Assert.Equal(my.brColor[3].Color.ToArgb(), bmp.GetPixel(128, 54).ToArgb());
            Assert.Equal(System.Drawing.Color.White.ToArgb(), bmp.GetPixel(112, 54).ToArgb());
        }
    }

    // a lake point 5 cm past a border vertex (x 50) is left out of the border, and the vertex after it (x 100) is kept
    [Fact]
    public void ProfilGeoUse_LakePointNearAVertex_KeepsTheBorderEnd()
    {
        int kNew;
        int[] kSideLine = new int[10], kBord1 = new int[10], kBord2 = new int[10];
        double[] xNew = new double[20], yNew = new double[20];
        BorderPointMerger.ProfilGeoUse(3, new double[] { 0, 0, 50, 100 }, new double[] { 0, 10, 10, 10 }, 3,
            new double[] { 0, 0, 50.05, 100 }, new double[] { 0, 10, 5, 10 }, 1, kSideLine, new[] { 0, 1 }, new[] { 0, 3 },
            new double[] { 0, 0, 50, 100 }, new double[] { 0, 0, 0, 0 }, out kNew, kBord1, kBord2, xNew, yNew,
            new double[20], new double[20], new double[20], new double[20], new double[20]);
        Assert.Equal(new[] { 1, 1, 3 }, new[] { kNew, kBord1[1], kBord2[1] });
        Assert.Equal(new[] { 0, 50, 100.0 }, new[] { xNew[1], xNew[2], xNew[3] });
    }

    // a line crossing the route downwards prints the station of its end nearer the route, as upwards
    [Fact]
    public void PrintIntersect_DownwardCrossing_StationOfTheNearerEnd()
    {
        int kys = 0;
        int[] iys = new int[14], nps = new int[14];
        using (System.Drawing.Bitmap page = new System.Drawing.Bitmap(200, 200))
        using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(page))
        {
            var ev = new System.Drawing.Printing.PrintPageEventArgs(g, new System.Drawing.Rectangle(0, 0, 200, 200),
                new System.Drawing.Rectangle(0, 0, 200, 200), new System.Drawing.Printing.PageSettings());
            // upwards: from 1 below (station 1234) to 5 above (station 1256)
            BorderPointMerger.PrintIntersect(ev, 0, new string[1], new int[1], 0, 1234, -1, 1256, 5, 50, 50, 8, ref kys, iys, nps);
            // downwards: from 5 above (station 1234) to 1 below (station 1256)
            BorderPointMerger.PrintIntersect(ev, 0, new string[1], new int[1], 0, 1234, 5, 1256, -1, 50, 100, 8, ref kys, iys, nps);
        }
        Assert.Equal(new[] { 2, 34, 56 }, new[] { kys, nps[1], nps[2] });
    }

    // a smoothed open line: every point once, the last one the line's own end (open is 0 or -1 alike)
    [Fact]
    public void LineSpln_OpenLineEndsAtItsLastPoint()
    {
        foreach (int it in new[] { 0, -1 })
        {
            double[] xb = { 0, 10, 20, 0, 0 }, yb = { 0, 5, 0, 0, 0 }, xt = new double[100], yt = new double[100];
            int kxy;
            BorderPointMerger.LineSpln(it, ref xb, ref yb, 2, ref xt, ref yt, out kxy, 1.0);
            // 11 steps a segment: points 0..10 of the first, 11..22 of the second, which ends on (20, 0)
            Assert.Equal(22, kxy);
            Assert.Equal(new[] { 10, 5, 20, 0.0 }, new[] { xt[11], yt[11], Math.Round(xt[22], 6), Math.Round(yt[22], 6) });
            for (int i = 1; i <= kxy; i++)
                Assert.True(Math.Abs(xt[i] - xt[i - 1]) + Math.Abs(yt[i] - yt[i - 1]) > 0.1);
        }
    }

    // the camera's radial distortion table is interpolated within each interval, not only the first
    [Fact]
    public void RadialDist_InterpolatesEachInterval()
    {
        double[] rDist = new double[21], dDist = new double[21];
        rDist[2] = 50; rDist[3] = 100; dDist[2] = 5; dDist[3] = 5;
        double x, y;
        BorderPointMerger.RadialDist(rDist, dDist, 30, 40, out x, out y);        // r 50: 5 microns
        Assert.Equal(new[] { 29.997, 39.996 }, new[] { Math.Round(x, 6), Math.Round(y, 6) });
        BorderPointMerger.RadialDist(rDist, dDist, 45, 60, out x, out y);        // r 75: still 5 microns
        Assert.Equal(new[] { 44.997, 59.996 }, new[] { Math.Round(x, 6), Math.Round(y, 6) });
    }

    // vertex clipping (a line with a radius): a line that starts inside the frame keeps its leaving segment
    [Fact]
    public void ClipLine_ByVertices_LineStartingInside()
    {
        double[] xp = { 0, 0, 10, 10, 0 }, yp = { 0, 10, 10, 0, 0 };
        double[] x = { 5, 15, 15, 8, 0, 0 }, y = { 5, 5, 8, 8, 0, 0 };      // (ClipLine asks for room beyond the last index)
        int[] k1 = new int[20], k2 = new int[20], ind = new int[20];
        double[] xl = new double[20], yl = new double[20], xr = new double[20], yr = new double[20];
        int kl;
        BorderPointMerger.ClipLine(4, xp, yp, 3, x, y, 1.0, 0, 0, out kl, k1, k2, xl, yl, ind, xr, yr);
        // (5,5)-(15,5) leaving the frame and (15,8)-(8,8) coming back
        Assert.Equal(new[] { 1, 0, 1, 2, 3 }, new[] { kl, k1[0], k2[0], k1[1], k2[1] });
        Assert.Equal(new double[] { 5, 5, 15, 5, 15, 8, 8, 8 }, new[] { xl[0], yl[0], xl[1], yl[1], xl[2], yl[2], xl[3], yl[3] });
    }

    // layers asked for a pair of wells that has none stored are none, not the last stored pair's
    [Fact]
    public void ProfLayer_AbsentPairLoadsNoLayers()
    {
        MyClass my = new MyClass();
        my.fileAdd = dir + "/bradd.dat";
        string f = dir + "/fprLayer.pol";
        foreach (string a in new[] { "A", "C" })
        {
            int k = 1;
            int[] p1 = { 0, 1 }, p2 = { 0, 5 };
            my.KeepProfLayer(f, a, a + "2", ref k, new[] { 0, 1 }, new[] { 0, 20.0 }, new[] { 0, 97.0 }, new[] { 0, 200.0 }, ref p1, ref p2,
                             new double[] { 0, 0, 40, 40, 0, 0 }, new double[] { 0, 100, 101, 95, 95, 100 },
                             new int[5], new int[5], new int[5], new double[5], new double[5], new double[5], new double[10], new double[10]);
        }
        int kLayer;
        my.LoadProfLayer(f, "A2", "A", out kLayer, my.nWork1, my.xWork1, my.yWork1, my.zAdd, my.nDop1, my.nDop2,
                         my.xWork2, my.yWork2);
        Assert.Equal(1, kLayer);
        my.LoadProfLayer(f, "X", "Y", out kLayer, my.nWork1, my.xWork1, my.yWork1, my.zAdd, my.nDop1, my.nDop2,
                         my.xWork2, my.yWork2);
        Assert.Equal(0, kLayer);
    }

    // the 800 geology of a net saved twice loads as last saved; a net never saved loads empty
    [Fact]
    public void Set800Geo_ResavedAndAbsentNet()
    {
        MyClass my = new MyClass();
        my.fileAdd = dir + "/bradd.dat";
        my.f800Geo = dir + "/f800Geo.geo";
        foreach (int n in new[] { 2, 1 })
            my.Keep800Geo(my.f800Geo, my.fileAdd, "N1", n, new[] { "", "w" + n, "v" + n }, new[] { 0, 1.0, 2.0 },
                          new[] { 0, 10.0, 20.0 }, new[] { 0, 100.0, 102.0 }, new[] { 0, 1.5, 2.0 }, new[] { 0, 1, 2 }, new[] { 0, 1, 2 },
                          new[] { 0, 1, 1 }, new[] { 0, 4.0, 5.0 }, new int[5], new double[5]);
        int kFake;
        string[] sf = new string[5];
        double[] xf = new double[5], yf = new double[5], zf = new double[5], df = new double[5], hf = new double[5];
        int[] k1 = new int[5], k2 = new int[5], nf = new int[5];
        my.Load800Geo(my.f800Geo, "N1", out kFake, sf, xf, yf, zf, df, k1, k2, nf, hf);
        Assert.Equal(new[] { "1", "w1" }, new[] { kFake.ToString(), sf[1] });
        my.Load800Geo(my.f800Geo, "N9", out kFake, sf, xf, yf, zf, df, k1, k2, nf, hf);
        Assert.Equal(0, kFake);
    }

    // the printed layer column (3 layers, 14 m) spans its box: top border at its right edge, bottom at its left
    [Fact]
    public void PrintedColumn_LayerBordersSpanTheBox()
    {
        MyClass my = new MyClass();
        BorderPointMerger.SetColour(my.brColor, my.pnColor);
        int[] n1Layer = new int[5];
        double[] h1Layer = new double[5];
        using (System.Drawing.Bitmap page = new System.Drawing.Bitmap(827, 1169))
        using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(page))
        {
            var ev = new System.Drawing.Printing.PrintPageEventArgs(g, new System.Drawing.Rectangle(0, 0, 827, 1169),
                new System.Drawing.Rectangle(0, 0, 827, 1169), new System.Drawing.Printing.PageSettings());
            my.PrintColonka(ev, 100, 100, 200, 300, 0.254, 1000, 2000, 3, new[] { 0, 1, 2, 3 }, new[] { 0, 3.0, 4.5, 6.5 },
                            0, new int[5], new double[5], new double[5], n1Layer, h1Layer, 0, my.sProfSymb, my.nprSign1,
                            my.nprSign2, my.nprItem, my.nColor, my.kOneProf, my.ixSqu, my.iySqu, my.brColor, my.pnColor);
        }
        int n1 = 200 - Convert.ToInt32(20 / 0.254);                  // the box's width
        Assert.Equal(new[] { 100 + n1, 100 }, new[] { n1Layer[1], n1Layer[4] });
        Assert.Equal(100 + n1 - Convert.ToInt32(n1 * 3.0 / 14), n1Layer[2]);
    }
}
