/*
 * Keeps binary working files of item records, text entries, spot heights, point sets, polygons and
 * nodes, and moves data between those files and the shared arrays and counters of the partial
 * class. Record lists are edited by copying. The item and text methods stream records into a
 * scratch file, then rebuild the target from that copy with a new count, so the count header must
 * always match the records that follow it. Loaders and writers use the same layouts, so a format
 * change has to be made on both sides. FilesRemove clears intermediate files in nested groups.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace MyProfile
{
	public partial class MyClass
	{
		/// <summary>
		/// Appends one record to the count-prefixed file fProfItem. A record is numItem, xCur,
		/// yCur, ixItem, iyItem and kPixes, then kPixes triples from ixSqu, iySqu and nColItem
		/// starting at index 1, so those arrays must be longer than kPixes. If the file exists, the
		/// old records plus the new one go to the scratch file fileAdd and are copied back under
		/// count + 1. If it does not exist, a new file with count 1 is written. ipx, ipy and ipc
		/// serve only as read buffers.
		/// </summary>
		public void KeepFullItem(string fProfItem, int numItem, double xCur, double yCur, int ixItem, int iyItem, int kPixes,
								int[] ixSqu, int[] iySqu, int[] nColItem, int[] ipx, int[] ipy, int[] ipc)
		{
			// Stays 0 when fProfItem is missing, which skips the copy-back step and sends control
			// to the block that creates a new file.
			int kRepeat = 0;
			if (File.Exists(fProfItem))
			{
				int nomPix, ixPix, iyPix, npci;
				double xpc, ypc;
				FileStream fsReadTmp = new FileStream(fProfItem, FileMode.Open, FileAccess.Read);
				BinaryReader brReadTmp = new BinaryReader(fsReadTmp);
				FileStream fsWriteAdd = null;
				BinaryWriter bwWriteAdd = null;
				// This try has no catch: a read error closes the streams in finally and then
				// propagates, before fProfItem is changed.
				try
				{

				if (File.Exists(fileAdd))
				{
					File.Delete(fileAdd);
				}

				// CreateNew throws if the file exists, which is why any old copy is deleted first.
				fsWriteAdd = new FileStream(fileAdd, FileMode.CreateNew);
				bwWriteAdd = new BinaryWriter(fsWriteAdd);

				// Header count of existing records; each one is copied unchanged so the new record
				// lands after them.
				kRepeat = brReadTmp.ReadInt32();
				if (kRepeat > 0)
				{
					for (int i = 1; i <= kRepeat; i++)
					{
						nomPix = brReadTmp.ReadInt32();
						xpc = brReadTmp.ReadDouble();
						ypc = brReadTmp.ReadDouble();
						ixPix = brReadTmp.ReadInt32();
						iyPix = brReadTmp.ReadInt32();
						npci = brReadTmp.ReadInt32();

						if (npci > 0)
						{
							// Triples are stored from index 1, so ipx, ipy and ipc must be longer
							// than the largest npci in the file; a record with npci = 0 has no
							// triples.
							for (int j = 1; j <= npci; j++)
							{
								ipx[j] = brReadTmp.ReadInt32();
								ipy[j] = brReadTmp.ReadInt32();
								ipc[j] = brReadTmp.ReadInt32();
							}

						}
						bwWriteAdd.Write(nomPix);
						bwWriteAdd.Write(xpc);
						bwWriteAdd.Write(ypc);
						bwWriteAdd.Write(ixPix);
						bwWriteAdd.Write(iyPix);
						bwWriteAdd.Write(npci);

						if (npci > 0)
						{
							for (int j = 1; j <= npci; j++)
							{
								bwWriteAdd.Write(ipx[j]);
								bwWriteAdd.Write(ipy[j]);
								bwWriteAdd.Write(ipc[j]);
							}
						}

					}
				}

				// The new record goes last in the same layout, so readers see items in the order
				// they were added.
				bwWriteAdd.Write(numItem);
				bwWriteAdd.Write(xCur);
				bwWriteAdd.Write(yCur);
				bwWriteAdd.Write(ixItem);
				bwWriteAdd.Write(iyItem);
				bwWriteAdd.Write(kPixes);

				if (kPixes > 0)
				{
					for (int i = 1; i <= kPixes; i++)
					{
						bwWriteAdd.Write(ixSqu[i]);
						bwWriteAdd.Write(iySqu[i]);
						bwWriteAdd.Write(nColItem[i]);
					}
				}
				// The count now includes the appended record; e.g. a file holding 3 records gives
				// kRepeat = 4 for the header rewritten below.
				kRepeat += 1;
				}
				finally
				{
					brReadTmp.Close();
					fsReadTmp.Close();
					if (bwWriteAdd != null)
					{
						bwWriteAdd.Close();
					}
					if (fsWriteAdd != null)
					{
						fsWriteAdd.Close();
					}
				}
			}

			// Copy-back step: the original is deleted and rebuilt from fileAdd, with the updated
			// count first and then every record; fileAdd itself is left in place.
			if (kRepeat > 0)
			{
				FileStream fsReadAdd = new FileStream(fileAdd, FileMode.Open, FileAccess.Read);
				BinaryReader brReadAdd = new BinaryReader(fsReadAdd);

				if (File.Exists(fProfItem))
				{
					File.Delete(fProfItem);
				}

				FileStream fs = new FileStream(fProfItem, FileMode.CreateNew);
				BinaryWriter bw = new BinaryWriter(fs);

				try
				{
					bw.Write(kRepeat);

					if (kRepeat > 0)
					{
						// ixSqu, iySqu and nColItem are reused as read buffers, so on return
						// indices 1..kPixes hold the last record, which is the item just appended.
						for (int i = 1; i <= kRepeat; i++)
						{
							numItem = brReadAdd.ReadInt32();
							xCur = brReadAdd.ReadDouble();
							yCur = brReadAdd.ReadDouble();
							ixItem = brReadAdd.ReadInt32();
							iyItem = brReadAdd.ReadInt32();
							kPixes = brReadAdd.ReadInt32();

							if (kPixes > 0)
							{
								for (int j = 1; j <= kPixes; j++)
								{
									ixSqu[j] = brReadAdd.ReadInt32();
									iySqu[j] = brReadAdd.ReadInt32();
									nColItem[j] = brReadAdd.ReadInt32();
								}
							}
							bw.Write(numItem);
							bw.Write(xCur);
							bw.Write(yCur);
							bw.Write(ixItem);
							bw.Write(iyItem);
							bw.Write(kPixes);

							if (kPixes > 0)
							{
								for (int j = 1; j <= kPixes; j++)
								{
									bw.Write(ixSqu[j]);
									bw.Write(iySqu[j]);
									bw.Write(nColItem[j]);
								}
							}
						}
					}

				}
				catch (Exception e)
				{
					// Exceptions from copy-back are written to the console and not rethrown; the
					// finally block closes all four streams.
					Console.WriteLine("The Read operation failed as expected.");
				}
				finally
				{
					brReadAdd.Close();
					fsReadAdd.Close();
					bw.Close();
					fs.Close();
				}
			}

			// The file is still missing here only if fProfItem did not exist at entry, since the
			// copy-back path recreates it; this block writes a one-record file.
			if (!File.Exists(fProfItem))
			{
				FileStream fs2 = new FileStream(fProfItem, FileMode.CreateNew);
				BinaryWriter bw2 = new BinaryWriter(fs2);

				try
				{
					kRepeat = 1;
					bw2.Write(kRepeat);
					bw2.Write(numItem);
					bw2.Write(xCur);
					bw2.Write(yCur);
					bw2.Write(ixItem);
					bw2.Write(iyItem);
					bw2.Write(kPixes);
					if (kPixes > 0)
					{
						for (int i = 1; i <= kPixes; i++)
						{
							bw2.Write(ixSqu[i]);
							bw2.Write(iySqu[i]);
							bw2.Write(nColItem[i]);
						}
					}
				}
				catch (Exception e)
				{
					Console.WriteLine("The Read operation failed as expected.");
				}
				fs2.Close();
				bw2.Close();
			}

		}

		/// <summary>
		/// Removes the last record from fProfItem by copying the first count − 1 records to the
		/// scratch file fileAdd and rebuilding fProfItem from it. This layout differs from
		/// KeepFullItem's: a record with kPixes = 0 carries an extra int and a length-prefixed
		/// string after its count. The final record is never read, so its size does not matter.
		/// When no records remain, or the file is missing, fProfItem is deleted instead.
		/// </summary>
		public void LastItemDelete(string fProfItem, string fileAdd, int[] ixSqu, int[] iySqu, int[] nColItem)
		{
			int kRepeat = 0;
			string fullText = "";
			int numItem, ixItem, iyItem, kPixes;

			int nLabelingExit = 0;
			double xCur, yCur;

			if (File.Exists(fProfItem))
			{
				FileStream fsReadTmp = new FileStream(fProfItem, FileMode.Open, FileAccess.Read);
				BinaryReader brReadTmp = new BinaryReader(fsReadTmp);

				if (File.Exists(fileAdd))
				{
					File.Delete(fileAdd);
				}

				FileStream fsWriteAdd = new FileStream(fileAdd, FileMode.CreateNew);
				BinaryWriter bwWriteAdd = new BinaryWriter(fsWriteAdd);

				kRepeat = brReadTmp.ReadInt32();
				// Decrementing before the loop makes it skip the last record; e.g. a header of 5
				// copies records 1–4 and writes 4 below.
				kRepeat--;
				if (kRepeat > 0)
				{
					for (int i = 1; i <= kRepeat; i++)
					{
						numItem = brReadTmp.ReadInt32();
						xCur = brReadTmp.ReadDouble();
						yCur = brReadTmp.ReadDouble();
						ixItem = brReadTmp.ReadInt32();
						iyItem = brReadTmp.ReadInt32();
						kPixes = brReadTmp.ReadInt32();

						if (kPixes > 0)
						{
							for (int j = 1; j <= kPixes; j++)
							{
								ixSqu[j] = brReadTmp.ReadInt32();
								iySqu[j] = brReadTmp.ReadInt32();
								nColItem[j] = brReadTmp.ReadInt32();
							}
						}

						// Text records (kPixes = 0) have no triples but an extra int and string;
						// both must be read to stay aligned with the next record.
						if (kPixes == 0)
						{
							nLabelingExit = brReadTmp.ReadInt32();
							fullText = brReadTmp.ReadString();
						}

						bwWriteAdd.Write(numItem);
						bwWriteAdd.Write(xCur);
						bwWriteAdd.Write(yCur);
						bwWriteAdd.Write(ixItem);
						bwWriteAdd.Write(iyItem);
						bwWriteAdd.Write(kPixes);

						if (kPixes > 0)
						{
							for (int j = 1; j <= kPixes; j++)
							{
								bwWriteAdd.Write(ixSqu[j]);
								bwWriteAdd.Write(iySqu[j]);
								bwWriteAdd.Write(nColItem[j]);
							}
						}

						if (kPixes == 0)
						{
							bwWriteAdd.Write(nLabelingExit);
							bwWriteAdd.Write(fullText);
						}

					}
				}
				fsReadTmp.Close();
				brReadTmp.Close();
				fsWriteAdd.Close();
				bwWriteAdd.Close();
			}

			// kRepeat is 0 both when the file held one record and when it was absent, and either
			// way no item file remains. A stored count of 0 gives −1, which matches neither branch
			// and leaves fProfItem as it was.
			if (kRepeat == 0)
			{
				if (File.Exists(fProfItem))
				{
					File.Delete(fProfItem);
				}
				return;
			}   // kRepeat = 0

			// Rebuild from the scratch copy with the reduced count; the same kPixes = 0 branch
			// applies when reading it back.
			if (kRepeat > 0)
			{
				FileStream fsReadAdd = new FileStream(fileAdd, FileMode.Open, FileAccess.Read);
				BinaryReader brReadAdd = new BinaryReader(fsReadAdd);

				if (File.Exists(fProfItem))
				{
					File.Delete(fProfItem);
				}

				FileStream fs = new FileStream(fProfItem, FileMode.CreateNew);
				BinaryWriter bw = new BinaryWriter(fs);

				try
				{
					bw.Write(kRepeat);

					if (kRepeat > 0)
					{
						for (int i = 1; i <= kRepeat; i++)
						{
							numItem = brReadAdd.ReadInt32();
							xCur = brReadAdd.ReadDouble();
							yCur = brReadAdd.ReadDouble();
							ixItem = brReadAdd.ReadInt32();
							iyItem = brReadAdd.ReadInt32();
							kPixes = brReadAdd.ReadInt32();

							if (kPixes > 0)
							{
								for (int j = 1; j <= kPixes; j++)
								{
									ixSqu[j] = brReadAdd.ReadInt32();
									iySqu[j] = brReadAdd.ReadInt32();
									nColItem[j] = brReadAdd.ReadInt32();
								}
							}

							if (kPixes == 0)
							{
								nLabelingExit = brReadAdd.ReadInt32();
								fullText = brReadAdd.ReadString();
							}

							bw.Write(numItem);
							bw.Write(xCur);
							bw.Write(yCur);
							bw.Write(ixItem);
							bw.Write(iyItem);
							bw.Write(kPixes);

							if (kPixes > 0)
							{
								for (int j = 1; j <= kPixes; j++)
								{
									bw.Write(ixSqu[j]);
									bw.Write(iySqu[j]);
									bw.Write(nColItem[j]);
								}
							}
							if (kPixes == 0)
							{
								bw.Write(nLabelingExit);
								bw.Write(fullText);
							}
						}
					}

				}
				catch (Exception e)
				{
					Console.WriteLine("The Read operation failed as expected.");
				}
				finally
				{
					brReadAdd.Close();
					fsReadAdd.Close();
					bw.Close();
					fs.Close();
				}
			}

		}

		/// <summary>
		/// Drops the last entry from the count-prefixed text file fFullText. Each entry is an x and
		/// a y double, an int and a length-prefixed string, so the last one can be skipped without
		/// being parsed. The kept entries pass through the scratch file fileAdd; when none remain,
		/// the file is deleted.
		/// </summary>
		public void FullTextDelete(string fFullText)
		{
			int kRepeat = 0;
			string fullText = "";
			int nText = 0;

			if (File.Exists(fFullText))
			{
				double xx, yy;
				FileStream fsReadTmp = new FileStream(fFullText, FileMode.Open, FileAccess.Read);
				BinaryReader brReadTmp = new BinaryReader(fsReadTmp);

				if (File.Exists(fileAdd))
				{
					File.Delete(fileAdd);
				}

				FileStream fsWriteAdd = new FileStream(fileAdd, FileMode.CreateNew);
				BinaryWriter bwWriteAdd = new BinaryWriter(fsWriteAdd);

				kRepeat = brReadTmp.ReadInt32();
				// E.g. a header of 3 copies 2 entries; a header of 1 gives 0, which skips the
				// rebuild and deletes the file below.
				kRepeat--;

				if (kRepeat > 0)
				{
					for (int i = 1; i <= kRepeat; i++)
					{
						xx = brReadTmp.ReadDouble();
						yy = brReadTmp.ReadDouble();
						nText = brReadTmp.ReadInt32();
						fullText = brReadTmp.ReadString();

						bwWriteAdd.Write(xx);
						bwWriteAdd.Write(yy);
						bwWriteAdd.Write(nText);
						bwWriteAdd.Write(fullText);
					}
				}
				fsReadTmp.Close();
				brReadTmp.Close();
				fsWriteAdd.Close();
				bwWriteAdd.Close();

				// The rebuild sits inside the File.Exists block, so a missing file leaves kRepeat
				// at 0 and only the delete check below runs.
				if (kRepeat > 0)
				{
					FileStream fsReadAdd = new FileStream(fileAdd, FileMode.Open, FileAccess.Read);
					BinaryReader brReadAdd = new BinaryReader(fsReadAdd);

					if (File.Exists(fFullText))
					{
						File.Delete(fFullText);
					}

					FileStream fs = new FileStream(fFullText, FileMode.CreateNew);
					BinaryWriter bw = new BinaryWriter(fs);

					try
					{
						bw.Write(kRepeat);

						if (kRepeat > 0)
						{
							for (int i = 1; i <= kRepeat; i++)
							{
								xx = brReadAdd.ReadDouble();
								yy = brReadAdd.ReadDouble();
								nText = brReadAdd.ReadInt32();
								fullText = brReadAdd.ReadString();

								bw.Write(xx);
								bw.Write(yy);
								bw.Write(nText);
								bw.Write(fullText);
							}
						}

					}
					catch (Exception e)
					{
						Console.WriteLine("The Read operation failed as expected.");
					}
					finally
					{
						brReadAdd.Close();
						fsReadAdd.Close();
						bw.Close();
						fs.Close();
					}
				}

			}

			// Also reached for a missing file, where the Exists check turns the delete into a
			// no-op.
			if (kRepeat == 0)
			{
				if (File.Exists(fFullText))
				{
					File.Delete(fFullText);
				}
			}

		}

		/// <summary>
		/// Deletes intermediate files by level. Level 1 removes the widest set, and each level up
		/// to 5 removes a subset of the level before it. Every delete is guarded by File.Exists, so
		/// absent files are skipped; any other iParam deletes nothing.
		/// </summary>
		public void FilesRemove(int iParam)
		{
			if (iParam == 1)
			{
				// Все файлы (в т.ч. файл координат точек подбора fpointFinal)
				if (File.Exists(fileLine))
				{
					File.Delete(fileLine);
				}
				if (File.Exists(flineTopo))
				{
					File.Delete(flineTopo);
				}
				if (File.Exists(filePoly))
				{
					File.Delete(filePoly);
				}
				if (File.Exists(fileNode))
				{
					File.Delete(fileNode);
				}
				if (File.Exists(fileProcess))
				{
					File.Delete(fileProcess);
				}
				if (File.Exists(fInscrFin))
				{
					File.Delete(fInscrFin);
				}
				if (File.Exists(fpointFinal))
				{
					File.Delete(fpointFinal);
				}
				if (File.Exists(fVertex))
				{
					File.Delete(fVertex);
				}
				if (File.Exists(flineItem))
				{
					File.Delete(flineItem);
				}
				if (File.Exists(fileContour))
				{
					File.Delete(fileContour);
				}
				if (File.Exists(fileDangle))
				{
					File.Delete(fileDangle);
				}
				if (File.Exists(fileExter))
				{
					File.Delete(fileExter);
				}
				if (File.Exists(fileToler))
				{
					File.Delete(fileToler);
				}

				if (File.Exists(flineFinal))
				{
					File.Delete(flineFinal);
				}
				if (File.Exists(fpolyFinal))
				{
					File.Delete(fpolyFinal);
				}

				if (File.Exists(faddPoly))
				{
					File.Delete(faddPoly);
				}
				if (File.Exists(ftmpPoly))
				{
					File.Delete(ftmpPoly);
				}
				if (File.Exists(fblockPoly))
				{
					File.Delete(fblockPoly);
				}
				if (File.Exists(fpolyInter))
				{
					File.Delete(fpolyInter);
				}
				if (File.Exists(fileInterval))
				{
					File.Delete(fileInterval);
				}
				if (File.Exists(fileItems))
				{
					File.Delete(fileItems);
				}
				if (File.Exists(fileZminzmax))
				{
					File.Delete(fileZminzmax);
				}
				if (File.Exists(fileTrian))
				{
					File.Delete(fileTrian);
				}
				if (File.Exists(fileSplit))
				{
					File.Delete(fileSplit);
				}
				if (File.Exists(fsourcePoly))
				{
					File.Delete(fsourcePoly);
				}
				if (File.Exists(fileBorder))
				{
					File.Delete(fileBorder);
				}
				if (File.Exists(ftrianTemp))
				{
					File.Delete(ftrianTemp);
				}
			}

			// Level 2 is level 1 without fileLine, flineItem and fileDangle.
			if (iParam == 2)
			{
				if (File.Exists(flineTopo))
				{
					File.Delete(flineTopo);
				}
				if (File.Exists(filePoly))
				{
					File.Delete(filePoly);
				}
				if (File.Exists(fVertex))
				{
					File.Delete(fVertex);
				}

				if (File.Exists(fileProcess))
				{
					File.Delete(fileProcess);
				}
				if (File.Exists(fileNode))
				{
					File.Delete(fileNode);
				}
				if (File.Exists(fileToler))
				{
					File.Delete(fileToler);
				}
				if (File.Exists(fileExter))
				{
					File.Delete(fileExter);
				}
				if (File.Exists(flineFinal))
				{
					File.Delete(flineFinal);
				}
				if (File.Exists(fpolyFinal))
				{
					File.Delete(fpolyFinal);
				}
				if (File.Exists(fpointFinal))
				{
					File.Delete(fpointFinal);
				}
				if (File.Exists(fileContour))
				{
					File.Delete(fileContour);
				}

				if (File.Exists(faddPoly))
				{
					File.Delete(faddPoly);
				}
				if (File.Exists(ftmpPoly))
				{
					File.Delete(ftmpPoly);
				}
				if (File.Exists(fInscrFin))
				{
					File.Delete(fInscrFin);
				}
				if (File.Exists(fblockPoly))
				{
					File.Delete(fblockPoly);
				}
				if (File.Exists(fpolyInter))
				{
					File.Delete(fpolyInter);
				}
				if (File.Exists(fileInterval))
				{
					File.Delete(fileInterval);
				}
				if (File.Exists(fileItems))
				{
					File.Delete(fileItems);
				}
				if (File.Exists(fileZminzmax))
				{
					File.Delete(fileZminzmax);
				}
				if (File.Exists(fileTrian))
				{
					File.Delete(fileTrian);
				}
				if (File.Exists(fileSplit))
				{
					File.Delete(fileSplit);
				}
				if (File.Exists(fsourcePoly))
				{
					File.Delete(fsourcePoly);
				}
				if (File.Exists(fileBorder))
				{
					File.Delete(fileBorder);
				}
				if (File.Exists(ftrianTemp))
				{
					File.Delete(ftrianTemp);
				}
			}

			// Level 3 additionally spares flineTopo, filePoly, fileNode, fileToler, fileExter,
			// fsourcePoly and ftrianTemp.
			if (iParam == 3)
			{
				if (File.Exists(fVertex))
				{
					File.Delete(fVertex);
				}
				if (File.Exists(fileProcess))
				{
					File.Delete(fileProcess);
				}
				if (File.Exists(flineFinal))
				{
					File.Delete(flineFinal);
				}
				if (File.Exists(fpolyFinal))
				{
					File.Delete(fpolyFinal);
				}
				if (File.Exists(fpointFinal))
				{
					File.Delete(fpointFinal);
				}
				if (File.Exists(fileContour))
				{
					File.Delete(fileContour);
				}
				if (File.Exists(faddPoly))
				{
					File.Delete(faddPoly);
				}
				if (File.Exists(ftmpPoly))
				{
					File.Delete(ftmpPoly);
				}
				if (File.Exists(fInscrFin))
				{
					File.Delete(fInscrFin);
				}
				if (File.Exists(fblockPoly))
				{
					File.Delete(fblockPoly);
				}
				if (File.Exists(fpolyInter))
				{
					File.Delete(fpolyInter);
				}
				if (File.Exists(fileInterval))
				{
					File.Delete(fileInterval);
				}
				if (File.Exists(fileItems))
				{
					File.Delete(fileItems);
				}
				if (File.Exists(fileZminzmax))
				{
					File.Delete(fileZminzmax);
				}
				if (File.Exists(fileTrian))
				{
					File.Delete(fileTrian);
				}
				if (File.Exists(fileSplit))
				{
					File.Delete(fileSplit);
				}
				if (File.Exists(fileBorder))
				{
					File.Delete(fileBorder);
				}
			}

			// Level 4 removes seven files, all of them also in level 3.
			if (iParam == 4)
			{
				if (File.Exists(fileProcess))
				{
					File.Delete(fileProcess);
				}
				if (File.Exists(flineFinal))
				{
					File.Delete(flineFinal);
				}
				if (File.Exists(fpolyFinal))
				{
					File.Delete(fpolyFinal);
				}
				if (File.Exists(fpointFinal))
				{
					File.Delete(fpointFinal);
				}
				if (File.Exists(ftmpPoly))
				{
					File.Delete(ftmpPoly);
				}
				if (File.Exists(fInscrFin))
				{
					File.Delete(fInscrFin);
				}
				if (File.Exists(fileItems))
				{
					File.Delete(fileItems);
				}
			}

			// Level 5 is level 4 without fileItems.
			if (iParam == 5)
			{
				if (File.Exists(fileProcess))
				{
					File.Delete(fileProcess);
				}
				if (File.Exists(flineFinal))
				{
					File.Delete(flineFinal);
				}
				if (File.Exists(fpolyFinal))
				{
					File.Delete(fpolyFinal);
				}
				if (File.Exists(fpointFinal))
				{
					File.Delete(fpointFinal);
				}
				if (File.Exists(ftmpPoly))
				{
					File.Delete(ftmpPoly);
				}
				if (File.Exists(fInscrFin))
				{
					File.Delete(fInscrFin);
				}
			}
		}

		/// <summary>
		/// Loads spot heights from fileHeight into nameHeig, xHeig, yHeig and zHeig at indices
		/// 0..kHeight, so the header is the last index and kHeight + 1 entries follow, and updates
		/// the x, y and z bounds. With kHeight above 2 it sorts by Y, drops near-duplicates and
		/// rewrites the file with the reduced count. It then numbers the entries 1-based in nHeig.
		/// </summary>
		public void HeightSorting()
		{
			string nameH;
			double xx, yy, zz;
			double dx, dy, ss, dz;
			kHeight = 0;
			Cursor.Current = Cursors.WaitCursor;
			// Opposite extreme start values: the first coordinate read replaces each one when it
			// lies within ±9.9999999E+6.
			xmin = 9.9999999E+6;
			ymin = 9.9999999E+6;
			xmax = -9.9999999E+6;
			ymax = -9.9999999E+6;
			zmin = 9.9999999E+6;
			zmax = -9.9999999E+6;

			if (File.Exists(fileHeight))
			{
				FileStream fs = new FileStream(fileHeight, FileMode.Open, FileAccess.Read);
				BinaryReader br = new BinaryReader(fs);

				try
				{
					kHeight = br.ReadInt32();
					for (int ihei = 0; ihei <= kHeight; ihei++)
					{
						nameHeig[ihei] = br.ReadString();
						xHeig[ihei] = br.ReadDouble();
						yHeig[ihei] = br.ReadDouble();
						zHeig[ihei] = br.ReadDouble();

						if (xHeig[ihei] < xmin)
						{
							xmin = xHeig[ihei];
						}
						if (yHeig[ihei] < ymin)
						{
							ymin = yHeig[ihei];
						}
						if (zHeig[ihei] < zmin)
						{
							zmin = zHeig[ihei];
						}
						if (xHeig[ihei] > xmax)
						{
							xmax = xHeig[ihei];
						}
						if (yHeig[ihei] > ymax)
						{
							ymax = yHeig[ihei];
						}
						if (zHeig[ihei] > zmax)
						{
							zmax = zHeig[ihei];
						}
					}

				}
				catch (Exception e)
				{
					Console.WriteLine("The Read operation failed as expected.");
					// A read error resets the count, but the bounds keep whatever entries were
					// read before the failure.
					kHeight = 0;
				}
				finally
				{
					fs.Close();
					br.Close();
				}
			}

			// With kHeight ≤ 2 (three entries or fewer), the data stays unsorted and the file is
			// not rewritten.
			if (kHeight > 2)
			{
				// Сортировка по координате Y
				int kminy = 0, j;
				// Exchange sort: position i is compared with every later entry and swapped
				// whenever that entry has a smaller Y, so Y ends ascending. All four arrays are
				// swapped together; the cost is quadratic in the number of heights.
				for (int i = 0; i < kHeight; i++)
				{
					kminy = i + 1;
					for (j = kminy; j <= kHeight; j++)
					{
						if (yHeig[i] > yHeig[j])
						{
							nameH = nameHeig[i];
							xx = xHeig[i];
							yy = yHeig[i];
							zz = zHeig[i];

							nameHeig[i] = nameHeig[j];
							xHeig[i] = xHeig[j];
							yHeig[i] = yHeig[j];
							zHeig[i] = zHeig[j];

							nameHeig[j] = nameH;
							xHeig[j] = xx;
							yHeig[j] = yy;
							zHeig[j] = zz;
						}
					}
				}

				// Удаление повторяющихся
				int kr2 = 0;
				// kr2 is the last kept index, and entry 0 is always kept. Each entry is compared
				// only with the last kept one: e.g. (100, 10.00, 5.0) followed by (100, 10.02,
				// 5.01) gives ss = 0.02 and dz = 0.01, both below 0.05, so the second is dropped.
				for (int i = 1; i <= kHeight; i++)
				{
					dx = xHeig[kr2] - xHeig[i];
					dy = yHeig[kr2] - yHeig[i];
					ss = Math.Sqrt(dx * dx + dy * dy);
					dz = Math.Abs(zHeig[kr2] - zHeig[i]);

					if (ss >= 0.05 || dz >= 0.05)
					{
						kr2++;
						nameHeig[kr2] = nameHeig[i];
						xHeig[kr2] = xHeig[i];
						yHeig[kr2] = yHeig[i];
						zHeig[kr2] = zHeig[i];
					}
				}
				// kHeight again holds the last index, matching the header convention used when
				// reading.
				kHeight = kr2;

				if (File.Exists(fileHeight))
				{
					File.Delete(fileHeight);
				}

				FileStream fs = new FileStream(fileHeight, FileMode.CreateNew);
				BinaryWriter bw = new BinaryWriter(fs);

				bw.Write(kHeight);
				for (int ihei = 0; ihei <= kHeight; ihei++)
				{
					bw.Write(nameHeig[ihei]);
					bw.Write(xHeig[ihei]);
					bw.Write(yHeig[ihei]);
					bw.Write(zHeig[ihei]);
				}
				bw.Close();
				fs.Close();

			} // kHeight > 2
			// Runs even without the file: kHeight is 0 then, and nHeig[0] becomes 1.
			for (int i = 0; i <= kHeight; i++)
			{
				nHeig[i] = i + 1;
			}
		}

		/// <summary>
		/// Rewrites fsourcePnt from nameSour, xSour, ySour, zSour, nSour1 and nSour2. kPntSource is
		/// written first, then entries 0..kPntSource inclusive, so the file holds kPntSource + 1
		/// entries.
		/// </summary>
		public void KeepPntSour()
		{
			if (File.Exists(fsourcePnt))
			{
				File.Delete(fsourcePnt);
			}

			FileStream fs = new FileStream(fsourcePnt, FileMode.CreateNew);
			BinaryWriter bw = new BinaryWriter(fs);
			bw.Write(kPntSource);
			for (int i = 0; i <= kPntSource; i++)
			{
				bw.Write(nameSour[i]);
				bw.Write(xSour[i]);
				bw.Write(ySour[i]);
				bw.Write(zSour[i]);
				bw.Write(nSour1[i]);
				bw.Write(nSour2[i]);
			}
			bw.Close();
			fs.Close();
		}

		/// <summary>
		/// Loads polygons from filePoly at indices 1..kPoly. Each record holds a name, label point,
		/// two areas and a symbol number, then a start and end index into the shared
		/// PolygonX/PolygonY arrays with that many vertex pairs. After the vertices come an
		/// interval count, copied into kPolInside[i], and its intervals. Every polygon's intervals
		/// start at index 1 of sInter, IntersectionStart and IntersectionEnd, so those arrays end
		/// up holding the last polygon read with kInter &gt; 0.
		/// </summary>
		public void PolygonLoad(ref int[] kPolInside)
		{
			kPoly = 0;
			if (File.Exists(filePoly))
			{
				int k1, k2;
				FileStream fs = new FileStream(filePoly, FileMode.Open, FileAccess.Read);
				BinaryReader br = new BinaryReader(fs);
				try
				{
					kPoly = br.ReadInt32();
					for (int i = 1; i <= kPoly; i++)
					{
						namePoly[i] = br.ReadString();
						LabelX[i] = br.ReadDouble();
						LabelY[i] = br.ReadDouble();
						areaPol[i] = br.ReadDouble();
						areaLeg[i] = br.ReadDouble();
						nSymbPoly[i] = br.ReadInt32();
						PolygonStart[i] = br.ReadInt32();
						PolygonEnd[i] = br.ReadInt32();
						k1 = PolygonStart[i];
						k2 = PolygonEnd[i];
						// Vertices go straight to their stored positions start..end inclusive, so
						// PolygonX and PolygonY must be longer than the largest end index.
						for (int j = k1; j <= k2; j++)
						{
							PolygonX[j] = br.ReadDouble();
							PolygonY[j] = br.ReadDouble();
						}
						kInter = br.ReadInt32();      // Интервалы
						kPolInside[i] = kInter;
						if (kInter > 0)
						{
							for (int k = 1; k <= kInter; k++)
							{
								sInter[k] = br.ReadDouble();
								IntersectionStart[k] = br.ReadInt32();
								IntersectionEnd[k] = br.ReadInt32();
								k1 = IntersectionStart[k];
								k2 = IntersectionEnd[k];
								for (int ii = k1; ii <= k2; ii++)
								{
									xInter[ii] = br.ReadDouble();
									yInter[ii] = br.ReadDouble();
								}
							}
						}
					}

				}
				catch (Exception e)
				{
					Console.WriteLine("The Read operation failed as expected.");
					// On failure zero polygons are reported, even though earlier records were
					// already stored in the arrays.
					kPoly = 0;
				}
				finally
				{
					br.Close();
					fs.Close();
				}
			}
		}

		/// <summary>
		/// Loads nodes from fileNode into nameNode, xNode and yNode at indices 1..kNodeTopo. Unlike
		/// PolygonLoad, a read error is only logged, and kNodeTopo keeps the count read from the
		/// header.
		/// </summary>
		public void LoadNode()
		{
			kNodeTopo = 0;
			if (File.Exists(fileNode))
			{
				FileStream fs = new FileStream(fileNode, FileMode.Open, FileAccess.Read);
				BinaryReader br = new BinaryReader(fs);

				try
				{
					kNodeTopo = br.ReadInt32();
					if (kNodeTopo > 0)
					{
						for (int i = 1; i <= kNodeTopo; i++)
						{
							nameNode[i] = br.ReadString();
							xNode[i] = br.ReadDouble();
							yNode[i] = br.ReadDouble();
						}
					}

				}
				catch (Exception e)
				{
					Console.WriteLine("The Read operation failed as expected.");
				}
				finally
				{
					br.Close();
					fs.Close();
				}
			}
		}

		/// <summary>
		/// Writes points 0..kPntPlus to filePnt after recomputing the bounds. The header is
		/// kPntPlus, xmin, ymin, zmin, xmax, ymax and zmax. Each point then gets its name, x, y, z
		/// and both codes, and kPntInput follows the last point.
		/// </summary>
		public void KeepPoint()
		{
			int kr = 0;
			xmin = 9.9999999E+6;
			ymin = 9.9999999E+6;
			xmax = -9.9999999E+6;
			ymax = -9.9999999E+6;
			zmin = 9.9999999E+6;
			zmax = -9.9999999E+6;
			// вычислим границы и кол-во точек с ненулевой отметкой
			int i;
			// Counts points with a nonzero height: z = 0 counts as no height, and only nonzero
			// heights feed zmin and zmax. E.g. Z = {0, 12.5, 8.0} gives kr = 2, zmin = 8.0 and
			// zmax = 12.5.
			for (i = 0; i <= kPntPlus; i++)
			{
				if (PointZ[i] != 0)
				{
					kr++;
				}
			}

			for (i = 0; i <= kPntPlus; i++)
			{
				if (PointX[i] < xmin)
				{
					xmin = PointX[i];
				}
				if (PointY[i] < ymin)
				{
					ymin = PointY[i];
				}
				if (kr > 0)
				{
					if (PointZ[i] != 0 && PointZ[i] < zmin)
					{
						zmin = PointZ[i];
					}
				}
				if (PointX[i] > xmax)
				{
					xmax = PointX[i];
				}
				if (PointY[i] > ymax)
				{
					ymax = PointY[i];
				}

				if (kr > 0)
				{
					if (PointZ[i] != 0 && PointZ[i] > zmax)
					{
						zmax = PointZ[i];
					}
				}
			}
			// With no nonzero heights the start values would remain, so both z bounds are set to
			// 0.
			if (kr == 0)
			{
				zmin = 0;
				zmax = 0;
			}


			if (File.Exists(filePnt))
			{
				File.Delete(filePnt);
			}

			FileStream fs = new FileStream(filePnt, FileMode.CreateNew);
			BinaryWriter bw = new BinaryWriter(fs);

			bw.Write(kPntPlus);
			bw.Write(xmin);
			bw.Write(ymin);
			bw.Write(zmin);
			bw.Write(xmax);
			bw.Write(ymax);
			bw.Write(zmax);
			for (i = 0; i <= kPntPlus; i++)
			{
				bw.Write(namePnt[i]);
				bw.Write(PointX[i]);
				bw.Write(PointY[i]);
				bw.Write(PointZ[i]);
				bw.Write(nCode1[i]);
				bw.Write(nCode2[i]);
			}
			// Trailing value after the point list; a reader must consume every point before
			// reading it.
			bw.Write(kPntInput);
			bw.Close();
			fs.Close();
		}
	}
}
