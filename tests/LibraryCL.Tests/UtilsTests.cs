/*
 * Tests for the Utils helpers: string trimming and splitting, number parsing, folder making,
 * starting outside programs, and geometry on FeatElments arrays. Each Fact checks its own values.
 * TestDir gives the folder and process tests a fresh folder under the temp path. Because the
 * assembly turns off parallel test runs, the Fact that changes the static Utils.bDecimalPoint
 * cannot overlap another test. The process tests start /bin/sh, so they need a Unix-like system.
 */
using System;
using System.IO;
using ClassVar;
using Xunit;

namespace LibraryCL.Tests
{
    public class UtilsTests
    {
        [Fact]
        public void Text_and_number_helpers()
        {
            // Both s and f receive results through ref. s is reset before each call whose text is
            // checked, so a value left from an earlier call cannot pass for a result.
            string s = "";
            float f = 0;
            // With no '(' the result is "<None>". Setting the last flag makes "f(a)b)" read up to
            // its final ')', giving "a)b". Setting the second flag as well keeps that ')'.
            Assert.Equal("ROUGH", Utils.TrimFromToStr("G01(ROUGH)X5", 0, false, false, false, false, '(', ')'));
            Assert.Equal("<None>", Utils.TrimFromToStr("G01", 0, false, false, false, false, '(', ')'));
            Assert.Equal("a)b)", Utils.TrimFromToStr("f(a)b)", 0, false, true, false, true, '(', ')'));
            Assert.Equal("a)b", Utils.TrimFromToStr("f(a)b)", 0, false, false, false, true, '(', ')'));
            // With false and 2, the first two characters are dropped: "ABCDE" becomes "CDE".
            Assert.True(Utils.TrimByNum("ABCDE", false, 2, ref s));
            Assert.Equal("CDE", s);
            s = "";
            // The N word and its digits go, but the space after them stays. A line with no N comes
            // back unchanged, and empty input returns false.
            Assert.True(Utils.RemoveLineNum("N10 G01 X5", 'N', ref s));
            Assert.Equal(" G01 X5", s);
            s = "";
            Assert.True(Utils.RemoveLineNum("G01 X5", 'N', ref s));
            Assert.Equal("G01 X5", s);
            Assert.False(Utils.RemoveLineNum("", 'N', ref s));
            // The number after 'X' ends at the next letter, so "X-12.5Y3" gives "-12.5". With no
            // digits the result is "<None>".
            Assert.Equal("-12.5", Utils.DivideStrToNumric("X-12.5Y3", 'X'));
            Assert.Equal("<None>", Utils.DivideStrToNumric("XY", 'X'));
            Assert.Equal("123", Utils.RemoveChar("1 2 3", ' '));
            // With no point, the last comma becomes the point and the other commas drop out. When
            // a point is already present, the text is unchanged.
            Assert.Equal("1234.5", Utils.RemoveRepaceCharComa2Point("1,234,5"));
            Assert.Equal("1,234.5", Utils.RemoveRepaceCharComa2Point("1,234.5"));
            Assert.Equal(3, Utils.GetLengthOfArea(new double[5]));
            // A digit gives its value, and any other character gives -999.
            Assert.Equal(7, Utils.IsCharNUMRIC('7'));
            Assert.Equal(-999, Utils.IsCharNUMRIC('x'));
            Assert.Equal("Work Fine!", Utils.IsFLOAT("2.5", ref f));
            Assert.Equal(2.5f, f);
            Assert.True(Utils.IsStringNumeric("12", "Int32", ref s));
            Assert.Equal("12", s);
            // On failure, IsStringNumeric still writes "0" into s.
            Assert.False(Utils.IsStringNumeric("x", "Int32", ref s));
            Assert.Equal("0", s);
        }

        [Fact]
        public void DivideStr_options_choose_part_divider_and_occurrence()
        {
            // The flags are: keep the divider, take the part before (true) or after (false), and
            // use the last (true) or first occurrence. For "abc", which has no divider,
            // before-first and after-last give the whole text, while after-first gives "".
            string p = @"a\b\c";
            Assert.Equal(@"a\", Utils.DivideStr(p, true, true, false, '\\'));
            Assert.Equal(@"a\b\", Utils.DivideStr(p, true, true, true, '\\'));
            Assert.Equal("a", Utils.DivideStr(p, false, true, false, '\\'));
            Assert.Equal(@"a\b", Utils.DivideStr(p, false, true, true, '\\'));
            Assert.Equal(@"\b\c", Utils.DivideStr(p, true, false, false, '\\'));
            Assert.Equal(@"\c", Utils.DivideStr(p, true, false, true, '\\'));
            Assert.Equal(@"b\c", Utils.DivideStr(p, false, false, false, '\\'));
            Assert.Equal("c", Utils.DivideStr(p, false, false, true, '\\'));
            Assert.Equal("abc", Utils.DivideStr("abc", false, false, true, '\\'));
            Assert.Equal("", Utils.DivideStr("abc", false, false, false, '\\'));
            Assert.Equal("abc", Utils.DivideStr("abc", false, true, false, '\\'));
        }

        [Fact]
        public void New_Parse_reads_commas_only_with_bDecimalPoint()
        {
            float f;
            double d;
            try
            {
                // When a point is present, commas are read as grouping: "1,234.5" is 1234.5.
                // Without a point, a comma is the decimal mark. Bad text returns false and writes
                // 0.
                Utils.bDecimalPoint = true;
                Assert.True(Utils.New_Parse("3,5", out f));
                Assert.Equal(3.5f, f);
                Assert.True(Utils.New_Parse("1,234.5", out d));
                Assert.Equal(1234.5, d);
                Assert.False(Utils.New_Parse("x", out f));
                Assert.Equal(0f, f);

                Utils.bDecimalPoint = false;
                Assert.True(Utils.New_Parse("2.5", out d));
                Assert.Equal(2.5, d);
                // With the flag off, bad text throws FormatException instead of returning false.
                Assert.Throws<FormatException>(() => Utils.New_Parse("x", out f));
            }
            finally
            {
                // The flag is reset here so later tests see the default.
                Utils.bDecimalPoint = false;
            }
        }

        [Fact]
        public void MakeFolder_empties_and_makes_the_folder()
        {
            string dir = TestDir.Make("made");
            File.WriteAllText(Path.Combine(dir, "old.txt"), "x");

            // The access rules are Windows-only, so that step reports false under Mono.
            Assert.False(Utils.MakeFolder(dir));

            // Even though MakeFolder reports false, the folder exists afterwards and old.txt is
            // gone.
            Assert.True(Directory.Exists(dir));
            Assert.Empty(Directory.GetFileSystemEntries(dir));
        }

        [Fact]
        public void Post_processor_arguments_and_runs()
        {
            string dir = TestDir.Make("run");
            string sDebug = "";
            var utils = new Utils();

            // Three quoted {KEY = path} arguments are expected, in CFG, IN, OUT order.
            Assert.Equal("\"{CFG = " + dir + "\\vi.cfg}\" \"{IN = " + dir + "\\in.cl}\" \"{OUT = " + dir + "\\out.nc}\"",
                utils.makeVIPost4Run(dir + "\\vi.cfg", dir + "\\in.cl", dir + "\\out.nc", ref sDebug));
            Assert.StartsWith("Start VIPost", sDebug);

            // The child sleeps before it writes, so finding new.txt straight after the call shows
            // that passing true waited for the child to end.
            Assert.Equal("Opt[1] = True", utils.RunExeProg(true, "/bin/sh", "-c \"sleep 0.2; echo x > " + dir + "/new.txt\""));
            Assert.True(File.Exists(Path.Combine(dir, "new.txt")));
            Assert.Equal("Opt[1] = True", utils.RunExeProgOld("/bin/sh", "-c \"echo y > " + dir + "/old.txt\""));
            Assert.True(File.Exists(Path.Combine(dir, "old.txt")));
            // A missing program gives the text "ERROR FILE NOT FOUND", a newline, and the path.
            Assert.Equal("ERROR FILE NOT FOUND\n/no/such/post", utils.RunExeProg(true, "/no/such/post", ""));

            // A child that writes more than a pipe holds still runs to its end, waited for or not.
            string sRun = null;
            // The call runs on its own thread. With the 30 s Join, a hang fails the test instead
            // of stalling the run. IsBackground lets the process exit even if the thread never
            // ends.
            var run = new System.Threading.Thread(() => sRun = utils.RunExeProgOld("/bin/sh", "-c \"head -c 300000 /dev/zero\""));
            run.IsBackground = true;
            run.Start();
            Assert.True(run.Join(30000));
            Assert.Equal("Opt[1] = True", sRun);
            string done = Path.Combine(dir, "done.txt");
            // With false the call returns "" at once. The loop then polls for done.txt for up to
            // 300 × 100 ms = 30 s.
            Assert.Equal("", utils.RunExeProg(false, "/bin/sh", "-c \"head -c 300000 /dev/zero; echo z > " + done + "\""));
            for (int i = 0; i < 300 && !File.Exists(done); i++) System.Threading.Thread.Sleep(100);
            Assert.True(File.Exists(done));
        }

        /// <summary>
        /// Every three values make one element, and a short tail is dropped. This needs at least
        /// three values, since e[0] is written. The Index of the first element holds the last
        /// index, for example 4 for five points.
        /// </summary>
        static FeatElments[] Points(params double[] xyz)
        {
            var e = new FeatElments[xyz.Length / 3];
            for (int i = 0; i < e.Length; i++)
                e[i] = new FeatElments { dbX = xyz[3 * i], dbY = xyz[3 * i + 1], dbZ = xyz[3 * i + 2] };
            e[0].Index = e.Length - 1;
            return e;
        }

        [Fact]
        public void Geometry_on_elements()
        {
            float start = 0, end = 0, delta = 0;
            // Direction 2 sweeps the long way from 0 to 90, that is 270 degrees. The next Fact
            // shows direction 3 giving 90.
            Utils.Calc_Circ_Angles(true, 3, 2, 0, 0, 0, 0, 1, 0, 1, 0, 0, ref start, ref end, ref delta);
            Assert.Equal(new[] { 0f, 90f, 270f }, new[] { start, end, delta });

            // This is a 3-4-5 right triangle.
            Assert.Equal(5.0, Utils.dDist2Pts(0, 0, 0, 3, 4, 0.00001, 0.0001));
            Assert.True(Utils.withinTolerance(1.0, 1.00001, 0.0001));
            // The point (9,0,0) is 1 from element 1 and 9 from element 0.
            Assert.Equal(1, Utils.findMinimumDist(new[] { 9.0, 0, 0 }, Points(0, 0, 0, 10, 0, 0), 0.0001, 0));

            // Each min starts at 1e10 and each max at -1e10, so the first point sets both. The
            // layout is min, max for X, then Y, then Z.
            double[] box = { 1e10, -1e10, 1e10, -1e10, 1e10, -1e10 };
            Utils.findBoxSize(1, -2, 3, ref box);
            Utils.findBoxSize(-1, 2, 0, ref box);
            Assert.Equal(new[] { -1.0, 1, -2, 2, 0, 3 }, box);

            FeatElments[] elms = Points(0, 0, 0, 1, 0, 0, 2, 0, 0, 3, 0, 0, 4, 0, 0);
            // With elements 1 and 3 deleted, selecting 2 is expected to span 0 to 4.
            elms[1].bDel = elms[3].bDel = true;
            int[] pts = new int[2];
            Utils.findStartEndSelectOnePoint(elms, 2, ref pts);
            Assert.Equal(new[] { 0, 4 }, pts);

            int[] range = { 0, 0, 1, 0 };
            Assert.True(Utils.findStartEndSelectPts(5, 2, 10, ref range));
            Assert.Equal(new[] { 2, 6, 1, 0 }, range);
            Assert.False(Utils.findStartEndSelectPts(3, 3, 10, ref range));

            double[] sel = { 0, 0, 0, 5, 1, 0 };
            // Afterwards sel[1] equals sel[4].
            Assert.True(Utils.findVH_pts(true, "Milling", ref sel));
            Assert.Equal(1.0, sel[1]);

            // The three arrays are X, Y and Z, each holding P, Q and R. Here the points are
            // (0,0,0), (1,1,1) and (2,2,2).
            Assert.True(Utils.Calc3PtsOnLine(false, 1e-6, new[] { 0.0, 1, 2 }, new[] { 0.0, 1, 2 }, new[] { 0.0, 1, 2 }));
            Assert.False(Utils.Calc3PtsOnLine(false, 1e-6, new[] { 0.0, 1, 2 }, new[] { 0.0, 1, 3 }, new[] { 0.0, 1, 1 }));
            // R turns back between P and Q.
            Assert.False(Utils.Calc3PtsOnLine(false, 1e-6, new[] { 0.0, 1, 0.5 }, new[] { 0.0, 1, 0.5 }, new[] { 0.0, 1, 0.5 }));
        }

        [Fact]
        public void Calc_Circ_Angles_planes_quadrants_and_direction()
        {
            float start = 0, end = 0, delta = 0;
            // Counter-clockwise (3) from 0 to 90 sweeps upward, the short way.
            Utils.Calc_Circ_Angles(true, 3, 3, 0, 0, 0, 0, 1, 0, 1, 0, 0, ref start, ref end, ref delta);
            Assert.Equal(90f, delta);
            // bModArc false is the X/Z plane: last (0,0,-1) and end (-1,-1,0) give 270 and 225.
            Utils.Calc_Circ_Angles(false, 3, 2, 0, 0, 0, -1, 5, -1, 0, 5, -1, ref start, ref end, ref delta);
            Assert.Equal(new[] { 270f, 225f, 45f }, new[] { start, end, delta });
            Utils.Calc_Circ_Angles(false, 3, 3, 0, 0, 0, -1, 5, -1, 0, 5, -1, ref start, ref end, ref delta);
            Assert.Equal(315f, delta);
            // Y/Z plane.
            Utils.Calc_Circ_Angles(true, 1, 2, 0, 0, 0, 9, -1, 0, 9, 0, 1, ref start, ref end, ref delta);
            Assert.Equal(new[] { 90f, 180f, 270f }, new[] { start, end, delta });
            // The end point equal to the last point is no arc.
            Utils.Calc_Circ_Angles(true, 3, 2, 0, 0, 0, 1, 0, 0, 1, 0, 0, ref start, ref end, ref delta);
            Assert.Equal(0f, delta);
        }

        [Fact]
        public void findMinimumDist_skips_deleted_and_measures_in_the_view()
        {
            // Element 1 is deleted and skipped. Elements 0 and 2 are 9 and about 50 away in 3D.
            FeatElments[] elms = Points(0, 0, 0, 9, 0, 0, 10, 0, 50);
            elms[1].bDel = true;
            double[] pt = { 9, 0, 0 };

            Assert.Equal(0, Utils.findMinimumDist(pt, elms, 0.0001, 0));
            // View 2 matches distance in X and Y only: 9 to element 0, 1 to element 2.
            Assert.Equal(2, Utils.findMinimumDist(pt, elms, 0.0001, 2));
            // View 6 matches distance in Y and Z only: 30 to element 0, 20 to element 2. The 3D
            // distances, 50 and about 54, would pick element 0.
            Assert.Equal(2, Utils.findMinimumDist(new[] { -40.0, 0, 30 }, elms, 0.0001, 6));
            elms[0].bDel = elms[2].bDel = true;
            // When every element is deleted, the result is -1.
            Assert.Equal(-1, Utils.findMinimumDist(pt, elms, 0.0001, 0));
        }
    }
}
