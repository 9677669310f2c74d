using GeneralDll;
using Xunit;

public class GeneralDllTests
{
    [Fact]
    public void PlaneGeometry_SquareInOutAndArea()
    {
        double[] x = { 0, 10, 10, 0, 0, 0 };
        double[] y = { 0, 0, 10, 10, 0, 0 };
        Assert.Equal(1, SurveyGeometry.in_out(4, ref x, ref y, 5, 5));
        Assert.Equal(0, SurveyGeometry.in_out(4, ref x, ref y, 15, 5));
        SurveyGeometry.PolyArea(4, x, y, out double area);
        Assert.Equal(100.0, area, 6);
    }
}
