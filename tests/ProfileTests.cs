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

    public ProfileTests()
    {
        Directory.CreateDirectory(dir);
        foreach (string f in saved)
            if (File.Exists(f)) File.Copy(f, dir + "/saved_" + Path.GetFileName(f));
    }

    public void Dispose()
    {
        foreach (string f in saved)
        {
            if (File.Exists(f)) File.Delete(f);
            string s = dir + "/saved_" + Path.GetFileName(f);
            if (File.Exists(s)) File.Copy(s, f);
        }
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
        MainProfile main = new MainProfile();
        main.NewProject(9901, "Test section");
        MyClass my = new MyClass();
        my.FilePath();
        Assert.Equal("Test section", my.curProject);
        Assert.EndsWith("BrProj9901", my.cadPath);
        Assert.True(Directory.Exists(my.cadPath));

        main.DeleteProject();
        Assert.False(Directory.Exists(my.cadPath));
        Assert.False(File.Exists(my.fileProj));
    }

    [Fact]
    public void ImportWells_FillsArchive_AndArchivesTask60WritesFileWell()
    {
        MainProfile main = new MainProfile();
        main.NewProject(9902, "Wells");
        string wellFile = dir + "/wells.txt";
        File.WriteAllText(wellFile, WellText);
        if (File.Exists(main.mySub.fArchive)) File.Delete(main.mySub.fArchive);

        int kw, iCnd;
        MyClass my = main.mySub;
        using (AnswerFile("Input Wells' File", wellFile))
            my.WellFileInput(out kw, my.nameDop, my.DopX, my.DopY, my.ExtraZ, my.zAdd,
                             my.DopFirstIndices, my.DopIndex2, my.ExtraIndex3, my.nWork, my.rWork, out iCnd);
        Assert.Equal("2 0", kw + " " + iCnd);
        main.ImportWells(kw);

        int kWell, kLayer;
        string name;
        double x, y, z, w;
        my.ArchiveLoad(my.fArchive, "W2", out kWell, my.listWell, my.xHole, my.yHole, my.zHole, my.pWork,
                       out name, out x, out y, out z, out w, out kLayer, my.nLayer, my.hLayer);
        Assert.Equal("W2", name);
        Assert.Equal(3, kLayer);
        Assert.Equal(5.5, my.hLayer[2]);
        Assert.Equal(149.5, w);

        // the same well again (within the tolerance) replaces the old record
        main.ImportWells(1);
        my.ArchiveLoad(my.fArchive, "", out kWell, my.listWell, my.xHole, my.yHole, my.zHole, my.pWork,
                       out name, out x, out y, out z, out w, out kLayer, my.nLayer, my.hLayer);
        Assert.Equal(2, kWell);

        main.ArchiveTask(60);
        using (CloseForm<Archives>())
            new Archives().ShowDialog();
        string wellName = "";
        double xw = 0, yw = 0, zw = 0, sw = 0;
        int kl = 0;
        my.LoadWell(my.fileWell, "", out kWell, my.listWell, my.xHole, my.yHole, my.zHole,
                    ref wellName, ref xw, ref yw, ref zw, ref sw, ref kl, my.nLayer, my.hLayer);
        Assert.Equal(2, kWell);
        Assert.Equal("W1", my.listWell[1]);
        Assert.Equal(2050.0, my.yHole[2]);
        main.DeleteProject();
    }
}
