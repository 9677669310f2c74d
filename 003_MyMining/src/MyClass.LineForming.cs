/*
 * Builds elevations for survey lines from binary files and writes the derived line files that
 * LineAdjust then works from. Node points and line points are read first, and every line point is
 * gathered into one flat run of name, height and height difference. Heights are carried along each
 * line from control points (nameGeo/GeoZ) or from lines already solved, and the result is spread
 * evenly over the steps. Each point name seen several times then gets the median of its heights.
 * When there are no nodes, it writes the line, error, point and line-list files in that order. All
 * state lives in shared class fields, and the arrays are indexed from 1.
 */
using System;
using System.Windows.Forms;
using System.IO;

namespace MyMining
{
public partial class MyClass { public void LineForming()
    {
//Формирвание линий визирования
kNode=0;
// A missing node file ends the method here, after kNode was reset to 0, so LineAdjust at the end
// is not called either.
if(!File.Exists(fileNode))
    return;
FileStream fs1=new FileStream(fileNode,FileMode.Open,FileAccess.Read);
BinaryReader br1=new BinaryReader(fs1);
// Node file layout: an Int32 count, then name, X, Y and Z for each node.
kNode=br1.ReadInt32();
if(kNode>0)
  {
for(int i=1;i<=kNode;i++)
   {
nameNode[i]=br1.ReadString();
xNode[i]=br1.ReadDouble();
yNode[i]=br1.ReadDouble();
zNode[i]=br1.ReadDouble();
   }
  }
br1.Close();
fs1.Close();
if(!File.Exists(flineTopo))
    return;
FileStream fs2=new FileStream(flineTopo,FileMode.Open,FileAccess.Read);
BinaryReader br2=new BinaryReader(fs2);
// Each line record holds an Int32 point count, then nine values per point. The per-line arrays are
// overwritten for every line, while nameStat, zStat and hStat collect all points of all lines at
// running index ks.
kLineTopo=br2.ReadInt32();
int ks=0;
for(int i=1;i<=kLineTopo;i++)
   {
AdditionalCount=br2.ReadInt32();
LinePointCounts[i]=AdditionalCount;
for(int j=1;j<=AdditionalCount;j++)
   {
nameDop[j]=br2.ReadString();
LinePointX[j]=br2.ReadDouble();
LinePointY[j]=br2.ReadDouble();
LinePointZ[j]=br2.ReadDouble();
distDop[j]=br2.ReadDouble();
AdditionalHorizontal[j]=br2.ReadDouble();
AdditionalReversal[j]=br2.ReadDouble();
LineHeightDiffs[j]=br2.ReadDouble();
LineAzimuths[j]=br2.ReadDouble();
ks++;
nameStat[ks]=nameDop[j];
zStat[ks]=LinePointZ[j];
hStat[ks]=LineHeightDiffs[j];
   }
   }
br2.Close();
fs2.Close();
// LineStart and LineEnd mark each line's slice of the flat arrays; for example, counts 4 and 3
// give slices 1..4 and 5..7.
LineStart[1]=1;
LineEnd[1]=LinePointCounts[1];
if(kLineTopo>1)
  {
for(int i=2;i<=kLineTopo;i++)
   {
LineStart[i]=LineEnd[i-1]+1;
LineEnd[i]=LineEnd[i-1]+LinePointCounts[i];
   }
  }
int ifin=0;
// ifin becomes 1 at the first control point with a nonzero GeoZ. Without one, the height pass and
// the median step are skipped and kHeight stays 0.
for(int i=1;i<=GeoCount;i++)
  {
if(GeoZ[i]!=0.0)
  {
ifin++;
break;
}
}
int n1=0;
int n2=0;
int kp=0;
int ig=0;
int ik=0;
int n=0;
int ih=0;
int ic=0;
int kHeight=0;
if(ifin>0)
  {
// Runs at most kLineTopo passes. Solved lines are appended to namePnt/PointZ, so later passes can
// reach lines joined to them by point name. ik counts lines still holding a zero height, and a
// pass with none ends the loop.
for(int ktt=1;ktt<=kLineTopo;ktt++)
   {
ik=0;
for(int kti=1;kti<=kLineTopo;kti++)
  {
n1=LineStart[kti];
n2=LineEnd[kti];
// This searches only this line's slice for an exact 0.0, which the code treats as an unknown
// height.
if(Array.IndexOf(zStat,0.0,n1,n2-n1+1)>=0)
   {
ik++;
ig=0;
for(int kk=1;kk<=GeoCount;kk++)
  {
if(nameStat[n1]==nameGeo[kk])
   {
if(GeoZ[kk]==0.0)
   break;
ig++;
zStat[n1]=GeoZ[kk];
break;
   }
  }
for(int kk=1;kk<=GeoCount;kk++)
  {
if(nameStat[n2]==nameGeo[kk])
   {
if(GeoZ[kk]==0.0)
   break;
ig++;
zStat[n2]=GeoZ[kk];
break;
   }
  }
n=0;
// Points from solved lines are used only when neither end matched a control point, and the end
// point is tried only when the start point was not found.
if(kp>0&&ig==0)
  {
for(int i=1;i<=kp;i++)
   {
if(nameStat[n1]==namePnt[i])
   {
n++;
zStat[n1]=PointZ[i];
break;
   }
  }
if(n==0)
  {
for(int i=1;i<=kp;i++)
   {
if(nameStat[n2]==namePnt[i])
   {
n++;
zStat[n2]=PointZ[i];
break;
   }
  }
  }
}
ih=n;
ic=ig;
HeightCorrection=0.0;
// The sum runs to n2 inclusive, so it also takes in hStat of the last point.
for(int i=n1;i<=n2;i++)
   {
HeightCorrection+=hStat[i];
  }
n=0;
if(ih==0&&ic==0)
  {
// With no known end, the first interior point that matches a control point with a nonzero height
// is the anchor. Heights are chained forward to n2 and backward to n1 from it. A line with no such
// point is left for a later pass.
int kz=0;
for(int i=n1+1;i<n2;i++)
  {
for(int j=1;j<=GeoCount;j++)
    {
if(GeoZ[j]!=0.0 && nameStat[i]==nameGeo[j])
  {
kz=i;
zStat[i]=GeoZ[j];
break;
}
   }
if(kz>0)
   break;
  }
if(kz==0)
  continue;
for(int kk=kz;kk<n2;kk++)
  {
n++;
zStat[kk+1]=zStat[kk]+hStat[kk];
  }
int kl=kz;
for(int i=n1;i<kz;i++)
  {
n++;
kl--;
zStat[kl]=zStat[kl+1]-hStat[kl];
  }
}
// Both ends are known and differ. The gap between their height difference and the summed hStat is
// divided by n2-n1 and subtracted from every step before heights are chained again. For example,
// ends 100 and 110 with a sum of 9 over four steps give 0.25 per step.
if(zStat[n1]!=0.0 && zStat[n2]!=0.0 && nameStat[n1]!=nameStat[n2])
  {
EndElevationDiff=zStat[n2]-zStat[n1];
HeightDiff2=HeightCorrection;
HeightCorrection=EndElevationDiff-HeightDiff2;
HeightCorrection=HeightCorrection/(n2-n1);
for(int i=n1;i<n2;i++)
  {
n++;
hStat[i]-=HeightCorrection;
zStat[i+1]=zStat[i]+hStat[i];
  }
}
// Only the start height is known, so heights are chained forward.
if(zStat[n1]!=0.0 && zStat[n2]==0.0)
   {
for(int i=n1;i<n2;i++)
  {
n++;
zStat[i+1]=zStat[i]+hStat[i];
  }
   }
// Only the end height is known, so heights are chained backward from n2.
if(zStat[n1]==0.0 && zStat[n2]!=0.0)
   {
int kl=n2;
for(int i=n1;i<n2;i++)
  {
n++;
kl--;
zStat[kl]=zStat[kl+1]-hStat[kl];
  }
   }
// The line starts and ends at the same name, so the whole summed hStat is spread over its n2-n1
// steps.
if(zStat[n1]!=0.0 && nameStat[n1]==nameStat[n2])
  {
HeightCorrection=HeightCorrection/(n2-n1);
for(int i=n1;i<n2;i++)
  {
n++;
hStat[i]-=HeightCorrection;
zStat[i+1]=zStat[i]+hStat[i];
  }
   }
// n counts heights written for this line. Only then are its points appended, with numStat holding
// the line number.
if(n>0)
  {
for(int i=n1;i<=n2;i++)
  {
kp++;
numStat[kp]=kti;
namePnt[kp]=nameStat[i];
PointZ[kp]=zStat[i];
  }
   }
   }
  }
if(ik==0)
    break;
   }
n=0;
// Groups every stored occurrence of each point name. LineStart is reused here to list indices
// already taken, and LineEnd to hold the group's line numbers, so the line slices above are no
// longer valid after this.
for(int i=1;i<=kp;i++)
   {
ig=0;
if(n>0)
  {
for(int j=1;j<=n;j++)
   {
if(LineStart[j]==i)
  {
ig++;
break;
   }
  }
  }
if(ig>0)
     continue;
n2=1;
LineEnd[n2]=numStat[i];
EndPointNames[n2]=namePnt[i];
GroupPointElevations[n2]=PointZ[i];
n++;
LineStart[n]=i;
n1=i+1;
for(int j=n1;j<=kp;j++)
  {
ik=0;
if(n>0)
   {
for(int jj=1;jj<=n;jj++)
  {
if(LineStart[jj]==j)
   {
ik++;
break;
  }
   }
   }
if(ik>0)
     continue;
if(namePnt[i]!=namePnt[j])
     continue;
n2++;
LineEnd[n2]=numStat[j];
EndPointNames[n2]=namePnt[j];
GroupPointElevations[n2]=PointZ[j];
n++;
LineStart[n]=j;
   }
if(n2>1)
  {
ic=0;
double zt=0.0;
// Exchange sort, ascending by height, that swaps the line numbers along with the heights.
for(int ia=1;ia<n2;ia++)
  {
n1=ia+1;
for(int j=n1;j<=n2;j++)
   {
if(GroupPointElevations[ia]>GroupPointElevations[j])
  {
ic=LineEnd[ia];
zt=GroupPointElevations[ia];
LineEnd[ia]=LineEnd[j];
GroupPointElevations[ia]=GroupPointElevations[j];
LineEnd[j]=ic;
GroupPointElevations[j]=zt;
  }
   }
  }
  }
kHeight++;
FirstPointName[kHeight]=EndPointNames[1];
FirstPointZ[kHeight]=GroupPointElevations[1];
// FirstPointZ is the median height of the group. For six values, n1=3 and the count is even, so
// the third and fourth are averaged.
if(n2==2)
    FirstPointZ[kHeight]=0.5*(GroupPointElevations[1]+GroupPointElevations[2]);
if(n2==3)
    FirstPointZ[kHeight]=GroupPointElevations[2];
if(n2==4)
    FirstPointZ[kHeight]=0.5*(GroupPointElevations[2]+GroupPointElevations[3]);
if(n2==5)
    FirstPointZ[kHeight]=GroupPointElevations[3];
if(n2>5)
  {
n1=n2/2;
FirstPointZ[kHeight]=(n2%2==1)?GroupPointElevations[n1+1]:0.5*(GroupPointElevations[n1]+GroupPointElevations[n1+1]);
  }
   }
  }
if(!File.Exists(flineTopo))
    return;
FileStream fs3=new FileStream(flineTopo,FileMode.Open,FileAccess.Read);
BinaryReader br3=new BinaryReader(fs3);
if(File.Exists(fileAdd))
    File.Delete(fileAdd);
FileStream fs4=new FileStream(fileAdd,FileMode.CreateNew);
BinaryWriter bw4=new BinaryWriter(fs4);
// fileAdd keeps eight values per point: the two readings are replaced by LineAngles.
kLineTopo=br3.ReadInt32();
bw4.Write(kLineTopo);
for(int i=1;i<=kLineTopo;i++)
  {
AdditionalCount=br3.ReadInt32();
HeightCorrection=0.0;
for(int j=1;j<=AdditionalCount;j++)
    {
nameDop[j]=br3.ReadString();
LinePointX[j]=br3.ReadDouble();
LinePointY[j]=br3.ReadDouble();
LinePointZ[j]=br3.ReadDouble();
distDop[j]=br3.ReadDouble();
AdditionalHorizontal[j]=br3.ReadDouble();
AdditionalReversal[j]=br3.ReadDouble();
LineHeightDiffs[j]=br3.ReadDouble();
LineAzimuths[j]=br3.ReadDouble();
HeightCorrection+=LineHeightDiffs[j];
    }
// The arrays are passed by ref, and the values written below are those present after these two
// calls.
CalcAngle(AdditionalCount,ref AdditionalReversal,ref AdditionalHorizontal,ref LineAngles);
CalcLine(AdditionalCount,ref LinePointX,ref LinePointY,ref distDop,ref LineAngles,ref LineAzimuths);
bw4.Write(AdditionalCount);
for(int j=1;j<=AdditionalCount;j++)
    {
// A point whose name has a median height takes it as Z.
if(kHeight>0)
  {
for(int jk=1;jk<=kHeight;jk++)
   {
if(nameDop[j]==FirstPointName[jk])
  {
LinePointZ[j]=FirstPointZ[jk];
  break;
 }
   }
 }
bw4.Write(nameDop[j]);
bw4.Write(LinePointX[j]);
bw4.Write(LinePointY[j]);
bw4.Write(LinePointZ[j]);
bw4.Write(distDop[j]);
bw4.Write(LineAngles[j]);
bw4.Write(LineHeightDiffs[j]);
bw4.Write(LineAzimuths[j]);
    }
  }
br3.Close();
fs3.Close();
bw4.Close();
fs4.Close();
// With a single line, the node file is rewritten holding only a zero count, so the branch below
// runs.
if(kLineTopo==1)
  {
kNode=0;
if(File.Exists(fileNode))
    File.Delete(fileNode);
FileStream fs5=new FileStream(fileNode,FileMode.CreateNew);
BinaryWriter bw5=new BinaryWriter(fs5);
bw5.Write(kNode);
bw5.Close();
fs5.Close();
  }
// Runs only when there are no nodes. Otherwise LineAdjust follows directly.
if(kNode==0)
  {
if(!File.Exists(fileAdd))
    return;
FileStream fs6=new FileStream(fileAdd,FileMode.Open,FileAccess.Read);
BinaryReader br6=new BinaryReader(fs6);
if(File.Exists(flineTopo))
    File.Delete(flineTopo);
// flineTopo is replaced by fileAdd's content in the eight-value layout, which the later reads of
// flineTopo depend on.
FileStream fs7=new FileStream(flineTopo,FileMode.CreateNew);
BinaryWriter bw7=new BinaryWriter(fs7);
kLineTopo=br6.ReadInt32();
bw7.Write(kLineTopo);
if(File.Exists(ferrorNode))
    File.Delete(ferrorNode);
FileStream fs8=new FileStream(ferrorNode,FileMode.CreateNew);
BinaryWriter bw8=new BinaryWriter(fs8);
bw8.Write(kLineTopo);
for(int i=1;i<=kLineTopo;i++)
  {
int kAdd=0;
AdditionalCount=br6.ReadInt32();
for(int j=1;j<=AdditionalCount;j++)
    {
nameDop[j]=br6.ReadString();
LinePointX[j]=br6.ReadDouble();
LinePointY[j]=br6.ReadDouble();
LinePointZ[j]=br6.ReadDouble();
distDop[j]=br6.ReadDouble();
LineAngles[j]=br6.ReadDouble();
LineHeightDiffs[j]=br6.ReadDouble();
LineAzimuths[j]=br6.ReadDouble();
    }
bw7.Write(AdditionalCount);
for(int j=1;j<=AdditionalCount;j++)
    {
bw7.Write(nameDop[j]);
bw7.Write(LinePointX[j]);
bw7.Write(LinePointY[j]);
bw7.Write(LinePointZ[j]);
bw7.Write(distDop[j]);
bw7.Write(LineAngles[j]);
bw7.Write(LineHeightDiffs[j]);
bw7.Write(LineAzimuths[j]);
    }
n=0;
// For ferrorNode, the second-to-last point is matched to control points by name, and the last
// point only if that finds nothing. X and Y gaps are absolute differences. The Z gap stays 0
// unless both heights are nonzero.
for(int k=1;k<=GeoCount;k++)
   {
if(nameDop[AdditionalCount-1]==nameGeo[k])
  {
n++;
kAdd++;
indLine[kAdd]=i;
nameAdd[kAdd]=nameDop[AdditionalCount-1];
xAdd[kAdd]=Math.Abs(LinePointX[AdditionalCount-1]-GeoX[k]);
yAdd[kAdd]=Math.Abs(LinePointY[AdditionalCount-1]-GeoY[k]);
zAdd[kAdd]=0.0;
if(LinePointZ[AdditionalCount-1]!=0.0 && GeoZ[k]!=0.0)
   zAdd[kAdd]=Math.Abs(LinePointZ[AdditionalCount-1]-GeoZ[k]);
  }
   }
if(n==0)
   {
for(int k=1;k<=GeoCount;k++)
  {
if(nameDop[AdditionalCount]==nameGeo[k])
   {
n++;
kAdd++;
indLine[kAdd]=i;
nameAdd[kAdd]=nameDop[AdditionalCount];
xAdd[kAdd]=Math.Abs(LinePointX[AdditionalCount]-GeoX[k]);
yAdd[kAdd]=Math.Abs(LinePointY[AdditionalCount]-GeoY[k]);
zAdd[kAdd]=0.0;
if(LinePointZ[AdditionalCount]!=0.0 && GeoZ[k]!=0.0)
    zAdd[kAdd]=Math.Abs(LinePointZ[AdditionalCount]-GeoZ[k]);
   }
  }
   }
bw8.Write(kAdd);
for(int k=1;k<=kAdd;k++)
   {
bw8.Write(indLine[k]);
bw8.Write(nameAdd[k]);
bw8.Write(xAdd[k]);
bw8.Write(yAdd[k]);
bw8.Write(zAdd[k]);
   }
  }
br6.Close();
fs6.Close();
bw7.Close();
fs7.Close();
bw8.Close();
fs8.Close();
if(!File.Exists(flineTopo))
    return;
FileStream fs10=new FileStream(flineTopo,FileMode.Open,FileAccess.Read);
BinaryReader br10=new BinaryReader(fs10);
if(File.Exists(fpointFile))
   File.Delete(fpointFile);
FileStream fs11=new FileStream(fpointFile,FileMode.CreateNew);
BinaryWriter bw11=new BinaryWriter(fs11);
ik=0;
kLineTopo=br10.ReadInt32();
for(int i=1;i<=kLineTopo;i++)
    {
AdditionalCount=br10.ReadInt32();
for(int j=1;j<=AdditionalCount;j++)
    {
nameDop[j]=br10.ReadString();
LinePointX[j]=br10.ReadDouble();
LinePointY[j]=br10.ReadDouble();
LinePointZ[j]=br10.ReadDouble();
distDop[j]=br10.ReadDouble();
LineAngles[j]=br10.ReadDouble();
LineHeightDiffs[j]=br10.ReadDouble();
LineAzimuths[j]=br10.ReadDouble();
    }
n=0;
// Each line is cut at its first point, from the third onward, whose name matches a control point;
// seven points with a match at the fifth keep five.
if(AdditionalCount>2)
      {
for(int j=3;j<=AdditionalCount;j++)
    {
for(int ii=1;ii<=GeoCount;ii++)
   {
if(nameDop[j]==nameGeo[ii])
  {
n=j;
break;
 }
   }
if(n>0)
   break;
  }
if(n>2)
    AdditionalCount=n;
      }
ik++;
// fpointFile has no leading count, and each record starts with the line number. ik counts the
// records so that flineFile can be prefixed with it.
bw11.Write(i);
bw11.Write(AdditionalCount);
for(int j=1;j<=AdditionalCount;j++)
    {
bw11.Write(nameDop[j]);
bw11.Write(LinePointX[j]);
bw11.Write(LinePointY[j]);
bw11.Write(LinePointZ[j]);
    }
   }
br10.Close();
fs10.Close();
bw11.Close();
fs11.Close();
n=0;
if(!File.Exists(fpointFile))
    return;
FileStream fs12=new FileStream(fpointFile,FileMode.Open,FileAccess.Read);
BinaryReader br12=new BinaryReader(fs12);
if(File.Exists(flineFile))
   File.Delete(flineFile);
FileStream fs13=new FileStream(flineFile,FileMode.CreateNew);
BinaryWriter bw13=new BinaryWriter(fs13);
bw13.Write(ik);
for(int i=1;i<=ik;i++)
   {
n=br12.ReadInt32();
AdditionalCount=br12.ReadInt32();
for(int j=1;j<=AdditionalCount;j++)
    {
nameDop[j]=br12.ReadString();
LinePointX[j]=br12.ReadDouble();
LinePointY[j]=br12.ReadDouble();
LinePointZ[j]=br12.ReadDouble();
    }
bw13.Write(n);
bw13.Write(AdditionalCount);
for(int j=1;j<=AdditionalCount;j++)
    {
bw13.Write(nameDop[j]);
bw13.Write(LinePointX[j]);
bw13.Write(LinePointY[j]);
bw13.Write(LinePointZ[j]);
    }
   }
br12.Close();
fs12.Close();
bw13.Close();
fs13.Close();
   }
// Reached only when no earlier return was taken.
LineAdjust();
    }
}
}
