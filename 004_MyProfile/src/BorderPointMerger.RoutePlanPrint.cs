/*
 * Draws one page of a route plan strip: a vertical chainage axis with tick labels, markers and
 * names at vertices, and the plan geometry of the route, cut into straight corridors that are
 * handed to PrintLineSect or PrintGeoLine. PrintRoutePlan first shifts the caller's pikTop, begTop
 * and endTop chainages by pikZero in place, and shifts them back before both of its drawing exits.
 * Chainage pik1 maps to pixel row iy1 and grows downward, and the strip is ih pixels wide with its
 * axis at ix1 + ih/2. A route of exactly two vertices takes a short path through PrintGeoLine.
 * Otherwise interior vertices are drawn first, then each segment is cut at any begTop/endTop
 * points and each piece is drawn; the caller's xd, yd, xr and yr arrays are overwritten as scratch
 * along the way.
 */
using System.Drawing;
using System.Drawing.Printing;
using System;
using System.Drawing.Text;
using System.Windows.Forms;

namespace MyProfile
{
	partial class BorderPointMerger
	{
		#region print_route
		/// <summary>
		/// Arrays sized by kTop are read from index 1 to kTop, and xp and yp from index 0 to kp. A
		/// begTop or endTop value of 0 marks a vertex without that point, which is why only
		/// positive entries are shifted and tested. pik1 and pik2 bound the printed chainage
		/// window, and iy2 is the lowest row the deviation polyline may reach.
		/// </summary>
		public static void PrintRoutePlan(PrintPageEventArgs e, double pikZero, double sPixInch, double pik1, double pik2,
						 int ih, int ix1, int iy1, int ix2, int iy2, int iFont, int iScaleHor,
						 int kTop, string[] nameTop, double[] xTop, double[] yTop, double[] pikTop, double[] domTop,
						 double[] begTop, double[] xBegTop, double[] yBegTop, double[] endTop, double[] xEndTop, double[] yEndTop,
						 int kp, double[] xp, double[] yp,
						 int kLin, int[] nLineCode, int[] k1, int[] k2, double[] xLin, double[] yLin, double[] xf, double[] yf,
						 int[] kd1, int[] kd2, double[] xd, double[] yd,
						 int[] nr, double[] xr, double[] yr,
						 int kSymbLine, int[] nSign, string[] sDescr, SolidBrush[] brColor, Pen[] pnColor)
		{
			Graphics g = e.Graphics;
			string text = "";
			int x, i, izm, im, iz, gr, nk, kx, ky, k;
			int x2p, y2p, x2p1, y2p1;
			int x1p, y1p, x1p1, y1p1;
			int xTip = 0, yTip, xBase, yUp, yDown;
			double s, al, am, q = 0, bt = 0, qn, btn, dx, dy, tmp;
			double x1, y1, x2, y2, x3 = 0, y3 = 0, x4 = 0, y4 = 0;
			double s_Bez = 0, dev, cn, pk = 0, pkStart, nDir;
			double dLeft, dRight;
			int s_It = 0;
			// An approximation of pi, used for the angle wraps below.
			double pi = 3.1415926;
			// Starts high and goes to doubleArray by ref for xp and yp; if kp then exceeds it,
			// nothing is drawn and the pikZero shift has not yet happened.
			int iMaxArr = 999999;

			// Closed rectangles need only entries 0..4, with entry 4 repeating entry 0.
			double[] xa = new double[10];
			double[] ya = new double[10];
			double[] xp1 = new double[10];
			double[] yp1 = new double[10];

			//************************************************
			//***************** CheckArr *********************
			//************************************************
			doubleArray(xp, ref iMaxArr);
			doubleArray(yp, ref iMaxArr);
			//************************************************
			//***************** CheckArr ********************
			//***********************************************
			if (kp > iMaxArr)
			{
				MessageBox.Show("Index array PrintRoutePaln");
				return;
			}

			// pikTop, begTop and endTop move to the pik1/pik2 chainage frame. Every path that
			// passes this point must undo the shift, as the two restore loops do.
			for (x = 1; x <= kTop; x++)
			{
				pikTop[x] = pikTop[x] + pikZero;
				if (begTop[x] > 0) begTop[x] = begTop[x] + pikZero;
				if (endTop[x] > 0) endTop[x] = endTop[x] + pikZero;
			}

			Pen myPen = new Pen(Color.Black);
			Pen myRailAxis = new Pen(Color.Black, 2f);
			Pen myRailNorm1 = new Pen(Color.White, 2f);

			SolidBrush myBrushBlack = new SolidBrush(Color.Black);
			SolidBrush myBrushWhite = new SolidBrush(Color.White);

			// s converts ground units to page units: pixel offset = 10 * (pk - pik1) / (s *
			// sPixInch). Example: iScaleHor 200 gives s = 2; with sPixInch 5, a pk 100 past pik1
			// lands 10*50/5 = 100 pixels below iy1.
			s = 0.01 * iScaleHor;			// otnoshenie mestnogo km k metru

			//************************************************
			//***************** opredelyaem mestokoord i orientir na risunke
			pkStart = pik1;
			kx = ix1;
			ky = iy1;
			k = iy1;

			//**********************************************
			// print left line road axis
			x2p = kx + ih / 2;

			// Visits every multiple of 100 from 0 upward and ticks those inside [pik1, pik2].
			// Example: pik1 250 and pik2 620 give ticks at 300, 400, 500 and 600, labelled 3 to 6.
			al = -100;
			do
			{
				al += 100;
				if (al >= pik1)
				{
					if (al > pik2)
					{
						break;
					}
					// al is an exact multiple of 100, so the label is al/100, for example 1200
					// gives "12".
					im = Convert.ToInt32(0.01 * al + 0.0001);
					text = String.Format("{0}", im);
					x2p1 = x2p - iFont;
					am = (al - pik1) / s;
					y2p1 = ky + Convert.ToInt32(10 * am / sPixInch);
					// Each tick is 3 pixels thick and reaches 6 pixels left of the axis; the label
					// sits iFont further left.
					myPen.Width = 3;
					g.DrawLine(myPen, x2p, y2p1, x2p - 6, y2p1);
					RotTextPrevPrint(e, text, x2p1, y2p1, iFont, 90, myBrushBlack, 0);
				}
			} while (al <= pik2);

			// The axis runs from row iy1 down to the row of pik2.
			am = (pik2 - pik1) / s;
			x2p = kx + ih / 2;
			y2p = ky;
			x2p1 = x2p;
			y2p1 = ky + Convert.ToInt32(10 * am / sPixInch);
			g.DrawLine(myRailAxis, x2p, y2p, x2p1, y2p1);

			//*************************************************
			//**************** print top symbol
			if (kTop == 2)
			{
				// al inverts the pixel mapping, giving the strip width ih in ground units: ih 200,
				// sPixInch 5 and s 2 give al = 200, that is 100 each side of the line.
				al = 0.1 * ih * sPixInch * s;  // bort na ris. v metrah

				// Finds the ground point x3,y3 and chainage pk where the window starts. If pik1
				// equals pikTop[1] the start is vertex 1; if it lies strictly between the two
				// vertex chainages it is pik1 - pikTop[1] along direction q. Both inner branches
				// compute the same point.
				for (i = 2; i <= kTop; i++)
				{
					dx = xTop[i] - xTop[i - 1];
					dy = yTop[i] - yTop[i - 1];
					q = Math.Atan2(dy, dx);
					if (q < 0) q = q + 2.0 * pi;
					bt = q + 0.5 * pi;
					if (bt >= 2.0 * pi) bt = bt - 2.0 * pi;

					if (pkStart == pikTop[i - 1])			// terminal top
					{
						s_Bez = 0;
						x3 = xTop[i - 1] + s_Bez * Math.Cos(q);
						y3 = yTop[i - 1] + s_Bez * Math.Sin(q);
						pk = pikTop[i - 1];
						break;
					}
					else if ((pkStart > pikTop[i - 1]) && (pkStart < pikTop[i]))		// norm top
					{
						if (pkStart < endTop[i - 1])			// in top
						{
							s_Bez = pkStart - pikTop[i - 1];
							x3 = xTop[i - 1] + s_Bez * Math.Cos(q);
							y3 = yTop[i - 1] + s_Bez * Math.Sin(q);
							pk = pikTop[i - 1] + s_Bez;
							break;
						}
						if (pkStart >= endTop[i - 1])			// out of this top
						{
							s_Bez = pkStart - pikTop[i - 1];
							x3 = xTop[i - 1] + s_Bez * Math.Cos(q);
							y3 = yTop[i - 1] + s_Bez * Math.Sin(q);
							pk = pikTop[i - 1] + s_Bez;
							break;
						}
					}
				}
				//*****************************************************
				gr = 0;
				// Finds the window's end point x4,y4. If pik2 falls before vertex 2 it is pik2 -
				// pk past the start along q; otherwise it is vertex 2.
				for (i = 2; i <= kTop; i++)
				{
					dx = xTop[i] - xTop[i - 1];
					dy = yTop[i] - yTop[i - 1];
					q = Math.Atan2(dy, dx);
					if (q < 0) q = q + 2.0 * pi;
					bt = q + 0.5 * pi;
					if (bt >= 2.0 * pi) bt = bt - 2.0 * pi;

					if ((pk >= pikTop[i - 1]) && (pk < pikTop[i]) && (pik2 < pikTop[i]))		// koncevaya zona
					{
						gr++;
						s_Bez = pik2 - pk;
						x4 = x3 + s_Bez * Math.Cos(q);
						y4 = y3 + s_Bez * Math.Sin(q);
						break;
					}
					else if ((pk >= pikTop[i - 1]) && (pk < pikTop[i]) && (pik2 >= pikTop[i]))	// konec
					{
						gr++;
						x4 = xTop[i];
						y4 = yTop[i];
						break;
					}
				}
				// When no case matched, the end point falls back to the last vertex.
				if (gr == 0)  // esli ne uspeli na etox verxah
				{
					x4 = xTop[kTop];
					y4 = yTop[kTop];
				}
				//************************
				//************************

				dx = x4 - x3;
				dy = y4 - y3;
				qn = Math.Atan2(dy, dx);
				if (qn < 0) qn = qn + 2.0 * pi;

				// Pushes the rectangle's short sides 0.005 beyond x3,y3 and x4,y4 along qn, the
				// start-to-end direction.
				x1 = x3 - 0.005 * Math.Cos(qn);
				y1 = y3 - 0.005 * Math.Sin(qn);
				x2 = x4 + 0.005 * Math.Cos(qn);
				y2 = y4 + 0.005 * Math.Sin(qn);

				// The long sides lie 0.5*al either side, along bt, the normal left from the last
				// loop: corner 0 and corner 1 on one side, corners 2 and 3 on the other.
				xa[0] = x1 + 0.5 * al * Math.Cos(bt);
				ya[0] = y1 + 0.5 * al * Math.Sin(bt);

				xa[1] = x2 + 0.5 * al * Math.Cos(bt);
				ya[1] = y2 + 0.5 * al * Math.Sin(bt);

				xa[2] = x2 - 0.5 * al * Math.Cos(bt);
				ya[2] = y2 - 0.5 * al * Math.Sin(bt);

				xa[3] = x1 - 0.5 * al * Math.Cos(bt);
				ya[3] = y1 - 0.5 * al * Math.Sin(bt);

				xa[4] = xa[0];
				ya[4] = ya[0];

				im = 4;
				nDir = 1;
				// im = 4 gives the number of distinct corners in xa/ya, and pk is the chainage at
				// x3,y3.
				PrintGeoLine(e, nDir, pik1, pik2, x1, y1, x2, y2, kLin, nLineCode, k1, k2, xLin, yLin, kSymbLine, sDescr, nSign, ix1, iy1, ix2, iy2, pk, sPixInch, iScaleHor, ih, iFont, im, xa, ya, xf, yf, kd1, kd2, xd, yd, nr, xr, yr);

				// Restores the caller's chainages before this early return.
				for (i = 1; i <= kTop; i++)
				{
					pikTop[i] = pikTop[i] - pikZero;
					if (begTop[i] > 0) begTop[i] = begTop[i] - pikZero;
					if (endTop[i] > 0) endTop[i] = endTop[i] - pikZero;
				}
				return;
			}


			///////////////////////////////////////////////////// Print_Top_Common
			for (i = 2; i < kTop; i++)
			{
				// Handles interior vertices only (2 to kTop-1). q is the direction of the incoming
				// segment from vertex i-1 to vertex i, taken in [0, 2pi).
				al = 0.1 * ih * sPixInch * s;
				dx = xTop[i] - xTop[i - 1];
				dy = yTop[i] - yTop[i - 1];
				q = Math.Atan2(dy, dx);
				// Atan2 gives (-pi, pi]; adding 2pi maps it to [0, 2pi). Example: heading (0,-5)
				// gives -pi/2, so q = 3pi/2, and bt = 2pi wraps to 0.
				if (q < 0) q = q + 2.0 * pi;
				bt = q + 0.5 * pi;
				if (bt >= 2.0 * pi) bt = bt - 2.0 * pi;

				//************************************************
				//******************  drawing plot for round (top ends terminal)
				pk = pikTop[i];
				// Only vertices with both begTop and endTop get the markers and deviation plots
				// below. pk later becomes the midpoint of the two for the name label.
				if (begTop[i] > 0 && endTop[i] > 0)
				{
					//****************** plot begTop[i]
					if ((begTop[i] > pik1) && (begTop[i] < pik2))			// beg
					{
						// A 6x6 black square marks begTop[i] on the axis.
						x2p = kx + ih / 2;
						am = (begTop[i] - pik1) / s;
						y2p = k + Convert.ToInt32(10 * am / sPixInch);
						g.FillRectangle(myBrushBlack, x2p - 3, y2p - 3, 6, 6);

						x1 = xBegTop[i];
						y1 = yBegTop[i];
						x2 = xTop[i];
						y2 = yTop[i];

						// The corridor runs from the begTop point to the vertex and is al wide. It
						// uses bt of the incoming segment, so it follows that segment's heading.
						xp1[0] = x1 + 0.5 * al * Math.Cos(bt);
						yp1[0] = y1 + 0.5 * al * Math.Sin(bt);

						xp1[1] = x2 + 0.5 * al * Math.Cos(bt);
						yp1[1] = y2 + 0.5 * al * Math.Sin(bt);

						xp1[2] = x2 - 0.5 * al * Math.Cos(bt);
						yp1[2] = y2 - 0.5 * al * Math.Sin(bt);

						xp1[3] = x1 - 0.5 * al * Math.Cos(bt);
						yp1[3] = y1 - 0.5 * al * Math.Sin(bt);

						xp1[4] = xp1[0];
						yp1[4] = yp1[0];

						im = 4;
						iz = -1;

						// Copies into xd/yd, from index 0, each xp/yp point for which in_out
						// returns nonzero against the 4-corner rectangle. iz ends at the last
						// stored index, or -1 if none.
						for (izm = 0; izm <= kp; izm++)
						{
							nk = in_out(im, ref xp1, ref yp1, xp[izm], yp[izm]);
							if (nk != 0)
							{
								iz++;
								xd[iz] = xp[izm];
								yd[iz] = yp[izm];
							}
						}

						//*************************
						s_It = 0;

						for (izm = 0; izm <= iz; izm++)
						{
							// Keeps only points where DistPnt reports nk > 0 and a nonzero dev.
							// Each kept point's chainage is begTop[i] plus the distance from the
							// begTop point to the returned x3,y3. xr/yr fill from index 1.
							DistPnt(xd[izm], yd[izm], x1, y1, x2, y2, out dev, out nk, out x3, out y3);
							if ((nk > 0) && (Math.Abs(dev) > 0))
							{
								dx = x3 - xBegTop[i];
								dy = y3 - yBegTop[i];
								s_It++;
								xr[s_It] = begTop[i] + Math.Sqrt(dx * dx + dy * dy);   // pk
								yr[s_It] = dev;                        // razbros (levee-pravee)
							}
						}

						// Joins consecutive kept points. dev is scaled like chainage and
						// subtracted, so a positive dev plots left of the axis. A piece is drawn
						// only if its lower end is no lower than iy2.
						for (izm = 2; izm <= s_It; izm++)
						{
							tmp = yr[izm - 1] / s;
							x1p = kx + ih / 2 - Convert.ToInt32(10 * tmp / sPixInch);
							tmp = yr[izm] / s;
							x1p1 = kx + ih / 2 - Convert.ToInt32(10 * tmp / sPixInch);

							tmp = (xr[izm - 1] - pik1) / s;
							y1p = ky + Convert.ToInt32(10 * tmp / sPixInch);
							tmp = (xr[izm] - pik1) / s;
							y1p1 = ky + Convert.ToInt32(10 * tmp / sPixInch);

							if (y1p1 <= iy2)
								g.DrawLine(myRailAxis, x1p, y1p, x1p1, y1p1);
						}
					}
					// Same procedure for endTop[i], on the stretch from the vertex to the endTop
					// point.
					if ((endTop[i] > pik1) && (endTop[i] < pik2))			// end
					{
						x2p = kx + ih / 2;
						am = (endTop[i] - pik1) / s;
						y2p = k + Convert.ToInt32(10 * am / sPixInch);
						g.FillRectangle(myBrushBlack, x2p - 3, y2p - 3, 6, 6);

						x1 = xTop[i];
						y1 = yTop[i];
						x2 = xEndTop[i];
						y2 = yEndTop[i];

						// Unlike the begTop case, this corridor uses the normal of its own
						// direction, from the vertex toward the endTop point.
						qn = Math.Atan2((y2 - y1), (x2 - x1));
						if (qn < 0) qn = qn + 2.0 * pi;
						btn = qn + 0.5 * pi;
						if (btn >= 2.0 * pi) btn = btn - 2.0 * pi;

						xp1[0] = x1 + 0.5 * al * Math.Cos(btn);
						yp1[0] = y1 + 0.5 * al * Math.Sin(btn);

						xp1[1] = x2 + 0.5 * al * Math.Cos(btn);
						yp1[1] = y2 + 0.5 * al * Math.Sin(btn);

						xp1[2] = x2 - 0.5 * al * Math.Cos(btn);
						yp1[2] = y2 - 0.5 * al * Math.Sin(btn);

						xp1[3] = x1 - 0.5 * al * Math.Cos(btn);
						yp1[3] = y1 - 0.5 * al * Math.Sin(btn);

						xp1[4] = xp1[0];
						yp1[4] = yp1[0];

						im = 4;
						iz = -1;

						for (izm = 0; izm <= kp; izm++)
						{
							nk = in_out(im, ref xp1, ref yp1, xp[izm], yp[izm]);
							if (nk != 0)
							{
								iz++;
								xd[iz] = xp[izm];
								yd[iz] = yp[izm];
							}
						}

						//*************************
						s_It = 0;

						for (izm = 0; izm <= iz; izm++)
						{
							DistPnt(xd[izm], yd[izm], x1, y1, x2, y2, out dev, out nk, out x3, out y3);
							if ((nk > 0) && (Math.Abs(dev) > 0))
							{
								dx = x3 - xEndTop[i];
								dy = y3 - yEndTop[i];
								s_It++;
								// Chainage is counted back from endTop[i]: a point 30 units short
								// of the endTop point gets endTop[i] - 30.
								xr[s_It] = endTop[i] - Math.Sqrt(dx * dx + dy * dy);   // pk
								yr[s_It] = dev;                        // razbros (levee-pravee)
							}
						}

						for (izm = 2; izm <= s_It; izm++)
						{
							tmp = yr[izm - 1] / s;
							x1p = kx + ih / 2 - Convert.ToInt32(10 * tmp / sPixInch);
							tmp = yr[izm] / s;
							x1p1 = kx + ih / 2 - Convert.ToInt32(10 * tmp / sPixInch);

							tmp = (xr[izm - 1] - pik1) / s;
							y1p = ky + Convert.ToInt32(10 * tmp / sPixInch);
							tmp = (xr[izm] - pik1) / s;
							y1p1 = ky + Convert.ToInt32(10 * tmp / sPixInch);

							if (y1p1 <= iy2)
								g.DrawLine(myRailAxis, x1p, y1p, x1p1, y1p1);
						}
					}
					// The name and triangle are centred between the two points rather than at the
					// vertex chainage.
					pk = 0.5 * (begTop[i] + endTop[i]);
				}

				//*******************************  Print Names of Top - esli est mesto na bortu
				if (i < kTop)
				{
					// Offsets vertex i by half the width to the left (q + pi/2) and to the right
					// (q - pi/2), and measures each offset point's distance to vertex i+1. The
					// nearer side is the side the route turns toward.
					bt = q + 0.5 * pi;
					if (bt >= 2.0 * pi) bt = bt - 2.0 * pi;
					x3 = xTop[i] + 0.5 * al * Math.Cos(bt);
					y3 = yTop[i] + 0.5 * al * Math.Sin(bt);
					dx = xTop[i + 1] - x3;
					dy = yTop[i + 1] - y3;
					dLeft = Math.Sqrt(dx * dx + dy * dy);

					bt = q - 0.5 * pi;
					if (bt < 0) bt = bt + 2.0 * pi;
					x3 = xTop[i] + 0.5 * al * Math.Cos(bt);
					y3 = yTop[i] + 0.5 * al * Math.Sin(bt);
					dx = xTop[i + 1] - x3;
					dy = yTop[i + 1] - y3;
					dRight = Math.Sqrt(dx * dx + dy * dy);

					x2p = kx + ih / 2;
					x2p1 = x2p;
					am = (pk - pik1) / s;
					y2p1 = k + Convert.ToInt32(10 * am / sPixInch);
					yTip = y2p1;

					// Turning left puts the triangle tip ih/4 left of the axis and the name
					// iFont/2 beyond it; turning right mirrors this with an iFont gap.
					if (dLeft < dRight)
					{
						xTip = x2p - ih / 4;
						x2p1 = xTip - iFont / 2;
					}
					if (dLeft > dRight)
					{
						xTip = x2p + ih / 4;
						x2p1 = xTip + iFont;
					}

					// Draws a triangle whose base spans ih/2 on the axis and whose tip lies at the
					// label row. This happens only when pk lies strictly inside the window.
					if ((pk > pik1) && (pk < pik2))
					{
						xBase = x2p;
						yUp = y2p1 - ih / 4;
						g.DrawLine(myRailAxis, xBase, yUp, xTip, yTip);
						yDown = y2p1 + ih / 4;
						g.DrawLine(myRailAxis, xTip, yTip, xBase, yDown);
						// The white stroke over the base clears the black axis there.
						g.DrawLine(myRailNorm1, x2p, yUp, xBase, yDown);
						RotTextPrevPrint(e, nameTop[i], x2p1, y2p1, iFont, 90, myBrushBlack, 0);
					}
				}
			}

			//******************************************** 
			//***** global cycle on direct segment
			for (i = 2; i <= kTop; i++)
			{
				//************** 2 segment:  pikTop[1]--------pikTop[2] 
				if (i == 2)
				{
					//************  regular in the begin 
					al = 0.1 * ih * sPixInch * s;  // bort na ris. v metrah
					// First segment: from vertex 1 to vertex 2, or to the begTop point of vertex 2
					// if it has one. The anchor chainage cn is pikTop[1], at the start x1,y1.
					x1 = xTop[i - 1];
					y1 = yTop[i - 1];
					cn = pikTop[i - 1];
					x2 = xTop[i];
					y2 = yTop[i];
					if (begTop[i] > 0)
					{
						x2 = xBegTop[i];
						y2 = yBegTop[i];
					}

					q = Math.Atan2((y2 - y1), (x2 - x1));
					if (q < 0) q = q + 2.0 * pi;
					bt = q + 0.5 * pi;
					if (bt >= 2.0 * pi) bt = bt - 2.0 * pi;

					xp1[0] = x1 + 0.5 * al * Math.Cos(bt);
					yp1[0] = y1 + 0.5 * al * Math.Sin(bt);

					xp1[1] = x2 + 0.5 * al * Math.Cos(bt);
					yp1[1] = y2 + 0.5 * al * Math.Sin(bt);

					xp1[2] = x2 - 0.5 * al * Math.Cos(bt);
					yp1[2] = y2 - 0.5 * al * Math.Sin(bt);

					xp1[3] = x1 - 0.5 * al * Math.Cos(bt);
					yp1[3] = y1 - 0.5 * al * Math.Sin(bt);

					xp1[4] = xp1[0];
					yp1[4] = yp1[0];

					im = 4;
					nDir = 1;
					PrintLineSect(e, nDir, pik1, pik2, x1, y1, x2, y2, kLin, nLineCode, k1, k2, xLin, yLin, kSymbLine, sDescr, nSign, ix1, iy1, ix2, iy2, cn, sPixInch, iScaleHor, ih, iFont, im, xp1, yp1, xf, yf, kd1, kd2, xd, yd, nr, xr, yr);

					//************  obratno 
					x1 = xTop[i - 1];
					// Second piece: from the begTop point of vertex 2 (cn = begTop[2]) to vertex
					// 2. Without a begTop point it is vertex 1 to 2 with cn = pikTop[1].
					y1 = yTop[i - 1];
					cn = pikTop[i - 1];
					if (begTop[i] > 0)
					{
						x1 = xBegTop[i];
						y1 = yBegTop[i];
						cn = begTop[i];
					}
					x2 = xTop[i];
					y2 = yTop[i];

					q = Math.Atan2((y2 - y1), (x2 - x1));
					if (q < 0) q = q + 2.0 * pi;
					bt = q + 0.5 * pi;
					if (bt >= 2.0 * pi) bt = bt - 2.0 * pi;

					xp1[0] = x1 + 0.5 * al * Math.Cos(bt);
					yp1[0] = y1 + 0.5 * al * Math.Sin(bt);

					xp1[1] = x2 + 0.5 * al * Math.Cos(bt);
					yp1[1] = y2 + 0.5 * al * Math.Sin(bt);

					xp1[2] = x2 - 0.5 * al * Math.Cos(bt);
					yp1[2] = y2 - 0.5 * al * Math.Sin(bt);

					xp1[3] = x1 - 0.5 * al * Math.Cos(bt);
					yp1[3] = y1 - 0.5 * al * Math.Sin(bt);

					xp1[4] = xp1[0];
					yp1[4] = yp1[0];

					im = 4;
					nDir = 1;
					PrintLineSect(e, nDir, pik1, pik2, x1, y1, x2, y2, kLin, nLineCode, k1, k2, xLin, yLin, kSymbLine, sDescr, nSign, ix1, iy1, ix2, iy2, cn, sPixInch, iScaleHor, ih, iFont, im, xp1, yp1, xf, yf, kd1, kd2, xd, yd, nr, xr, yr);
				}

				if ((i > 2) && (i < kTop))
				{
					x1 = xTop[i - 1];
					y1 = yTop[i - 1];
					x2 = xTop[i];
					y2 = yTop[i];

					//**********  print common regular
					al = 0.1 * ih * sPixInch * s;  // bort na ris. v metrah
					// A middle segment with no endTop point at its start vertex and no begTop
					// point at its end vertex is drawn whole, anchored at pikTop[i-1].
					if ((endTop[i - 1] == 0) && (begTop[i] == 0))
					{
						cn = pikTop[i - 1];

						q = Math.Atan2((y2 - y1), (x2 - x1));
						if (q < 0) q = q + 2.0 * pi;
						bt = q + 0.5 * pi;
						if (bt >= 2.0 * pi) bt = bt - 2.0 * pi;

						xp1[0] = x1 + 0.5 * al * Math.Cos(bt);
						yp1[0] = y1 + 0.5 * al * Math.Sin(bt);

						xp1[1] = x2 + 0.5 * al * Math.Cos(bt);
						yp1[1] = y2 + 0.5 * al * Math.Sin(bt);

						xp1[2] = x2 - 0.5 * al * Math.Cos(bt);
						yp1[2] = y2 - 0.5 * al * Math.Sin(bt);

						xp1[3] = x1 - 0.5 * al * Math.Cos(bt);
						yp1[3] = y1 - 0.5 * al * Math.Sin(bt);

						xp1[4] = xp1[0];
						yp1[4] = yp1[0];

						im = 4;
						nDir = 1;
						PrintLineSect(e, nDir, pik1, pik2, x1, y1, x2, y2, kLin, nLineCode, k1, k2, xLin, yLin, kSymbLine, sDescr, nSign, ix1, iy1, ix2, iy2, cn, sPixInch, iScaleHor, ih, iFont, im, xp1, yp1, xf, yf, kd1, kd2, xd, yd, nr, xr, yr);
					}

					//**********  print common round
					if ((endTop[i - 1] > 0) || (begTop[i] > 0))
					{
						// Covers the piece from vertex i-1 to the first tangent point: the endTop
						// point of i-1 if present, else the begTop point of i. Here cn is the
						// chainage at the far end x2,y2, not at x1,y1.
						x1 = xTop[i - 1];
						y1 = yTop[i - 1];
						x2 = xTop[i];
						y2 = yTop[i];
						cn = pikTop[i];
						if (endTop[i - 1] > 0)
						{
							x2 = xEndTop[i - 1];
							y2 = yEndTop[i - 1];
							cn = endTop[i - 1];
						}

						if ((endTop[i - 1] == 0) && (begTop[i] > 0))
						{
							x2 = xBegTop[i];
							y2 = yBegTop[i];
							cn = begTop[i];
						}

						q = Math.Atan2((y2 - y1), (x2 - x1));
						if (q < 0) q = q + 2.0 * pi;
						bt = q + 0.5 * pi;
						if (bt >= 2.0 * pi) bt = bt - 2.0 * pi;

						xp1[0] = x1 + 0.5 * al * Math.Cos(bt);
						yp1[0] = y1 + 0.5 * al * Math.Sin(bt);

						xp1[1] = x2 + 0.5 * al * Math.Cos(bt);
						yp1[1] = y2 + 0.5 * al * Math.Sin(bt);

						xp1[2] = x2 - 0.5 * al * Math.Cos(bt);
						yp1[2] = y2 - 0.5 * al * Math.Sin(bt);

						xp1[3] = x1 - 0.5 * al * Math.Cos(bt);
						yp1[3] = y1 - 0.5 * al * Math.Sin(bt);

						xp1[4] = xp1[0];
						yp1[4] = yp1[0];

						im = 4;
						// nDir -1 goes with cn anchored at x2,y2. Every call with nDir 1 anchors
						// cn at x1,y1.
						nDir = -1;
						PrintLineSect(e, nDir, pik1, pik2, x1, y1, x2, y2, kLin, nLineCode, k1, k2, xLin, yLin, kSymbLine, sDescr, nSign, ix1, iy1, ix2, iy2, cn, sPixInch, iScaleHor, ih, iFont, im, xp1, yp1, xf, yf, kd1, kd2, xd, yd, nr, xr, yr);
					}

					//*************************
					//************* print direct curve to TOP_END
					if (endTop[i - 1] > 0)
					{
						// The piece from the endTop point of i-1 to vertex i, or to the begTop
						// point of i if present, is anchored at endTop[i-1].
						x1 = xEndTop[i - 1];
						y1 = yEndTop[i - 1];
						cn = endTop[i - 1];
						x2 = xTop[i];
						y2 = yTop[i];
						if (begTop[i] > 0)
						{
							x2 = xBegTop[i];
							y2 = yBegTop[i];
						}

						q = Math.Atan2((y2 - y1), (x2 - x1));
						if (q < 0) q = q + 2.0 * pi;
						bt = q + 0.5 * pi;
						if (bt >= 2.0 * pi) bt = bt - 2.0 * pi;

						xp1[0] = x1 + 0.5 * al * Math.Cos(bt);
						yp1[0] = y1 + 0.5 * al * Math.Sin(bt);

						xp1[1] = x2 + 0.5 * al * Math.Cos(bt);
						yp1[1] = y2 + 0.5 * al * Math.Sin(bt);

						xp1[2] = x2 - 0.5 * al * Math.Cos(bt);
						yp1[2] = y2 - 0.5 * al * Math.Sin(bt);

						xp1[3] = x1 - 0.5 * al * Math.Cos(bt);
						yp1[3] = y1 - 0.5 * al * Math.Sin(bt);

						xp1[4] = xp1[0];
						yp1[4] = yp1[0];

						im = 4;
						nDir = 1;
						PrintLineSect(e, nDir, pik1, pik2, x1, y1, x2, y2, kLin, nLineCode, k1, k2, xLin, yLin, kSymbLine, sDescr, nSign, ix1, iy1, ix2, iy2, cn, sPixInch, iScaleHor, ih, iFont, im, xp1, yp1, xf, yf, kd1, kd2, xd, yd, nr, xr, yr);
					}

					//************* print direct curve from TOP_BEG
					if (begTop[i] > 0)
					{
						// Finishes the segment from the begTop point of i to vertex i.
						x1 = xBegTop[i];
						y1 = yBegTop[i];
						cn = begTop[i];
						x2 = xTop[i];
						y2 = yTop[i];

						q = Math.Atan2((y2 - y1), (x2 - x1));
						if (q < 0) q = q + 2.0 * pi;
						bt = q + 0.5 * pi;
						if (bt >= 2.0 * pi) bt = bt - 2.0 * pi;

						xp1[0] = x1 + 0.5 * al * Math.Cos(bt);
						yp1[0] = y1 + 0.5 * al * Math.Sin(bt);

						xp1[1] = x2 + 0.5 * al * Math.Cos(bt);
						yp1[1] = y2 + 0.5 * al * Math.Sin(bt);

						xp1[2] = x2 - 0.5 * al * Math.Cos(bt);
						yp1[2] = y2 - 0.5 * al * Math.Sin(bt);

						xp1[3] = x1 - 0.5 * al * Math.Cos(bt);
						yp1[3] = y1 - 0.5 * al * Math.Sin(bt);

						xp1[4] = xp1[0];
						yp1[4] = yp1[0];

						im = 4;
						nDir = 1;
						PrintLineSect(e, nDir, pik1, pik2, x1, y1, x2, y2, kLin, nLineCode, k1, k2, xLin, yLin, kSymbLine, sDescr, nSign, ix1, iy1, ix2, iy2, cn, sPixInch, iScaleHor, ih, iFont, im, xp1, yp1, xf, yf, kd1, kd2, xd, yd, nr, xr, yr);
					}
				}

				if (i == kTop)
				{
					//**********  print regular
					al = 0.1 * ih * sPixInch * s;  // bort na ris. v metrah
					// Last segment: drawn whole when its start vertex has no endTop point. Its end
					// vertex has no begTop stretch here.
					if (endTop[i - 1] == 0)
					{
						x1 = xTop[i - 1];
						y1 = yTop[i - 1];
						cn = pikTop[i - 1];
						x2 = xTop[i];
						y2 = yTop[i];

						q = Math.Atan2((y2 - y1), (x2 - x1));
						if (q < 0) q = q + 2.0 * pi;
						bt = q + 0.5 * pi;
						if (bt >= 2.0 * pi) bt = bt - 2.0 * pi;

						xp1[0] = x1 + 0.5 * al * Math.Cos(bt);
						yp1[0] = y1 + 0.5 * al * Math.Sin(bt);

						xp1[1] = x2 + 0.5 * al * Math.Cos(bt);
						yp1[1] = y2 + 0.5 * al * Math.Sin(bt);

						xp1[2] = x2 - 0.5 * al * Math.Cos(bt);
						yp1[2] = y2 - 0.5 * al * Math.Sin(bt);

						xp1[3] = x1 - 0.5 * al * Math.Cos(bt);
						yp1[3] = y1 - 0.5 * al * Math.Sin(bt);

						xp1[4] = xp1[0];
						yp1[4] = yp1[0];

						im = 4;
						nDir = 1;
						PrintLineSect(e, nDir, pik1, pik2, x1, y1, x2, y2, kLin, nLineCode, k1, k2, xLin, yLin, kSymbLine, sDescr, nSign, ix1, iy1, ix2, iy2, cn, sPixInch, iScaleHor, ih, iFont, im, xp1, yp1, xf, yf, kd1, kd2, xd, yd, nr, xr, yr);
					}
					//************************************

					//*******  print round
					if (endTop[i - 1] > 0)
					{
						// Otherwise it is split: vertex kTop-1 to its endTop point (cn at the far
						// end, nDir -1), then that point to vertex kTop.
						x1 = xTop[i - 1];
						y1 = yTop[i - 1];
						cn = pikTop[i - 1];
						x2 = xTop[i];
						y2 = yTop[i];
						if (endTop[i - 1] > 0)
						{
							x2 = xEndTop[i - 1];
							y2 = yEndTop[i - 1];
							cn = endTop[i - 1];
						}

						q = Math.Atan2((y2 - y1), (x2 - x1));
						if (q < 0) q = q + 2.0 * pi;
						bt = q + 0.5 * pi;
						if (bt >= 2.0 * pi) bt = bt - 2.0 * pi;

						xp1[0] = x1 + 0.5 * al * Math.Cos(bt);
						yp1[0] = y1 + 0.5 * al * Math.Sin(bt);

						xp1[1] = x2 + 0.5 * al * Math.Cos(bt);
						yp1[1] = y2 + 0.5 * al * Math.Sin(bt);

						xp1[2] = x2 - 0.5 * al * Math.Cos(bt);
						yp1[2] = y2 - 0.5 * al * Math.Sin(bt);

						xp1[3] = x1 - 0.5 * al * Math.Cos(bt);
						yp1[3] = y1 - 0.5 * al * Math.Sin(bt);

						xp1[4] = xp1[0];
						yp1[4] = yp1[0];

						im = 4;
						nDir = -1;
						PrintLineSect(e, nDir, pik1, pik2, x1, y1, x2, y2, kLin, nLineCode, k1, k2, xLin, yLin, kSymbLine, sDescr, nSign, ix1, iy1, ix2, iy2, cn, sPixInch, iScaleHor, ih, iFont, im, xp1, yp1, xf, yf, kd1, kd2, xd, yd, nr, xr, yr);
					}
					//************************

					//************* print direct curve to TOP_END
					if (endTop[i - 1] > 0)
					{
						x1 = xEndTop[i - 1];
						y1 = yEndTop[i - 1];
						cn = endTop[i - 1];
						x2 = xTop[i];
						y2 = yTop[i];

						q = Math.Atan2((y2 - y1), (x2 - x1));
						if (q < 0) q = q + 2.0 * pi;
						bt = q + 0.5 * pi;
						if (bt >= 2.0 * pi) bt = bt - 2.0 * pi;

						xp1[0] = x1 + 0.5 * al * Math.Cos(bt);
						yp1[0] = y1 + 0.5 * al * Math.Sin(bt);

						xp1[1] = x2 + 0.5 * al * Math.Cos(bt);
						yp1[1] = y2 + 0.5 * al * Math.Sin(bt);

						xp1[2] = x2 - 0.5 * al * Math.Cos(bt);
						yp1[2] = y2 - 0.5 * al * Math.Sin(bt);

						xp1[3] = x1 - 0.5 * al * Math.Cos(bt);
						yp1[3] = y1 - 0.5 * al * Math.Sin(bt);

						xp1[4] = xp1[0];
						yp1[4] = yp1[0];

						im = 4;
						nDir = 1;
						PrintLineSect(e, nDir, pik1, pik2, x1, y1, x2, y2, kLin, nLineCode, k1, k2, xLin, yLin, kSymbLine, sDescr, nSign, ix1, iy1, ix2, iy2, cn, sPixInch, iScaleHor, ih, iFont, im, xp1, yp1, xf, yf, kd1, kd2, xd, yd, nr, xr, yr);
					}
				}
			}

			// Undoes the pikZero shift so the caller's arrays come back with their original
			// values.
			for (i = 1; i <= kTop; i++)
			{
				pikTop[i] = pikTop[i] - pikZero;
				if (begTop[i] > 0) begTop[i] = begTop[i] - pikZero;
				if (endTop[i] > 0) endTop[i] = endTop[i] - pikZero;
			}
		}
		#endregion
	}
}
