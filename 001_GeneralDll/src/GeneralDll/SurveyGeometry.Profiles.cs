/*
 * Geometry routines that work on caller-owned parallel coordinate arrays, with a count passed
 * alongside each one and results written into output arrays the caller must size for the largest
 * index reached. SmoothChange rewrites a binary contour file in two passes through a second file,
 * replacing each record's second point list. Select_PrevPrint keeps the points whose label boxes
 * fit a frame and do not cross a box already kept. LineInOut and LineInBord split or filter lines
 * against a closed border polygon using TwoLine crossings and in_out. CrossSection sweeps parallel
 * lines across the border's extent. PointTreyg, Profile and ProfileDop read heights from a
 * triangle list stored in groups of four slots.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace GeneralDll
{
	public partial class SurveyGeometry
	{
		/// <summary>
		/// Each record holds a count, count+1 xy pairs, four doubles, two ints, a second count and
		/// its count+1 pairs, after a header of one double and one int record count. iParam 1
		/// passes both lists to Smooth2. iParam 2 rebuilds the second list with Line_Spl and thins
		/// it. All records are written to fAdd, then copied back over fCont, so every coordinate
		/// array needs room for the largest count plus one.
		/// </summary>
		public static void SmoothChange(string fAdd, string fCont, int iParam, double[] xtd, double[] ytd, double[] xnd,
			double[] ynd, double[] xta, double[] yta, StatusBarPanel panel1, int nVertex)
		{
			int i, i1, kolCont, kolConts, k1, k2, m;
			double znak, zoom, dist, x0, y0, x00, y00, x1, y1, x2, y2, distMin;
			int kMass, k3, ost, ost1;
			int ncr;

			// Minimum spacing that the thinning loop keeps between retained points.
			znak = 0.5;
			dist = distMin = x0 = y0 = x00 = y00 = 0.0;
			k1 = k2 = 0;
			ncr = kMass = k3 = ost = ost1 = 0;

			if (iParam == 1)
			{
				panel1.Text = "Smoothness Lessen";
			}
			if (iParam == 2)
			{
				panel1.Text = "Smoothness Raise";
			}
			Cursor.Current = Cursors.WaitCursor;
			// A missing contour file returns here, after the status text and wait cursor are set,
			// and fAdd is left untouched.
			if (File.Exists(fCont) == false)
			{
				return;
			}
			FileStream aFileCont = new FileStream(fCont, FileMode.Open, FileAccess.Read);
			BinaryReader rbinCont = new BinaryReader(aFileCont);
			zoom = rbinCont.ReadDouble();
			ncr = rbinCont.ReadInt32();
			// The old fAdd is deleted first because FileMode.CreateNew throws when the file
			// already exists.
			if (File.Exists(fAdd) == true)
			{
				File.Delete(fAdd);
			}
			FileStream aFileAdd = new FileStream(fAdd, FileMode.CreateNew);
			BinaryWriter rbinAdd = new BinaryWriter(aFileAdd);
			rbinAdd.Write(zoom);
			rbinAdd.Write(ncr);

			for (kMass = 1; kMass <= ncr; kMass++)
			{
				kolCont = rbinCont.ReadInt32();
				// The bound is inclusive, so kolCont is the last index and kolCont+1 points are
				// read; this first list is written to the output unchanged.
				for (i = 0; i <= kolCont; i++)
				{
					xtd[i] = rbinCont.ReadDouble();
					ytd[i] = rbinCont.ReadDouble();
				}
				rbinAdd.Write(kolCont);
				for (i = 0; i <= kolCont; i++)
				{
					rbinAdd.Write(xtd[i]);
					rbinAdd.Write(ytd[i]);
				}
				// These six values are read only to be written back unchanged ahead of the rebuilt
				// list.
				x00 = rbinCont.ReadDouble();
				x1 = rbinCont.ReadDouble();
				y00 = rbinCont.ReadDouble();
				y1 = rbinCont.ReadDouble();
				k1 = rbinCont.ReadInt32();
				k2 = rbinCont.ReadInt32();
				kolConts = rbinCont.ReadInt32();
				for (i = 0; i <= kolConts; i++)
				{
					xta[i] = rbinCont.ReadDouble();
					yta[i] = rbinCont.ReadDouble();
				}

				if (iParam == 1)
				{
					Smooth2(kolCont, xtd, ytd, kolConts, xta, yta);
				}

				if (iParam == 2)
				{
					// Line_Spl replaces xta/yta and sets kolConts. A result whose last index is
					// under 2 skips thinning and goes straight to writing the record.
					Line_Spl(kolCont, ref xtd, ref ytd, out kolConts, ref xta, ref yta, ref xnd, ref ynd, nVertex);
					if (kolConts < 2)
					{
						goto WriteRecord;
					}
					// Point 0 is always kept. A later point is kept only at least znak from the
					// last kept point, and the final point only at least 0.003 from it. Example x
					// = 0, 0.2, 0.6, 0.7, 1.0: 0.2 and 0.7 are dropped, 0.6 is kept, and 1.0 is
					// last and 0.4 away, giving 0, 0.6, 1.0 with kolConts 2.
					k3 = 0;
					for (i = 1; i <= kolConts; i++)
					{
						x2 = xta[i] - xta[k3];
						y2 = yta[i] - yta[k3];
						dist = Math.Sqrt(x2 * x2 + y2 * y2);
						if (dist < znak && i < kolConts)
						{
							continue;
						}
						if (dist < 0.003 && i == kolConts)
						{
							continue;
						}
						k3++;
						xta[k3] = xta[i];
						yta[k3] = yta[i];
					}
					kolConts = k3;
				}
				// i1 is kMass modulo 50, so the status text changes only on every 50th contour;
				// kMass 100 gives i 2 and i1 0.
			WriteRecord:
				i = kMass / 50;
				i1 = kMass - i * 50;
				if (i1 == 0)
				{
					panel1.Text = "Wait...Contours = " + String.Format("{0}", kMass);
				}

				rbinAdd.Write(x00);
				rbinAdd.Write(x1);
				rbinAdd.Write(y00);
				rbinAdd.Write(y1);
				rbinAdd.Write(k1);
				rbinAdd.Write(k2);
				rbinAdd.Write(kolConts);
				for (i = 0; i <= kolConts; i++)
				{
					rbinAdd.Write(xta[i]);
					rbinAdd.Write(yta[i]);
				}
			} //for ( kMass = 1; kMass <= ncr; kMass++)

			// Both files are closed here because fCont is deleted and recreated next, and fAdd is
			// reopened for reading.
			rbinAdd.Close();
			aFileAdd.Close();
			rbinCont.Close();
			aFileCont.Close();
			// The second pass copies every record of fAdd into a fresh fCont with the same layout,
			// so the result ends up under the original name and fAdd stays behind as a copy.
			FileStream aFileAdd1 = new FileStream(fAdd, FileMode.Open, FileAccess.Read);
			BinaryReader rbinAdd1 = new BinaryReader(aFileAdd1);
			zoom = rbinAdd1.ReadDouble();
			ncr = rbinAdd1.ReadInt32();

			if (File.Exists(fCont) == true)
			{
				File.Delete(fCont);
			}
			FileStream aFileCont1 = new FileStream(fCont, FileMode.CreateNew);
			BinaryWriter rbinCont1 = new BinaryWriter(aFileCont1);
			rbinCont1.Write(zoom);
			rbinCont1.Write(ncr);
			for (kMass = 1; kMass <= ncr; kMass++)
			{
				kolCont = rbinAdd1.ReadInt32();
				for (i = 0; i <= kolCont; i++)
				{
					xtd[i] = rbinAdd1.ReadDouble();
					ytd[i] = rbinAdd1.ReadDouble();
				}
				x00 = rbinAdd1.ReadDouble();
				x1 = rbinAdd1.ReadDouble();
				y00 = rbinAdd1.ReadDouble();
				y1 = rbinAdd1.ReadDouble();
				k1 = rbinAdd1.ReadInt32();
				k2 = rbinAdd1.ReadInt32();
				kolConts = rbinAdd1.ReadInt32();
				for (i = 0; i <= kolConts; i++)
				{
					xta[i] = rbinAdd1.ReadDouble();
					yta[i] = rbinAdd1.ReadDouble();
				}

				rbinCont1.Write(kolCont);
				for (i = 0; i <= kolCont; i++)
				{
					rbinCont1.Write(xtd[i]);
					rbinCont1.Write(ytd[i]);
				}
				rbinCont1.Write(x00);
				rbinCont1.Write(x1);
				rbinCont1.Write(y00);
				rbinCont1.Write(y1);
				rbinCont1.Write(k1);
				rbinCont1.Write(k2);
				rbinCont1.Write(kolConts);
				for (i = 0; i <= kolConts; i++)
				{
					rbinCont1.Write(xta[i]);
					rbinCont1.Write(yta[i]);
				}
			}
			rbinCont1.Close();
			aFileCont1.Close();
			rbinAdd1.Close();
			aFileAdd1.Close();
		} //public static void SmoothChange
		/***************************************************************************************************/
		public static void Select_PrevPrint(
					int ixPixel, int iyPixel, double[] xCorner, double[] yCorner,
					int hSymb, int kPnt, string[] sName, double[] xPnt, double[] yPnt, double[] zPnt, int[] nCode,
					out int kp, string[] pName, double[] xp, double[] yp, double[] zp, int[] np, int[] ind)
		{
			//ind    - массив индексов отброшенных точек
			//sName  - название точек отметок
			//kPnt   - количество исходных точек отметок
			//kp     - количество выбранных точек
			//pName  - название выбранных точек

			string sTmp;
			// Source and output arrays run 0..kPnt inclusive. Kept points go to pName/xp/yp/zp/np,
			// with kp as the last index used (-1 when none). ind[1..j] collects rejected source
			// indices. The source arrays are reordered in place.
			double xab, ycd, xs1, ys1, xs2, ys2, xr, yr, xtmp, ytmp, ztmp, ddx, ddy;
			int i, k1, k, j, m, n, jjprint, jprint, ncode_tmp, cross, pick;
			int kpolig = -1;
			double[] xpol = new double[10];
			double[] ypol = new double[10];
			double[] xPolig = new double[10];
			double[] yPolig = new double[10];
			double[] xbb = new double[10];
			double[] ybb = new double[10];
			kp = -1;
			// kPnt 1 returns a straight copy of both points with kp 1, and kPnt 0 or below returns
			// kp -1 with nothing copied.
			if (kPnt > 0)
			{
				kp = kPnt;
				for (i = 0; i <= kPnt; i++)
				{
					pName[i] = sName[i];
					xp[i] = xPnt[i];
					yp[i] = yPnt[i];
					zp[i] = zPnt[i];
					np[i] = nCode[i];
				}
			}
			if (kPnt < 2)
			{
				return;
			}
			//Сортируем точки
			kp = -1;
			// Exchange sort of all five source arrays by ascending x, so the overlap scan after
			// each kept point only meets points at or to the right of it.
			for (k = 0; k < kPnt; k++)
			{
				n = k + 1;
				for (i = n; i <= kPnt; i++)
				{
					if (xPnt[k] <= xPnt[i]) continue;
					sTmp = sName[k]; xtmp = xPnt[k]; ytmp = yPnt[k]; ztmp = zPnt[k]; ncode_tmp = nCode[k];
					sName[k] = sName[i];
					xPnt[k] = xPnt[i]; yPnt[k] = yPnt[i]; zPnt[k] = zPnt[i]; nCode[k] = nCode[i];
					sName[i] = sTmp;
					xPnt[i] = xtmp; yPnt[i] = ytmp; zPnt[i] = ztmp; nCode[i] = ncode_tmp;
				}
			}
			// Corners 1..5 go into xpol[0..4], leaving kpolig at 4. The checks below treat xpol[2]
			// as the right limit, ypol[2] as the top and ypol[3] as the bottom.
			for (i = 1; i <= 5; i++)
			{
				kpolig++;
				xpol[kpolig] = xCorner[i];
				ypol[kpolig] = yCorner[i];
			}

			// Label box size in map units: width xab is six symbol heights and half-height ycd is
			// one, scaled by frame extent per pixel. Example: hSymb 10, a 600-unit frame span over
			// 1200 pixels gives xab = 6*10*600/1200 = 30.
			xab = 6 * hSymb * (xpol[2] - xpol[1]) / ixPixel;
			ycd = hSymb * (ypol[1] - ypol[0]) / iyPixel;
			j = 0;
			for (k = 0; k <= kPnt; k++)
			{
				// Points that in_out reports with 0 are skipped without being added to ind.
				m = in_out(kpolig, ref xpol, ref ypol, xPnt[k], yPnt[k]);
				if (m == 0) continue; //Точка вне фрейма
				// The box runs from the point rightward by xab and ycd above and below; corner 4
				// repeats corner 0 to close it for the edge loop.
				xPolig[0] = xPnt[k];
				yPolig[0] = yPnt[k] - ycd;
				xPolig[1] = xPnt[k];
				yPolig[1] = yPnt[k] + ycd;
				xPolig[2] = xPnt[k] + xab;
				yPolig[2] = yPnt[k] + ycd;
				xPolig[3] = xPnt[k] + xab;
				yPolig[3] = yPnt[k] - ycd;
				xPolig[4] = xPolig[0]; yPolig[4] = yPolig[0];
				jprint = 4;
				// A box crossing the right, top or bottom limit rejects its point; the left side
				// is not tested because the box starts at the point itself.
				if (xPolig[2] > xpol[2])
				{
					j++;
					ind[j] = k; continue;
				}
				if (yPolig[2] > ypol[2])
				{
					j++;
					ind[j] = k; continue;
				}
				if (yPolig[3] < ypol[3])
				{
					j++;
					ind[j] = k; continue;
				}
				//Точка была отвергнута
				m = 0;
				// A point already rejected by an earlier overlap is found by a linear search of
				// ind[1..j] and skipped.
				if (j > 0)
				{
					for (i = 1; i <= j; i++)
					{
						if (ind[i] == k)
						{
							m++;
							break;
						}
					}
				}
				if (m > 0)
				{
					continue;
				}
				//Это первая точка
				kp = kp + 1;
				pName[kp] = sName[k];
				xp[kp] = xPnt[k];
				yp[kp] = yPnt[k];
				zp[kp] = zPnt[k];
				np[kp] = nCode[k];
				// The last point has no followers to test against.
				if (k == kPnt)
				{
					return;
				}
				k1 = k + 1;
				// Each later point not yet rejected has its box tested edge by edge against the
				// kept box. Any TwoLine result other than (0,0) counts as a crossing and rejects
				// that point.
				for (i = k1; i <= kPnt; i++)
				{
					m = 0;
					if (j > 0)
					{
						for (n = 1; n <= j; n++)
						{
							if (ind[n] == i)
							{
								m++;
								break;
							}
						}
					}
					if (m > 0) continue;
					xbb[0] = xPnt[i];
					ybb[0] = yPnt[i] - ycd;
					xbb[1] = xPnt[i];
					ybb[1] = yPnt[i] + ycd;
					xbb[2] = xPnt[i] + xab;
					ybb[2] = yPnt[i] + ycd;
					xbb[3] = xPnt[i] + xab;
					ybb[3] = yPnt[i] - ycd;
					xbb[4] = xbb[0];
					ybb[4] = ybb[0];
					jjprint = 4;
					cross = 0;
					for (m = 1; m <= jprint; m++)
					{
						xs1 = xPolig[m - 1]; ys1 = yPolig[m - 1];
						xs2 = xPolig[m]; ys2 = yPolig[m];
						for (n = 1; n <= jjprint; n++)
						{
							xtmp = xbb[n - 1]; ytmp = ybb[n - 1];
							ddx = xbb[n]; ddy = ybb[n];
							pick = 1;
							TwoLine(
								xs1, ys1, xtmp, ytmp,
										  xs2, ys2, ddx, ddy,
								out xr, out yr, pick
							);
							if (xr != 0.0 || yr != 0.0)
							{
								cross = cross + 1;
								break;
							}
						}
						if (cross > 0) break;
					}
					if (cross > 0)
					{
						j++;
						ind[j] = i;
						continue;
					}
				}
			} //for ( k = 0; k <= kPnt; k++)
		}
		/*****************************************************************************************************/
		public static void LineInOut(int kBord, double[] xBord, double[] yBord, int k,
							double[] x, double[] y,
							out int kin, int[] ki, int[] kin1, int[] kin2, double[] xin, double[] yin,
							out int kout, int[] ko, int[] kout1, int[] kout2, double[] xout, double[] yout,
							int[] nd, double[] xd, double[] yd,
							double[] xr, double[] yr)
		{
			// Splits polyline x/y[1..k] by the border xBord/yBord[0..kBord] into inside pieces
			// (xin/yin, point counts ki, ranges kin1/kin2) and outside pieces (the same with out).
			// nd/xd/yd and xr/yr are scratch. Crossings on one segment are kept 1-based in
			// 10-element arrays, so at most 9 fit per segment.
			double xab, yab, xcd, ycd, xresec, yresec, xtmp, ytmp, ddx, ddy, xsred, ysred, ddist, duz, dtmp;
			int i, j, j1, k3, k5, k6, m, n, nn, jin, jout, jj;
			double[] duzel = new double[10];
			double[] yuzel = new double[10];
			double[] dizm = new double[10];

			kin = 0;
			kout = 0;

			// Every non-(0,0) TwoLine result between segment j, running from point j-1 to j, and a
			// border edge is stored with j in nd.
			nn = 0;
			//Вычисляем в какой точке пересекает стена
			for (j = 2; j <= k; j++)
			{
				xab = x[j - 1]; yab = y[j - 1];
				xcd = x[j]; ycd = y[j];
				for (i = 1; i <= kBord; i++)
				{
					xtmp = xBord[i - 1]; ytmp = yBord[i - 1];
					ddx = xBord[i]; ddy = yBord[i];
					n = 1;
					TwoLine(
								xab, yab, xtmp, ytmp, xcd, ycd, ddx, ddy,
						out xresec, out yresec, n
					);
					if (xresec != 0 || yresec != 0)
					{
						nn++;
						nd[nn] = j;
						xd[nn] = xresec; yd[nn] = yresec;
					}
				}
			}
			k5 = k6 = n = 0;
			k3 = 0;
			// With no crossings, the whole line is classed by the midpoint of its first segment,
			// so k must be at least 2. It then becomes a single inside or outside piece of k
			// points.
			if (nn == 0)
			{
				xresec = 0.5 * (x[1] + x[2]);
				yresec = 0.5 * (y[1] + y[2]);
				n = in_out(kBord, ref xBord, ref yBord, xresec, yresec);
				if (n > 0)
				{
					kin = kin + 1;
					for (j = 1; j <= k; j++)
					{
						k5 = k5 + 1;
						xin[k5] = x[j]; yin[k5] = y[j];
					}
					ki[kin] = k;
				}
				if (n == 0)
				{
					kout = kout + 1;
					for (j = 1; j <= k; j++)
					{
						n += 1;
						xout[n] = x[j]; yout[n] = y[j];
					}
					ko[kout] = k;
				}
			}
			if (nn > 0)
			{
				if (nn > 1)
				{
					// Exchange sort of the crossings by segment number.
					for (j = 1; j < nn; j++)
					{
						j1 = j + 1;
						for (i = j1; i <= nn; i++)
						{
							if (nd[j] <= nd[i]) continue;
							n = nd[j];
							xresec = xd[j]; yresec = yd[j];
							nd[j] = nd[i];
							xd[j] = xd[i]; yd[j] = yd[i];
							nd[i] = n;
							xd[i] = xresec; yd[i] = yresec;
						}
					}
				}
				// xr/yr is rebuilt as the original vertices with each segment's crossings inserted
				// in travel order.
				k3 = 1;
				xr[k3] = x[1]; yr[k3] = y[1];
				for (i = 2; i <= k; i++)
				{
					//Есть набор тчочек по i-равному сегменту
					jj = 0;
					for (j = 1; j <= nn; j++)
					{
						if (nd[j] == i)
						{
							jj++;
							duzel[jj] = xd[j]; yuzel[jj] = yd[j];
							xab = xd[j] - x[i - 1];
							ycd = yd[j] - y[i - 1];
							dizm[jj] = Math.Sqrt(xab * xab + ycd * ycd);
						}
					}
					if (jj == 0)
					{
						k3 = k3 + 1;
						xr[k3] = x[i]; yr[k3] = y[i];
						continue;
					}
					//Сортируем точки
					if (jj > 1)
					{
						for (j = 1; j < jj; j++)
						{
							j1 = j + 1;
							for (n = j1; n <= jj; n++)
							{
								if (dizm[j] <= dizm[n]) continue;
								xresec = duzel[j]; yresec = yuzel[j]; duz = dizm[j];
								duzel[j] = duzel[n];
								yuzel[j] = yuzel[n]; dizm[j] = dizm[n];
								duzel[n] = xresec; yuzel[n] = yresec; dizm[n] = duz;
							}
						}
					}
					//Отбор точек
					for (j = 1; j <= jj; j++)
					{
						xab = duzel[j] - xr[k3];
						ycd = yuzel[j] - yr[k3];
						duz = Math.Sqrt(xab * xab + ycd * ycd);
						if (duz < 0.005) continue;
						//Проверяем не совпадает ли точка с концом
						xab = duzel[j] - x[i];
						ycd = yuzel[j] - y[i];
						duz = Math.Sqrt(xab * xab + ycd * ycd);
						if (duz < 0.005) continue;
						k3 = k3 + 1;
						xr[k3] = duzel[j]; yr[k3] = yuzel[j];
					} //for ( j = 1; j <= jj; j++)
					// The segment end is appended unless it lies within 0.005 of the last stored
					// point.
					xab = x[i] - xr[k3];
					ycd = y[i] - yr[k3];
					duz = Math.Sqrt(xab * xab + ycd * ycd);
					if (duz < 0.005)
					{
						continue;
					}
					k3 = k3 + 1;
					xr[k3] = x[i]; yr[k3] = y[i];
				} //for ( i = 2; i <= k; i++)
				//Разносим отрезки
				n = 0;
				for (j = 2; j <= k3; j++)
				{
					xresec = 0.5 * (xr[j - 1] + xr[j]);
					yresec = 0.5 * (yr[j - 1] + yr[j]);
					jin = in_out(kBord, ref xBord, ref yBord, xresec, yresec);
					if (jin == 0 && n > 1)
					{
						kin = kin + 1;
						ki[kin] = n;
						n = 0;
					}
					if (jin > 0)
					{
						if (n == 0)
						{
							k5 = k5 + 1;
							n++;
							xin[k5] = xr[j - 1]; yin[k5] = yr[j - 1];
							k5 = k5 + 1;
							n++;
							xin[k5] = xr[j]; yin[k5] = yr[j];
						}
						else
						{
							if (n > 0)
							{
								xab = xin[k5] - xr[j - 1];
								yab = yin[k5] - yr[j - 1];
								dtmp = Math.Sqrt(xab * xab + yab * yab);
								if (dtmp < 0.003)
								{
									k5++;
									n++;
									xin[k5] = xr[j]; yin[k5] = yr[j];
								}
							}
						}
					}
				}
				// The last open run is closed here, because no outside piece follows it.
				if (n > 1)
				{
					kin = kin + 1;
					ki[kin] = n;
				}
				n = 0;
				// Same run building for outside pieces, where in_out returns 0.
				for (j = 2; j <= k3; j++)
				{
					xresec = 0.5 * (xr[j - 1] + xr[j]);
					yresec = 0.5 * (yr[j - 1] + yr[j]);
					jout = in_out(kBord, ref xBord, ref yBord, xresec, yresec);
					if (jout > 0 && n > 1)
					{
						kout = kout + 1;
						ko[kout] = n;
						n = 0;
					}
					if (jout == 0)
					{
						if (n == 0)
						{
							k6 = k6 + 1;
							n++;
							xout[k6] = xr[j - 1]; yout[k6] = yr[j - 1];
							k6 = k6 + 1;
							n++;
							xout[k6] = xr[j]; yout[k6] = yr[j];
						}
						else
						{
							if (n > 0)
							{
								xab = xout[k6] - xr[j - 1];
								yab = yout[k6] - yr[j - 1];
								dtmp = Math.Sqrt(xab * xab + yab * yab);
								if (dtmp < 0.003)
								{
									k6++;
									n++;
									xout[k6] = xr[j]; yout[k6] = yr[j];
								}
							}
						}
					}
				}
				if (n > 1)
				{
					kout = kout + 1;
					ko[kout] = n;
				}
			} // if ( nn > 0)

			//Формируем общую информацию
			if (kin > 0)
			{
				// Prefix sums turn the run counts into 1-based ranges in xin; ki = 3, 2 gives 1..3
				// and 4..5.
				kin1[1] = 1;
				kin2[1] = ki[1];
				if (kin > 1)
				{
					for (i = 2; i <= kin; i++)
					{
						kin1[i] = kin2[i - 1] + 1;
						kin2[i] = kin2[i - 1] + ki[i];
					}
				}
			}
			if (kout > 0)
			{
				// Same ranges for the outside runs in xout.
				kout1[1] = 1;
				kout2[1] = ko[1];
				if (kout > 1)
				{
					for (i = 2; i <= kout; i++)
					{
						kout1[i] = kout2[i - 1] + 1;
						kout2[i] = kout2[i - 1] + ko[i];
					}
				}
			}
		}
		/*****************************************************************************************************/
		public static void CrossSection(double azCross, double dCross, int kBord, double[] xBord, double[] yBord,
					out int kCrossSect, int[] nCross, double[] xCrossBeg, double[] yCrossBeg, double[] xCrossEnd, double[] yCrossEnd,
					double[] xr, double[] yr, double[] dr)
		{
			// Lays section lines along azimuth azCross, converted by GradToRadian, spaced dCross
			// apart across the border. Outputs are 1-based start and end points, each extended 5
			// units. xr/yr/dr hold the crossings of one line.
			double PI = 3.1415926;

			double c1, azCross1, d12, x0, y0, dizm, xCross, yCross, xa1, ya1, xb1, yb1, xc1, yc1, xd1, yd1, xResec, yResec, dist, dxr, dyr;
			int n1, i, j, m, pick;

			kCrossSect = 0;

			//Перевод азимута линии сечения
			c1 = GradToRadian(azCross);
			//Перпендикуялрная линия
			azCross1 = (c1 + 0.5 * PI);
			// Keeps the perpendicular azimuth within 0 to 2π.
			if (azCross1 >= 2 * PI)
			{
				azCross1 -= 2 * PI;
			}

			// The bounding box starts from ±9.9999999E+06 sentinels, so it assumes coordinates
			// within that range.
			double xmin = 9.9999999E+06, ymin = 9.9999999E+06, xmax = -9.9999999E+06, ymax = -9.9999999E+06;
			//Габарит исследуемой области
			for (i = 0; i <= kBord; i++)
			{
				if (xBord[i] < xmin)
				{
					xmin = xBord[i];
				}
				if (yBord[i] < ymin)
				{
					ymin = yBord[i];
				}
				if (xBord[i] > xmax)
				{
					xmax = xBord[i];
				}
				if (yBord[i] > ymax)
				{
					ymax = yBord[i];
				}
			}
			x0 = xmax - xmin;
			y0 = ymax - ymin;
			//Исходную точку делаем в центре габарита и далеко для перечесания
			d12 = 2.0 * Math.Sqrt(x0 * x0 + y0 * y0) + 1.0;
			x0 = 0.5 * (xmin + xmax);
			y0 = 0.5 * (ymin + ymax);
			//Определяем первую точку для сечения
			dizm = -1.0;
			// dizm starts at -1, so the first trial is at the centre. The centre then moves 1 unit
			// per trial along the perpendicular until a full-length line crosses no border edge,
			// leaving the sweep start just outside the area.
			do
			{
				dizm++;
				xCross = x0 + dizm * Math.Cos(azCross1);
				yCross = y0 + dizm * Math.Sin(azCross1);
				//Устанавливаем новую ЛС
				n1 = 0;
				xa1 = xCross - 0.5 * d12 * Math.Cos(c1);
				ya1 = yCross - 0.5 * d12 * Math.Sin(c1);
				xb1 = xCross + 0.5 * d12 * Math.Cos(c1);
				yb1 = yCross + 0.5 * d12 * Math.Sin(c1);
				for (i = 1; i <= kBord; i++)
				{
					xc1 = xBord[i - 1]; yc1 = yBord[i - 1];
					xd1 = xBord[i]; yd1 = yBord[i];
					pick = 1;
					TwoLine(
						xa1, ya1, xc1, yc1, xb1, yb1, xd1, yd1,
						out xResec, out yResec, pick
					);
					if (xResec != 0 || yResec != 0)
					{
						n1 = n1 + 1;
						break;
					}
				}
			} while (n1 > 0);
			x0 = xCross; y0 = yCross;

			//Определяем линии сечения
			azCross1 = (azCross1 + PI);
			if (azCross1 >= 2 * PI)
			{
				azCross1 -= 2 * PI;
			}
			dizm = 0;
			// Each step moves dCross. Crossings are measured from the line's start xa1 and sorted,
			// so the nearest and farthest become its ends. A single touch makes no section but
			// keeps the loop going, and the first step with no crossing ends it.
			do
			{
				dizm = dizm + dCross;
				xCross = x0 + dizm * Math.Cos(azCross1);
				yCross = y0 + dizm * Math.Sin(azCross1);
				n1 = 0;
				xa1 = xCross - 0.5 * d12 * Math.Cos(c1);
				ya1 = yCross - 0.5 * d12 * Math.Sin(c1);
				xb1 = xCross + 0.5 * d12 * Math.Cos(c1);
				yb1 = yCross + 0.5 * d12 * Math.Sin(c1);
				for (i = 1; i <= kBord; i++)
				{
					xc1 = xBord[i - 1]; yc1 = yBord[i - 1];
					xd1 = xBord[i]; yd1 = yBord[i];
					pick = 1;
					TwoLine(
						xa1, ya1, xc1, yc1, xb1, yb1, xd1, yd1,
						out xResec, out yResec, pick
					);
					if (xResec != 0 || yResec != 0)
					{
						n1++;
						xr[n1] = xResec; yr[n1] = yResec;
						dxr = xResec - xa1;
						dyr = yResec - ya1;
						dr[n1] = Math.Sqrt(dxr * dxr + dyr * dyr);
					}
				}
				//Отбираем точки
				if (n1 > 1)
				{
					for (i = 1; i < n1; i++)
					{
						j = i + 1;
						for (m = j; m <= n1; m++)
						{
							if (dr[i] <= dr[m]) continue;
							xResec = xr[i]; yResec = yr[i]; dist = dr[i];
							xr[i] = xr[m]; yr[i] = yr[m]; dr[i] = dr[m];
							xr[m] = xResec; yr[m] = yResec; dr[m] = dist;
						}
					}
					kCrossSect = kCrossSect + 1;
					// nCross is just the 1-based serial number of the section.
					nCross[kCrossSect] = kCrossSect;
					xCrossBeg[kCrossSect] = xr[1]; yCrossBeg[kCrossSect] = yr[1];
					xCrossEnd[kCrossSect] = xr[n1]; yCrossEnd[kCrossSect] = yr[n1];
				}
			} while (n1 > 0);
			// Each end is pushed 5 units outward along the section azimuth.
			for (i = 1; i <= kCrossSect; i++)
			{
				xCrossBeg[i] = xCrossBeg[i] - 5.0 * Math.Cos(c1);
				yCrossBeg[i] = yCrossBeg[i] - 5.0 * Math.Sin(c1);
				xCrossEnd[i] = xCrossEnd[i] + 5.0 * Math.Cos(c1);
				yCrossEnd[i] = yCrossEnd[i] + 5.0 * Math.Sin(c1);
			}
		}
		/*********************************************************************************************/
		public static void PointTreyg(double xPoint, double yPoint, int kTin,
					double[] xTin, double[] yTin, double[] zTin, out double zPoint)
		{
			// Triangles sit in groups of four slots from index 1, with slots 1-3 as vertices, so
			// kTin 8 gives triangles 1-3 and 5-7. A point inside one returns Treyg's height at
			// once. A point within 0.01 of an edge, with DistPnt's flag nonzero, also takes
			// Treyg's height, but the scan continues and a later match overwrites it. zPoint stays
			// 0.0 when nothing matches.
			double[] dxTmp = new double[10]; double[] dyTmp = new double[10]; double[] dzTmp = new double[10];
			int k, m, n, itin, kit, ntmp;
			double dr, diz;

			zPoint = 0.0;
			kit = kTin / 4;
			ntmp = -3;
			for (itin = 1; itin <= kit; itin++)
			{
				ntmp += 4;
				dxTmp[0] = xTin[ntmp]; dyTmp[0] = yTin[ntmp]; dzTmp[0] = zTin[ntmp];
				dxTmp[1] = xTin[ntmp + 1]; dyTmp[1] = yTin[ntmp + 1]; dzTmp[1] = zTin[ntmp + 1];
				dxTmp[2] = xTin[ntmp + 2]; dyTmp[2] = yTin[ntmp + 2]; dzTmp[2] = zTin[ntmp + 2];
				// Slot 3 repeats vertex 0 to close the ring for in_out with k = 3.
				dxTmp[3] = xTin[ntmp]; dyTmp[3] = yTin[ntmp]; dzTmp[3] = zTin[ntmp];
				k = 3;
				//Вычисляем попадает ли точка в треугольник
				m = in_out(k, ref dxTmp, ref dyTmp, xPoint, yPoint);
				if (m > 0)
				{
					Treyg(dxTmp, dyTmp, dzTmp, xPoint, yPoint, out zPoint);
					return;
				}
				//Проверяем находится ли точка на границе
				m = 0;
				for (int i = 1; i <= k; i++)
				{
					DistPnt(xPoint, yPoint, dxTmp[i - 1], dyTmp[i - 1], dxTmp[i], dyTmp[i], out dr, out n, out diz, out diz);
					if (n > 0 && dr < 0.01)
					{
						m++;
						break;
					}
				}
				if (m > 0)
				{
					Treyg(dxTmp, dyTmp, dzTmp, xPoint, yPoint, out zPoint);
				}
			}
		}
		/**********************************************************************************************************/
		public static void Profile(double xBeg, double yBeg, double xEnd, double yEnd, int kTin,
					double[] xTin, double[] yTin, double[] zTin, out int kp,
					double[] xp, double[] yp, double[] zp, double[] rp,
					out double hMin, out double hMax)
		{
			// Collects the crossings of the line from (xBeg,yBeg) to (xEnd,yEnd) with every
			// triangle edge. Each gets an interpolated z and rp, its distance from the start. The
			// points are sorted by rp, thinned, and their heights taken again with PointTreyg.
			double[] dxTmp = new double[10]; double[] dyTmp = new double[10]; double[] dzTmp = new double[10];
			int i, k, n, kit, ntmp;
			double dx, dy, dr, dlin, xResec, yResec, xabes, yabes, zabes, xk, yk, zk;

			kp = 0;
			// With fewer than two crossings, hMin and hMax keep these sentinels.
			hMin = 9.9999999E+06;
			hMax = -9.9999999E+06;
			kit = kTin / 4;
			ntmp = -3;
			int pick;
			for (k = 1; k <= kit; k++)
			{
				ntmp += 4;
				dxTmp[1] = xTin[ntmp]; dyTmp[1] = yTin[ntmp]; dzTmp[1] = zTin[ntmp];
				dxTmp[2] = xTin[ntmp + 1]; dyTmp[2] = yTin[ntmp + 1]; dzTmp[2] = zTin[ntmp + 1];
				dxTmp[3] = xTin[ntmp + 2]; dyTmp[3] = yTin[ntmp + 2]; dzTmp[3] = zTin[ntmp + 2];
				dxTmp[4] = xTin[ntmp]; dyTmp[4] = yTin[ntmp]; dzTmp[4] = zTin[ntmp];
				for (i = 2; i <= 4; i++)
				{
					xabes = dxTmp[i - 1]; yabes = dyTmp[i - 1]; zabes = dzTmp[i - 1];
					xk = dxTmp[i]; yk = dyTmp[i]; zk = dzTmp[i];
					pick = 1;
					TwoLine(
						xBeg, yBeg, xabes, yabes, xEnd, yEnd, xk, yk,
						out xResec, out yResec, pick
					);
					if (xResec != 0 || yResec != 0)
					{
						dx = xk - xabes;
						dy = yk - yabes;
						dlin = Math.Sqrt(dx * dx + dy * dy);
						dx = xabes - xResec;
						dy = yabes - yResec;
						dr = Math.Sqrt(dx * dx + dy * dy);
						kp = kp + 1;
						xp[kp] = xResec; yp[kp] = yResec;
						// Linear interpolation along the edge: from z 10 to z 20 over length 50, a
						// crossing 20 from the edge start gets 10 + 20*10/50 = 14.
						zp[kp] = zabes + dr * (zk - zabes) / dlin;
						dx = xResec - xBeg;
						dy = yResec - yBeg;
						rp[kp] = Math.Sqrt(dx * dx + dy * dy);
					}
				}
			}
			//Сортируем разрезы
			if (kp > 1)
			{
				for (i = 1; i < kp; i++)
				{
					pick = i + 1;
					for (k = pick; k <= kp; k++)
					{
						if (rp[i] <= rp[k]) continue;
						xResec = xp[i]; yResec = yp[i]; dlin = zp[i]; dr = rp[i];
						xp[i] = xp[k]; yp[i] = yp[k]; zp[i] = zp[k]; rp[i] = rp[k];
						xp[k] = xResec; yp[k] = yResec; zp[k] = dlin; rp[k] = dr;
					}
				}
				//Удаляем слишком близкие
				n = 1;
				hMin = zp[1];
				hMax = zp[1];
				for (i = 2; i <= kp; i++)
				{
					dlin = Math.Abs(rp[n] - rp[i]);
					if (dlin < 0.1) continue;
					n++;
					xp[n] = xp[i]; yp[n] = yp[i]; zp[n] = zp[i]; rp[n] = rp[i];
				}
				kp = n;
				// The interpolated heights are replaced by PointTreyg's surface heights.
				for (i = 1; i <= kp; i++)
				{
					PointTreyg(xp[i], yp[i], kTin, xTin, yTin, zTin, out zp[i]);
					if (zp[i] < hMin) hMin = zp[i];
					if (zp[i] > hMax) hMax = zp[i];
				}
			}
		}
		/**********************************************************************************************************/
		public static void LineInBord(int kBord, double[] xBord, double[] yBord, int kLine, int[] k1, int[] k2, double[] xLin, double[] yLin,
					out int kOut, double[] xOut, double[] yOut)
		{
			// For each line i, every segment between k1[i] and k2[i] is tested by its midpoint. A
			// midpoint outside the border and not within 0.003 of a border vertex or edge is
			// appended, 1-based, to xOut/yOut, with kOut as the count.
			double xtmp, ytmp, xb1, yb1, xb2, yb2,
				dr, dtmp, dbx1, dby1;
			int i, jand, jh, jk, j;

			kOut = 0;
			// No lines leaves kOut 0.
			if (kLine == 0)
			{
				return;
			}
			for (i = 1; i <= kLine; i++)
			{
				jh = k1[i];
				jk = k2[i];
				for (j = jh + 1; j <= jk; j++)
				{
					xtmp = 0.5 * (xLin[j - 1] + xLin[j]); ytmp = 0.5 * (yLin[j - 1] + yLin[j]);
					jand = in_out(kBord, ref xBord, ref yBord, xtmp, ytmp);
					if (jand > 0)
					{
						continue;
					}
					//Проверяем cов. близко к берегу стоит
					jand = 0;
					for (int k = 1; k <= kBord; k++)
					{
						xb1 = xBord[k - 1]; yb1 = yBord[k - 1];
						xb2 = xBord[k]; yb2 = yBord[k];
						dbx1 = xb1 - xtmp;
						dby1 = yb1 - ytmp;
						dr = Math.Sqrt(dbx1 * dbx1 + dby1 * dby1);
						if (dr < 0.003)
						{
							jand++;
							break;
						}
						dbx1 = xb2 - xtmp;
						dby1 = yb2 - ytmp;
						dr = Math.Sqrt(dbx1 * dbx1 + dby1 * dby1);
						if (dr < 0.003)
						{
							jand++;
							break;
						}
						//Первое расстояние до линии
						DistPnt(xtmp, ytmp, xb1, yb1, xb2, yb2, out dtmp, out jh, out xb1, out yb1);
						if (jh != 0 && dtmp < 0.003)
						{
							jand++;
							break;
						}
					} //for ( k = 1; k <= kBord; k++)
					if (jand > 0) continue;
					kOut = kOut + 1;
					xOut[kOut] = xtmp; yOut[kOut] = ytmp;
				} //for (j = jh+1; j <= jk; j++)
			} //for ( i = 1; i <= kLine; i++)
		}
		/**********************************************************************************************************/
		public static void ProfileDop(double xh, double yh, double zh, double xk, double yk, double zk,
					int kTin, double[] xTin, double[] yTin, double[] zTin, out int kp, double[] xp, double[] yp, double[] zp, double[] rp)
		{
			// Builds the same profile as Profile between endpoints whose heights zh and zk are
			// given. It starts with the start point at rp 0 and skips crossings within 0.1 of it.
			// With no crossings the profile is its start and end points.
			double[] dxTmp = new double[10]; double[] dyTmp = new double[10]; double[] dzTmp = new double[10];
			double dx, dy, dr, dlin, xResec, yResec, xabes, yabes, zabes, xkon, ykon, zkon;
			int i, k, n, kit, ntmp;
			kp = 1;
			xp[1] = xh; yp[1] = yh; zp[1] = zh; rp[1] = 0.0;

			kit = kTin / 4;
			ntmp = -3;
			int pick;
			for (k = 1; k <= kit; k++)
			{
				ntmp += 4;
				dxTmp[1] = xTin[ntmp]; dyTmp[1] = yTin[ntmp]; dzTmp[1] = zTin[ntmp];
				dxTmp[2] = xTin[ntmp + 1]; dyTmp[2] = yTin[ntmp + 1]; dzTmp[2] = zTin[ntmp + 1];
				dxTmp[3] = xTin[ntmp + 2]; dyTmp[3] = yTin[ntmp + 2]; dzTmp[3] = zTin[ntmp + 2];
				dxTmp[4] = xTin[ntmp]; dyTmp[4] = yTin[ntmp]; dzTmp[4] = zTin[ntmp];
				for (i = 2; i <= 4; i++)
				{
					xabes = dxTmp[i - 1]; yabes = dyTmp[i - 1]; zabes = dzTmp[i - 1];
					xkon = dxTmp[i]; ykon = dyTmp[i]; zkon = dzTmp[i];
					pick = 1;
					TwoLine(
						xh, yh, xabes, yabes, xk, yk, xkon, ykon,
						out xResec, out yResec, pick
					);
					if (xResec != 0 || yResec != 0)
					{
						dx = xResec - xh;
						dy = yResec - yh;
						dr = Math.Sqrt(dx * dx + dy * dy);
						if (dr < 0.1) continue;
						dx = xkon - xabes;
						dy = ykon - yabes;
						dlin = Math.Sqrt(dx * dx + dy * dy);
						dx = xabes - xResec;
						dy = yabes - yResec;
						dr = Math.Sqrt(dx * dx + dy * dy);
						kp = kp + 1;
						xp[kp] = xResec; yp[kp] = yResec;
						zp[kp] = zabes + dr * (zkon - zabes) / dlin;
						dx = xResec - xh;
						dy = yResec - yh;
						rp[kp] = Math.Sqrt(dx * dx + dy * dy);
					}
				}
			}
			//Сортируем разрезы
			if (kp >= 1)
			{
				for (i = 1; i < kp; i++)
				{
					pick = i + 1;
					for (k = pick; k <= kp; k++)
					{
						if (rp[i] <= rp[k]) continue;
						xResec = xp[i]; yResec = yp[i]; dlin = zp[i]; dr = rp[i];
						xp[i] = xp[k]; yp[i] = yp[k]; zp[i] = zp[k]; rp[i] = rp[k];
						xp[k] = xResec; yp[k] = yResec; zp[k] = dlin; rp[k] = dr;
					}
				}
				//Удаляем слишком близкие
				n = 1;
				for (i = 2; i <= kp; i++)
				{
					dlin = Math.Abs(rp[n] - rp[i]);
					if (dlin < 0.1) continue;
					n++;
					xp[n] = xp[i]; yp[n] = yp[i]; zp[n] = zp[i]; rp[n] = rp[i];
				}
				kp = n;
				for (i = 1; i <= kp; i++)
				{
					PointTreyg(xp[i], yp[i], kTin, xTin, yTin, zTin, out zp[i]);
				}
				// PointTreyg overwrites zp[1] and gives 0.0 outside the triangles, so the given
				// start height is restored.
				zp[1] = zh;
				dx = xp[kp] - xk;
				dy = yp[kp] - yk;
				dlin = Math.Sqrt(dx * dx + dy * dy);
				// A last crossing within 0.1 of the end takes zk; otherwise the end point is
				// appended with its distance from the start.
				if (dlin < 0.1) zp[kp] = zk;
				if (dlin >= 0.1)
				{
					kp = kp + 1;
					xp[kp] = xk; yp[kp] = yk; zp[kp] = zk;
					dx = xp[kp] - xh;
					dy = yp[kp] - yh;
					rp[kp] = Math.Sqrt(dx * dx + dy * dy);
				}
			}
		}
	}
}
