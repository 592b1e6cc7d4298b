using System;
using LibraryCL;

namespace LoadCL
{
    /// <summary>
    /// Does the host's part: loads a CL file through the progress dialog into a temp folder and
    /// prints what the library hands back. Arguments: the CL file and the temp folder.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.WriteLine("usage: LoadCL <file.cl> <temp folder>");
                return 2;
            }

            Utils.MakeFolder(args[1]);
            var tools = new ClassVar.clTools();
            var feats = new ClassVar.clFeatNo();
            int[] colors = new int[ClassVar.clTools.iMaxTools];
            bool bUnits = true;
            string sMsg = "", sMachineMode = "";
            string[] matrix = null;

            var frm = new formProgressBar();
            frm.InputDATA(true, colors, args[0], args[1], tools, feats);
            frm.ShowDialog();
            bool bRet = frm.outputDATA(colors, tools, feats, ref bUnits, ref sMsg, ref sMachineMode, ref matrix);

            Console.WriteLine("Result = {0}\n{1}", bRet, sMsg);
            Console.WriteLine("{0}, units = {1}", sMachineMode, bUnits ? "MM" : "INCH");
            for (int i = 0; i <= tools.Index; i++)
            {
                Console.WriteLine("Tool {0}: T{1} offset {2} \"{3}\" D = {4} RPM = {5} colour = {6:X8}", i,
                    tools.iToolNum[i], tools.iOffsetLen[i], tools.sComment[i], tools.fDiameter[i],
                    tools.fSpindle[i], colors[i]);
            }
            for (int i = 0; i <= feats.Index; i++)
            {
                Console.WriteLine("Feature {0}: {1} file {2} lines {3} tool {4}", i, feats.sFeatnoTitle[i],
                    feats.sFeatnoFileName[i], feats.indexLines[i], feats.indexTool_Curr[i]);
            }
            Console.WriteLine("Matrix = {0}", string.Join(" ", matrix, 0, 12));
            return bRet ? 0 : 1;
        }
    }
}
