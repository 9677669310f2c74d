/*
 * Joins surveyed traverse lines at shared junction points and cleans the result, all through
 * binary files and shared 1-based class arrays. LineAdjust reads the junction list, moves each
 * junction to the mean of the line points that carry its name, and copies those positions back
 * into every line. It repeats until every line end lies within 0.001 of its junction. It then
 * trims each line at its first junction after the second point, drops lines with the same point
 * sequence, and calls LineDelete. LineDelete removes lines made of the same points and repeated
 * segments, and writes each remaining segment as a two-point polygon. GradToRad and Inverse are
 * standalone numeric helpers.
 */
using System;
using System.IO;
namespace MyProfile {

public partial class MyClass {

          // Склейка линий и вычисление координат

          public void LineAdjust ()
          {
          // Every stage reads a whole file into the shared arrays nameDop, DopX, DopY, DopZ and
          // the other Dop fields, one line at a time, and overwrites them with each new line. So a
          // record must be processed before the next one is read. A line record is an Int32 point
          // count followed, for each point, by a name and seven doubles: x, y, height, distance,
          // angle, height difference and azimuth. Every array is indexed from 1.
          double d = 0;
          double dxx, dyy;
          double summa, nn;
          double dd = d;
          dyy = d;
          dxx = d;

          //  Считываение координат сеточных узлов 

          kNode = 0;
          if (! File.Exists (fileNode)) {
          return;
          }

          FileStream fst0 = new FileStream (fileNode, FileMode.Open, FileAccess.Read);
          BinaryReader br0 = new BinaryReader (fst0);

          kNode = br0.ReadInt32 ();
          if (kNode > 0) {
          for (int i = 1; i <= kNode; i++) {
          nameNode [i] = br0.ReadString ();
          xNode [i] = br0.ReadDouble ();
          yNode [i] = br0.ReadDouble ();
          zNode [i] = br0.ReadDouble ();
          }
          }
          br0.Close ();
          fst0.Close ();

          //  Поиск точек для скленки координат на линейных объектах

          if (kNode > 0) {

          // ferrorNode is always recreated from scratch. For each node it holds the number of
          // matches, then one record per match: line index, name, and the absolute x, y and z
          // offsets from the node mean. LineDelete reads this layout back.
          if (File.Exists (ferrorNode)) {
          File.Delete (ferrorNode);
          }

          FileStream fsn = new FileStream (ferrorNode, FileMode.CreateNew);
          BinaryWriter bwn = new BinaryWriter (fsn);

          bwn.Write (kNode);

          // The line file is read again from the start for every node, so this first pass costs
          // kNode full reads of fileAdd.
          for (int i = 1; i <= kNode; i++) {

          if (! File.Exists (fileAdd)) {
          return;
          }

          FileStream fst = new FileStream (fileAdd, FileMode.Open, FileAccess.Read);
          BinaryReader brd = new BinaryReader (fst);

          kLineTopo = brd.ReadInt32 ();
          kAdd = 0;
          dd = 0;
          dxx = 0;
          dyy = 0;
          summa = 0;
          nn = 0;
          // kAdd, dxx, dyy, nn and summa are reset above for each node, so they only gather
          // matches for node i.
          for (int j = 1; j <= kLineTopo; j++) {
          DopCount = brd.ReadInt32 ();
          for (int ii = 1; ii <= DopCount; ii++) {
          nameDop [ii] = brd.ReadString ();
          DopX [ii] = brd.ReadDouble ();
          DopY [ii] = brd.ReadDouble ();
          DopZ [ii] = brd.ReadDouble ();
          distDop [ii] = brd.ReadDouble ();
          DopAngle [ii] = brd.ReadDouble ();
          DopHeightDifference [ii] = brd.ReadDouble ();
          DopAzimuth [ii] = brd.ReadDouble ();
          }
          // The scan runs backward from the last point and stops below index 3, so the first two
          // points of a line never match. For example, with DopCount 5, ja takes 5, 4 and 3, then
          // reaches 2 and stops. Lines with fewer than 3 points are skipped.
          if (DopCount >= 3) {
          int ja = DopCount + 1;
          for (int jj = 1; jj <= DopCount; jj++) {
          ja--;
          if (ja < 3) {
          break;
          }
          // Only the last occurrence of the node name in a line is taken, because both branches of
          // the match end the scan. indLine records which line, by its 1-based position in the
          // file, produced each match.
          if (nameDop [ja] == nameNode [i]) {
          kAdd++;
          indLine [kAdd] = j;
          nameAdd [kAdd] = nameDop [ja];
          xAdd [kAdd] = DopX [ja];
          yAdd [kAdd] = DopY [ja];
          zAdd [kAdd] = DopZ [ja];
          dxx += DopX [ja];
          dyy += DopY [ja];
          // A height of exactly zero is treated as missing. The point's x and y still enter the
          // mean, but it adds nothing to nn or summa, so the height mean uses only the real
          // heights.
          if (DopZ [ja] == 0) {
          break;
          }
          nn += 1;
          summa += DopZ [ja];
          break;
          }
          }
          }
          }
          brd.Close ();
          fst.Close ();

          // A node that no line carries from its third point on keeps its position.
          if (kAdd > 0) {
          dxx /= kAdd;
          dyy /= kAdd;
          if (nn > 0) {
          summa /= nn;
          }
          // The node moves to the plain mean of its matched points. For example, matches at x
          // 100.02 and 99.98 give 100.00.
          xNode [i] = dxx;
          yNode [i] = dyy;
          zNode [i] = summa;
          }

          bwn.Write (kAdd);
          for (int k = 1; k <= kAdd; k++) {
          // The offsets are absolute distances from the new mean. DeltaZ is computed only when
          // both the point height and the mean height are non-zero, otherwise it is written as 0.
          DeltaX = Math.Abs (xAdd [k] - dxx);
          DeltaY = Math.Abs (yAdd [k] - dyy);
          DeltaZ = 0;
          if (zAdd [k] != 0 && summa != 0) {
          DeltaZ = Math.Abs (zAdd [k] - summa);
          }
          bwn.Write (indLine [k]);
          bwn.Write (nameAdd [k]);
          bwn.Write (DeltaX);
          bwn.Write (DeltaY);
          bwn.Write (DeltaZ);
          }

          }
          bwn.Close ();
          fsn.Close ();
          }

          // The adjustment loop runs at most kNode passes, and one pass when there are no nodes,
          // as for a single traverse, so that its control points are put where they are given.
          // Each pass substitutes node positions into the lines, adjusts them, re-averages the
          // nodes and rewrites fileAdd. The break at the end of the loop leaves early as soon as
          // every line end agrees with its node.
          for (int k1 = 1; k1 <= Math.Max (kNode, 1); k1++) {

          if (! File.Exists (fileAdd)) {
          return;
          }

          FileStream fst2 = new FileStream (fileAdd, FileMode.Open, FileAccess.Read);
          BinaryReader br2 = new BinaryReader (fst2);


          // flineTopo is rebuilt fully each pass from fileAdd. Its line count is copied unchanged
          // because no line is dropped here.
          if (File.Exists (flineTopo)) {
          File.Delete (flineTopo);
          }
          FileStream fslt = new FileStream (flineTopo, FileMode.CreateNew);
          BinaryWriter bwt = new BinaryWriter (fslt);
          kLineTopo = br2.ReadInt32 ();
          bwt.Write (kLineTopo);

          for (int j = 1; j <= kLineTopo; j++) {
          DopCount = br2.ReadInt32 ();
          for (int ii = 1; ii <= DopCount; ii++) {
          nameDop [ii] = br2.ReadString ();
          DopX [ii] = br2.ReadDouble ();
          DopY [ii] = br2.ReadDouble ();
          DopZ [ii] = br2.ReadDouble ();
          distDop [ii] = br2.ReadDouble ();
          DopAngle [ii] = br2.ReadDouble ();
          DopHeightDifference [ii] = br2.ReadDouble ();
          DopAzimuth [ii] = br2.ReadDouble ();
          // The node loop runs before the Geo loop. A name found in both therefore ends up with
          // the GeoX, GeoY and GeoZ values. A zero node or Geo height leaves the point's own
          // height in place, while x and y are always replaced.
          for (int i = 1; i <= kNode; i++) {
          if (nameDop [ii] == nameNode [i]) {
          DopX [ii] = xNode [i];
          DopY [ii] = yNode [i];
          if (zNode [i] == 0) {
          break;
          }
          DopZ [ii] = zNode [i];
          break;
          }
          }
          for (int i = 1; i <= GeoCount; i++) {
          if (nameDop [ii] == nameGeo [i]) {
          DopX [ii] = GeoX [i];
          DopY [ii] = GeoY [i];
          if (GeoZ [i] == 0) {
          break;
          }
          DopZ [ii] = GeoZ [i];
          break;
          }
          }
          }

          // AdjustLine receives the substituted names, coordinates, distances, angles and azimuths
          // by reference and may rewrite them before the line is written. DopZ and
          // DopHeightDifference are not passed to it, so they are written as substituted above.
          AdjustLine (DopCount, ref nameDop, ref DopX, ref DopY, ref distDop, ref DopAngle, ref DopAzimuth);

          bwt.Write (DopCount);
          for (int i = 1; i <= DopCount; i++) {
          bwt.Write (nameDop [i]);
          bwt.Write (DopX [i]);
          bwt.Write (DopY [i]);
          bwt.Write (DopZ [i]);
          bwt.Write (distDop [i]);
          bwt.Write (DopAngle [i]);
          bwt.Write (DopHeightDifference [i]);
          bwt.Write (DopAzimuth [i]);
          }

          }

          br2.Close ();
          fst2.Close ();
          bwt.Close ();
          fslt.Close ();



          // ncl counts, across all nodes in this pass, the line-end points that still lie more
          // than 0.001 from their node's new mean. It is set to zero once per pass, not once per
          // node.
          int ncl = 0;

          for (int i5 = 1; i5 <= kNode; i5++) {

          kAdd = 0;
          dd = 0;
          dxx = 0;
          dyy = 0;
          summa = 0;
          nn = 0;

          if (! File.Exists (flineTopo)) {
          return;
          }

          // flineTopo is reopened for each node, so this re-averaging also reads the whole file
          // kNode times per pass.
          FileStream fst4 = new FileStream (flineTopo, FileMode.Open, FileAccess.Read);
          BinaryReader br4 = new BinaryReader (fst4);
          kLineTopo = br4.ReadInt32 ();


          for (int j = 1; j <= kLineTopo; j++) {
          DopCount = br4.ReadInt32 ();
          for (int i = 1; i <= DopCount; i++) {
          nameDop [i] = br4.ReadString ();
          DopX [i] = br4.ReadDouble ();
          DopY [i] = br4.ReadDouble ();
          DopZ [i] = br4.ReadDouble ();
          distDop [i] = br4.ReadDouble ();
          DopAngle [i] = br4.ReadDouble ();
          DopHeightDifference [i] = br4.ReadDouble ();
          DopAzimuth [i] = br4.ReadDouble ();
          }
          // Here only the last two points of each line are compared with the node. For example, a
          // line A, B, N3, N7 gives node N7 its last point and node N3 its second-to-last. A line
          // can add two matches if both end names equal the node.
          if (nameDop [DopCount - 1] == nameNode [i5]) {
          kAdd++;
          nameAdd [kAdd] = nameDop [DopCount - 1];
          xAdd [kAdd] = DopX [DopCount - 1];
          yAdd [kAdd] = DopY [DopCount - 1];
          zAdd [kAdd] = DopZ [DopCount - 1];
          dxx += DopX [DopCount - 1];
          dyy += DopY [DopCount - 1];
          // As in the first pass, only non-zero heights enter the height mean, which is stored
          // in zNode.
          if (DopZ [DopCount - 1] != 0) {
          nn += 1;
          summa += DopZ [DopCount - 1];
          }
          }
          if (nameDop [DopCount] == nameNode [i5]) {
          kAdd++;
          nameAdd [kAdd] = nameDop [DopCount];
          xAdd [kAdd] = DopX [DopCount];
          yAdd [kAdd] = DopY [DopCount];
          zAdd [kAdd] = DopZ [DopCount];
          dxx += DopX [DopCount];
          dyy += DopY [DopCount];
          if (DopZ [DopCount] != 0) {
          nn += 1;
          summa += DopZ [DopCount];
          }
          }
          }
          br4.Close ();
          fst4.Close ();

          // Nodes that no line ends on keep their previous position, and they add nothing to ncl.
          if (kAdd != 0) {

          dxx /= kAdd;
          dyy /= kAdd;
          if (nn > 0) {
          summa /= nn;
          }
          xNode [i5] = dxx;
          yNode [i5] = dyy;
          zNode [i5] = summa;

          for (int i = 1; i <= kAdd; i++) {
          DeltaX = Math.Abs (xAdd [i] - dxx);
          DeltaY = Math.Abs (yAdd [i] - dyy);
          d = Math.Sqrt (DeltaX * DeltaX + DeltaY * DeltaY);
          // 0.001 is in the file's coordinate units. A matched end farther than this from the new
          // mean means the lines still disagree at this node.
          if (d > 0.001) {
          ncl += 1;
          }
          }
          }
          }

          if (! File.Exists (flineTopo)) {
          return;
          }

          // fileAdd is rewritten from flineTopo with the updated node positions and the Geo
          // overrides. The next pass therefore starts from the adjusted lines and the latest node
          // means. AdjustLine is not applied in this rewrite.
          FileStream fst8 = new FileStream (flineTopo, FileMode.Open, FileAccess.Read);
          BinaryReader br8 = new BinaryReader (fst8);

          if (File.Exists (fileAdd)) {
          File.Delete (fileAdd);
          }
          FileStream fsl = new FileStream (fileAdd, FileMode.CreateNew);
          BinaryWriter bwf = new BinaryWriter (fsl);
          kLineTopo = br8.ReadInt32 ();
          bwf.Write (kLineTopo);

          for (int j = 1; j <= kLineTopo; j++) {
          DopCount = br8.ReadInt32 ();
          for (int i = 1; i <= DopCount; i++) {
          nameDop [i] = br8.ReadString ();
          DopX [i] = br8.ReadDouble ();
          DopY [i] = br8.ReadDouble ();
          DopZ [i] = br8.ReadDouble ();
          distDop [i] = br8.ReadDouble ();
          DopAngle [i] = br8.ReadDouble ();
          DopHeightDifference [i] = br8.ReadDouble ();
          DopAzimuth [i] = br8.ReadDouble ();
          for (int i1 = 1; i1 <= kNode; i1++) {
          if (nameDop [i] == nameNode [i1]) {
          DopX [i] = xNode [i1];
          DopY [i] = yNode [i1];
          if (zNode [i1] == 0) {
          break;
          }
          DopZ [i] = zNode [i1];
          break;
          }
          }
          for (int i1 = 1; i1 <= GeoCount; i1++) {
          if (nameDop [i] == nameGeo [i1]) {
          DopX [i] = GeoX [i1];
          DopY [i] = GeoY [i1];
          if (GeoZ [i1] == 0) {
          break;
          }
          DopZ [i] = GeoZ [i1];
          break;
          }
          }
          }

          bwf.Write (DopCount);
          for (int i = 1; i <= DopCount; i++) {
          bwf.Write (nameDop [i]);
          bwf.Write (DopX [i]);
          bwf.Write (DopY [i]);
          bwf.Write (DopZ [i]);
          bwf.Write (distDop [i]);
          bwf.Write (DopAngle [i]);
          bwf.Write (DopHeightDifference [i]);
          bwf.Write (DopAzimuth [i]);
          }

          }

          br8.Close ();
          fst8.Close ();
          bwf.Close ();
          fsl.Close ();

          if (ncl == 0) {
          break;
          }

          }  //  Конец цикла for (int k1 = 1; k1 <= Math.Max (kNode, 1); k1++)

          // After the passes, each line in fileAdd is trimmed, and lines whose trimmed name
          // sequence was already seen are skipped. The rest go to fpointFile.
          if (! File.Exists (fileAdd)) {
          return;
          }

          FileStream fst5 = new FileStream (fileAdd, FileMode.Open, FileAccess.Read);
          BinaryReader br5 = new BinaryReader (fst5);

          if (File.Exists (fpointFile)) {
          File.Delete (fpointFile);
          }
          FileStream fsp = new FileStream (fpointFile, FileMode.CreateNew);
          BinaryWriter bwp = new BinaryWriter (fsp);

          int npnt = 0;
          int ll = 0;

          kLineTopo = br5.ReadInt32 ();

          for (int j = 1; j <= kLineTopo; j++) {
          DopCount = br5.ReadInt32 ();
          for (int i = 1; i <= DopCount; i++) {
          nameDop [i] = br5.ReadString ();
          DopX [i] = br5.ReadDouble ();
          DopY [i] = br5.ReadDouble ();
          DopZ [i] = br5.ReadDouble ();
          distDop [i] = br5.ReadDouble ();
          DopAngle [i] = br5.ReadDouble ();
          DopHeightDifference [i] = br5.ReadDouble ();
          DopAzimuth [i] = br5.ReadDouble ();
          }

          // dd becomes the index of the first point at position 3 or later whose name is a node,
          // and the line is cut after it. For example, names A, B, C, N1, D with node N1 give dd
          // 4, and the line keeps A, B, C, N1.
          dd = 0;
          if (DopCount > 2) {
          for (int i = 3; i <= DopCount; i++) {
          for (int i1 = 1; i1 <= kNode; i1++) {
          if (nameDop [i] == nameNode [i1]) {
          dd = i;
          break;
          }
          }
          if (dd > 0) {
          break;
          }
          }
          if (dd > 2) {
          DopCount = (int)dd;
          }
          }

          // The Geo names are searched only when no node name was found from position 3 on. The
          // cut rule is the same as for nodes.
          if (dd == 0 && DopCount > 2) {
          for (int i = 3; i <= DopCount; i++) {
          for (int i1 = 1; i1 <= GeoCount; i1++) {
          if (nameDop [i] == nameGeo [i1]) {
          dd = i;
          break;
          }
          }
          if (dd > 0) {
          break;
          }
          }
          if (dd > 2) {
          DopCount = (int)dd;
          }
          }

          // The key is the trimmed point names joined in order, each behind its length. For
          // example, P1, P2 and N5 give "2:P12:P22:N5". The same names in reverse order give a
          // different key.
          sTmp = "";
          for (int i = 1; i <= DopCount; i++) {
          sTmp = sTmp + nameDop [i].Length + ":" + nameDop [i];
          }

          dd = 0;
          // namePnt stores every key written so far. dd is reused here as a found flag, so a
          // repeated key writes nothing.
          if (npnt > 0) {
          for (int i = 1; i <= npnt; i++) {
          if (namePnt [i] == sTmp) {
          dd = dd + 1;
          break;
          }
          }
          }
          if (dd <= 0) {
          npnt += 1;
          namePnt [npnt] = sTmp;

          // Each kept record starts with the line's original position j, then the trimmed count
          // and name, x, y and height per point. ll counts the records, because fpointFile has no
          // count header of its own.
          ll += 1;
          bwp.Write (j);
          bwp.Write (DopCount);
          for (int i = 1; i <= DopCount; i++) {
          bwp.Write (nameDop [i]);
          bwp.Write (DopX [i]);
          bwp.Write (DopY [i]);
          bwp.Write (DopZ [i]);
          }
          }
          }  //  Конец цикла for (int j = 1; j <= kLineTopo; j++)

          br5.Close ();
          fst5.Close ();
          bwp.Close ();
          fsp.Close ();

          //  Сохранение набора линий, содержащих точки без дубликатов

          if (! File.Exists (fpointFile)) {
          return;
          }

          FileStream fsr = new FileStream (fpointFile, FileMode.Open, FileAccess.Read);
          BinaryReader brp = new BinaryReader (fsr);

          if (File.Exists (flineFile)) {
          File.Delete (flineFile);
          }

          FileStream fsf = new FileStream (flineFile, FileMode.CreateNew);
          BinaryWriter bwt0 = new BinaryWriter (fsf);

          // flineFile is fpointFile with a leading record count ll added. The per-record layout is
          // copied as is, and npnt is reused to carry each stored line number.
          bwt0.Write ((int)ll);

          for (int j = 1; j <= ll; j++) {
          npnt = brp.ReadInt32 ();
          DopCount = brp.ReadInt32 ();
          for (int i = 1; i <= DopCount; i++) {
          nameDop [i] = brp.ReadString ();
          DopX [i] = brp.ReadDouble ();
          DopY [i] = brp.ReadDouble ();
          DopZ [i] = brp.ReadDouble ();
          }

          bwt0.Write (npnt);
          bwt0.Write (DopCount);
          for (int i = 1; i <= DopCount; i++) {
          bwt0.Write (nameDop [i]);
          bwt0.Write (DopX [i]);
          bwt0.Write (DopY [i]);
          bwt0.Write (DopZ [i]);
          }
          }

          brp.Close ();
          fsr.Close ();
          bwt0.Close ();
          fsf.Close ();

          // LineDelete also runs when kNode is 0. It does not run after any of the early returns
          // above.
          LineDelete ();

          }

          //  Резка проложенных линий
          //  Удаление линий одинаковой тормы, но не совпадающих друг с другом 
          //  Удаление коротких линий

          public void LineDelete ()
          {
          // LineDelete works on the adjusted lines in flineTopo. It removes lines made of the same
          // point names, then splits the rest into segments, keeps one segment per distinct
          // midpoint, and writes those segments to fgeoPoly as two-point polygons. fileAdd and
          // flineTopo are rewritten along the way and used as scratch between the stages.
          double d = 0;
          double dxx, dyy;
          double dd = d;
          dyy = d;
          dxx = d;

          double dx = 0;
          double dy = 0;
          double dminx = dx;
          double dminy = dx;
          double dnminx = dx;
          double dnminy = dx;

          //  Посик и удаление линий неувязок 

          if (! File.Exists (fileDifer)) {
          return;
          }

          FileStream fsf = new FileStream (fileDifer, FileMode.Open, FileAccess.Read);
          BinaryReader brd = new BinaryReader (fsf);

          // The fileDifer layout is a count, then per record two names and five doubles, loaded
          // into the difference arrays from index 1.
          DifferenceCount = brd.ReadInt32 ();
          for (int i = 1; i <= DifferenceCount; i++) {
          Line1Points [i] = brd.ReadString ();
          EndPointNames [i] = brd.ReadString ();
          distDif [i] = brd.ReadDouble ();
          HorizontalDifference [i] = brd.ReadDouble ();
          VerticalDifference [i] = brd.ReadDouble ();
          HeightDifference [i] = brd.ReadDouble ();
          verZero [i] = brd.ReadDouble ();
          }

          brd.Close ();
          fsf.Close ();

          // When ferrorNode exists, it scans every node offset written by LineAdjust. dminx keeps
          // the largest horizontal offset, the square root of dx squared plus dy squared, and
          // dnminx and dnminy keep its components.
          if (File.Exists (ferrorNode)) {

          FileStream fsn0 = new FileStream (ferrorNode, FileMode.Open, FileAccess.Read);
          BinaryReader bdn = new BinaryReader (fsn0);

          kNode = bdn.ReadInt32 ();
          for (int j = 1; j <= kNode; j++) {
          kAdd = bdn.ReadInt32 ();
          for (int i = 1; i <= kAdd; i++) {
          indLine [i] = bdn.ReadInt32 ();
          nameAdd [i] = bdn.ReadString ();
          xAdd [i] = bdn.ReadDouble ();
          yAdd [i] = bdn.ReadDouble ();
          zAdd [i] = bdn.ReadDouble ();

          dd = Math.Sqrt (xAdd [i] * xAdd [i] + yAdd [i] * yAdd [i]);
          if (dd > dminx) {
          dminx = dd;
          dnminx = xAdd [i];
          dnminy = yAdd [i];
          }
          }
          }
          bdn.Close ();
          fsn0.Close ();
          }

          if (! File.Exists (flineTopo)) {
          return;
          }

          // This copies flineTopo to fileAdd unchanged. It also records each line's point count in
          // WellPointCount and appends every point name, line after line, to the flat array
          // statDel.
          FileStream fsd = new FileStream (flineTopo, FileMode.Open, FileAccess.Read);
          BinaryReader brt = new BinaryReader (fsd);

          if (File.Exists (fileAdd)) {
          File.Delete (fileAdd);
          }
          FileStream fsl = new FileStream (fileAdd, FileMode.CreateNew);
          BinaryWriter bwf = new BinaryWriter (fsl);

          int npoint1 = 0;

          kLineTopo = brt.ReadInt32 ();
          bwf.Write (kLineTopo);
          for (int j = 1; j <= kLineTopo; j++) {
          DopCount = brt.ReadInt32 ();
          bwf.Write (DopCount);
          WellPointCount [j] = DopCount;
          for (int i = 1; i <= DopCount; i++) {
          nameDop [i] = brt.ReadString ();
          DopX [i] = brt.ReadDouble ();
          DopY [i] = brt.ReadDouble ();
          DopZ [i] = brt.ReadDouble ();
          distDop [i] = brt.ReadDouble ();
          DopAngle [i] = brt.ReadDouble ();
          DopHeightDifference [i] = brt.ReadDouble ();
          DopAzimuth [i] = brt.ReadDouble ();
          npoint1 += 1;
          statDel [npoint1] = nameDop [i];
          }

          for (int i = 1; i <= DopCount; i++) {
          bwf.Write (nameDop [i]);
          bwf.Write (DopX [i]);
          bwf.Write (DopY [i]);
          bwf.Write (DopZ [i]);
          bwf.Write (distDop [i]);
          bwf.Write (DopAngle [i]);
          bwf.Write (DopHeightDifference [i]);
          bwf.Write (DopAzimuth [i]);
          }

          }
          brt.Close ();
          fsd.Close ();
          bwf.Close ();
          fsl.Close ();

          // LineStartIndex and LineEndIndex give each line's range inside statDel. For example,
          // counts 3, 4 and 2 give ranges 1 to 3, 4 to 7 and 8 to 9.
          LineStartIndex [1] = 1;
          LineEndIndex [1] = WellPointCount [1];
          if (kLineTopo > 1) {
          for (int j = 2; j <= kLineTopo; j++) {
          LineStartIndex [j] = LineEndIndex [j - 1] + 1;
          LineEndIndex [j] = LineEndIndex [j - 1] + WellPointCount [j];
          }
          }

          int nd2 = 0;
          int npnt0 = 0;
          int npnt1 = 0;
          int npnt2 = 0;
          int n1 = 0;
          int n2 = 0;

          //  Поиск линий, состоящих из одинаковых точек (дубликатов)

          npoint1 = 0;

          if (kLineTopo > 1) {
          // Each line i0 that is not yet marked is compared only with later lines j. Because of
          // this the first of a group of duplicates is always kept.
          for (int i0 = 1; i0 < kLineTopo; i0++) {

          nd2 = 0;
          if (npoint1 > 0) {
          for (int j = 1; j <= npoint1; j++) {
          if (indLine [j] == i0) {
          nd2++;
          break;
          }
          }
          }
          if (nd2 > 0) {
          continue;
          }

          n1 = LineStartIndex [i0];
          n2 = LineEndIndex [i0];

          nd2 = i0+1;

          for (int j = nd2; j <= kLineTopo; j++) {
          npnt2 = 0;
          if (npoint1 > 0) {
          for (int i1 = 1; i1 <= npoint1; i1++) {
          if (indLine [i1] == j) {
          npnt2++;
          break;
          }
          }
          }
          if (npnt2 > 0) {
          continue;
          }

          // Two lines are compared only when their point counts are equal. npnt2 counts how many
          // of line i0's names appear anywhere in line j, so order does not matter: A, B, C
          // matches C, B, A.
          if (i0 != j) {
          if (WellPointCount [i0] == WellPointCount [j]) {
          npnt1 = LineStartIndex [j];
          npnt0 = LineEndIndex [j];
          npnt2 = 0;
          for (int i1 = n1; i1 <= n2; i1++) {

          for (int i2 = npnt1; i2 <= npnt0; i2++) {
          if (statDel [i1] == statDel [i2]) {

          npnt2 += 1;
          break;

          }
          }
          }
          // A later line is marked at most once, because marked lines are skipped both as i0 and
          // as j. So npoint1 equals the number of lines that will be dropped.
          if (npnt2 == WellPointCount [i0]) {
          npoint1 += 1;
          indLine [npoint1] = j;
          }
          }
          }
          }

          }
          }

          if (! File.Exists (fileAdd)) {
          return;
          }

          FileStream fst = new FileStream (fileAdd, FileMode.Open, FileAccess.Read);
          BinaryReader brd1 = new BinaryReader (fst);

          if (File.Exists (flineTopo)) {
          File.Delete (flineTopo);
          }
          FileStream fsf1 = new FileStream (flineTopo, FileMode.CreateNew);
          BinaryWriter bwf1 = new BinaryWriter (fsf1);

          kLineTopo = brd1.ReadInt32 ();
          // The header is written before the copy, as the line count minus the marked lines. This
          // matches the number of records the loop below writes.
          kLine = kLineTopo - npoint1;
          bwf1.Write (kLine);

          for (int j = 1; j <= kLineTopo; j++) {
          DopCount = brd1.ReadInt32 ();
          for (int i = 1; i <= DopCount; i++) {
          nameDop [i] = brd1.ReadString ();
          DopX [i] = brd1.ReadDouble ();
          DopY [i] = brd1.ReadDouble ();
          DopZ [i] = brd1.ReadDouble ();
          distDop [i] = brd1.ReadDouble ();
          DopAngle [i] = brd1.ReadDouble ();
          DopHeightDifference [i] = brd1.ReadDouble ();
          DopAzimuth [i] = brd1.ReadDouble ();
          }
          // Lines listed in indLine are read so the reader stays in step, but they are not
          // written.
          nd2 = 0;
          if (npoint1 > 0) {
          for (int i = 1; i <= npoint1; i++) {
          if (indLine [i] == j) {
          nd2++;
          break;
          }
          }
          }
          if (nd2 <= 0) {
          bwf1.Write (DopCount);
          for (int i = 1; i <= DopCount; i++) {
          bwf1.Write (nameDop [i]);
          bwf1.Write (DopX [i]);
          bwf1.Write (DopY [i]);
          bwf1.Write (DopZ [i]);
          bwf1.Write (distDop [i]);
          bwf1.Write (DopAngle [i]);
          bwf1.Write (DopHeightDifference [i]);
          bwf1.Write (DopAzimuth [i]);
          }
          }
          }
          brd1.Close ();
          fst.Close ();

          bwf1.Close ();
          fsf1.Close ();

          // Запись координат концов чернового контура для отбраковки коротких линий

          if (! File.Exists (flineTopo)) {
          return;
          }

          FileStream fsn = new FileStream (flineTopo, FileMode.Open, FileAccess.Read);
          BinaryReader brn = new BinaryReader (fsn);

          if (File.Exists (fileAdd)) {
          File.Delete (fileAdd);
          }
          FileStream fsl00 = new FileStream (fileAdd, FileMode.CreateNew);
          BinaryWriter bwf0 = new BinaryWriter (fsl00);

          // fileAdd now receives segments with no count header. kLineDop counts them, and the
          // fgeoPoly stage below relies on it.
          kAdd = 0;
          kLineDop = 0;
          kLine = brn.ReadInt32 ();
          for (int i = 1; i <= kLine; i++) {
          DopCount = brn.ReadInt32 ();
          for (int j = 1; j <= DopCount; j++) {
          nameDop [j] = brn.ReadString ();
          DopX [j] = brn.ReadDouble ();
          DopY [j] = brn.ReadDouble ();
          DopZ [j] = brn.ReadDouble ();
          distDop [j] = brn.ReadDouble ();
          DopAngle [j] = brn.ReadDouble ();
          DopHeightDifference [j] = brn.ReadDouble ();
          DopAzimuth [j] = brn.ReadDouble ();
          }
          // Each pair of neighbouring points forms a segment, identified by its midpoint. For
          // example, (0,0) to (10,0) and the reversed (10,0) to (0,0) share the midpoint (5,0), so
          // only the first is kept.
          for (int j = 2; j <= DopCount; j++) {
          dminx = 0.5 * (DopX [j - 1] + DopX [j]);
          dminy = 0.5 * (DopY [j - 1] + DopY [j]);
          //  Проверка наличия точки в массиве xAdd , yAdd
          nd2 = 0;
          if (kAdd > 0) {
          for (int j1 = 1; j1 <= kAdd; j1++) {
          dnminx = xAdd [j1] - dminx;
          dnminy = yAdd [j1] - dminy;
          dd = Math.Sqrt (dnminx * dnminx + dnminy * dnminy);
          // Midpoints closer than 0.05 coordinate units count as the same segment.
          if (dd < 0.05) {
          nd2++;
          break;
          }
          }
          }
          // The midpoint is stored even when both ends have the same name. The segment itself is
          // written only when the names differ, as name, x, y and height for each end.
          if (nd2 <= 0) {
          kAdd++;
          xAdd [kAdd] = dminx;
          yAdd [kAdd] = dminy;

          if (nameDop [j - 1] != nameDop [j]) {
          kLineDop += 1;

          bwf0.Write (nameDop [j - 1]);
          bwf0.Write (DopX [j - 1]);
          bwf0.Write (DopY [j - 1]);
          bwf0.Write (DopZ [j - 1]);
          bwf0.Write (nameDop [j]);
          bwf0.Write (DopX [j]);
          bwf0.Write (DopY [j]);
          bwf0.Write (DopZ [j]);
          }
          }

          }
          }
          brn.Close ();
          fsn.Close ();

          bwf0.Close ();
          fsl00.Close ();

          //  Запись отдельных отрезков в файл полигонов

          int npnt00 = 0;
          // fgeoPoly holds kLineDop polygons. Each has a point count of 2 and then two name, x, y
          // and height records, with Geo coordinates replacing any matching name.
          if (! File.Exists (fileAdd)) {
          return;
          }

          FileStream fst00 = new FileStream (fileAdd, FileMode.Open, FileAccess.Read);
          BinaryReader brd0 = new BinaryReader (fst00);



          if (File.Exists (fgeoPoly)) {
          File.Delete (fgeoPoly);
          }
          FileStream fsf00 = new FileStream (fgeoPoly, FileMode.CreateNew);
          BinaryWriter bwf00 = new BinaryWriter (fsf00);



          bwf00.Write (kLineDop);

          for (int j = 1; j <= kLineDop; j++) {
          npnt00 = 2;
          bwf00.Write (npnt00);
          for (int i = 1; i <= npnt00; i++) {
          nameAdd [i] = brd0.ReadString ();
          xAdd [i] = brd0.ReadDouble ();
          yAdd [i] = brd0.ReadDouble ();
          zAdd [i] = brd0.ReadDouble ();

          if (GeoCount > 0) {
          for (int j1 = 1; j1 <= GeoCount; j1++) {
          if (nameAdd [i] == nameGeo [j1]) {
          xAdd [i] = GeoX [j1];
          yAdd [i] = GeoY [j1];
          // A zero GeoZ keeps the segment's own height, while x and y are always taken from the
          // Geo point.
          if (GeoZ [j1] == 0) {
          break;
          }
          zAdd [i] = GeoZ [j1];
          break;
          }
          }
          }

          bwf00.Write (nameAdd [i]);
          bwf00.Write (xAdd [i]);
          bwf00.Write (yAdd [i]);
          bwf00.Write (zAdd [i]);
          }

          }

          brd0.Close ();
          fst00.Close ();

          bwf00.Close ();
          fsf00.Close ();

          }   //  Конец метода LineDelete ()


            //  Перевод величины градуса в радианы

            public void GradToRad (double grad, ref double rad)
          {
          // The input packs degrees, minutes and seconds as D.MMSS. The minute and second weights
          // are 1/60 and 1/3600 of the degree weight. For example, 30.1530 gives ii 30, zz about
          // 1530, jj 15 and xx about 30, so 30 degrees, 15 minutes and 30 seconds.
          int ii, jj;

          double kek = Pi / 180;
          double mnt = Pi / 10800;
          double sec = Pi / 648000;

          ii = (int)(grad);
          double zz = 10000 * (grad - 1 * ii);
          jj = (int)(0.01 * zz);
          double xx = zz - 100 * jj;

          rad = ii * kek + jj * mnt + xx * sec;

          }

          //  Обратная геодезическая задача

          public void Inverse (int k, ref double[] x, ref double[] y, ref double[] dir, ref double[] rs, out double xpt, out double ypt)
          {
          // The points at indices 0 to k are sorted by dir in ascending order, swapping x, y and
          // rs along with them. Then index k+1 gets a copy of point 0, so the arrays need at least
          // k+2 slots. Each neighbouring pair closes a triangle with the unknown point. Each
          // usable pair gives two estimates, and the result is their mean.
          double a, b, c;
          double pi = 3.1415926;
          double twoPi = 2 * pi;
          int j, i, k2;

          for (i = 0; i < k; i++) {
          k2 = i + 1;
          for (j = k2; j <= k; j++) {
          if (dir [i] > dir [j]) {
          a = x [i]; b = y [i]; c = dir [i]; double D = rs [i];
          x [i] = x [j]; y [i] = y [j]; dir [i] = dir [j]; rs [i] = rs [j];
          x [j] = a; y [j] = b; dir [j] = c; rs [j] = D;
          }
          }
          }

          int kk = k + 1;
          x [kk] = x [0]; y [kk] = y [0]; dir [kk] = dir [0]; rs [kk] = rs [0];

          double n = 0;
          double xpp = 0;
          double ypp = 0;

          for (i = 1; i <= kk; i++) {
          double x1x2, y1y2;
          x1x2 = x [i] - x [i - 1];
          y1y2 = y [i] - y [i - 1];

          // c is the bearing from point i-1 to point i, measured from the x axis toward y and
          // brought into 0 to 2 pi. S is the distance between the two points.
          c = Math.Atan2 (y1y2, x1x2); if (c < 0) c = c + twoPi;
          double S = Math.Sqrt (x1x2 * x1x2 + y1y2 * y1y2);
          double www = dir [i] - dir [i - 1];

          //  Вершина не является прямым или развернутым углом

          if (www < pi) {
          double eee, ddd, SinB, AsinB, ttt, q, xq, yq;
          // By the law of sines, the angle at point i-1 has a sine equal to rs[i] times sin(www)
          // divided by S. The unknown point then lies at distance rs[i-1] along bearing c plus
          // that angle.
          SinB = rs [i] * Math.Sin (www) / S;
          AsinB = Math.Asin (SinB);
          ttt = c + AsinB;
          if (ttt >= twoPi) ttt = ttt - twoPi;
          q = x [i - 1] + rs [i - 1] * Math.Cos (ttt);
          xq = y [i - 1] + rs [i - 1] * Math.Sin (ttt);
          n += 1;
          xpp += q;
          ypp += xq;

          // The angle at point i is pi minus www minus the angle at point i-1. From point i, the
          // reverse bearing c plus pi turned back by that angle, at distance rs[i], gives the
          // second estimate.
          eee = pi - www - AsinB;

          c = c + pi;
          if (c >= twoPi) c = c - twoPi;

          ttt = c - eee;
          if (ttt < 0) ttt = ttt + twoPi;
          q = x [i] + rs [i] * Math.Cos (ttt);
          xq = y [i] + rs [i] * Math.Sin (ttt);
          n += 1;
          xpp += q;
          ypp += xq;
          }

          }

          // n counts the estimates, two per usable pair. The output point is their plain mean.
          xpt = xpp / n;
          ypt = ypp / n;

          }

          }   //  Конец класса MyClass
          }
