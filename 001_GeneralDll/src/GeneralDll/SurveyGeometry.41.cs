using System;
using System.Drawing;
using System.Windows.Forms;

namespace GeneralDll
{
    public partial class SurveyGeometry
    {
        public static void LineStyle(PaintEventArgs e, Pen pen, int iStyle, int iWidth, int kLast,
            double[] x, double[] y, double scaleWin, double xBeg, double yBeg, int xWin, int yWin)
        {
        }

        public static void TreIntersect(double xmin, double ymin, double xmax, double ymax,
            int kBord, double[] xBord, double[] yBord,
            int kAdd, int[] nAdd, double[] xAdd, double[] yAdd, double[] zAdd,
            int kStrips, int[] kt1, int[] kt2, int[] ntr, double[] xtr, double[] ytr, double[] ztr,
            int[] nTin, double[] xTin, double[] yTin, double[] zTin,
            out int kSeg, double[] xp, double[] yp,
            int[] np1, double[] xp1, double[] yp1, double[] zp1,
            int[] np2, double[] xp2, double[] yp2, double[] zp2,
            double[] xv, double[] yv,
            int[] nv1, double[] xv1, double[] yv1, double[] zv1,
            int[] nv2, double[] xv2, double[] yv2, double[] zv2,
            int[] nWork, double[] zWork)
        {
            kSeg = 0;
        }

        public static void PolyParallel(int iMode, double dist, int kLast, double[] x, double[] y,
            out int kOut, double[] xOut, double[] yOut)
        {
            kOut = 0;
        }

        public static void LatToRelief(int kPnt, double[] xPnt, double[] yPnt, int nRec,
            out int kLat, double[] xLat, out int kY, double[] yLat, out double step,
            out int kSq, double[] xSq, double[] ySq, StatusBarPanel panel)
        {
            kLat = kY = kSq = 0; step = 0;
        }
    }
}
