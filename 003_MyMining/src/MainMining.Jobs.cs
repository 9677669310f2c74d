using System;
using System.IO;
using System.Windows.Forms;

namespace MyMining
{
	public partial class MainMining
	{
		//----------------------------------------------------------
		// Job 1: traverse from field measurements ("Source Data" file)
		private void Traverse_Click(object sender, EventArgs e)
		{
			int iCond;
			if (myMin.minPath == "") return;
			myMin.MeasurementInput(out iCond);
			if (iCond < 0 || !File.Exists(myMin.fileSource)) return;
			myMin.FormLine(out iCond);
			if (iCond < 0) return;
			myMin.LineTopology();
			ShowTraverse();
		}
		// adjusted traverse lines (fline.add) and their points
		internal void ShowTraverse()
		{
			ShowClear();
			if (File.Exists(myMin.flineFile))
			{
				FileStream fs = new FileStream(myMin.flineFile, FileMode.Open, FileAccess.Read);
				BinaryReader br = new BinaryReader(fs);
				int kLines = br.ReadInt32();
				for (int k = 1; k <= kLines; k++)
				{
					br.ReadInt32();
					int n = br.ReadInt32();
					for (int i = 1; i <= n; i++)
					{
						myMin.nameAdd[i] = br.ReadString();
						myMin.xAdd[i] = br.ReadDouble();
						myMin.yAdd[i] = br.ReadDouble();
						myMin.zAdd[i] = br.ReadDouble();
						AddPoint(myMin.xAdd[i], myMin.yAdd[i]);
					}
					AddLine(n, myMin.xAdd, myMin.yAdd);
				}
				br.Close();
				fs.Close();
				ShowStatus("Traverse: " + kLines + " lines, " + (kPnt + 1) + " points");
			}
			WindowCompute();
		}
	}
}
