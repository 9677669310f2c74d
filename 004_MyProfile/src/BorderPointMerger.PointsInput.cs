/*
 * Reads survey points from a user-chosen text file, drops points that lie closer than 0.1 to an
 * earlier point, and returns the points, their extent and the subset that has elevations, all
 * through caller-supplied arrays and out counts. Every count it returns is a last index, not a
 * length, so -1 means empty. KeepPntHeig recomputes the extent over the same arrays and writes the
 * points and the elevation subset to two binary files in a fixed order that any reader must
 * follow. InputItemDraw works separately from the point arrays: it takes map items, converts their
 * positions to window pixels and draws either a rotated symbol or a rotated text label for each.
 * iCond reports failure as -1 or -99 and is left at 0 on success.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Drawing;

namespace MyProfile
{
	partial class BorderPointMerger
	{
		/// <summary>
		/// Fills the arrays from index 0 and returns kPntPlus, kPntInput and kHeight as last
		/// indices. iCond becomes -99 when the dialog is cancelled. It becomes -1 when the point
		/// array would overflow or when any input line was rejected.
		/// </summary>
		public static void PointsInput(out int kPntPlus, out int kPntInput,
								string[] namePnt, double[] xPnt, double[] yPnt, double[] zPnt, 
								int[] nCode1, int[] nCode2, out int kHeight, string[] nameHeig, 
								double[] xHeig,double[] yHeig, double[] zHeig, out double xmin, 
								out double ymin, out double xmax, out double ymax, out double zmin, 
								out double zmax, out int iCond)
		{
			// ВХОД:  (файл точек)
			//        iLine  - номер строки в файле, содержащей исходные данные
			//		  namePnt - строка, содержащая имя точки (или код точки)
			//        xPnt - координата Х точки (в метрах)
			//        yPnt - координата Y точки (в метрах)
			//        zPnt - высотная отметка точки (в метрах)
			//        nCode1 - 0, если код точки в строке отсутствовал

			int j,k,kk;
			double x1, y1, z1;
			string namePoint;
			// Fields may be separated by a space, a comma or a tab.
			char [] chrArrayDelimiter = {' ',',','\u0009'};
			int iter1, nCount1, iLine, nInd;
			iCond = 0;
			kPntPlus = -1;			   // км(kPlus) = к(осн.точек) + м(доп.точки)				
			kPntInput = -1;			   // к(действительное число осн.точек)
			kHeight = -1;				 // r(число точек с отметками)
			// These starting values lie beyond any expected coordinate, so the first point
			// replaces them. If no point survives, x and y keep these values.
			xmin = 9999999.9;			 // и.д. для полигона
			ymin = 9999999.9;
			zmin = 9999999.9;
			xmax = -9999999.9;
			ymax = -9999999.9;
			zmax = -9999999.9;
			int k999;
			int maxIndexArr = 999999;
			stringArray(namePnt, ref maxIndexArr);
			stringArray(nameHeig, ref maxIndexArr);
			intArray(nCode1, ref maxIndexArr);
			intArray(nCode2, ref maxIndexArr);
			doubleArray(xPnt, ref maxIndexArr);
			doubleArray(yPnt, ref maxIndexArr);
			doubleArray(zPnt, ref maxIndexArr);
			doubleArray(xHeig, ref maxIndexArr);
			doubleArray(yHeig, ref maxIndexArr);
			doubleArray(zHeig, ref maxIndexArr);
			// maxIndexArr starts at 999999 and passes by ref through every array call. Whatever
			// value it holds afterwards, minus 3, becomes the highest index k may reach.
			k999 = maxIndexArr - 3;
			string errLines = "Lines Number with error: ";
			string [] stArray;
			string  fCurPnt = "";
			string  buffer;
			OpenFileDialog openFileDialog = new OpenFileDialog();

			openFileDialog.Title = "Input Points File";
			openFileDialog.Filter = "All files (*.*)|*.*";
			openFileDialog.FileName = fCurPnt;
			openFileDialog.FilterIndex = 2;
			openFileDialog.RestoreDirectory = true;
			if(openFileDialog.ShowDialog() == DialogResult.OK)
			{
				Stream fsPnt = openFileDialog.OpenFile();
				if(fsPnt != null)
				{
	
					Cursor.Current =  Cursors.WaitCursor;
					fCurPnt = openFileDialog.FileName;
					StreamReader srPnt = new StreamReader(fsPnt);
						
					iLine = kk = 0;
					// k is the index of the last stored point, so after three accepted lines k is
					// 2.
					k = -1;					   // k - если нет номеров, k = -1
					kHeight = -1;
					namePoint = " ";
					nCount1 = 0;
					x1 = y1 = z1 = 0;
					int size;
					int maxStrBuf = 50;

					while((buffer = srPnt.ReadLine()) != null)   
					{ 
						// read next line of input file containing point coordinates
						iter1 = 0;
						nInd = 0;
						iLine++;
						// Разбирает строку ввода в массив строк stArray, который можно указать так, чтобы 
						// содержать не более objectsInArray подстрок. Параметр
						// result выводит число элементов, размещенных в объекте массива.
						ShareString(buffer, maxStrBuf, chrArrayDelimiter, out size, out stArray);
						// The code reads fields from stArray[1] onward and reads stArray[n] only
						// after checking that size is large enough. A line with fewer than two
						// fields counts as bad.
						if(size < 2)
						{
							nCount1 = nCount1 + 1;
							errLines = errLines + System.Convert.ToString(iLine) + ",";
							// Up to ten bad lines are collected and skipped. The eleventh stops
							// reading with iCond -99.
							if(nCount1 <= 10)
								continue;
							else 
							{
								iCond = -99;
								break;
							}
						}
						x1 = y1 = z1 = 0;
						iter1 = nInd = 0;
						kk = 0; 
						// The first field decides the layout. If it contains a dot, the line has
						// no name and the field is taken as x. Otherwise the field is the name,
						// and x and y follow in fields 2 and 3.
						if(stArray[1].IndexOf(".") > -1)     // value with dot delimiter
						{
							// kk = 99 selects the unnamed layout handled further down.
							kk = 99;
							try
							{
								x1 = System.Convert.ToDouble(stArray[1]);
							}
							catch(System.FormatException fe)
							{
								nCount1 = nCount1 + 1;
								errLines = errLines + System.Convert.ToString(iLine) + ",";
								if(nCount1 > 10)
								{
									iCond = -99;
									break;
								}
								else
									continue;
							}
						}
						else
						{
							namePoint = stArray[1];
						}
	
						if(kk == 0)
						{
							// Coordinates must contain a dot. A value without one, such as 1500,
							// rejects the line.
							if(stArray[2].IndexOf(".") > -1)     // value with dot delimiter
							{
								try
								{
									x1 = System.Convert.ToDouble(stArray[2]);
								}
								catch(System.FormatException fe)
								{
									nCount1 = nCount1 + 1;
									errLines = errLines + System.Convert.ToString(iLine) + ",";
									if(nCount1 > 10)
									{
										iCond = -99;
										break;
									}
									else
										continue;
								}
							}
							else
							{
								nCount1 = nCount1 + 1;
								errLines = errLines + System.Convert.ToString(iLine) + ",";
								if(nCount1 <= 10)
									continue;
								else
								{
									iCond = -99;
									break;
								}
							}
							if(stArray[3].IndexOf(".") > -1)     // value with dot delimiter
							{
								try
								{
									y1 = System.Convert.ToDouble(stArray[3]);
								}
								catch(System.FormatException fe)
								{
									nCount1 = nCount1 + 1;
									errLines = errLines + System.Convert.ToString(iLine) + ",";
									if(nCount1 > 10)
									{
										iCond = -99;
										break;
									}
									else
										continue;
								}
							}
							else
							{
								nCount1 = nCount1 + 1;
								errLines = errLines + System.Convert.ToString(iLine) + ",";
								if(nCount1 <= 10)
									continue;
								else
								{
									iCond = -99;
									break;
								}
							}
							// Field 4 is z when it contains a dot. Otherwise it is read as the
							// first code and z stays 0, which later counts as having no elevation.
							if(size > 3)								  // z
							{
								if(stArray[4].IndexOf(".") > -1)    // value with dot delimiter
								{
									try
									{
										z1 = System.Convert.ToDouble(stArray[4]);
									}
									catch(System.FormatException fe)
									{
										nCount1 = nCount1 + 1;
										errLines = errLines + System.Convert.ToString(iLine) + ",";
										if(nCount1 > 10)
										{
											iCond = -99;
											break;
										}
										else
											continue;
									}
								}
								else
								{
									try
									{
										// A code that cannot be parsed becomes 0 and does not
										// count as an error.
										iter1 = System.Convert.ToInt32(stArray[4]);
									}
									catch
									{
										iter1 = 0;
									}
								}
							}

							if(size > 4)
							{
								// A code field that contains a dot rejects the whole line.
								if(stArray[5].IndexOf(".") > -1)    // value with dot delimiter
								{
									nCount1 = nCount1 + 1;
									errLines = errLines + System.Convert.ToString(iLine) + ",";
									if(nCount1 <= 10)
										continue;
									else
									{
										iCond = -99;
										break;
									}
								}
								else
								{
									try
									{
										iter1 = System.Convert.ToInt32(stArray[5]);
									}
									catch(System.FormatException fe)
									{
										iter1 = 0;
									}
								}
							}
							if(size > 5)
							{
								if(stArray[6].IndexOf(".") > -1)   // nCode1, nCode2
								{
									nCount1 = nCount1 + 1;
									errLines = errLines + System.Convert.ToString(iLine) + ",";
									if(nCount1 <= 10)
										continue;
									else
									{
										iCond = -99;
										break;
									}
								}
								else
								{
									try
									{
										// With six fields, the first code is read again from field
										// 5 and the second from field 6.
										iter1 = System.Convert.ToInt32(stArray[5]);
									}
									catch(System.FormatException fe)
									{
										iter1 = 0;
									}
									try
									{
										nInd = System.Convert.ToInt32(stArray[6]);
									}
									catch(System.FormatException fe)
									{
										nInd = 0;
									}
								}
							}
						}  // kk == 0

						if(kk > 0)
						{
							// Unnamed points get their line number as their name, so the fifth
							// line is named "5".
							namePoint = System.Convert.ToString(iLine);
							if(stArray[1].IndexOf(".") > -1)       // value with dot delimiter
							{
								// Field 1 already parsed successfully above, so reading it again
								// gives the same x.
								x1 = Convert.ToDouble(stArray[1]);	
							}
							else
							{
								nCount1 = nCount1 + 1;
								errLines = errLines + System.Convert.ToString(iLine) + ",";
								if(nCount1 <= 10)
									continue;
								else
								{
									iCond = -99;
									break;
								}
							}

							if(stArray[2].IndexOf(".") > -1)       // value with dot delimiter
							{
								try
								{
									y1 = System.Convert.ToDouble(stArray[2]);	
								}
								catch(System.FormatException fe)
								{
									nCount1 = nCount1 + 1;
									errLines = errLines + System.Convert.ToString(iLine) + ",";
									if(nCount1 <= 10)
										continue;
									else
									{
										iCond = -99;
										break;
									}
								}
							}
							else
							{
								nCount1 = nCount1 + 1;
								errLines = errLines + System.Convert.ToString(iLine) + ",";
								if(nCount1 <= 10)
									continue;
								else
								{
									iCond = -99;
									break;
								}
							}
							if(size > 2)						 // z
							{
								if(stArray[3].IndexOf(".") > -1)       // value with dot delimiter
								{
									try
									{
										z1 = System.Convert.ToDouble(stArray[3]);
									}
									catch(System.FormatException fe)
									{
										nCount1 = nCount1 + 1;
										errLines = errLines + System.Convert.ToString(iLine) + ",";
										if(nCount1 <= 10)
											continue;
										else
										{
											iCond = -99;
											break;
										}
									}
								}
								else
								{
									try
									{
										iter1 = System.Convert.ToInt32(stArray[3]);
									}
									catch(System.FormatException fe)
									{
										iter1 = 0;
									}
								}
							}
							if(size > 3)
							{
								if(stArray[4].IndexOf(".") > -1)       // value with dot delimiter
								{
									nCount1 = nCount1 + 1;
									errLines = errLines + System.Convert.ToString(iLine) + ",";
									if(nCount1 <= 10)
										continue;
									else
									{
										iCond = -99;
										break;
									}
								}
								else
								{
									try
									{
										iter1 = System.Convert.ToInt32(stArray[4]);
									}
									catch(System.FormatException fe)
									{
										iter1 = 0;
									}
								}
							}
							if(size > 4)							 // nCode1, nCode2
							{
								if(stArray[5].IndexOf(".") > -1)       // value with dot delimiter
								{
									nCount1 = nCount1 + 1;
									errLines = errLines + System.Convert.ToString(iLine) + ",";
									if(nCount1 <= 10)
										continue;
									else
									{
										iCond = -99;
										break;
									}
								}
								else
								{
									// In the unnamed layout, fields 4 and 5 hold the two codes.
									try
									{
										iter1 = System.Convert.ToInt32(stArray[4]);
									}
									catch(System.FormatException fe)
									{
										iter1 = 0;
									}
									try
									{
										nInd = System.Convert.ToInt32(stArray[5]);
									}
									catch(System.FormatException fe)
									{
										nInd = 0;
									}
								}
							}
						}  // kk = 99
				
						// increment the number of points in the input file
						k = k + 1;
						// An overflow shows a message and returns at once, leaving the points read
						// so far in the arrays.
						if(k > k999)
						{
							MessageBox.Show("Index array PointsInput");
							iCond = -1;
							srPnt.Close();
							return;
						}

						// the array point number written in the internal structures
						namePnt[k] = namePoint;
						xPnt[k] = x1;
						yPnt[k] = y1;
						zPnt[k] = z1;
						nCode1[k] = iter1;
						nCode2[k] = nInd;
					}
					srPnt.Close();

					// Even a single bad line stops the import here with iCond -1, after listing
					// the bad line numbers. This also replaces a -99 set by the eleventh error.
					if(nCount1 > 0)
					{
						MessageBox.Show(errLines,"Points File Input",MessageBoxButtons.OK,MessageBoxIcon.Warning);
						iCond = -1;
						return;
					}
					// последующая проверка допустимости точек ввода 
					// (те, которые слишком близко расположены)
					int indJ = 0;
					double dx, dy, spd;
					// spd1 is the minimum distance kept between points, in the same units as the
					// coordinates.
					double spd1 = 0.1;
					int i;
					// Each point i is compared with every later point j. When they are too close,
					// the later one is marked by setting x and y to 0, so the earlier point always
					// survives.
					for (i = 0; i < k; i++)
					{
						// (0,0) serves as the removal mark, so a point genuinely at the origin is
						// also dropped.
						if(xPnt[i] == 0 && yPnt[i] == 0)
							continue;
						else
						{
							j = i + 1;
							indJ = j;
							for (j = indJ; j <= k; j++)
							{
								if(xPnt[j] == 0 && yPnt[j] == 0)
									continue;
								else
								{
									dx = xPnt[j] - xPnt[i];
									dy = yPnt[j] - yPnt[i];
									spd = System.Math.Sqrt(dx * dx + dy * dy);
									if(spd < spd1)
									{
										// For example, (100.00, 200.00) followed by (100.05,
										// 200.00) gives spd 0.05, which is below 0.1, so the
										// second point is marked.
										xPnt[j] = 0;
										yPnt[j] = 0;
									}
								}
							}
						}
					}
					// clean point array
					indJ = -1;
					// Surviving points are copied down in their original order. indJ is the last
					// filled index, and it stays -1 if every point was removed.
					for (i = 0; i <= k; i++)
					{
						if(xPnt[i] == 0 && yPnt[i] == 0)
							continue;
						else
						{
							indJ = indJ + 1;
							namePnt[indJ] = namePnt[i];
							xPnt[indJ] = xPnt[i];
							yPnt[indJ] = yPnt[i];
							zPnt[indJ] = zPnt[i];
							nCode1[indJ] = nCode1[i];
							nCode2[indJ] = nCode2[i];
						}
					}
					// From here on, k counts only surviving points. Slots above k still hold stale
					// data.
					k = indJ;
					indJ = 0;
					// indJ now counts points with a nonzero z. Zero always means no elevation.
					for (i = 0; i <= k; i++)
					{
						if(zPnt[i] != 0)
							indJ = indJ + 1;
					}
	
					// The x and y extent uses every point. The z extent uses only points whose z
					// is not 0.
					for (i = 0; i <= k; i++)
					{
						// проверка исходной рабочей области
						if(xPnt[i] < xmin)
							xmin = xPnt[i];
						if(yPnt[i] < ymin)
							ymin = yPnt[i];
						if(indJ > 0)
						{
							if(zPnt[i] != 0 && zPnt[i] < zmin)
								zmin = zPnt[i];
						}
						if(xPnt[i] > xmax)
							xmax = xPnt[i];
						if(yPnt[i] > ymax)
							ymax = yPnt[i];
						if(indJ > 0)
						{
							if(zPnt[i] != 0 && zPnt[i] > zmax)
								zmax = zPnt[i];
						}
					} // for
					// With no elevations, zmin and zmax are reported as 0 instead of the starting
					// values.
					if(indJ == 0)
					{
						zmin = 0;
						zmax = 0;
					}
					// Both point counts equal k here. KeepPntHeig writes them as separate values.
					kPntPlus = k; 
					kPntInput = k;
					kHeight = -1;
					// Points with elevation are copied in order into the Heig arrays, and kHeight
					// ends as their last index.
					for (i = 0; i <= k; i++)
					{
						if(zPnt[i] != 0)
						{
							kHeight = kHeight + 1;
							if(kHeight > k999)
							{
								MessageBox.Show("Index array PointsInput");
								iCond = -1;
								return;
							}
							nameHeig[kHeight] = namePnt[i];
							xHeig[kHeight] = xPnt[i];
							yHeig[kHeight] = yPnt[i];
							zHeig[kHeight] = zPnt[i];
						}
					}
					return;
				} // if(openFileDialog.OpenFile() != null)
			} // if(openFileDialog.ShowDialog() == DialogResult.OK)
			else
			{ 
				// A cancelled dialog returns -99 with all counts at -1.
				iCond = -99;
				return;
			}
	
		} // PointsInput
		/// <summary>
		/// Recomputes the extent over indices 0 to kPntPlus, writes the point file, rebuilds the
		/// elevation arrays from zPnt, and writes the elevation file only when there are enough
		/// elevations. Both files are replaced on every call.
		/// </summary>
		public static void KeepPntHeig(string fCurPnt, string fCurHeig, ref double xmin, 
										ref double ymin, ref double xmax, ref double ymax, 
										ref double zmin, ref double zmax, int kPntPlus, 
										int kPntInput, string[] namePnt, double[] xPnt, 
										double[] yPnt, double[] zPnt, int[] nCode1, int[] nCode2, 
										ref int kHeight, string[] nameHeig, double[] xHeig, 
										double[] yHeig, double[] zHeig)
		{
			// Сохраняет координаты основных и дополнительных точек,
			// включая коды точек, а также точки с высотами.
			// ВХОД: kPntPlus; kPntInput; kHeight; xPnt;  yPnt; xHeig; yHeig; zHeig; nCode1; nCode2; namePnt;
			// nameHeig; xmin; ymin; zmin; xmax; ymax; zmax; fCurPnt; fCurHeig
			// ВЫХОД: НЕТ

			int i;
			// Unlike PointsInput, zmin and zmax keep their starting values here when no point has
			// an elevation.
			xmin = 9999999.9;
			ymin = 9999999.9;
			zmin = 9999999.9;
			xmax = -9999999.9;
			ymax = -9999999.9;
			zmax = -9999999.9;
			for (i = 0; i <= kPntPlus; i++)
			{
				if(xPnt[i] < xmin)
					xmin = xPnt[i];
				if(yPnt[i] < ymin)
					ymin = yPnt[i];
				if(xPnt[i] > xmax)
					xmax = xPnt[i];
				if(yPnt[i] > ymax)
					ymax = yPnt[i];

				if(zPnt[i] != 0)
				{
					if(zPnt[i] < zmin)
						zmin = zPnt[i];
					if(zPnt[i] > zmax)
						zmax = zPnt[i];
				}
			}
			// сохраняется рабочая область
			if(File.Exists(fCurPnt))
				File.Delete(fCurPnt);
			// FileMode.CreateNew fails if the file exists, which is why the old file is deleted
			// first.
			FileStream fs = new FileStream(fCurPnt, FileMode.CreateNew);
			BinaryWriter bw = new BinaryWriter(fs);

			// The point file holds an int count and six doubles (xmin, ymin, zmin, xmax, ymax,
			// zmax). Then, for each point, come the name, x, y, z, code1 and code2, and finally
			// the int kPntInput. A reader must follow exactly this order.
			bw.Write(kPntPlus);
			bw.Write(xmin);
			bw.Write(ymin);
			bw.Write(zmin);
			bw.Write(xmax);
			bw.Write(ymax);
			bw.Write(zmax);
			for (i = 0; i <= kPntPlus; i++)
			{
				// BinaryWriter writes each string with a length prefix, so BinaryReader.ReadString
				// reads it back.
				bw.Write(namePnt[i]);
				bw.Write(xPnt[i]);
				bw.Write(yPnt[i]);
				bw.Write(zPnt[i]);
				bw.Write(nCode1[i]);
				bw.Write(nCode2[i]);
			}
			bw.Write(kPntInput);
			bw.Close();
			fs.Close();

			// формируется массив точек с известными отметками
			kHeight = -1;
			// The elevation arrays are rebuilt from zPnt, so changes made to zPnt since the import
			// show up here.
			for (i = 0; i <= kPntPlus; i++)
			{
				if(zPnt[i] != 0)
				{
					kHeight = kHeight + 1;
					nameHeig[kHeight] = namePnt[i];
					xHeig[kHeight] = xPnt[i];
					yHeig[kHeight] = yPnt[i];
					zHeig[kHeight] = zPnt[i];
				}
			}				
			// The old elevation file is removed even when no new one is written, so too few
			// elevations leave no file at all.
			if(File.Exists(fCurHeig))
				File.Delete(fCurHeig);
			// kHeight is a last index, so more than 3 means at least five points with elevation.
			if (kHeight > 3)		// kHeight > 3 необходимо для построения тренда
			{	
				FileStream fsH = new FileStream(fCurHeig, FileMode.CreateNew);
				BinaryWriter bwH = new BinaryWriter(fsH);

				// The elevation file holds the int last index, then name, x, y and z for each
				// point.
				bwH.Write(kHeight);
				for (i = 0; i <= kHeight; i++)
				{
					bwH.Write(nameHeig[i]);
					bwH.Write(xHeig[i]);
					bwH.Write(yHeig[i]);
					bwH.Write(zHeig[i]);
				}
				bwH.Close();
				fsH.Close();
			}
		} // KeepPntHeig


		/// <summary>
		/// Walks items 1 to kItem, places each at its window position and draws it. When the item
		/// line's nColorX is 0, it draws a symbol made of rotated offsets. When nColorX is greater
		/// than 0, it draws rotated text taken from the sign's inscription arrays. Items with
		/// numItem 0 are skipped.
		/// </summary>
		public static void InputItemDraw(PaintEventArgs e, string fitemLine, int kItem, 
											int[] numSign, int[] numItem, double[] xItem, double[] yItem, 
											double[] az, int[] itemLoc, int[] nBaseSymb, string[] sInscr, 
											double[] hInscr, int[] iColInscr, int kSymbLine, int[] ixSqu, 
											int[] iySqu, int[] nColorItm, double scaleToWin, 
											double xBegX, double yBegY, int xBegWin, int yBegWin, 
											int[] nDop1, int[] nDop2, System.Drawing.SolidBrush[] brColor)
		{
			// ВХОД: e - графическая плоскость
			// j - index of point feature (1, 2, ...)
			// nx - number of the map sign of the feature
			// nxs - number of the item line drawn (0 - not drawn)
			// nxx - base symbol type of the sign
			// xn0, yn0 - coordinates of the symbol placement point
			// az - rotation angle of the point feature
			int j, k, nxx, nx, nxs, ixn0, jyn0; 
			int nDx;
			int nns, kRs, nsForRot, ii0;
			double radAxY, uGrad, xn0, yn0, sn;
			double ns ;	 // dimension of the base symbol
			string sInsc, sDecript;
			int nnn;
			int hi0, wk ;       // size of symbol, font

			double htInch = 0.254;                   // divisor of the inscription height
			// rad holds an approximation of pi and is used for the quarter- and full-turn
			// arithmetic below.
			double rad = 3.1415926;
			int nColorX = 0;
			// Items are indexed from 1, so index 0 of the per-item arrays is never read.
			for (j = 1; j <= kItem; j++)
			{
				nx = numSign[j];					 // index of item plans (1, 2, ...)
				nxs = numItem[j];					// number of the item drawn
										 // at index [j] (1, 2, ...)
				xn0 = xItem[j];
				yn0 = yItem[j];
				radAxY = az[j];		   // rotation of point features
				// sn is the direction perpendicular to the rotation, kept within one turn. For
				// example, az = 5.0 gives sn = 6.5708, which becomes 0.2876 after subtracting
				// 2*rad.
				sn = radAxY + rad / 2d;
				if(sn > 2d * rad)		// azimuth of rotation point features
					sn = sn - 2 * rad;
				// Placement nDx and base symbol nxx come from the sign index nx, not from the item
				// index j.
				nDx = itemLoc[nx];
				nxx = nBaseSymb[nx];
				// XYtoWIN fills ixn0 and jyn0, which the code below uses as the item's pixel
				// position.
				XYtoWIN(xn0, yn0, scaleToWin, 
							xBegX, yBegY, xBegWin, yBegWin, 
							out ixn0, out jyn0);
				if(nxs > 0)
				{
					SelItemLine(fitemLine, nxs, out nColorX, out nns, out hi0,  out kRs, ixSqu, 
								iySqu, nColorItm, out sInsc, out nsForRot);
					if(nColorX == 0)  // without note, 1-point symbol
					{
						// wk and ns come from integer division, so hi0 = 7 gives ns = 3.
						wk = nns / 2;
						ns = hi0 / 2;     // size in points
						// The position moves back by half the height along sn, then by half the
						// width along the rotation. Each step is rounded to whole pixels
						// separately.
						ixn0 = ixn0 - Convert.ToInt32(ns * Math.Cos(sn));       // placement of the lower left corner	
						jyn0 = jyn0 - Convert.ToInt32(ns * Math.Sin(sn));
						ixn0 = ixn0 - Convert.ToInt32(wk * Math.Cos(radAxY));
						jyn0 = jyn0- Convert.ToInt32(wk * Math.Sin(radAxY));
						// the following imposet coordinates of lower left corner of rectangle
						if(nDx == 1)                      // arranged on the north of point
						{
							// it's not circle, square and doubled square
							if(nxx < 8)
							{
								// Placement 1 moves a further step back along sn: half the height
								// for bases below 8, the full height for base 8. Other nDx values
								// and bases above 8 get no extra shift.
								ixn0 = ixn0 - Convert.ToInt32(ns * Math.Cos(sn));
								jyn0 = jyn0 - Convert.ToInt32(ns * Math.Sin(sn));
							}
							if(nxx == 8)   // size of doubled square x2
							{
								ixn0 = ixn0 - Convert.ToInt32(hi0 * Math.Cos(sn));
								jyn0 = jyn0 - Convert.ToInt32(hi0 * Math.Sin(sn));
							}
						}
						if(nDx == 3)           // arranged on the south of point
						{
							if(nxx < 8)		// size of one axis ns
							{
								ixn0 = ixn0 + Convert.ToInt32(ns * Math.Cos(sn));
								jyn0 = jyn0 + Convert.ToInt32(ns * Math.Sin(sn));
							}
							if(nxx == 8)		// size of doubled square x2
							{
								ixn0 = ixn0 + Convert.ToInt32(hi0 * Math.Cos(sn));
								jyn0 = jyn0 + Convert.ToInt32(hi0 * Math.Sin(sn));
							}
						}
						// Each offset k from 1 to kRs is rotated by radAxY, so nDop1 and nDop2
						// need at least kRs + 1 slots. For example, radAxY = rad/2 turns the
						// offset (10, 0) into about (0, 10).
						for (k = 1; k <= kRs; k++)
						{
							nDop1[k] = Convert.ToInt32(ixSqu[k] * Math.Cos(radAxY)) - 
													Convert.ToInt32(iySqu[k] * Math.Sin(radAxY));
							nDop2[k] = Convert.ToInt32(ixSqu[k] * Math.Sin(radAxY)) + 
												Convert.ToInt32(iySqu[k] * Math.Cos(radAxY));
						}
						// SignDraw receives the corner pixel and the rotated offsets. The colours
						// come from nColorItm, which SelItemLine filled.
						SignDraw(e, ixn0, jyn0, kRs, nDop1, nDop2, nColorItm, brColor);
					} // nColorX == 0
					if(nColorX > 0)	   // using note (as text) instead of symbol
					{
						{
							// The label text, height and colour come from the sign's arrays at nx.
							// sInsc returned by SelItemLine is not used here.
							sDecript = sInscr[nx];
							uGrad = hInscr[nx];
							// nsForRot is overwritten with the inscription colour index, and that
							// index selects the brush from brColor.
							nsForRot = iColInscr[nx];
							nnn = sDecript.Length;     // length of NameDescript
							System.Drawing.SolidBrush brush = brColor[nsForRot];
							// The height is divided by 0.254, so hInscr 2.54 gives hi0 = 10 and wk
							// = 8.
							hi0 = Convert.ToInt32(uGrad / htInch); // text height

							wk = Convert.ToInt32(0.8 * hi0);
							// RadGrad converts the rotation into the integer ii0 that RotText
							// takes as its angle.
							ii0 = RadGrad(radAxY);
							// Text uses wk, 0.8 of its height, for the north or south shift of
							// bases below 8. Base 8 still shifts by the full height.
							if(nDx == 1)
							{
								// it's not a circle, square and not doubled square
								if(nxx < 8)
								{
									ixn0 = ixn0 - Convert.ToInt32(wk * Math.Cos(sn));
									jyn0 = jyn0 - Convert.ToInt32(wk * Math.Sin(sn));
								}
								if(nxx == 8)	// double square
								{
									// size of doubled square x2
									ixn0 = ixn0 - Convert.ToInt32(hi0 * Math.Cos(sn));
									jyn0 = jyn0 - Convert.ToInt32(hi0 * Math.Sin(sn));
								}
							}
							if(nDx == 3)
							{
								// it's not a circle, quadrate and not doubled quadrate
								if(nxx < 8)
								{
									ixn0 = ixn0 + Convert.ToInt32(wk * Math.Cos(sn));
									jyn0 = jyn0 + Convert.ToInt32(wk * Math.Sin(sn));
								}
								if(nxx == 8)   // double square x2
								{
									ixn0 = ixn0 + Convert.ToInt32(hi0 * Math.Cos(sn));
									jyn0 = jyn0 + Convert.ToInt32(hi0 * Math.Sin(sn));
								}
							}
							// The label is drawn from the shifted point. Unlike the symbol branch,
							// there is no half-size corner offset first.
							RotText(e, sDecript, ixn0, jyn0, hi0, ii0, brush, 1);
						}
					} // nColorX > 0
				} // nxs > 0
			} // for
		} // InputItemDraw
	} // class BorderPointMerger
} // MyProfile
