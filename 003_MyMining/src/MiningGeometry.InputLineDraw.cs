/*
 * Turns contour polylines into smoothed, labelled records in a binary file, and draws input lines
 * and point items with symbol styles on a Windows Forms surface. ContToDraw takes each contour as
 * an inclusive index range into shared coordinate arrays. It thins, reselects and splines the
 * points, smooths them, and picks a label position for elevations on the label interval. It writes
 * the records to a scratch file, then copies them behind a header into the output file.
 * DrawInputLine and InputItemDraw map world coordinates to window pixels through XYtoWIN and take
 * colour, width, style and base from tables indexed by symbol number. Point lists use a last index
 * rather than a count, so loops run 0..n inclusive.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Drawing.Text;
using System.IO;
namespace MyMining
{
	//*****************************************************************************
	internal partial class MiningGeometry
	{
		/// <summary>
		/// Contours are numbered 1..kCont. The arrays xtd, ytd, xta, yta, xSel, ySel, xnd, ynd and
		/// ntd are caller-owned scratch buffers that are overwritten for every contour.
		/// </summary>
		public static void ContToDraw(string fileAdd, string fCurContour, double hSect, int kCont, double[] zcon, int[] k1, int[] k2, double[] xg, double[] yg, int[] ntd, double[] xtd, double[] ytd, double[] xnd, double[] ynd, double[] xta, double[] yta, double[] xSel, double[] ySel, StatusBarPanel panel1, int nVertex)
		{
			int j, i, j1, k, nKS, nKV;
			double dx, dy, z1, zcur, dz;
			int kCon1;
			double xnode, ynode, xcentr, ycentr, zCntr, Ln;
			int mC, kXcentr, kYcentr;
			int naa, nab;

			nKS = 0;
			j1 = 0;
			double zc1 = 0.0;
			zcur = zc1;
			ynode = zc1;
			xnode = zc1;
			kXcentr = kYcentr = 0;
			zCntr = 0;
			xcentr = ycentr = 0;
			nab = naa = 0;
			//
			panel1.Text = "Smoothing Contours";
			// Ln is the elevation step whose contours get a label position. For example, hSect 0.1
			// gives 1.0, 1.0 gives 5.0, 0.5 gives 2.0 and 25.0 gives 100.0. Any hSect not listed
			// leaves Ln at 0, so no contour gets a label.
			Ln = 0.0;
			if (hSect == 0.1)
			{
				Ln = 10.0 * hSect;
			}
			if (hSect == 0.2 || hSect == 1.0 || hSect == 2.0 || hSect == 10.0 || hSect == 20.0)
			{
				Ln = 5.0 * hSect;
			}
			if (hSect == 0.25 || hSect == 0.5 || hSect == 5.0 || hSect == 25.0)
			{
				Ln = 4.0 * hSect;
			}
			//************************************************* nodes
			if (File.Exists(fileAdd))
			{
				File.Delete(fileAdd);
			}
			var ms = new FileStream(fileAdd, FileMode.CreateNew);
			var w = new BinaryWriter(ms);
			// The finally block closes the writer and stream even when processing throws partway,
			// so the scratch file is not left open.
			try
			{

			//*********************************************** contours

			for (kCon1 = 1; kCon1 <= kCont; kCon1++)
			{
				// k1 and k2 are inclusive start and end indices into xg and yg, and the copy is
				// rebased to start at 0. After the loop, j is the last index, not the point count.
				naa = k1[kCon1];
				nab = k2[kCon1];
				zcur = zcon[kCon1];
				j = -1;
				for (int ii = naa; ii <= nab; ii++)
				{
					j++;
					xtd[j] = xg[ii];
					ytd[j] = yg[ii];
				}
				// At least three points are needed before any thinning is done.
				if (j >= 2)
				{
					// Compacts in place. k is the last kept point, and a point survives only if it
					// is at least 0.5 from it. Point 0 is always kept, and the final point can be
					// dropped. For example, x = 0, 0.3, 0.6 on one row keeps 0 and 0.6.
					k = 0;
					for (i = 1; i <= j; i++)
					{
						dx = xtd[i] - xtd[k];
						dy = ytd[i] - ytd[k];
						z1 = Math.Sqrt(dx * dx + dy * dy);
						if (!(z1 < 0.5))
						{
							k = k + 1;
							xtd[k] = xtd[i];
							ytd[k] = ytd[i];
						}
					}
					j = k;
					//

					if (j >= 2)
					{
						if (j > 4)
						{
							// NewLine fills xSel and ySel with nKS as their last index and takes j
							// by ref. A result below 1 skips this contour.
							NewLine(ref j, xtd, ytd, ntd, xnd, ynd, xta, yta, out nKS, xSel, ySel);
							if (nKS < 1)
								continue;
						}
						// This is tested after NewLine, so the plain copy also runs if NewLine
						// left j below 5.
						if (j < 5)
						{
							nKS = j;
							for (i = 0; i <= nKS; i++)
							{
								xSel[i] = xtd[i];
								ySel[i] = ytd[i];
							}
						}

						// Applies the same 0.5 thinning rule to the selected points.
						k = 0;

						for (i = 1; i <= nKS; i++)
						{
							dx = xSel[i] - xSel[k];
							dy = ySel[i] - ySel[k];
							z1 = Math.Sqrt(dx * dx + dy * dy);
							if (!(z1 < 0.5))
							{
								k = k + 1;
								xSel[k] = xSel[i];
								ySel[k] = ySel[i];
							}
						}

						nKS = k;
						j = nKS;
						// The thinned selection replaces xtd and ytd. These become the first point
						// list written in the record and the input to Smooth1.
						for (i = 0; i <= j; i++)
						{
							xtd[i] = xSel[i];
							ytd[i] = ySel[i];
						}
						//
						if (nKS >= 2)
						{
							// Line_Spl expands the nKS+1 selected points into a spline in xta and
							// yta, with nKV as the last index.
							Line_Spl(nKS, ref xSel, ref ySel, out nKV, ref xta, ref yta, ref xnd, ref ynd, nVertex);
							if (nKV >= 2)
							{
								k = 0;
								for (i = 1; i <= nKV; i++)
								{
									dx = xta[i] - xta[k];
									dy = yta[i] - yta[k];
									z1 = Math.Sqrt(dx * dx + dy * dy);
									// Interior points must be 0.5 from the last kept point. The
									// final point (i == nKV) is kept at any distance except below
									// 0.003. For example, a last kept point (0,0) with a final
									// point (0.2,0) keeps the final point, but (0.001,0) drops it.
									if (!(z1 < 0.5) || i >= nKV)
									{
										if (!(z1 < 0.003) || i != nKV)
										{
											//***** deleting twin points
											k = k + 1;
											xta[k] = xta[i];
											yta[k] = yta[i];
										}
									}
								}

								nKV = k;

								// Runs after compaction, so it sees the final nKV.
								Smooth1(hSect, j, xtd, ytd, nKV, xta, yta);
								// Label fields are reset per contour, so an unlabelled contour
								// writes zeros for them.
								xnode = 0.0;
								ynode = 0.0;
								kXcentr = 0;
								kYcentr = 0;
								xcentr = 0.0;
								ycentr = 0.0;
								zCntr = 0.0;
								// mC is zcur divided by Ln, rounded by Convert.ToInt32, and dz is
								// what remains. With Ln 5, zcur 15 gives mC 3 and dz 0, so the
								// contour is labelled. zcur 16 gives 3.2, rounded to 3, so dz is 1
								// and there is no label.
								mC = Ln > 0 ? Convert.ToInt32(zcur / Ln + 0.00001) : 0;
								dz = zcur - mC * Ln;
								if (Ln > 0 && Math.Abs(dz) < 0.01)
								{
									// CoordInscr supplies the label centre, which is also stored
									// as the node position.
									CoordInscr(nKV, xta, yta, out xcentr, out ycentr, out zCntr, out kXcentr, out kYcentr);
									xnode = xcentr;
									ynode = ycentr;
									mC = Convert.ToInt32(zcur + 0.000001);
								}
								//

								j1 = j1 + 1;
								// Record layout is: int j, then j+1 pairs of (x, y) doubles, then
								// zcur, zCntr, xnode, ynode as doubles, then kXcentr and kYcentr
								// as ints, then int nKV, then nKV+1 pairs of (x, y) doubles.
								// Readers must follow exactly this order.
								w.Write(j);
								for (i = 0; i <= j; i++)
								{
									w.Write(xtd[i]);
									w.Write(ytd[i]);
								}
								w.Write(zcur);
								w.Write(zCntr);
								w.Write(xnode);
								w.Write(ynode);
								w.Write(kXcentr);
								w.Write(kYcentr);
								w.Write(nKV);
								for (i = 0; i <= nKV; i++)
								{
									w.Write(xta[i]);
									w.Write(yta[i]);
								}
							}
						}
					}
				}
			}
			}
			finally
			{
				w.Close();
				ms.Close();
			}

			//
			if (j1 == 0)
				return;
			// kCont is a value parameter, so this only changes the local loop bound below.
			kCont = j1;
			//==================ФАЙЛ-КОНТУРЫ-ДЛЯ-РИСОВАНИЯ==================
			if (File.Exists(fCurContour))
			{
				File.Delete(fCurContour);
			}
			// The output begins with hSect and the record count. The count is known only after
			// processing, which is why records go through the scratch file first.
			var fss = new FileStream(fCurContour, FileMode.CreateNew);
			var fw = new BinaryWriter(fss);
			fw.Write(hSect);
			fw.Write(kCont);


			// Reads each record back in the layout written above and copies it unchanged into the
			// output.
			var fs = new FileStream(fileAdd, FileMode.Open, FileAccess.Read);
			var firstReader = new BinaryReader(fs);
			try
			{
				for (int kCon = 1; kCon <= kCont; kCon++)
				{
					j = firstReader.ReadInt32();
					for (i = 0; i <= j; i++)
					{
						xtd[i] = firstReader.ReadDouble();
						ytd[i] = firstReader.ReadDouble();
					}
					zcur = firstReader.ReadDouble();
					zCntr = firstReader.ReadDouble();
					xnode = firstReader.ReadDouble();
					ynode = firstReader.ReadDouble();
					kXcentr = firstReader.ReadInt32();
					kYcentr = firstReader.ReadInt32();
					nKV = firstReader.ReadInt32();
					for (i = 0; i <= nKV; i++)
					{
						xta[i] = firstReader.ReadDouble();
						yta[i] = firstReader.ReadDouble();
					}
					//
					fw.Write(j);
					for (i = 0; i <= j; i++)
					{
						fw.Write(xtd[i]);
						fw.Write(ytd[i]);
					}
					fw.Write(zcur);
					fw.Write(zCntr);
					fw.Write(xnode);
					fw.Write(ynode);
					fw.Write(kXcentr);
					fw.Write(kYcentr);
					fw.Write(nKV);
					for (i = 0; i <= nKV; i++)
					{
						fw.Write(xta[i]);
						fw.Write(yta[i]);
					}
				}


			}
			catch (Exception)
			{
				Console.WriteLine("The Read operation failed as expected.");
			}
			fw.Close();
			fss.Close();
			firstReader.Close();
			fs.Close();

		}

		/// <summary>
		/// Lines are numbered 1..kLine, with point ranges k1[k]..k2[k] into xLin and yLin. The
		/// buffers x, y, xr, yr, xit and yit are scratch. x and y end up holding window
		/// coordinates, and xr and yr hold world coordinates.
		/// </summary>
		public static void DrawInputLine(PaintEventArgs e, int kLine, int[] k1, int[] k2, double[] xLin, double[] yLin, int[] nSymb, double[] dstLine, double[] rRad, double[] xRad, double[] yRad,
			double scaleWin, double xBeg, double yBeg, int xWin, int yWin, int[] nColLine, int[] iWd1, int[] iWd2, int[] iSt1, int[] iSt2, int[] nBase, double[] x, double[] y, double[] xit, double[] yit
			, double[] xr, double[] yr, int kSymbLine, int[] n1Sign, int[] n2Sign, SolidBrush[] brColor, Pen[] pnColor, int iParam)
		{
			Graphics g;
			g = e.Graphics;
			double pi;
			double mit;
			double rRadMit;
			double dst;
			int k, n2, nps, n, nBeg, nEnd, nLen, kk, m, m2;
			int i, i1, j, j1, j3, j4, jj, jj1;
			int iSt, iWd, iStEnd, iWdEnd, nBs, iStCur, iWdCur;
			int dashLen, gapLen, dash2Len, nStyle, nWdt, nWdtEnd;
			double dx, dy, dist, x1, x2, xMit, yMit, xAv, yAv, xCntr, yCntr;
			double rRadArc, xArc, yArc;
			pi = 3.1415926;
			mit = 0.0;
			rRadMit = 0.0;
			if (kLine == 0)
				return;
			// n1 starts at 999999 and is passed by ref through each helper. The result, minus 3,
			// is the bound kLine must not exceed, otherwise nothing is drawn.
			int n1 = 999999;
			intArray(k1, ref n1);
			intArray(k2, ref n1);
			intArray(nSymb, ref n1);
			doubleArray(dstLine, ref n1);
			doubleArray(rRad, ref n1);
			doubleArray(xRad, ref n1);
			doubleArray(yRad, ref n1);


			n = n1 - 3;
			if (kLine > n)
			{
				MessageBox.Show("Index array DrawInputLine");
				return;
			}
			// nps is the last point index of the last line, checked against the bound from the
			// point buffers.
			nps = k2[kLine];

			int n11 = 999999;
			doubleArray(xLin, ref n11);
			doubleArray(yLin, ref n11);
			doubleArray(x, ref n11);
			doubleArray(y, ref n11);
			doubleArray(xr, ref n11);
			doubleArray(yr, ref n11);
			doubleArray(xit, ref n11);
			doubleArray(yit, ref n11);

			if (nps > n11)
			{
				MessageBox.Show("Index array DrawInputLine");
				return;
			}
			// Lines without a symbol are drawn as 2-pixel polylines with pnColor[1]. The Width
			// change stays on that shared pen.
			Pen pn = pnColor[1];
			nps = 0;
			for (int k5 = 1; k5 <= kLine; k5++)
			{
				if (nSymb[k5] == 0)
				{
					nBeg = k1[k5];
					nEnd = k2[k5];
					for (int j6 = nBeg + 1; j6 <= nEnd; j6++)
					{
						XYtoWIN(xLin[j6 - 1], yLin[j6 - 1], scaleWin, xBeg, yBeg, xWin, yWin, out j, out j1);
						XYtoWIN(xLin[j6], yLin[j6], scaleWin, xBeg, yBeg, xWin, yWin, out j3, out j4);
						pn.Width = 2;
						g.DrawLine(pn, j, j1, j3, j4);
					}
				}
				else
				{
					// Looks for a table entry whose n2Sign matches the line's symbol, then falls
					// back to n1Sign. Either way n2 takes the n1Sign value. If neither matches, n2
					// stays 0 and table entry 0 supplies the style.
					n2 = 0;
					for (int k2Sym = 1; k2Sym <= kSymbLine; k2Sym++)
					{
						if (n2Sign[k2Sym] > 0 && n2Sign[k2Sym] == nSymb[k5])
						{
							n2 = n1Sign[k2Sym];

							break;

						}

					}
					if (n2 == 0)
					{
						for (int k2Sym = 1; k2Sym <= kSymbLine; k2Sym++)
						{
							if (n1Sign[k2Sym] > 0 && n1Sign[k2Sym] == nSymb[k5])
							{
								n2 = n1Sign[k2Sym];

								break;
							}

						}

					}
					k = nColLine[n2];

					// A positive iParam forces colour index 3 for every symbol line.
					if (iParam > 0)
						k = 3;

					iWd = iWd1[n2];
					iWdEnd = iWd2[n2];
					iSt = iSt1[n2];
					iStEnd = iSt2[n2];
					nBs = nBase[n2];
					dst = dstLine[k5];
					// mit is half the spacing between the two lines of a base-8 symbol. For
					// example, dstLine 4 gives offsets of ±2, while dstLine 0 gives ±1.
					if (dst == 0)
						mit = 1;
					if (dst > 0)
						mit = 0.5 * dst;

					SolidBrush br = brColor[k];
					Pen pn1 = pnColor[k];


					nBeg = k1[k5];
					nEnd = k2[k5];
					// x/y (last index n) and xr/yr (last index m2) receive the same vertices, in
					// window and world coordinates.
					n = -1;
					m2 = -1;
					for (int j6 = nBeg; j6 <= nEnd; j6++)
					{
						XYtoWIN(xLin[j6], yLin[j6], scaleWin, xBeg, yBeg, xWin, yWin, out i, out i1);
						n = n + 1;
						x[n] = i;
						y[n] = i1;
						m2++;
						xr[m2] = xLin[j6];
						yr[m2] = yLin[j6];
					}// for j6
					iStCur = iSt;
					iWdCur = iWd;
					// dashLen, gapLen and dash2Len are compared with summed window distances, so
					// they are pixel lengths.
					StyleParameters(iStCur, out dashLen, out gapLen, out dash2Len);
					// rRad selects the geometry. 0 means straight segments through InputLineStyle,
					// 1 means a spline, and above 1 means arcs around (xRad, yRad) for base 8.
					if (rRad[k5] > 0)
					{
						if (rRad[k5] == 1)
						{
							// The spline replaces n and the window points. Otherwise the raw
							// vertices are used.
							SplineToSpl(m2, xr, yr, out n, xit, yit);
							for (int l1 = 0; l1 <= n; l1++)
							{
								XYtoWIN(xit[l1], yit[l1], scaleWin, xBeg, yBeg, xWin, yWin, out i, out i1);
								x[l1] = i;
								y[l1] = i1;
							}
						}
						//****** number of points in a dash
						nStyle = 0;
						for (int l1 = 1; l1 <= n; l1++)
						{
							dx = x[l1] - x[l1 - 1];
							dy = y[l1] - y[l1 - 1];
							dist = Math.Sqrt(dx * dx + dy * dy);
							nLen = Convert.ToInt32(dist);
							nStyle = nStyle + nLen;
							if (nStyle >= dashLen)
							{
								nStyle = l1;
								break;
							}
						}
						//****** number of points in a gap
						nWdt = 0;
						for (int l1 = 1; l1 <= n; l1++)
						{
							dx = x[l1] - x[l1 - 1];
							dy = y[l1] - y[l1 - 1];
							dist = Math.Sqrt(dx * dx + dy * dy);
							nLen = Convert.ToInt32(dist);
							nWdt = nWdt + nLen;
							if (nWdt >= gapLen)
							{
								nWdt = l1;
								break;
							}
						}
						//****** number of points in a second dash
						nWdtEnd = 0;
						for (int l1 = 1; l1 <= n; l1++)
						{
							dx = x[l1] - x[l1 - 1];
							dy = y[l1] - y[l1 - 1];
							dist = Math.Sqrt(dx * dx + dy * dy);
							nLen = Convert.ToInt32(dist);
							nWdtEnd = nWdtEnd + nLen;
							if (nWdtEnd >= dash2Len)
							{
								nWdtEnd = l1;
								break;
							}
						}
						// A gap of at least one point makes every pattern loop advance. Square
						// spacing relies on this.
						if (nWdt < 1)
							nWdt = 1;
						if (nBs < 8)
						{
							// Styles 1 and 2 both draw solid, and 3 and 4 both draw dashed.
							if (iStCur == 1 || iStCur == 2)
							{
								//****** solid line
								pn1.Width = iWdCur;
								for (int l1 = 1; l1 <= n; l1++)
								{
									j = Convert.ToInt32(x[l1 - 1]);
									j1 = Convert.ToInt32(y[l1 - 1]);
									j3 = Convert.ToInt32(x[l1]);
									j4 = Convert.ToInt32(y[l1]);
									g.DrawLine(pn1, j, j1, j3, j4);
								}
							}// if iSt=1
							if (iStCur == 3 || iStCur == 4)
							{
								//************** dashed line
								pn1.Width = iWdCur;
								// This draws segments jj..jj+nStyle and then skips nWdt points.
								// For example, n 20, nStyle 3 and nWdt 2 draw 0–3, 5–8, 10–13 and
								// 15–18, then stop at jj 20.
								jj = 0;
								jj1 = 0;
								do
								{
									jj1 = jj + nStyle;
									// A dash that would overrun runs to the last point instead,
									// unless only one segment is left.
									if (jj < n && jj1 >= n)
									{

										if (n - jj < 2)
											break;
										for (int l1 = jj + 1; l1 <= n; l1++)
										{
											j = Convert.ToInt32(x[l1 - 1]);
											j1 = Convert.ToInt32(y[l1 - 1]);
											j3 = Convert.ToInt32(x[l1]);
											j4 = Convert.ToInt32(y[l1]);
											g.DrawLine(pn1, j, j1, j3, j4);
										}
										break;
									}
									//
									for (int l1 = jj + 1; l1 <= jj1; l1++)
									{
										j = Convert.ToInt32(x[l1 - 1]);
										j1 = Convert.ToInt32(y[l1 - 1]);
										j3 = Convert.ToInt32(x[l1]);
										j4 = Convert.ToInt32(y[l1]);
										g.DrawLine(pn1, j, j1, j3, j4);
									}
									jj = jj1 + nWdt;
								}
								while (jj < n && jj1 < n);
							}// if iSt=3
							if (iStCur == 5)
							{
								//************** dash, gap, second dash
								pn1.Width = iWdCur;
								// The pattern is dash, gap, second dash of nWdtEnd points, gap. A
								// second dash that would pass the last point is dropped.
								jj = 0;
								jj1 = 0;
								do
								{
									jj1 = jj + nStyle;
									if (jj < n && jj1 >= n)
									{

										if (n - jj < 2)
											break;
										for (int l1 = jj + 1; l1 <= n; l1++)
										{
											j = Convert.ToInt32(x[l1 - 1]);
											j1 = Convert.ToInt32(y[l1 - 1]);
											j3 = Convert.ToInt32(x[l1]);
											j4 = Convert.ToInt32(y[l1]);
											g.DrawLine(pn1, j, j1, j3, j4);
										}
										break;
									}
									//
									for (int l1 = jj + 1; l1 <= jj1; l1++)
									{
										j = Convert.ToInt32(x[l1 - 1]);
										j1 = Convert.ToInt32(y[l1 - 1]);
										j3 = Convert.ToInt32(x[l1]);
										j4 = Convert.ToInt32(y[l1]);
										g.DrawLine(pn1, j, j1, j3, j4);
									}
									jj = jj1 + nWdt;
									if (jj >= n)
										break;
									//
									jj1 = jj + nWdtEnd;
									if (jj1 > n)
										break;
									for (int l1 = jj + 1; l1 <= jj1; l1++)
									{
										j = Convert.ToInt32(x[l1 - 1]);
										j1 = Convert.ToInt32(y[l1 - 1]);
										j3 = Convert.ToInt32(x[l1]);
										j4 = Convert.ToInt32(y[l1]);
										g.DrawLine(pn1, j, j1, j3, j4);
									}
									jj = jj1 + nWdt;
								}
								while (jj < n && jj1 < n);
							}// if iSt=5
							// After each dash, it skips nWdt+nWdtEnd points, puts a 2×2 square
							// there, then skips nWdt more.
							if (iStCur == 6)
							{
								//************** dash, gap and square
								pn1.Width = iWdCur;
								jj = 0;
								jj1 = 0;
								do
								{
									jj1 = jj + nStyle;

									if (jj < n && jj1 >= n)
									{

										if (n - jj < 2)
											break;
										for (int l1 = jj + 1; l1 <= n; l1++)
										{
											j = Convert.ToInt32(x[l1 - 1]);
											j1 = Convert.ToInt32(y[l1 - 1]);
											j3 = Convert.ToInt32(x[l1]);
											j4 = Convert.ToInt32(y[l1]);
											g.DrawLine(pn1, j, j1, j3, j4);
										}
										break;
									}
									//
									for (int l1 = jj + 1; l1 <= jj1; l1++)
									{
										j = Convert.ToInt32(x[l1 - 1]);
										j1 = Convert.ToInt32(y[l1 - 1]);
										j3 = Convert.ToInt32(x[l1]);
										j4 = Convert.ToInt32(y[l1]);
										g.DrawLine(pn1, j, j1, j3, j4);
									}
									jj = jj1 + nWdt + nWdtEnd;
									if (jj >= n)
										break;
									j = Convert.ToInt32(x[jj]);
									j1 = Convert.ToInt32(y[jj]);
									g.FillRectangle(br, j - 1, j1 - 1, 2, 2);

									jj = jj + nWdt;
								}
								while (jj < n && jj1 < n);
							}// if iSt=6
							// Squares are placed every nWdt points from point nWdt up to, but not
							// including, point n.
							if (iStCur == 7)
							{
								//************ interval squares
								jj = 0;
								do
								{
									jj = jj + nWdt;
									if (jj >= n)
										break;
									j = Convert.ToInt32(x[jj]);
									j1 = Convert.ToInt32(y[jj]);
									g.FillRectangle(br, j - 1, j1 - 1, 2, 2);
								}
								while (jj < n);
							}// if iSt=7
						}
						// Base 8 draws two offset lines. Pass 1 uses iSt/iWd on one side, and pass
						// 2 uses iStEnd/iWdEnd on the other. The dash counts come from the centre
						// line.
						if (nBs == 8)
						{
							for (int k4 = 1; k4 <= 2; k4++)
							{

								// The arc passes use radii rRad−mit and rRad+mit around the stored
								// centre. ParallelArcCircle fills x and y in world coordinates,
								// and a pass with fewer than two segments is skipped.
								if (rRad[k5] > 1)
								{

									if (k4 == 1)
									{
										rRadMit = rRad[k5] - mit;
										iStCur = iSt;
										iWdCur = iWd;
									}
									if (k4 == 2)
									{
										rRadMit = rRad[k5] + mit;
										iStCur = iStEnd;
										iWdCur = iWdEnd;
									}

									xCntr = xRad[k5]; yCntr = yRad[k5];
									ParallelArcCircle(m2, ref xr, ref yr, ref rRadMit, ref xCntr, ref yCntr, out n, ref x, ref y, out rRadArc, out xArc, out yArc, ref xit, ref yit);
									if (n < 2)
									{ continue; }
								}
								if (rRad[k5] == 1)
								{
									xMit = 0.0;
									yMit = 0.0;
									// The offset direction is the first segment's heading turned
									// by −90°, with angles kept in [0, 2π). For a first segment
									// along +x, x2 is 3π/2, so pass 1 starts mit below the
									// midpoint and pass 2 starts mit above it.
									if (k4 == 1)
									{
										dx = xr[1] - xr[0];
										dy = yr[1] - yr[0];
										x1 = Math.Atan2(dy, dx);
										if (x1 < 0)
											x1 = x1 + 2 * pi;
										x2 = x1 - 0.5 * pi;
										if (x2 < 0)
											x2 = x2 + 2 * pi;
										xAv = 0.5 * (xr[1] + xr[0]);
										yAv = 0.5 * (yr[1] + yr[0]);
										xMit = xAv + mit * Math.Cos(x2);
										yMit = yAv + mit * Math.Sin(x2);

										iStCur = iSt;
										iWdCur = iWd;
									}
									if (k4 == 2)
									{
										dx = xr[1] - xr[0];
										dy = yr[1] - yr[0];
										x1 = Math.Atan2(dy, dx);
										if (x1 < 0)
											x1 = x1 + 2 * pi;
										x2 = x1 - 0.5 * pi;
										if (x2 < 0)
											x2 = x2 + 2 * pi;
										xAv = 0.5 * (xr[1] + xr[0]);
										yAv = 0.5 * (yr[1] + yr[0]);
										xMit = xAv - mit * Math.Cos(x2);
										yMit = yAv - mit * Math.Sin(x2);

										iStCur = iStEnd;
										iWdCur = iWdEnd;
									}
									// ParallelLine builds the offset line from that start point,
									// and the result is re-splined and copied back into x and y.
									ParallelLine(xMit, yMit, mit, m2, ref xr, ref yr, out n, ref x, ref y);
									SplineToSpl(n, x, y, out m, xit, yit);
									n = m;
									for (int l1 = 0; l1 <= n; l1++)
									{
										x[l1] = xit[l1];
										y[l1] = yit[l1];
									}

								}


								// Converts the offset points to window coordinates in place before
								// the style drawing below.
								for (int l1 = 0; l1 <= n; l1++)
								{
									XYtoWIN(x[l1], y[l1], scaleWin, xBeg, yBeg, xWin, yWin, out i, out i1);
									x[l1] = i;
									y[l1] = i1;
								}// for

								if (iStCur == 1 || iStCur == 2)
								{
									//****** solid line
									pn1.Width = iWdCur;
									for (int l1 = 1; l1 <= n; l1++)
									{
										j = Convert.ToInt32(x[l1 - 1]);
										j1 = Convert.ToInt32(y[l1 - 1]);
										j3 = Convert.ToInt32(x[l1]);
										j4 = Convert.ToInt32(y[l1]);
										g.DrawLine(pn1, j, j1, j3, j4);
									}

								}// if iSt=1
								if (iStCur == 3 || iStCur == 4)
								{
									//************** dashed line
									pn1.Width = iWdCur;
									jj = 0;
									jj1 = 0;
									do
									{
										jj1 = jj + nStyle;
										if (jj < n && jj1 >= n)
										{

											if (n - jj < 2)
												break;
											for (int l1 = jj + 1; l1 <= n; l1++)
											{
												j = Convert.ToInt32(x[l1 - 1]);
												j1 = Convert.ToInt32(y[l1 - 1]);
												j3 = Convert.ToInt32(x[l1]);
												j4 = Convert.ToInt32(y[l1]);
												g.DrawLine(pn1, j, j1, j3, j4);
											}
											break;
										}
										//
										for (int l1 = jj + 1; l1 <= jj1; l1++)
										{
											j = Convert.ToInt32(x[l1 - 1]);
											j1 = Convert.ToInt32(y[l1 - 1]);
											j3 = Convert.ToInt32(x[l1]);
											j4 = Convert.ToInt32(y[l1]);
											g.DrawLine(pn1, j, j1, j3, j4);
										}
										jj = jj1 + nWdt;
									}
									while (jj < n && jj1 < n);
								}// if iSt=3
								if (iStCur == 5)
								{
									//************** dash, gap, second dash
									pn1.Width = iWdCur;
									jj = 0;
									jj1 = 0;
									do
									{
										jj1 = jj + nStyle;
										if (jj < n && jj1 >= n)
										{

											if (n - jj < 2)
												break;
											for (int l1 = jj + 1; l1 <= n; l1++)
											{
												j = Convert.ToInt32(x[l1 - 1]);
												j1 = Convert.ToInt32(y[l1 - 1]);
												j3 = Convert.ToInt32(x[l1]);
												j4 = Convert.ToInt32(y[l1]);
												g.DrawLine(pn1, j, j1, j3, j4);
											}
											break;
										}
										//
										for (int l1 = jj + 1; l1 <= jj1; l1++)
										{
											j = Convert.ToInt32(x[l1 - 1]);
											j1 = Convert.ToInt32(y[l1 - 1]);
											j3 = Convert.ToInt32(x[l1]);
											j4 = Convert.ToInt32(y[l1]);
											g.DrawLine(pn1, j, j1, j3, j4);
										}
										jj = jj1 + nWdt;
										if (jj >= n)
											break;
										//
										jj1 = jj + nWdtEnd;
										if (jj1 > n)
											break;
										for (int l1 = jj + 1; l1 <= jj1; l1++)
										{
											j = Convert.ToInt32(x[l1 - 1]);
											j1 = Convert.ToInt32(y[l1 - 1]);
											j3 = Convert.ToInt32(x[l1]);
											j4 = Convert.ToInt32(y[l1]);
											g.DrawLine(pn1, j, j1, j3, j4);
										}
										jj = jj1 + nWdt;
									}
									while (jj < n && jj1 < n);
								}// if iSt=5
								if (iStCur == 6)
								{
									//************** dash, gap and square
									pn1.Width = iWdCur;
									jj = 0;
									jj1 = 0;
									do
									{
										jj1 = jj + nStyle;

										if (jj < n && jj1 >= n)
										{

											if (n - jj < 2)
												break;
											for (int l1 = jj + 1; l1 <= n; l1++)
											{
												j = Convert.ToInt32(x[l1 - 1]);
												j1 = Convert.ToInt32(y[l1 - 1]);
												j3 = Convert.ToInt32(x[l1]);
												j4 = Convert.ToInt32(y[l1]);
												g.DrawLine(pn1, j, j1, j3, j4);
											}
											break;
										}
										//
										for (int l1 = jj + 1; l1 <= jj1; l1++)
										{
											j = Convert.ToInt32(x[l1 - 1]);
											j1 = Convert.ToInt32(y[l1 - 1]);
											j3 = Convert.ToInt32(x[l1]);
											j4 = Convert.ToInt32(y[l1]);
											g.DrawLine(pn1, j, j1, j3, j4);
										}
										jj = jj1 + nWdt + nWdtEnd;
										if (jj >= n)
											break;
										j = Convert.ToInt32(x[jj]);
										j1 = Convert.ToInt32(y[jj]);
										g.FillRectangle(br, j - 1, j1 - 1, 2, 2);

										// Here the step after a square is two gaps, while the
										// single-line branch steps one gap.
										jj = jj + 2 * nWdt;
									}
									while (jj < n && jj1 < n);
								}// if iSt=6
								if (iStCur == 7)
								{
									//************ interval squares
									jj = 0;
									do
									{
										jj = jj + nWdt;
										if (jj >= n)
											break;
										j = Convert.ToInt32(x[jj]);
										j1 = Convert.ToInt32(y[jj]);
										g.FillRectangle(br, j - 1, j1 - 1, 2, 2);
									}
									while (jj < n);
								}// if iSt=7

							}

						}// if nBs=8
					}
					else
					{
						// Straight lines hand styling to InputLineStyle. Base 8 draws one offset
						// on each side of the first segment, as in the spline case. kk is the last
						// index, and a result below 1 moves on to the next line.
						if (nBs < 8)
							InputLineStyle(e, br, pn1, iSt, iWd, m2, xr, yr, x, y, scaleWin, xBeg, yBeg, xWin, yWin);

						if (nBs == 8)
						{
							dx = xr[1] - xr[0];
							dy = yr[1] - yr[0];
							x1 = Math.Atan2(dy, dx);
							if (x1 < 0)
								x1 = x1 + 2 * pi;
							x2 = x1 - 0.5 * pi;
							if (x2 < 0)
								x2 = x2 + 2 * pi;
							xAv = 0.5 * (xr[1] + xr[0]);
							yAv = 0.5 * (yr[1] + yr[0]);
							xMit = xAv + mit * Math.Cos(x2);
							yMit = yAv + mit * Math.Sin(x2);
							kk = 0;
							ParallelLine(xMit, yMit, mit, m2, ref xr, ref yr, out kk, ref xit, ref yit);
							if (kk < 1)
								continue;
							InputLineStyle(e, br, pn1, iSt, iWd, kk, xit, yit, x, y, scaleWin, xBeg, yBeg, xWin, yWin);
							xMit = xAv - mit * Math.Cos(x2);
							yMit = yAv - mit * Math.Sin(x2);
							kk = 0;
							ParallelLine(xMit, yMit, mit, m2, ref xr, ref yr, out kk, ref xit, ref yit);
							if (kk < 1)
								continue;
							InputLineStyle(e, br, pn1, iStEnd, iWdEnd, kk, xit, yit, x, y, scaleWin, xBeg, yBeg, xWin, yWin);
						}
						// This restores the shared pen width in this branch.
						pn1.Width = 1;
					}
				}
			}
		}// DrawInputLine
		//*****************************
		public static void InputItemDraw(PaintEventArgs e, string fitemLine, int kItem, int[] numSign, int[] numItem, double[] xItem, double[] yItem, double[] az, int[] itemLoc, int[] nBaseSymb, string[] sInscr, double[] hInscr, int[] iColInscr, int kSymbLine, int[] ixSqu, int[] iySqu, int[] nColorItm,
			double scaleToWin, double xBegX, double yBegY, int xBegWin, int yBegWin, int[] nDop1, int[] nDop2, SolidBrush[] brColor)
		{
			//'***************************************
			double radLine, x2;
			// Only items with a positive numItem are drawn. az is the item angle in radians, and
			// x2 is that angle plus π/2, kept at or below 2π.
			int j, k, k1, l1, k2, j1, l, nLoc, nBase, kk;

			double pi = 3.1415926;
			string sInsc;
			int lInsc, color;
			double hInsc;
			double kf = 0.254;
			int k4 = 0;

			int numberSign, numberItem;
			for (int k3 = 1; k3 <= kItem; k3++)
			{
				radLine = az[k3];
				x2 = radLine + 0.5 * pi;
				if (x2 > 2 * pi)
					x2 = x2 - 2 * pi;
				numberSign = numSign[k3];
				numberItem = numItem[k3];
				nLoc = itemLoc[numberSign];
				nBase = nBaseSymb[numberSign];
				XYtoWIN(xItem[k3], yItem[k3], scaleToWin, xBegX, yBegY, xBegWin, yBegWin, out k1, out l1);
				if (numberItem > 0)
				{
					// SelItemLine reads the item's description from fitemLine. k4 of 0 means a
					// symbol made of k2 squares with offsets ixSqu/iySqu and colours nColorItm,
					// and k is its extent along the angle while j is its extent across it. A
					// positive k4 means an inscription.
					SelItemLine(fitemLine, numberItem, out k4, out k, out j, out k2, ixSqu, iySqu, nColorItm, out string s1, out int nBaseOfInscr);
					//***** its item is not inscription
					if (k4 == 0)
					{
						// Moves the anchor back by half of each extent, which centres the symbol
						// on the item point.
						j1 = k / 2;
						l = j / 2;
						k1 = k1 - Convert.ToInt32(l * Math.Cos(x2));
						l1 = l1 - Convert.ToInt32(l * Math.Sin(x2));
						k1 = k1 - Convert.ToInt32(j1 * Math.Cos(radLine));
						l1 = l1 - Convert.ToInt32(j1 * Math.Sin(radLine));
						// nLoc 1 shifts the symbol further against x2 and nLoc 3 shifts it along
						// x2, while other values leave it centred. For example, j 10 with a base
						// below 8 moves it 5 pixels beyond the centring shift. Base 8 moves it the
						// full 10.
						if (nLoc == 1)
						{
							if (nBase < 8)
							{
								k1 = k1 - Convert.ToInt32(l * Math.Cos(x2));
								l1 = l1 - Convert.ToInt32(l * Math.Sin(x2));
							}
							if (nBase == 8)
							{
								k1 = k1 - Convert.ToInt32(j * Math.Cos(x2));
								l1 = l1 - Convert.ToInt32(j * Math.Sin(x2));
							}
						}// if nLoc=1

						if (nLoc == 3)
						{
							if (nBase < 8)
							{
								k1 = k1 + Convert.ToInt32(l * Math.Cos(x2));
								l1 = l1 + Convert.ToInt32(l * Math.Sin(x2));
							}
							if (nBase == 8)
							{
								k1 = k1 + Convert.ToInt32(j * Math.Cos(x2));
								l1 = l1 + Convert.ToInt32(j * Math.Sin(x2));
							}
						}// if nLoc=3
						for (int i1 = 1; i1 <= k2; i1++)
						{
							// Rotates each square offset by radLine, using x·cos−y·sin and
							// x·sin+y·cos with each term rounded separately. The rotated offsets
							// go to SignDraw relative to the anchor.
							nDop1[i1] = Convert.ToInt32(ixSqu[i1] * Math.Cos(radLine)) - Convert.ToInt32(iySqu[i1] * Math.Sin(radLine));
							nDop2[i1] = Convert.ToInt32(ixSqu[i1] * Math.Sin(radLine)) + Convert.ToInt32(iySqu[i1] * Math.Cos(radLine));
						}
						//***** drawing symbol
						SignDraw(e, k1, l1, k2, nDop1, nDop2, nColorItm, brColor);
					}
					if (k4 > 0)
					{
						//***** its item is inscription
						sInsc = sInscr[numberSign];
						hInsc = hInscr[numberSign];
						color = iColInscr[numberSign];
						lInsc = sInsc.Length;
						SolidBrush br = brColor[color];

						// j1 is the text height in pixels and l is 80% of it. For example, hInsc
						// 2.54 gives j1 10 and l 8.
						j1 = Convert.ToInt32(hInsc / kf);
						l = Convert.ToInt32(0.8 * j1);
						// kk, taken from RadGrad(radLine), is the rotation argument passed to
						// RotText.
						kk = RadGrad(radLine);
						// Inscriptions are not centred. nLoc 1 or 3 shifts them across the line by
						// l for bases below 8, or by the full height for base 8.
						if (nLoc == 1)
						{
							if (nBase < 8)
							{
								k1 = k1 - Convert.ToInt32(l * Math.Cos(x2));
								l1 = l1 - Convert.ToInt32(l * Math.Sin(x2));
							}
							if (nBase == 8)
							{
								k1 = k1 - Convert.ToInt32(j1 * Math.Cos(x2));
								l1 = l1 - Convert.ToInt32(j1 * Math.Sin(x2));
							}
						}
						if (nLoc == 3)
						{
							if (nBase < 8)
							{
								k1 = k1 + Convert.ToInt32(l * Math.Cos(x2));
								l1 = l1 + Convert.ToInt32(l * Math.Sin(x2));
							}
							if (nBase == 8)
							{
								k1 = k1 + Convert.ToInt32(j1 * Math.Cos(x2));
								l1 = l1 + Convert.ToInt32(j1 * Math.Sin(x2));
							}
						}
						RotText(e, sInsc, k1, l1, j1, kk, br, 1);
					}// if it's inscription
				}
			}
		}

	}
}
