/*
 * Splits polylines at node points, removes segments that repeat another segment, and builds the
 * bounding rectangle of a set of polylines. Arrays are indexed from 1, and line i occupies points
 * k1[i]..k2[i] of the coordinate arrays. Rebuilt lines are written as per-line point counts, which
 * are then turned into new start and end ranges. Each method first checks the array sizes with
 * intArray/doubleArray; if a check fails it shows a message box and returns before writing any
 * output.
 */
using System;
using System.Windows.Forms;

namespace GeneralDll
{
	public partial class SurveyGeometry
	{
		/// <summary>
		/// Cuts each of the kLin lines wherever one of the knd nodes lies on a vertex or a segment
		/// within tol. The pieces go to xn/yn, with their point counts in kn, their ranges in
		/// kn1/kn2, and the parent's rad in rNew. kNew ends as the number of pieces.
		/// </summary>
		public static void LineDivide(int kLin,ref double[] rad,ref int[] k1,ref int[] k2,ref double[] x,ref double[] y,int knd,ref double[] xnd,
			ref double[] ynd,out int kNew,ref double[] rNew,ref int[] kn1,ref int[] kn2,ref int[] kn,ref double[] xn,ref double[] yn
			,double tol,StatusBarPanel panel1)
		{

			// Break points of the current line: kk is the vertex index, xk/yk the position, and rk
			// the straight distance from the line's first vertex.
			int id = Math.Max(200, knd + 4);
			int[] kk = new int[id]; double[] rk = new double[id]; double[] xk = new double[id]; double[] yk = new double[id];

			double a, dx, dy, xx, yy, x1, y1, dxk;
			double dis = 0.0;
			int ip = 0;
			int k = 0;
			int i, i1, j, i2, kBeg, kEnd, kDif, kOn, kap, kNap;
			int kp = kap = kNap = 0;
			int kk2 = kEnd = kBeg = kDif = kOn = k = 0;
			double x0 = x1 = 0.0;
			double y0 = y1 = 0.0;
			yy = xx = 0.0;
			dxk = dis = dy = dx = a = 0.0;
			kNew = 0;

			Cursor.Current = Cursors.WaitCursor;
			// tol is never below 0.003, even when zero or a negative value is passed.
			if (tol < 0.003) tol = 0.003;
			//____________________________________________________________________
			id = 999999;
			// id starts at 999999 and is passed by ref through each size check; the count must not
			// exceed the id that comes back.
			doubleArray(xnd, ref id);
			doubleArray(ynd, ref id);
			if (knd > id)
			{
				System.Windows.Forms.MessageBox.Show("Index array LineDivide");
				return;
			}
			//_____________________________________________________________________   
			id = 999999;
			intArray(k1, ref id);
			intArray(k2, ref id);
			intArray(kn1, ref id);
			intArray(kn2, ref id);
			doubleArray(rad, ref id);
			doubleArray(rNew, ref id);
			if (kLin > id)
			{
				System.Windows.Forms.MessageBox.Show("Index array LineDivide");
				return;
			}
			// k2[kLin] is the highest input point index, so it is checked against the coordinate
			// arrays.
			kp = k2[kLin];
			id = 999999;
			doubleArray(x, ref id);
			doubleArray(y, ref id);
			doubleArray(xn, ref id);
			doubleArray(yn, ref id);

			if (kp > id)
			{
				System.Windows.Forms.MessageBox.Show("Index array LineDivide");
				return;
			}

			panel1.Text = "Wait...Line Divide";

			// kp now counts the points written to xn/yn and kNew counts the lines written.
			kp = 0;
			for (i1 = 1; i1 <= kLin; i1++)
			{
				panel1.Text = "Wait..Topology Lines =" + String.Format("{0}", kNew);
				kBeg = k1[i1];
				kEnd = k2[i1];
				//___________________________________________________________
				if (knd == 0)
				{
					// With no nodes, every line is copied unchanged.
					k = 0;
					for (i2 = kBeg; i2 <= kEnd; i2++)
					{
						k++; kp++;
						xn[kp] = x[i2]; yn[kp] = y[i2];
					}
					kNew = kNew + 1;
					kn[kNew] = k; rNew[kNew] = rad[i1];
				}
				else
				{
					//__________________________________________________________      
					kap = 1;
					// The first break is always the line's first vertex, at distance 0.
					kk[kap] = kBeg; xk[kap] = x[kBeg]; yk[kap] = y[kBeg]; rk[kap] = 0;
					if (knd > 0)
					{
						for (i2 = kBeg + 1; i2 <= kEnd; i2++)
						{
							x0 = x[i2 - 1]; y0 = y[i2 - 1];
							x1 = x[i2]; y1 = y[i2];
							// A node within tol of segment end vertex i2 is stored with kk = i2,
							// unless a break within tol of that vertex is already stored.
							for (i = 1; i <= knd; i++)
							{
								dx = xnd[i] - x1; dy = ynd[i] - y1; dis = Math.Sqrt(dx * dx + dy * dy);
								if (dis < tol)
								{
									kk2 = 0;
									for (j = 1; j <= kap; j++)
									{
										dx = x1 - xk[j]; dy = y1 - yk[j]; dxk = Math.Sqrt(dx * dx + dy * dy);
										if (dxk < tol)
										{ kk2++; break; }
									}
									if (kk2 <= 0)
									{
										kap++;
										kk[kap] = i2;
										xk[kap] = xnd[i]; yk[kap] = ynd[i];
										dx = x[kBeg] - xk[kap]; dy = y[kBeg] - yk[kap];
										rk[kap] = Math.Sqrt(dx * dx + dy * dy);
									}
								}
							}
							// DistPnt is used for nodes whose foot point falls on the segment (kOn
							// > 0) at distance below tol. The duplicate test uses the foot xx,yy,
							// but the node's own coordinates are stored.
							for (i = 1; i <= knd; i++)
							{
								DistPnt(xnd[i], ynd[i], x0, y0, x1, y1, out a, out kOn, out xx, out yy);
								if (kOn > 0 && a < tol)
								{
									kk2 = 0;
									for (j = 1; j <= kap; j++)
									{
										dx = xx - xk[j]; dy = yy - yk[j]; dxk = Math.Sqrt(dx * dx + dy * dy);
										if (dxk < tol)
										{ kk2++; break; }
									}
									if (kk2 <= 0)
									{
										kap++;
										kk[kap] = i2;
										xk[kap] = xnd[i];
										yk[kap] = ynd[i];
										dx = x[kBeg] - xk[kap]; dy = y[kBeg] - yk[kap];
										rk[kap] = Math.Sqrt(dx * dx + dy * dy);
									}
								}
							}
						}
						//_________________________________________________
						// the end may already be in the list (as a node), not only as its last entry
						dis = 9999999.9;
						// The end vertex is added only if no stored break lies within tol of it; a
						// node sitting on the end replaces it.
						for (j = 1; j <= kap; j++)
						{ dx = x[kEnd] - xk[j]; dy = y[kEnd] - yk[j]; dxk = Math.Sqrt(dx * dx + dy * dy); if (dxk < dis) dis = dxk; }
						if (dis >= tol)
						{
							kap++;
							kk[kap] = kEnd; xk[kap] = x[kEnd]; yk[kap] = y[kEnd];
							dx = x[kBeg] - xk[kap]; dy = y[kBeg] - yk[kap];
							rk[kap] = Math.Sqrt(dx * dx + dy * dy);
						}
						//_________________________________________________
						if (kap < 2)
						{
							// The list can hold only the first vertex when the end lies within tol
							// of the start and no node matched, as in a closed ring with no nodes.
							// The line is then copied unchanged.
							k = 0;
							for (i2 = kBeg; i2 <= kEnd; i2++)
							{
								k++; kp++;
								xn[kp] = x[i2]; yn[kp] = y[i2];
							}
							kNew = kNew + 1;
							kn[kNew] = k; rNew[kNew] = rad[i1];
							continue;
						}
						if (kap > 1)
						{
							kDif = kEnd - kBeg;
							if (kDif == 1)
							{
								// точки сортируются по растоянию 
								for (i = 1; i < kap; i++)
								{
									// On a one-segment line, every break lies on that segment, so
									// the breaks are ordered by distance from its start.
									i2 = i + 1;
									for (j = i2; j <= kap; j++)
									{
										if (rk[i] > rk[j])
										{ kDif = kk[i]; x1 = xk[i]; y1 = yk[i]; dis = rk[i];
											kk[i] = kk[j]; xk[i] = xk[j]; yk[i] = yk[j]; rk[i] = rk[j];
											kk[j] = kDif; xk[j] = x1; yk[j] = y1; rk[j] = dis;
										}
									}
								}
							}
							if (kDif > 1)
							{
								// точки сортируются по номеру
								for (i = 1; i < kap; i++)
								{
									// On longer lines, breaks are ordered by vertex index so that
									// they follow the path.
									i2 = i + 1;
									for (j = i2; j <= kap; j++)
									{
										if (kk[i] > kk[j])
										{
											kDif = kk[i]; x1 = xk[i]; y1 = yk[i]; dis = rk[i];
											kk[i] = kk[j]; xk[i] = xk[j]; yk[i] = yk[j]; rk[i] = rk[j];
											kk[j] = kDif; xk[j] = x1; yk[j] = y1; rk[j] = dis;
										}
									}
								}
								//выбираем среди точек с одинаоывым номером ближайшую
								for (i = 1; i < kap; i++)
								{
									// Breaks that share a vertex index lie on the same segment;
									// the one nearer the line start is moved first.
									i2 = i + 1;
									for (j = i2; j <= kap; j++)
									{
										if (kk[i] == kk[j] && rk[i] > rk[j])
										{ kDif = kk[i]; x1 = xk[i]; y1 = yk[i]; dis = rk[i];
											kk[i] = kk[j]; xk[i] = xk[j]; yk[i] = yk[j]; rk[i] = rk[j];
											kk[j] = kDif; xk[j] = x1; yk[j] = y1; rk[j] = dis;
										}
									}
								}
							}
							//________________________________________________________
							kDif = kEnd - kBeg;
							// If sorting left a break other than the end vertex in the last slot,
							// the end vertex is appended so that the last piece reaches it.
							dx = xk[kap] - x[kEnd]; dy = yk[kap] - y[kEnd]; dis = Math.Sqrt(dx * dx + dy * dy);
							if (dis >= tol)
							{
								kap++;
								kk[kap] = kEnd; xk[kap] = x[kEnd]; yk[kap] = y[kEnd];
								dx = x[kBeg] - xk[kap]; dy = y[kBeg] - yk[kap];
								rk[kap] = Math.Sqrt(dx * dx + dy * dy);
							}
							//строим сегменты
							for (i = 2; i <= kap; i++)
							{
								kDif = kEnd - kBeg;
								if (kDif == 1)
								{
									// Each pair of consecutive breaks becomes a two-point line.
									ip = 1;
									kp++;
									xn[kp] = xk[i - 1]; yn[kp] = yk[i - 1];
									ip++;
									kp++;
									xn[kp] = xk[i]; yn[kp] = yk[i];
									kNew = kNew + 1;
									kn[kNew] = 2; rNew[kNew] = rad[i1];
								}
								else
								{
									if (kDif > 1)
									{
										// Example: a line over vertices 10..13 with one node on
										// segment 11-12 gives breaks kk = 10, 12, 13. The first
										// piece is vertex 10, vertex 11 and the node, because
										// vertex 10 repeats the start and is skipped. The second
										// piece is the node, vertex 12 and vertex 13.
										kNap = kk[i - 1]; kk2 = kk[i];
										ip = 1;
										kp++;
										xn[kp] = xk[i - 1]; yn[kp] = yk[i - 1];
										// a node inside a segment carries the index of the segment's end, which comes next;
										// a node on vertex kNap itself is dropped by the distance test below
										if (kk2 > kNap)
											for (j = kNap; j < kk2; j++)
											{
												dx = xn[kp] - x[j]; dy = yn[kp] - y[j]; dis = Math.Sqrt(dx * dx + dy * dy);
												if (!(dis < tol))
												{
													ip++;
													kp++;
													xn[kp] = x[j]; yn[kp] = y[j];
												}
											}
										// A closing break within tol of the last written point
										// overwrites it, so no piece ends with two nearly equal
										// points.
										dx = xn[kp] - xk[i]; dy = yn[kp] - yk[i]; dis = Math.Sqrt(dx * dx + dy * dy);
										if (dis <= tol)
										{ xn[kp] = xk[i]; yn[kp] = yk[i]; }
										if (dis > tol)
										{
											ip++; kp++;
											xn[kp] = xk[i]; yn[kp] = yk[i];
										}
										kNew = kNew + 1;
										kn[kNew] = ip; rNew[kNew] = rad[i1];
									}
								}
							}//____________________________________________________
						}//_______________________________________________________
					}//________________________________________________________
				}//___________________________________________________________
			}
			// Counts become ranges: kn = {3, 3} gives kn1/kn2 = 1..3 and 4..6.
			kn1[1] = 1; kn2[1] = kn[1];
			if (kNew > 1)
				for (i = 2; i <= kNew; i++)
				{ kn1[i] = kn2[i - 1] + 1; kn2[i] = kn2[i - 1] + kn[i]; }
		}
		/// <summary>
		/// Removes segments whose midpoint lies within tol of an earlier segment's midpoint, and
		/// splits the affected lines there. The result is written back into kLine, k1/k2 and
		/// xLin/yLin. When nothing matches, the method returns with everything unchanged and kNew =
		/// 0.
		/// </summary>
		public static void RemoveDoubleLine(double tol,ref int kLine,ref double[] rRad,ref int[] k1,ref int[] k2,ref double[] xLin,ref double[] yLin,
			out int kNew,ref double[] rNew,ref int[] kt1,ref int[] kt2,ref double[] xNew,ref double[] yNew,ref double[] xDop,ref double[] yDop,ref int[] ktt,
			ref int[] kn1,ref int[] kn2,StatusBarPanel panel1)
		{
			int i, kBeg, kEnd, j, k3, ii;
			double dx, dy, r;
			int k = 0; int ka = 0; int kd = 0; int kp = 0;
			int kk = 0; int kLog = 0;

			kNew = 0;
			int id = 0;
			k = id; i = id; k3 = id; kEnd = id; kBeg = id;
			dy = dx = r = 0.0;
			if (tol < 0.003) tol = 0.003;
			panel1.Text = "Wait....Remove Double Lines";
			//__________________________________________________________________
			id = 999999;
			// The per-line arrays are checked against kLine, and the point arrays against
			// k2[kLine].
			intArray(k1, ref id);
			intArray(k2, ref id);
			intArray(kn1, ref id);
			intArray(kn2, ref id);
			intArray(kt1, ref id);
			intArray(kt2, ref id);
			intArray(ktt, ref id);
			doubleArray(rRad, ref id);
			doubleArray(rNew, ref id);
			if (kLine > id)
			{
				System.Windows.Forms.MessageBox.Show("Index array RemoveDoubleLine");
				return;
			}
			//___________________________________________________________________
			id = 999999;
			k3 = k2[kLine];
			doubleArray(xLin, ref id);
			doubleArray(yLin, ref id);
			doubleArray(xNew, ref id);
			doubleArray(yNew, ref id);
			doubleArray(xDop, ref id);
			doubleArray(yDop, ref id);
			if (k3 > id)
			{
				System.Windows.Forms.MessageBox.Show("Index array RemoveDoubleLine");
				return;
			}

			//___________________________________________________________________
			for (i = 1; i <= kLine; i++)
			{
				kBeg = k1[i]; kEnd = k2[i];
				// One entry per segment: the midpoint in xDop/yDop, the line number in kt1, and
				// the index of the segment's end vertex in kt2.
				for (j = kBeg + 1; j <= kEnd; j++)
				{
					k++;
					xDop[k] = 0.5 * (xLin[j - 1] + xLin[j]);
					yDop[k] = 0.5 * (yLin[j - 1] + yLin[j]);
					kt1[k] = i; kt2[k] = j;
				}
			}
			//____________________________________________________________________
			kd = 0;
			// Only midpoints are compared, not endpoints. For each matching pair, the later
			// segment j is marked for removal and the earlier one is kept.
			for (i = 1; i < k; i++)
			{
				ii = i + 1;
				for (j = ii; j <= k; j++)
				{
					dx = xDop[i] - xDop[j]; dy = yDop[i] - yDop[j];
					r = Math.Sqrt(dx * dx + dy * dy);
					if (r < tol)
					{
						kd++;
						kn1[kd] = kt1[j];
						kn2[kd] = kt2[j];
					}
				}
			}
			if (kd == 0)
				return;
			//______________________________________________________________________
			kp = 0;
			for (i = 1; i <= kLine; i++)
			{
				kBeg = k1[i]; kEnd = k2[i];
				ka = 0;
				for (j = 1; j <= kd; j++)
				{
					// A line with no marked segment is copied whole; any other line is split.
					if (kn1[j] == i)
					{
						ka++; break;
					}
				}
				if (ka == 0)
				{
					ii = 0;
					for (j = kBeg; j <= kEnd; j++)
					{
						ii++; kp++;
						xNew[kp] = xLin[j]; yNew[kp] = yLin[j];
					}
					kNew = kNew + 1;
					rNew[kNew] = rRad[i]; ktt[kNew] = ii;
				}
				if (ka > 0)
				{
					ii = 0;
					for (j = kBeg; j <= kEnd; j++)
					{
						kk = 0;
						// Reaching the end vertex of a marked segment closes the buffered piece,
						// which ends at the segment's start vertex. A new piece then starts at
						// vertex j, so the marked segment is dropped.
						for (k = 1; k <= kd; k++)
						{
							if (kn2[k] == j)
							{
								kk++; break;
							}
						}
						if (kk == 0)
						{
							ii++; xDop[ii] = xLin[j]; yDop[ii] = yLin[j];
						}
						if (kk > 0)
						{
							// If only one point is buffered, it is replaced by vertex j, so no
							// one-point line is written.
							if (ii == 1)
							{ xDop[ii] = xLin[j]; yDop[ii] = yLin[j]; }
							if (ii > 1)
							{
								// Example: vertices 1..5 with segment 3-4 marked give the pieces
								// 1..3 and 4..5.
								kLog = 0;
								for (k = 1; k <= ii; k++)
								{
									kLog++; kp++;
									xNew[kp] = xDop[k]; yNew[kp] = yDop[k];
								}
								kNew = kNew + 1;
								rNew[kNew] = rRad[i]; ktt[kNew] = kLog; ii = 1;
								xDop[ii] = xLin[j]; yDop[ii] = yLin[j];
							}
						}
					}
					// The piece left after the last vertex is written if it has at least two
					// points.
					if (ii > 1)
					{
						kLog = 0;
						for (k = 1; k <= ii; k++)
						{
							kLog++; kp++;
							xNew[kp] = xDop[k]; yNew[kp] = yDop[k];
						}
						kNew = kNew + 1;
						rNew[kNew] = rRad[i]; ktt[kNew] = kLog;
					}
				}
			}
			// The rebuilt ranges start at 1 and follow ktt in order, so they match the layout of
			// xNew/yNew.
			kLine = kNew;
			k1[1] = 1; k2[1] = ktt[1];
			if (kLine > 1)
				for (i = 2; i <= kLine; i++)
				{
					k1[i] = k2[i - 1] + 1;
					k2[i] = k2[i - 1] + ktt[i];
				}
			//_______________________________________________________________________
			for (i = 1; i <= kLine; i++)
			{
				// xDop is reused above as the piece buffer; after the copy, xLin/yLin hold the new
				// lines in place of the old ones.
				kBeg = k1[i]; kEnd = k2[i];
				for (j = kBeg; j <= kEnd; j++)
				{ xLin[j] = xNew[j]; yLin[j] = yNew[j]; }
			}
		}
		/// <summary>
		/// Finds the minimum and maximum x and y over every vertex of the kLin lines and returns
		/// the box as a closed five-point outline. sArea is returned as 0.
		/// </summary>
		public static void ExteriorBox(int kLin,ref int[] k1,ref int[] k2,ref double[] x,ref double[] y,ref int[] kNum,out int kOut,
			ref double[] xOut,ref double[] yOut,out double sArea,ref int[] kSide)
		{
			sArea = 0.0;
			int i; int kBeg; int kEnd;
			int j;
			kOut = 0;
			double xmin, ymin, xmax, ymax;
			int id = 999999;
			intArray(k1, ref id);
			intArray(k2, ref id);
			intArray(kNum, ref id);
			intArray(kSide, ref id);
			if (kLin > id)
			{
				System.Windows.Forms.MessageBox.Show("Index array ExteriorBox");
				return;
			}
			//___________________________________________________________________
			j = k2[kLin]; id = 999999;
			//___________________________________________________________________
			doubleArray(x, ref id);
			doubleArray(y, ref id);
			doubleArray(xOut, ref id);
			doubleArray(yOut, ref id);
			if (j > id)
			{
				System.Windows.Forms.MessageBox.Show("Index array ExteriorBox");
				return;
			}
			//___________________________________________________________________
			xmin = 9.99999990E6; ymin = 9.99999990E6;
			xmax = -9.99999990E6; ymax = -9.99999990E6;
			for (i = 1; i <= kLin; i++)
			{
				// kNum and kSide are zeroed for each line; nothing else is written to them.
				kNum[i] = 0; kSide[i] = 0;
				kBeg = k1[i]; kEnd = k2[i];
				for (j = kBeg; j <= kEnd; j++)
				{
					if (x[j] < xmin) xmin = x[j];
					if (x[j] > xmax) xmax = x[j];
					if (y[j] < ymin) ymin = y[j];
					if (y[j] > ymax) ymax = y[j];
				}
			}
			//__________________
			xOut[1] = xmin;
			// The corners run (xmin,ymin), (xmin,ymax), (xmax,ymax), (xmax,ymin), and the fifth
			// point repeats the first to close the outline.
			yOut[1] = ymin;
			xOut[2] = xmin;
			yOut[2] = ymax;
			xOut[3] = xmax;
			yOut[3] = ymax;
			xOut[4] = xmax;
			yOut[4] = ymin;
			xOut[5] = xmin;
			yOut[5] = ymin;
			kOut = 5;
		}
	}
}
