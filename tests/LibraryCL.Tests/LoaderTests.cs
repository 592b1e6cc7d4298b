using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ClassVar;
using Xunit;

namespace LibraryCL.Tests
{
    public class LoaderTests
    {
        const string Matrix =
            "$$-> CSYS / 1.0000000000, 0.0000000000, 0.0000000000, 0.0000000000, $\n" +
            "        0.0000000000, 1.0000000000, 0.0000000000, 0.0000000000, $\n" +
            "        0.0000000000, 0.0000000000, 1.0000000000, 5.0000000000\n";

        const string Sample =
            "$$-> MFGNO / DEMO\nPARTNO / DEMO\n$$-> FEATNO / 85\nMACHIN / UNCX01, 1\nUNITS / MM\n" +
            "LOADTL / 3, OSETNO, 3 $$-> FLAT D10\n$$-> CUTTER / 10.000000\nSET / OFSETL, 3\n" + Matrix +
            "SPINDL / RPM, 1200.000000, CLW\nRAPID\nGOTO / 0.0, 0.0, 10.0\nFEDRAT / 250.000000\n" +
            "GOTO / 20.0, 0.0, 0.0\n$$-> END /\n$$ between features\n$$-> FEATNO / 86\n" +
            "LOADTL / 5 $$-> DRILL D6\nSPINDL / RPM, 800.000000, CLW\nGOTO / 5.0, 5.0, 2.0\n$$-> END /\nFINI\n";

        /// <summary>What the host hands to the dialog and gets back from it.</summary>
        class Load
        {
            public string dir, sMsg = "", sMode = "";
            public bool bRet, bUnits = true;
            public string[] matrix;
            public int[] colors = new int[100];
            public clTools tools = new clTools();
            public clFeatNo feats = new clFeatNo();
            public formProgressBar frm = new formProgressBar();

            public string[] File(string name)
            {
                return System.IO.File.ReadAllLines(Path.Combine(dir, name));
            }
        }

        // Loads the CL text through the progress dialog as the host does.
        static Load Run(string text, bool bMode = false)
        {
            var r = new Load { dir = TestDir.Make("load") };
            string file = Path.Combine(r.dir, "in.cl");
            if (text != null) File.WriteAllText(file, text);
            r.frm.bMode = bMode;
            r.frm.InputDATA(true, r.colors, file, r.dir, r.tools, r.feats);
            r.frm.ShowDialog();
            r.bRet = r.frm.outputDATA(r.colors, r.tools, r.feats, ref r.bUnits, ref r.sMsg, ref r.sMode, ref r.matrix);
            return r;
        }

        [Fact]
        public void Dialog_loads_tools_features_header_and_matrix()
        {
            Load r = Run(Sample);

            Assert.True(r.bRet);
            Assert.StartsWith("Found Encoding = ", r.sMsg);
            Assert.EndsWith("\nTools = 2\nFeatures = 2", r.sMsg);
            Assert.Equal("Mode : Milling", r.sMode);
            Assert.True(r.bUnits);
            Assert.Equal("Tool path loading.... 22 [#lines]", r.frm.Text);

            Assert.Equal(1, r.tools.Index);
            Assert.Equal(new[] { 3, 5 }, r.tools.iToolNum.Take(2));
            Assert.Equal(new[] { 3, 5 }, r.tools.iOffsetLen.Take(2));
            Assert.Equal(new[] { "FLAT D10", "None" }, r.tools.sComment.Take(2));
            Assert.Equal(new[] { 10f, 0f }, r.tools.fDiameter.Take(2));
            Assert.Equal(new[] { 3, 0 }, r.tools.iOffsetFix.Take(2));
            Assert.Equal(new[] { 1200f, 800f }, r.tools.fSpindle.Take(2));
            Assert.Equal(new[] { Color.Red.ToArgb(), Color.Blue.ToArgb(), 0 }, r.colors.Take(3));

            Assert.Equal(1, r.feats.Index);
            Assert.Equal(new[] { "$$-> FEATNO / 85", "$$-> FEATNO / 86" }, r.feats.sFeatnoTitle.Take(2));
            Assert.Equal(new[] { r.dir + "\\Feat_85_0.txt", r.dir + "\\Feat_86_1.txt" }, r.feats.sFeatnoFileName.Take(2));
            Assert.Equal(new[] { 12, 4 }, r.feats.indexLines.Take(2));
            Assert.Equal(new[] { 0, 1 }, r.feats.indexTool_Curr.Take(2));
            Assert.Equal(new[] { "$$-> FEATNO / 85", "MACHIN / UNCX01, 1", "UNITS / MM",
                "LOADTL / 3, OSETNO, 3 $$-> FLAT D10", "$$-> CUTTER / 10.000000", "SET / OFSETL, 3",
                Matrix.Replace("$\n", "").TrimEnd(), "SPINDL / RPM, 1200.000000, CLW", "RAPID",
                "GOTO / 0.0, 0.0, 10.0", "FEDRAT / 250.000000, MMPM", "GOTO / 20.0, 0.0, 0.0", "$$-> END /" },
                r.File("Feat_85_0.txt"));
            Assert.Equal(new[] { "$$-> FEATNO / 86", "LOADTL / 5 $$-> DRILL D6", "SPINDL / RPM, 800.000000, CLW",
                "GOTO / 5.0, 5.0, 2.0", "$$-> END /" }, r.File("Feat_86_1.txt"));

            string[] head = r.File("Head_Program_Ori.txt");
            Assert.Equal(new[] { "$$-> MFGNO / DEMO", "PARTNO / DEMO", "$$-> FEATNO / 85" }, head.Skip(2).Take(3));
            Assert.Equal(Matrix.Split('\n').Take(3).Concat(new[] { "SPINDL / RPM, 1200.000000, CLW" }), head.Skip(10));
            Assert.Equal(new[] { "1.0000000000", "0.0000000000", "0.0000000000", "0.0000000000",
                "0.0000000000", "1.0000000000", "0.0000000000", "0.0000000000",
                "0.0000000000", "0.0000000000", "1.0000000000", "5.0000000000", "" }, r.matrix.Take(13));
        }

        [Fact]
        public void Dialog_reports_a_missing_file()
        {
            Load r = Run(null);

            Assert.False(r.bRet);
            Assert.Equal("Can't open the file " + Path.Combine(r.dir, "in.cl"), r.sMsg);
        }

        [Fact]
        public void First_program_mode_numbers_head_files_in_one_slot_and_uses_the_compact_layout()
        {
            Load r = Run(Sample, true);

            Assert.Equal(FormBorderStyle.FixedToolWindow, r.frm.FormBorderStyle);
            Assert.Equal(0, r.feats.Index);
            Assert.Equal(2, r.feats.IndexFiles);
            Assert.Equal(new[] { "PARTNO / DEMO", "$$-> FEATNO / 85", "MACHIN / UNCX01, 1" },
                r.File("Head_Program.txt").Take(3));
            Assert.Equal("$$-> FEATNO / 86", r.File("Head_Program2.txt")[0]);
            Assert.Equal(r.dir + "\\Head_Program2.txt", r.feats.sFeatnoFileName[0]);
            Assert.Equal(1, r.feats.indexTool_Curr[0]);
        }

        [Fact]
        public void Tool_lines_fill_the_current_tool_by_their_value_counts()
        {
            Load r = Run("CUTTER / 99\nSPINDL / RPM, 5\nLOADTL / 7\nCUTTER / 10, 0, 2\nSPINDL / RPM, 900, CLW\n" +
                "SET / OFSETL, 4\nSPINDL / OFF\nSET / OFSETL, OFF\nTURRET / 8, OSETNO, 9, $$-> BALL\n" +
                "$$-> CUTTER / 8, 0, 1, 0, 40\nCUTTER / 6, 1\nRAPID\n");

            Assert.Equal(new[] { 7, 8 }, r.tools.iToolNum.Take(2));
            Assert.Equal(new[] { 7, 9 }, r.tools.iOffsetLen.Take(2));
            Assert.Equal(new[] { "None", "BALL" }, r.tools.sComment.Take(2));
            Assert.Equal(new[] { 10f, 8f }, r.tools.fDiameter.Take(2));
            Assert.Equal(new[] { 2f, 1f }, r.tools.fRadius.Take(2));
            Assert.Equal(new[] { 0f, 40f }, r.tools.fLength.Take(2));
            Assert.Equal(new[] { 900f, 0f }, r.tools.fSpindle.Take(2));
            Assert.Equal(new[] { 4, 0 }, r.tools.iOffsetFix.Take(2));
        }

        [Fact]
        public void Only_the_first_UNITS_counts_and_FEDRAT_takes_its_unit()
        {
            Load r = Run("UNITS / INCH\nUNITS / MM\nFEDRAT / 20\nFEDRAT / 30, IPM, 1\nRAPID\n");

            Assert.False(r.bUnits);
            Assert.Equal(new[] { "FEDRAT / 20, IPM", "FEDRAT / 30, MMPM" }, r.File("Head_Program_Ori.txt").Skip(4));
        }

        [Fact]
        public void MACHIN_names_the_first_matching_mode()
        {
            var modes = new[] { "MILL_TURNING", "turning_wire", "WIRE_PUNCH", "PUNCH_LASER", "laser", "UNCX01" }
                .Select(m => Run("MACHIN / " + m + "\n").sMode);

            Assert.Equal(new[] { "Mode : MillTurning", "Mode : Turning", "Mode : WireEdm", "Mode : Punch",
                "Mode : Laser", "Mode : Milling" }, modes);
        }

        [Fact]
        public void A_feature_keeps_a_joined_matrix_and_nothing_from_before_it()
        {
            string tmatrix = "TMATRIX / 0.0, 1.0, 0.0, 2.0, $\n  1.0, 0.0, 0.0, 3.0, $\n  0.0, 0.0, 1.0, 4.0\n";
            Load r = Run("$$-> FEATNO / 1\nLOADTL / 1\nRAPID\n$$-> END /\n$$ between\n" + Matrix +
                "$$-> FEATNO / 2\n" + tmatrix + "GOTO / 1, 1, 1\n$$-> END /\n");

            Assert.Equal(new[] { "$$-> FEATNO / 2", "TMATRIX / 0.0, 1.0, 0.0, 2.0,   1.0, 0.0, 0.0, 3.0,   0.0, 0.0, 1.0, 4.0",
                "GOTO / 1, 1, 1", "$$-> END /" }, r.File("Feat_2_1.txt"));
            Assert.Equal(new[] { "0.0", "1.0", "0.0", "2.0", "1.0", "0.0", "0.0", "3.0", "0.0", "0.0", "1.0", "4.0" },
                r.matrix.Take(12));
            Assert.Equal(0, r.feats.indexTool_Curr[1]);
        }

        [Fact]
        public void A_CL_statement_parses_into_word_and_values()
        {
            var rec = new ClassCL.cl_LOADTOOL_34_1();
            rec.SetDef("LOADTL / 3, OSETNO, 3 $$-> FLAT D10");
            Assert.Equal("LOADTL", rec.sControl);
            Assert.Equal("/", rec.sDivid);
            Assert.Equal(new[] { "3", "OSETNO", "3", "$$-> FLAT D10", null }, rec.sVar.Take(5));
            Assert.Equal(3, rec.iVar);

            rec.SetDef("$$-> FEATNO / 85");
            Assert.Equal(new[] { "$$-> FEATNO", "85", null }, new[] { rec.sControl, rec.sVar[0], rec.sVar[1] });
            Assert.Equal(0, rec.iVar);
            rec.SetDef("RAPID");
            Assert.Equal(new[] { "RAPID", "", null }, new[] { rec.sControl, rec.sDivid, rec.sVar[0] });
            Assert.Equal(-1, rec.iVar);

            var csys = new ClassCL.cl_CSYS_0();
            csys.SetDef(" /   0.0, 1.0, 0.0, 0.0, $", 1);
            Assert.Equal(new[] { "$$-> CSYS", "" }, csys.sControl);
            Assert.Equal(new[] { "0.0", "1.0", "0.0", "0.0", "$" }, csys.sVar.Take(5));
            Assert.Equal(4, csys.iVar);
        }
    }
}
