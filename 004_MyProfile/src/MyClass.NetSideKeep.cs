/*
 * Stores a cross-section between two wells as one binary record in the section file fNetSide, and
 * every writer and reader here uses the same field order. If fNetSide does not exist yet, the
 * record becomes its first entry. Otherwise the record is first staged in fileAdd. It is then
 * appended (iParam 1), or it replaces every stored record with the same grid and well names by
 * rebuilding fNetSide through the temporary fileDop (iParam 2). Reading loops end on the
 * end-of-stream exception from ReadString, and the ref parameters and arrays are the shared buffer
 * for every record read, so after modes 1 and 2 they again hold the staged record. All arrays are
 * indexed from 1.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices; // для DLLImport, Marshal, ...

namespace MyProfile
{
	public partial class MyClass
	{








		/// <summary>
		/// Сохранение в файле выбранного сечения
		/// </summary>
		/// <param name="iParam">параметр режима сохранения (1,2)</param>
		/// <param name="fNetSide">адрес итогового файла файл сечения fNetSide := STRPATHPO[7]</param>
		/// <param name="fileAdd">адрес файла с координатами перемычки fileAdd := STRPATHPO[15]</param>
		/// <param name="fileDop">адрес временного файла для сохранения разрезов fileDop := STRPATHPO[14]</param>
		/// <param name="nameNet">название сетки nameNet (DATASET47[5])</param>
		/// <param name="sName1">[1] Название скважины sKmName1</param>
		/// <param name="x1Well">Координата x скважины x1Well</param>
		/// <param name="y1Well">Координата y скважины y1Well</param>
		/// <param name="z1Well">Альтитуда устья скважины z1Well</param>
		/// <param name="w1Well">Результирующая глубина интервала заложения сейсмостанций выбранных для вертикального стратиграфического разреза w1Well</param>
		/// <param name="k1Layer">Количество узловых точек k1Layer</param>
		/// <param name="n1Layer">столбец точек рисовки вертикального стратиграфического разлеза по первой выбранной скважине n1Layer[k1Layer]</param>
		/// <param name="h1Layer">столбец h - разница абсолютной отметки первой точки и скважины h1Layer[k1Layer]</param>
		/// <param name="sName2">[1] Название скважины sKmName2</param>
		/// <param name="x2Well">Координата x скважины x2Well</param>
		/// <param name="y2Well">Координата y скважины y2Well</param>
		/// <param name="z2Well">Альтитуда устья скважины z2Well</param>
		/// <param name="w2Well">Результирующая глубина интервала заложения сейсмостанций выбранных для вертикального стратиграфического разреза w2Well</param>
		/// <param name="k2Layer">Количество узловых точек k2Layer</param>
		/// <param name="n2Layer">столбец точек рисовки вертикального стратиграфического разлеза по второй выбранной скважине n2Layer[k2Layer]</param>
		/// <param name="h2Layer">столбец h - разница абсолютной отметки первой точки и скважины h2Layer[k2Layer]</param>
		/// <param name="kLineSide">Количество переломов разреза kNetSide</param>
		/// <param name="kSide1">Столбец точек рисовки разлеза n1Line[kNetSide]</param>
		/// <param name="kSide2">Столбец точек рисовки разлеза n2Line[kNetSide]</param>
		/// <param name="xSideLine">Оси - координаты выбранного разреза ITFACE3[kLineSide] + kSide2[kNetSide]</param>
		/// <param name="ySideLine">Оси - координаты выбранного разреза ITFACE4[kLineSide] + kSide2[kNetSide]</param>
		/// <param name="kPntProf">Число точек профиля nZPRNT5</param>
		/// <param name="xPntProf">Координаты X точек профиля nZPRNT10[nZPRNT5]</param>
		/// <param name="yPntProf">Координаты Y точек профиля nZPRNT9[nZPRNT5]</param>
		/// <param name="kPntSign">Число точек на разрезе, в которых происходят геологические события nZPRNT7</param>
		/// <param name="nPntSign">Идентификатор точки на профили, в которой происходит геологическое событие sIDIP3[nZPRNT7]</param>
		/// <param name="xPntSign">X-координата настоящего пересечения с разрезом IDPLT3[nZPRNT7]</param>
		/// <param name="yPntSign">Y-координата настоящего пересечения с разрезом IDPLT4[nZPRNT7]</param>
		/// <param name="kPntSide">Число поперечных точек разреза nDRWovt</param>
		/// <param name="xPntSide">X-координаты поперечных точек nDRWovt и девиации nZPRNT13 </param>
		/// <param name="yPntSide">Y-координаты поперечных точек nDRWovt и девиации nZPRNT13 </param>
		/// <param name="kPointLine">дополнительная линия линии выбранного профиля nZPRNT15</param>
		/// <param name="xPointLake">X-координаты точек profline nDRWovt nZPRNT16 </param>
		/// <param name="yPointLake">Y-координаты точек profline nDRWovt nZPRNT16 </param>
		public void KeepNetSide
			(int iParam
			,string fNetSide
			,string fileAdd
			,string fileDop
			,string nameNet
			,ref string sName1,ref double x1Well,ref double y1Well,ref double z1Well,ref double w1Well, ref int k1Layer, int[] n1Layer, double[] h1Layer
			,ref string sName2,ref double x2Well,ref double y2Well,ref double z2Well,ref double w2Well, ref int k2Layer, int[] n2Layer, double[] h2Layer
			,ref int kLineSide, int[] kSide1, int[] kSide2, double[] xSideLine, double[] ySideLine
			,ref int kPntProf, double[] xPntProf,double[] yPntProf
			,ref int kPntSign, int[] nPntSign, double[] xPntSign,double[] yPntSign
			,ref int kPntSide, double[] xPntSide,double[] yPntSide
			,ref int kPointLine, double[] xPointLake,double[] yPointLake)
		{ 			
			// With an existing section file, any iParam other than 1 or 2 only stages the record
			// in fileAdd and leaves fNetSide untouched.
			if (File.Exists(fNetSide) == true) // предыдущий разрез сохранен в файле fNetSide
			{
				// FileMode.CreateNew throws IOException when the file exists, so the old fileAdd
				// must be removed first; fileAdd then holds exactly one record, the section passed
				// in.
				if (File.Exists(fileAdd) == true) { File.Delete(fileAdd); } // уничтожаем файл с координатами
				
				FileStream fileA= new FileStream(fileAdd, FileMode.CreateNew); // сохраняем в нем вновь запомненный разрез
				BinaryWriter writerA= new BinaryWriter( fileA );

				// The record starts with the grid name, then for each well a name string, four
				// doubles (x, y, altitude, depth) and a layer count followed by that many (int,
				// double) pairs. BinaryWriter writes strings with a length prefix, so readers must
				// call ReadString at the same positions.
				writerA.Write(nameNet);
				writerA.Write(sName1); writerA.Write(x1Well);writerA.Write(y1Well);writerA.Write(z1Well);writerA.Write(w1Well);
				// Loops run from 1 to the count inclusive, so element 0 is never written and each
				// array needs at least count+1 elements; a count of zero or less writes only the
				// count. Example: k1Layer = 2 writes 4 bytes for the count plus 2 × (4 + 8) = 24
				// bytes, 28 in all.
				writerA.Write(k1Layer); if (k1Layer > 0) { for (int i=1; i<=k1Layer; i++){writerA.Write(n1Layer[i]);writerA.Write(h1Layer[i]);} }

				// The second well block has the same layout as the first, so the record has two
				// well blocks in fixed order.
				writerA.Write(sName2); writerA.Write(x2Well);writerA.Write(y2Well);writerA.Write(z2Well);writerA.Write(w2Well);
				writerA.Write(k2Layer); if (k2Layer > 0) { for (int i=1; i<=k2Layer; i++){writerA.Write(n2Layer[i]);writerA.Write(h2Layer[i]);} }

				// Each break of the section stores its start and end indexes into
				// xSideLine/ySideLine, followed by the points in that inclusive range; when
				// kSide1[i] > kSide2[i] the segment stores no points.
				writerA.Write(kLineSide);
				if (kLineSide > 0) { for (int i=1; i<=kLineSide; i++) { writerA.Write(kSide1[i]); writerA.Write(kSide2[i]); 
						int k1 = kSide1[i], k2 = kSide2[i];
						// Example: kLineSide = 2 with kSide1[1..2] = {1, 4} and kSide2[1..2] = {3,
						// 6} writes 1, 3, points 1 to 3, then 4, 6, points 4 to 6. Readers rebuild
						// the same index ranges from the stored bounds, so xSideLine must be
						// longer than the largest kSide2 value.
						for (int k = k1; k <= k2; k++) { writerA.Write(xSideLine[k]);writerA.Write(ySideLine[k]);	} } }

				writerA.Write(kPntProf);
				if (kPntProf > 0) { for (int i = 1; i <= kPntProf; i++)	{ writerA.Write(xPntProf[i]); writerA.Write(yPntProf[i]); } };

				writerA.Write(kPntSign);
				// Sign points are stored as triples: an int identifier, then x and y.
				if (kPntSign > 0) { for (int i = 1; i <= kPntSign; i++) { writerA.Write(nPntSign[i]); writerA.Write(xPntSign[i]); writerA.Write(yPntSign[i]); } };

				writerA.Write(kPntSide);
				if (kPntSide > 0) { for (int i = 1; i <= kPntSide; i++) { writerA.Write(xPntSide[i]); writerA.Write(yPntSide[i]); } };

				writerA.Write(kPointLine);
				// The extra line block is last in every record; the next record, if any, starts
				// directly after it with its grid name string.
				if (kPointLine > 0) { for (int i = 1; i <= kPointLine; i++) { writerA.Write(xPointLake[i]); writerA.Write(yPointLake[i]); } };

				// Closing the FileStream writes its buffered bytes to disk before fileAdd is
				// reopened for reading further down.
				fileA.Close();
				writerA.Close();

				// Append mode: the loop first walks every stored record in fNetSide, leaving the
				// last one in the ref parameters and arrays. Then fileAdd is read back so the
				// buffers hold the new section again before it is appended.
				if (iParam == 1) // сохраняем новый разрез в файле fNetSide (добавление к существующему разрезу)
				{
					// The file is opened read-only, and the reader consumes records in the same
					// field order the writers use.
					FileStream fileN= new FileStream(fNetSide, FileMode.Open, FileAccess.Read);// Открываем файл fileN=STRPATHPO[7]
					BinaryReader readerN= new BinaryReader(fileN);
					// BinaryReader.ReadString never returns null; it throws EndOfStreamException
					// at the end of the file, so the loop exits through the catch, which prints
					// its message, and the finally closes the file. A truncated record ends the
					// loop the same way, with partly overwritten buffers.
					try { while ((nameNet = readerN.ReadString()) != null)
						{
							sName1 = readerN.ReadString(); x1Well  = readerN.ReadDouble();y1Well = readerN.ReadDouble(); z1Well = readerN.ReadDouble(); w1Well = readerN.ReadDouble();
							k1Layer  = readerN.ReadInt32();  if (k1Layer > 0) { for (int i=1; i<=k1Layer; i++){ n1Layer[i] = readerN.ReadInt32(); h1Layer[i] = readerN.ReadDouble(); } }
							sName2 = readerN.ReadString(); x2Well  = readerN.ReadDouble();y2Well = readerN.ReadDouble(); z2Well = readerN.ReadDouble(); w2Well = readerN.ReadDouble();
							k2Layer  = readerN.ReadInt32();  if (k2Layer > 0) { for (int i=1; i<=k2Layer; i++){ n2Layer[i] = readerN.ReadInt32(); h2Layer[i] = readerN.ReadDouble(); }}							
							// The stored bounds decide which xSideLine slots are filled, so bounds
							// past the array length raise IndexOutOfRangeException, which this
							// general handler also catches.
							kLineSide = readerN.ReadInt32();
							if (kLineSide > 0) { for (int i=1; i<=kLineSide; i++) { kSide1[i] = readerN.ReadInt32(); kSide2[i] = readerN.ReadInt32(); 
									int k1 = kSide1[i], k2 = kSide2[i];
									for (int k = k1; k <= k2; k++) { xSideLine[k]= readerN.ReadDouble();ySideLine[k]= readerN.ReadDouble(); } } }
							kPntProf = readerN.ReadInt32(); if (kPntProf > 0) { for (int i = 1; i <= kPntProf; i++) { xPntProf[i] = readerN.ReadDouble(); yPntProf[i] = readerN.ReadDouble(); } };
							kPntSign = readerN.ReadInt32(); if (kPntSign > 0) { for (int i = 1; i <= kPntSign; i++) { nPntSign[i] = readerN.ReadInt32(); xPntSign[i] = readerN.ReadDouble(); yPntSign[i] = readerN.ReadDouble(); } };
							kPntSide = readerN.ReadInt32(); if (kPntSide > 0) { for (int i = 1; i <= kPntSide; i++) { xPntSide[i] = readerN.ReadDouble(); yPntSide[i] = readerN.ReadDouble(); } };
							kPointLine = readerN.ReadInt32(); if (kPointLine > 0) { for (int i = 1; i <= kPointLine; i++) { xPointLake[i] = readerN.ReadDouble(); yPointLake[i] = readerN.ReadDouble(); } };
						}
					} catch (Exception e) { Console.WriteLine("The Read operation failed as expected."); } finally { fileN.Close(); readerN.Close(); }

					// Restores the staged section from fileAdd, overwriting whatever the previous
					// loop left in the parameters; if this read fails, the message is printed and
					// the buffers are appended as they stand.
					FileStream fileA1= new FileStream(fileAdd, FileMode.Open, FileAccess.Read); // Открываем файл fileAdd=STRPATHPO[15]
					BinaryReader readerA1= new BinaryReader(fileA1);
					// nameNet is a value parameter, so this assignment changes only the local copy
					// used by the writer below.
					try { nameNet = readerA1.ReadString();
						sName1 = readerA1.ReadString(); x1Well  = readerA1.ReadDouble();y1Well = readerA1.ReadDouble(); z1Well = readerA1.ReadDouble(); w1Well = readerA1.ReadDouble();
						k1Layer  = readerA1.ReadInt32();  if (k1Layer > 0) { for (int i=1; i<=k1Layer; i++){ n1Layer[i] = readerA1.ReadInt32(); h1Layer[i] = readerA1.ReadDouble(); } }
						sName2 = readerA1.ReadString(); x2Well  = readerA1.ReadDouble();y2Well = readerA1.ReadDouble(); z2Well = readerA1.ReadDouble(); w2Well = readerA1.ReadDouble();
						k2Layer  = readerA1.ReadInt32();  if (k2Layer > 0) { for (int i=1; i<=k2Layer; i++){ n2Layer[i] = readerA1.ReadInt32(); h2Layer[i] = readerA1.ReadDouble(); }}
						kLineSide = readerA1.ReadInt32();
						if (kLineSide > 0) { for (int i=1; i<=kLineSide; i++) { kSide1[i] = readerA1.ReadInt32(); kSide2[i] = readerA1.ReadInt32(); 
								int k1 = kSide1[i], k2 = kSide2[i];
								for (int k = k1; k <= k2; k++) { xSideLine[k]= readerA1.ReadDouble();ySideLine[k]= readerA1.ReadDouble(); } } }
						kPntProf = readerA1.ReadInt32(); if (kPntProf > 0) { for (int i = 1; i <= kPntProf; i++) { xPntProf[i] = readerA1.ReadDouble(); yPntProf[i] = readerA1.ReadDouble(); } };
						kPntSign = readerA1.ReadInt32(); if (kPntSign > 0) { for (int i = 1; i <= kPntSign; i++) { nPntSign[i] = readerA1.ReadInt32(); xPntSign[i] = readerA1.ReadDouble(); yPntSign[i] = readerA1.ReadDouble(); } };
						kPntSide = readerA1.ReadInt32(); if (kPntSide > 0) { for (int i = 1; i <= kPntSide; i++) { xPntSide[i] = readerA1.ReadDouble(); yPntSide[i] = readerA1.ReadDouble(); } };
						kPointLine = readerA1.ReadInt32(); if (kPointLine > 0) { for (int i = 1; i <= kPointLine; i++) { xPointLake[i] = readerA1.ReadDouble(); yPointLake[i] = readerA1.ReadDouble(); } };
					} catch (Exception e) { Console.WriteLine("The Read operation failed as expected."); } finally { fileA1.Close(); readerA1.Close(); }

					// FileMode.Append keeps all existing records and places the new one after
					// them, even when a record with the same names is already stored.
					FileStream fileN1= new FileStream(fNetSide, FileMode.Append, FileAccess.Write); // дописываем в конец файла новый разрез
					BinaryWriter writerN1= new BinaryWriter( fileN1 );
					try {
						// The fields are written in the same order as the staged record, so the
						// appended bytes repeat what was written to fileAdd.
						writerN1.Write(nameNet);
						writerN1.Write(sName1); writerN1.Write(x1Well);writerN1.Write(y1Well);writerN1.Write(z1Well);writerN1.Write(w1Well);
						writerN1.Write(k1Layer); if (k1Layer > 0) { for (int i=1; i<=k1Layer; i++){writerN1.Write(n1Layer[i]);writerN1.Write(h1Layer[i]);} }

						writerN1.Write(sName2); writerN1.Write(x2Well);writerN1.Write(y2Well);writerN1.Write(z2Well);writerN1.Write(w2Well);
						writerN1.Write(k2Layer); if (k2Layer > 0) { for (int i=1; i<=k2Layer; i++){writerN1.Write(n2Layer[i]);writerN1.Write(h2Layer[i]);} }

						writerN1.Write(kLineSide);
						if (kLineSide > 0) { for (int i=1; i<=kLineSide; i++) { writerN1.Write(kSide1[i]); writerN1.Write(kSide2[i]); 
								int k1 = kSide1[i], k2 = kSide2[i];
								for (int k = k1; k <= k2; k++) { writerN1.Write(xSideLine[k]);writerN1.Write(ySideLine[k]);	} } }

						writerN1.Write(kPntProf);
						if (kPntProf > 0) { for (int i = 1; i <= kPntProf; i++)	{ writerN1.Write(xPntProf[i]); writerN1.Write(yPntProf[i]); } };

						writerN1.Write(kPntSign);
						if (kPntSign > 0) { for (int i = 1; i <= kPntSign; i++) { writerN1.Write(nPntSign[i]); writerN1.Write(xPntSign[i]); writerN1.Write(yPntSign[i]); } };

						writerN1.Write(kPntSide);
						if (kPntSide > 0) { for (int i = 1; i <= kPntSide; i++) { writerN1.Write(xPntSide[i]); writerN1.Write(yPntSide[i]); } };

						writerN1.Write(kPointLine);
						if (kPointLine > 0) { for (int i = 1; i <= kPointLine; i++) { writerN1.Write(xPointLake[i]); writerN1.Write(yPointLake[i]); } };
					} catch (Exception e) { Console.WriteLine("The Read operation failed as expected."); } finally { fileN1.Close(); writerN1.Close(); }
				}

				// Replace mode: every record of fNetSide is copied to fileDop, with matching
				// records swapped for the staged one, and then fNetSide is recreated from fileDop.
				if (iParam == 2) 
				{
					// iRes1 and iRes2 are always set together: both 1 on a match, both 0
					// otherwise.
					int iRes1, iRes2; iRes1 = iRes2=0;
					// Names read from the file go into separate locals so that nameNet, sName1 and
					// sName2 keep the caller's values as the match key across all records; the
					// numeric buffers are overwritten by each record.
					string nameRead, sRead1, sRead2; // названия сетки и скважин разреза, прочитанного из файла
					// As with fileAdd, CreateNew needs the old temporary file deleted first.
					if (File.Exists(fileDop) == true) { File.Delete(fileDop); } // уничтожаем файл с координатами					
					FileStream fileB= new FileStream(fileDop, FileMode.CreateNew); // сохраняем в нем вновь запомненный разрез
					BinaryWriter writerB= new BinaryWriter( fileB );
					
					// fNetSide is read while fileDop is written, and both streams stay open until
					// the shared finally.
					FileStream fileN= new FileStream(fNetSide, FileMode.Open, FileAccess.Read);// Открываем файл fileN=STRPATHPO[7]
					BinaryReader readerN= new BinaryReader(fileN);
					// This loop's handler catches only EndOfStreamException. Any other I/O or
					// index error leaves the method after the finally closes both files, and in
					// that case fNetSide is not rebuilt.
					try { while ((nameRead = readerN.ReadString()) != null)
						{ // Сначала заполняем временный файл
							sRead1 = readerN.ReadString(); x1Well  = readerN.ReadDouble();y1Well = readerN.ReadDouble(); z1Well = readerN.ReadDouble(); w1Well = readerN.ReadDouble();
							k1Layer  = readerN.ReadInt32();  if (k1Layer > 0) { for (int i=1; i<=k1Layer; i++){ n1Layer[i] = readerN.ReadInt32(); h1Layer[i] = readerN.ReadDouble(); } }
							sRead2 = readerN.ReadString(); x2Well  = readerN.ReadDouble();y2Well = readerN.ReadDouble(); z2Well = readerN.ReadDouble(); w2Well = readerN.ReadDouble();
							k2Layer  = readerN.ReadInt32();  if (k2Layer > 0) { for (int i=1; i<=k2Layer; i++){ n2Layer[i] = readerN.ReadInt32(); h2Layer[i] = readerN.ReadDouble(); }}							
							kLineSide = readerN.ReadInt32();
							if (kLineSide > 0) { for (int i=1; i<=kLineSide; i++) { kSide1[i] = readerN.ReadInt32(); kSide2[i] = readerN.ReadInt32(); 
									int k1 = kSide1[i], k2 = kSide2[i];
									for (int k = k1; k <= k2; k++) { xSideLine[k]= readerN.ReadDouble();ySideLine[k]= readerN.ReadDouble(); } } }
							kPntProf = readerN.ReadInt32(); if (kPntProf > 0) { for (int i = 1; i <= kPntProf; i++) { xPntProf[i] = readerN.ReadDouble(); yPntProf[i] = readerN.ReadDouble(); } };
							kPntSign = readerN.ReadInt32(); if (kPntSign > 0) { for (int i = 1; i <= kPntSign; i++) { nPntSign[i] = readerN.ReadInt32(); xPntSign[i] = readerN.ReadDouble(); yPntSign[i] = readerN.ReadDouble(); } };
							kPntSide = readerN.ReadInt32(); if (kPntSide > 0) { for (int i = 1; i <= kPntSide; i++) { xPntSide[i] = readerN.ReadDouble(); yPntSide[i] = readerN.ReadDouble(); } };
							kPointLine = readerN.ReadInt32(); if (kPointLine > 0) { for (int i = 1; i <= kPointLine; i++) { xPointLake[i] = readerN.ReadDouble(); yPointLake[i] = readerN.ReadDouble(); } };
							iRes1 = iRes2 = 0;
							// A record matches only when the grid name and both well names are
							// equal in the same order. Example: key ("G", "A", "B") matches stored
							// ("G", "A", "B") but not ("G", "B", "A").
							if (nameRead == nameNet && sRead1 == sName1 && sRead2 == sName2) {iRes1=iRes2=1;}

								if (iRes1>0 && iRes2>0)
								{   // Совпавший разрез заменяется разрезом из файла перемычки
											// fileAdd is reopened for each match, so if several
											// stored records share the key, each one is replaced
											// by the staged section.
											FileStream fileA1= new FileStream(fileAdd, FileMode.Open, FileAccess.Read); // Открываем файл fileAdd=STRPATHPO[15]
											BinaryReader readerA1= new BinaryReader(fileA1);
											try { nameNet = readerA1.ReadString();
												sName1 = readerA1.ReadString(); x1Well  = readerA1.ReadDouble();y1Well = readerA1.ReadDouble(); z1Well = readerA1.ReadDouble(); w1Well = readerA1.ReadDouble();
												k1Layer  = readerA1.ReadInt32();  if (k1Layer > 0) { for (int i=1; i<=k1Layer; i++){ n1Layer[i] = readerA1.ReadInt32(); h1Layer[i] = readerA1.ReadDouble(); } }
												sName2 = readerA1.ReadString(); x2Well  = readerA1.ReadDouble();y2Well = readerA1.ReadDouble(); z2Well = readerA1.ReadDouble(); w2Well = readerA1.ReadDouble();
												k2Layer  = readerA1.ReadInt32();  if (k2Layer > 0) { for (int i=1; i<=k2Layer; i++){ n2Layer[i] = readerA1.ReadInt32(); h2Layer[i] = readerA1.ReadDouble(); }}
												kLineSide = readerA1.ReadInt32();
												if (kLineSide > 0) { for (int i=1; i<=kLineSide; i++) { kSide1[i] = readerA1.ReadInt32(); kSide2[i] = readerA1.ReadInt32(); 
														int k1 = kSide1[i], k2 = kSide2[i];
														for (int k = k1; k <= k2; k++) { xSideLine[k]= readerA1.ReadDouble();ySideLine[k]= readerA1.ReadDouble(); } } }
												kPntProf = readerA1.ReadInt32(); if (kPntProf > 0) { for (int i = 1; i <= kPntProf; i++) { xPntProf[i] = readerA1.ReadDouble(); yPntProf[i] = readerA1.ReadDouble(); } };
												kPntSign = readerA1.ReadInt32(); if (kPntSign > 0) { for (int i = 1; i <= kPntSign; i++) { nPntSign[i] = readerA1.ReadInt32(); xPntSign[i] = readerA1.ReadDouble(); yPntSign[i] = readerA1.ReadDouble(); } };
												kPntSide = readerA1.ReadInt32(); if (kPntSide > 0) { for (int i = 1; i <= kPntSide; i++) { xPntSide[i] = readerA1.ReadDouble(); yPntSide[i] = readerA1.ReadDouble(); } };
												kPointLine = readerA1.ReadInt32(); if (kPointLine > 0) { for (int i = 1; i <= kPointLine; i++) { xPointLake[i] = readerA1.ReadDouble(); yPointLake[i] = readerA1.ReadDouble(); } };
											} catch (Exception e) { Console.WriteLine("The Read operation failed as expected."); } finally { fileA1.Close(); readerA1.Close(); }
											// The name locals take the staged names so the write
											// below emits the replacement under the same key;
											// fileAdd was written from these parameters, so the
											// key stays the same for later comparisons.
											nameRead = nameNet; 
											sRead1 = sName1; 
											sRead2 = sName2;
								}
								// Every record is written to fileDop, replaced or not, in the
								// original order of fNetSide. If no record matches, fileDop is an
								// unchanged copy and the new section is not added.
								writerB.Write(nameRead);
								writerB.Write(sRead1); writerB.Write(x1Well);writerB.Write(y1Well);writerB.Write(z1Well);writerB.Write(w1Well);
								writerB.Write(k1Layer); if (k1Layer > 0) { for (int i=1; i<=k1Layer; i++){writerB.Write(n1Layer[i]);writerB.Write(h1Layer[i]);} }

								writerB.Write(sRead2); writerB.Write(x2Well);writerB.Write(y2Well);writerB.Write(z2Well);writerB.Write(w2Well);
								writerB.Write(k2Layer); if (k2Layer > 0) { for (int i=1; i<=k2Layer; i++){writerB.Write(n2Layer[i]);writerB.Write(h2Layer[i]);} }

								writerB.Write(kLineSide);
								if (kLineSide > 0) { for (int i=1; i<=kLineSide; i++) { writerB.Write(kSide1[i]); writerB.Write(kSide2[i]); 
										int k1 = kSide1[i], k2 = kSide2[i];
										for (int k = k1; k <= k2; k++) { writerB.Write(xSideLine[k]);writerB.Write(ySideLine[k]);	} } }

								writerB.Write(kPntProf);
								if (kPntProf > 0) { for (int i = 1; i <= kPntProf; i++)	{ writerB.Write(xPntProf[i]); writerB.Write(yPntProf[i]); } };

								writerB.Write(kPntSign);
								if (kPntSign > 0) { for (int i = 1; i <= kPntSign; i++) { writerB.Write(nPntSign[i]); writerB.Write(xPntSign[i]); writerB.Write(yPntSign[i]); } };

								writerB.Write(kPntSide);
								if (kPntSide > 0) { for (int i = 1; i <= kPntSide; i++) { writerB.Write(xPntSide[i]); writerB.Write(yPntSide[i]); } };

								writerB.Write(kPointLine);
								if (kPointLine > 0) { for (int i = 1; i <= kPointLine; i++) { writerB.Write(xPointLake[i]); writerB.Write(yPointLake[i]); } };
							}
							} catch (EndOfStreamException e) { Console.WriteLine("The Read operation failed as expected."); } finally { fileN.Close(); readerN.Close(); fileB .Close(); writerB.Close(); }

					// From this delete until the copy below finishes, the full set of sections
					// exists only in fileDop.
					if (File.Exists(fNetSide) == true) { File.Delete(fNetSide); } // уничтожаем файл с координатами
					// CreateNew succeeds here because the file was just deleted.
					FileStream fileN1= new FileStream(fNetSide, FileMode.CreateNew); // сохраняем в нем вновь запомненный разрез
					BinaryWriter writerN1= new BinaryWriter( fileN1 );

					// fileDop was closed in the finally above, so its records are complete on disk
					// before this read.
					FileStream fileP= new FileStream(fileDop, FileMode.Open, FileAccess.Read); // Открываем временный файл fileDop=STRPATHPO[14]
					BinaryReader readerP= new BinaryReader(fileP);

					// Copies every record from fileDop into the new fNetSide, again ending on the
					// end-of-stream exception.
					try { while ((nameNet = readerP.ReadString()) != null)
						{ 
							sName1 = readerP.ReadString(); x1Well  = readerP.ReadDouble();y1Well = readerP.ReadDouble(); z1Well = readerP.ReadDouble(); w1Well = readerP.ReadDouble();
							k1Layer  = readerP.ReadInt32();  if (k1Layer > 0) { for (int i=1; i<=k1Layer; i++){ n1Layer[i] = readerP.ReadInt32(); h1Layer[i] = readerP.ReadDouble(); } }
							sName2 = readerP.ReadString(); x2Well  = readerP.ReadDouble();y2Well = readerP.ReadDouble(); z2Well = readerP.ReadDouble(); w2Well = readerP.ReadDouble();
							k2Layer  = readerP.ReadInt32();  if (k2Layer > 0) { for (int i=1; i<=k2Layer; i++){ n2Layer[i] = readerP.ReadInt32(); h2Layer[i] = readerP.ReadDouble(); }}							
							kLineSide = readerP.ReadInt32();
							if (kLineSide > 0) { for (int i=1; i<=kLineSide; i++) { kSide1[i] = readerP.ReadInt32(); kSide2[i] = readerP.ReadInt32(); 
								int k1 = kSide1[i], k2 = kSide2[i];
								for (int k = k1; k <= k2; k++) { xSideLine[k]= readerP.ReadDouble();ySideLine[k]= readerP.ReadDouble(); } } }
							kPntProf = readerP.ReadInt32(); if (kPntProf > 0) { for (int i = 1; i <= kPntProf; i++) { xPntProf[i] = readerP.ReadDouble(); yPntProf[i] = readerP.ReadDouble(); } };
							kPntSign = readerP.ReadInt32(); if (kPntSign > 0) { for (int i = 1; i <= kPntSign; i++) { nPntSign[i] = readerP.ReadInt32(); xPntSign[i] = readerP.ReadDouble(); yPntSign[i] = readerP.ReadDouble(); } };
							kPntSide = readerP.ReadInt32(); if (kPntSide > 0) { for (int i = 1; i <= kPntSide; i++) { xPntSide[i] = readerP.ReadDouble(); yPntSide[i] = readerP.ReadDouble(); } };
							kPointLine = readerP.ReadInt32(); if (kPointLine > 0) { for (int i = 1; i <= kPointLine; i++) { xPointLake[i] = readerP.ReadDouble(); yPointLake[i] = readerP.ReadDouble(); } };
							// Each record is written right after it is read, so the buffers hold
							// only one record at a time.
							writerN1.Write(nameNet);
							writerN1.Write(sName1); writerN1.Write(x1Well);writerN1.Write(y1Well);writerN1.Write(z1Well);writerN1.Write(w1Well);
							writerN1.Write(k1Layer); if (k1Layer > 0) { for (int i=1; i<=k1Layer; i++){writerN1.Write(n1Layer[i]);writerN1.Write(h1Layer[i]);} }

							writerN1.Write(sName2); writerN1.Write(x2Well);writerN1.Write(y2Well);writerN1.Write(z2Well);writerN1.Write(w2Well);
							writerN1.Write(k2Layer); if (k2Layer > 0) { for (int i=1; i<=k2Layer; i++){writerN1.Write(n2Layer[i]);writerN1.Write(h2Layer[i]);} }

							writerN1.Write(kLineSide);
							if (kLineSide > 0) { for (int i=1; i<=kLineSide; i++) { writerN1.Write(kSide1[i]); writerN1.Write(kSide2[i]); 
									int k1 = kSide1[i], k2 = kSide2[i];
									for (int k = k1; k <= k2; k++) { writerN1.Write(xSideLine[k]);writerN1.Write(ySideLine[k]);	} } }

							writerN1.Write(kPntProf);
							if (kPntProf > 0) { for (int i = 1; i <= kPntProf; i++)	{ writerN1.Write(xPntProf[i]); writerN1.Write(yPntProf[i]); } };

							writerN1.Write(kPntSign);
							if (kPntSign > 0) { for (int i = 1; i <= kPntSign; i++) { writerN1.Write(nPntSign[i]); writerN1.Write(xPntSign[i]); writerN1.Write(yPntSign[i]); } };

							writerN1.Write(kPntSide);
							if (kPntSide > 0) { for (int i = 1; i <= kPntSide; i++) { writerN1.Write(xPntSide[i]); writerN1.Write(yPntSide[i]); } };

							writerN1.Write(kPointLine);
							if (kPointLine > 0) { for (int i = 1; i <= kPointLine; i++) { writerN1.Write(xPointLake[i]); writerN1.Write(yPointLake[i]); } };
						}
						} catch (Exception e) { Console.WriteLine("The Read operation failed as expected."); } finally { fileP.Close(); readerP.Close(); fileN1.Close(); writerN1.Close(); }

					// A final read of fileAdd means that on return the ref parameters and arrays
					// describe the saved section rather than the last record copied.
					FileStream fileA2= new FileStream(fileAdd, FileMode.Open, FileAccess.Read); // Открываем файл fileAdd=STRPATHPO[15]
					BinaryReader readerA2= new BinaryReader(fileA2);
					try { nameNet = readerA2.ReadString();
						sName1 = readerA2.ReadString(); x1Well  = readerA2.ReadDouble();y1Well = readerA2.ReadDouble(); z1Well = readerA2.ReadDouble(); w1Well = readerA2.ReadDouble();
						k1Layer  = readerA2.ReadInt32();  if (k1Layer > 0) { for (int i=1; i<=k1Layer; i++){ n1Layer[i] = readerA2.ReadInt32(); h1Layer[i] = readerA2.ReadDouble(); } }
						sName2 = readerA2.ReadString(); x2Well  = readerA2.ReadDouble();y2Well = readerA2.ReadDouble(); z2Well = readerA2.ReadDouble(); w2Well = readerA2.ReadDouble();
						k2Layer  = readerA2.ReadInt32();  if (k2Layer > 0) { for (int i=1; i<=k2Layer; i++){ n2Layer[i] = readerA2.ReadInt32(); h2Layer[i] = readerA2.ReadDouble(); }}
						kLineSide = readerA2.ReadInt32();
						if (kLineSide > 0) { for (int i=1; i<=kLineSide; i++) { kSide1[i] = readerA2.ReadInt32(); kSide2[i] = readerA2.ReadInt32(); 
								int k1 = kSide1[i], k2 = kSide2[i];
								for (int k = k1; k <= k2; k++) { xSideLine[k]= readerA2.ReadDouble();ySideLine[k]= readerA2.ReadDouble(); } } }
						kPntProf = readerA2.ReadInt32(); if (kPntProf > 0) { for (int i = 1; i <= kPntProf; i++) { xPntProf[i] = readerA2.ReadDouble(); yPntProf[i] = readerA2.ReadDouble(); } };
						kPntSign = readerA2.ReadInt32(); if (kPntSign > 0) { for (int i = 1; i <= kPntSign; i++) { nPntSign[i] = readerA2.ReadInt32(); xPntSign[i] = readerA2.ReadDouble(); yPntSign[i] = readerA2.ReadDouble(); } };
						kPntSide = readerA2.ReadInt32(); if (kPntSide > 0) { for (int i = 1; i <= kPntSide; i++) { xPntSide[i] = readerA2.ReadDouble(); yPntSide[i] = readerA2.ReadDouble(); } };
						kPointLine = readerA2.ReadInt32(); if (kPointLine > 0) { for (int i = 1; i <= kPointLine; i++) { xPointLake[i] = readerA2.ReadDouble(); yPointLake[i] = readerA2.ReadDouble(); } };
					} catch (Exception e) { Console.WriteLine("The Read operation failed as expected."); } finally { fileA2.Close(); readerA2.Close(); }
				}

			} // предыдущий разрез сохранен в файле fNetSide

			// Checked after the branch above, which on normal completion never leaves fNetSide
			// deleted, so this block runs only when no section file existed on entry. In that case
			// fileAdd is not touched and the record is written directly as the first one.
			if (!File.Exists(fNetSide)==true) // Разрез запоминается самый первый
			{
				FileStream fileN= new FileStream(fNetSide, FileMode.CreateNew); // сохраняем в нем вновь запомненный разрез
				BinaryWriter writerN= new BinaryWriter( fileN );

				// This uses the same layout as the staged record, so later calls read this first
				// record with the same loops.
				writerN.Write(nameNet);
				writerN.Write(sName1); writerN.Write(x1Well);writerN.Write(y1Well);writerN.Write(z1Well);writerN.Write(w1Well);
				writerN.Write(k1Layer); if (k1Layer > 0) { for (int i=1; i<=k1Layer; i++){writerN.Write(n1Layer[i]);writerN.Write(h1Layer[i]);} }

				writerN.Write(sName2); writerN.Write(x2Well);writerN.Write(y2Well);writerN.Write(z2Well);writerN.Write(w2Well);
				writerN.Write(k2Layer); if (k2Layer > 0) { for (int i=1; i<=k2Layer; i++){writerN.Write(n2Layer[i]);writerN.Write(h2Layer[i]);} }

				writerN.Write(kLineSide);
				if (kLineSide > 0) { for (int i=1; i<=kLineSide; i++) { writerN.Write(kSide1[i]); writerN.Write(kSide2[i]); 
						int k1 = kSide1[i], k2 = kSide2[i];
						for (int k = k1; k <= k2; k++) { writerN.Write(xSideLine[k]);writerN.Write(ySideLine[k]);	} } }

				writerN.Write(kPntProf);
				if (kPntProf > 0) { for (int i = 1; i <= kPntProf; i++)	{ writerN.Write(xPntProf[i]); writerN.Write(yPntProf[i]); } };

				writerN.Write(kPntSign);
				if (kPntSign > 0) { for (int i = 1; i <= kPntSign; i++) { writerN.Write(nPntSign[i]); writerN.Write(xPntSign[i]); writerN.Write(yPntSign[i]); } };

				writerN.Write(kPntSide);
				if (kPntSide > 0) { for (int i = 1; i <= kPntSide; i++) { writerN.Write(xPntSide[i]); writerN.Write(yPntSide[i]); } };

				writerN.Write(kPointLine);
				if (kPointLine > 0) { for (int i = 1; i <= kPointLine; i++) { writerN.Write(xPointLake[i]); writerN.Write(yPointLake[i]); } };

				// Closing the stream writes the buffered record; the ref parameters are not
				// changed in this path.
				fileN.Close();
				writerN.Close();			
			}


		}
	}
}
