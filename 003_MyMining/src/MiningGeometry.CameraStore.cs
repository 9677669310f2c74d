using System;
using System.IO;
using System.Windows.Forms;

namespace MyMining
{
	internal partial class MiningGeometry
	{
		public static void CameraStoreCopy(string fStore1, string fStore2)
		{
			if (File.Exists(fStore1))
			{
				// open binary reader
				int iNumUnits = 0;                  // number of units in a camera store
				int iNumPoints = 0;                 // number of object markers in the saved store
				string sNumStores = "";
				string sTriServer = "";
				string sCamera = "";
				string sComment = "";
				string sFolder = "";
				string sTemp = "";
				string sNumUnits = "";
				string sNumPoints = "";
				int iNumStores = 0;
				string[] sUnits = new string[50];
				string[] sUnits2 = new string[50];
				string[] sUnits3 = new string[50];
				string[] sPointsX = new string[150];
				string[] sPointsY = new string[150];
				FileStream savedStore = new FileStream(fStore1, FileMode.Open, FileAccess.Read);
				BinaryReader reader = new BinaryReader(savedStore);

				// open binary writer
				// delete file if it exists
				FileStream savedStore2;
				try
				{
					if (File.Exists(fStore2))
					{
						File.Delete(fStore2);
					}
					savedStore2 = new FileStream(fStore2, FileMode.CreateNew);
				}
				catch
				{
					reader.Close();
					throw;
				}
				BinaryWriter writer = new BinaryWriter(savedStore2);

				// copy content record by record
				try
				{
					// read number of stores in this file
					sNumStores = reader.ReadString();
					writer.Write(sNumStores);
					iNumStores = Convert.ToInt32(sNumStores);
					// loop through all stores
					for (int i = 1; i <= iNumStores; i++)
                    {
						// read first record (triserver subfolder, all others are keyed to this)
						sTriServer = reader.ReadString();
						sCamera = reader.ReadString();
						sComment = reader.ReadString();
						sFolder = reader.ReadString();
						sTemp = reader.ReadString();
						sNumUnits = reader.ReadString(); // 6
						sNumPoints = reader.ReadString(); // 7
						writer.Write(sTriServer);
						writer.Write(sCamera);
						writer.Write(sComment);
						writer.Write(sFolder);
						writer.Write(sTemp);
						writer.Write(sNumUnits);
						writer.Write(sNumPoints);

						iNumUnits = Convert.ToInt32(sNumUnits);
						iNumPoints = Convert.ToInt32(sNumPoints);

						if (iNumUnits > 0)
						{
							// read in all units
							for (int j = 1; j <= iNumUnits; j++)
							{
								sUnits[j] = reader.ReadString();
								sUnits2[j] = reader.ReadString();
								sUnits3[j] = reader.ReadString();
							}
							// and write out again
							for (int j = 1; j <= iNumUnits; j++)
							{
								writer.Write(sUnits[j]);
								writer.Write(sUnits2[j]);
								writer.Write(sUnits3[j]);
							}
						}

						if (iNumPoints > 0)
						{
							// read in all points
							for (int j = 1; j <= iNumPoints; j++)
							{
								sPointsX[j] = reader.ReadString();
								sPointsY[j] = reader.ReadString();
							}
							// and write out again
							for (int j = 1; j <= iNumPoints; j++)
							{
								writer.Write(sPointsX[j]);
								writer.Write(sPointsY[j]);
							}
						}

					}
				}
				catch (Exception)
				{
					Console.WriteLine("The Read operation failed as expected.");
					throw;
				}
				finally
				{
					savedStore.Close();
					reader.Close();
					savedStore2.Close();
					writer.Close();
				}

			}

		}

	}

}
