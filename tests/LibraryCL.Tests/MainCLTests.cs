using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace LibraryCL.Tests
{
    public class MainCLTests
    {
        // Runs writeLineS2Pjo_Clf on one record line and returns the block it wrote.
        static string[] Pjo(ref int index, string sLine)
        {
            var ms = new MemoryStream();
            using (var sw = new StreamWriter(ms))
            {
                Assert.True(MainCL.writeLineS2Pjo_Clf(sw, ref index, sLine));
            }
            return Encoding.UTF8.GetString(ms.ToArray()).Split(new[] { "\r\n", "\n" }, System.StringSplitOptions.None);
        }

        [Fact]
        public void writeLineS2Pjo_Clf_writes_a_counted_block()
        {
            int index = 4;

            Assert.Equal(new[] { "94 BEGIN_FEATURE = 200.0", "Index = 5", "94 END_FEATURE = 200.0", "", "" },
                Pjo(ref index, "  12   94 200.0 "));
            Assert.Equal(5, index);
        }

        [Fact]
        public void writeLineS2Pjo_Clf_counts_listed_types_resets_at_142_and_marks_others()
        {
            int index = 0;
            foreach (string type in new[] { "1", "2", "61", "62", "87", "93", "94", "97", "161", "162" })
                Pjo(ref index, "1 " + type + " X");
            Assert.Equal(10, index);

            Assert.Equal("Index = 0", Pjo(ref index, "1 142 DEMO")[1]);
            Assert.Equal(0, index);
            Assert.Equal(new[] { " BEGIN_FEATURE = ", "Index = -1" }, Pjo(ref index, "12").Take(2));
            index = 7;
            Assert.Equal(new[] { "92 BEGIN_FEATURE = UNCX01 1", "Index = -1", "92 END_FEATURE = UNCX01", "", "" },
                Pjo(ref index, "1 92 UNCX01 1"));
            Assert.Equal("67 BEGIN_FEATURE = A B C", Pjo(ref index, "1 67 A B C")[0]);
            Assert.Equal(7, index);
        }

        [Fact]
        public void Feature_and_header_files_are_written()
        {
            string dir = TestDir.Make("featfiles");
            string feat = Path.Combine(dir, "Feat_85_0.txt");
            bool bHeadFile = true;

            Assert.True(MainCL.openNewFeatFile(feat, "$$-> FEATNO / 85"));
            Assert.True(MainCL.writeLineS2FeatFile(feat, 1, new[] { "RAPID", "GOTO / 1, 2, 3", "unused" }));
            Assert.True(MainCL.writeLineS2FeatFile(feat, -1, new[] { "nothing" }));
            Assert.True(MainCL.ori_HeaderOfNcl(ref bHeadFile, dir, 1, new[] { "PARTNO / DEMO", "UNITS / MM", "unused" }));

            Assert.Equal(new[] { "$$-> FEATNO / 85", "RAPID", "GOTO / 1, 2, 3" }, File.ReadAllLines(feat));
            string[] head = File.ReadAllLines(Path.Combine(dir, "Head_Program_Ori.txt"));
            Assert.Equal(4, head.Length);
            Assert.StartsWith("$$  Date = ", head[1]);
            Assert.Equal(new[] { "PARTNO / DEMO", "UNITS / MM" }, new[] { head[2], head[3] });
            Assert.False(bHeadFile);
        }

        [Fact]
        public void ori_HeaderOfNcl_needs_two_lines_and_keeps_header_mode_without_them()
        {
            string dir = TestDir.Make("shorthead");
            bool bHeadFile = true;

            Assert.False(MainCL.ori_HeaderOfNcl(ref bHeadFile, dir, 0, new[] { "PARTNO / DEMO" }));

            Assert.True(bHeadFile);
            Assert.False(File.Exists(Path.Combine(dir, "Head_Program_Ori.txt")));
        }

        [Fact]
        public void GetEncodingType_and_ReadEncodingLine_read_crlf_and_lf_lines()
        {
            string sMsg = "";
            Encoding eEnc;
            Assert.True(MainCL.GetEncodingType(ref sMsg, out eEnc));
            Assert.StartsWith("Found Encoding = ", sMsg);

            var sr = new StreamReader(new MemoryStream(eEnc.GetBytes("GOTO / 1\r\nRAPID\r\nFINI")), eEnc);
            string sLine = "";
            Assert.True(MainCL.ReadEncodingLine(sr, eEnc, ref sLine));
            Assert.Equal("GOTO / 1", sLine);
            Assert.True(MainCL.ReadEncodingLine(sr, eEnc, ref sLine));
            Assert.Equal("RAPID", sLine);
            Assert.False(MainCL.ReadEncodingLine(sr, eEnc, ref sLine));
            Assert.Equal("RAPID", sLine);

            sr = new StreamReader(new MemoryStream(eEnc.GetBytes("GOTO / 1\nRAPID\n")), eEnc);
            Assert.True(MainCL.ReadEncodingLine(sr, eEnc, ref sLine));
            Assert.Equal("GOTO / 1", sLine);
            Assert.True(MainCL.ReadEncodingLine(sr, eEnc, ref sLine));
            Assert.Equal("RAPID", sLine);
        }
    }
}
