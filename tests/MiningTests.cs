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
}
