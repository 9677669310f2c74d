using System;
using System.IO;
using System.Reflection;
using MyMining;
using Xunit;

public class MiningTests
{
    static object Field(object o, string name) =>
        o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

    // Writes a points file (KeepPntHeig layout) and one line (KeepLine layout) with BinaryWriter.
    internal static void WriteSurvey(string fPnt, string fLine)
    {
        double[,] p = { { 1000, 2000, 150.5 }, { 1100, 2000, 152.0 }, { 1100, 2080, 151.2 }, { 1000, 2080, 149.8 }, { 1050, 2040, 153.1 } };
        using (var bw = new BinaryWriter(File.Create(fPnt)))
        {
            bw.Write(4); bw.Write(1000.0); bw.Write(2000.0); bw.Write(149.8); bw.Write(1100.0); bw.Write(2080.0); bw.Write(153.1);
            for (int i = 0; i < 5; i++) { bw.Write((i + 1).ToString()); bw.Write(p[i, 0]); bw.Write(p[i, 1]); bw.Write(p[i, 2]); bw.Write(1); bw.Write(0); }
            bw.Write(5);
        }
        using (var bw = new BinaryWriter(File.Create(fLine)))
        {
            bw.Write(1); bw.Write(1); bw.Write(0); for (int i = 0; i < 5; i++) bw.Write(0.0); bw.Write(1); bw.Write(4);
            for (int i = 0; i < 4; i++) { bw.Write((i + 1).ToString()); bw.Write(p[i, 0]); bw.Write(p[i, 1]); bw.Write(p[i, 2]); }
        }
    }

    // Runs body with a new project 9xx made by the main window, then puts the user's project back.
    static void WithProject(string number, Action<MainMining> body)
    {
        var main = new MainMining();
        string fProj = main.myMin.fileProj;
        byte[] saved = File.Exists(fProj) ? File.ReadAllBytes(fProj) : null;
        try
        {
            main.NewProject(number, "Test " + number);
            body(main);
        }
        finally
        {
            main.myMin.DeleteProject(main.myMin.minPath);
            if (saved != null) File.WriteAllBytes(fProj, saved); else File.Delete(fProj);
            main.Dispose();
        }
    }

    [Fact]
    public void NewProject_IsReadBackByFilePath()
    {
        WithProject("901", main =>
        {
            var other = new MyClass();
            other.FilePath();
            Assert.Equal("Test 901", other.curProject);
            Assert.EndsWith("BrProj901", other.minPath);
            Assert.True(Directory.Exists(other.minPath));
            Assert.EndsWith("\\fInitPnt.pnt", other.finitPnt);
        });
    }

    [Fact]
    public void PrintTask10_MapMiningLoadsPointsAndLineAndComputesWindow()
    {
        WithProject("902", main =>
        {
            WriteSurvey(main.myMin.finitPnt, main.myMin.finitLine);
            main.PrintTask(10);
            using (var map = new MapMining())
            {
                Assert.Equal(10, (int)Field(map, "mainProc"));
                Assert.Equal(4, (int)Field(map, "kPntPlus"));
                Assert.Equal(1, (int)Field(map, "kLine"));
                Assert.Equal(1000.0, (double)Field(map, "xmin"));
                Assert.Equal(2080.0, (double)Field(map, "ymax"));
                Assert.True((double)Field(map, "scaleToWin") > 0);
                Assert.Equal(0, (int)Field(map, "iGraphic"));
            }
        });
    }

    // A main window whose project files lie in a temp folder (the program's own settings under "/" stay untouched).
    static MainMining TempWindow(out string dir)
    {
        dir = Path.Combine(Path.GetTempPath(), "mm" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        var w = new MainMining();
        MyClass m = w.myMin;
        m.minPath = dir;
        m.fileAdd = dir + "/bradd.dat";
        m.finitHeight = dir + "/finitHeight.pnt"; m.foperHeig = dir + "/foperate.hgt";
        m.finitTrian = dir + "/finitTrian.tin"; m.foperTrian = dir + "/fopertin.tin";
        m.finitBorder = dir + "/fInitBorder.lin"; m.foperBorder = dir + "/foperbord.lin";
        m.finitHoriz = dir + "/finitHoriz.lin"; m.fIzoline = dir + "/fizoline.lin"; m.fContour = dir + "/fcontour.lin";
        m.fPntGrid = dir + "/fpntgrid.pnt"; m.fTinGrid = dir + "/ftingrid.tin"; m.fInfoGrid = dir + "/finfogrid.dat";
        m.fMergePnt = dir + "/fmerge.pnt"; m.fMergeTin = dir + "/fmerge.tin"; m.fMergeLine = dir + "/fmerge.lin";
        m.finitLine = dir + "/fInitLine.lin"; m.foperLine = dir + "/foperate.lin"; m.fileModel = dir + "/fmodel.mod";
        return w;
    }

    // heights file (PointHeight layout): a 5 x 5 grid on a slope, lowered by pit metres in its middle
    static void WriteHeights(string f, double pit)
    {
        using (var bw = new BinaryWriter(File.Create(f)))
        {
            bw.Write(24);
            for (int i = 0; i < 5; i++)
                for (int j = 0; j < 5; j++)
                {
                    double x = 1000 + 10 * i + 0.3 * j, y = 2000 + 10 * j + 0.2 * i;
                    double z = 100 + 0.05 * i + 0.03 * j - (i > 0 && i < 4 && j > 0 && j < 4 ? pit : 0);
                    bw.Write("h" + (5 * i + j)); bw.Write(x); bw.Write(y); bw.Write(z);
                }
        }
    }

    static void Click(MainMining w, string handler) =>
        typeof(MainMining).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(w, new object[] { null, EventArgs.Empty });

    [Fact]
    public void Tin_ClosedTrianglesOverHeights_AndContours()
    {
        var w = TempWindow(out string dir);
        try
        {
            WriteHeights(w.myMin.finitHeight, 0);
            Click(w, "Tin_Click");
            var m = new MyClass();
            m.TriangInput(w.myMin.finitTrian);
            Assert.True(m.kTriang >= 4 * 16, "a 5 x 5 grid gives at least 16 triangles");
            Assert.Equal(0, m.kTriang % 4);
            for (int k = 1; k <= m.kTriang; k += 4)
                Assert.Equal(m.TriangleX[k], m.TriangleX[k + 3]);
            Assert.True(File.Exists(w.myMin.finitBorder));

            Click(w, "Contours_Click");
            m.ContoursInput(w.myMin.finitHoriz, out double hSect, out int kCont);
            Assert.True(hSect > 0 && kCont > 0);
        }
        finally { w.Dispose(); Directory.Delete(dir, true); }
    }

    [Fact]
    public void GridOfDifferences_FindsThePit_MergeJoinsBothSurveys()
    {
        var w = TempWindow(out string dir);
        try
        {
            WriteHeights(w.myMin.finitHeight, 0);
            Click(w, "Tin_Click");
            Click(w, "Operate_Click");
            WriteHeights(w.myMin.foperHeig, 2.0);
            Click(w, "Tin_Click");
            Click(w, "Grid_Click");
            var m = new MyClass { fPntGrid = w.myMin.fPntGrid, fInfoGrid = w.myMin.fInfoGrid };
            m.KeepLoadPntGrid(2);
            Assert.True(m.kPntGrid > 0);
            double dzMin = 0;
            for (int i = 0; i <= m.kPntGrid; i++) dzMin = Math.Min(dzMin, m.dzGrid[i]);
            Assert.InRange(dzMin, -2.01, -0.5);
            m.KeepLoadInfoGrid(2);
            MiningGeometry.Volume(m.shagGrid, m.kPntGrid, m.dzGrid, out double volMinus, out double volPlus);
            Assert.True(volMinus < 0);
            Assert.Equal(0.0, volPlus);

            Click(w, "Merge_Click");
            m.fMergePnt = w.myMin.fMergePnt;
            m.KeepLoadPntMerge(2);
            Assert.True(m.kPntMerge >= 24);
            Assert.True(File.Exists(w.myMin.fMergeTin));
        }
        finally { w.Dispose(); Directory.Delete(dir, true); }
    }

    [Fact]
    public void SymbolLibrary_KeptCopiedAndLoaded()
    {
        string dir = Path.Combine(Path.GetTempPath(), "ms" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        try
        {
            var m = new MyClass();
            m.sSymbLine[1] = "Edge"; m.n1Sign[1] = 1; m.n2Sign[1] = 7; m.iStyle1[1] = 1; m.iWidth1[1] = 2; m.sInscr[1] = ""; m.iDensity[1] = 3;
            MiningGeometry.LineSymbolKeep(dir + "/a.lin", 1, 18, m.sSymbLine, m.x1Line, m.y1Line, m.x2Line, m.y2Line,
                m.xDescr, m.yDescr, m.x1Dens, m.y1Dens, m.x1Sign, m.y1Sign, m.x2Sign, m.y2Sign, m.n1Sign, m.n2Sign,
                m.iStyle1, m.iStyle2, m.iWidth1, m.iWidth2, m.nColLine, m.nItem, m.itemLoc, m.nBaseSymb,
                m.sInscr, m.hInscr, m.iColInscr, m.iDensity);
            m.LineSymbolCopy(dir + "/a.lin", dir + "/b.lin");
            var r = new MyClass();
            r.LineSymbolLoad(dir + "/b.lin", out int kSymb, out int hSymb, r.sSymbLine, r.x1Line, r.y1Line, r.x2Line, r.y2Line,
                r.xDescr, r.yDescr, r.x1Dens, r.y1Dens, r.x1Sign, r.y1Sign, r.x2Sign, r.y2Sign, r.n1Sign, r.n2Sign,
                r.iStyle1, r.iStyle2, r.iWidth1, r.iWidth2, r.nColLine, r.nItem, r.itemLoc, r.nBaseSymb,
                r.sInscr, r.hInscr, r.iColInscr, r.iDensity);
            Assert.Equal(1, kSymb);
            Assert.Equal(18, hSymb);
            Assert.Equal("Edge", r.sSymbLine[1]);
            Assert.Equal(7, r.n2Sign[1]);
            Assert.Equal(2, r.iWidth1[1]);
            Assert.Equal(3, r.iDensity[1]);
        }
        finally { Directory.Delete(dir, true); }
    }

    [Fact]
    public void LineGeometry_ResectionsPerpendicularAndNames()
    {
        // point (3, 4) at 5 from (0, 0) and sqrt(65) from (10, 0), left of the base
        MiningGeometry.LinearResect(1, 0, 0, 10, 0, 5, Math.Sqrt(65), out double xt, out double yt);
        Assert.Equal(3.0, xt, 6);
        Assert.Equal(4.0, yt, 6);
        MiningGeometry.LinearResect(2, 0, 0, 10, 0, 5, Math.Sqrt(65), out xt, out yt);
        Assert.Equal(-4.0, yt, 6);
        // distances that do not reach each other give no point
        MiningGeometry.LinearResect(1, 0, 0, 10, 0, 3, 4, out xt, out yt);
        Assert.Equal(0.0, xt);
        Assert.Equal(0.0, yt);

        MiningGeometry.SelPoint(2, new double[] { 0, 5, 9 }, new double[] { 0, 5, 9 }, 6, 4, out int indx);
        Assert.Equal(1, indx);
        var names = new string[10];
        names[0] = "p7"; names[1] = ""; names[2] = "12a";
        MiningGeometry.NewPointName(2, names, out int nName, out string sName);
        Assert.Equal(13, nName);
        Assert.Equal("13", sName);
    }

    [Fact]
    public void ProjectFiles_LinesAndItemsKeptAndLoaded_ProjectDeleted()
    {
        string dir = Path.Combine(Path.GetTempPath(), "mp" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        WriteSurvey(dir + "/p.pnt", dir + "/l.lin");
        var m = new MyClass();
        m.LineLoad(dir + "/l.lin");
        Assert.Equal(1, m.kLine);
        m.KeepLine(dir + "/l2.lin");
        var r = new MyClass();
        r.LineLoad(dir + "/l2.lin");
        Assert.Equal(1, r.kLine);
        Assert.Equal(4, r.LineEnd[1] - r.LineStart[1] + 1);
        Assert.Equal(2080.0, r.LineY[r.LineEnd[1]]);

        m.kItemCoord = 1; m.numSign[1] = 1; m.numItem[1] = 2; m.xItem[1] = 5; m.yItem[1] = 6; m.azItem[1] = 0.5;
        m.ItemLoadKeep(2, dir + "/i.itm");
        r.ItemLoadKeep(1, dir + "/i.itm");
        Assert.Equal(1, r.kItemCoord);
        Assert.Equal(0.5, r.azItem[1]);

        // PointLoad keeps the heights of points with Z in the heights file
        r.PointLoad(dir + "/p.pnt", dir + "/h.pnt");
        Assert.Equal(4, r.kPntPlus);
        r.PointHeight(dir + "/h.pnt");
        Assert.Equal(4, r.kHeight);

        m.DeleteProject(dir);
        Assert.False(Directory.Exists(dir));
    }
}
