/*
 * Stores and restores profile data in binary files where each record is keyed by a pair of names.
 * It also has loaders for point, symbol and inscription files. The Keep methods replace a record
 * in a file that holds many records: stored records whose name pair matches the given pair in
 * either order are dropped, the rest are copied to the fileAdd scratch file, the new record is
 * appended, and the scratch file is then copied back over the original. The Load methods scan the
 * same layout from the start and stop at the first record whose names match in either order, so
 * the outputs describe that record or are zeroed when none matches. Each writer and its reader use
 * the same field order, so they must always change together.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace MyProfile
{
	public partial class MyClass
	{

		//keepProfSide
		public void KeepProfSide(string fProfSide, string fileAdd, string sName1, string sName2, ref int kLineSide,
								  int[] kSide1, int[] kSide2, double[] xSideLine, double[] ySideLine,
								  ref int kPntProf, double[] xPntProf, double[] yPntProf,
								  ref int kPntSign, int[] nPntSign, double[] xPntSign, double[] yPntSign,
								  ref int kPntSide, double[] xPntSide, double[] yPntSide,
								  ref int kPointLine, double[] xPointLake, double[] yPointLake,
								  double[] xr, double[] yr, int[] kr1, int[] kr2)
		{
			// Record layout, in this order: two names, then a count and that many (x, y) profile
			// points, then a count and that many (number, x, y) signs, then a count and that many
			// side points, then a count and that many line points, then a count of side lines.
			// Each side line is a start index and an end index, followed by the points stored at
			// those indices. Point arrays are 1-based.
			int a, b, c, d, e;
			string s1, s2;
			int p, q, r, s, t;
			// These scratch buffers hold one existing record while it is read; they start at 100
			// slots and grow when a stored count needs more.
			double[] xp9 = new double[100];
			double[] yp9 = new double[100];
			int[] n9 = new int[100];
			double[] xs9 = new double[100];
			double[] ys9 = new double[100];
			double[] xPnt9 = new double[100];
			double[] yPnt9 = new double[100];
			double[] xLin9 = new double[100];
			double[] yLin9 = new double[100];
			int k9;

			k9 = 0;

			// When there is no file yet, it is created with a header count of 1 and the new record
			// only.
			if (File.Exists(fProfSide) == false)
			{
				k9 = 1;
				FileStream tr1 = new FileStream(fProfSide, FileMode.CreateNew);
				BinaryWriter tw1 = new BinaryWriter(tr1);
				tw1.Write(k9);
				for (int j9 = 1; j9 <= k9; j9++)
				{
					tw1.Write(sName1);
					tw1.Write(sName2);
					tw1.Write(kPntProf);
					if (kPntProf > 0)
						for (int j6 = 1; j6 <= kPntProf; j6++)
						{
							tw1.Write(xPntProf[j6]);
							tw1.Write(yPntProf[j6]);
						}
					tw1.Write(kPntSign);
					if (kPntSign > 0)
						for (int j6 = 1; j6 <= kPntSign; j6++)
						{
							tw1.Write(nPntSign[j6]);
							tw1.Write(xPntSign[j6]);
							tw1.Write(yPntSign[j6]);
						}
					tw1.Write(kPntSide);
					if (kPntSide > 0)
						for (int j6 = 1; j6 <= kPntSide; j6++)
						{
							tw1.Write(xPntSide[j6]);
							tw1.Write(yPntSide[j6]);
						}
					tw1.Write(kPointLine);
					if (kPointLine > 0)
						for (int j6 = 1; j6 <= kPointLine; j6++)
						{
							tw1.Write(xPointLake[j6]);
							tw1.Write(yPointLake[j6]);
						}
					// Each side line writes its index range and then the points in that range,
					// inclusive. For example, kSide1 = 3 and kSide2 = 5 writes points 3, 4 and 5.
					// The reader puts the points back at the same indices.
					tw1.Write(kLineSide);
					if (kLineSide > 0)
						for (int j6 = 1; j6 <= kLineSide; j6++)
						{
							tw1.Write(kSide1[j6]);
							tw1.Write(kSide2[j6]);
							a = kSide1[j6];
							b = kSide2[j6];
							for (int jj = a; jj <= b; jj++)
							{
								tw1.Write(xSideLine[jj]);
								tw1.Write(ySideLine[jj]);
							}
						}
				}
				tr1.Close();
				tw1.Close();

				return;
			}

			// When the file exists, it is rebuilt through fileAdd. fileAdd is deleted first, so it
			// only ever holds this rebuild.
			if (File.Exists(fProfSide) == true)
			{
				c = 0;
				e = 0;
				FileStream tr1 = new FileStream(fProfSide, FileMode.Open, FileAccess.Read);
				BinaryReader tw1 = new BinaryReader(tr1);
				if (File.Exists(fileAdd) == true)
				{
					File.Delete(fileAdd);
				}
				FileStream tr2 = new FileStream(fileAdd, FileMode.CreateNew);
				BinaryWriter tw2 = new BinaryWriter(tr2);


				try
				{
				k9 = tw1.ReadInt32();
				for (int j9 = 1; j9 <= k9; j9++)
				{
					s1 = tw1.ReadString();
					s2 = tw1.ReadString();
					p = tw1.ReadInt32();
					// Slot 0 is unused, so a count of p needs length p + 1. For example, p = 150
					// with length 100 resizes both arrays to 151.
					if (p >= xp9.Length) { Array.Resize(ref xp9, p + 1); Array.Resize(ref yp9, p + 1); }
					if (p > 0)
						for (int j6 = 1; j6 <= p; j6++)
						{
							xp9[j6] = tw1.ReadDouble();
							yp9[j6] = tw1.ReadDouble();
						}
					q = tw1.ReadInt32();
					if (q >= n9.Length) { Array.Resize(ref n9, q + 1); Array.Resize(ref xs9, q + 1); Array.Resize(ref ys9, q + 1); }
					if (q > 0)
						for (int j6 = 1; j6 <= q; j6++)
						{
							n9[j6] = tw1.ReadInt32();
							xs9[j6] = tw1.ReadDouble();
							ys9[j6] = tw1.ReadDouble();
						}
					r = tw1.ReadInt32();
					if (r >= xPnt9.Length) { Array.Resize(ref xPnt9, r + 1); Array.Resize(ref yPnt9, r + 1); }
					if (r > 0)
						for (int j6 = 1; j6 <= r; j6++)
						{
							xPnt9[j6] = tw1.ReadDouble();
							yPnt9[j6] = tw1.ReadDouble();
						}
					s = tw1.ReadInt32();
					if (s >= xLin9.Length) { Array.Resize(ref xLin9, s + 1); Array.Resize(ref yLin9, s + 1); }
					if (s > 0)
						for (int j6 = 1; j6 <= s; j6++)
						{
							xLin9[j6] = tw1.ReadDouble();
							yLin9[j6] = tw1.ReadDouble();
						}
					// Side lines of stored records go into the caller's xr, yr, kr1 and kr2. These
					// are never resized, so they must cover the highest stored index.
					t = tw1.ReadInt32();
					if (t > 0)
						for (int j6 = 1; j6 <= t; j6++)
						{
							kr1[j6] = tw1.ReadInt32();
							kr2[j6] = tw1.ReadInt32();
							a = kr1[j6];
							b = kr2[j6];
							for (int j7 = a; j7 <= b; j7++)
							{
								xr[j7] = tw1.ReadDouble();
								yr[j7] = tw1.ReadDouble();
							}
						}
					// The match is checked only after the whole record is read, so the stream
					// stays on a record boundary. Either order matches: for example, ("A", "B")
					// replaces a stored ("B", "A").
					c = 0;
					if (sName1 == s1 & sName2 == s2) c = c + 1;
					if (c == 0 & sName2 == s1 & sName1 == s2) c = c + 1;

					// A record that does not match is copied unchanged to fileAdd. e counts the
					// records written there.
					if (c <= 0)
					{
						e = e + 1;
						tw2.Write(s1);
						tw2.Write(s2);
						tw2.Write(p);
						if (p > 0)
							for (int j7 = 1; j7 <= p; j7++)
							{
								tw2.Write(xp9[j7]);
								tw2.Write(yp9[j7]);
							}
						tw2.Write(q);
						if (q > 0)
							for (int j7 = 1; j7 <= q; j7++)
							{
								tw2.Write(n9[j7]);
								tw2.Write(xs9[j7]);
								tw2.Write(ys9[j7]);
							}
						tw2.Write(r);
						if (r > 0)
							for (int j7 = 1; j7 <= r; j7++)
							{
								tw2.Write(xPnt9[j7]);
								tw2.Write(yPnt9[j7]);
							}
						tw2.Write(s);
						if (s > 0)
							for (int j7 = 1; j7 <= s; j7++)
							{
								tw2.Write(xLin9[j7]);
								tw2.Write(yLin9[j7]);
							}
						tw2.Write(t);
						if (t > 0)
							for (int j7 = 1; j7 <= t; j7++)
							{
								tw2.Write(kr1[j7]);
								tw2.Write(kr2[j7]);
								a = kr1[j7];
								b = kr2[j7];
								for (int j8 = a; j8 <= b; j8++)
								{
									tw2.Write(xr[j8]);
									tw2.Write(yr[j8]);
								}
							}
					}

				}

				// The new record always goes after the kept ones, so a record that is replaced
				// moves to the end of the file.
				e = e + 1;
				tw2.Write(sName1);
				tw2.Write(sName2);
				tw2.Write(kPntProf);
				if (kPntProf > 0)
					for (int j7 = 1; j7 <= kPntProf; j7++)
					{
						tw2.Write(xPntProf[j7]);
						tw2.Write(yPntProf[j7]);
					}
				tw2.Write(kPntSign);
				if (kPntSign > 0)
					for (int j7 = 1; j7 <= kPntSign; j7++)
					{
						tw2.Write(nPntSign[j7]);
						tw2.Write(xPntSign[j7]);
						tw2.Write(yPntSign[j7]);
					}
				tw2.Write(kPntSide);
				if (kPntSide > 0)
					for (int j7 = 1; j7 <= kPntSide; j7++)
					{
						tw2.Write(xPntSide[j7]);
						tw2.Write(yPntSide[j7]);
					}
				tw2.Write(kPointLine);
				if (kPointLine > 0)
					for (int j7 = 1; j7 <= kPointLine; j7++)
					{
						tw2.Write(xPointLake[j7]);
						tw2.Write(yPointLake[j7]);
					}
				tw2.Write(kLineSide);
				if (kLineSide > 0)
					for (int j7 = 1; j7 <= kLineSide; j7++)
					{
						tw2.Write(kSide1[j7]);
						tw2.Write(kSide2[j7]);
						a = kSide1[j7];
						b = kSide2[j7];
						for (int j8 = a; j8 <= b; j8++)
						{
							tw2.Write(xSideLine[j8]);
							tw2.Write(ySideLine[j8]);
						}
					}
				}
				finally
				{
					tr1.Close();
					tw1.Close();
					tr2.Close();
					tw2.Close();
				}

				// The new header count is the number of kept records plus one. For example, 3
				// stored records with one match gives 2 + 1 = 3.
				k9 = e;
				FileStream tr3 = new FileStream(fileAdd, FileMode.Open, FileAccess.Read);
				BinaryReader tw3 = new BinaryReader(tr3);
				// The original is deleted and rewritten only after fileAdd is complete. A read
				// failure above leaves the method before this point, with the original file
				// untouched.
				if (File.Exists(fProfSide) == true)
				{
					File.Delete(fProfSide);
				}
				FileStream tr4 = new FileStream(fProfSide, FileMode.CreateNew);
				BinaryWriter tw4 = new BinaryWriter(tr4);
				tw4.Write(k9);
				// The caller's arrays and ref counts serve as buffers for the copy back, so they
				// must be large enough for every stored record. Because the new record is last,
				// the counts end equal to the new record's counts. Slots beyond those counts may
				// hold data from earlier records.
				for (int j9 = 1; j9 <= k9; j9++)
				{
					sName1 = tw3.ReadString();
					sName2 = tw3.ReadString();
					kPntProf = tw3.ReadInt32();
					if (kPntProf > 0)
						for (int j6 = 1; j6 <= kPntProf; j6++)
						{
							xPntProf[j6] = tw3.ReadDouble();
							yPntProf[j6] = tw3.ReadDouble();
						}
					kPntSign = tw3.ReadInt32();
					if (kPntSign > 0)
						for (int j6 = 1; j6 <= kPntSign; j6++)
						{
							nPntSign[j6] = tw3.ReadInt32();
							xPntSign[j6] = tw3.ReadDouble();
							yPntSign[j6] = tw3.ReadDouble();
						}
					kPntSide = tw3.ReadInt32();
					if (kPntSide > 0)
						for (int j6 = 1; j6 <= kPntSide; j6++)
						{
							xPntSide[j6] = tw3.ReadDouble();
							yPntSide[j6] = tw3.ReadDouble();
						}
					kPointLine = tw3.ReadInt32();
					if (kPointLine > 0)
						for (int j6 = 1; j6 <= kPointLine; j6++)
						{
							xPointLake[j6] = tw3.ReadDouble();
							yPointLake[j6] = tw3.ReadDouble();
						}
					tw4.Write(sName1);
					tw4.Write(sName2);
					tw4.Write(kPntProf);
					if (kPntProf > 0)
						for (int j6 = 1; j6 <= kPntProf; j6++)
						{
							tw4.Write(xPntProf[j6]);
							tw4.Write(yPntProf[j6]);
						}
					tw4.Write(kPntSign);
					if (kPntSign > 0)
						for (int j6 = 1; j6 <= kPntSign; j6++)
						{
							tw4.Write(nPntSign[j6]);
							tw4.Write(xPntSign[j6]);
							tw4.Write(yPntSign[j6]);
						}
					tw4.Write(kPntSide);
					if (kPntSide > 0)
						for (int j6 = 1; j6 <= kPntSide; j6++)
						{
							tw4.Write(xPntSide[j6]);
							tw4.Write(yPntSide[j6]);
						}
					tw4.Write(kPointLine);
					if (kPointLine > 0)
						for (int j6 = 1; j6 <= kPointLine; j6++)
						{
							tw4.Write(xPointLake[j6]);
							tw4.Write(yPointLake[j6]);
						}
					// kLineSide is read after the four point blocks are written, which keeps the
					// same field order as the layout.
					kLineSide = tw3.ReadInt32();
					tw4.Write(kLineSide);
					if (kLineSide > 0)
						for (int j6 = 1; j6 <= kLineSide; j6++)
						{
							kSide1[j6] = tw3.ReadInt32();
							kSide2[j6] = tw3.ReadInt32();
							tw4.Write(kSide1[j6]);
							tw4.Write(kSide2[j6]);
							a = kSide1[j6];
							b = kSide2[j6];
							for (int j7 = a; j7 <= b; j7++)
							{
								xSideLine[j7] = tw3.ReadDouble();
								ySideLine[j7] = tw3.ReadDouble();
								tw4.Write(xSideLine[j7]);
								tw4.Write(ySideLine[j7]);
							}
						}
				}
				tr3.Close();
				tw3.Close();
				tr4.Close();
				tw4.Close();
			}
		}
		//keepProfSide

		//LoadProfSide
		public void LoadProfSide(string fProfSide, string sName1, string sName2, out int kLineSide,
						   int[] kSide1, int[] kSide2, double[] xSideLine, double[] ySideLine, out int kPntProf, double[] xPntProf, double[] yPntProf,
						   out int kPntSign, int[] nPntSign, double[] xPntSign, double[] yPntSign, out int kPntSide, double[] xPntSide, double[] yPntSide,
						   out int kPointLine, double[] xPointLake, double[] yPointLake, out int kProfSide, string[] nameSide)
		{
			// The outputs are zeroed first, so a missing file returns an empty result.
			kProfSide = 0;
			kPntProf = 0;
			kPntSign = 0;
			kPntSide = 0;
			kPointLine = 0;
			kLineSide = 0;

			if (File.Exists(fProfSide) == true)
			{
				int a, b, c;
				string s1, s2;
				int k9 = 0;
				FileStream tr1 = new FileStream(fProfSide, FileMode.Open, FileAccess.Read);
				BinaryReader tw1 = new BinaryReader(tr1);
				// kProfSide is the header count, meaning the total number of records in the file,
				// not the position of the match.
				kProfSide = tw1.ReadInt32();
				for (int j9 = 1; j9 <= kProfSide; j9++)
				{
					s1 = tw1.ReadString();
					s2 = tw1.ReadString();
					kPntProf = tw1.ReadInt32();
					if (kPntProf > 0)
						for (int j6 = 1; j6 <= kPntProf; j6++)
						{
							xPntProf[j6] = tw1.ReadDouble();
							yPntProf[j6] = tw1.ReadDouble();
						}
					kPntSign = tw1.ReadInt32();
					if (kPntSign > 0)
						for (int j6 = 1; j6 <= kPntSign; j6++)
						{
							nPntSign[j6] = tw1.ReadInt32();
							xPntSign[j6] = tw1.ReadDouble();
							yPntSign[j6] = tw1.ReadDouble();
						}
					kPntSide = tw1.ReadInt32();
					if (kPntSide > 0)
						for (int j6 = 1; j6 <= kPntSide; j6++)
						{
							xPntSide[j6] = tw1.ReadDouble();
							yPntSide[j6] = tw1.ReadDouble();
						}
					kPointLine = tw1.ReadInt32();
					if (kPointLine > 0)
						for (int j6 = 1; j6 <= kPointLine; j6++)
						{
							xPointLake[j6] = tw1.ReadDouble();
							yPointLake[j6] = tw1.ReadDouble();
						}
					kLineSide = tw1.ReadInt32();
					if (kLineSide > 0)
						for (int j6 = 1; j6 <= kLineSide; j6++)
						{
							kSide1[j6] = tw1.ReadInt32();
							kSide2[j6] = tw1.ReadInt32();
							a = kSide1[j6];
							b = kSide2[j6];
							for (int j7 = a; j7 <= b; j7++)
							{
								xSideLine[j7] = tw1.ReadDouble();
								ySideLine[j7] = tw1.ReadDouble();
							}
						}
					// Matching happens after the record is fully read into the outputs, so on a
					// break the arrays already hold the matching record.
					c = 0;
					if (sName1 == s1 & sName2 == s2)
					{
						c = c + 1;
						k9 = k9 + 1;
					}
					if (c == 0 & sName2 == s1 & sName1 == s2)
					{
						c = c + 1;
						k9 = k9 + 1;
					}

					if (c > 0) break;

					// Records before the match get a "name1  -  name2" label at their 1-based
					// position. The matching record and the records after it get none. When
					// nothing matches, every record is labelled.
					nameSide[j9] = s1 + "  -  " + s2;
				}
				tr1.Close();
				tw1.Close();

				// When no record matches, the counts are reset. The arrays still hold the last
				// record read, so callers must go by the counts.
				if (k9 == 0)
				{
					kLineSide = 0;
					kPntProf = 0;
					kPntSign = 0;
					kPntSide = 0;
					kPointLine = 0;
				}
			}
		}
		//LoadProfSide

		//LoadBordSide
		public void LoadBordSide(string fBordSide, string sName1, string sName2, out int kLineSide,
						   int[] kSide1, int[] kSide2, double[] xSideLine, double[] ySideLine)
		{
			// Uses the same first-match scan over a simpler record: two names, a count of side
			// lines, then each line's index range and its points. d counts matches.
			int a, b, c, d;
			string s1, s2;
			int k9 = 0;
			kLineSide = 0;

			if (File.Exists(fBordSide) == true)
			{
				d = 0;
				FileStream tr1 = new FileStream(fBordSide, FileMode.Open, FileAccess.Read);
				BinaryReader tw1 = new BinaryReader(tr1);
				k9 = tw1.ReadInt32();
				for (int j9 = 1; j9 <= k9; j9++)
				{
					s1 = tw1.ReadString();
					s2 = tw1.ReadString();
					kLineSide = tw1.ReadInt32();
					if (kLineSide > 0)
						for (int j6 = 1; j6 <= kLineSide; j6++)
						{
							kSide1[j6] = tw1.ReadInt32();
							kSide2[j6] = tw1.ReadInt32();
							a = kSide1[j6];
							b = kSide2[j6];
							for (int j7 = a; j7 <= b; j7++)
							{
								xSideLine[j7] = tw1.ReadDouble();
								ySideLine[j7] = tw1.ReadDouble();
							}
						}
					c = 0;
					if (sName1 == s1 & sName2 == s2)
					{
						c = c + 1;
						d = d + 1;
					}

					if (c == 0 & sName2 == s1 & sName1 == s2)
					{
						c = c + 1;
						d = d + 1;
					}

					if (c > 0) break;
				}
				tr1.Close();
				tw1.Close();

				// When no record matches, kLineSide would otherwise hold the last record's count,
				// so it is reset to 0.
				if (d == 0)
				{
					kLineSide = 0;
				}
			}
		}
		//LoadBordSide

		//KeepProfLayer
		public void KeepProfLayer(string fProfLayer, string sName1, string sName2, ref int kProfLayer,
						   int[] nLab, double[] xLab, double[] yLab, double[] sPoly, ref int[] kPoly1, ref int[] kPoly2, double[] xPol, double[] yPol,
						   int[] kp1, int[] kp2, int[] nc, double[] xc, double[] yc, double[] sc, double[] xw, double[] yw)
		{
			// Same replace-by-name-pair scheme as KeepProfSide. Each record holds two names, a
			// count, and for each item a number, x, y, a value from sPoly, a start index and an
			// end index, followed by the polygon points in that index range.
			int a, b, c, d, e;
			string s1, s2;

			int k9 = 0;

			// When there is no file yet, it is created holding only the new record.
			if (File.Exists(fProfLayer) == false)
			{
				k9 = 1;
				FileStream tr1 = new FileStream(fProfLayer, FileMode.CreateNew);
				BinaryWriter tw1 = new BinaryWriter(tr1);
				tw1.Write(k9);
				for (int j9 = 1; j9 <= k9; j9++)
				{
					tw1.Write(sName1);
					tw1.Write(sName2);
					tw1.Write(kProfLayer);
					// The loop has no guard for a zero count; with a count of 0 or less the loop
					// body simply does not run.
					for (int j6 = 1; j6 <= kProfLayer; j6++)
					{
						tw1.Write(nLab[j6]);
						tw1.Write(xLab[j6]);
						tw1.Write(yLab[j6]);
						tw1.Write(sPoly[j6]);
						tw1.Write(kPoly1[j6]);
						tw1.Write(kPoly2[j6]);
						a = kPoly1[j6];
						b = kPoly2[j6];
						for (int j7 = a; j7 <= b; j7++)
						{
							tw1.Write(xPol[j7]);
							tw1.Write(yPol[j7]);
						}
					}
				}
				tr1.Close();
				tw1.Close();

				return;
			}

			if (File.Exists(fProfLayer) == true)
			{
				c = 0;
				e = 0;
				FileStream tr1 = new FileStream(fProfLayer, FileMode.Open, FileAccess.Read);
				BinaryReader tw1 = new BinaryReader(tr1);
				// The fileAdd path is the scratch file here as well, cleared before each rebuild.
				if (File.Exists(fileAdd) == true)
				{
					File.Delete(fileAdd);
				}
				FileStream tr2 = new FileStream(fileAdd, FileMode.CreateNew);
				BinaryWriter tw2 = new BinaryWriter(tr2);

				try
				{
					k9 = tw1.ReadInt32();
					for (int j9 = 1; j9 <= k9; j9++)
					{
						s1 = tw1.ReadString();
						s2 = tw1.ReadString();
						// Stored records pass through the caller's nc, xc, yc, sc, kp1, kp2, xw
						// and yw. These are not resized, so they must fit every stored record.
						d = tw1.ReadInt32();
						for (int j6 = 1; j6 <= d; j6++)
						{
							nc[j6] = tw1.ReadInt32();
							xc[j6] = tw1.ReadDouble();
							yc[j6] = tw1.ReadDouble();
							sc[j6] = tw1.ReadDouble();
							kp1[j6] = tw1.ReadInt32();
							kp2[j6] = tw1.ReadInt32();
							a = kp1[j6];
							b = kp2[j6];
							for (int j7 = a; j7 <= b; j7++)
							{
								xw[j7] = tw1.ReadDouble();
								yw[j7] = tw1.ReadDouble();
							}
						}
						// Either name order counts as the same record, as in KeepProfSide.
						c = 0;
						if (sName1 == s1 & sName2 == s2) c = c + 1;
						if (c == 0 & sName2 == s1 & sName1 == s2) c = c + 1;

						if (c <= 0)
						{
							e = e + 1;
							tw2.Write(s1);
							tw2.Write(s2);
							tw2.Write(d);
							for (int j7 = 1; j7 <= d; j7++)
							{
								tw2.Write(nc[j7]);
								tw2.Write(xc[j7]);
								tw2.Write(yc[j7]);
								tw2.Write(sc[j7]);
								tw2.Write(kp1[j7]);
								tw2.Write(kp2[j7]);
								a = kp1[j7];
								b = kp2[j7];
								for (int j8 = a; j8 <= b; j8++)
								{
									tw2.Write(xw[j8]);
									tw2.Write(yw[j8]);
								}
							}
						}
					}
					// The new layer record is appended after the kept records.
					e = e + 1;
					tw2.Write(sName1);
					tw2.Write(sName2);
					tw2.Write(kProfLayer);
					for (int j6 = 1; j6 <= kProfLayer; j6++)
					{
						tw2.Write(nLab[j6]);
						tw2.Write(xLab[j6]);
						tw2.Write(yLab[j6]);
						tw2.Write(sPoly[j6]);
						tw2.Write(kPoly1[j6]);
						tw2.Write(kPoly2[j6]);
						a = kPoly1[j6];
						b = kPoly2[j6];
						for (int j7 = a; j7 <= b; j7++)
						{
							tw2.Write(xPol[j7]);
							tw2.Write(yPol[j7]);
						}
					}
				}
				catch (Exception)
				{
					Console.WriteLine("The Read operation failed as expected.");
					return;
				}
				finally
				{
					tr1.Close();
					tw1.Close();
					tr2.Close();
					tw2.Close();
				}

				k9 = e;
				FileStream tr3 = new FileStream(fileAdd, FileMode.Open, FileAccess.Read);
				BinaryReader tw3 = new BinaryReader(tr3);
				if (File.Exists(fProfLayer) == true)
				{
					File.Delete(fProfLayer);
				}
				FileStream tr4 = new FileStream(fProfLayer, FileMode.CreateNew);
				BinaryWriter tw4 = new BinaryWriter(tr4);
				tw4.Write(k9);
				// e and k9 are equal here, so the loop copies exactly the number of records
				// written to the header.
				for (int j9 = 1; j9 <= e; j9++)
				{
					sName1 = tw3.ReadString();
					sName2 = tw3.ReadString();
					kProfLayer = tw3.ReadInt32();
					tw4.Write(sName1);
					tw4.Write(sName2);
					tw4.Write(kProfLayer);
					// The caller's arrays buffer the copy back. The last record copied is the new
					// one, so kProfLayer ends with its count.
					for (int j6 = 1; j6 <= kProfLayer; j6++)
					{
						nLab[j6] = tw3.ReadInt32();
						xLab[j6] = tw3.ReadDouble();
						yLab[j6] = tw3.ReadDouble();
						sPoly[j6] = tw3.ReadDouble();
						kPoly1[j6] = tw3.ReadInt32();
						kPoly2[j6] = tw3.ReadInt32();
						a = kPoly1[j6];
						b = kPoly2[j6];
						for (int j7 = a; j7 <= b; j7++)
						{
							xPol[j7] = tw3.ReadDouble();
							yPol[j7] = tw3.ReadDouble();
						}
						tw4.Write(nLab[j6]);
						tw4.Write(xLab[j6]);
						tw4.Write(yLab[j6]);
						tw4.Write(sPoly[j6]);
						tw4.Write(kPoly1[j6]);
						tw4.Write(kPoly2[j6]);
						a = kPoly1[j6];
						b = kPoly2[j6];
						for (int j7 = a; j7 <= b; j7++)
						{
							tw4.Write(xPol[j7]);
							tw4.Write(yPol[j7]);
						}
					}
				}
				tr3.Close();
				tw3.Close();
				tr4.Close();
				tw4.Close();
			}
		}
		//KeepProfLayer

		//LoadProfLayer
		public void LoadProfLayer(string fProfLayer, string sName1, string sName2, out int kProfLayer,
						   int[] nLab, double[] xLab, double[] yLab, double[] sPoly, int[] kPoly1, int[] kPoly2, double[] xPol, double[] yPol)
		{
			// Reads layer records in order and stops at the first record whose names match in
			// either order, leaving that record in the outputs.
			int a, b, c;
			string s1, s2;

			int k9 = 0;
			kProfLayer = 0;
			s1 = "";
			s2 = "";
			if (File.Exists(fProfLayer) == true)
			{
				c = 0;
				FileStream tr1 = new FileStream(fProfLayer, FileMode.Open, FileAccess.Read);
				BinaryReader tw1 = new BinaryReader(tr1);
				try
				{
					k9 = tw1.ReadInt32();
					for (int j9 = 1; j9 <= k9; j9++)
					{
						s1 = tw1.ReadString();
						s2 = tw1.ReadString();
						kProfLayer = tw1.ReadInt32();

						for (int j6 = 1; j6 <= kProfLayer; j6++)
						{
							nLab[j6] = tw1.ReadInt32();
							xLab[j6] = tw1.ReadDouble();
							yLab[j6] = tw1.ReadDouble();
							sPoly[j6] = tw1.ReadDouble();
							kPoly1[j6] = tw1.ReadInt32();
							kPoly2[j6] = tw1.ReadInt32();
							a = kPoly1[j6];
							b = kPoly2[j6];
							for (int j7 = a; j7 <= b; j7++)
							{
								xPol[j7] = tw1.ReadDouble();
								yPol[j7] = tw1.ReadDouble();
							}
						}
						// The direct order and the swapped order are each checked, and each breaks
						// at once on a match.
						c = 0;
						if (sName1 == s1 & sName2 == s2) c = c + 1;
						if (c > 0) break;

						if (sName2 == s1 & sName1 == s2) c = c + 1;
						if (c > 0) break;
					}
				}
				catch (Exception)
				{
					// c is set above zero only just before a break, so any read failure leaves it
					// at 0 and the result count is cleared below.
					Console.WriteLine("The Read operation failed as expected.");
				}
				finally
				{
					tr1.Close();
					tw1.Close();
				}
				// When nothing matches, or the read fails, kProfLayer is returned as 0 even though
				// the arrays may hold data.
				if (c == 0) kProfLayer = 0;

			}
		}
		//LoadProfLayer

		//PointSymbLoad
		public void PointSymbLoad(string fsymbPnt, out int kSymbPnt, int[] numRec, int[] numUser, int[] heiSymb)
		{
			string txt;
			int p;
			int kod2, k7;
			string desc;
			int hei, kPortal, iM, iC;
			double dx, dy;
			int nn;
			int nCurve = 0;
			txt = "";

			kSymbPnt = 0;
			if (File.Exists(fsymbPnt) == true)
			{
				// Entries have no count; they are read one after another until the end of the
				// file.
				FileStream tr1 = new FileStream(fsymbPnt, FileMode.Open, FileAccess.Read);
				BinaryReader tw1 = new BinaryReader(tr1);
				try
				{
					// BinaryReader.ReadString does not return null, so this loop ends when a read
					// past the end of the stream throws. That exception is caught below and is the
					// normal way loading stops.
					while ((txt = tw1.ReadString()) != null)
					{
						// The entry number is stored as text. Text that is not a number throws a
						// FormatException, which ends loading while keeping the entries already
						// read.
						nn = (int)Convert.ToInt32(txt);
						kod2 = tw1.ReadInt32();
						// In an entry with code 0, the fields are read in this order: a number, a
						// description, dx, dy, an int, a height, then iM groups of (double,
						// double, int) and iC groups of three ints. The groups are read only to
						// move past them.
						if (kod2 == 0)
						{
							p = tw1.ReadInt32();
							desc = tw1.ReadString();
							dx = tw1.ReadDouble();
							dy = tw1.ReadDouble();
							kPortal = tw1.ReadInt32();
							hei = tw1.ReadInt32();
							iM = tw1.ReadInt32();
							if (iM > 0)
								for (int j8 = 1; j8 <= iM; j8++)
								{
									dx = tw1.ReadDouble();
									dy = tw1.ReadDouble();
									nCurve = tw1.ReadInt32();
								}
							iC = tw1.ReadInt32();
							if (iC > 0)
								for (int j8 = 1; j8 <= iC; j8++)
								{
									k7 = tw1.ReadInt32();
									kPortal = tw1.ReadInt32();
									tw1.ReadInt32();
								}
							// Results are stored 1-based. kSymbPnt is both the count and the index
							// of the last entry filled.
							kSymbPnt = kSymbPnt + 1;
							heiSymb[kSymbPnt] = hei;
							numRec[kSymbPnt] = nn;
							numUser[kSymbPnt] = p;
						}
						// In an entry with a positive code, the fields are read in this order: k7,
						// an int, a string, the number, a string, dx, dy, two ints. Here k7, not
						// hei, is stored as the height. A negative code reads nothing more, so the
						// next loop turn reads a string.
						if (kod2 > 0)
						{
							k7 = tw1.ReadInt32();
							tw1.ReadInt32();
							desc = tw1.ReadString();
							p = tw1.ReadInt32();
							desc = tw1.ReadString();
							dx = tw1.ReadDouble();
							dy = tw1.ReadDouble();
							kPortal = tw1.ReadInt32();
							hei = tw1.ReadInt32();
							kSymbPnt = kSymbPnt + 1;
							heiSymb[kSymbPnt] = k7;
							numRec[kSymbPnt] = nn;
							numUser[kSymbPnt] = p;
						}
					}
				}
				catch (Exception)
				{
					Console.WriteLine("The Read operation failed as expected.");
				}
				finally
				{
					tw1.Close();
					tr1.Close();
				}

			}
		}
		//PointSymbLoad

		//PointLoad
		public void PointLoad()
		{
			Cursor.Current = Cursors.WaitCursor;

			// Both counts start at 0, so a missing file leaves them at 0.
			kPntPlus = 0;
			kPntInput = 0;
			if (File.Exists(filePnt) == true)
			{
				FileStream td = new FileStream(filePnt, FileMode.Open, FileAccess.Read);
				BinaryReader tl = new BinaryReader(td);

				try
				{
					// The header is the entry count, followed by the minimum and maximum x, y and
					// z, which are written into the shared bounds fields.
					kPntPlus = tl.ReadInt32();
					xmin = tl.ReadDouble();
					ymin = tl.ReadDouble();
					zmin = tl.ReadDouble();
					xmax = tl.ReadDouble();
					ymax = tl.ReadDouble();
					zmax = tl.ReadDouble();
					// The loop bound is inclusive and starts at 0, so it reads count + 1 entries.
					// For example, kPntPlus = 10 fills indices 0 through 10.
					for (int i = 0; i <= kPntPlus; i++)
					{
						namePnt[i] = tl.ReadString();
						PointX[i] = tl.ReadDouble();
						PointY[i] = tl.ReadDouble();
						PointZ[i] = tl.ReadDouble();
						nCode1[i] = tl.ReadInt32();
						nCode2[i] = tl.ReadInt32();
					}
					// After the entries comes one more int, which is read into kPntInput.
					kPntInput = tl.ReadInt32();
				}
				catch (Exception)
				{
					Console.WriteLine("The Read operation failed as expected.");
					// A failed read sets both counts to -1, which sets it apart from a missing
					// file, where they stay at 0.
					kPntPlus = -1;
					kPntInput = -1;
				}
				finally
				{
					tl.Close();
					td.Close();
				}
			}
		}
		//PointLoad

		//PointLoadFin
		public void PointLoadFin()
		{
			Cursor.Current = Cursors.WaitCursor;
			FinalPointCount = 0;
			if (File.Exists(fpointFinal) == true)
			{
				FileStream td = new FileStream(fpointFinal, FileMode.Open, FileAccess.Read);
				BinaryReader tl = new BinaryReader(td);

				try
				{
					// The header layout is the same as in PointLoad, but this file has no trailing
					// int after the entries.
					FinalPointCount = tl.ReadInt32();
					xmin = tl.ReadDouble();
					ymin = tl.ReadDouble();
					zmin = tl.ReadDouble();
					xmax = tl.ReadDouble();
					ymax = tl.ReadDouble();
					zmax = tl.ReadDouble();
					// As in PointLoad, count + 1 entries are read, starting at index 0.
					for (int i = 0; i <= FinalPointCount; i++)
					{
						namePntFin[i] = tl.ReadString();
						FinalPointX[i] = tl.ReadDouble();
						FinalPointY[i] = tl.ReadDouble();
						FinalPointZ[i] = tl.ReadDouble();
						nCode1Fin[i] = tl.ReadInt32();
						nCode2Fin[i] = tl.ReadInt32();
					}
				}
				catch (Exception)
				{
					// After a failure, FinalPointCount keeps the header value, and the arrays may
					// be only partly filled.
					Console.WriteLine("The Read operation failed as expected.");
				}
				finally
				{
					tl.Close();
					td.Close();
				}
			}
		}
		//PointLoadFin

		//InscriptionFin
		public void InscriptionFin(int iParam)
		{
			// iParam 1 loads from the file if it exists. This overwrites FinalPointCount, the same
			// count PointLoadFin sets, so the inscription arrays are indexed over the same range
			// as the final points.
			if ((iParam == 1) & File.Exists(fInscrFin) == true)
			{
				FileStream tr1 = new FileStream(fInscrFin, FileMode.Open, FileAccess.Read);
				BinaryReader tw1 = new BinaryReader(tr1);
				try
				{
					FinalPointCount = tw1.ReadInt32();
					// A count of 0 means no entries are read, not even index 0, whereas
					// PointLoadFin reads index 0 even when the count is 0.
					if (FinalPointCount > 0)
						for (int jj = 0; jj <= FinalPointCount; jj++)
						{
							xPntInscr[jj] = tw1.ReadDouble();
							yPntInscr[jj] = tw1.ReadDouble();
							InscriptionHorVerFlags[jj] = tw1.ReadInt32();
						}
				}
				catch (Exception)
				{
					Console.WriteLine("The Read operation failed as expected.");
				}
				finally
				{
					tw1.Close();
					tr1.Close();
				}
			}

			// iParam 2 rewrites the file from the current arrays; any other iParam value does
			// nothing.
			if (iParam == 2)
			{
				if (File.Exists(fInscrFin) == true)
				{
					File.Delete(fInscrFin);
				}
				FileStream tr1 = new FileStream(fInscrFin, FileMode.CreateNew);
				BinaryWriter tw1 = new BinaryWriter(tr1);
				// The layout mirrors the loader above: the count, then (x, y, flag) for indices 0
				// through the count, with no entries at all when the count is 0.
				tw1.Write(FinalPointCount);
				if (FinalPointCount > 0)
					for (int jj = 0; jj <= FinalPointCount; jj++)
					{
						tw1.Write(xPntInscr[jj]);
						tw1.Write(yPntInscr[jj]);
						tw1.Write(InscriptionHorVerFlags[jj]);
					}
				tw1.Close();
				tr1.Close();
			}
		}
		//InscriptionFin
	}
}
