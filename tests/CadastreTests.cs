/*
 * xUnit tests that drive the cadastre program end to end: project setup, point-file input, height
 * sorting, triangulation, block picking, sheet printing, symbol libraries, round trips through the
 * project store, undo history and the routines that build final geometry. Most tests point a
 * MyClass at a fresh temp folder with Temp, fill arrays or write binary fixtures, call a Keep or
 * save method, then read the data back through a second instance that shares only the paths, and
 * assert counts and sample values. Window tests create a Cadastre and a project, reach private
 * handlers and fields by reflection through Call and Field, and let Answer's timer close the modal
 * dialogs. Most of them end with DeleteProject so the project folder goes away. Fixtures are
 * written field by field with BinaryWriter, in the order the readers are expected to consume them.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using MyCadastre;
using Xunit;

/// <summary>
/// Tests share no instance state: each builds its own MyClass, Cadastre or temp folder, so the
/// tests can run in any order.
/// </summary>
public class CadastreTests
{
    // Points every empty path field of MyClass at a file of its own name in a new temp folder
    static MyClass Temp(MyClass m = null)
    {
        // A caller may pass an existing instance, as the TIN test does with Cadastre.mySub, so the
        // window's own paths are redirected instead of a new object's.
        m = m ?? new MyClass();
        // The "N" format gives 32 hex digits with no hyphens, so every call gets its own folder
        // and repeated runs never read each other's files.
        string dir = Path.Combine(Path.GetTempPath(), "cad" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        // GetFields returns public fields only. Every public string that is empty, path or not, or
        // that contains "BrCadastre" becomes dir plus the field's name, so filePnt turns into
        // <temp>\cad<guid>\filePnt; other non-empty strings are left as they are.
        foreach (var f in typeof(MyClass).GetFields())
            if (f.FieldType == typeof(string) && (((string)f.GetValue(m)) == "" || ((string)f.GetValue(m)).Contains("BrCadastre")))
                f.SetValue(m, Path.Combine(dir, f.Name));
        // The same instance is returned, so Temp(win.mySub) can be called for its side effect
        // alone.
        return m;
    }

    static void Write(string file, Action<BinaryWriter> body)
    {
        // File.Create creates or truncates the file, and disposing the writer closes the stream,
        // so the reader under test can open the file right after Write returns.
        using (var bw = new BinaryWriter(File.Create(file))) body(bw);
    }

    // A fresh MyClass reading the files of m
    static MyClass Reader(MyClass m)
    {
        // Only the public string fields are copied, so the new instance reads the same files as m
        // while its arrays and counts keep their constructor values; a value it then holds must
        // have come from a file.
        var r = new MyClass();
        foreach (var f in typeof(MyClass).GetFields())
            if (f.FieldType == typeof(string)) f.SetValue(r, f.GetValue(m));
        return r;
    }

    // A closed square parcel n (1-based) with corners (x, y), (x + d, y + d), its points from index k
    static void Square(MyClass m, int n, string name, double x, double y, double d, ref int k)
    {
        // The label goes at the centre and the stored area is d*d, so Square(m, 1, "A", 0, 0, 10,
        // ...) puts the label at (5, 5) with area 100.
        m.namePoly[n] = name; m.LabelX[n] = x + d / 2; m.LabelY[n] = y + d / 2; m.areaPol[n] = d * d;
        // Points are stored 1-based from k + 1. Starting at k = 0, the first square fills indices
        // 1..5 and the second 6..10, which is why later tests expect kPol1[2] == 6 and kPol2[2] ==
        // 10.
        m.kPol1[n] = k + 1;
        // The ring runs up the left side, across the top and down the right side, clockwise with y
        // upward, and repeats its first corner as the fifth point to close.
        double[] px = { x, x, x + d, x + d, x }, py = { y, y + d, y + d, y, y };
        // k is passed by ref and advanced once per stored point, so consecutive calls lay squares
        // end to end in the same point arrays.
        for (int i = 0; i < 5; i++) { k++; m.PolyPointX[k] = px[i]; m.PolyPointY[k] = py[i]; }
        m.kPol2[n] = k;
    }

    // Answers the modal forms the job opens: a file dialog gets the file name and Open, a message box OK
    static Timer Answer(string file)
    {
        // A WinForms Timer ticks on the UI thread's message loop, and a modal dialog keeps pumping
        // that loop while its ShowDialog call blocks, so the handler can act inside the dialog. At
        // 500 ms it polls twice a second.
        var t = new Timer { Interval = 500 };
        t.Tick += (s, e) =>
        {
            foreach (Form f in Application.OpenForms)
            {
                // Only forms with one of these two captions are handled; any other open form, the
                // main window included, is skipped.
                if (f.Text != "Input Points File" && f.Text != "Points File Input") continue;
                ComboBox name = null; Button open = null, ok = null;
                // Controls are gathered breadth first. The list grows while it is walked by index,
                // and a foreach over a growing list would throw, so the index loop is what lets
                // nested panels' children be reached.
                var all = new System.Collections.Generic.List<Control> { f };
                for (int i = 0; i < all.Count; i++)
                    foreach (Control c in all[i].Controls) all.Add(c);
                foreach (Control c in all)
                {
                    // Only an exact ComboBox with empty text counts as the file-name box, which
                    // leaves out subclasses and combos that already show a value.
                    if (c.GetType() == typeof(ComboBox) && c.Text == "") name = (ComboBox)c;
                    if (c is Button && c.Text == "Open") open = (Button)c;
                    if (c is Button && c.Text == "OK") ok = (Button)c;
                }
                // At most one click per tick, and the method returns right after it, because the
                // click may close the form and change OpenForms during the loop.
                if (open != null && name != null) { name.Text = file; open.PerformClick(); return; }
                // A form with an OK button and no usable Open pair, such as a report of bad lines,
                // is dismissed with OK.
                if (ok != null) { ok.PerformClick(); return; }
            }
        };
        // The timer starts before the caller enters the blocking call, and it is returned so the
        // caller can stop it once that call comes back.
        t.Start();
        return t;
    }

    /// <summary>
    /// The project file holds two strings: the current project number as text, parsed later with
    /// Convert.ToInt32, then the project name.
    /// </summary>
    static string[] ReadProj(string file)
    {
        // The using disposes the reader even though the array is returned from inside it.
        using (var br = new BinaryReader(File.OpenRead(file)))
            return new[] { br.ReadString(), br.ReadString() };
    }

    [Fact]
    public void NewProject_WritesBrprojAndFilePathOpensIt()
    {
        var win = new Cadastre();
        win.NewProject("Town");
        // NewProject is expected to store "Town" as the name, with the number it gave the new
        // project in the first string.
        string[] proj = ReadProj(win.mySub.fileProj);
        Assert.Equal("Town", proj[1]);
        // No folder is expected for the next number, so NewProject made just one project folder.
        Assert.False(Directory.Exists(win.mySub.comPath + "BrProj" + (Convert.ToInt32(proj[0]) + 1)));

        // A fresh MyClass shows that FilePath rebuilds the current project from the stored project
        // file, not from the window's memory.
        var mySub = new MyClass();
        mySub.FilePath();
        Assert.Equal("Town", mySub.curProject);
        // The project folder is comPath plus "BrProj" plus the stored number, with no separator
        // added between them.
        Assert.Equal(mySub.comPath + "BrProj" + proj[0], mySub.cadPath);
        Assert.True(Directory.Exists(mySub.cadPath));
        // The points file is expected at dtm.pnt under the project folder, joined with a literal
        // backslash.
        Assert.Equal(mySub.cadPath + "\\dtm.pnt", mySub.filePnt);
        // Cleanup, so the project folder and its number do not carry over into other tests.
        win.DeleteProject();
    }

    [Fact]
    public void DeleteProject_RemovesFolderAndActionFiles()
    {
        var win = new Cadastre();
        win.NewProject("Gone");
        string dir = win.mySub.cadPath;
        // Files are placed in the project so the deletion has contents to remove and not just an
        // empty folder.
        File.WriteAllText(win.mySub.filePnt, "x");
        // The ".3" suffix mimics one numbered action file of the undo history; the assertions then
        // check that such numbered files go too.
        File.WriteAllText(win.mySub.factLine + ".3", "x");
        win.DeleteProject();
        Assert.False(Directory.Exists(dir));
        Assert.False(File.Exists(dir + "\\factlin.3"));
        // After deletion the stored project number is expected back at "0".
        Assert.Equal("0", ReadProj(win.mySub.fileProj)[0]);
        var mySub = new MyClass();
        mySub.FilePath();
        // With project number 0, FilePath is expected to yield an empty project folder path.
        Assert.Equal("", mySub.cadPath);
    }

    [Fact]
    public void Job1_DesignPoints_BadLinesReportedGoodLinesLoaded()
    {
        var win = new Cadastre();
        win.NewProject("Design");
        string txt = Path.Combine(Path.GetTempPath(), "design" + Guid.NewGuid().ToString("N") + ".txt");
        // Four lines: space separated; comma separated with a code; a name with only one number;
        // and three numbers with no name. Only the third cannot be read.
        File.WriteAllText(txt, "D1 100.0 200.0\nD2,150.0,200.0,1\nBAD 12.0\n100.0 260.0 5.5\n");
        int iCond;
        // Answer feeds the file name to the points-file dialog and then clicks OK on whatever
        // report follows.
        var t = Answer(txt);
        win.mySub.PointsDesign(out iCond);
        t.Stop();
        // iCond -1 signals that bad lines were found; in design input they are skipped and not
        // fatal.
        Assert.Equal(-1, iCond);
        win.mySub.PointProjLoad();
        // Counts are last indices, 0-based: 2 means three points, D1 at 0, D2 at 1 and the unnamed
        // line at 2.
        Assert.Equal(2, win.mySub.PointProjCount);
        // D2 comes from the comma-separated line, so commas are expected to work as separators
        // too.
        Assert.Equal("D2", win.mySub.nameProj[1]);
        Assert.Equal(1, win.mySub.nProj1[1]);
        // The unnamed fourth line is expected to get the name "4", matching its line number in the
        // file, with its third number as the height.
        Assert.Equal("4", win.mySub.nameProj[2]);
        Assert.Equal(5.5, win.mySub.zProj[2]);
        win.DeleteProject();
    }

    [Fact]
    public void Job2_SurveyPoints_ANamedLineWithoutYRejectsTheFile()
    {
        var win = new Cadastre();
        win.NewProject("Survey");
        string txt = Path.Combine(Path.GetTempPath(), "survey" + Guid.NewGuid().ToString("N") + ".txt");
        // The second line names a point but gives no Y.
        File.WriteAllText(txt, "S1 100.0 200.0 50.0\nBAD 12.0\n");
        var t = Answer(txt);
        // SurveyPoints_Click is private, so it is invoked by reflection with a null sender.
        Call(win, "SurveyPoints_Click", null, EventArgs.Empty);
        t.Stop();
        // Unlike design input, one bad line in survey input rejects the whole file: iCond is -1
        // and no points file is written.
        Assert.Equal(-1, (int)Field(win, "iCond"));
        Assert.False(File.Exists(win.mySub.filePnt));
        win.DeleteProject();
    }

    [Fact]
    public void Job2_SurveyPointsFile_IsTheLayoutPointLoadReads()
    {
        var m = Temp();
        string[] name = { "S1", "S2", "S3", "S4", "S5" };
        for (int i = 0; i < 5; i++)
        {
            // Point and height arrays get the same five records, so the two files written next
            // should agree.
            m.namePnt[i] = name[i]; m.PointX[i] = 10 * i; m.PointY[i] = 5 * i; m.PointZ[i] = 100 + i; m.nCode1[i] = i;
            m.nameHeig[i] = name[i]; m.xHeig[i] = 10 * i; m.yHeig[i] = 5 * i; m.zHeig[i] = 100 + i;
        }
        // kHeight and the counts passed below are last indices: 4 means the five entries at 0..4.
        int kHeight = 4;
        // KeepPntHeig writes both the points file and the height file in one call and updates the
        // extent passed by ref.
        CadastreFileStore.KeepPntHeig(m.filePnt, m.fileHeight, ref m.xmin, ref m.ymin, ref m.xmax, ref m.ymax, ref m.zmin, ref m.zmax,
            4, 4, m.namePnt, m.PointX, m.PointY, m.PointZ, m.nCode1, m.nCode2, ref kHeight, m.nameHeig, m.xHeig, m.yHeig, m.zHeig);
        // A second temp instance shares only the two file paths, so everything it holds afterwards
        // comes from those files.
        var r = Temp(); r.filePnt = m.filePnt; r.fileHeight = m.fileHeight;
        r.PointLoad();
        // kPntPlus 4 is the last index of the five points; index 3 holds S4 with Y = 5 * 3 = 15
        // and code 3.
        Assert.Equal(4, r.kPntPlus);
        Assert.Equal("S4", r.namePnt[3]);
        Assert.Equal(15.0, r.PointY[3]);
        Assert.Equal(3, r.nCode1[3]);
        // xmax 40 is the largest X, 10 * 4, so the extent is expected to be stored in and read
        // back from the points file.
        Assert.Equal(40.0, r.xmax);
        r.PointHeight();
        Assert.Equal(4, r.kHeight);
        // zHeig[4] is 100 + 4, the fifth height point read back from the height file.
        Assert.Equal(104.0, r.zHeig[4]);
    }

    [Fact]
    public void Job3_HeightSorting_SortsByYAndDropsNearRepeats()
    {
        var m = Temp();
        Write(m.fileHeight, bw =>
        {
            // H2 lies about 0.028 from H1, close enough to count as a repeat. The remaining Y
            // values 30, 10, 20, 0 sort to H4, H1, H3, H0.
            double[,] p = { { 0, 30, 1 }, { 0, 10, 2 }, { 0.02, 10.02, 2.03 }, { 0, 20, 3 }, { 0, 0, 4 } };
            // The header is the last index, 4, for the five records that follow.
            bw.Write(4);
            for (int i = 0; i < 5; i++) { bw.Write("H" + i); bw.Write(p[i, 0]); bw.Write(p[i, 1]); bw.Write(p[i, 2]); }
        });
        m.HeightSorting();
        m.PointHeight();
        // Five records minus the dropped H2 leaves four, last index 3; H1 comes before H2 in the
        // file and is the one kept.
        Assert.Equal(3, m.kHeight);
        Assert.Equal(new[] { "H4", "H1", "H3", "H0" }, new[] { m.nameHeig[0], m.nameHeig[1], m.nameHeig[2], m.nameHeig[3] });
    }

    [Fact]
    public void Job3_HeightSorting_ACutShortFileIsLeftAsItIs()
    {
        var m = Temp();
        Write(m.fileHeight, bw =>
        {
            // The header promises five records (last index 4) but only three follow, so reading
            // runs off the end of the file.
            bw.Write(4);
            for (int i = 0; i < 3; i++) { bw.Write("H" + i); bw.Write(0.0); bw.Write(10.0 * (3 - i)); bw.Write(1.0 + i); }
        });
        byte[] before = File.ReadAllBytes(m.fileHeight);
        m.HeightSorting();
        // A truncated file is expected to stay byte for byte unchanged rather than be rewritten in
        // part.
        Assert.Equal(before, File.ReadAllBytes(m.fileHeight));
    }

    [Fact]
    public void Job4_Tin_FromHeightPoints_KeptAndReadBack()
    {
        var win = new Cadastre();
        // The window's own MyClass is redirected to a temp folder, so TinBuild reads and writes
        // there and needs no project.
        Temp(win.mySub);
        Write(win.mySub.fileHeight, bw =>
        {
            bw.Write(8);
            // Nine points on a 3 by 3 grid with 20 m spacing. The 0.3 * i nudge in X keeps columns
            // from being exactly vertical, and the integer division i / 3 gives the row.
            for (int i = 0; i < 9; i++) { bw.Write("H" + i); bw.Write(20.0 * (i % 3) + 0.3 * i); bw.Write(20.0 * (i / 3)); bw.Write(100.0 + i); }
        });
        win.TinBuild();
        win.mySub.TriangInput(win.mySub.fileTrian);
        // Each triangle is stored as four vertices, the first repeated to close it, so kTriang is
        // a multiple of 4 and at least 32 means eight or more triangles.
        Assert.True(win.mySub.kTriang >= 8 * 4);
        Assert.Equal(0, win.mySub.kTriang % 4);
        // Index 4 closes the first triangle and repeats vertex 1.
        Assert.Equal(win.mySub.xTre[1], win.mySub.xTre[4]);
    }

    /// <summary>
    /// Reflection on non-public instance fields. GetField returns null for a missing name, so a
    /// misspelt name throws NullReferenceException here.
    /// </summary>
    static object Field(object o, string name) =>
        o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

    /// <summary>
    /// Invoke wraps any exception the handler throws in TargetInvocationException. With no
    /// arguments, params passes an empty array, which suits a parameterless method.
    /// </summary>
    static void Call(object o, string name, params object[] a) =>
        o.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, a);

    [Fact]
    public void Job5_Block_PickedParcelsAndTheCountOfThoseInside()
    {
        var win = new Cadastre();
        win.NewProject("Block");
        var status = (StatusBarPanel)Field(win, "panel1");
        // With no parcels stored yet, Block reports that and does not wait for picks.
        Call(win, "Block_Click", null, EventArgs.Empty);
        Assert.Equal("Block: the project has no parcels (fpoly.pol)", status.Text);

        var m = win.mySub;
        int k = 0;
        Square(m, 1, "A", 0, 0, 10, ref k);
        Square(m, 2, "B", 10, 0, 10, ref k);
        Square(m, 3, "C", 20, 0, 10, ref k);
        // D spans (22, 2) to (25, 5), so it lies wholly inside C, which spans (20, 0) to (30, 10).
        Square(m, 4, "D", 22, 2, 3, ref k);
        m.kPoly = 4;
        // KeepPoly writes the parcels, and the private DataLoad then reloads them into the window
        // and sets the scale and origin fields read below.
        m.KeepPoly();
        Call(win, "DataLoad");
        // the menu, left clicks in A and C, a right click ends
        Call(win, "Block_Click", null, EventArgs.Empty);
        // (8, 8) lies in A and (28, 8) in C but outside D.
        foreach (var p in new[] { new[] { 8.0, 8.0 }, new[] { 28.0, 8.0 } })
        {
            int xw, yw;
            // Ground coordinates are turned into panel pixels with the window's current scale and
            // origins, so the clicks land where DataLoad drew the parcels.
            CadastreFileStore.XYtoWIN(p[0], p[1], (double)Field(win, "scaleToWin"), (double)Field(win, "xBegX"), (double)Field(win, "yBegY"),
                (int)Field(win, "xBegWin"), (int)Field(win, "yBegWin"), out xw, out yw);
            Call(win, "panel7_MouseDown", null, new MouseEventArgs(MouseButtons.Left, 1, xw, yw, 0));
        }
        // A right click ends picking; its position is ignored here, so 0, 0 is passed.
        Call(win, "panel7_MouseDown", null, new MouseEventArgs(MouseButtons.Right, 1, 0, 0, 0));
        // Two parcels were picked, A and C, and one parcel, D, is reported as lying inside them.
        Assert.Equal("Block: 2 parcel(s), 1 inside", status.Text);
        // Mode 3 reads a parcel file into the namePolyFin arrays. The picked parcels are in
        // fblockPoly, the ones inside them in fpolyInter.
        m.LoadKeepPoly(3, m.fblockPoly);
        Assert.Equal(new[] { "A", "C" }, new[] { m.namePolyFin[1], m.namePolyFin[2] });
        m.LoadKeepPoly(3, m.fpolyInter);
        Assert.Equal("D", m.namePolyFin[1]);
        win.DeleteProject();
    }

    [Fact]
    public void Job5_Block_TwoPicksInAParcelWithSixtyInside()
    {
        var win = new Cadastre();
        win.NewProject("Block60");
        var status = (StatusBarPanel)Field(win, "panel1");
        var m = win.mySub;
        int k = 0;
        // One 100 m parcel A with its label at (50, 50).
        Square(m, 1, "A", 0, 0, 100, ref k);
        for (int i = 0; i < 60; i++)
            Square(m, i + 2, "S" + i, 5 + i % 10 * 9, 5 + i / 10 * 9, 3, ref k);
        m.kPoly = 61;
        m.KeepPoly();
        Call(win, "DataLoad");
        // two left clicks in A near its label, a right click ends
        Call(win, "Block_Click", null, EventArgs.Empty);
        // (50, 50) is A's label and also a corner of S55 (column 5, row 5); (49, 49) falls in the
        // gap between squares. Both are expected to pick A.
        foreach (var p in new[] { new[] { 50.0, 50.0 }, new[] { 49.0, 49.0 } })
        {
            int xw, yw;
            CadastreFileStore.XYtoWIN(p[0], p[1], (double)Field(win, "scaleToWin"), (double)Field(win, "xBegX"), (double)Field(win, "yBegY"),
                (int)Field(win, "xBegWin"), (int)Field(win, "yBegWin"), out xw, out yw);
            Call(win, "panel7_MouseDown", null, new MouseEventArgs(MouseButtons.Left, 1, xw, yw, 0));
        }
        Call(win, "panel7_MouseDown", null, new MouseEventArgs(MouseButtons.Right, 1, 0, 0, 0));
        // All sixty small squares are expected to be counted inside A, even though A was picked
        // twice.
        Assert.EndsWith(", 60 inside", status.Text);
        m.LoadKeepPoly(3, m.fpolyInter);
        // kPoly here is the count read back, 60, with names 1-based from S0 to S59 in the order
        // they were stored.
        Assert.Equal(60, m.kPoly);
        Assert.Equal(new[] { "S0", "S59" }, new[] { m.namePolyFin[1], m.namePolyFin[60] });
        win.DeleteProject();
    }

    [Fact]
    public void Job6_PrintSheet_FillsParcelAndDrawsPoint()
    {
        var m = Temp();
        // SetColour fills the brush and pen tables that the printing calls index by colour number.
        CadastreFileStore.SetColour(m.brColor, m.pnColor);
        int k = 0;
        // Square P1 spans (0, -20) to (20, 0), with negative Y going down the page from the sheet
        // origin.
        Square(m, 1, "P1", 0, -20, 20, ref k);
        m.nSymbPoly[1] = 7;
        // Parcel symbol 7 uses background colour 3, so the parcel's inside should be painted with
        // brush 3.
        m.npSign1[1] = 7; m.npSign2[1] = 7; m.nBackCol[7] = 3;
        // These six values are passed as the sheet corner arrays for both print calls.
        double[] xc = { 0, 0, 0, 85, 85, 0 }, yc = { 0, -110, 0, 0, -110, -110 };
        var bmp = new Bitmap(1000, 1200);
        using (var g = Graphics.FromImage(bmp))
        {
            g.Clear(Color.White);
            // The page is drawn into a 1000 by 1200 bitmap with the default unit of hundredths of
            // an inch, so pixels can be checked directly.
            var e = new PrintPageEventArgs(g, new Rectangle(0, 0, 900, 1100), new Rectangle(0, 0, 1000, 1200), new PageSettings());
            // 0.254 is millimetres per hundredth of an inch, 500 the scale and 50, 50 the margins
            // in hundredths.
            CadastreFileStore.Print_Polygons(e, m.fitemPoly, 1, m.namePoly, m.kPol1, m.kPol2, m.LabelX, m.LabelY, m.areaPol,
                m.areaLeg, m.nSymbPoly, new int[10], m.PolyPointX, m.PolyPointY, new int[10], new int[10], new double[100], new double[100],
                1, m.npSign1, m.npSign2, m.npItem, m.nBackCol, m.npTxtCol, m.hpFont, m.spInscr, m.nOneSymb, new int[100], new int[100],
                m.nColorItm, m.brColor, m.pnColor, 0.254, 500, xc, yc, 50, 50, 1,
                new double[100], new double[100], new double[100], new double[100], new int[100], new double[100], new double[100]);
            // A single point, last index 0, at (40, -60), well outside the parcel.
            m.namePnt[0] = "A"; m.PointX[0] = 40; m.PointY[0] = -60;
            CadastreFileStore.Print_Points(e, m.fsymbPnt, 0.254, 500, xc, yc, 0, m.namePnt, m.PointX, m.PointY, m.PointZ,
                0, m.PointX, m.PointY, new int[10], m.nCode1, m.nCode2, 0, m.numRec, m.numbUser, new int[100], new int[100],
                m.nColor, 50, 50, m.brColor, m.pnColor, 1);
        }
        // 10 m at 1:500 is 2 cm, 79 hundredths of an inch
        Assert.Equal(m.brColor[3].Color.ToArgb(), bmp.GetPixel(50 + 79, 50 + 79).ToArgb());
        // Point A: 40 m at 1:500 is 80 mm, or 315 hundredths; 60 m is 120 mm, or 472 hundredths,
        // so its symbol is expected to be black there.
        Assert.Equal(Color.Black.ToArgb(), bmp.GetPixel(50 + 315, 50 + 472).ToArgb());
        // Ground (10, -70) is below the parcel and away from the point, so the pixel there stays
        // white.
        Assert.Equal(Color.White.ToArgb(), bmp.GetPixel(50 + 79, 50 + 472 + 79).ToArgb());
    }

    [Fact]
    public void Job6_PrintSheet_ParcelOnTheDataCornerPrintsWhole()
    {
        var m = Temp();
        CadastreFileStore.SetColour(m.brColor, m.pnColor);
        // the square (100,200)-(120,220) from its upper left vertex; its lower left vertex is the data's minimum
        double[] px = { 100, 120, 120, 100, 100 }, py = { 220, 220, 200, 200, 220 };
        // The ring is filled by hand instead of with Square so that it starts at the upper-left
        // vertex, the case this test is about.
        for (int i = 0; i < 5; i++) { m.PolyPointX[i + 1] = px[i]; m.PolyPointY[i + 1] = py[i]; }
        m.kPoly = 1; m.namePoly[1] = "S"; m.LabelX[1] = 110; m.LabelY[1] = 210; m.areaPol[1] = 400; m.kPol1[1] = 1; m.kPol2[1] = 5;
        m.nSymbPoly[1] = 7; m.kPolySymb = 1; m.npSign1[1] = 7; m.nBackCol[7] = 3;
        // The extent passed equals the square exactly, so the parcel touches the data's minimum
        // corner.
        var sheet = new PrintSheet(m, 100, 200, 120, 220, false);
        var bmp = new Bitmap(1000, 1200);
        using (var g = Graphics.FromImage(bmp))
        {
            g.Clear(Color.White);
            // The private print-page handler is invoked directly with a bitmap-backed Graphics, so
            // no printer or preview dialog is needed.
            Call(sheet, "docToPreview_PrintPage", null,
                new PrintPageEventArgs(g, new Rectangle(0, 0, 900, 1100), new Rectangle(0, 0, 1000, 1200), new PageSettings()));
        }
        // Every pixel painted with brush 3 is counted; an area near 394 by 394 shows the full
        // square was drawn, and one clipped at the corner would give about half.
        int filled = 0;
        for (int x = 0; x < bmp.Width; x++)
            for (int y = 0; y < bmp.Height; y++)
                if (bmp.GetPixel(x, y).ToArgb() == m.brColor[3].Color.ToArgb()) filled++;
        // 20 m at 1:200 is 10 cm, 394 hundredths of an inch: the whole square, not half of it
        Assert.InRange(filled, 0.95 * 394 * 394, 1.05 * 394 * 394);
    }

    static void fsymbPnt(string file)
    {
        // Two point-symbol records. The loaders are expected to report the first as user number 7,
        // description "Pole", height 6, with two pixels at (1, 2) in colour 3 and (4, 5) in colour
        // 1. The second is a text record that they read as user number 8, height 9, description
        // "Text".
        Write(file, bw =>
        {
            bw.Write("1"); bw.Write(0); bw.Write(7); bw.Write("Pole"); bw.Write(0.0); bw.Write(0.0);
            bw.Write(5); bw.Write(6); bw.Write(0);
            bw.Write(2); bw.Write(1); bw.Write(2); bw.Write(3); bw.Write(4); bw.Write(5); bw.Write(1);
            bw.Write("2"); bw.Write(1); bw.Write(9); bw.Write(2); bw.Write("T"); bw.Write(8); bw.Write("Text"); bw.Write(0.0); bw.Write(0.0); bw.Write(1); bw.Write(1);
        });
    }

    [Fact]
    public void Job7_PointSymbol_OnPixelGridAndBack()
    {
        var m = Temp();
        fsymbPnt(m.fsymbPnt);
        // PointSymbLoad gives the record count and the per-record user numbers and heights used to
        // find a symbol by number.
        CadastreFileStore.PointSymbLoad(m.fsymbPnt, out m.kSymbPnt, m.numRec, m.numbUser, m.heiSymb);
        Assert.Equal(2, m.kSymbPnt);
        int iLong, iWid, iHei, kPix, mClr, kPixel;
        string sDscr, sTxt;
        int[] ix = new int[10], iy = new int[10], col = new int[10];
        // The symbol is looked up by user number 7, not by record position.
        CadastreFileStore.SelSymbPnt(m.fsymbPnt, 7, m.kSymbPnt, m.numRec, m.numbUser,
            out iLong, out iWid, out iHei, out sDscr, out kPix, ix, iy, col, out sTxt, out mClr);
        Assert.Equal("Pole", sDscr);
        Assert.Equal(2, kPix);
        double[] xs = new double[20], ys = new double[20];
        int[] nc = new int[20];
        int kSqu = 0;
        for (int j = 1; j <= kPix; j++)
        {
            // Each pixel becomes an 8 by 8 square at origin (100, 50), so pixel (1, 2) covers
            // (108, 66) to (116, 74).
            double x = 100 + ix[j] * 8, y = 50 + iy[j] * 8;
            double[] cx = { x, x, x + 8, x + 8, x }, cy = { y, y + 8, y + 8, y, y };
            // Five corners per square, closed like the parcel rings, each carrying its pixel's
            // colour.
            for (int c = 0; c < 5; c++) { kSqu++; xs[kSqu] = cx[c]; ys[kSqu] = cy[c]; nc[kSqu] = col[j]; }
        }
        int[] gx = new int[20], gy = new int[20], gc = new int[20];
        // GridPixel is expected to turn the squares back into the same pixel cells and colours,
        // relative to the same origin.
        CadastreFileStore.GridPixel(kSqu, xs, ys, nc, out kPixel, gx, gy, gc, 100, 50);
        Assert.Equal(2, kPixel);
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 1 }, new[] { gx[1], gy[1], gc[1], gx[2], gy[2], gc[2] });
    }

    [Fact]
    public void Job8_ProjectStore_PointsLinesAndParcelsWithInnerRings()
    {
        var m = Temp();
        // Counts are last indices: points 0 and 1 are stored, and kPntInput marks both as input
        // points.
        m.kPntPlus = 1; m.kPntInput = 1;
        m.namePnt[0] = "A"; m.PointX[0] = 1; m.PointY[0] = 2; m.PointZ[0] = 3; m.nCode1[0] = 4; m.nCode2[0] = 5;
        m.namePnt[1] = "B"; m.PointX[1] = 6; m.PointY[1] = 7;
        m.KeepPoint();
        // One line, code 9, running over points 1 to 2 of the line arrays.
        m.kLineInput = 1; m.nLineCode[1] = 9; m.Index1[1] = 1; m.Index2[1] = 2;
        m.LineX[1] = 0; m.LineY[1] = 0; m.LineX[2] = 5; m.LineY[2] = 5;
        m.KeepLine();
        int k = 0;
        Square(m, 1, "P1", 0, 0, 10, ref k);
        Square(m, 2, "P2", 20, 0, 10, ref k);
        m.kPoly = 2;
        // Each parcel is given one inner ring. sInter holds a value per ring, and
        // NodeKey1/NodeKey2 give the ring's first and last index into xInter/yInter.
        m.kPolyInside[1] = 1; m.kPolyInside[2] = 1;
        m.sInter[1] = 1.5; m.NodeKey1[1] = 1; m.NodeKey2[1] = 2;
        m.sInter[2] = 2.5; m.NodeKey1[2] = 3; m.NodeKey2[2] = 4;
        for (int i = 1; i <= 4; i++) { m.xInter[i] = i; m.yInter[i] = 10 * i; }
        m.KeepPoly();

        // The reader shares only these three files; its other paths stay in its own temp folder.
        var r = Temp(); r.filePnt = m.filePnt; r.fileLine = m.fileLine; r.filePoly = m.filePoly;
        r.PointLoad();
        Assert.Equal(1, r.kPntPlus);
        Assert.Equal(5, r.nCode2[0]);
        Assert.Equal("B", r.namePnt[1]);
        r.LineLoad();
        Assert.Equal(9, r.nLineCode[1]);
        Assert.Equal(5.0, r.LineY[2]);
        // PolygonLoad fills the inner-ring counts into the array passed by ref.
        r.PolygonLoad(ref r.kPolyInside);
        Assert.Equal(2, r.kPoly);
        // kPol1[2] is 6 for the second square, whose first corner is (20, 0).
        Assert.Equal(20.0, r.PolyPointX[r.kPol1[2]]);
        Assert.Equal(new[] { 1, 1 }, new[] { r.kPolyInside[1], r.kPolyInside[2] });
        Assert.Equal(new[] { 1.5, 2.5 }, new[] { r.sInter[1], r.sInter[2] });
        Assert.Equal(new[] { 3, 4 }, new[] { r.NodeKey1[2], r.NodeKey2[2] });
        // yInter[4] = 10 * 4 shows the inner-ring coordinates travel with the parcel file.
        Assert.Equal(40.0, r.yInter[4]);
    }

    [Fact]
    public void Job8_ProjectStore_SourceNodesInscriptionsVerticesDesign()
    {
        var m = Temp();
        // All counts are last indices. Arrays 0..2 are filled below, so each store has its full
        // range present.
        m.kPntSource = 1; m.kNodeTopo = 2; m.kPntPlus = 1; m.FinalPointCount = 1; m.kVert = 2; m.PointProjCount = 1; m.kProjInput = 1;
        for (int i = 0; i <= 2; i++)
        {
            m.nameSour[i] = "S" + i; m.xSour[i] = i; m.ySour[i] = 2 * i; m.zSour[i] = 3 * i; m.nSour1[i] = 4 * i; m.nSour2[i] = 5 * i;
            m.nameNode[i] = "N" + i; m.xNode[i] = 6 * i; m.yNode[i] = 7 * i;
            m.xPntInscr[i] = 8 * i; m.yPntInscr[i] = 9 * i; m.PointHorVerFlags[i] = i;
            m.nVert[i] = 10 * i; m.nameVert[i] = "V" + i; m.xVert[i] = i; m.yVert[i] = i; m.zVert[i] = 11 * i;
            m.nameProj[i] = "D" + i; m.xProj[i] = i; m.yProj[i] = i; m.zProj[i] = 12 * i; m.nProj1[i] = i; m.nProj2[i] = 13 * i;
        }
        // The paired LoadKeep methods take a mode: here 2 writes. Each method has its own numbers,
        // so check the mode before reusing one.
        m.KeepPntSour(); m.KeepNode(); m.LoadKeepInscr(2); m.VertexLoadKeep(2); m.KeepPointProj();
        var r = Reader(m);
        // Reader copies every path, so each loader here reads what m just wrote.
        r.LoadPntSour(); r.LoadNode(); r.LoadKeepInscr(1); r.VertexLoadKeep(1); r.PointProjLoad();
        Assert.Equal(new[] { 1, 2, 1, 2, 1, 1 }, new[] { r.kPntSource, r.kNodeTopo, r.kPntPlus, r.kVert, r.PointProjCount, r.kProjInput });
        // For example, zSour[1] = 3 * 1, yNode[2] = 7 * 2 = 14 and nVert[2] = 10 * 2 = 20.
        Assert.Equal(new object[] { "S1", 3.0, 5, "N2", 14.0, 9.0, 1, 20, "V2", 22.0, "D1", 12.0, 13 },
            new object[] { r.nameSour[1], r.zSour[1], r.nSour2[1], r.nameNode[2], r.yNode[2], r.yPntInscr[1], r.PointHorVerFlags[1],
                r.nVert[2], r.nameVert[2], r.zVert[2], r.nameProj[1], r.zProj[1], r.nProj2[1] });
        // xPntInscr[1] is changed before InscriptionFin(2) writes, so reading 99 back shows this
        // file, not the earlier store, is what r reads.
        m.xPntInscr[1] = 99; m.InscriptionFin(2);
        r.InscriptionFin(1);
        // InscriptionFin is expected to carry FinalPointCount along with the inscriptions.
        Assert.Equal(new[] { 1.0, 99.0 }, new[] { (double)r.FinalPointCount, r.xPntInscr[1] });

        // files only other parts write: design nodes, added inscriptions, final points
        Write(m.fnodeProj, bw => { bw.Write(2); bw.Write(1.0); bw.Write(2.0); bw.Write(3.0); bw.Write(4.0); });
        // The trailing integer of the added-inscription file, 7, is expected to come back as
        // kProjInput.
        Write(m.fAddInscr, bw => { bw.Write(1); bw.Write("Txt"); bw.Write(5.0); bw.Write(6.0); bw.Write(1); bw.Write(3); bw.Write(7); });
        Write(m.fpointFinal, bw =>
        {
            // A last index of 1, then six doubles of extent, the sixth read back as zmax; then
            // records 0 and 1 of name, X, Y, Z and two codes.
            bw.Write(1); for (int i = 0; i < 6; i++) bw.Write(1.0 * i);
            for (int i = 0; i <= 1; i++) { bw.Write("F" + i); bw.Write(1.0); bw.Write(2.0); bw.Write(3.0 + i); bw.Write(i); bw.Write(2 * i); }
        });
        r.NodeProjLoad(); r.AddInscrLoad(); r.PointLoadFin();
        // yNodeProj[2] is 4 because the node pairs follow the count 1-based: (1, 2) then (3, 4).
        Assert.Equal(new object[] { 2, 4.0, 1, "Txt", 6.0, 3, 7, 1, "F1", 4.0, 2, 5.0 },
            new object[] { r.kNodeProj, r.yNodeProj[2], r.kAddInscript, r.sAddInscr[1], r.yAddInscr[1], r.nInsCol[1], r.kProjInput,
                r.FinalPointCount, r.namePntFin[1], r.FinalPointZ[1], r.nCode2Fin[1], r.zmax });
    }

    [Fact]
    public void Job8_ProjectStore_TopologyDesignLinesItemsBorder()
    {
        var m = Temp();
        // sArea and arExter are set here and checked after these stores come back, before
        // KeepExter stores them alone.
        m.kLineTopo = 2; m.kLineProj = 1; m.kTopoProj = 1; m.kItemCoord = 2; m.kBorder = 2; m.sArea = 7.5; m.arExter = 8.5;
        for (int n = 1; n <= 2; n++)
        {
            m.radLine[n] = n; m.LineKey1[n] = 2 * n - 1; m.LineKey2[n] = 2 * n;
            m.numSign[n] = n; m.numItem[n] = 3 * n; m.xItem[n] = n; m.yItem[n] = 4 * n; m.azItem[n] = 0.5 * n;
        }
        for (int i = 0; i <= 4; i++)
        {
            m.xLine[i] = i; m.yLine[i] = 10 * i; m.xLinProj[i] = 2 * i; m.yLinProj[i] = 20 * i;
            m.xLinTopo[i] = 3 * i; m.yLinTopo[i] = 30 * i; m.xBorder[i] = 4 * i; m.yBorder[i] = 40 * i;
        }
        m.iLongProj[1] = 1; m.RadProj[1] = 5; m.xRadProj[1] = 6; m.yRadProj[1] = 7; m.LineStartIndex[1] = 1; m.LineEndIndex[1] = 3;
        m.RadTopo[1] = 9; m.ProjectTopoKey1[1] = 1; m.ProjectTopoKey2[1] = 2;
        // Here the mode numbers differ: ItemLoadKeep writes with 2, while KeepLoadBorder writes
        // with 1 and reads with 2.
        m.KeepLineTopo(); m.KeepProjLine(); m.KeepTopoProj(); m.ItemLoadKeep(2); m.KeepLoadBorder(1);
        var r = Reader(m);
        r.LineTopoLoad(); r.LineProjLoad(); r.TopoProjLoad(); r.ItemLoadKeep(1); r.KeepLoadBorder(2);
        Assert.Equal(new[] { 2, 1, 1, 2, 2 }, new[] { r.kLineTopo, r.kLineProj, r.kTopoProj, r.kItemCoord, r.kBorder });
        // For example, xLinProj[3] = 2 * 3 = 6, yLinTopo[2] = 30 * 2 = 60, numItem[2] = 3 * 2 = 6
        // and yBorder[2] = 40 * 2 = 80.
        Assert.Equal(new[] { 2.0, 3, 4, 4, 40, 6, 7, 3, 6, 60, 9, 2, 3, 60, 6, 8, 1, 7.5, 8.5, 80 },
            new[] { r.radLine[2], r.LineKey1[2], r.LineKey2[2], r.xLine[4], r.yLine[4], r.xRadProj[1], r.yRadProj[1], r.LineEndIndex[1],
                r.xLinProj[3], r.yLinProj[3], r.RadTopo[1], r.ProjectTopoKey2[1], r.xLinTopo[1], r.yLinTopo[2], r.numItem[2], r.yItem[2],
                r.azItem[2], r.sArea, r.arExter, r.yBorder[2] });
        // New values show KeepExter and ExterLoad carry the two areas by themselves.
        m.sArea = 1.5; m.arExter = 2.5; m.KeepExter();
        r.ExterLoad();
        Assert.Equal(new[] { 1.5, 2.5 }, new[] { r.sArea, r.arExter });

        // files only other parts write: dangles, final lines
        Write(m.fileDangle, bw => { bw.Write(1); bw.Write(0.5); bw.Write(1); bw.Write(2); bw.Write(1.0); bw.Write(2.0); bw.Write(3.0); bw.Write(4.0); });
        // One line with code 6, then a 1, width 0.3 and four doubles, then its index range 1 to 2
        // and the coordinates of its two points.
        Write(m.flineFinal, bw =>
        {
            bw.Write(1); bw.Write(6); bw.Write(1); bw.Write(0.3); bw.Write(0.0); bw.Write(0.0); bw.Write(0.0); bw.Write(0.0);
            bw.Write(1); bw.Write(2); bw.Write(1.0); bw.Write(2.0); bw.Write(3.0); bw.Write(4.0);
        });
        r.DangleLoad(); r.LineLoadFin();
        // IndexInside2[1] 2 and IntersectY[2] 4.0 come from the dangle record's index pair and its
        // second point.
        Assert.Equal(new[] { 1, 2, 1, 6, 2 }, new[] { r.kDangle, r.IndexInside2[1], r.kLineFinal, r.nCodeFin[1], r.FinalIndex2[1] });
        Assert.Equal(new[] { 0.5, 4.0, 0.3, 4.0 }, new[] { r.zParc[1], r.IntersectY[2], r.FinalWidths[1], r.FinalY[2] });
    }

    [Fact]
    public void Job8_ProjectStore_DesignSourceAndFinalParcels()
    {
        var m = Temp();
        m.kPolyProj = 2; m.kPolySource = 1; m.kPoly = 1;
        // Design parcel 1 covers points 1..3 and parcel 2 points 4..5.
        m.PolyKey1[1] = 1; m.PolyEnd[1] = 3; m.PolyKey1[2] = 4; m.PolyEnd[2] = 5;
        m.nameSource[1] = "Src"; m.xLabSource[1] = 1; m.yLabSource[1] = 2; m.arCalcSource[1] = 3; m.arLegSource[1] = 4;
        m.k1Source[1] = 1; m.k2Source[1] = 2;
        m.namePolyFin[1] = "Fin"; m.FinalLabelX[1] = 5; m.FinalLabelY[1] = 6; m.arCalcFin[1] = 7; m.FinalPolyKey1[1] = 1; m.FinalEndIndex[1] = 2;
        for (int i = 1; i <= 5; i++)
        {
            m.xPolProj[i] = i; m.yPolProj[i] = 10 * i; m.xSource[i] = 2 * i; m.ySource[i] = 20 * i; m.FinalPolyX[i] = 3 * i; m.FinalPolyY[i] = 30 * i;
        }
        // The ".blk" suffix keeps this round trip apart from fpolyFinal, which is written by hand
        // below. LoadKeepPoly writes with mode 1 and reads with 3.
        m.KeepPolyProj(); m.LoadKeepSource(2); m.LoadKeepPoly(1, m.fpolyFinal + ".blk");
        var r = Reader(m);
        r.PolyProjLoad(); r.LoadKeepSource(1); r.LoadKeepPoly(3, m.fpolyFinal + ".blk");
        Assert.Equal(new[] { 2, 4, 5, 3, 1, 2, 1, 2 },
            new[] { r.kPolyProj, r.PolyKey1[2], r.PolyEnd[2], r.PolyPointCount[1], r.kPolySource, r.k2Source[1], r.kPoly, r.FinalEndIndex[1] });
        Assert.Equal(new object[] { 5.0, 50.0, "Src", 4.0, 40.0, "Fin", 7.0, 60.0 },
            new object[] { r.xPolProj[5], r.yPolProj[5], r.nameSource[1], r.arLegSource[1], r.ySource[2], r.namePolyFin[1], r.arCalcFin[1], r.FinalPolyY[2] });

        // final parcels: written only by another part
        Write(m.fpolyFinal, bw =>
        {
            // One final parcel: name, label X and Y, calculated and legend areas, symbol 5 and
            // flag 1, then index range 1 to 2 and two points.
            bw.Write(1); bw.Write("F1"); bw.Write(1.0); bw.Write(2.0); bw.Write(3.0); bw.Write(4.0); bw.Write(5); bw.Write(1);
            bw.Write(1); bw.Write(2); bw.Write(7.0); bw.Write(8.0); bw.Write(9.0); bw.Write(10.0);
        });
        r.PolyLoadFin();
        // FinalPolyLegendArea[1] is the fourth double, 4.0, and FinalPolyY[2] the last, 10.0.
        Assert.Equal(new object[] { 1, "F1", 4.0, 5, 1, 2, 10.0 },
            new object[] { r.kPolyFinal, r.namePolyFin[1], r.FinalPolyLegendArea[1], r.nSymbFin[1], r.HorVerFlags[1], r.FinalEndIndex[1], r.FinalPolyY[2] });
    }

    [Fact]
    public void Job9_UndoHistory_SnapshotReloadAndRemove()
    {
        var m = Temp();
        int k = 0;
        Square(m, 1, "Big", 0, 0, 10, ref k);
        // Small lies inside Big, but no inner-ring data is set, so the snapshot is expected to
        // find the nesting from the coordinates.
        Square(m, 2, "Small", 2, 2, 3, ref k);
        m.kPoly = 2;
        m.nAction = 0;
        // Snapshot 0 holds both parcels; after kPoly drops to 1, snapshot 1 holds Big alone.
        m.KeepActionZero();
        m.kPoly = 1;
        m.nAction = 1;
        m.KeepActionZero();
        // Mode 2 writes the current action number to the action file.
        m.KeepLoadAction(2);

        // The reader shares only the action paths, so it sees only the history files.
        var r = Temp(); r.factPoly = m.factPoly; r.fileAction = m.fileAction; r.factNode = m.factNode; r.factLine = m.factLine;
        r.KeepLoadAction(1);
        Assert.Equal(1, r.nAction);
        r.PolyActLoad(0);
        Assert.Equal(2, r.kPolyAct);
        Assert.Equal("Small", r.nameAct[2]);
        // Big is expected to have one inner ring, Small none, with the ring's index pair 1 to 2.
        Assert.Equal(new[] { 1, 0 }, new[] { r.kPolyActInt[1], r.kPolyActInt[2] });
        Assert.Equal(new[] { 1, 1, 2 }, new[] { r.kIntAct, r.kIndexAct1[1], r.kIndexAct2[1] });
        r.PolyActLoad(1);
        Assert.Equal(1, r.kPolyAct);
        // AllActionRemove is expected to delete every numbered snapshot and the action file
        // itself.
        r.AllActionRemove();
        Assert.False(File.Exists(m.factPoly + ".0"));
        Assert.False(File.Exists(m.factPoly + ".1"));
        Assert.False(File.Exists(m.fileAction));
    }

    [Fact]
    public void Job9_UndoHistory_TopologyNodesPrevAndCancelledLines()
    {
        var m = Temp();
        int k = 0;
        Square(m, 1, "Big", 0, 0, 10, ref k);
        Square(m, 2, "Small", 2, 2, 3, ref k);
        m.kPoly = 2; m.kLineTopo = 1; m.radLine[1] = 4; m.LineKey1[1] = 1; m.LineKey2[1] = 2;
        m.xLine[1] = 1; m.yLine[1] = 2; m.xLine[2] = 3; m.yLine[2] = 4;
        m.kNodeTopo = 1; m.nameNode[1] = "N1"; m.xNode[1] = 5; m.yNode[1] = 6;
        m.nAction = 0;
        // Snapshot 0 holds the parcels, the topology line and the node.
        m.KeepActionZero();
        // two actions each cancelling a line and a parcel, one adding a line
        for (int a = 1; a <= 2; a++)
        {
            // Action a cancels a line over points 1..a+1, with xLinCanc = 10a + i: 11, 12 for
            // action 1, and 21, 22, 23 for action 2.
            m.kLineCancel = 1; m.kLinCanc1[1] = 1; m.kLinCanc2[1] = a + 1; m.RadCanc[1] = a;
            for (int i = 1; i <= a + 1; i++) { m.xLinCanc[i] = 10 * a + i; m.yLinCanc[i] = -i; }
            m.KeepLineCancel(a);
            m.kPolyCancel = 1; m.nameCanc[1] = "C" + a; m.xLabCanc[1] = a; m.yLabCanc[1] = 2 * a; m.aCalcCanc[1] = 3 * a; m.aLegCanc[1] = 4 * a;
            m.KeepPolyCancel(a);
        }
        m.kLineNew = 1; m.kLinNew1[1] = 1; m.kLinNew2[1] = 2; m.RadNew[1] = 7; m.xLinNew[2] = 8; m.yLinNew[2] = 9;
        // Action 1 also adds one new line, of radius 7, that ends at (8, 9).
        m.KeepLineNew(1);

        var r = Reader(m);
        // Everything here is read from snapshot 0; PolyActPrev also fills kPolyInside by ref.
        r.TopoActLoad(0); r.NodeActLoad(0); r.PolyActPrev(ref r.kPolyInside, 0);
        // kPol1[2] 6 matches Square's layout, and indInter[1] 2 is the end of Big's inner ring.
        Assert.Equal(new object[] { 1, 4.0, 2, 3.0, 4.0, 1, "N1", 6.0, 2, "Small", 5.0, 6, 1, 1, 1, 2 },
            new object[] { r.kLineAct, r.radAct[1], r.kActLine2[1], r.xLineAct[2], r.yLineAct[2], r.kNodeAct, r.nameNodeAct[1], r.yNodeAct[1],
                r.kPolyPrev, r.namePoly[2], r.LabelX[1], r.kPol1[2], r.kPolyInside[1], r.kInter, r.PolyIndex[1], r.indInter[1] });
        // Each action's files are read by number, so action 2's cancelled line has three points
        // and ends at x = 23.
        r.LineCancelLoad(2); r.PolyCancelLoad(2); r.LineNewLoad(1);
        Assert.Equal(new object[] { 1, 3, 23.0, "C2", 8.0, 1, 7.0, 9.0 },
            new object[] { r.kLineCancel, r.kLinCanc2[1], r.xLinCanc[3], r.nameCanc[1], r.aLegCanc[1], r.kLineNew, r.RadNew[1], r.yLinNew[2] });
        // the cancelled lines and parcels of all actions in one file, lines renumbered one after another
        r.CancLineFin(2); r.CancPolyFin(2);
        // CancLineFin merges actions 1..2: the first line keeps points 1..2 and the second is
        // renumbered to 3..5, so xLinCanc runs 11, 12, 21, 22, 23.
        r.CancLineFinLoad(); r.CancPolyFinLoad();
        Assert.Equal(new object[] { 2, 3, 5, 2.0, 11.0, 23.0, 2, "C1", "C2", 6.0 },
            new object[] { r.kLineCancel, r.kLinCanc1[2], r.kLinCanc2[2], r.RadCanc[2], r.xLinCanc[1], r.xLinCanc[5],
                r.kPolyCancel, r.nameCanc[1], r.nameCanc[2], r.aCalcCanc[2] });
    }

    [Fact]
    public void Job9_KeepListing_CutsBeforeTheLastMark()
    {
        var m = Temp();
        // In this fixture the records that start with a number act as the marks.
        string[] rec = { "Open", "11 Move", "Add", "12 Move", "Del" };
        Write(m.flistAction, bw => { foreach (var s in rec) bw.Write(s); });
        m.KeepListing(new string[10], new int[10]);
        var back = new System.Collections.Generic.List<string>();
        using (var br = new BinaryReader(File.OpenRead(m.flistAction)))
            while (br.BaseStream.Position < br.BaseStream.Length) back.Add(br.ReadString());
        // The first call keeps only the records before the last mark, "12 Move".
        Assert.Equal(new[] { "Open", "11 Move", "Add" }, back);
        m.KeepListing(new string[10], new int[10]);
        using (var br = new BinaryReader(File.OpenRead(m.flistAction)))
            Assert.Equal("0", br.ReadString());
    }

    [Fact]
    public void Job10_LineFinal_TakesTheNearSourceCodeElseCode1()
    {
        // Arrays are 1-based with index 0 unused: one source line, code 5, width 0.5, from (0, 0)
        // to (10, 0).
        int[] cod1 = { 0, 5 }, long1 = new int[2], k11 = { 0, 1 }, k12 = { 0, 2 };
        double[] wid1 = { 0, 0.5 }, dist1 = new double[2], rad1 = new double[2], xr1 = new double[2], yr1 = new double[2];
        double[] x1 = { 0, 0, 10 }, y1 = { 0, 0, 0 };
        int[] k21 = { 0, 1, 3 }, k22 = { 0, 2, 4 };
        double[] rad2 = new double[3], x2 = { 0, 0, 10, 0, 10 }, y2 = { 0, 0.001, 0.001, 50, 50 };
        int kLine;
        int[] cod = new int[5], lng = new int[5], k1 = new int[5], k2 = new int[5], kt = new int[5];
        double[] wid = new double[5], dst = new double[5], rad = new double[5], xr = new double[5], yr = new double[5];
        double[] x = new double[10], y = new double[10], xd = new double[10], yd = new double[10];
        CadastreFileStore.LineFinal(1, cod1, long1, wid1, dist1, rad1, xr1, yr1, k11, k12, x1, y1, 2, rad2, k21, k22, x2, y2,
            out kLine, cod, lng, wid, dst, rad, xr, yr, k1, k2, x, y, kt, xd, yd, 0.01);
        Assert.Equal(2, kLine);
        // The near line takes code 5 and width 0.5; the far one gets code 1.
        Assert.Equal(new[] { 5, 1 }, new[] { cod[1], cod[2] });
        Assert.Equal(0.5, wid[1]);
        Assert.Equal(new[] { 3, 4 }, new[] { k1[2], k2[2] });
        Assert.Equal(50.0, y[4]);
    }

    [Fact]
    public void Job10_ParcelAndLineGeometry_FinalCodesNamesItemsParts()
    {
        var m = Temp();
        int k = 0;
        Square(m, 1, "P1", 0, 0, 10, ref k);
        Square(m, 2, "P2", 10, 0, 10, ref k);
        // A legend area is set only for P2, to show that it carries into FinalPolyLegendArea.
        m.areaLeg[2] = 99;
        CadastreFileStore.PolyFinal(2, m.namePoly, m.LabelX, m.LabelY, m.areaPol, m.areaLeg, m.kPol1, m.kPol2, m.PolyPointX, m.PolyPointY,
            out m.kPolyFinal, m.namePolyFin, m.FinalLabelX, m.FinalLabelY, m.arCalcFin, m.FinalPolyLegendArea, m.nSymbFin,
            m.FinalPolyKey1, m.FinalEndIndex, m.FinalPolyX, m.FinalPolyY);
        // FinalPolyX[8] is 20: P2's points 6..10 are (10,0), (10,10), (20,10), (20,0), (10,0).
        Assert.Equal(new object[] { 2, "P2", 99.0, 6, 10, 20.0 },
            new object[] { m.kPolyFinal, m.namePolyFin[2], m.FinalPolyLegendArea[2], m.FinalPolyKey1[2], m.FinalEndIndex[2], m.FinalPolyX[8] });

        // topology lines without a code take the code of the nearest source line; a coded one keeps its own
        int[] code = { 0, 5, 6 }, k1 = { 0, 1, 3 }, k2 = { 0, 2, 4 }, topo = { 0, 0, 0, 3 }, t1 = { 0, 1, 3, 5 }, t2 = { 0, 2, 4, 6 };
        double[] rad = new double[4], x = { 0, 0, 10, 0, 10 }, y = { 0, 0, 0, 10, 10 };
        double[] xt = { 0, 0, 10, 0, 10, 0, 10 }, yt = { 0, 9.9, 9.9, 0.1, 0.1, 5, 5 };
        CadastreFileStore.SymbolTrans(2, code, rad, k1, k2, x, y, 3, topo, rad, t1, t2, xt, yt, 0.01);
        Assert.Equal(new[] { 6, 5, 3 }, new[] { topo[1], topo[2], topo[3] });

        // nodes on a point take its name, the others a new number or "no" and their index
        string[] pn = { "A" }, nn = new string[3];
        // Node 2, at (1.001, 1), is expected to match point A at (1, 1); node 1, at (5, 5),
        // matches nothing.
        double[] px = { 1 }, py = { 1 }, nx = { 0, 5, 1.001 }, ny = { 0, 5, 1 };
        int kNode = 2;
        CadastreFileStore.NameNode(100, 0, pn, px, py, ref kNode, ref nn, ref nx, ref ny);
        // The unmatched node gets the base 100 plus its index, 101, and the matched one takes A's
        // name.
        Assert.Equal(new[] { "101", "A" }, new[] { nn[1], nn[2] });
        CadastreFileStore.NameActNode(0, pn, px, py, ref kNode, ref nn, ref nx, ref ny);
        // NameActNode gives unmatched nodes "no" plus their index.
        Assert.Equal(new[] { "no1", "A" }, new[] { nn[1], nn[2] });

        // items inside a final parcel and away from its border are dropped
        int kItem = 4;
        int[] sign = { 0, 1, 2, 3, 4 }, item = { 0, 1, 2, 3, 4 };
        // Item 1, at (0.1, 5), is near P1's left side; item 2, at (5, 5), is deep inside; item 3,
        // at (25, 25), is outside; item 4, at (9.95, 5), is near the right side.
        double[] xi = { 0, 0.1, 5, 25, 9.95 }, yi = { 0, 5, 5, 25, 5 }, az = { 0, 1, 2, 3, 4 };
        CadastreFileStore.LineItemOut(ref kItem, sign, item, xi, yi, az, 1, m.FinalPolyKey1, m.FinalEndIndex, m.FinalPolyX, m.FinalPolyY,
            new double[20], new double[20]);
        Assert.Equal(3, kItem);
        Assert.Equal(new[] { 1, 3, 4 }, new[] { sign[1], sign[2], sign[3] });
        // The kept items are packed to the front in order, with their azimuths, so item 4's
        // azimuth 4 moves to slot 3.
        Assert.Equal(new[] { 0.1, 25, 9.95, 4 }, new[] { xi[1], xi[2], xi[3], az[3] });

        int kp = 2, kl = 1;
        double[] xp = { 0, 1, 2 }, yp = { 0, 3, 4 }, xa = { 0, 5 }, ya = { 0, 6 }, xb = { 0, 7 }, yb = { 0, 8 };
        int[] np = { 0, 9, 10 }, nw = { 0, 11 }, nc = { 0, 12 };
        // Mode 1 writes two points and one line.
        CadastreFileStore.KeepLoadParts(1, m.fPntLine, ref kp, xp, yp, np, ref kl, xa, ya, xb, yb, nw, nc);
        double[] d = new double[20]; int[] n = new int[20];
        kp = kl = 0;
        // The scratch arrays are shared between outputs, so each slot holds whichever field was
        // read into it last: d[1] is expected to be 8, yb[1], and n[1] 12, nc[1].
        CadastreFileStore.KeepLoadParts(2, m.fPntLine, ref kp, d, d, n, ref kl, d, d, d, d, n, n);
        Assert.Equal(new[] { 2, 1, 12 }, new[] { kp, kl, n[1] });
        Assert.Equal(8.0, d[1]);
    }

    [Fact]
    public void Job10_LineItemCoor_ItemsEveryStepAlongTheLine()
    {
        var m = Temp();
        // One line item with width 10 and height 4; the comment below gives its symbol and
        // density.
        Write(m.fitemLine, bw => { bw.Write("Dot"); bw.Write(0); bw.Write(0.0); bw.Write(0.0); bw.Write(10); bw.Write(4); bw.Write(0); });
        int kItem;
        int[] num = new int[50], itm = new int[50];
        double[] xi = new double[50], yi = new double[50], az = new double[50];
        // line code 21 is symbol 1, drawn with item 1 at density 5 (a step of one item width)
        CadastreFileStore.LineItemCoor(m.fitemLine, new int[10], new int[10], new int[10], 1, new double[2], new[] { 0, 1 }, new[] { 0, 2 },
            new[] { 0, 0, 100.0 }, new[] { 0, 0, 0.0 }, new[] { 0, 21 }, 1, new[] { 0, 1 }, new[] { 0, 1 }, new[] { 0, 21 }, new[] { 0, 5 },
            out kItem, num, itm, xi, yi, az, new double[10], new double[10], new double[10], new double[10], 1, 0, 0, 0, 100, 1);
        // A 100 m line with a 10 m step gives 10 items.
        Assert.Equal(10, kItem);
        // Items sit at half a step and then every step, 5, 15 ... 95, on the line at y = 0.
        Assert.Equal(new[] { 5.0, 15, 95, 0 }, new[] { xi[1], xi[2], xi[10], yi[10] });
        Assert.Equal(new[] { 1, 1 }, new[] { num[10], itm[10] });
    }

    [Fact]
    public void Job11_PointSymbolLibrary_CopyReadsBack()
    {
        var m = Temp();
        // The test library is written to the pixel file, then PointSymbolCopy copies it to the
        // working library.
        fsymbPnt(m.fPointPixel);
        CadastreFileStore.PointSymbolCopy(m.fPointPixel, m.fsymbPnt);
        CadastreFileStore.PointSymbLoad(m.fsymbPnt, out m.kSymbPnt, m.numRec, m.numbUser, m.heiSymb);
        Assert.Equal(2, m.kSymbPnt);
        Assert.Equal(new[] { 7, 8 }, new[] { m.numbUser[1], m.numbUser[2] });
        Assert.Equal(new[] { 6, 9 }, new[] { m.heiSymb[1], m.heiSymb[2] });
        string sOrder, sUser, sDescript;
        int iLong;
        // SymbolSelect takes the record position, 2, not a user number.
        CadastreFileStore.SymbolSelect(m.fsymbPnt, 2, out sOrder, out sUser, out sDescript, out iLong);
        Assert.Equal("Text", sDescript);
    }

    [Fact]
    public void Job11_LineAndPolygonSymbolLibraries_DefaultLayoutKeptCopiedAndRead()
    {
        var m = Temp();
        int kLine, kPoly;
        // LineDescription supplies the default line symbols and their descriptions, eight of them
        // as asserted below.
        m.LineDescription(out kLine, m.sSymbLine);
        // Rows are laid out from (10, 20) at 25 units each: row 3 gets y1 = 20 + 2 * 25 = 70,
        // running from x = 10 to 100.
        CadastreFileStore.LineSymbCoord(10, 20, 100, 200, kLine, 25, ref m.x1Line, ref m.y1Line, ref m.x2Line, ref m.y2Line, ref m.xDescr, ref m.yDescr,
            ref m.x1Dens, ref m.y1Dens, ref m.x1Sign, ref m.y1Sign, ref m.x2Sign, ref m.y2Sign, ref m.n1Sign, ref m.n2Sign, ref m.iStyle1, ref m.iStyle2,
            ref m.iWidth1, ref m.iWidth2, ref m.nColLine, ref m.nItem, ref m.itemLoc, ref m.nBaseSymb, ref m.sInscr, ref m.hInscr, ref m.iColInscr, ref m.iDensity);
        CadastreFileStore.LineSymbolKeep(m.fsymbLine, kLine, 25, m.sSymbLine, m.x1Line, m.y1Line, m.x2Line, m.y2Line, m.xDescr, m.yDescr,
            m.x1Dens, m.y1Dens, m.x1Sign, m.y1Sign, m.x2Sign, m.y2Sign, m.n1Sign, m.n2Sign, m.iStyle1, m.iStyle2, m.iWidth1, m.iWidth2,
            m.nColLine, m.nItem, m.itemLoc, m.nBaseSymb, m.sInscr, m.hInscr, m.iColInscr, m.iDensity);
        // The copy is what gets read back, so the copy method is tested along with keep and load.
        m.LineSymbolCopy(m.fsymbLine, m.fsymbLine + ".copy");
        var r = Temp();
        int hLine;
        CadastreFileStore.LineSymbolLoad(m.fsymbLine + ".copy", out kLine, out hLine, r.sSymbLine, r.x1Line, r.y1Line, r.x2Line, r.y2Line, r.xDescr,
            r.yDescr, r.x1Dens, r.y1Dens, r.x1Sign, r.y1Sign, r.x2Sign, r.y2Sign, r.n1Sign, r.n2Sign, r.iStyle1, r.iStyle2, r.iWidth1, r.iWidth2,
            r.nColLine, r.nItem, r.itemLoc, r.nBaseSymb, r.sInscr, r.hInscr, r.iColInscr, r.iDensity);
        // hLine 25 is the row height passed to the keep method.
        Assert.Equal(new object[] { 8, 25, "User description", 10, 70, 100, 8, 7, 2, 3, 1, "abcd", 2.0 },
            new object[] { kLine, hLine, r.sSymbLine[8], r.x1Line[3], r.y1Line[3], r.x2Line[3], r.n2Sign[8], r.iStyle1[7], r.iWidth2[7],
                r.iStyle1[8], r.iStyle2[8], r.sInscr[8], r.hInscr[8] });

        // PolyDescription supplies one default parcel symbol with its settings.
        CadastreFileStore.PolyDescription(out kPoly, m.sPolySymb, m.npSign1, m.npItem, m.npSign2, m.nBackCol, m.npTxtCol, m.hpFont, m.spInscr, m.nOneSymb);
        CadastreFileStore.PolySymbCoord(30, 20, kPoly, ref m.xpSign1, ref m.ypSign1, ref m.xpSymb, ref m.ypSymb, ref m.xpItem, ref m.ypItem,
            ref m.xpDescr, ref m.ypDescr, ref m.xpSign2, ref m.ypSign2);
        CadastreFileStore.PolySymbolKeep(m.fsymbPoly, kPoly, 20, m.sPolySymb, m.npSign1, m.xpSign1, m.ypSign1, m.xpSymb, m.ypSymb, m.npItem,
            m.xpItem, m.ypItem, m.xpDescr, m.ypDescr, m.npSign2, m.xpSign2, m.ypSign2, m.nBackCol, m.nOneSymb);
        m.PolySymbolCopy(m.fsymbPoly, m.fsymbPoly + ".copy");
        int hPoly;
        r.PolySymbolLoad(m.fsymbPoly + ".copy", out kPoly, out hPoly);
        // hPoly 20 is the height passed to PolySymbolKeep.
        Assert.Equal(new object[] { 1, 20, "User's description", 1, 10, 30, 120, 275 },
            new object[] { kPoly, hPoly, r.sPolySymb[1], r.npSign2[1], r.nBackCol[1], r.ypSymb[1], r.xpDescr[1], r.xpSign2[1] });
    }

    [Fact]
    public void Job11_ItemAndPointLibraries_LastRecordDroppedCopiesRead()
    {
        var m = Temp();
        // two items: a pixel item and a text item; the pixel files hold the library being edited
        Action<BinaryWriter> items = bw =>
        {
            // A pixel item, width 6 and height 4, with one pixel at (1, 2) in colour 3.
            bw.Write("Dot"); bw.Write(0); bw.Write(0.0); bw.Write(0.0); bw.Write(6); bw.Write(4); bw.Write(1); bw.Write(1); bw.Write(2); bw.Write(3);
            // A text item "T" in colour 5, width 8 and height 9.
            bw.Write("Txt"); bw.Write(1); bw.Write(0); bw.Write(5); bw.Write("T"); bw.Write(0.0); bw.Write(0.0); bw.Write(8); bw.Write(9);
        };
        Write(m.fLinePixel, items);
        Write(m.fPolyPixel, items);
        fsymbPnt(m.fPointPixel);
        // Each count is one past the records in the file (2, 2 and 1 point symbol... the point
        // library holds 2), and each call is expected to drop one record and decrement its count.
        int kL = 3, kP = 3, kS = 2;
        CadastreFileStore.LastLineItem(ref kL, m.fitemLine, m.fLinePixel);
        CadastreFileStore.PolyLastItem(ref kP, m.fitemPoly, m.fPolyPixel);
        CadastreFileStore.LastDelete(m.fsymbPnt, m.fPointPixel, ref kS);
        CadastreFileStore.LineItemCopy(m.fitemLine, m.fitemLine + ".copy");
        CadastreFileStore.PolyItemCopy(m.fitemPoly, m.fitemPoly + ".copy");
        // Each count falls by one as one record is dropped from each library.
        Assert.Equal(new[] { 2, 2, 1 }, new[] { kL, kP, kS });
        int iLong, iWid, iHei, kPix, mClr;
        string sTxt;
        int[] ix = new int[5], iy = new int[5], col = new int[5];
        // Record 1 of the copied line library is the pixel item.
        CadastreFileStore.SelItemLine(m.fitemLine + ".copy", 1, out iLong, out iWid, out iHei, out kPix, ix, iy, col, out sTxt, out mClr);
        Assert.Equal(new[] { 0, 6, 4, 1, 3 }, new[] { iLong, iWid, iHei, kPix, col[1] });
        // Record 2 of the copied parcel library is the text item.
        CadastreFileStore.SelItemPoly(m.fitemPoly + ".copy", 2, out iLong, out iWid, out iHei, out kPix, ix, iy, col, out sTxt, out mClr);
        Assert.Equal(new object[] { 1, 8, 9, 5, "T" }, new object[] { iLong, iWid, iHei, mClr, sTxt });
        CadastreFileStore.PointSymbLoad(m.fsymbPnt, out m.kSymbPnt, m.numRec, m.numbUser, m.heiSymb);
        // Only point symbol 7 is left after the deletion.
        Assert.Equal(new[] { 1, 7 }, new[] { m.kSymbPnt, m.numbUser[1] });

        // the last one deleted removes the library
        kL = 1;
        // Deleting down to zero is expected to remove the item library file outright.
        CadastreFileStore.LastLineItem(ref kL, m.fitemLine, m.fLinePixel);
        Assert.Equal(0, kL);
        Assert.False(File.Exists(m.fitemLine));
    }

    [Fact]
    public void Job12_ContoursInput_KeepsEveryContour()
    {
        var m = Temp();
        Write(m.fileContour, bw =>
        {
            // The contour interval 0.5, then the last index of the contours, 2.
            bw.Write(0.5); bw.Write(2);
            for (int c = 1; c <= 2; c++)
            {
                // Contour c has last index 1 + c, so it holds 2 + c points: 3, then 4.
                bw.Write(1 + c);
                for (int i = 0; i <= 1 + c; i++) { bw.Write(100.0 * c + i); bw.Write(1.0 * i); }
                // Fields after the coordinates; the reader is expected to consume them and not
                // keep them as points.
                bw.Write(0.5 * c); bw.Write(0.0); bw.Write(0.0); bw.Write(0.0); bw.Write(0); bw.Write(0);
                bw.Write(0); bw.Write(0.0); bw.Write(0.0);
            }
        });
        m.ContoursInput();
        Assert.Equal(2, m.kCavei);
        Assert.Equal(0.5, m.hSect);
        // Points are stored 1-based one contour after another: contour 1 at 1..3 and contour 2 at
        // 4..7.
        Assert.Equal(new[] { 1, 3, 4, 7 }, new[] { m.kCont1[1], m.kCont2[1], m.kCont1[2], m.kCont2[2] });
        Assert.Equal(new[] { 100.0, 102.0, 200.0, 203.0 }, new[] { m.xCont[1], m.xCont[3], m.xCont[4], m.xCont[7] });
    }

    [Fact]
    public void Job1_DesignPoints_ANonNumericCodeIsABadLine()
    {
        var win = new Cadastre();
        win.NewProject("Codes");
        string txt = Path.Combine(Path.GetTempPath(), "codes" + Guid.NewGuid().ToString("N") + ".txt");
        // D2's code is text, and D4's code, 99999999999, is larger than an int can hold; both
        // lines are expected to count as bad.
        File.WriteAllText(txt, "D1 100.0 200.0\nD2 150.0 200.0 road\nD4 130.0 240.0 10.5 99999999999\nD3 120.0 230.0 1\n");
        int iCond;
        var t = Answer(txt);
        // try/finally stops the timer even if the input throws, so it cannot go on clicking in
        // later tests.
        try { win.mySub.PointsDesign(out iCond); }
        finally { t.Stop(); }
        Assert.Equal(-1, iCond);
        win.mySub.PointProjLoad();
        // Only D1 at 0 and D3 at 1 load, so the last index is 1 and D3 keeps its code 1.
        Assert.Equal(1, win.mySub.PointProjCount);
        Assert.Equal("D3", win.mySub.nameProj[1]);
        Assert.Equal(1, win.mySub.nProj1[1]);
        win.DeleteProject();
    }
}
