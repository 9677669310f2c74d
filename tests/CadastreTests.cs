using System;
using System.IO;
using MyCadastre;
using Xunit;

public class CadastreTests
{
    static string[] ReadProj(string file)
    {
        using (var br = new BinaryReader(File.OpenRead(file)))
            return new[] { br.ReadString(), br.ReadString() };
    }

    [Fact]
    public void NewProject_WritesBrprojAndFilePathOpensIt()
    {
        var win = new Cadastre();
        win.NewProject("Town");
        string[] proj = ReadProj(win.mySub.fileProj);
        Assert.Equal("Town", proj[1]);
        Assert.False(Directory.Exists(win.mySub.comPath + "BrProj" + (Convert.ToInt32(proj[0]) + 1)));

        var mySub = new MyClass();
        mySub.FilePath();
        Assert.Equal("Town", mySub.curProject);
        Assert.Equal(mySub.comPath + "BrProj" + proj[0], mySub.cadPath);
        Assert.True(Directory.Exists(mySub.cadPath));
        Assert.Equal(mySub.cadPath + "\\dtm.pnt", mySub.filePnt);
        win.DeleteProject();
    }

    [Fact]
    public void DeleteProject_RemovesFolderAndActionFiles()
    {
        var win = new Cadastre();
        win.NewProject("Gone");
        string dir = win.mySub.cadPath;
        File.WriteAllText(win.mySub.filePnt, "x");
        File.WriteAllText(win.mySub.factLine + ".3", "x");
        win.DeleteProject();
        Assert.False(Directory.Exists(dir));
        Assert.False(File.Exists(dir + "\\factlin.3"));
        Assert.Equal("0", ReadProj(win.mySub.fileProj)[0]);
        var mySub = new MyClass();
        mySub.FilePath();
        Assert.Equal("", mySub.cadPath);
    }
}
