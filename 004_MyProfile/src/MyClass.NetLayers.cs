/*
 * Stores named records in flat binary files through BinaryWriter and reads them back through
 * BinaryReader, in two layouts: short text records (a name, two doubles, an int, a string and a
 * factor), and full records (a name, a list of named points, and a list of labelled polygons whose
 * vertices sit at index ranges in shared coordinate arrays). The methods append a record, scan a
 * file into caller-supplied arrays filled from index 1, or rewrite a file through the scratch file
 * fileAdd, which is deleted and recreated before use. ReadString never returns null, so the while
 * loops that test it for null stop only by an exception at end of stream, or by a break; the catch
 * blocks are their normal exit. Array parameters double as working buffers, so callers see them
 * overwritten.
 */
using System;
using System.IO;

namespace MyProfile
{
	public partial class MyClass
	{
		/// <summary>
		/// Appends one text record to f800Text, or creates the file holding only that record if it
		/// is missing. When the file exists, the record is first parked in fileAdd. The whole file
		/// is then read through, which overwrites the parameter copies, and the parked record is
		/// read back before the append. The second existence check runs its branch only when the
		/// file was missing at entry, since the first branch leaves the file in place.
		/// </summary>
		public void Keep800Text(string f800Text,string fileAdd,string nameNet,double xCur,double yCur,int iText,string sText,double factor)
		{
			if (File.Exists(f800Text))
			{
				if (File.Exists(fileAdd))
				{
					File.Delete(fileAdd);
				}
				// FileMode.CreateNew throws if the file exists, which is why fileAdd is deleted
				// just above.
				FileStream fs_add=new FileStream(fileAdd,FileMode.CreateNew);
				BinaryWriter w_add=new BinaryWriter(fs_add);
				try
				{
					w_add.Write(nameNet);
					w_add.Write(xCur);
					w_add.Write(yCur);
					w_add.Write(iText);
					w_add.Write(sText);
					w_add.Write(factor);
				}
				catch (Exception)
				{
					Console.WriteLine("The Read operation failed as expected.");
				}
				fs_add.Close();
				w_add.Close();
				FileStream fs=new FileStream(f800Text,FileMode.Open,FileAccess.Read);
				BinaryReader r=new BinaryReader(fs);
				try
				{
					// This loop ends only when a read past the last record throws into the catch
					// below. The values read are not used.
					while ((nameNet = r.ReadString()) != null)
					{
						xCur = r.ReadDouble();
						yCur = r.ReadDouble();
						iText = r.ReadInt32();
						sText = r.ReadString();
						factor = r.ReadDouble();
					}
				}
				catch (Exception)
				{
					Console.WriteLine("The Read operation failed as expected.");
				}
				fs.Close();
				r.Close();
				FileStream fs_zap=new FileStream(fileAdd,FileMode.Open,FileAccess.Read);
				BinaryReader r_zap=new BinaryReader(fs_zap);
				try
				{
					// Reloads the parked record, replacing the values the scan left in the
					// parameters.
					nameNet=r_zap.ReadString();
					xCur=r_zap.ReadDouble();
					yCur=r_zap.ReadDouble();
					iText=r_zap.ReadInt32();
					sText=r_zap.ReadString();
					factor=r_zap.ReadDouble();
				}
				catch (Exception)
				{
					Console.WriteLine("The Read operation failed as expected.");
				}  
				finally
				{
					fs_zap.Close();
					r_zap.Close();
				}
				// FileMode.Append writes after all existing records, in the order string, double,
				// double, int, string, double that the readers expect.
				FileStream fs_app=new FileStream(f800Text,FileMode.Append,FileAccess.Write);
				BinaryWriter w_app=new BinaryWriter(fs_app);
				try
				{
					w_app.Write(nameNet);
					w_app.Write(xCur);
					w_app.Write(yCur);
					w_app.Write(iText);
					w_app.Write(sText);
					w_app.Write(factor);
				}
				catch (Exception)
				{
					Console.WriteLine("The Read operation failed as expected.");
				}
				finally
				{
					fs_app.Close();
					w_app.Close();
				}
			}
			if (!File.Exists(f800Text))
			{
				FileStream fs=new FileStream(f800Text,FileMode.CreateNew);
				BinaryWriter w=new BinaryWriter(fs);
				try
				{
					w.Write(nameNet);
					w.Write(xCur);
					w.Write(yCur);
					w.Write(iText);
					w.Write(sText);
					w.Write(factor);
				}
				catch (Exception)
				{
					Console.WriteLine("The Read operation failed as expected.");
				}
				fs.Close();
				w.Close();
			}
		}
		/// <summary>
		/// Collects every text record whose name equals nameNet into xTxt, yTxt, iTxt and sTxt at
		/// indices 1 to kFullText; index 0 is left untouched, so each array needs room for the
		/// match count plus one. kFullText is 0 when the file is missing or nothing matches. With
		/// iParam above zero, the stored x is the file's x times the record's factor (2.5 with
		/// factor 4 gives 10); y is never scaled.
		/// </summary>
		public void Load800Text(string f800Text,string nameNet,out int kFullText,double[] xTxt,double[] yTxt,int[] iTxt,string[] sTxt,int iParam)
		{
			string str="";
			string sText="";
			int iText; 
			double xCur,yCur,factor;
			kFullText=0;
			if (File.Exists(f800Text))
			{
				FileStream fs=new FileStream(f800Text,FileMode.Open,FileAccess.Read);
				BinaryReader r=new BinaryReader(fs);
				try
				{
					while ((str = r.ReadString()) != null)
					{
						xCur = r.ReadDouble();
						yCur = r.ReadDouble();
						iText = r.ReadInt32();
						sText = r.ReadString();
						factor = r.ReadDouble();
						if (str == nameNet)
						{
							// Incremented before use, so the first match lands at index 1.
							kFullText = kFullText+1;
							xTxt[kFullText] = xCur;
							if (iParam > 0)
							{
								xTxt[kFullText] = xCur*factor;
							}
							yTxt[kFullText] = yCur;
							iTxt[kFullText] = iText;
							sTxt[kFullText] = sText;
						}
					}
				}
				catch (Exception)
				{
					Console.WriteLine("The Read operation failed as expected.");
				}
				fs.Close();
				r.Close();
			}
		}
		/// <summary>
		/// Removes the last item record named nameNet from f800Item. An item record is a name, an
		/// int, three doubles and three ints, the last being the count kLen. It is followed by kLen
		/// int triples that pass through ixSqu, iySqu and nColItem at indices 1 to kLen, so those
		/// arrays are overwritten. The first pass copies every record to fileAdd and notes the
		/// 1-based position of the match. The second pass rebuilds f800Item from that copy and
		/// skips that position.
		/// </summary>
		public void Item800Del(string f800Item,string fileAdd,string nameNet,int[] ixSqu,int[] iySqu,int[] nColItem)
		{
			string str="";
			int nLineSqu,nColSqu,kSqu,kLen;
			double xMin,xMax,yMin;
			int nCol=0,nRec=0;
			if (!File.Exists(f800Item))
			{
				return;
			}
			if (File.Exists(fileAdd))
			{
				File.Delete(fileAdd);
			}
			FileStream fs_add=new FileStream(fileAdd,FileMode.CreateNew);
			BinaryWriter w_add=new BinaryWriter(fs_add);
			FileStream fs=new FileStream(f800Item,FileMode.Open,FileAccess.Read);
			BinaryReader r=new BinaryReader(fs);         
			try
			{
				while ((str=r.ReadString())!=null)
				{
					// nRec counts the records read so far, and nCol keeps the last matching
					// position: with names A, B, A and nameNet A it ends at 3, and only the third
					// record is dropped.
					nRec++;
					nLineSqu = r.ReadInt32();
					xMin = r.ReadDouble();
					xMax = r.ReadDouble();
					yMin = r.ReadDouble();                
					nColSqu = r.ReadInt32();                 
					kSqu = r.ReadInt32();                 
					kLen = r.ReadInt32();                 
					if (kLen > 0)
					{
						for (int i=1;i<=kLen;i++)              
						{
							ixSqu[i] = r.ReadInt32();
							iySqu[i] = r.ReadInt32();
							nColItem[i] = r.ReadInt32();                 
						}
					}
					w_add.Write(str);
					w_add.Write(nLineSqu);
					w_add.Write(xMin);
					w_add.Write(xMax);
					w_add.Write(yMin);              
					w_add.Write(nColSqu);                
					w_add.Write(kSqu);                
					w_add.Write(kLen);                
					if (kLen > 0)
					{
						for (int i=1;i<=kLen;i++)
						{
							w_add.Write(ixSqu[i]);
							w_add.Write(iySqu[i]);
							w_add.Write(nColItem[i]);
						}
					}

					if (str == nameNet)
					{
						nCol = nRec;
					}
				}
			}
			catch (EndOfStreamException)
			{
				// Reaching the end of the stream is the normal exit and keeps the match position
				// found.
				Console.WriteLine("The Read operation failed as expected.");
			}
			catch (Exception)
			{
				Console.WriteLine("The Read operation failed as expected.");
				// Any other read failure clears the match, so the original file is left unchanged.
				nCol = 0;
			}
			finally
			{
				fs.Close();
				r.Close();
				fs_add.Close();
				w_add.Close();
			}
			// No match: f800Item is not touched, and fileAdd holds a full copy of it.
			if (nCol == 0)
			{
				return;
			}
			if (File.Exists(f800Item))
			{
				File.Delete(f800Item);
			}
			// The match was the only record, so the file stays deleted instead of being recreated
			// empty.
			if (nRec == 1)
			{
				return;
			}
			// Restarts the count so that positions in the copy line up with those found in the
			// first pass.
			nRec = 0;
			FileStream fs_big=new FileStream(f800Item,FileMode.CreateNew);
			BinaryWriter w_big=new BinaryWriter(fs_big);
			FileStream fs_zap=new FileStream(fileAdd,FileMode.Open,FileAccess.Read);
			BinaryReader r_zap=new BinaryReader(fs_zap);
			try
			{
				while ((str=r_zap.ReadString())!=null)
				{
					nRec++;
					nLineSqu = r_zap.ReadInt32();
					xMin = r_zap.ReadDouble();
					xMax = r_zap.ReadDouble();
					yMin = r_zap.ReadDouble();                
					nColSqu = r_zap.ReadInt32();               
					kSqu = r_zap.ReadInt32();
					kLen = r_zap.ReadInt32();                 
					if (kLen > 0)
					{
						for (int i=1;i<=kLen;i++)               
						{
							ixSqu[i] = r_zap.ReadInt32();
							iySqu[i] = r_zap.ReadInt32();
							nColItem[i] = r_zap.ReadInt32();                 
						}
					}

					if (nRec != nCol)
					{
						w_big.Write(str);
						w_big.Write(nLineSqu);
						w_big.Write(xMin);
						w_big.Write(xMax);
						w_big.Write(yMin);              
						w_big.Write(nColSqu);                
						w_big.Write(kSqu);                
						w_big.Write(kLen);                
						if (kLen > 0)
						{
							for (int i=1;i<=kLen;i++)
							{
								w_big.Write(ixSqu[i]);
								w_big.Write(iySqu[i]);
								w_big.Write(nColItem[i]);
							}
						}
					}
				}
			}
			catch (Exception)
			{
				Console.WriteLine("The Read operation failed as expected.");
			}
			finally
			{
				fs_zap.Close();
				r_zap.Close();
				fs_big.Close();
				w_big.Close();
			}
		}
		/// <summary>
		/// Removes the last text record named nameNet from f800Text, in the same two passes as
		/// Item800Del: copy all records to fileAdd while noting the 1-based position of the last
		/// match, then rebuild f800Text from the copy without that position. Here every exception
		/// only prints a message, so if the first pass fails partway, any match seen before the
		/// failure is still removed.
		/// </summary>
		public void Text800Del(string f800Text,string fileAdd,string nameNet)
		{
			string str="";
			string sText="";
			int iText;
			double xCur,yCur,factor;
			int nCol=0,nRec=0;
			if (!File.Exists(f800Text))
			{
				return;
			}
			if (File.Exists(fileAdd))
			{
				File.Delete(fileAdd);
			}
			FileStream fs_add=new FileStream(fileAdd,FileMode.CreateNew);
			BinaryWriter w_add=new BinaryWriter(fs_add);
			FileStream fs=new FileStream(f800Text,FileMode.Open,FileAccess.Read);
			BinaryReader r=new BinaryReader(fs);
			try
			{
				while ((str=r.ReadString())!=null)
				{
					nRec++;
					xCur = r.ReadDouble();
					yCur = r.ReadDouble();
					iText = r.ReadInt32();
					sText = r.ReadString();
					factor = r.ReadDouble();
					w_add.Write(str);
					w_add.Write(xCur);
					w_add.Write(yCur);
					w_add.Write(iText);
					w_add.Write(sText);
					w_add.Write(factor);
					if (str == nameNet)
					{
						nCol = nRec;
					}
				}
			}
			catch (Exception)
			{
				Console.WriteLine("The Read operation failed as expected.");
			}
			fs.Close();
			r.Close();
			fs_add.Close();
			w_add.Close();
			// Nothing matched, so f800Text is not touched.
			if (nCol == 0)
			{
				return;
			}
			if (File.Exists(f800Text))
			{
				File.Delete(f800Text);
			}
			// The matching record was the only one, so the file is left deleted.
			if (nRec == 1)
			{
				return;
			}
			nRec = 0;
			FileStream fs_zap=new FileStream(fileAdd,FileMode.Open,FileAccess.Read);
			BinaryReader r_zap=new BinaryReader(fs_zap);
			FileStream fs_big=new FileStream(f800Text,FileMode.CreateNew);
			BinaryWriter w_big=new BinaryWriter(fs_big);
			try
			{
				while ((str=r_zap.ReadString())!=null)
				{
					nRec++;
					xCur = r_zap.ReadDouble();
					yCur = r_zap.ReadDouble();
					iText = r_zap.ReadInt32();
					sText = r_zap.ReadString();
					factor = r_zap.ReadDouble();
					if (nRec != nCol)
					{
						w_big.Write(str);
						w_big.Write(xCur);
						w_big.Write(yCur);
						w_big.Write(iText);
						w_big.Write(sText);
						w_big.Write(factor);
					}
				}
			}
			catch (Exception)
			{
				Console.WriteLine("The Read operation failed as expected.");
			}
			finally
			{
				fs_zap.Close();
				r_zap.Close();
				fs_big.Close();
				w_big.Close();
			}
		}
		
		/// <summary>
		/// Reads full records. Each is a name, then a point count followed by that many (string,
		/// double, double) points, then a polygon count. Each polygon holds an int label, two
		/// doubles, its first and last vertex index, and one (double, double) pair for each index
		/// from first to last. Points and polygons go to indices from 1, and vertices go to xPol
		/// and yPol at the record's own indices, so the arrays must cover the largest index in the
		/// file. Each record overwrites the arrays.
		/// </summary>
		public void Load800Full(int iParam,string f800Full,string datName,ref int kPntProf,string[] nameProf,double[] xPntProf,double[] yPntProf,ref int kPoly,int[] nLab,double[] xLab,double[] yLab,int[] kPol1,int[] kPol2,double[] xPol,double[] yPol,out int kRec,string[] nameRec)
		{
			string dat="";
			int k1,k2;
			kRec=0;
			// Mode 1 lists every record name in nameRec[1..kRec] and leaves the last record's data
			// in the arrays.
			if (iParam==1)
			{
				if (File.Exists(f800Full))
				{
					FileStream fs=new FileStream(f800Full,FileMode.Open,FileAccess.Read);
					BinaryReader r=new BinaryReader(fs);         
					try
					{
						while ((dat=r.ReadString())!=null)
						{
							kRec=kRec+1;
							nameRec[kRec]=dat;
							kPntProf=r.ReadInt32();                
							if (kPntProf > 0)
							{
								for (int i=1;i<=kPntProf;i++)              
								{
									nameProf[i]=r.ReadString();
									xPntProf[i] = r.ReadDouble();
									yPntProf[i] = r.ReadDouble();
								}
							}

							kPoly=r.ReadInt32();                
							if (kPoly > 0)
							{
								for (int i=1;i<=kPoly;i++)              
								{
									nLab[i]=r.ReadInt32();
									xLab[i] = r.ReadDouble();
									yLab[i] = r.ReadDouble();                
									kPol1[i]=r.ReadInt32();
									kPol2[i]=r.ReadInt32();
									k1=kPol1[i];
									k2=kPol2[i];
									// When the last index is below the first, no vertices are read
									// for that polygon.
									for (int k=k1;k<=k2;k++)
									{
										xPol[k] = r.ReadDouble();
										yPol[k] = r.ReadDouble();
									}
								}
							}
						}
					}
					catch (Exception)
					{
						Console.WriteLine("The Read operation failed as expected.");
					}
					fs.Close();
					r.Close();
				}
			}
			// Mode 2 stops at the first record named datName, whose data then stays in the arrays.
			// If no record matches, the last record's data stays, and kRec remains 0 in either
			// case.
			if (iParam==2)
			{
				// Reset so that a missing file reports no polygons; kPntProf keeps the caller's
				// value in that case.
				kPoly=0;
				if (File.Exists(f800Full))
				{
					FileStream fs=new FileStream(f800Full,FileMode.Open,FileAccess.Read);
					BinaryReader r=new BinaryReader(fs);         
					try
					{
						while ((dat=r.ReadString())!=null)
						{
							kPntProf=r.ReadInt32();                
							if (kPntProf > 0)
							{
								for (int i=1;i<=kPntProf;i++)              
								{
									nameProf[i]=r.ReadString();
									xPntProf[i] = r.ReadDouble();
									yPntProf[i] = r.ReadDouble();
								}
							}

							kPoly=r.ReadInt32();                
							if (kPoly > 0)
							{
								for (int i=1;i<=kPoly;i++)              
								{
									nLab[i]=r.ReadInt32();
									xLab[i] = r.ReadDouble();
									yLab[i] = r.ReadDouble();                
									kPol1[i]=r.ReadInt32();
									kPol2[i]=r.ReadInt32();
									k1=kPol1[i];
									k2=kPol2[i];
									for (int k=k1;k<=k2;k++)
									{
										xPol[k] = r.ReadDouble();
										yPol[k] = r.ReadDouble();
									}
								}
							}
							if (dat == datName)
							{
								break;
							}
						}
					}
					catch (Exception)
					{
						Console.WriteLine("The Read operation failed as expected.");
					}
					fs.Close();
					r.Close();
				}
			}
		}
		/// <summary>
		/// Drops every full record named nameNet from f800Full, adds the passed record, and
		/// rewrites the file. fileAdd gets the new record first, then every other record of
		/// f800Full in order, and nCol counts them. The final pass writes only records whose name
		/// has the form j-j for j from 1 to nCol, ordered by j. For example, with nCol 3 and names
		/// 2-2, 1-1 and X, the file becomes 1-1 then 2-2, and X is not written.
		/// </summary>
		public void Edit800Full(string f800Full,string fileAdd,string nameNet,int kPntProf,string[] nameProf,double[] xPntProf,double[] yPntProf,int kPoly,int[] nLab,double[] xLab,double[] yLab,int[] kPol1,int[] kPol2,double[] xPol,double[] yPol)
		{
			string str="";
			int k1,k2,nCol=0;
			if (File.Exists(fileAdd))
			{
				File.Delete(fileAdd);
			}
			FileStream fs=new FileStream(fileAdd,FileMode.CreateNew);
			BinaryWriter w=new BinaryWriter(fs);
			try
			{
				// The new record counts as entry 1 of fileAdd.
				nCol++;
				w.Write(nameNet);
				w.Write(kPntProf);                
				if (kPntProf > 0)
				{  
					for (int i=1;i<=kPntProf;i++)              
					{
						w.Write(nameProf[i]);
						w.Write(xPntProf[i]);
						w.Write(yPntProf[i]);                    
					}
				}
				w.Write(kPoly);                
				if (kPoly > 0)
				{                 
					for (int i=1;i<=kPoly;i++)              
					{
						w.Write(nLab[i]);
						w.Write(xLab[i]);
						w.Write(yLab[i]);                  
						w.Write(kPol1[i]);
						w.Write(kPol2[i]); 
						k1=kPol1[i];
						k2=kPol2[i];
						for (int k=k1;k<=k2;k++)
						{
							w.Write(xPol[k]);
							w.Write(yPol[k]);
						}
					}
				}
				// If f800Full cannot be opened, the outer catch takes the exception, and fileAdd
				// then holds only the new record.
				FileStream fs_big=new FileStream(f800Full,FileMode.Open,FileAccess.Read);
				BinaryReader r_big=new BinaryReader(fs_big);        
				try
				{
					while ((str=r_big.ReadString())!=null)
					{
						kPntProf=r_big.ReadInt32();                
						if (kPntProf > 0)
						{
							for (int i=1;i<=kPntProf;i++)              
							{
								nameProf[i]=r_big.ReadString();
								xPntProf[i] = r_big.ReadDouble();
								yPntProf[i] = r_big.ReadDouble();
							}
						}
						kPoly=r_big.ReadInt32();                
						if (kPoly > 0)
						{
							for (int i=1;i<=kPoly;i++)              
							{
								nLab[i]=r_big.ReadInt32();
								xLab[i] = r_big.ReadDouble();
								yLab[i] = r_big.ReadDouble();                
								kPol1[i]=r_big.ReadInt32();
								kPol2[i]=r_big.ReadInt32();
								k1=kPol1[i];
								k2=kPol2[i];
								for (int k=k1;k<=k2;k++)
								{
									xPol[k] = r_big.ReadDouble();
									yPol[k] = r_big.ReadDouble();
								}
							}
						}
						// Stored versions named nameNet are skipped here, so they are neither
						// copied nor counted.
						if (nameNet == str)
						{
		                       continue;
						}
						nCol++;
						w.Write(str);
						w.Write(kPntProf);                
						if (kPntProf > 0)
						{  
							for (int i=1;i<=kPntProf;i++)              
							{
								w.Write(nameProf[i]);
								w.Write(xPntProf[i]);
								w.Write(yPntProf[i]);                    
							}
						}
						w.Write(kPoly);                
						if (kPoly > 0)
						{                 
							for (int i=1;i<=kPoly;i++)              
							{
								w.Write(nLab[i]);
								w.Write(xLab[i]);
								w.Write(yLab[i]);                  
								w.Write(kPol1[i]);
								w.Write(kPol2[i]); 
								k1=kPol1[i];
								k2=kPol2[i];
								for (int k=k1;k<=k2;k++)
								{
									w.Write(xPol[k]);
									w.Write(yPol[k]);
								}
							}
						}
					}
				}
				catch (Exception)
				{
					Console.WriteLine("The Read operation failed as expected.");
				}
				fs_big.Close();
				r_big.Close();
			}
			catch (Exception)
			{
				Console.WriteLine("The Read operation failed as expected.");
			}
			fs.Close();
			w.Close();
			// Deleted first because FileMode.CreateNew below throws if the file still exists.
			if (File.Exists(f800Full))
			{
				File.Delete(f800Full);              
			}
			FileStream fs_app=new FileStream(f800Full,FileMode.CreateNew);
			BinaryWriter w_app=new BinaryWriter(fs_app);
			for (int j=1;j<=nCol;j++)
			{
				// Builds the name this pass looks for; j = 3 gives 3-3.
				str=string.Format("{0}",j)+"-"+string.Format("{0}",j);

				// fileAdd is reopened for each j and read for exactly nCol records, so it is read
				// nCol times in all.
				FileStream fs_zap=new FileStream(fileAdd,FileMode.Open,FileAccess.Read);
				BinaryReader r_zap=new BinaryReader(fs_zap);
				try
				{
					for (int i=1;i<=nCol;i++)
					{
						nameNet=r_zap.ReadString();
						kPntProf=r_zap.ReadInt32();                
						if (kPntProf > 0)
						{
							for (int ii=1;ii<=kPntProf;ii++)              
							{
								nameProf[ii]=r_zap.ReadString();
								xPntProf[ii] = r_zap.ReadDouble();
								yPntProf[ii] = r_zap.ReadDouble();
							}
						}
						kPoly=r_zap.ReadInt32();                
						if (kPoly > 0)
						{
							for (int ii=1;ii<=kPoly;ii++)              
							{
								nLab[ii]=r_zap.ReadInt32();
								xLab[ii] = r_zap.ReadDouble();
								yLab[ii] = r_zap.ReadDouble();                
								kPol1[ii]=r_zap.ReadInt32();
								kPol2[ii]=r_zap.ReadInt32();
								k1=kPol1[ii];
								k2=kPol2[ii];
								for (int k=k1;k<=k2;k++)
								{
									xPol[k] = r_zap.ReadDouble();
									yPol[k] = r_zap.ReadDouble();
								}
							}
						}
						// Only a record whose name equals this pass's j-j string is written.
						// Several records with the same such name keep their fileAdd order. The
						// arrays are left holding the last record read.
						if (str == nameNet)
						{
							w_app.Write(nameNet);
							w_app.Write(kPntProf);                
							if (kPntProf > 0)
							{  
								for (int ii=1;ii<=kPntProf;ii++)              
								{
									w_app.Write(nameProf[ii]);
									w_app.Write(xPntProf[ii]);
									w_app.Write(yPntProf[ii]);                    
								}
							}
							w_app.Write(kPoly);                
							if (kPoly > 0)
							{                 
								for (int ii=1;ii<=kPoly;ii++)              
								{
									w_app.Write(nLab[ii]);
									w_app.Write(xLab[ii]);
									w_app.Write(yLab[ii]);                  
									w_app.Write(kPol1[ii]);
									w_app.Write(kPol2[ii]); 
									k1=kPol1[ii];
									k2=kPol2[ii];
									for (int k=k1;k<=k2;k++)
									{
										w_app.Write(xPol[k]);
										w_app.Write(yPol[k]);
									}
								}
							}
						}
					}
				}
				catch (Exception)
				{
					Console.WriteLine("The Read operation failed as expected.");
				}
				fs_zap.Close();
				r_zap.Close();
			}
			fs_app.Close();
			w_app.Close();
		}
		/// <summary>
		/// Appends one full record to f800Full, or creates the file holding only that record if it
		/// is missing, in the layout Load800Full reads. As in Keep800Text, the record is parked in
		/// fileAdd before the file is read through. This matters more here: the scan uses the
		/// caller's arrays as buffers, and reading the parked copy back puts the passed values into
		/// them again before the append.
		/// </summary>
		public void Keep800Full(string f800Full,string fileAdd,string nameNet,int kPntProf,string[] nameProf,double[] xPntProf,double[] yPntProf,int kPoly,int[] nLab,double[] xLab,double[] yLab,int[] kPol1,int[] kPol2,double[] xPol,double[] yPol)
		{
			int k1,k2;
			if (File.Exists(f800Full))
			{
				if (File.Exists(fileAdd))
				{
					File.Delete(fileAdd);
				}
				FileStream fs_ntt=new FileStream(fileAdd,FileMode.CreateNew);
				BinaryWriter w_ntt=new BinaryWriter(fs_ntt);
				try
				{
					w_ntt.Write(nameNet);
					w_ntt.Write(kPntProf);                
					if (kPntProf > 0)
					{
						for (int i=1;i<=kPntProf;i++)              
						{
							w_ntt.Write(nameProf[i]);
							w_ntt.Write(xPntProf[i]);
							w_ntt.Write(yPntProf[i]);                    
						}
					}
					w_ntt.Write(kPoly);                
					if (kPoly > 0)
					{                 
						for (int i=1;i<=kPoly;i++)              
						{
							w_ntt.Write(nLab[i]);
							w_ntt.Write(xLab[i]);
							w_ntt.Write(yLab[i]);                  
							w_ntt.Write(kPol1[i]);
							w_ntt.Write(kPol2[i]); 
							k1=kPol1[i];
							k2=kPol2[i];
							for (int k=k1;k<=k2;k++)
							{
								w_ntt.Write(xPol[k]);
								w_ntt.Write(yPol[k]);
							}
						}
					}
				}
				catch (Exception)
				{
					Console.WriteLine("The Read operation failed as expected.");
				}
				fs_ntt.Close();
				w_ntt.Close();
				FileStream fs=new FileStream(f800Full,FileMode.Open,FileAccess.Read);
				BinaryReader r=new BinaryReader(fs);         
				try
				{
					// Runs to the end of f800Full only to pass over it; each record read replaces
					// the array contents.
					while ((nameNet=r.ReadString())!=null)
					{
						kPntProf=r.ReadInt32();                
						if (kPntProf > 0)
						{
							for (int i=1;i<=kPntProf;i++)              
							{
								nameProf[i]=r.ReadString();
								xPntProf[i] = r.ReadDouble();
								yPntProf[i] = r.ReadDouble();
							}
						}
						kPoly=r.ReadInt32();                
						if (kPoly > 0)
						{
							for (int i=1;i<=kPoly;i++)              
							{
								nLab[i]=r.ReadInt32();
								xLab[i] = r.ReadDouble();
								yLab[i] = r.ReadDouble();                
								kPol1[i]=r.ReadInt32();
								kPol2[i]=r.ReadInt32();
								k1=kPol1[i];
								k2=kPol2[i];
								for (int k=k1;k<=k2;k++)
								{
									xPol[k] = r.ReadDouble();
									yPol[k] = r.ReadDouble();
								}
							}
						}
					}             
				}
				catch (Exception)
				{
					Console.WriteLine("The Read operation failed as expected.");
				}
				fs.Close();
				r.Close();
				// Restores the passed record, both for the append below and in the caller's
				// arrays.
				FileStream fs_zap=new FileStream(fileAdd,FileMode.Open,FileAccess.Read);
				BinaryReader r_zap=new BinaryReader(fs_zap);
				try
				{
					nameNet=r_zap.ReadString();
					kPntProf=r_zap.ReadInt32();                
					if (kPntProf > 0)
					{
						for (int i=1;i<=kPntProf;i++)              
						{
							nameProf[i]=r_zap.ReadString();
							xPntProf[i] = r_zap.ReadDouble();
							yPntProf[i] = r_zap.ReadDouble();
						}
					}
					kPoly=r_zap.ReadInt32();                
					if (kPoly > 0)
					{
						for (int i=1;i<=kPoly;i++)              
						{
							nLab[i]=r_zap.ReadInt32();
							xLab[i] = r_zap.ReadDouble();
							yLab[i] = r_zap.ReadDouble();                
							kPol1[i]=r_zap.ReadInt32();
							kPol2[i]=r_zap.ReadInt32();
							k1=kPol1[i];
							k2=kPol2[i];
							for (int k=k1;k<=k2;k++)
							{
								xPol[k] = r_zap.ReadDouble();
								yPol[k] = r_zap.ReadDouble();
							}
						}
					}
				}
				catch (Exception)
				{
					Console.WriteLine("The Read operation failed as expected.");
				}   
				finally
				{ 
					fs_zap.Close();
					r_zap.Close();
				}
				FileStream fs_app=new FileStream(f800Full,FileMode.Append,FileAccess.Write);
				BinaryWriter w_app=new BinaryWriter(fs_app);
				try
				{
					w_app.Write(nameNet);
					w_app.Write(kPntProf);                
					if (kPntProf > 0)
					{  
						for (int i=1;i<=kPntProf;i++)              
						{
							w_app.Write(nameProf[i]);
							w_app.Write(xPntProf[i]);
							w_app.Write(yPntProf[i]);                    
						}
					}
					w_app.Write(kPoly);                
					if (kPoly > 0)
					{                 
						for (int i=1;i<=kPoly;i++)              
						{
							w_app.Write(nLab[i]);
							w_app.Write(xLab[i]);
							w_app.Write(yLab[i]);                  
							w_app.Write(kPol1[i]);
							w_app.Write(kPol2[i]); 
							k1=kPol1[i];
							k2=kPol2[i];
							for (int k=k1;k<=k2;k++)
							{
								w_app.Write(xPol[k]);
								w_app.Write(yPol[k]);
							}
						}
					}
				}
				catch (Exception)
				{
					Console.WriteLine("The Read operation failed as expected.");
				}
				fs_app.Close();
				w_app.Close();
			}
			// True only when the file was missing at entry; the record then becomes the file's
			// only content.
			if (!File.Exists(f800Full))
			{
				FileStream fs=new FileStream(f800Full,FileMode.CreateNew);
				BinaryWriter w=new BinaryWriter(fs);
				try
				{
					w.Write(nameNet);
					w.Write(kPntProf);                
					if (kPntProf > 0)
					{  
						for (int i=1;i<=kPntProf;i++)              
						{
							w.Write(nameProf[i]);
							w.Write(xPntProf[i]);
							w.Write(yPntProf[i]);                    
						}
					}
					w.Write(kPoly);                
					if (kPoly > 0)
					{                 
						for (int i=1;i<=kPoly;i++)              
						{
							w.Write(nLab[i]);
							w.Write(xLab[i]);
							w.Write(yLab[i]);                  
							w.Write(kPol1[i]);
							w.Write(kPol2[i]); 
							k1=kPol1[i];
							k2=kPol2[i];
							for (int k=k1;k<=k2;k++)
							{
								w.Write(xPol[k]);
								w.Write(yPol[k]);
							}
						}
					}
				}
				catch (Exception)
				{
					Console.WriteLine("The Read operation failed as expected.");
				}
				fs.Close();
				w.Close();
			}
		}
	}
}
