/*
 * Exercises a mining survey program through its real file formats. Each test builds a MainMining
 * window or a bare MyClass and points its file fields at a temporary folder or a fresh numbered
 * project. It then writes input files with BinaryWriter or as text, runs the program's routines or
 * its private menu handlers by reflection, and reads the written files back to check counts,
 * coordinates and layout. Dialogs that handlers open modally are answered by Windows Forms timers
 * that search Application.OpenForms on the test thread and press the right button, so a tick can
 * act only while a handler shows its dialog. Some files store a count as the last index (4 ahead
 * of five points), others as the plain number of records. Photogrammetry data comes from
 * projecting known ground points into photos with Image, so the expected orientations are the
 * angles the test put in.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using MyMining;
using Xunit;

/// <summary>
/// Contains only static helpers and tests; tests that need files create a uniquely named folder
/// under the temp path or a numbered project through WithProject.
/// </summary>
public class MiningTests
{
    /// <summary>
    /// Reads a non-public instance field by name, so tests can look at state the window or map
    /// keeps privately (mainProc, panelJob, zdp). If the runtime type has no such field, GetField
    /// returns null and GetValue throws NullReferenceException, so a renamed field fails the test
    /// rather than reading a default.
    /// </summary>
    static object Field(object o, string name) =>
        o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

    // Writes a points file (KeepPntHeig layout) and one line (KeepLine layout) with BinaryWriter.
    internal static void WriteSurvey(string fPnt, string fLine)
    {
        // Five survey points: the first four are the corners of a 100 m by 80 m rectangle from
        // (1000, 2000) to (1100, 2080), and the fifth lies inside it at (1050, 2040); z runs from
        // 149.8 to 153.1.
        double[,] p = { { 1000, 2000, 150.5 }, { 1100, 2000, 152.0 }, { 1100, 2080, 151.2 }, { 1000, 2080, 149.8 }, { 1050, 2040, 153.1 } };
        using (var bw = new BinaryWriter(File.Create(fPnt)))
        {
            // Points header: the leading 4 is one below the five records that follow (read back as
            // kPntPlus 4), then the box of the points as x, y, z minima (1000, 2000, 149.8) and
            // maxima (1100, 2080, 153.1), whose values the map test expects as xmin and ymax.
            bw.Write(4); bw.Write(1000.0); bw.Write(2000.0); bw.Write(149.8); bw.Write(1100.0); bw.Write(2080.0); bw.Write(153.1);
            // Each point record is its name ("1" to "5") as a length-prefixed string, then x, y, z
            // and two ints 1 and 0; with a one-character name a record takes 1 + 1 + 24 + 8 = 34
            // bytes, the size the truncated-file test counts with.
            for (int i = 0; i < 5; i++) { bw.Write((i + 1).ToString()); bw.Write(p[i, 0]); bw.Write(p[i, 1]); bw.Write(p[i, 2]); bw.Write(1); bw.Write(0); }
            // A closing int 5 after the last record completes the layout; the truncation test cuts
            // the file well before it.
            bw.Write(5);
        }
        using (var bw = new BinaryWriter(File.Create(fLine)))
        {
            // Line file header: three ints 1, 1, 0, five zero doubles, an int 1 and the vertex
            // count 4; LineLoad reads this as a single line (kLine 1) of four vertices.
            bw.Write(1); bw.Write(1); bw.Write(0); for (int i = 0; i < 5; i++) bw.Write(0.0); bw.Write(1); bw.Write(4);
            // The vertices are the first four points, so the line runs round the rectangle and
            // ends at (1000, 2080), the y of 2080 checked at LineEnd; a vertex carries name, x, y
            // and z but not the two ints of a point record.
            for (int i = 0; i < 4; i++) { bw.Write((i + 1).ToString()); bw.Write(p[i, 0]); bw.Write(p[i, 1]); bw.Write(p[i, 2]); }
        }
    }

    // Runs body with a new project 9xx made by the main window, then puts the user's project back.
    static void WithProject(string number, Action<MainMining> body)
    {
        // A new window fills myMin with its paths. fileProj and the seven files listed below lie
        // outside the new project's folder and may be rewritten by NewProject or by the body, so
        // their bytes are kept first.
        var main = new MainMining();
        string fProj = main.myMin.fileProj;
        // null marks a file that did not exist; the finally block turns that into a delete instead
        // of a write.
        byte[] saved = File.Exists(fProj) ? File.ReadAllBytes(fProj) : null;
        MyClass c = main.myMin;
        // These seven shared paths are read from the window before NewProject runs. Each is
        // restored from had or deleted afterwards, because DeleteProject is given only the project
        // folder minPath.
        string[] made = { c.fmainProc, c.fPntLine, c.fileAdd, c.aeroBlock, c.fbaseOrient, c.fstoreGeo, c.fbaseDtm };
        byte[][] had = Array.ConvertAll(made, f => File.Exists(f) ? File.ReadAllBytes(f) : null);
        try
        {
            // NewProject(number, title) leaves on disk what a second MyClass later finds through
            // FilePath: for 901 a curProject of "Test 901" and a minPath ending in BrProj901.
            main.NewProject(number, "Test " + number);
            body(main);
        }
        finally
        {
            // Cleanup runs even when body throws. The project folder goes first, then the project
            // file and the shared files are put back, and the window is disposed last because its
            // myMin paths are used until then.
            main.myMin.DeleteProject(main.myMin.minPath);
            if (saved != null) File.WriteAllBytes(fProj, saved); else File.Delete(fProj);
            for (int i = 0; i < made.Length; i++) if (had[i] == null) File.Delete(made[i]); else File.WriteAllBytes(made[i], had[i]);
            main.Dispose();
        }
    }

    [Fact]
    public void NewProject_IsReadBackByFilePath()
    {
        WithProject("901", main =>
        {
            // A fresh MyClass has not seen the window's state, so FilePath can learn the project
            // only from what NewProject wrote. The assertions check the title, the folder name,
            // that the folder exists and that finitPnt is joined with a backslash.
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
            // The survey is written at the project's own finitPnt and finitLine, the paths the map
            // reads after PrintTask.
            WriteSurvey(main.myMin.finitPnt, main.myMin.finitLine);
            // PrintTask(10) leaves task 10 where a new MapMining picks it up as mainProc; the
            // map's constructor then holds the loaded points and line and a computed window scale.
            main.PrintTask(10);
            using (var map = new MapMining())
            {
                Assert.Equal(10, (int)Field(map, "mainProc"));
                // kPntPlus is the last point index, 4 for the five points, not their count.
                Assert.Equal(4, (int)Field(map, "kPntPlus"));
                Assert.Equal(1, (int)Field(map, "kLine"));
                // xmin and ymax match the box in the points header (1000 and 2080); scaleToWin is
                // only checked to be positive, and iGraphic to start at 0.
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
        // "N" formats the Guid as 32 hex digits without dashes, giving each test its own folder;
        // callers delete it recursively in their finally blocks.
        dir = Path.Combine(Path.GetTempPath(), "mm" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        // The constructor sets every path from the program's settings. The assignments below move
        // each file the tested handlers touch into dir, so a handler using a path left out here
        // would still write to the program's own location.
        var w = new MainMining();
        MyClass m = w.myMin;
        m.minPath = dir;
        // Names are joined with "/" onto the temp path; Windows file calls accept either
        // separator, so a name mixing both opens normally.
        m.fileAdd = dir + "/bradd.dat";
        m.finitHeight = dir + "/finitHeight.pnt"; m.foperHeig = dir + "/foperate.hgt";
        m.finitTrian = dir + "/finitTrian.tin"; m.foperTrian = dir + "/fopertin.tin";
        m.finitBorder = dir + "/fInitBorder.lin"; m.foperBorder = dir + "/foperbord.lin";
        m.finitHoriz = dir + "/finitHoriz.lin"; m.fIzoline = dir + "/fizoline.lin"; m.fContour = dir + "/fcontour.lin";
        m.fPntGrid = dir + "/fpntgrid.pnt"; m.fTinGrid = dir + "/ftingrid.tin"; m.fInfoGrid = dir + "/finfogrid.dat";
        m.fMergePnt = dir + "/fmerge.pnt"; m.fMergeTin = dir + "/fmerge.tin"; m.fMergeLine = dir + "/fmerge.lin";
        m.fstoreMining = dir + "/brmining.dat"; m.fileCross = dir + "/brcross.dat";
        m.finitLine = dir + "/fInitLine.lin"; m.foperLine = dir + "/foperate.lin"; m.fileModel = dir + "/fmodel.mod";
        return w;
    }

    // heights file (PointHeight layout): a 5 x 5 grid on a slope, lowered by pit metres in its middle
    static void WriteHeights(string f, double pit)
    {
        using (var bw = new BinaryWriter(File.Create(f)))
        {
            // 24 is the last index of the 25 points written below, the same count rule as the
            // survey points file.
            bw.Write(24);
            for (int i = 0; i < 5; i++)
                for (int j = 0; j < 5; j++)
                {
                    // A grid of 10 m cells sheared slightly, 0.3 m in x per column and 0.2 m in y
                    // per row, so no two points share an x or a y; for example, i = 1, j = 2 gives
                    // (1010.6, 2020.2).
                    double x = 1000 + 10 * i + 0.3 * j, y = 2000 + 10 * j + 0.2 * i;
                    // A gentle plane from 100 to 100.32 m, minus pit on the nine inner points (i
                    // and j from 1 to 3). With pit 2, the point i = 2, j = 2 sits at 100 + 0.10 +
                    // 0.06 - 2 = 98.16, and a negative pit raises the middle instead.
                    double z = 100 + 0.05 * i + 0.03 * j - (i > 0 && i < 4 && j > 0 && j < 4 ? pit : 0);
                    // Names h0 to h24 follow 5 * i + j; a height record has name, x, y and z only,
                    // with no code ints.
                    bw.Write("h" + (5 * i + j)); bw.Write(x); bw.Write(y); bw.Write(z);
                }
        }
    }

    /// <summary>
    /// Reads the status text of the private panelJob control; the Text property is looked up on the
    /// control's runtime type, so the helper does not depend on the panel's class.
    /// </summary>
    static string Status(MainMining w) => (string)Field(w, "panelJob").GetType().GetProperty("Text").GetValue(Field(w, "panelJob"));

    /// <summary>
    /// Invokes a private menu handler with a null sender and empty event args, on the test thread.
    /// It returns only after the handler and any modal dialog it opens have finished, and an
    /// exception inside arrives wrapped in TargetInvocationException.
    /// </summary>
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
            // Tin_Click triangulates finitHeight into finitTrian and also writes the border to
            // finitBorder, checked below.
            Click(w, "Tin_Click");
            var m = new MyClass();
            // TriangInput fills kTriang, xTre, yTre and zTre from index 1. Every triangle takes
            // four entries, its three vertices and the first repeated, so kTriang is four times
            // the triangle count.
            m.TriangInput(w.myMin.finitTrian);
            // Two triangles for each of the 16 cells of the grid give 32 triangles, so the check
            // asks for at least half of them.
            Assert.True(m.kTriang >= 4 * 16, "a 5 x 5 grid gives at least 16 triangles");
            Assert.Equal(0, m.kTriang % 4);
            // Checks that each ring is closed: the fourth entry of every triangle repeats the
            // first x.
            for (int k = 1; k <= m.kTriang; k += 4)
                Assert.Equal(m.xTre[k], m.xTre[k + 3]);
            Assert.True(File.Exists(w.myMin.finitBorder));

            // Contours_Click reads the TIN just built and writes finitHoriz; ContoursInput returns
            // its step and number of contours.
            Click(w, "Contours_Click");
            m.ContoursInput(w.myMin.finitHoriz, out double hSect, out int kCont);
            Assert.True(hSect > 0 && kCont > 0);
            // the same TIN 20 times steeper, contours every 3 m (a step with no thick contours): still built
            for (int k = 1; k <= m.kTriang; k++) m.zTre[k] *= 20;
            // ContoursOf is private. It takes the step, the entry count and the three vertex
            // arrays, and writes the contours to the given file, here overwriting finitHoriz that
            // is read back below.
            typeof(MainMining).GetMethod("ContoursOf", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(w, new object[] { 3.0, m.kTriang, m.xTre, m.yTre, m.zTre, w.myMin.finitHoriz });
            m.ContoursInput(w.myMin.finitHoriz, out hSect, out kCont);
            Assert.Equal(3.0, hSect);
            Assert.True(kCont > 0);

            // five points on the hull, C5 the lowest: all five renumbered after the sort by y give 3 triangles
            using (var bw = new BinaryWriter(File.Create(w.myMin.finitHeight)))
            {
                // Pairs x, y: C1 (1000, 1000), C2 (1200, 1000), C3 (1200, 1160), C4 (1000, 1160)
                // and C5 (1100, 940) below the bottom side. All five are corners of a convex
                // pentagon, which any triangulation cuts into 5 - 2 = 3 triangles, 12 entries.
                double[] c = { 1000, 1000, 1200, 1000, 1200, 1160, 1000, 1160, 1100, 940 };
                // 4 is again the last index of the five records; each record is a name, x, y and a
                // height from 100 to 104.
                bw.Write(4);
                for (int i = 0; i < 5; i++) { bw.Write("C" + (i + 1)); bw.Write(c[2 * i]); bw.Write(c[2 * i + 1]); bw.Write(100.0 + i); }
            }
            Click(w, "Tin_Click");
            m.TriangInput(w.myMin.finitTrian);
            Assert.Equal(3 * 4, m.kTriang);
        }
        finally { w.Dispose(); Directory.Delete(dir, true); }
    }

    // The initial survey's TIN, then the operational survey's with a 2 m pit
    static void TwoSurveys(MainMining w)
    {
        WriteHeights(w.myMin.finitHeight, 0);
        // The initial TIN is built first. Operate_Click then switches the window to the
        // operational survey, so the second Tin_Click reads foperHeig and builds the operational
        // TIN.
        Click(w, "Tin_Click");
        Click(w, "Operate_Click");
        // The operational heights are the same grid with its nine inner points 2 m lower.
        WriteHeights(w.myMin.foperHeig, 2.0);
        Click(w, "Tin_Click");
    }

    [Fact]
    public void GridOfDifferences_FindsThePit_MergeJoinsBothSurveys()
    {
        var w = TempWindow(out string dir);
        try
        {
            TwoSurveys(w);
            // Grid_Click writes the grid of height differences to fPntGrid and fInfoGrid, which a
            // bare MyClass reads back below with only those two paths set.
            Click(w, "Grid_Click");
            var m = new MyClass { fPntGrid = w.myMin.fPntGrid, fInfoGrid = w.myMin.fInfoGrid };
            m.KeepLoadPntGrid(2);
            Assert.True(m.kPntGrid > 0);
            double dzMin = 0;
            // dzMin starts at 0 and the loop includes index kPntGrid. The deepest difference must
            // lie between 0.5 and 2.01 m down, since the pit is 2 m deep at its points.
            for (int i = 0; i <= m.kPntGrid; i++) dzMin = Math.Min(dzMin, m.dzGrid[i]);
            Assert.InRange(dzMin, -2.01, -0.5);
            Assert.EndsWith("(operational - initial)", ((System.Windows.Forms.MenuItem)Field(w, "menuGrid")).Text);

            // Merge_Click joins the points of both surveys into fMergePnt and builds fMergeTin; at
            // least 24 merged points are expected from the two 25-point grids.
            Click(w, "Merge_Click");
            m.fMergePnt = w.myMin.fMergePnt;
            m.KeepLoadPntMerge(2);
            Assert.True(m.kPntMerge >= 24);
            Assert.True(File.Exists(w.myMin.fMergeTin));

            // the grid and the merged DTM kept twice as archive objects, the first removed again
            ClickWithOk(w, "ArchiveKeep_Click");
            ClickWithOk(w, "ArchiveKeep_Click");
            // ClickWithOk confirmed the archive dialog with its default values. After two keeps
            // kArchive is 2, one removal leaves 1, and the window's kPntGrid still equals the
            // count just read from the grid file.
            Assert.Equal(2, w.myMin.kArchive);
            ClickWithOk(w, "ArchiveRemove_Click");
            Assert.Equal(1, w.myMin.kArchive);
            Assert.Equal(m.kPntGrid, w.myMin.kPntGrid);

            // cross-sections every 10 m across the operational TIN
            ClickWithOk(w, "Cross_Click");
            // The cross-section dialog was confirmed with its defaults. A count from 3 to 6 fits
            // sections 10 m apart over the TIN, about 40 m wide, and the sections are written to
            // fileCross.
            Assert.InRange(w.myMin.kCrossSect, 3, 6);
            Assert.True(File.Exists(w.myMin.fileCross));

            // a 7 x 7 point grid of 60 x 60 m and the same grid 1 m lower: the volume of all 225 cells of 4 x 4 m
            for (int s = 0; s < 2; s++)
                using (var bw = new BinaryWriter(File.Create(s == 0 ? w.myMin.finitHeight : w.myMin.foperHeig)))
                {
                    // Both files hold 49 points on a 10 m lattice covering 60 x 60 m, with 48 as
                    // the last index; the second set lies 1 m lower, so the operational surface is
                    // 1 m below the initial one everywhere.
                    bw.Write(48);
                    for (int i = 0; i < 49; i++) { bw.Write("g" + i); bw.Write(1000.0 + 10 * (i % 7)); bw.Write(2000.0 + 10 * (i / 7)); bw.Write(100.0 - s); }
                }
            // Initial_Click switches back to the initial survey before its TIN is rebuilt; the
            // chain then repeats the operational TIN and the difference grid on the new data.
            foreach (var h in new[] { "Initial_Click", "Tin_Click", "Operate_Click", "Tin_Click", "Grid_Click" }) Click(w, h);
            ClickWithOk(w, "Cross_Click");
            // 60 m x 60 m x -1 m gives -3600 m³ (the 225 cells of 4 x 4 m each lose 16 m³) and
            // nothing above, so the status ends with both figures to one decimal.
            Assert.EndsWith("volume -3600.0 / 0.0", Status(w));
        }
        finally { w.Dispose(); Directory.Delete(dir, true); }
    }

    [Fact]
    public void ArchiveKeep_WithoutGridIsolines_ListsItsObjects_ProjectContoursKept()
    {
        var w = TempWindow(out string dir);
        try
        {
            TwoSurveys(w);
            // The typed value names the archive object "Plain". It is kept right after the two
            // TINs, before any grid, so no isoline file exists yet.
            ClickWithOk(w, "ArchiveKeep_Click", "Plain");
            Assert.False(File.Exists(w.myMin.fIzoline));
            Click(w, "Grid_Click");
            Click(w, "Merge_Click");
            // Grid and merge write the isoline and contour files. Their bytes and the folder's
            // file list are taken before "Pit" is kept, so keeping and then removing it must leave
            // all three as they were.
            byte[] isolines = File.ReadAllBytes(w.myMin.fIzoline), contours = File.ReadAllBytes(w.myMin.fContour);
            string[] files = Directory.GetFiles(dir);
            ClickWithOk(w, "ArchiveKeep_Click", "Pit");
            // The status gives the object count and each object numbered from 1 with its name.
            Assert.Equal("Archive: 2 objects: 1 Plain, 2 Pit", Status(w));
            // the listing after the removal reads the object "Plain", which holds no isolines and no contours
            ClickWithOk(w, "ArchiveRemove_Click");
            Assert.Equal("Archive: 1 objects: 1 Plain", Status(w));
            Assert.Equal(isolines, File.ReadAllBytes(w.myMin.fIzoline));
            Assert.Equal(contours, File.ReadAllBytes(w.myMin.fContour));
            Assert.Equal(files, Directory.GetFiles(dir));
        }
        finally { w.Dispose(); Directory.Delete(dir, true); }
    }

    [Fact]
    public void ArchiveRemove_RemovesTheLastObject()
    {
        var w = TempWindow(out string dir);
        try
        {
            WriteHeights(w.myMin.finitHeight, 0);
            Click(w, "Tin_Click");
            // Each keep stores the object under the current project name, so setting curProject
            // names the two objects Pit A and Pit B.
            foreach (var name in new[] { "Pit A", "Pit B" }) { w.myMin.curProject = name; ClickWithOk(w, "ArchiveKeep_Click"); }
            // a number typed in does not choose the object
            ClickWithOk(w, "ArchiveRemove_Click", "1");
            // The last object, Pit B, is the one removed despite the typed 1; arcName, numbered
            // from 1, still holds Pit A.
            Assert.Equal(1, w.myMin.kArchive);
            Assert.Equal("Pit A", w.myMin.arcName[1]);
        }
        finally { w.Dispose(); Directory.Delete(dir, true); }
    }

    [Fact]
    public void CrossSections_FirstProfilesHeightRangeHoldsAllItsPoints()
    {
        var w = TempWindow(out string dir);
        try
        {
            // A pit of -2 raises the nine inner points by 2 m, so the profiles have a clear high
            // in their middle.
            WriteHeights(w.myMin.finitHeight, -2.0);
            Click(w, "Tin_Click");
            ClickWithOk(w, "Cross_Click");
            // The regex takes profile 1's point count and its lowest and highest height from the
            // status line.
            string status = (string)Field(w, "panelJob").GetType().GetProperty("Text").GetValue(Field(w, "panelJob"));
            var st = System.Text.RegularExpressions.Regex.Match(status, @"profile 1: (\d+) points, h (\S+) - (\S+);?");
            // zdp is the window's private array of profile heights, used from index 1. Its first
            // count entries must give the same minimum and maximum as the status once both are
            // formatted to two decimals.
            var z = ((double[])Field(w, "zdp")).Skip(1).Take(int.Parse(st.Groups[1].Value)).ToArray();
            Assert.Equal(z.Min().ToString("F2"), st.Groups[2].Value);
            Assert.Equal(z.Max().ToString("F2"), st.Groups[3].Value);

            // a section inside one triangle crosses no edge: the profile runs from its start to its end
            double[] xt = { 0, 0, 10, 0 }, yt = { 0, 0, 0, 10 }, zt = { 0, 100, 101, 102 };
            // Index 0 of each array is unused; the triangle's vertices are (0, 0, 100), (10, 0,
            // 101) and (0, 10, 102). The section from (1, 1) to (3, 2) lies inside it, since 3 + 2
            // < 10.
            double[] xp = new double[10], yp = new double[10], zp = new double[10], rp = new double[10];
            // With no edge crossed, kp is 2 (the start and the end), and the end comes back
            // exactly with the height given for it.
            MiningGeometry.ProfileDop(1, 1, 100.5, 3, 2, 100.8, 4, xt, yt, zt, out int kp, xp, yp, zp, rp);
            Assert.Equal(2, kp);
            Assert.Equal(new[] { 3.0, 2.0, 100.8 }, new[] { xp[2], yp[2], zp[2] });
            // The ProfileDop in GeneralDll.SurveyGeometry must also give the two points for the
            // same section.
            GeneralDll.SurveyGeometry.ProfileDop(1, 1, 100.5, 3, 2, 100.8, 4, xt, yt, zt, out kp, xp, yp, zp, rp);
            Assert.Equal(2, kp);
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
            // Only symbol 1 is filled; the other arrays keep their defaults and are written as
            // they are.
            m.sSymbLine[1] = "Edge"; m.n1Sign[1] = 1; m.n2Sign[1] = 7; m.iStyle1[1] = 1; m.iWidth1[1] = 2; m.sInscr[1] = ""; m.iDensity[1] = 3;
            // Writes one line symbol with cell height 18. LineSymbolCopy then copies the library
            // and a new MyClass loads the copy, so the fields checked below pass through keep,
            // copy and load.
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
            // The count and height return through out parameters, the fields as array entries at
            // index 1.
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
        // 3² + 4² = 25 and (3 - 10)² + 4² = 65, so (3, 4) is the point; mode 1 takes the one on
        // the left of the base from (0, 0) to (10, 0).
        Assert.Equal(3.0, xt, 6);
        Assert.Equal(4.0, yt, 6);
        // Mode 2 takes the mirror point on the right side, (3, -4).
        MiningGeometry.LinearResect(2, 0, 0, 10, 0, 5, Math.Sqrt(65), out xt, out yt);
        Assert.Equal(-4.0, yt, 6);
        // distances that do not reach each other give no point
        MiningGeometry.LinearResect(1, 0, 0, 10, 0, 3, 4, out xt, out yt);
        // 3 + 4 is less than the base of 10, so the two circles never meet and both outputs stay
        // 0.
        Assert.Equal(0.0, xt);
        Assert.Equal(0.0, yt);

        // The first argument 2 is the last index of the three candidates. The pick (6, 4) is about
        // 1.41 from (5, 5) and 5.83 from (9, 9), so index 1 is chosen.
        MiningGeometry.SelPoint(2, new double[] { 0, 5, 9 }, new double[] { 0, 5, 9 }, 6, 4, out int indx);
        Assert.Equal(1, indx);
        var names = new string[10];
        names[0] = "p7"; names[1] = ""; names[2] = "12a";
        // The last index 2 covers the three names, one of them empty. The result 13 is one above
        // the 12 in "12a", the highest number among them, and is returned both as a number and as
        // text.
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
        // LineLoad reads the line file from WriteSurvey. KeepLine writes m's line to a new file,
        // and a second instance loads it so the count, vertex range and last vertex prove the
        // round trip.
        m.LineLoad(dir + "/l.lin");
        Assert.Equal(1, m.kLine);
        m.KeepLine(dir + "/l2.lin");
        var r = new MyClass();
        r.LineLoad(dir + "/l2.lin");
        Assert.Equal(1, r.kLine);
        // LineStart and LineEnd index one line's vertices inclusively, so four vertices span
        // LineEnd - LineStart + 1.
        Assert.Equal(4, r.LineEnd[1] - r.LineStart[1] + 1);
        Assert.Equal(2080.0, r.LineY[r.LineEnd[1]]);

        // One item, stored from index 1: sign 1, item 2 at (5, 6) with azimuth 0.5.
        m.kItemCoord = 1; m.numSign[1] = 1; m.numItem[1] = 2; m.xItem[1] = 5; m.yItem[1] = 6; m.azItem[1] = 0.5;
        // ItemLoadKeep(2, ...) writes the items, and ItemLoadKeep(1, ...) reads them into r.
        m.ItemLoadKeep(2, dir + "/i.itm");
        r.ItemLoadKeep(1, dir + "/i.itm");
        Assert.Equal(1, r.kItemCoord);
        Assert.Equal(0.5, r.azItem[1]);

        // PointLoad keeps the heights of points with Z in the heights file
        r.PointLoad(dir + "/p.pnt", dir + "/h.pnt");
        // kPntPlus is 4, the last index of the five points. PointHeight reading h.pnt back gives
        // kHeight 4 by the same rule.
        Assert.Equal(4, r.kPntPlus);
        r.PointHeight(dir + "/h.pnt");
        Assert.Equal(4, r.kHeight);

        // DeleteProject removes the folder it is given together with its files.
        m.DeleteProject(dir);
        Assert.False(Directory.Exists(dir));
    }

    // image coordinates of ground point p on a photo at o with angles a (DirCosin convention), focal f
    static void Image(double[] o, double[] a, double[] p, double f, out double x, out double y)
    {
        // DirCosin turns the three angles into the nine elements of a rotation matrix; the
        // products below use them in its element naming.
        MiningGeometry.DirCosin(a[0], a[1], a[2], out double r11, out double r12, out double r13,
            out double r21, out double r22, out double r23, out double r31, out double r32, out double r33);
        double dx = p[0] - o[0], dy = p[1] - o[1], dz = p[2] - o[2];
        // u is the ground offset p - o multiplied by the transposed matrix: u1 takes r11, r21 and
        // r31, u2 the second column and u3 the third.
        double u1 = r11 * dx + r21 * dy + r31 * dz, u2 = r12 * dx + r22 * dy + r32 * dz, u3 = r13 * dx + r23 * dy + r33 * dz;
        // Collinearity: the image coordinates are u1 and u2 scaled by -f / u3. With u3 = -1000 (a
        // point 1000 m below), u1 = 100 and f = 100, x = -100 * 100 / -1000 = 10.
        x = -f * u1 / u3;
        y = -f * u2 / u3;
    }

    [Fact]
    public void Photogrammetry_CameraAndCameraStoreCopiedRecordByRecord()
    {
        string dir = Path.Combine(Path.GetTempPath(), "mc" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        try
        {
            // camera file: count, then per camera seven strings, nIorien1 triples and nIorien2 pairs
            using (var bw = new BinaryWriter(File.Create(dir + "/cam1")))
                foreach (var s in new[] { "1", "C1", "RC10", "1", "0.0", "0.0", "1", "2", "f1", "10.0", "10.0", "-10.0", "10.0", "10.0", "-10.0" }) bw.Write(s);
            // camera store: count, then per store seven strings, unit triples and point pairs
            using (var bw = new BinaryWriter(File.Create(dir + "/store1")))
                foreach (var s in new[] { "1", "srv", "C1", "note", "dir", "t", "1", "2", "u1", "u2", "u3", "1.0", "2.0", "3.0", "4.0" }) bw.Write(s);
            new MyClass().CameraCopy(dir + "/cam1", dir + "/cam2");
            MiningGeometry.CameraStoreCopy(dir + "/store1", dir + "/store2");
            // Each copy must equal its source byte for byte, so every text field of both layouts
            // passes through unchanged.
            Assert.Equal(File.ReadAllBytes(dir + "/cam1"), File.ReadAllBytes(dir + "/cam2"));
            Assert.Equal(File.ReadAllBytes(dir + "/store1"), File.ReadAllBytes(dir + "/store2"));
        }
        finally { Directory.Delete(dir, true); }
    }

    [Fact]
    public void Photogrammetry_RelativeOrientationRecoversThePairAndModelsJoinIntoOneStrip()
    {
        string dir = Path.Combine(Path.GetTempPath(), "mf" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        try
        {
            var w = new MainMining();
            MyClass m = w.myMin;
            m.minPath = dir;
            // Every photogrammetry file that the steps below and Block_Click use is moved into
            // dir.
            m.aeroStrip = dir + "/strip.fot"; m.fileAero = dir + "/measure.mea"; m.fstoreCam = dir + "/brcamera.dat";
            m.frelOrient = dir + "/forient.rel"; m.aeroBlock = dir + "/block.geo"; m.fotoAero = dir + "/coord.fot";
            m.fotoStrip = dir + "/fstrip.fot"; m.fileAdd = dir + "/bradd.dat"; m.freeBlock = dir + "/frblock.fot";
            m.fileGeo = dir + "/fgeo.xyz"; m.difTarget = dir + "/diftarg.dif"; m.difControl = dir + "/difcontr.dif";
            m.curControl = dir + "/curcontr.xyz"; m.difModel = dir + "/difmodel.dif"; m.difStrip = dir + "/difstrip.dif";
            m.difStrip1 = dir + "/difstrip1.dif"; m.difStrip2 = dir + "/difstrip2.dif"; m.fileDoubt = dir + "/fdoubt.dat";
            // Camera store: count 1, then camera 0 named Camera with focus 100 (the f that Image
            // uses below), principal point 0, 0 and two zero counts, all as strings.
            using (var bw = new BinaryWriter(File.Create(m.fstoreCam)))
                foreach (var s in new[] { "1", "0", "Camera", "100.0", "0.0", "0.0", "0", "0" }) bw.Write(s);
            // Strip file: int 1, int 2 (2 here for two models, 1 in the one-model test) and a long
            // 0.
            using (var bw = new BinaryWriter(File.Create(m.aeroStrip))) { bw.Write(1); bw.Write(2); bw.Write(0L); }
            // three photos 600 m apart, 1000 m above a 13 x 3 grid; models 1-2 and 2-3 share the middle columns
            double[][] o = { new[] { 0.0, 0, 0 }, new[] { 600.0, 0, 0 }, new[] { 1200.0, 0, 0 } };
            double[][] a = { new[] { 0.01, 0, 0.02 }, new[] { -0.015, 0.01, 0.01 }, new[] { 0.005, -0.012, -0.015 } };
            using (var bw = new BinaryWriter(File.Create(m.fileAero)))
                for (int mod = 0; mod < 2; mod++)
                {
                    int n = 0;
                    // Model mod uses grid columns 5 * mod to 7 + 5 * mod, eight columns of three
                    // rows, so n is 24; columns 5 to 7 lie in both models, giving nine common
                    // points.
                    for (int ix = 0; ix <= 12; ix++) if (ix >= 5 * mod && ix <= 7 + 5 * mod) n += 3;
                    // The model number is left photo * 10000 + right photo: 10002 for photos 1-2
                    // and 20003 for 2-3. Then come both photo numbers, an int 0 and the point
                    // count.
                    bw.Write((mod + 1) * 10000L + mod + 2); bw.Write(mod + 1); bw.Write(mod + 2); bw.Write(0); bw.Write(n);
                    for (int ix = 0; ix <= 12; ix++)
                        for (int iy = -1; iy <= 1; iy++)
                        {
                            if (ix < 5 * mod || ix > 7 + 5 * mod) continue;
                            // Ground points lie 100 m apart in x and 250 m in y, 1000 m below the
                            // photos at z 0, with up to 10 m of relief.
                            double[] p = { 100.0 * ix, 250.0 * iy, -1000 + 10 * Math.Sin(ix + iy) };
                            // The same ground point is projected into the left and the right photo
                            // of the model, giving exact measurements without noise.
                            Image(o[mod], a[mod], p, 100, out double xl, out double yl);
                            Image(o[mod + 1], a[mod + 1], p, 100, out double xr, out double yr);
                            bw.Write("g" + ix + "_" + iy); bw.Write(xl); bw.Write(yl); bw.Write(xr); bw.Write(yr);
                        }
                }

            // RelOrient solves the models from fileAero and writes frelOrient; the first record
            // starts with model number 10002 and two ints, then five elements.
            m.RelOrient(out int iCond);
            using (var br = new BinaryReader(File.OpenRead(m.frelOrient)))
            {
                Assert.Equal(10002L, br.ReadInt64());
                br.ReadInt32(); br.ReadInt32();
                double[] el = { br.ReadDouble(), br.ReadDouble(), br.ReadDouble(), br.ReadDouble(), br.ReadDouble() };
                // The five elements are the left photo's first and third angles (0.01, 0.02) and
                // the right photo's three angles; the left photo's second angle is 0 in the data.
                double[] truth = { 0.01, 0.02, -0.015, 0.01, 0.01 };
                for (int i = 0; i < 5; i++) Assert.Equal(truth[i], el[i], 6);
            }

            // ModelPhoto and ModelsJoin run after RelOrient in this order; the join writes
            // fotoAero and reports success as iCond 0.
            m.ModelPhoto(out iCond);
            m.ModelsJoin(out iCond);
            Assert.Equal(0, iCond);
            // in the joined strip a point common to both models has one place (to 1 mm in 1000 m: the join
            // turns, scales and shifts the model onto the previous one)
            var pos = new System.Collections.Generic.Dictionary<string, double[]>();
            // fotoAero holds one record per model: an int, a long, the point count, three doubles,
            // then name, x, y, z per point.
            using (var br = new BinaryReader(File.OpenRead(m.fotoAero)))
                for (int mod = 0; mod < 2; mod++)
                {
                    br.ReadInt32(); br.ReadInt64();
                    int k = br.ReadInt32();
                    br.ReadDouble(); br.ReadDouble(); br.ReadDouble();
                    for (int i = 0; i < k; i++)
                    {
                        string name = br.ReadString();
                        double[] p = { br.ReadDouble(), br.ReadDouble(), br.ReadDouble() };
                        // A name already met in the first model is compared with its place in the
                        // second, all three coordinates within 1 mm.
                        if (pos.TryGetValue(name, out double[] q))
                            for (int c = 0; c < 3; c++) Assert.InRange(p[c] - q[c], -0.001, 0.001);
                        pos[name] = p;
                    }
                }
            // 13 columns of 3 rows make 39 distinct names; the nine common points count once.
            Assert.Equal(39, pos.Count);

            // five control points (ground shifted into the survey's system); the menu's "Block to control"
            // puts the strip on them and shows their count and mean differences
            using (var bw = new BinaryWriter(File.Create(m.fileGeo)))
            {
                // Five control points: both outer rows of columns 0 and 12 and the middle row of
                // column 6.
                bw.Write(5);
                foreach (var g in new[] { new[] { 0, -1 }, new[] { 0, 1 }, new[] { 6, 0 }, new[] { 12, -1 }, new[] { 12, 1 } })
                {
                    bw.Write("g" + g[0] + "_" + g[1]);
                    // The control is the model ground shifted by (5000, 3000, 2200): x is 100 *
                    // column + 5000, y is 250 * row + 3000, and the relief sits on 1200 instead of
                    // -1000.
                    bw.Write(5000 + 100.0 * g[0]); bw.Write(3000 + 250.0 * g[1]); bw.Write(1200 + 10 * Math.Sin(g[0] + g[1]));
                }
            }
            // Block_Click fits the joined strip to fileGeo, writes the differences to difControl,
            // and shows the count and mean differences in the status.
            Click(w, "Block_Click");
            string status = (string)Field(w, "panelJob").GetType().GetProperty("Text").GetValue(Field(w, "panelJob"));
            var st = System.Text.RegularExpressions.Regex.Match(status, @"control (\d+), mean differences (\S+) (\S+) (\S+)");
            Assert.Equal("5", st.Groups[1].Value);
            using (var br = new BinaryReader(File.OpenRead(m.difControl)))
            {
                // difControl holds the count, then per point its name and three differences, each
                // within 1 cm since the data carries no error.
                Assert.Equal(5, br.ReadInt32());
                for (int i = 0; i < 5; i++)
                {
                    Assert.StartsWith("g", br.ReadString());
                    for (int c = 0; c < 3; c++) Assert.InRange(Math.Abs(br.ReadDouble()), 0, 0.01);
                }
            }
            w.Dispose();
        }
        finally { Directory.Delete(dir, true); }
    }

    // "Stereoscopic Data" of photos 1, 2, 3 (600 m apart, 1000 m above a 13 x 3 grid; the models 1-2 and 2-3, or
    // only the model 2-3) and six of the grid points as "Control Points File"; the photos' angles
    static readonly double[][] PhotoAngles = { new[] { 0.01, 0, 0.02 }, new[] { -0.015, 0.01, 0.01 }, new[] { 0.005, -0.012, -0.015 } };
    /// <summary>
    /// Writes the text inputs of the menu steps: the measurements of both models (strip.txt), of
    /// the model 2-3 alone (model23.txt) and six control points (control.txt), all from the same
    /// ground as P.
    /// </summary>
    static void WriteStereoData(string dir)
    {
        // Four decimals in the invariant culture, so the text files always use a decimal point
        // whatever the machine's culture.
        Func<double, string> F = v => v.ToString("F4", System.Globalization.CultureInfo.InvariantCulture);
        // Ground point of column ix, row iy in the control's system: x 5000 + 100 * ix, y 3000 +
        // 250 * iy, z 1200 plus up to 10 m of relief.
        Func<int, int, double[]> P = (ix, iy) => new[] { 5000 + 100.0 * ix, 3000 + 250.0 * iy, 1200 + 10 * Math.Sin(ix + iy) };
        Func<int, int, int, string> measured = (mod, ix, iy) =>
        {
            // Photo mod + 1 stands at x 5000 + 600 * mod, y 3000, z 2200, which is 1000 m above
            // the mean ground; the right photo is the next station 600 m further in x.
            Image(new[] { 5000.0 + 600 * mod, 3000, 2200 }, PhotoAngles[mod], P(ix, iy), 100, out double xl, out double yl);
            Image(new[] { 5600.0 + 600 * mod, 3000, 2200 }, PhotoAngles[mod + 1], P(ix, iy), 100, out double xr, out double yr);
            // Rows are named iy + 1, from 0 to 2, so no name holds a minus sign: column 5, row -1
            // becomes g5_0.
            return "g" + ix + "_" + (iy + 1) + " " + F(xl) + " " + F(yl) + " " + F(xr) + " " + F(yr);
        };
        // A model block is the header line, e.g. "10002 0 0 0 0", then 24 measurement lines for
        // columns 5 * mod to 5 * mod + 7, then "0 0 0 0 0" to end the model. Since + is
        // left-associative, 10000 + 0 + 2 is summed before the text is appended.
        Func<int, string[]> model = mod => new[] { (mod + 1) * 10000 + mod + 2 + " 0 0 0 0" }
            .Concat(from ix in Enumerable.Range(5 * mod, 8) from iy in new[] { -1, 0, 1 } select measured(mod, ix, iy))
            .Concat(new[] { "0 0 0 0 0" }).ToArray();
        // strip.txt holds both models, model23.txt only the model of photos 2 and 3.
        File.WriteAllLines(dir + "/strip.txt", model(0).Concat(model(1)));
        File.WriteAllLines(dir + "/model23.txt", model(1));
        // Six control points: both outer rows of columns 0 and 12, and rows -1 and 0 of column 6,
        // named as in the measurements so Control_Click can match them.
        File.WriteAllLines(dir + "/control.txt", new[] { new[] { 0, -1 }, new[] { 0, 1 }, new[] { 6, -1 }, new[] { 6, 0 }, new[] { 12, -1 }, new[] { 12, 1 } }
            .Select(g => "g" + g[0] + "_" + (g[1] + 1) + " " + string.Join(" ", P(g[0], g[1]).Select(F))));
    }

    [Fact]
    public void Photogrammetry_BackComputation_KeepsTheMeasurements_StoresTheResectedPhotos_StepsRunAgainGiveTheSame()
    {
        WithProject("914", main =>
        {
            MyClass m = main.myMin;
            WriteStereoData(m.minPath);
            // StereoInput_Click reads strip.txt into the project's measurement files and
            // Control_Click reads the six control points; both answer their file dialog through
            // ClickWithFile.
            ClickWithFile(main, "StereoInput_Click", m.minPath + "/strip.txt");
            ClickWithFile(main, "Control_Click", m.minPath + "/control.txt");
            // the block after Back computation (a 48-byte box) and the model in the DTM (8 bytes of photos, the box)
            Func<string, int, double[]> points = (f, skip) =>
            {
                using (var br = new BinaryReader(File.OpenRead(f)))
                {
                    // Skips the header bytes (48, six doubles, for the block; 56 for the model),
                    // then reads the count and per point a name and x, y, z, flattened into one
                    // array.
                    br.ReadBytes(skip);
                    return Enumerable.Range(0, br.ReadInt32()).SelectMany(i => { br.ReadString(); return new[] { br.ReadDouble(), br.ReadDouble(), br.ReadDouble() }; }).ToArray();
                }
            };
            object[] first = null;
            for (int run = 0; run < 2; run++)
            {
                // The steps run in the menu's order, each on the project files the previous ones
                // left.
                foreach (var step in new[] { "Interior_Click", "Relative_Click", "Models_Click", "Block_Click" }) Click(main, step);
                // fileAero is taken before Back_Click, which must leave these measurements as they
                // were.
                byte[] measured = File.ReadAllBytes(m.fileAero);
                Click(main, "Back_Click");
                Assert.Equal(measured, File.ReadAllBytes(m.fileAero));
                // the one model 2-3 into the DTM leaves the strip's raw measurements for the next run
                byte[] source = File.ReadAllBytes(m.aeroSource);
                ClickWithFile(main, "OneModel_Click", m.minPath + "/model23.txt");
                Assert.Equal(source, File.ReadAllBytes(m.aeroSource));
                // Four results of a run: measurements and relative orientation as raw bytes, block
                // and model points as coordinates.
                object[] now = { measured, File.ReadAllBytes(m.frelOrient), points(m.aeroBlock, 48), points(m.fileModel, 56) };
                // run > 0 skips the comparison on the first pass. On the second, the bytes must be
                // equal and the coordinates within 1e-6, so running the steps again gives the same
                // result.
                for (int i = 0; run > 0 && i < 4; i++)
                {
                    if (i < 2) { Assert.Equal((byte[])first[i], (byte[])now[i]); continue; }
                    double[] a = (double[])first[i], b = (double[])now[i];
                    Assert.Equal(a.Length, b.Length);
                    for (int k = 0; k < a.Length; k++) Assert.Equal(a[k], b[k], 1e-6);
                }
                first = now;
            }
            // brorient.dat: number, focus, xo, yo, station x, y, z, the three angles, variant, moves
            using (var br = new BinaryReader(File.OpenRead(m.fbaseOrient)))
            {
                // Three photos, each with its number from 1, six doubles, the three angles within
                // 0.001 of PhotoAngles, an int and two doubles.
                Assert.Equal(3, br.ReadInt32());
                for (int i = 0; i < 3; i++)
                {
                    Assert.Equal(i + 1, br.ReadInt32());
                    for (int k = 0; k < 6; k++) br.ReadDouble();
                    for (int k = 0; k < 3; k++) Assert.Equal(PhotoAngles[i][k], br.ReadDouble(), 3);
                    br.ReadInt32(); br.ReadDouble(); br.ReadDouble();
                }
            }
        });
    }

    [Fact]
    public void PhotogrammetryRules_FailureValuesAndStripsOfStations()
    {
        // fewer than five points: no orientation (all elements zero, which RelOrient and OneStereo stop on)
        var x = new double[10];
        // One zero array is passed for all four coordinate arrays; with 4 given, all five elements
        // must come back 0.
        MiningGeometry.Relative(100, 4, x, x, x, x, out double a1, out double a2, out double a3, out double om,
            out double ka, new double[10], out double bx, out double by);
        Assert.True(a1 == 0 && a2 == 0 && a3 == 0 && om == 0 && ka == 0);
        // a zero base: no next station (ModelsJoin stops on 0, 0, 0)
        MiningGeometry.Basis(1, 2, 3, out double x2, out double y2, out double z2, 0, 0, 0, 1, 1, 0,
            x, x, x, ref x, ref x, ref x);
        // Zero base components give a zero next station; the same array x is passed for every
        // array argument.
        Assert.True(x2 == 0 && y2 == 0 && z2 == 0);
        // photo stations are the points named by negated photo numbers; a gap in the numbers starts a strip
        string[] name = { "", "a", "-2", "-1", "-3", "b", "-7", "-8" };
        // Index 0 is unused. Names -2, -1 and -3 at indices 2 to 4 and -7, -8 at 6 and 7 are photo
        // stations; a and b are not.
        double[] c = { 0, 5, 20, 10, 30, 6, 70, 80 };
        int[] kt = new int[10], k1 = new int[10], k2 = new int[10];
        string[] np = new string[10];
        double[] e1 = new double[10], e2 = new double[10], e3 = new double[10];
        // 7 is the last index. Sorted by number, stations 1, 2, 3 form strip 1 and, after the gap
        // to 7, stations 7 and 8 form strip 2; kt gives the stations per strip, and k1 and k2 give
        // each strip's first and last entry in np and e1 to e3.
        MiningGeometry.BaseDefine(7, name, c, c, c, out int k, ref kt, ref k1, ref k2, ref np, ref e1, ref e2, ref e3);
        Assert.Equal(2, k);
        Assert.Equal(3, kt[1]);
        Assert.Equal(2, kt[2]);
        Assert.Equal(new[] { "-1", "-2", "-3" }, new[] { np[k1[1]], np[k1[1] + 1], np[k2[1]] });
        // The first station of strip 2 is -7, whose coordinate in c is 70.
        Assert.Equal(70.0, e1[k1[2]]);
        // With no negative names there are no strips, so k is 0.
        MiningGeometry.BaseDefine(2, new[] { "", "a", "b" }, c, c, c, out k, ref kt, ref k1, ref k2, ref np, ref e1, ref e2, ref e3);
        Assert.Equal(0, k);
    }

    // Models and strips, a common point of two models measured with a gross error in the second: the join tags it
    // (its name with the model's suffix) in the models' file coord.fot and gives the strip file its plain name back
    [Fact]
    public void Photogrammetry_ModelsJoin_TagsTheCommonPointWithAGrossError_StripKeepsItsName()
    {
        string dir = Path.Combine(Path.GetTempPath(), "mj" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        try
        {
            var m = new MyClass();
            m.aeroStrip = dir + "/strip.fot"; m.fileAero = dir + "/measure.mea"; m.fstoreCam = dir + "/brcamera.dat";
            m.frelOrient = dir + "/forient.rel"; m.aeroBlock = dir + "/block.geo"; m.fotoAero = dir + "/coord.fot";
            m.fotoStrip = dir + "/fstrip.fot"; m.fileAdd = dir + "/bradd.dat";
            using (var bw = new BinaryWriter(File.Create(m.fstoreCam)))
                foreach (var s in new[] { "1", "0", "Camera", "100.0", "0.0", "0.0", "0", "0" }) bw.Write(s);
            using (var bw = new BinaryWriter(File.Create(m.aeroStrip))) { bw.Write(1); bw.Write(2); bw.Write(0L); }
            // photos 1, 2, 3 600 m apart, 1000 m above a 13 x 3 grid; in the model 2-3 the point g6_0 has 0.5 mm
            // of x-parallax too much (some 8 m in height)
            double[][] o = { new[] { 0.0, 0, 0 }, new[] { 600.0, 0, 0 }, new[] { 1200.0, 0, 0 } };
            double[][] a = { new[] { 0.01, 0, 0.02 }, new[] { -0.015, 0.01, 0.01 }, new[] { 0.005, -0.012, -0.015 } };
            using (var bw = new BinaryWriter(File.Create(m.fileAero)))
                for (int mod = 0; mod < 2; mod++)
                {
                    // Model number, photo numbers, an int 0 and the count 24 of eight columns by
                    // three rows.
                    bw.Write((mod + 1) * 10000L + mod + 2); bw.Write(mod + 1); bw.Write(mod + 2); bw.Write(0); bw.Write(24);
                    for (int ix = 5 * mod; ix <= 7 + 5 * mod; ix++)
                        for (int iy = -1; iy <= 1; iy++)
                        {
                            double[] p = { 100.0 * ix, 250.0 * iy, -1000 + 10 * Math.Sin(ix + iy) };
                            Image(o[mod], a[mod], p, 100, out double xl, out double yl);
                            Image(o[mod + 1], a[mod + 1], p, 100, out double xr, out double yr);
                            // 0.5 image units less x on the right photo. With a photo base of 600
                            // * 100 / 1000 = 60 units, the height moves by about 1000 / 60 * 0.5,
                            // roughly 8.3 m.
                            if (mod == 1 && ix == 6 && iy == 0) xr -= 0.5;
                            bw.Write("g" + ix + "_" + iy); bw.Write(xl); bw.Write(yl); bw.Write(xr); bw.Write(yr);
                        }
                }
            m.RelOrient(out int iCond);
            m.ModelPhoto(out iCond);
            m.ModelsJoin(out iCond);
            Assert.Equal(0, iCond);
            var tagged = new System.Collections.Generic.List<string>();
            using (var br = new BinaryReader(File.OpenRead(m.fotoAero)))
                for (int mod = 0; mod < 2; mod++)
                {
                    br.ReadInt32(); br.ReadInt64();
                    int k = br.ReadInt32();
                    br.ReadDouble(); br.ReadDouble(); br.ReadDouble();
                    for (int i = 0; i < k; i++)
                    {
                        string name = br.ReadString();
                        // Gathers names longer than five characters; these include plain ones such
                        // as g12_-1, so the check below asks only that the tagged name is among
                        // them.
                        if (name.Length > 5) tagged.Add(name);
                        br.ReadDouble(); br.ReadDouble(); br.ReadDouble();
                    }
                }
            // The tagged form of g6_0 in the second model.
            Assert.Contains("g6_02_g6_0", tagged);
            // fstrip.fot holds one strip, three ints, the point count, then name and x, y, z.
            // Every name must be a plain g point or a negative station number such as -1, so no
            // tag is left in the strip.
            using (var br = new BinaryReader(File.OpenRead(m.fotoStrip)))
            {
                Assert.Equal(1, br.ReadInt32());
                br.ReadInt32(); br.ReadInt32(); br.ReadInt32();
                int n = br.ReadInt32();
                for (int i = 0; i < n; i++)
                {
                    Assert.Matches(@"^(g\d+_-?\d|-\d)$", br.ReadString());
                    br.ReadDouble(); br.ReadDouble(); br.ReadDouble();
                }
            }
        }
        finally { Directory.Delete(dir, true); }
    }

    // Block to control on a control of plan points only ("name x y"): the mean height difference is 0, not NaN
    [Fact]
    public void Photogrammetry_BlockToControl_PlanControlOnly_MeanDifferencesAreNumbers()
    {
        string dir = Path.Combine(Path.GetTempPath(), "ml" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        try
        {
            var m = new MyClass();
            m.difControl = dir + "/difcontr.dif";
            using (var bw = new BinaryWriter(File.Create(m.difControl)))
            {
                bw.Write(2);
                // Two points with plan differences 0.02/-0.04 and -0.04/0.02 and height difference
                // 0.
                bw.Write("c1"); bw.Write(0.02); bw.Write(-0.04); bw.Write(0.0);
                bw.Write("c2"); bw.Write(-0.04); bw.Write(0.02); bw.Write(0.0);
            }
            m.LoadControl(2, out int kControl, new string[10], new double[10], new double[10], new double[10],
                out double dx, out double dy, out double dz);
            Assert.Equal(2, kControl);
            // The means are of absolute values: (0.02 + 0.04) / 2 = 0.03 in x and y, where signed
            // means would give -0.01. With no height control, the z mean must be 0.
            Assert.Equal(0.03, dx, 6);
            Assert.Equal(0.03, dy, 6);
            Assert.Equal(0.0, dz);
        }
        finally { Directory.Delete(dir, true); }
    }

    // "Control points": a line whose number does not parse is reported and nothing is stored; the store's six points
    // are selected for the block although the project's control file matches seven, all of them heights only
    [Fact]
    public void Photogrammetry_ControlPoints_BadNumberReported_StoreSetSelectedOverAProjectSetOfHeightsOnly()
    {
        WithProject("948", main =>
        {
            MyClass m = main.myMin;
            WriteStereoData(m.minPath);
            ClickWithFile(main, "StereoInput_Click", m.minPath + "/strip.txt");
            // With the store deleted, the bad input below can be shown to leave no store file.
            File.Delete(m.fstoreGeo);
            // The second line's x, 5000.0x, does not parse; CloseMessageBoxes counts the one
            // warning.
            File.WriteAllLines(m.minPath + "/bad.txt", new[] { "g0_0 5000.0 2750.0 1200.0", "g0_2 5000.0x 3250.0 1200.0" });
            Assert.Equal(1, CloseMessageBoxes(() => ClickWithFile(main, "Control_Click", m.minPath + "/bad.txt")));
            Assert.False(File.Exists(m.fstoreGeo));
            // The project's control file now matches seven measured names (g0_1 to g6_1, the
            // middle row of columns 0 to 6), but with x and y 0 and only heights; the store from
            // control.txt must still be the set chosen.
            using (var bw = new BinaryWriter(File.Create(m.currentGeo)))
            {
                bw.Write(7);
                for (int i = 0; i < 7; i++) { bw.Write("g" + i + "_1"); bw.Write(0.0); bw.Write(0.0); bw.Write(1200.0 + i); }
            }
            ClickWithFile(main, "Control_Click", m.minPath + "/control.txt");
            using (var br = new BinaryReader(File.OpenRead(m.fileGeo)))
            {
                // fileGeo holds the six points of control.txt, starting with g0_0 at x 5000.
                Assert.Equal(6, br.ReadInt32());
                Assert.Equal("g0_0", br.ReadString());
                Assert.Equal(5000.0, br.ReadDouble(), 3);
            }
        });
    }

    [Fact]
    public void PatternEditor_RectangleOnA5x5GridGivesItsBorderPixels()
    {
        int[] ixPix = new int[100], iyPix = new int[100];
        double[] x1 = new double[100], y1 = new double[100], x2 = new double[100], y2 = new double[100];
        // A 5 x 5 pattern in a 600 x 600 area gives 6 grid lines each way and 25 cells; ix1 and
        // iy1 come back for GridPixel.
        MiningGeometry.GridCreate(1, 600, 600, 5, 5, 1, out int kx, ixPix, out int ky, iyPix, out int kPxy,
            x1, y1, x2, y2, out int ix1, out int iy1, out int ix2, out int iy2, 600, 600);
        Assert.Equal(6, kx);
        Assert.Equal(6, ky);
        Assert.Equal(25, kPxy);
        double[] xCell = new double[1000], yCell = new double[1000];
        // GridRectangle gives the cell points of the rectangle on the grid, and GridPixel turns
        // them into pixel columns and rows.
        MiningGeometry.GridRectangle(1, kx, ixPix, ky, iyPix, out int kCell, xCell, yCell);
        int[] ixSqu = new int[1000], iySqu = new int[1000], nColor = new int[1000];
        MiningGeometry.GridPixel(kCell, xCell, yCell, new int[1000], out int kPixel, ixSqu, iySqu, nColor, ix1, iy1);
        var border = new System.Collections.Generic.HashSet<int>();
        for (int i = 1; i <= kPixel; i++)
        {
            // Every pixel must lie on a side: its column or row equals the first pixel's or lies 4
            // further on.
            Assert.True(ixSqu[i] == ixSqu[1] || iySqu[i] == iySqu[1] || ixSqu[i] == ixSqu[1] + 4 || iySqu[i] == iySqu[1] + 4,
                "pixel " + ixSqu[i] + "," + iySqu[i]);
            // 10 * ix + iy is unique while iy stays below 10, so duplicates collapse in the set; a
            // 5 x 5 outline has 5 * 4 - 4 = 16 pixels.
            border.Add(10 * ixSqu[i] + iySqu[i]);
        }
        Assert.Equal(16, border.Count);
    }

    // runs a menu handler whose value dialog a timer confirms as it stands (or with the values typed in)
    static void ClickWithOk(MainMining w, string handler, params string[] values)
    {
        // A Windows Forms timer ticks through the test thread's message loop, so it can act only
        // while the handler runs a modal dialog's loop; 300 ms gives the dialog time to appear.
        var timer = new System.Windows.Forms.Timer { Interval = 300 };
        timer.Tick += (s, e) =>
        {
            // Takes the first open form other than the main window that has an AcceptButton, which
            // is the value dialog.
            foreach (System.Windows.Forms.Form f in System.Windows.Forms.Application.OpenForms)
                if (f != w && f.AcceptButton is System.Windows.Forms.Button ok)
                {
                    // The timer is stopped before clicking, so it never answers a later dialog.
                    timer.Stop();
                    // Only the form's top-level text boxes, in Controls order, take the values,
                    // starting from the first.
                    var boxes = f.Controls.OfType<System.Windows.Forms.TextBox>().ToArray();
                    for (int i = 0; i < values.Length; i++) boxes[i].Text = values[i];
                    ok.PerformClick();
                    return;
                }
        };
        timer.Start();
        // The handler opens its dialog and blocks until the timer presses OK; if no dialog
        // appears, the tick finds nothing and the timer is disposed.
        Click(w, handler);
        timer.Dispose();
    }

    // runs a menu handler whose OpenFileDialog a timer answers: the file name typed in, Open pressed
    static void ClickWithFile(MainMining w, string handler, string file)
    {
        var timer = new System.Windows.Forms.Timer { Interval = 500 };
        timer.Tick += (s, e) =>
        {
            foreach (System.Windows.Forms.Form f in System.Windows.Forms.Application.OpenForms)
            {
                if (f == w) continue;
                // Collects the form's whole control tree with an explicit stack, since the file
                // name box may sit inside nested containers.
                var all = new System.Collections.Generic.List<System.Windows.Forms.Control>();
                var todo = new System.Collections.Generic.Stack<System.Windows.Forms.Control>();
                todo.Push(f);
                while (todo.Count > 0)
                {
                    var c = todo.Pop();
                    all.Add(c);
                    foreach (System.Windows.Forms.Control d in c.Controls) todo.Push(d);
                }
                // The file name box is an exact ComboBox (subclasses excluded) whose text does not
                // begin with "All files", which sets it apart from the file type box; Open is
                // matched with its & mnemonic removed.
                var name = all.Find(c => c.GetType() == typeof(System.Windows.Forms.ComboBox) && !c.Text.StartsWith("All files"));
                var open = all.Find(c => c is System.Windows.Forms.Button && c.Text.Replace("&", "") == "Open");
                // A form lacking either control is skipped, so other open forms are passed over.
                if (name == null || open == null) continue;
                timer.Stop();
                // The file name is typed and Open pressed, so the dialog returns that file to the
                // handler.
                name.Text = file;
                ((System.Windows.Forms.Button)open).PerformClick();
                return;
            }
        };
        timer.Start();
        Click(w, handler);
        timer.Dispose();
    }

    // main window of a temp project in which the traverse A-P1-C (control A, B, C) has been computed from field data
    static MainMining TraverseWindow(out string dir, string[] field = null)
    {
        var w = TempWindow(out dir);
        MyClass m = w.myMin;
        // 22 traverse file fields, public on MyClass, are set by name through reflection so each
        // lands in dir under its own field name.
        foreach (var f in new[] { "fileSource", "fgeoGeo", "fileLine", "fileDifer", "fileNode", "fileForm", "flineTopo",
            "ferrorNode", "fgeoPoly", "filePoints", "flineLine", "faddFile", "flineFile", "fDoubtful", "fpointFile",
            "fileCheck", "fileInscr", "ftahPoint", "fGeoInscr", "fGeoAll", "finitPnt", "finitVertex" })
            typeof(MyClass).GetField(f).SetValue(m, dir + "/" + f);
        // angles in degrees.minutes seconds, left and right face
        File.WriteAllLines(dir + "/trav.txt", field ?? new[] {
            "A 1000.000 1000.000 100.000", "B 1100.000 1000.000 100.000", "C 1100.000 1100.000 100.000",
            "A 1.5", "B L 100.000 0.0000 0.0000 1.5", "B R 100.000 180.0000 180.0000 1.5",
            "P1 L 100.000 90.0000 0.0000 1.5", "P1 R 100.000 270.0000 180.0000 1.5",
            "P1 1.5", "A L 100.000 270.0000 0.0000 1.5", "A R 100.000 90.0000 180.0000 1.5",
            "C L 100.000 0.0000 0.0000 1.5", "C R 100.000 180.0000 180.0000 1.5",
            "C 1.5", "P1 L 100.000 180.0000 0.0000 1.5", "P1 R 100.000 0.0000 180.0000 1.5",
            "B L 100.000 270.0000 0.0000 1.5", "B R 100.000 90.0000 180.0000 1.5" });
        // Lines are a control point "name x y z", a station "name instrument-height", or an
        // observation "target face distance horizontal vertical signal-height". In the default
        // field, A sees B and P1, P1 sees A and C, and C sees P1 and B.
        ClickWithFile(w, "Traverse_Click", dir + "/trav.txt");
        return w;
    }

    [Fact]
    public void Traverse_FromFieldMeasurements_ComputesTheUnknownStation()
    {
        var w = TraverseWindow(out string dir);
        try
        {
            using (var br = new BinaryReader(File.OpenRead(w.myMin.flineFile)))
            {
                // flineFile holds the traverse count 1, an int, the point count, then name, x, y,
                // z per point; P1 must come out at (1000, 1100).
                Assert.Equal(1, br.ReadInt32());
                br.ReadInt32();
                int n = br.ReadInt32();
                bool found = false;
                for (int i = 0; i < n; i++)
                {
                    string name = br.ReadString();
                    double x = br.ReadDouble(), y = br.ReadDouble();
                    br.ReadDouble();
                    if (name != "P1") continue;
                    found = true;
                    Assert.Equal(1000.0, x, 3);
                    Assert.Equal(1100.0, y, 3);
                }
                Assert.True(found);
            }
        }
        finally { w.Dispose(); Directory.Delete(dir, true); }
    }

    // traverse B-A-P1-P2-C-D (B, A, C, D control): legs of 100, 100 and 250 m (the last plus dLeg) rising 1, 2, -1 m
    // by the signal heights; without C and D an open traverse ending at P2
    static string[] TraverseField(double dLeg, bool closed)
    {
        // The last leg's length is 250 plus dLeg, with three decimals and a decimal point: 250.050
        // for dLeg 0.05.
        string d = (250 + dLeg).ToString("F3", System.Globalization.CultureInfo.InvariantCulture);
        // Heights: from A (100 m) with instrument 1.5 to P1's signal 0.5 gives 100 + 1.5 - 0.5 =
        // 101 m. From P1 with 2.5 to P2's 0.5 gives 103 m, and from P2 with 1.5 to C's 2.5 gives
        // 102 m, C's own height.
        var s = new System.Collections.Generic.List<string> { "A 1000.000 1000.000 100.000", "B 900.000 1000.000 100.000",
            "C 1100.000 1350.000 102.000", "D 1200.000 1350.000 102.000",
            "A 1.5", "B L 100.000 180.0000 0.0000 1.5", "B R 100.000 0.0000 180.0000 1.5",
            "P1 L 100.000 90.0000 0.0000 0.5", "P1 R 100.000 270.0000 180.0000 0.5",
            "P1 2.5", "A L 100.000 270.0000 0.0000 3.5", "A R 100.000 90.0000 180.0000 3.5",
            "P2 L 100.000 0.0000 0.0000 0.5", "P2 R 100.000 180.0000 180.0000 0.5",
            "P2 1.5", "P1 L 100.000 180.0000 0.0000 3.5", "P1 R 100.000 0.0000 180.0000 3.5" };
        // Only the closed variant measures P2-C and sets up at C towards D; without these lines
        // the traverse ends at P2.
        if (closed)
            s.AddRange(new[] { "C L " + d + " 90.0000 0.0000 2.5", "C R " + d + " 270.0000 180.0000 2.5",
                "C 1.5", "P2 L " + d + " 270.0000 0.0000 0.5", "P2 R " + d + " 90.0000 180.0000 0.5",
                "D L 100.000 0.0000 0.0000 1.5", "D R 100.000 180.0000 180.0000 1.5" });
        return s.ToArray();
    }

    // fline.add, the traverse as the menu shows it: name -> x, y, z
    static System.Collections.Generic.Dictionary<string, double[]> TraversePoints(MainMining w)
    {
        var p = new System.Collections.Generic.Dictionary<string, double[]>();
        // Records are read until the traverse count runs out; a name that repeats keeps the last
        // coordinates read.
        using (var br = new BinaryReader(File.OpenRead(w.myMin.flineFile)))
            for (int k = br.ReadInt32(); k > 0; k--)
            {
                br.ReadInt32();
                for (int n = br.ReadInt32(); n > 0; n--) p[br.ReadString()] = new[] { br.ReadDouble(), br.ReadDouble(), br.ReadDouble() };
            }
        return p;
    }

    [Fact]
    public void Traverse_StationsCarryTheirHeights_IntoThePointsMeasuredFromThem()
    {
        var w = TraverseWindow(out string dir, TraverseField(0, true));
        try
        {
            var p = TraversePoints(w);
            // P1 at 101 m and P2 at 103 m, each carried from the station before it by instrument
            // and signal heights.
            Assert.Equal(101.0, p["P1"][2], 3);
            Assert.Equal(103.0, p["P2"][2], 3);
            // q1 from P1 (instrument 1.5, signal 0.5): 1 m above P1
            File.WriteAllLines(dir + "/pts.txt", new[] { "P1 1.5 A 270.0000", "q1 10.000 0.0000 0.0000 0.5" });
            // Station P1, instrument 1.5, is oriented on A at reading 270; q1 is 10 m away with
            // signal 0.5.
            ClickWithFile(w, "AllPoints_Click", dir + "/pts.txt");
            var m = new MyClass();
            m.PointLoad(w.myMin.finitPnt, dir + "/h.pnt");
            // PointZ is indexed from 0: q1 is 101 + 1.5 - 0.5 = 102 m.
            Assert.Equal(102.0, m.PointZ[0], 3);
            // The first window and folder are disposed here so w and dir can take the open
            // traverse's window, which the finally block then cleans up.
            w.Dispose();
            Directory.Delete(dir, true);
            // open traverse: its last station too
            w = TraverseWindow(out dir, TraverseField(0, false));
            // In the open traverse, its last station P2 still gets 103 m.
            Assert.Equal(103.0, TraversePoints(w)["P2"][2], 3);
        }
        finally { w.Dispose(); Directory.Delete(dir, true); }
    }

    [Fact]
    public void Traverse_SingleBetweenControlPoints_IsAdjustedToThem()
    {
        // 5 cm too long a last leg: C is kept where it is given, the misclosure is reported in ferror.nod
        var w = TraverseWindow(out string dir, TraverseField(0.05, true));
        try
        {
            // C stays at its given coordinates despite the extra 5 cm; the misclosure goes into
            // ferrorNode instead.
            var c = TraversePoints(w)["C"];
            Assert.Equal(new[] { 1100.0, 1350.0, 102.0 }, c);
            using (var br = new BinaryReader(File.OpenRead(w.myMin.ferrorNode)))
            {
                // ferrorNode holds three ints, the node name, a double, then the misclosure of
                // 0.05 m.
                br.ReadInt32(); br.ReadInt32(); br.ReadInt32();
                Assert.Equal("C", br.ReadString());
                br.ReadDouble();
                Assert.Equal(0.05, br.ReadDouble(), 3);
            }
        }
        finally { w.Dispose(); Directory.Delete(dir, true); }
    }

    [Fact]
    public void AllPoints_FromTheTraverseStations_BecomeTheSurveysPoints()
    {
        var w = TraverseWindow(out string dir);
        try
        {
            // station P1 oriented on A (reading 270 = its azimuth); q1 10 m at azimuth 0, q2 20 m at 90, 1 m higher
            File.WriteAllLines(dir + "/pts.txt", new[] { "P1 1.5 A 270.0000", "q1 10.000 0.0000 0.0000 1.5",
                "q2 20.025 90.0000 2.5156 1.5" });
            // AllPoints_Click reads pts.txt through its file dialog and writes the measured points
            // to finitPnt.
            ClickWithFile(w, "AllPoints_Click", dir + "/pts.txt");
            var m = new MyClass();
            m.PointLoad(w.myMin.finitPnt, dir + "/h.pnt");
            // kPntPlus 1 is the last index of the two points q1 and q2.
            Assert.Equal(1, m.kPntPlus);
            Assert.Equal("q1", m.namePnt[0]);
            // Readings count from +x towards +y: P1 to A runs along -y, azimuth 270, equal to its
            // reading. So reading 0 puts q1 10 m along +x from P1 (1000, 1100), at (1010, 1100).
            Assert.Equal(1010.0, m.PointX[0], 3);
            Assert.Equal(1100.0, m.PointY[0], 3);
            // q2 is at reading 90, along +y. 20.025 m at the vertical 2.5156, read as 2°51'56"
            // (about 2.866°), gives about 20.000 m across and 1.00 m up: (1000, 1120), 1 m above
            // q1 with equal instrument and signal heights.
            Assert.Equal(1000.0, m.PointX[1], 2);
            Assert.Equal(1120.0, m.PointY[1], 2);
            Assert.Equal(1.0, m.PointZ[1] - m.PointZ[0], 2);
        }
        finally { w.Dispose(); Directory.Delete(dir, true); }
    }

    [Fact]
    public void Heights_SortedByY_RepeatedPointDropped()
    {
        var w = TempWindow(out string dir);
        try
        {
            // 3 is the last index of four records; d lies 1 cm from b in x with the same y.
            using (var bw = new BinaryWriter(File.Create(w.myMin.finitHeight)))
            {
                bw.Write(3);
                foreach (var p in new[] { ("a", 0.0, 30.0, 5.0), ("b", 0.0, 10.0, 6.0), ("c", 0.0, 20.0, 7.0), ("d", 0.01, 10.0, 6.01) })
                { bw.Write(p.Item1); bw.Write(p.Item2); bw.Write(p.Item3); bw.Write(p.Item4); }
            }
            // Heights_Click sorts the heights file by y and drops the repeated point, rewriting
            // finitHeight.
            Click(w, "Heights_Click");
            var m = new MyClass();
            m.PointHeight(w.myMin.finitHeight);
            // Three points remain, last index 2, in order of y: b (10), c (20), a (30).
            Assert.Equal(2, m.kHeight);
            Assert.Equal(new[] { "b", "c", "a" }, new[] { m.nameHeig[0], m.nameHeig[1], m.nameHeig[2] });
        }
        finally { w.Dispose(); Directory.Delete(dir, true); }
    }

    [Fact]
    public void MiningLines_ByPointNames_KeptForTheSurvey()
    {
        var w = TempWindow(out string dir);
        try
        {
            MyClass m = w.myMin;
            // This test also needs finitPnt and finitVertex in dir, which TempWindow does not
            // move.
            m.finitPnt = dir + "/fInitPnt.pnt"; m.finitVertex = dir + "/finitVertex.pnt";
            // Only the points file is used; the line file goes to a name nothing reads.
            WriteSurvey(m.finitPnt, dir + "/unused.lin");
            File.WriteAllLines(dir + "/lines.txt", new[] { "1", "1 2 3", "2", "4 5 1" });
            ClickWithFile(w, "LinesMining_Click", dir + "/lines.txt");
            var r = new MyClass();
            r.LineLoad(m.finitLine);
            Assert.Equal(2, r.kLine);
            Assert.Equal(1, r.nLineCode[1]);
            Assert.Equal(0.0, r.rRadLine[1]);
            Assert.Equal(1.0, r.rRadLine[2]);
            Assert.Equal(2080.0, r.LineY[r.LineEnd[1]]);
            Assert.Equal(1050.0, r.LineX[r.LineStart[2] + 1]);
        }
        finally { w.Dispose(); Directory.Delete(dir, true); }
    }

    [Fact]
    public void CopiedFaults_TriangleFilletAndMinutesSecondsSplit()
    {
        // 3-4-5 triangle on the base (0,0)-(3,0): the point (3,4) lies 5 from the first end, 4 from the second
        MiningGeometry.LinearResect(1, 0, 0, 3, 0, 5, 4, out double xp, out double yp);
        // 5 from (0, 0) and 4 from (3, 0): 3² + 4² = 25 and 0² + 4² = 16.
        Assert.Equal(3.0, xp, 6); Assert.Equal(4.0, yp, 6);

        double[] xa = new double[3000], ya = new double[3000], xt = new double[10], yt = new double[10];
        // crossing lines, given in either direction: the longer parts are kept and rounded off at the corner
        foreach (var l in new[] { new double[] { 100, 120, 100, 95, 95, 100, 120, 100 }, new double[] { 100, 95, 100, 120, 120, 100, 95, 100 } })
        {
            // Both lines pass (100, 100): one along x = 100 from y 120 to 95, the other along y =
            // 100 from x 95 to 120. Given in both directions, the parts towards 120 are kept.
            MiningGeometry.Fillet(1, l[0], l[1], l[2], l[3], l[4], l[5], l[6], l[7], 0, 5, out double r, out double xc, out double yc,
                out int kt, ref xa, ref ya, ref xt, ref yt);
            // Radius 5 in that corner gives the centre (105, 105) and the tangent points (100,
            // 105) and (105, 100) on the kept parts.
            Assert.Equal(5.0, r, 6); Assert.Equal(105.0, xc, 5); Assert.Equal(105.0, yc, 5);
            Assert.Equal(100.0, xt[0], 5); Assert.Equal(105.0, yt[0], 5); Assert.Equal(105.0, xt[2], 5); Assert.Equal(100.0, yt[2], 5);
        }
        // lines stopping short of the corner, both far ends 20 m away: the corner cut gets radius 5
        MiningGeometry.Fillet(1, 100, 120, 100, 103, 103, 100, 120, 100, 0, 5, out double rc, out double xr, out double yr,
            out int kc, ref xa, ref ya, ref xt, ref yt);
        // Lines ending 3 m short of the corner still give the same centre and radius.
        Assert.Equal(5.0, rc, 6); Assert.Equal(105.0, xr, 5); Assert.Equal(105.0, yr, 5);
        // one line runs past the corner, the other stops 3 m short; both far ends 20 m away
        MiningGeometry.Fillet(1, 100, 95, 100, 120, 103, 100, 120, 100, 0, 5, out rc, out xr, out yr, out kc, ref xa, ref ya, ref xt, ref yt);
        // yt[0] of 105 is again the tangent point on the line along x = 100.
        Assert.Equal(5.0, rc, 6); Assert.Equal(105.0, xr, 5); Assert.Equal(105.0, yr, 5); Assert.Equal(105.0, yt[0], 5);

        // 45.3 is 45 deg 30 min
        double rad = 0;
        new MyClass().GradToRad(45.3, ref rad);
        // 45.3 is 45°30', which is 45.5°. The expected value takes pi as 3.1415926; at nine
        // decimals, its difference from Math.PI (about 1.4e-8 rad here) would show.
        Assert.Equal(45.5 * 3.1415926 / 180, rad, 9);
    }

    // one pattern record (SelItemLine / SelItemPoly / SelItemProf layout): a 3 x 3 block of pixels in colour c
    static void WriteItem(string f, int c)
    {
        using (var bw = new BinaryWriter(File.Create(f)))
        {
            // Name "1", int 0, two zero doubles, width and height 3, pixel count 9, then column,
            // row and colour for each pixel.
            bw.Write("1"); bw.Write(0); bw.Write(0.0); bw.Write(0.0); bw.Write(3); bw.Write(3); bw.Write(9);
            for (int i = 1; i <= 3; i++) for (int j = 1; j <= 3; j++) { bw.Write(i); bw.Write(j); bw.Write(c); }
        }
    }

    // one point symbol record (SelSymbPnt layout): user number n, name, 5 x 5 cell, a 3 x 3 block in colour c
    static void WritePointSymbol(BinaryWriter bw, int n, string name, int c)
    {
        // Record: the number as text, an int 0, the user number, the name, two zero doubles, a 5 x
        // 5 cell, an int 0 and the pixel count 9.
        bw.Write(n.ToString()); bw.Write(0); bw.Write(n); bw.Write(name); bw.Write(0.0); bw.Write(0.0); bw.Write(5); bw.Write(5); bw.Write(0);
        bw.Write(9);
        // Pixels at columns and rows 2 to 4 put the block in the middle of the 5 x 5 cell.
        for (int i = 2; i <= 4; i++) for (int j = 2; j <= 4; j++) { bw.Write(i); bw.Write(j); bw.Write(c); }
    }

    static System.Drawing.Bitmap Paint(Action<System.Windows.Forms.PaintEventArgs> draw)
    {
        // Drawing goes into a white 600 x 300 bitmap through PaintEventArgs built on its Graphics;
        // the Graphics is disposed before the bitmap is returned for pixel checks.
        var bmp = new System.Drawing.Bitmap(600, 300);
        using (var g = System.Drawing.Graphics.FromImage(bmp))
        {
            g.Clear(System.Drawing.Color.White);
            draw(new System.Windows.Forms.PaintEventArgs(g, new System.Drawing.Rectangle(0, 0, 600, 300)));
        }
        return bmp;
    }

    [Fact]
    public void Legends_EachLibraryDrawsItsSymbolsInTheirCells()
    {
        string dir = Path.Combine(Path.GetTempPath(), "mg" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        try
        {
            var m = new MyClass();
            // SetColour fills the brush and pen tables; in these checks, colour 2 draws red, 3
            // green, 4 blue and 7 yellow.
            MiningGeometry.SetColour(m.brColor, m.pnColor);
            int[] nRect = new int[100], ixp = new int[100], iyp = new int[100], nClr = new int[100];
            double[] xRect = new double[100], yRect = new double[100];
            int kRect, idx, idy;
            // point symbols: user number 1 in red; cell 1 at (5, 15), symbol at (5 + idx / 2, 15 + (idy - 5) / 2 - 3)
            using (var bw = new BinaryWriter(File.Create(dir + "/s.pnt"))) WritePointSymbol(bw, 1, "Red", 2);
            // PointSymbLoad lists the symbols with record numbers, user numbers and heights.
            // RectCoord then lays them out in cells of the 600 x 300 window and returns the cell
            // sizes idx and idy.
            m.PointSymbLoad(dir + "/s.pnt", out int kSymbPnt, m.numRec, m.numbUser, m.heiSymb);
            Assert.Equal(1, kSymbPnt);
            m.RectCoord(600, 300, kSymbPnt, m.heiSymb, out kRect, nRect, xRect, yRect, out idx, out idy);
            Assert.Equal(1, kRect);
            var bmp = Paint(e => m.SymbPntDraw(e, dir + "/s.pnt", 1, nRect, xRect, yRect, idx, idy, kSymbPnt, m.numRec, m.numbUser,
                ixp, iyp, nClr, m.brColor));
            // The symbol's cell starts at (5 + idx / 2, 15 + (idy - 5) / 2 - 3) with integer
            // division. Adding 3 lands on the middle pixel of the 3 x 3 block; 3 more lands
            // outside it, on white.
            int xs = 5 + idx / 2 + 3, ys = 15 + (idy - 5) / 2 - 3 + 3;
            Assert.Equal(System.Drawing.Color.Red.ToArgb(), bmp.GetPixel(xs, ys).ToArgb());
            Assert.Equal(System.Drawing.Color.White.ToArgb(), bmp.GetPixel(xs + 3, ys).ToArgb());

            // line symbol: a solid green line from 5 + 35 to 5 + 115 across the middle of the cell
            m.nBaseSymb[1] = 1; m.nColLine[1] = 3; m.iWidth1[1] = 1; m.iStyle1[1] = 1; m.nItem[1] = 0; m.n2Sign[1] = 1;
            // Line symbol 1 on base 1 in colour 3, width 1, solid style, without item.
            m.RectLineSign(600, 300, 1, 18, out kRect, nRect, xRect, yRect, out idx, out idy);
            bmp = Paint(e => m.SymbLineDraw(e, dir + "/i.lin", kRect, nRect, xRect, yRect, idx, idy, 1, m.n2Sign, m.nBaseSymb,
                m.nColLine, m.iWidth1, m.iWidth2, m.iStyle1, m.iStyle2, m.nItem, m.itemLoc, m.iDensity, nClr, ixp, iyp, m.brColor, m.pnColor));
            // x 80 lies on the line drawn from 40 to 120, at the row's middle height.
            Assert.Equal(System.Drawing.Color.Green.ToArgb(), bmp.GetPixel(80, 18 + idy / 2).ToArgb());

            // polygon and profile symbols: a yellow background 25 wide at 5 + 40 with the blue item pattern in its middle
            WriteItem(dir + "/i.pol", 4);
            // One-entry tables used from index 1: symbol 1 with sign 1, background 7, item 1 and
            // no single symbol.
            int[] sign2 = { 0, 1 }, back = { 0, 7 }, item = { 0, 1 }, one = { 0, 0 };
            m.RectPolySign(600, 300, 1, 30, out kRect, nRect, xRect, yRect, out idx, out idy);
            bmp = Paint(e => m.SymbPolyDraw(e, dir + "/i.pol", kRect, nRect, xRect, yRect, idx, idy, 1, sign2, back, item, one,
                ixp, iyp, nClr, m.brColor, m.pnColor));
            // (47, 32) lies in the yellow background, and (58, 45) in the blue 3 x 3 pattern taken
            // from i.pol.
            Assert.Equal(System.Drawing.Color.Yellow.ToArgb(), bmp.GetPixel(47, 32).ToArgb());
            Assert.Equal(System.Drawing.Color.Blue.ToArgb(), bmp.GetPixel(45 + 11 + 2, 30 + 13 + 2).ToArgb());
            m.RectProfSign(600, 300, 1, 30, out kRect, nRect, xRect, yRect, out idx, out idy);
            bmp = Paint(e => m.SymbProfDraw(e, dir + "/i.pol", kRect, nRect, xRect, yRect, idx, idy, 1, sign2, back, item,
                new double[2], ixp, iyp, nClr, m.brColor, m.pnColor));
            Assert.Equal(System.Drawing.Color.Yellow.ToArgb(), bmp.GetPixel(47, 32).ToArgb());
            Assert.Equal(System.Drawing.Color.Blue.ToArgb(), bmp.GetPixel(45 + 11 + 2, 30 + 13 + 2).ToArgb());
        }
        finally { Directory.Delete(dir, true); }
    }

    [Fact]
    public void PatternEditor_ShapesOnA7x7GridGiveTheirPixels_PixelErased_GridDrawn()
    {
        int[] ixPix = new int[100], iyPix = new int[100];
        double[] x1 = new double[100], y1 = new double[100], x2 = new double[100], y2 = new double[100];
        MiningGeometry.GridCreate(1, 600, 600, 7, 7, 1, out int kx, ixPix, out int ky, iyPix, out int kPxy,
            x1, y1, x2, y2, out int ix1, out int iy1, out int ix2, out int iy2, 600, 600);
        double[] xCell = new double[3000], yCell = new double[3000], xe = new double[3000], ye = new double[3000], xr = new double[3000], yr = new double[3000];
        int[] ixSqu = new int[3000], iySqu = new int[3000], nColor = new int[3000], numCol = new int[3000];
        Func<int, string> picture = kCell =>
        {
            MiningGeometry.GridPixel(kCell, xCell, yCell, numCol, out int kPixel, ixSqu, iySqu, nColor, ix1, iy1);
            // Each row is 7 characters and a '/', 8 per row, so pixel (ix, iy) maps to 8 * iy +
            // ix.
            var g = new char[7 * 8];
            for (int i = 0; i < g.Length; i++) g[i] = i % 8 == 7 ? '/' : '.';
            for (int i = 1; i <= kPixel; i++) g[8 * iySqu[i] + ixSqu[i]] = '#';
            return new string(g);
        };
        int kc, ke, ic;
        // one point: the pixel under it
        MiningGeometry.GridPoint(kPxy, x1, y1, x2, y2, 0.5 * (ixPix[3] + ixPix[4]), 0.5 * (iyPix[2] + iyPix[3]), out kc, xCell, yCell);
        Assert.Equal("......./..#..../......./......./......./......./......./", picture(kc));
        MiningGeometry.GridEllipse(1, kx, ixPix, ky, iyPix, kPxy, x1, y1, x2, y2, out kc, xCell, yCell, out ke, xe, ye, xr, yr, out ic);
        Assert.Equal(".#####./.#...#./##...##/#.....#/##...##/.#...#./.#####./", picture(kc));
        // the pixel pressed at the top of the ellipse is erased again
        MiningGeometry.GridChange(ref kc, ref xCell, ref yCell, ref numCol, 0.5 * (ixPix[4] + ixPix[5]), 0.5 * (iyPix[1] + iyPix[2]), new int[3000], out ic);
        // The press lies in pixel column 3, row 0, which is set, so it is cleared: the top row
        // becomes .##.##. and ic is positive.
        Assert.True(ic > 0);
        Assert.Equal(".##.##./.#...#./##...##/#.....#/##...##/.#...#./.#####./", picture(kc));
        MiningGeometry.GridArc(1, kx, ixPix, ky, iyPix, kPxy, x1, y1, x2, y2, out kc, xCell, yCell, out ke, xe, ye, xr, yr, out ic);
        Assert.Equal(".###.../.#...../##...../#....../##...../.#...../.###.../", picture(kc));
        MiningGeometry.GridTriangle(5, kx, ixPix, ky, iyPix, kPxy, x1, y1, x2, y2, out kc, xCell, yCell, out ke, xe, ye, xr, yr, out ic);
        Assert.Equal("#######/##...##/.#...#./.##.##./..#.#../..###../...#.../", picture(kc));
        MiningGeometry.GridTriangle(8, kx, ixPix, ky, iyPix, kPxy, x1, y1, x2, y2, out kc, xCell, yCell, out ke, xe, ye, xr, yr, out ic);
        Assert.Equal("...#.../..###../..###../.#####./.#####./#######/#######/", picture(kc));
        MiningGeometry.GridHexagon(2, kx, ixPix, ky, iyPix, kPxy, x1, y1, x2, y2, out kc, xCell, yCell, out ke, xe, ye, xr, yr, out ic);
        Assert.Equal("..###../.#####./#######/#######/#######/.#####./..###../", picture(kc));

        // the composite shapes on a 9 x 9 grid: two concentric circles, a circle in a triangle
        MiningGeometry.GridCreate(1, 600, 600, 9, 9, 1, out int kx9, ixPix, out int ky9, iyPix, out int kPxy9,
            x1, y1, x2, y2, out ix1, out iy1, out ix2, out iy2, 600, 600);
        double[] xd = new double[3000], yd = new double[3000];
        Func<int, string> picture9 = kCell =>
        {
            MiningGeometry.GridPixel(kCell, xCell, yCell, numCol, out int kPixel, ixSqu, iySqu, nColor, ix1, iy1);
            var g = new char[9 * 10];
            // Rows are 9 characters and a '/', index 10 * iy + ix.
            for (int i = 0; i < g.Length; i++) g[i] = i % 10 == 9 ? '/' : '.';
            for (int i = 1; i <= kPixel; i++) g[10 * iySqu[i] + ixSqu[i]] = '#';
            return new string(g);
        };
        // The two composite shapes need the 9 x 9 grid; it is made 7 x 7 again afterwards for
        // GridDraw.
        MiningGeometry.ConcentricCircle(kx9, ixPix, ky9, iyPix, kPxy9, x1, y1, x2, y2, out kc, xCell, yCell, out ke, xe, ye, xr, yr, xd, yd, out ic);
        Assert.Equal("..#####../.##...##./.#.###.#./####.####/#.#...#.#/####.####/.#.###.#./.##...##./..#####../", picture9(kc));
        MiningGeometry.TriangleCircle(kx9, ixPix, ky9, iyPix, kPxy9, x1, y1, x2, y2, out kc, xCell, yCell, out ke, xe, ye, xr, yr, xd, yd, out ic);
        Assert.Equal("....#..../...###.../...#.#.../..##.##../..#####../.##...##./.##...##./#########/#########/", picture9(kc));
        MiningGeometry.GridCreate(1, 600, 600, 7, 7, 1, out kx, ixPix, out ky, iyPix, out kPxy,
            x1, y1, x2, y2, out ix1, out iy1, out ix2, out iy2, 600, 600);

        // the grid: gray lines on the pixel borders, nothing inside a pixel
        var bmp = new System.Drawing.Bitmap(600, 600);
        using (var g = System.Drawing.Graphics.FromImage(bmp))
        {
            g.Clear(System.Drawing.Color.White);
            MiningGeometry.GridDraw(new System.Windows.Forms.PaintEventArgs(g, new System.Drawing.Rectangle(0, 0, 600, 600)), kx, ixPix, ky, iyPix);
        }
        // ixPix[3] is a vertical grid line and iyPix[7] a horizontal one, both gray. A point 3
        // pixels inside a cell stays white, and so does one 3 pixels right of the last line
        // ixPix[kx], so nothing is drawn beyond the grid.
        Assert.Equal(System.Drawing.Color.Gray.ToArgb(), bmp.GetPixel(ixPix[3], iyPix[2] + 3).ToArgb());
        Assert.Equal(System.Drawing.Color.Gray.ToArgb(), bmp.GetPixel(ixPix[3] + 3, iyPix[7]).ToArgb());
        Assert.Equal(System.Drawing.Color.White.ToArgb(), bmp.GetPixel(ixPix[3] + 3, iyPix[2] + 3).ToArgb());
        Assert.Equal(System.Drawing.Color.White.ToArgb(), bmp.GetPixel(ixPix[kx] + 3, iyPix[2] + 3).ToArgb());
    }

    [Fact]
    public void PointSymbolLibrary_RenumberedCopiedAndLastDeleted()
    {
        string dir = Path.Combine(Path.GetTempPath(), "mq" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        try
        {
            string fPix = dir + "/brpix.pnt", fSymb = dir + "/brsymb.pnt";
            using (var bw = new BinaryWriter(File.Create(fPix)))
            {
                WritePointSymbol(bw, 1, "Red", 2);
                WritePointSymbol(bw, 2, "Blue", 4);
                // A text symbol record whose user number 3, description Letter and height 12 are
                // read back below; SymbolSelect reports it with iLong 1.
                bw.Write("3"); bw.Write(1); bw.Write(12); bw.Write(2); bw.Write("W"); bw.Write(3); bw.Write("Letter");
                bw.Write(0.0); bw.Write(0.0); bw.Write(0); bw.Write(12);
            }
            // the second symbol gets user number 7 and a new name; the text symbol keeps its own
            MiningGeometry.SymbolUpdate(fSymb, fPix, 3, 2, "", 0, 7, "Well");
            // SymbolUpdate built fSymb from fPix for 3 symbols, giving symbol 2 user number 7 and
            // the name Well.
            MiningGeometry.SymbolSelect(fSymb, 2, out string sOrder, out string sUser, out string sDescript, out int iLong);
            Assert.Equal(new[] { "2", "7", "Well" }, new[] { sOrder, sUser, sDescript });
            Assert.Equal(0, iLong);
            MiningGeometry.SymbolSelect(fSymb, 3, out sOrder, out sUser, out sDescript, out iLong);
            Assert.Equal(new[] { "3", "3", "Letter" }, new[] { sOrder, sUser, sDescript });
            Assert.Equal(1, iLong);

            MiningGeometry.PointSymbolCopy(fSymb, dir + "/copy.pnt");
            var m = new MyClass();
            m.PointSymbLoad(dir + "/copy.pnt", out int kSymb, m.numRec, m.numbUser, m.heiSymb);
            Assert.Equal(3, kSymb);
            Assert.Equal(new[] { 1, 7, 3 }, new[] { m.numbUser[1], m.numbUser[2], m.numbUser[3] });
            Assert.Equal(12, m.heiSymb[3]);
            int[] ixp = new int[20], iyp = new int[20], nClr = new int[20];
            // SelSymbPnt finds the symbol by user number 7 and returns its nine pixels; the last
            // one has colour 4, the blue symbol's.
            MiningGeometry.SelSymbPnt(dir + "/copy.pnt", 7, kSymb, m.numRec, m.numbUser, out int il, out int iWid, out int iHei,
                out string sDscr, out int kPix, ixp, iyp, nClr, out string sTxt, out int mClr);
            Assert.Equal(9, kPix);
            Assert.Equal(4, nClr[9]);

            // the last symbol dropped: the library keeps the first two from the pixel file
            int k = 3;
            // LastDelete drops the last symbol and rebuilds the library from the pixel file, so
            // symbol 2 has user number 2 again, not 7.
            MiningGeometry.LastDelete(fSymb, fPix, ref k);
            Assert.Equal(2, k);
            m.PointSymbLoad(fSymb, out kSymb, m.numRec, m.numbUser, m.heiSymb);
            Assert.Equal(2, kSymb);
            Assert.Equal(2, m.numbUser[2]);
            k = 1;
            // Deleting the only symbol leaves k at 0 and no library file.
            MiningGeometry.LastDelete(fSymb, fPix, ref k);
            Assert.Equal(0, k);
            Assert.False(File.Exists(fSymb));
        }
        finally { Directory.Delete(dir, true); }
    }

    [Fact]
    public void LegendRows_ScrolledUpAndDownByOneRow()
    {
        var m = new MyClass();
        int[] nRect = new int[20], hSymb = new int[20];
        double[] xRect = new double[20], yRect = new double[20];
        for (int i = 1; i <= 10; i++) hSymb[i] = 5;
        // ten symbols, four a row: rows at 15, 45, 75
        m.RectCoord(600, 300, 10, hSymb, out int kRect, nRect, xRect, yRect, out int idx, out int idy);
        // Four symbols per row, rows 30 apart from 15: symbols 1 to 4 at 15, 5 to 8 at 45, 9 and
        // 10 at 75.
        Assert.Equal(10, kRect);
        Assert.Equal(new[] { 15.0, 15.0, 45.0, 75.0, 75.0 }, new[] { yRect[1], yRect[4], yRect[5], yRect[9], yRect[10] });
        // a window 60 high: the rows move up by one row, then down again, then no more
        MiningGeometry.UpSign(kRect, yRect, 60, out int iCond);
        // The last row at 75 lies below the window height of 60, so all rows move up 30 and iCond
        // is 99.
        Assert.Equal(99, iCond);
        Assert.Equal(new[] { -15.0, -15.0, 15.0, 45.0, 45.0 }, new[] { yRect[1], yRect[4], yRect[5], yRect[9], yRect[10] });
        // With 200 the last row at 45 fits, so nothing moves and iCond is 0.
        MiningGeometry.UpSign(kRect, yRect, 200, out iCond);
        Assert.Equal(0, iCond);
        // DownSign moves the rows back down 30 while the first row is above 15; once it is at 15,
        // it returns 0.
        MiningGeometry.DownSign(kRect, yRect, out iCond);
        Assert.Equal(99, iCond);
        Assert.Equal(new[] { 15.0, 15.0, 45.0, 75.0, 75.0 }, new[] { yRect[1], yRect[4], yRect[5], yRect[9], yRect[10] });
        MiningGeometry.DownSign(kRect, yRect, out iCond);
        Assert.Equal(0, iCond);
        Assert.Equal(15.0, yRect[1]);
        // the item table moves down a row while its first row is above 230
        MiningGeometry.DownItem(kRect, yRect, out iCond);
        // The first row at 15 is above 230, so the rows move down 30; after 200 more, the first
        // row is at 245 and stays.
        Assert.Equal(99, iCond);
        Assert.Equal(new[] { 45.0, 45.0, 75.0, 105.0, 105.0 }, new[] { yRect[1], yRect[4], yRect[5], yRect[9], yRect[10] });
        for (int i = 1; i <= kRect; i++) yRect[i] += 200;
        MiningGeometry.DownItem(kRect, yRect, out iCond);
        Assert.Equal(0, iCond);
        Assert.Equal(245.0, yRect[1]);
    }

    [Fact]
    public void ItemAndSymbolLibraries_LastItemDropped_Copied_PolygonAndProfileSymbolsKept()
    {
        string dir = Path.Combine(Path.GetTempPath(), "mi" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        try
        {
            // pixel file of the editor with two items; the library keeps the first once the last is dropped
            WriteItem(dir + "/one", 2);
            byte[] one = File.ReadAllBytes(dir + "/one");
            WriteItem(dir + "/pix", 4);
            byte[] two = File.ReadAllBytes(dir + "/pix");
            // The pixel file holds the colour 2 item followed by the colour 4 item.
            File.WriteAllBytes(dir + "/pix", one.Concat(two).ToArray());
            var m = new MyClass();
            int k = 2;
            // LastLineItem with k 2 drops the last item, leaving k at 1 and a library equal to the
            // first record's bytes; the polygon and profile versions below do the same.
            MiningGeometry.LastLineItem(ref k, dir + "/i.lin", dir + "/pix");
            Assert.Equal(1, k);
            Assert.Equal(one, File.ReadAllBytes(dir + "/i.lin"));
            k = 2;
            MiningGeometry.PolyLastItem(ref k, dir + "/i.pol", dir + "/pix");
            Assert.Equal(1, k);
            Assert.Equal(one, File.ReadAllBytes(dir + "/i.pol"));
            k = 2;
            m.ProfLastItem(ref k, dir + "/i.crs", dir + "/pix");
            Assert.Equal(1, k);
            Assert.Equal(one, File.ReadAllBytes(dir + "/i.crs"));
            MiningGeometry.LineItemCopy(dir + "/pix", dir + "/c.lin");
            Assert.Equal(File.ReadAllBytes(dir + "/pix"), File.ReadAllBytes(dir + "/c.lin"));
            MiningGeometry.PolyItemCopy(dir + "/pix", dir + "/c.pol");
            Assert.Equal(File.ReadAllBytes(dir + "/pix"), File.ReadAllBytes(dir + "/c.pol"));

            // polygon symbols: the default description laid out in the table and kept
            MiningGeometry.PolyDescription(out int kPoly, m.sPolySymb, m.npSign1, m.npItem, m.npSign2, m.nBackCol,
                m.npTxtCol, m.hpFont, m.spInscr, m.nOneSymb);
            // The default table has one polygon symbol, described "User's description", with
            // background 10.
            Assert.Equal(1, kPoly);
            // With 10 and 30, PolySymbCoord places the item at (80, 10); the keep and load below
            // carry height 30.
            MiningGeometry.PolySymbCoord(10, 30, kPoly, ref m.xpSign1, ref m.ypSign1, ref m.xpSymb, ref m.ypSymb, ref m.xpItem,
                ref m.ypItem, ref m.xpDescr, ref m.ypDescr, ref m.xpSign2, ref m.ypSign2);
            MiningGeometry.PolySymbolKeep(dir + "/s.pol", kPoly, 30, m.sPolySymb, m.npSign1, m.xpSign1, m.ypSign1, m.xpSymb, m.ypSymb,
                m.npItem, m.xpItem, m.ypItem, m.xpDescr, m.ypDescr, m.npSign2, m.xpSign2, m.ypSign2, m.nBackCol, m.nOneSymb);
            var r = new MyClass();
            r.PolySymbolLoad(dir + "/s.pol", out int kLoad, out int hLoad);
            Assert.Equal(1, kLoad); Assert.Equal(30, hLoad);
            Assert.Equal("User's description", r.sPolySymb[1]);
            Assert.Equal(10, r.nBackCol[1]); Assert.Equal(80, r.xpItem[1]); Assert.Equal(10, r.ypItem[1]);

            // profile symbols: five defaults one under another; the second moved to the second column starts it
            m.ProfDescription(out int kProf, m.sProfSymb, m.nprSign1, m.nprItem, m.nprSign2, m.nprBackCol, m.nprTxtCol,
                m.hprFont, m.sprInscr, m.kOneProf);
            // Five default profile symbols.
            Assert.Equal(5, kProf);
            // Laid out one under another, 30 apart from 10: rows 10, 40, 70, 100 and 130, so
            // symbol 5 is at 130.
            m.ProfSymbCoord(10, 30, kProf, ref m.xprSign1, ref m.yprSign1, ref m.xprSymb, ref m.yprSymb, ref m.xprItem,
                ref m.yprItem, ref m.xprDescr, ref m.yprDescr, ref m.xprSign2, ref m.yprSign2);
            Assert.Equal(130, m.yprSymb[5]);
            // x 400 moves symbol 2 into the second column.
            m.xprSign1[2] = 400;
            m.ChangeProfCoord(10, 30, kProf, ref m.xprSign1, ref m.yprSign1, ref m.xprSymb, ref m.yprSymb, ref m.xprItem,
                ref m.yprItem, ref m.xprDescr, ref m.yprDescr, ref m.xprSign2, ref m.yprSign2);
            // ChangeProfCoord restacks each column from the top: symbol 2 starts column 2 at 10,
            // and 1, 3, 4, 5 fill column 1 at 10, 40, 70, 100.
            Assert.Equal(new[] { 10, 10, 40, 70, 100 }, new[] { m.yprSign1[1], m.yprSign1[2], m.yprSign1[3], m.yprSign1[4], m.yprSign1[5] });
            m.ProfSymbolKeep(kProf, dir + "/s.crs", 30);
            int kp = 0;
            r.ProfSymbolLoad(ref kp, dir + "/s.crs", out int hProf);
            // The kept file restores the count, height 30, the moved x of 400, symbol 3's default
            // second sign 97 and symbol 5's description row 100.
            Assert.Equal(5, kp); Assert.Equal(30, hProf);
            Assert.Equal(400, r.xprSign1[2]); Assert.Equal(97, r.nprSign2[3]); Assert.Equal(100, r.yprDescr[5]);
        }
        finally { Directory.Delete(dir, true); }
    }

    [Fact]
    public void LineConstructions_FoundLengthenedFilletedClosedAndPerpendiculars()
    {
        // line 1 (100,100)-(105,100), line 2 (110,95)-(110,105)
        int[] k1 = { 0, 1, 3 }, k2 = { 0, 2, 4 };
        double[] rd0 = new double[3], xr0 = new double[3], yr0 = new double[3];
        double[] lx = { 0, 100, 105, 110, 110 }, ly = { 0, 100, 100, 95, 105 };
        double[] xp = new double[20], yp = new double[20], xr = new double[20], yr = new double[20];
        MiningGeometry.FindLine(109, 102, 2, ref k1, ref k2, ref rd0, ref xr0, ref yr0, ref lx, ref ly, out double rd, out double xrd,
            out double yrd, out int kp, ref xp, ref yp, ref xr, ref yr, out double xs, out double ys, out double az, out int ind);
        Assert.Equal(2, ind); Assert.Equal(1, kp); Assert.Equal(110.0, xs, 5); Assert.Equal(102.0, ys, 5); Assert.Equal(95.0, yp[0]);
        MiningGeometry.FindEndLine(104, 101, 2, ref k1, ref k2, ref lx, ref ly, out kp, ref xp, ref yp, out ind, out int nInd);
        Assert.Equal(1, ind); Assert.Equal(1, nInd); Assert.Equal(105.0, xp[nInd]);
        // the end (105,100) of line 1 lengthened up to line 2
        MiningGeometry.LengthenLine(104.5, 100.5, 2, ref k1, ref k2, ref rd0, ref xr0, ref yr0, ref lx, ref ly,
            out rd, out xrd, out yrd, out kp, ref xp, ref yp, ref xr, ref yr, out xs, out ys);
        // The end (105, 100) is carried along y = 100 until it meets x = 110, at (110, 100).
        Assert.Equal(1, kp); Assert.Equal(105.0, xp[0], 5); Assert.Equal(110.0, xs, 5); Assert.Equal(100.0, ys, 5);

        // arc of radius 20 enclosing two circles of radius 5 (type 1), touching them from outside (type 2), too small
        MiningGeometry.ArcTangent(1, 20, 5, 100, 100, 5, 120, 100, out double xA, out double yA, out double xh, out double yh,
            out double xk, out double yk);
        // The arc centre lies 20 - 5 = 15 from both circle centres, which are 20 apart: x 110 and
        // y 100 + sqrt(15² - 10²) = 100 + sqrt(125). The tangent point on circle 1 lies 5 beyond
        // its centre, away from the arc centre: x 100 - 5 * 10 / 15.
        Assert.Equal(110.0, xA, 2); Assert.Equal(100 + Math.Sqrt(125), yA, 2); Assert.Equal(100 - 5 * 10 / 15.0, xh, 2);
        MiningGeometry.ArcTangent(2, 20, 5, 100, 100, 5, 120, 100, out xA, out yA, out xh, out yh, out xk, out yk);
        // Touching from outside, the distance is 20 + 5 = 25: y is 100 + sqrt(625 - 100) = 100 +
        // sqrt(525).
        Assert.Equal(110.0, xA, 2); Assert.Equal(100 + Math.Sqrt(525), yA, 2);
        MiningGeometry.ArcTangent(1, 10, 5, 100, 100, 5, 120, 100, out xA, out yA, out xh, out yh, out xk, out yk);
        // Radius 10 leaves 10 - 5 = 5, less than the half distance 10, so no centre exists and the
        // outputs stay 0.
        Assert.Equal(0.0, xA);
        // arc 1 m from the corner along the bisector: radius 1/(sqrt2 - 1)
        double[] xa = new double[3000], ya = new double[3000], xt = new double[3000], yt = new double[3000];
        MiningGeometry.FilletBisect(100, 120, 100, 100, 120, 100, 100, 100, 1, out double r, out double xc, out double yc, out int kt,
            ref xa, ref ya, ref xt, ref yt);
        // The centre lies r * sqrt(2) from the corner and the arc r short of it, so r * (sqrt(2) -
        // 1) = 1. The arc's middle is then 1 m from the corner along the bisector, at (100 +
        // sqrt(0.5), 100 + sqrt(0.5)).
        Assert.Equal(1 / (Math.Sqrt(2) - 1), r, 5); Assert.Equal(100 + r, xc, 5); Assert.Equal(100 + Math.Sqrt(0.5), xt[1], 5);

        // the dead end of the road between y = 100 and y = 106 at x = 120: a turning circle of radius 6 on the axis,
        // joined to both edges by arcs of radius 3 starting at their ends
        MiningGeometry.BlindAlley(119, 103, 100, 100, 120, 100, 100, 106, 120, 106, 6, 3, out kt, ref xt, ref yt);
        // Nine points: xt[0] is the joining arc's centre and xt[2] the turning circle's centre on
        // the axis y = 103, 6 + 3 = 9 apart. xt[3] and xt[6] are the edges' ends (120, 100) and
        // (120, 106); xt[5] lies 3 from one centre and 6 from the other; xt[9] is 6 beyond the
        // circle's centre in x.
        Assert.Equal(9, kt);
        Assert.Equal(103.0, yt[2], 5);
        // (the circle's centre is found in 1 mm steps)
        Assert.Equal(9.0, Math.Sqrt((xt[2] - xt[0]) * (xt[2] - xt[0]) + (yt[2] - yt[0]) * (yt[2] - yt[0])), 2);
        Assert.Equal(xt[2] + 6, xt[9], 5);
        Assert.Equal(120.0, xt[3], 5); Assert.Equal(100.0, yt[3], 5); Assert.Equal(120.0, xt[6], 5); Assert.Equal(106.0, yt[6], 5);
        Assert.Equal(3.0, Math.Sqrt((xt[5] - xt[0]) * (xt[5] - xt[0]) + (yt[5] - yt[0]) * (yt[5] - yt[0])), 5);
        Assert.Equal(6.0, Math.Sqrt((xt[5] - xt[2]) * (xt[5] - xt[2]) + (yt[5] - yt[2]) * (yt[5] - yt[2])), 2);
        // the alley wider than both radii: nothing
        MiningGeometry.BlindAlley(119, 103, 100, 100, 120, 100, 100, 106, 120, 106, 3, 1, out kt, ref xt, ref yt);
        // With radii 3 and 1 the construction returns kt -1.
        Assert.Equal(-1, kt);

        // base 100,100 -> 110,100; side 1 lies at the base azimuth + 90 deg; angles as DDDMMSS: 45 deg at both ends
        MiningGeometry.Perpendicular(1, 100, 100, 110, 100, 4, 3, out double xq, out double yq);
        // 4 along the base and 3 to its left (+90°): (104, 103).
        Assert.Equal(104.0, xq, 5); Assert.Equal(103.0, yq, 5);
        MiningGeometry.AngularResect(2, 100, 100, 110, 100, 450000, 450000, out xq, out yq);
        // 450000 is 45°00'00". 45° at both ends of a 10 m base meet 5 m off the middle, and mode 2
        // takes the side below: (105, 95).
        Assert.Equal(105.0, xq, 5); Assert.Equal(95.0, yq, 5);
        // parcel 20 x 10 divided from its bottom side: the perpendicular through the middle of the parcel,
        // the first cut parallel to the side starts 0.1 m inside the left side
        double[] xPar = new double[20], yPar = new double[20], xSel = new double[20], ySel = new double[20], dr = new double[20];
        // Corners (0, 0), (20, 0), (20, 10), (0, 10) at indices 0 to 3; the selected side runs
        // from (0, 0) to (20, 0).
        xPar[1] = 20; xPar[2] = 20; yPar[2] = 10; yPar[3] = 10; xSel[1] = 20;
        int kSel = 1;
        MiningGeometry.FirstPerpendicular(1, 0, 0, 4, ref xPar, ref yPar, ref kSel, ref xSel, ref ySel, 0, 0, 0,
            out double xMove, out double yMove, out double xPoint, out double yPoint, out double azHor, out double azVer, ref xr, ref yr, ref dr);
        // The move point is the parcel's centre (10, 5), and the first cut point is (0.1, 5). The
        // horizontal azimuth has cosine 1 (along +x) and the vertical one is π/2.
        Assert.Equal(10.0, xMove, 5); Assert.Equal(5.0, yMove, 5);
        Assert.Equal(0.1, xPoint, 5); Assert.Equal(5.0, yPoint, 5);
        Assert.Equal(1.0, Math.Cos(azHor), 6); Assert.Equal(Math.PI / 2, azVer, 6);
    }

    // answers FormCreate's "Input Data" dialog from a timer: values typed into its boxes in order, Right chosen if asked,
    // then the button pressed
    static void AnswerInputData(string button, bool right, params string[] values)
    {
        // The timer is started and left running; the test then calls FormCreate, whose modal
        // dialog lets the tick answer it.
        var timer = new System.Windows.Forms.Timer { Interval = 300 };
        timer.Tick += (s, e) =>
        {
            foreach (System.Windows.Forms.Form f in System.Windows.Forms.Application.OpenForms)
            {
                // Only the form titled Input Data is answered.
                if (f.Text != "Input Data") continue;
                timer.Stop();
                int i = 0;
                foreach (System.Windows.Forms.Control c in f.Controls)
                {
                    // Top-level text boxes in Controls order take the values; the Right radio
                    // button is checked if asked.
                    if (c is System.Windows.Forms.TextBox && i < values.Length) c.Text = values[i++];
                    if (right && c is System.Windows.Forms.RadioButton rb && rb.Text == "Right") rb.Checked = true;
                }
                foreach (System.Windows.Forms.Control c in f.Controls)
                    if (c is System.Windows.Forms.Button b && b.Text == button) b.PerformClick();
                // The timer disposes itself, since the caller keeps no reference to it.
                timer.Dispose();
                return;
            }
        };
        timer.Start();
    }

    [Fact]
    public void InputDataDialog_AnswersOrCancelled_SelectedLineDrawnInGold()
    {
        AnswerInputData("Confirm", false, "12.5", "4");
        // Mode 3 takes two values: 12.5 and 4 come back as numbers and as the typed text.
        MiningGeometry.FormCreate(3, out int iRadio, out double rRad, out double pRad, out string sForm, out string pForm, "", "");
        Assert.Equal(12.5, rRad); Assert.Equal(4.0, pRad); Assert.Equal("12.5", sForm); Assert.Equal("4", pForm);
        AnswerInputData("Confirm", true, "3");
        MiningGeometry.FormCreate(2, out iRadio, out rRad, out pRad, out sForm, out pForm, "", "");
        // Choosing Right gives iRadio 2.
        Assert.Equal(2, iRadio); Assert.Equal(3.0, rRad);
        AnswerInputData("Cancel", false, "7");
        MiningGeometry.FormCreate(1, out iRadio, out rRad, out pRad, out sForm, out pForm, "", "");
        // Cancel leaves value 0, empty text and iRadio 0, whatever was typed.
        Assert.Equal(0.0, rRad); Assert.Equal("", sForm); Assert.Equal(0, iRadio);

        // the selected line (0,0)-(10,0)-(10,5) at 10 pixels a metre from window point (50, 150)
        double[] xs = { 0, 10, 10, 0 }, ys = { 0, 0, 5, 0 };
        // At 10 pixels a metre from (50, 150) with y up, (0, 0) maps to (50, 150), (10, 0) to
        // (150, 150) and (10, 5) to (150, 100). (100, 150) and (150, 125) are the midpoints of the
        // two legs; (100, 125) is off the line.
        var bmp = Paint(e => MiningGeometry.DrawSelLine(e, 2, ref xs, ref ys, 10, 0, 0, 50, 150));
        Assert.Equal(System.Drawing.Color.Gold.ToArgb(), bmp.GetPixel(100, 150).ToArgb());
        Assert.Equal(System.Drawing.Color.Gold.ToArgb(), bmp.GetPixel(150, 125).ToArgb());
        Assert.Equal(System.Drawing.Color.White.ToArgb(), bmp.GetPixel(100, 125).ToArgb());
    }

    [Fact]
    public void ProjectFiles_ObservationsSelected_ContourLabelsPlaced_WorkFilesRemoved()
    {
        string dir = Path.Combine(Path.GetTempPath(), "mw" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        try
        {
            var m = new MyClass { fileLine = dir + "/dtm.lin", fileAdd = dir + "/bradd.dat" };
            // control A, B; station A sees P1 and B, station P1 sees A and C, station B only A
            m.GeoCount = 2;
            // Two control points, A and B, from index 1.
            m.nameGeo[1] = "A"; m.GeoX[1] = 1000; m.GeoY[1] = 2000; m.GeoZ[1] = 100;
            m.nameGeo[2] = "B"; m.GeoX[2] = 1100; m.GeoY[2] = 2000; m.GeoZ[2] = 101;
            string[][] sets = { new[] { "A", "P1", "A", "B" }, new[] { "P1", "A", "P1", "C" }, new[] { "B", "A" } };
            using (var bw = new BinaryWriter(File.Create(m.fileLine)))
            {
                bw.Write(sets.Length);
                foreach (var set in sets)
                {
                    // Each set is the number of pairs, then per pair a station and a target, each
                    // with three zero coordinates, then distance 50 + i, 1.0 and 90.0. i is 0 or
                    // 2, so a set's second pair has distance 52.
                    bw.Write(set.Length / 2);
                    for (int i = 0; i < set.Length; i += 2)
                    {
                        bw.Write(set[i]); bw.Write(0.0); bw.Write(0.0); bw.Write(0.0);
                        bw.Write(set[i + 1]); bw.Write(0.0); bw.Write(0.0); bw.Write(0.0);
                        bw.Write(50.0 + i); bw.Write(1.0); bw.Write(90.0);
                    }
                }
            }
            // the lines to new points: A-P1 from the known station (with its coordinates), then P1-C (P1-A repeats A-P1)
            m.SelectLine();
            // SelectLine keeps only the lines to new points: A-P1, written with A's coordinates
            // 1000, 2000 since A is known, and P1-C of 52 m. B-A joins two known points.
            Assert.Equal(2, m.kLine);
            using (var br = new BinaryReader(File.OpenRead(m.fileAdd)))
            {
                Assert.Equal("A", br.ReadString()); Assert.Equal(1000.0, br.ReadDouble()); Assert.Equal(2000.0, br.ReadDouble());
                br.ReadDouble();
                Assert.Equal("P1", br.ReadString());
                for (int i = 0; i < 6; i++) br.ReadDouble();
                Assert.Equal("P1", br.ReadString());
                for (int i = 0; i < 3; i++) br.ReadDouble();
                Assert.Equal("C", br.ReadString());
                for (int i = 0; i < 3; i++) br.ReadDouble();
                Assert.Equal(52.0, br.ReadDouble());
                // After the 52, only 16 bytes remain: two more doubles.
                Assert.Equal(br.BaseStream.Length, br.BaseStream.Position + 16);
            }

            // contours every 1 m: the 10 m contour (a thick one, every 5 m) gets its label in the middle of the
            // straight run of its label line, the 11 m contour keeps its own
            string fCont = dir + "/fcont.lin";
            using (var bw = new BinaryWriter(File.Create(fCont)))
            {
                // Step 1.0 and two contours. Each is the int 1, label line (0, 0)-(9, 0), label
                // height, angle 0.5, position (77, 88), two ints, and last index 9 for ten points
                // along y = 5.
                bw.Write(1.0); bw.Write(2);
                foreach (double h in new[] { 10.0, 11.0 })
                {
                    bw.Write(1); bw.Write(0.0); bw.Write(0.0); bw.Write(9.0); bw.Write(0.0);
                    bw.Write(h); bw.Write(0.5); bw.Write(77.0); bw.Write(88.0); bw.Write(0); bw.Write(0);
                    bw.Write(9); for (int i = 0; i <= 9; i++) { bw.Write((double)i); bw.Write(5.0); }
                }
            }
            m.NewInscript(fCont, new double[20], new double[20], new double[20], new double[20]);
            using (var br = new BinaryReader(File.OpenRead(fCont)))
            {
                Assert.Equal(1.0, br.ReadDouble()); Assert.Equal(2, br.ReadInt32());
                var label = new double[2][];
                for (int c = 0; c < 2; c++)
                {
                    int n1 = br.ReadInt32();
                    // Point counts are last indices, so n + 1 pairs are read.
                    for (int i = 0; i <= n1; i++) { br.ReadDouble(); br.ReadDouble(); }
                    label[c] = new[] { br.ReadDouble(), br.ReadDouble(), br.ReadDouble(), br.ReadDouble() };
                    br.ReadInt32(); br.ReadInt32();
                    int n4 = br.ReadInt32();
                    for (int i = 0; i <= n4; i++) { br.ReadDouble(); br.ReadDouble(); }
                }
                // The 10 m label gets angle 0 at (3, 5); the 11 m one keeps 0.5 at (77, 88).
                Assert.Equal(new[] { 10.0, 0.0, 3.0, 5.0 }, label[0]);
                Assert.Equal(new[] { 11.0, 0.5, 77.0, 88.0 }, label[1]);
            }

            // the work files of a job go, the others stay
            m.fileProcess = dir + "/fproc.pro"; m.finitInscr = dir + "/finitInscr.pnt"; m.finitBorder = dir + "/fInitBorder.lin";
            foreach (var f in new[] { m.fileProcess, m.finitInscr, m.finitBorder }) File.WriteAllText(f, "x");
            // FilesRemove deletes the three work files and also the observation file dtm.lin; only
            // bradd.dat and the contours remain.
            m.FilesRemove();
            Assert.Equal(new[] { dir + "/bradd.dat", fCont }, Directory.GetFiles(dir).OrderBy(f => f).ToArray());
        }
        finally { Directory.Delete(dir, true); }
    }

    // ---- traverse and photogrammetry ----

    // closes every message box from a timer while the call runs; returns how many
    static int CloseMessageBoxes(Action act)
    {
        int closed = 0;
        var t = new System.Windows.Forms.Timer { Interval = 300 };
        t.Tick += (s, e) =>
        {
            var forms = System.Windows.Forms.Application.OpenForms;
            // Walks OpenForms backwards because each Close removes a form from the collection.
            for (int i = forms.Count - 1; i >= 0; i--)
                if (forms[i].GetType().Name.Contains("MessageBox")) { forms[i].Close(); closed++; }
        };
        t.Start();
        // The timer is stopped and disposed in finally, so it never closes a box after act has
        // returned or thrown.
        try { act(); } finally { t.Stop(); t.Dispose(); }
        return closed;
    }

    [Fact]
    public void Traverse_AllStationsKnown_IsComputed()
    {
        // both stations, A and C, are control points; P1 is seen from both (it is at 1000, 1100)
        MainMining w = null;
        string dir = null;
        // The stations A and C are both control points; the computation must show no message box.
        int boxes = CloseMessageBoxes(() => w = TraverseWindow(out dir, new[] {
            "A 1000.000 1000.000 100.000", "B 1100.000 1000.000 100.000", "C 1100.000 1100.000 100.000",
            "A 1.5", "B L 100.000 0.0000 0.0000 1.5", "B R 100.000 180.0000 180.0000 1.5",
            "P1 L 100.000 90.0000 0.0000 1.5", "P1 R 100.000 270.0000 180.0000 1.5",
            "C 1.5", "B L 100.000 270.0000 0.0000 1.5", "B R 100.000 90.0000 180.0000 1.5",
            "P1 L 100.000 180.0000 0.0000 1.5", "P1 R 100.000 0.0000 180.0000 1.5" }));
        try
        {
            Assert.Equal(0, boxes);
            var p = TraversePoints(w);
            Assert.Equal(1000.0, p["P1"][0], 3);
            Assert.Equal(1100.0, p["P1"][1], 3);
        }
        finally { w.Dispose(); Directory.Delete(dir, true); }
    }

    [Fact]
    public void Photogrammetry_BackComputation_OfAOneModelStrip_ResectsBothPhotos()
    {
        // the strip is the one model 2-3: StereoToMono dropped its right photo (3) with its points
        WithProject("947", main =>
        {
            MyClass m = main.myMin;
            WriteStereoData(m.minPath);
            // Only the model 2-3 is read, as the whole strip.
            ClickWithFile(main, "StereoInput_Click", m.minPath + "/model23.txt");
            ClickWithFile(main, "Control_Click", m.minPath + "/control.txt");
            foreach (var step in new[] { "Interior_Click", "Relative_Click", "Models_Click", "Block_Click", "Back_Click" }) Click(main, step);
            // brorient.dat: both photos of the model 2-3, each with its own angles
            using (var br = new BinaryReader(File.OpenRead(m.fbaseOrient)))
            {
                // Two photos, numbered 2 and 3, with the angles of PhotoAngles[1] and [2].
                Assert.Equal(2, br.ReadInt32());
                for (int i = 1; i <= 2; i++)
                {
                    Assert.Equal(i + 1, br.ReadInt32());
                    for (int k = 0; k < 6; k++) br.ReadDouble();
                    for (int k = 0; k < 3; k++) Assert.Equal(PhotoAngles[i][k], br.ReadDouble(), 3);
                    br.ReadInt32(); br.ReadDouble(); br.ReadDouble();
                }
            }
        });
    }

    [Fact]
    public void Traverse_WithALoopOfStationsWithoutControl_Ends()
    {
        // the traverse A-P1-C of the control points A, B, C and apart from it the loop of stations Q1-Q2-Q3, which no
        // known point ties: LineTopology followed the loop round for ever; a watchdog stops the test after 30 s
        var ci = System.Globalization.CultureInfo.InvariantCulture;
        // Makes the face L and R lines for one target: distance to three decimals, horizontal
        // reading h on L and (h + 180) mod 360 on R, so 270 becomes 90.
        Func<string, double, double, string[]> pair = (n, d, h) => new[] {
            n + " L " + d.ToString("F3", ci) + " " + h.ToString("F4", ci) + " 0.0000 1.5",
            n + " R " + d.ToString("F3", ci) + " " + ((h + 180) % 360).ToString("F4", ci) + " 180.0000 1.5" };
        var field = new System.Collections.Generic.List<string> {
            "A 1000.000 1000.000 100.000", "B 1100.000 1000.000 100.000", "C 1100.000 1100.000 100.000" };
        field.Add("A 1.5"); field.AddRange(pair("B", 100, 0)); field.AddRange(pair("P1", 100, 90));
        field.Add("P1 1.5"); field.AddRange(pair("A", 100, 270)); field.AddRange(pair("C", 100, 0));
        field.Add("C 1.5"); field.AddRange(pair("P1", 100, 180)); field.AddRange(pair("B", 100, 270));
        // Q1, Q2 and Q3 observe only each other; 141.421 is 100 * sqrt(2), the diagonal of their
        // 100 m right angle.
        field.Add("Q1 1.5"); field.AddRange(pair("Q3", 100, 270)); field.AddRange(pair("Q2", 100, 0));
        field.Add("Q2 1.5"); field.AddRange(pair("Q1", 100, 180)); field.AddRange(pair("Q3", 141.421, 225));
        field.Add("Q3 1.5"); field.AddRange(pair("Q2", 141.421, 45)); field.AddRange(pair("Q1", 100, 90));
        // Keeps the test thread so the watchdog's callback, which runs on a pool thread, can abort
        // it.
        var test = System.Threading.Thread.CurrentThread;
        // If the traverse has not returned after 30 s, Thread.Abort raises ThreadAbortException in
        // the test thread and the test fails instead of blocking the run; disposing the timer in
        // time cancels it.
        using (var watchdog = new System.Threading.Timer(_ => test.Abort(), null, 30000, System.Threading.Timeout.Infinite))
        {
            MainMining w = null;
            string dir = null;
            // Message boxes raised while the traverse is computed are closed without being
            // checked.
            CloseMessageBoxes(() => w = TraverseWindow(out dir, field.ToArray()));
            try
            {
                var p = TraversePoints(w);
                Assert.Equal(1000.0, p["P1"][0], 3);
                Assert.Equal(1100.0, p["P1"][1], 3);
            }
            finally { w.Dispose(); Directory.Delete(dir, true); }
        }
    }

    // back computation of a block of two models: photos 1-2 flown east (resected as they are), photos 3-4 flown north
    // (resected with X and Y swapped); the points of both models keep their places
    [Fact]
    public void Photogrammetry_BackComputation_ModelsOfSwappedAndUnswappedPhotos_KeepTheirPoints()
    {
        string dir = Path.Combine(Path.GetTempPath(), "mb" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        try
        {
            var m = new MyClass();
            m.fileGeo = dir + "/fgeo.xyz"; m.aeroBlock = dir + "/block.geo"; m.aerialPhoto = dir + "/photo.fot";
            m.aeroStrip = dir + "/strip.fot"; m.frelOrient = dir + "/forient.rel"; m.fileAdd = dir + "/bradd.dat";
            m.difTarget = dir + "/diftarg.dif";
            // Stations stand 1000 m above the ground. Photos 1 and 2 lie 600 m apart along x;
            // photos 3 and 4, at x 2000, lie 600 m apart along y and are turned by π/2.
            double[][] o = { new[] { 0.0, 0, 1000 }, new[] { 600.0, 0, 1000 }, new[] { 2000.0, 0, 1000 }, new[] { 2000.0, 600, 1000 } };
            double[][] a = { new[] { 0.0, 0, 0 }, new[] { 0.0, 0, 0 }, new[] { 0.0, 0, Math.PI / 2 }, new[] { 0.0, 0, Math.PI / 2 } };
            var pts = new System.Collections.Generic.List<Tuple<string, double[]>>[2];
            for (int mod = 0; mod < 2; mod++)
            {
                pts[mod] = new System.Collections.Generic.List<Tuple<string, double[]>>();
                for (int i = 1; i <= 5; i++)
                    for (int j = -1; j <= 1; j++)
                    {
                        double z = 10 * Math.Sin(i + j);
                        // Model 1's points are model 0's pattern turned, at x 2000 + 250 * j and y
                        // 100 * i, so each model lies along its own flight.
                        pts[mod].Add(Tuple.Create("m" + mod + "_" + i + "_" + j,
                            mod == 0 ? new[] { 100.0 * i, 250.0 * j, z } : new[] { 2000 + 250.0 * j, 100.0 * i, z }));
                    }
            }
            using (var bw = new BinaryWriter(File.Create(m.fileGeo)))
            {
                // Eight control points: indices 0, 2, 12 and 14 of each model are i = 1 and i = 5
                // with j = -1 and 1, its four corners.
                bw.Write(8);
                foreach (var l in pts)
                    foreach (var q in new[] { l[0], l[2], l[12], l[14] }) { bw.Write(q.Item1); foreach (double c in q.Item2) bw.Write(c); }
            }
            using (var bw = new BinaryWriter(File.Create(m.aeroBlock)))
            {
                // Six zero doubles (the 48 bytes skipped when reading back), then all 30 points.
                for (int i = 0; i < 6; i++) bw.Write(0.0);
                bw.Write(30);
                foreach (var l in pts) foreach (var q in l) { bw.Write(q.Item1); foreach (double c in q.Item2) bw.Write(c); }
            }
            using (var bw = new BinaryWriter(File.Create(m.aerialPhoto)))
            {
                bw.Write(4);
                for (int h = 0; h < 4; h++)
                {
                    // Per photo: number, 15 points, first and last index (1–15, 16–30, ...), focus
                    // 100, principal point 0, 0, the station 5 m off in each axis as a start, zero
                    // angles, an int 1 and two doubles, then each point's image coordinates.
                    bw.Write(h + 1); bw.Write(15); bw.Write(15 * h + 1); bw.Write(15 * h + 15);
                    bw.Write(100.0); bw.Write(0.0); bw.Write(0.0);
                    bw.Write(o[h][0] + 5); bw.Write(o[h][1] - 5); bw.Write(o[h][2] + 5);
                    bw.Write(0.0); bw.Write(0.0); bw.Write(0.0); bw.Write(1); bw.Write(0.0); bw.Write(0.0);
                    foreach (var q in pts[h / 2])
                    {
                        Image(o[h], a[h], q.Item2, 100, out double x, out double y);
                        bw.Write(q.Item1); bw.Write(x); bw.Write(y);
                    }
                }
            }
            using (var bw = new BinaryWriter(File.Create(m.aeroStrip))) { bw.Write(1); bw.Write(2); bw.Write(0L); }
            using (var bw = new BinaryWriter(File.Create(m.frelOrient)))
                for (int mod = 0; mod < 2; mod++)
                {
                    // Model numbers 10002 and 30004 with their photo pairs, ten zero elements and
                    // 15 measurements each.
                    bw.Write((2 * mod + 1) * 10000L + 2 * mod + 2); bw.Write(2 * mod + 1); bw.Write(2 * mod + 2);
                    for (int i = 0; i < 10; i++) bw.Write(0.0);
                    bw.Write(15);
                    foreach (var q in pts[mod])
                    {
                        Image(o[2 * mod], a[2 * mod], q.Item2, 100, out double xl, out double yl);
                        Image(o[2 * mod + 1], a[2 * mod + 1], q.Item2, 100, out double xr, out double yr);
                        bw.Write(q.Item1); bw.Write(xl); bw.Write(yl); bw.Write(xr); bw.Write(yr);
                    }
                }
            // BackDirect with 1 must rewrite the block so every point is within 0.01 of its true
            // place.
            m.BackDirect(out int iCond, 1);
            Assert.Equal(0, iCond);
            using (var br = new BinaryReader(File.OpenRead(m.aeroBlock)))
            {
                br.ReadBytes(48);
                Assert.Equal(30, br.ReadInt32());
                var truth = pts[0].Concat(pts[1]).ToDictionary(q => q.Item1, q => q.Item2);
                for (int i = 0; i < 30; i++)
                {
                    double[] t = truth[br.ReadString()];
                    for (int c = 0; c < 3; c++) Assert.Equal(t[c], br.ReadDouble(), 2);
                }
            }
        }
        finally { Directory.Delete(dir, true); }
    }

    [Fact]
    public void Photogrammetry_RelativeOrientation_WithTheCameraTenthInTheStore()
    {
        // the store holds nine other cameras (focus 150) before the strip's camera 0 (focus 100): the ten-element
        // camera arrays overflowed at it, the error was swallowed and the model was oriented without its focus
        string dir = Path.Combine(Path.GetTempPath(), "mf" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        try
        {
            var m = new MyClass { minPath = dir, aeroStrip = dir + "/strip.fot", fileAero = dir + "/measure.mea",
                fstoreCam = dir + "/brcamera.dat", frelOrient = dir + "/forient.rel", fileAdd = dir + "/bradd.dat" };
            using (var bw = new BinaryWriter(File.Create(m.fstoreCam)))
            {
                // The count is text, like every field here: nine cameras numbered 1 to 9 with
                // focus 150, then the strip's camera 0 with focus 100, tenth in the store.
                bw.Write("10");
                for (int c = 1; c <= 9; c++) foreach (var v in new[] { c.ToString(), "Other", "150.0", "0.0", "0.0", "0", "0" }) bw.Write(v);
                foreach (var v in new[] { "0", "Camera", "100.0", "0.0", "0.0", "0", "0" }) bw.Write(v);
            }
            // One model in the strip.
            using (var bw = new BinaryWriter(File.Create(m.aeroStrip))) { bw.Write(1); bw.Write(1); bw.Write(0L); }
            // photos 1 and 2, 600 m apart, 1000 m above a 8 x 3 grid
            double[][] o = { new[] { 0.0, 0, 0 }, new[] { 600.0, 0, 0 } };
            double[][] a = { new[] { 0.01, 0, 0.02 }, new[] { -0.015, 0.01, 0.01 } };
            using (var bw = new BinaryWriter(File.Create(m.fileAero)))
            {
                // Model 10002 of photos 1 and 2, with 24 points in 8 columns of 3 rows.
                bw.Write(10002L); bw.Write(1); bw.Write(2); bw.Write(0); bw.Write(24);
                for (int ix = 0; ix <= 7; ix++)
                    for (int iy = -1; iy <= 1; iy++)
                    {
                        double[] p = { 100.0 * ix, 250.0 * iy, -1000 + 10 * Math.Sin(ix + iy) };
                        Image(o[0], a[0], p, 100, out double xl, out double yl);
                        Image(o[1], a[1], p, 100, out double xr, out double yr);
                        bw.Write("g" + ix + "_" + iy); bw.Write(xl); bw.Write(yl); bw.Write(xr); bw.Write(yr);
                    }
            }
            m.RelOrient(out int iCond);
            using (var br = new BinaryReader(File.OpenRead(m.frelOrient)))
            {
                Assert.Equal(10002L, br.ReadInt64());
                br.ReadInt32(); br.ReadInt32();
                double[] truth = { 0.01, 0.02, -0.015, 0.01, 0.01 };
                // The data was projected with focus 100, so the elements come out as these angles
                // when camera 0's focus is the one used.
                for (int i = 0; i < 5; i++) Assert.Equal(truth[i], br.ReadDouble(), 6);
            }
        }
        finally { Directory.Delete(dir, true); }
    }

    // Contour files (ContoursInput layout): the step, the count, each contour as its label line, its label
    // (height, angle, x, y), two ints and its points
    static void WriteContours(string f, double step, params double[][] contours)
    {
        using (var bw = new BinaryWriter(File.Create(f)))
        {
            bw.Write(step); bw.Write(contours.Length);
            foreach (var c in contours)
            {
                // Label line from the first to the last point; label height 10 + first x, angle
                // 0.5, position (77, 88), two zero ints, then the last index c.Length / 2 - 1 and
                // the coordinates.
                bw.Write(1); bw.Write(c[0]); bw.Write(c[1]); bw.Write(c[c.Length - 2]); bw.Write(c[c.Length - 1]);
                bw.Write(10.0 + c[0]); bw.Write(0.5); bw.Write(77.0); bw.Write(88.0); bw.Write(0); bw.Write(0);
                bw.Write(c.Length / 2 - 1); foreach (double v in c) bw.Write(v);
            }
        }
    }

    [Fact]
    public void SplitContour_PickOnTheYAxisSplitsItsContour_TruncatedFileKept()
    {
        string dir = Path.Combine(Path.GetTempPath(), "mw" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        try
        {
            var m = new MyClass { fileAdd = dir + "/bradd.dat" };
            string fCont = dir + "/fhoriz.lin";
            var xtd = new double[20]; var ytd = new double[20]; var xcn = new double[20]; var ycn = new double[20];
            var xa = new double[20]; var ya = new double[20];
            int kCont = 0, kSplit = 0;
            double hSect = 0, xSplit, ySplit;
            double[] sx = new double[10], sy = new double[10];
            // a contour on x = 0 and one on x = 5: the pick (0, 2.1) splits the first at its point (0, 2)
            WriteContours(fCont, 1.0, new double[] { 0, 0, 0, 1, 0, 2, 0, 3, 0, 4 }, new double[] { 5, 0, 5, 1, 5, 2, 5, 3, 5, 4 });
            // The pick (0, 2.1) lies 0.1 from the vertex (0, 2) of the first contour, which
            // becomes the split point.
            m.SplitContour(1, ref kCont, ref hSect, fCont, 0.0, 2.1, out xSplit, out ySplit, 0, 0, xtd, ytd, xcn, ycn, xa, ya,
                ref kSplit, ref sx, ref sy);
            Assert.Equal(0.0, xSplit); Assert.Equal(2.0, ySplit);
            using (var br = new BinaryReader(File.OpenRead(fCont)))
            {
                // Now three contours: the first split into two pieces sharing (0, 2), written in
                // its place, and the second unchanged, with nothing after it.
                Assert.Equal(1.0, br.ReadDouble()); Assert.Equal(3, br.ReadInt32());
                var points = new string[3];
                for (int c = 0; c < 3; c++)
                {
                    int n = br.ReadInt32();
                    for (int i = 0; i <= n; i++) { br.ReadDouble(); br.ReadDouble(); }
                    for (int i = 0; i < 4; i++) br.ReadDouble();
                    br.ReadInt32(); br.ReadInt32();
                    n = br.ReadInt32();
                    // Each double is appended as text in the current culture; whole numbers print
                    // without separators, so "0,2" is x 0 and y 2.
                    for (int i = 0; i <= n; i++) points[c] += br.ReadDouble() + "," + br.ReadDouble() + " ";
                }
                Assert.Equal(new[] { "0,0 0,1 0,2 ", "0,2 0,3 0,4 ", "5,0 5,1 5,2 5,3 5,4 " }, points);
                Assert.Equal(br.BaseStream.Length, br.BaseStream.Position);
            }

            // a contour file cut short: a pick leaves it as it was
            WriteContours(fCont, 1.0, new double[] { 1, 0, 1, 1, 1, 2 }, new double[] { 5, 0, 5, 1, 5, 2, 5, 3, 5, 4 });
            byte[] whole = File.ReadAllBytes(fCont);
            // Dropping 20 bytes cuts the last contour's points short.
            byte[] cut = whole.Take(whole.Length - 20).ToArray();
            File.WriteAllBytes(fCont, cut);
            m.SplitContour(1, ref kCont, ref hSect, fCont, 1.0, 1.1, out xSplit, out ySplit, 0, 0, xtd, ytd, xcn, ycn, xa, ya,
                ref kSplit, ref sx, ref sy);
            // On the short file, the pick leaves every byte as it was.
            Assert.Equal(cut, File.ReadAllBytes(fCont));
        }
        finally { Directory.Delete(dir, true); }
    }

    [Fact]
    public void PointLoad_TruncatedPointsFile_LeavesTheHeightsFile()
    {
        string dir = Path.Combine(Path.GetTempPath(), "mw" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        try
        {
            WriteSurvey(dir + "/p.pnt", dir + "/l.lin");
            new MyClass().PointLoad(dir + "/p.pnt", dir + "/h.pnt");
            byte[] heights = File.ReadAllBytes(dir + "/h.pnt");
            // the points file cut in its third point: loading it again keeps the heights of the whole file
            byte[] pnt = File.ReadAllBytes(dir + "/p.pnt");
            // 4 + 6 * 8 covers the count and the box. Each point record takes 34 bytes, so this
            // keeps two points and 10 bytes of the third.
            File.WriteAllBytes(dir + "/p.pnt", pnt.Take(4 + 6 * 8 + 2 * 34 + 10).ToArray());
            new MyClass().PointLoad(dir + "/p.pnt", dir + "/h.pnt");
            Assert.True(File.Exists(dir + "/h.pnt"));
            // The heights file from the first load stays byte for byte.
            Assert.Equal(heights, File.ReadAllBytes(dir + "/h.pnt"));
        }
        finally { Directory.Delete(dir, true); }
    }

    [Fact]
    public void NewInscript_StepOutsideTheLabelledOnes_KeepsTheLabels()
    {
        string dir = Path.Combine(Path.GetTempPath(), "mw" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        try
        {
            var m = new MyClass { fileAdd = dir + "/bradd.dat" };
            // contours every 3 m (no thick contours for that step): each keeps its label
            string fCont = dir + "/fcont.lin";
            // Two contours 3 m apart along y 5 and 6; NewInscript must not rewrite the file.
            WriteContours(fCont, 3.0, new double[] { 0, 5, 1, 5, 2, 5, 3, 5 }, new double[] { 0, 6, 1, 6, 2, 6, 3, 6 });
            byte[] before = File.ReadAllBytes(fCont);
            m.NewInscript(fCont, new double[20], new double[20], new double[20], new double[20]);
            Assert.Equal(before, File.ReadAllBytes(fCont));
        }
        finally { Directory.Delete(dir, true); }
    }

    // Points input: a line "x y code" whose code is no number is a bad line (listed in the warning, nothing read),
    // as a bad coordinate is; before, the FormatException ended the job
    [Fact]
    public void PointsInput_CodeThatIsNoNumber_RejectsTheFileWithAWarning()
    {
        var w = TempWindow(out string dir);
        try
        {
            MyClass m = w.myMin;
            m.finitPnt = dir + "/fInitPnt.pnt"; m.foperPnt = dir + "/foperate.pnt";
            File.WriteAllLines(dir + "/pts.txt", new[] { "1000.0 2000.0 150.5", "1100.0 2000.0 X" });
            int boxes = 0;
            // This second timer closes message boxes while ClickWithFile's own timer answers the
            // file dialog.
            var timer = new System.Windows.Forms.Timer { Interval = 300 };
            timer.Tick += (s, e) =>
            {
                var forms = System.Windows.Forms.Application.OpenForms;
                for (int i = forms.Count - 1; i >= 0; i--)
                    if (forms[i].GetType().Name.Contains("MessageBox")) { forms[i].Close(); boxes++; }
            };
            timer.Start();
            try { ClickWithFile(w, "PointsInput_Click", dir + "/pts.txt"); } finally { timer.Stop(); }
            // One warning, and no points file written.
            Assert.Equal(1, boxes);
            Assert.False(File.Exists(m.finitPnt));
            // a height with a decimal point that is no number rejects the file the same way
            File.WriteAllLines(dir + "/pts.txt", new[] { "1000.0 2000.0 150.5", "1100.0 2000.0 15a.5" });
            boxes = 0;
            timer.Start();
            try { ClickWithFile(w, "PointsInput_Click", dir + "/pts.txt"); } finally { timer.Stop(); }
            Assert.Equal(1, boxes);
            Assert.False(File.Exists(m.finitPnt));
            timer.Dispose();
            // with a number for the code the file is read
            File.WriteAllLines(dir + "/pts.txt", new[] { "1000.0 2000.0 150.5", "1100.0 2000.0 7" });
            // With a numeric code the file is read: two points, last index 1, and code 7 on the
            // second.
            ClickWithFile(w, "PointsInput_Click", dir + "/pts.txt");
            Assert.Equal(1, m.kPntPlus);
            Assert.Equal(7, m.nCode1[1]);
        }
        finally { w.Dispose(); Directory.Delete(dir, true); }
    }

    // Mining lines: the spacing of the vertices is the median of the distances from every line's vertices to the
    // nearest other line (10, 30, 50 from each of these two lines), not the smallest from the first line only
    [Fact]
    public void MiningLines_VertexSpacing_IsTheMedianDistanceBetweenTheLines()
    {
        int[] k1 = { 0, 0, 3 }, k2 = { 0, 2, 5 };
        double[] x = { 0, 0, 0, 10, 30, 50 }, y = { 0, 50, 100, 0, 50, 100 };
        MiningGeometry.DistanceMining(2, new int[3], k1, k2, x, y, new double[6], out double sDist, new double[20]);
        // Of the six distances, three from each line, the median 30 is expected.
        Assert.Equal(30.0, sDist, 6);
    }

    // Map: a rounded dashed line that falls within one pixel at the map's scale (3 m at 0.01 pixel a metre) is
    // painted; before, the dash loop did not advance and the paint never ended
    [Fact]
    public void MapLines_RoundedDashedLineWithinOnePixel_IsPainted()
    {
        // One line of vertices 0 to 3 with symbol 1 and rounding radius 1; at 0.01 pixel a metre,
        // its 3 m span is 0.03 pixel.
        int[] k1 = { 0, 0, 0, 0, 0 }, k2 = { 0, 3, 0, 0, 0 }, nSymb = { 0, 1, 0, 0, 0 };
        double[] rRad = { 0, 1, 0, 0, 0 }, xLin = { 0, 1, 2, 3 }, yLin = { 0, 1, 0, 1 };
        var brColor = new System.Drawing.SolidBrush[16];
        var pnColor = new System.Drawing.Pen[16];
        MiningGeometry.SetColour(brColor, pnColor);
        // Painting runs on a pool thread so the test can stop waiting after 20 s and fail instead
        // of hanging.
        var paint = System.Threading.Tasks.Task.Run(() => Paint(e => MiningGeometry.DrawInputLine(e, 1, k1, k2, xLin, yLin, nSymb,
            new double[5], rRad, new double[5], new double[5], 0.01, 0, 0, 300, 150,
            new[] { 0, 2 }, new[] { 0, 1 }, new[] { 0, 1 }, new[] { 0, 3 }, new[] { 0, 3 }, new[] { 0, 1 },
            new double[100], new double[100], new double[100], new double[100], new double[100], new double[100],
            1, new[] { 0, 1 }, new[] { 0, 0 }, brColor, pnColor, 0)));
        Assert.True(paint.Wait(20000), "the paint did not end");
    }

    // Contour smoothing: a closed contour with a segment shorter than half the spline step (0.2 m of a 0.75 m step) is
    // splined to points that are all numbers; before, the step count of that segment rounded to 0 and its points were NaN
    [Fact]
    public void LineSpl_SegmentShorterThanHalfTheStep_GivesNoNaN()
    {
        double[] xe = new double[100], ye = new double[100], x = new double[100], y = new double[100];
        double[] xr = new double[100], yr = new double[100];
        // A closed contour that starts and ends at (0, 0); its segment (5, 0)-(5.2, 0.1) is about
        // 0.22 m long.
        double[] px = { 0, 5, 5.2, 5, 0, 0 }, py = { 0, 0, 0.1, 5, 5, 0 };
        for (int i = 0; i < 6; i++) { xe[i] = px[i]; ye[i] = py[i]; }
        // 5 is the last index of the six points; the result must hold more than 5 points, none
        // NaN.
        MiningGeometry.Line_Spl(5, ref xe, ref ye, out int k, ref x, ref y, ref xr, ref yr, 90);
        Assert.True(k > 5);
        for (int i = 0; i <= k; i++) { Assert.False(double.IsNaN(x[i]) || double.IsNaN(y[i]), "point " + i + " is NaN"); }
    }

    // Traverse: a station line with no observation lines after it (here the last line) is left out; before, it was
    // counted as a station of the source file, and the later passes read past the file's end
    [Fact]
    public void Traverse_StationWithoutObservations_IsLeftOut()
    {
        // The A-P1-C field with a last station line "B 1.5" and no observations after it.
        var field = new System.Collections.Generic.List<string> {
            "A 1000.000 1000.000 100.000", "B 1100.000 1000.000 100.000", "C 1100.000 1100.000 100.000",
            "A 1.5", "B L 100.000 0.0000 0.0000 1.5", "B R 100.000 180.0000 180.0000 1.5",
            "P1 L 100.000 90.0000 0.0000 1.5", "P1 R 100.000 270.0000 180.0000 1.5",
            "P1 1.5", "A L 100.000 270.0000 0.0000 1.5", "A R 100.000 90.0000 180.0000 1.5",
            "C L 100.000 0.0000 0.0000 1.5", "C R 100.000 180.0000 180.0000 1.5",
            "C 1.5", "P1 L 100.000 180.0000 0.0000 1.5", "P1 R 100.000 0.0000 180.0000 1.5",
            "B L 100.000 270.0000 0.0000 1.5", "B R 100.000 90.0000 180.0000 1.5", "B 1.5" };
        MainMining w = null;
        string dir = null;
        CloseMessageBoxes(() => w = TraverseWindow(out dir, field.ToArray()));
        try
        {
            var p = TraversePoints(w);
            Assert.Equal(1000.0, p["P1"][0], 3);
            // P1 must still come out at (1000, 1100).
            Assert.Equal(1100.0, p["P1"][1], 3);
        }
        finally { w.Dispose(); Directory.Delete(dir, true); }
    }
}
