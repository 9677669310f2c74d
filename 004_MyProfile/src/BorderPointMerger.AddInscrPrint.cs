/*
 * Prints each extra label whose point lies inside the sheet frame, and copies polygon attributes
 * and vertex ranges unchanged into the final polygon arrays. Print_AddInscr checks the array sizes
 * and builds a five-point frame outline from corners 1 to 5. It then tests each label against that
 * outline and draws it at an offset measured from corner 2. PolyFinal checks the sizes, then
 * copies every polygon with its symbol number reset to zero. Labels, polygons and corners are
 * indexed from 1.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Printing;

namespace MyProfile
{
	internal partial class BorderPointMerger
	{
		public static void Print_AddInscr(PrintPageEventArgs e, int kAddInscr, string[] txtInscr, double[] xInscr, double[] yInscr, int[] nHorVer, int[] nInsCol, SolidBrush[] brBrush, double sPixInch, int iScaleMap, double[] xCorner, double[] yCorner, int xPrintBeg, int yPrintBeg)
		{
		//Purpose: Vector layer Tabl. Performs output of additional inscriptions to Tabl

			Graphics g = e.Graphics;

			int nX, nY, kow, k, khor, kver;
			string name = "";
			int kX, kY;
			// Scale divisor: for iScaleMap 1000 it is 10.
			double skX = 0.01 * iScaleMap;

			int kpolygon = -1;
			int nmax = 9;
			double[] xpolygon = new double[nmax + 1];
			double[] ypolygon = new double[nmax + 1];

			// Система координат 1 x 0.1 мм
			double psX, psY;
			int nmax2 = 999999;

			stringArray(txtInscr, ref nmax2);
			doubleArray(xInscr, ref nmax2);
			doubleArray(yInscr, ref nmax2);
			intArray(nHorVer, ref nmax2);
			intArray(nInsCol, ref nmax2);
			// The size returned through nmax2 by the helper calls, less 2, bounds the label count;
			// if it is exceeded, nothing is drawn.
			nmax2 = nmax2 - 2;
			if (kAddInscr > nmax2)
			{
				MessageBox.Show("Index array Print_AddInscr");
				return;
			}

			nmax2 = 999999;
			doubleArray(xCorner, ref nmax2);
			doubleArray(yCorner, ref nmax2);
			if (nmax2 < 5)
			{
				MessageBox.Show("Index array Print_AddInscr");
				return;
			}
			// Corners 1 to 5 go to indices 0 to 4, so kpolygon ends at 4.
			for (int w = 1; w <= 5; w++)
			{
				kpolygon++;
				xpolygon[kpolygon] = xCorner[w];
				ypolygon[kpolygon] = yCorner[w];
			}

			// Размер шрифта
			khor = 10;
			for (k = 1; k <= kAddInscr; k++)
			{
				kow = in_out(kpolygon, ref xpolygon, ref ypolygon, xInscr[k], yInscr[k]); // Вершин по 5
				if (kow != 0)
				{
					kow = nInsCol[k];       // Номер цвета
					SolidBrush brush = brBrush[kow];
					name = txtInscr[k];
					// Half the label width at 6 units per character, by integer division: a
					// 4-character name gives 12, which centres the text on its point.
					kow = (6 * name.Length) / 2;
					kver = nHorVer[k];					// Ориентация подписи
					psX = xInscr[k] - xCorner[2];
					psY = yInscr[k] - yCorner[2];
					// With psX 50, skX 10 and sPixInch 0.5, the offset is 10*50/10/0.5 = 100.
					kX = Convert.ToInt32((10.0 * psX) / skX / sPixInch);
					kY = Convert.ToInt32((10.0 * psY) / skX / sPixInch);
					nX = xPrintBeg + kX;
					// Subtracted because printer Y grows downward while map Y grows upward.
					nY = yPrintBeg - kY;
					if (kver == 0)
					{
						using (Font font = new Font("Bold", khor))
							g.DrawString(name, font, brush, nX - kow, nY - khor);
					}
					// Any positive nHorVer draws the label vertically; a negative value draws
					// nothing.
					if (kver > 0) Print_Vertical(e, name, nX - khor / 2, nY - kow, khor, brush);
				}
			}

			return;
		}

		public static void PolyFinal(int kPol, string[] namePol, double[] xLab, double[] yLab, double[] aCalc, double[] aLeg, int[] kPol1, int[] kPol2, double[] xPol, double[] yPol,
			out int kPolFin, string[] nameFin, double[] xCentr, double[] yCentr, double[] arCalc, double[] arLeg, int[] nSymb, int[] kFin1, int[] kFin2, double[] xFin, double[] yFin)
		{
		//Purpose: Creates final version of polygons in an expedition vector layer

			// Окончательные (измененные) полигоны
			kPolFin = 0;
			Cursor.Current = Cursors.WaitCursor;

			int nmax = 999999;
			// The last vertex index of the last polygon, checked against the array size before any
			// copying.
			int k2 = kPol2[kPol];
			doubleArray(xPol, ref nmax);
			doubleArray(yPol, ref nmax);
			doubleArray(xFin, ref nmax);
			doubleArray(yFin, ref nmax);
			nmax = nmax - 3;
			if (k2 > nmax)
			{
				MessageBox.Show("Index array PolyFinal");
				return;
			}

			// If the size check fails, kPolFin stays 0.
			kPolFin = kPol;
			for (int k = 1; k <= kPol; k++)
			{
				nameFin[k] = namePol[k];
				xCentr[k] = xLab[k];
				yCentr[k] = yLab[k];
				arCalc[k] = aCalc[k];
				arLeg[k] = aLeg[k];
				nSymb[k] = 0;
				kFin1[k] = kPol1[k];
				kFin2[k] = kPol2[k];
				int k1 = kPol1[k];
				int k3 = kPol2[k];
				// Vertices keep their indices, so kFin1 and kFin2 still index xFin and yFin
				// correctly.
				for (int p = k1; p <= k3; p++)
				{
					xFin[p] = xPol[p];
					yFin[p] = yPol[p];
				}
			}
            return;
		}
	}
}
