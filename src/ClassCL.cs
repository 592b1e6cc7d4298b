using LibraryCL;

namespace ClassCL
{
    /// <summary>
    /// One CL statement "WORD / v1, v2, ... $$-> comment": sControl is the word, sDivid the "/"
    /// ("" without one), sVar the values and iVar the index of the last one (-1 for none).
    /// </summary>
    public class cl_RECORD
    {
        public string sControl = "";
        public string sDivid = "";
        public int iVar = -1;
        public string[] sVar = new string[20];

        public void SetDef(string lineBuffer)
        {
            iVar = Parse(lineBuffer, sVar, out sControl, out sDivid);
        }

        /// <summary>
        /// The text after the first "/" is split at "," up to its first "$", which starts one last
        /// value holding the rest of the line (a "$$->" comment or a "$" continuation mark).
        /// </summary>
        internal static int Parse(string lineBuffer, string[] sVar,
            out string sControl, out string sDivid)
        {
            int iSlash = lineBuffer.IndexOf('/');
            string sRest = "";

            System.Array.Clear(sVar, 0, sVar.Length);
            if (iSlash < 0)
            {
                sControl = lineBuffer.Trim();
                sDivid = "";
            }
            else
            {
                sControl = lineBuffer.Substring(0, iSlash).Trim();
                sDivid = "/";
                sRest = lineBuffer.Substring(iSlash + 1);
            }

            int iDollar = sRest.IndexOf('$');
            int iLast = Utils.parseLine(iDollar < 0 ? sRest : sRest.Substring(0, iDollar), ',', sVar);
            if (iDollar > -1 && iLast < sVar.Length - 1)
            {
                iLast++;
                sVar[iLast] = sRest.Substring(iDollar).Trim();
            }
            return iLast;
        }
    }

    public class cl_LOADTOOL_34_1 : cl_RECORD { }

    public class cl_PARTNO_77_4 : cl_RECORD { }

    public class cl_FEATNO_77_3 : cl_RECORD { }

    /// <summary>
    /// The matrix statements; iT chooses the word in sControl.
    /// </summary>
    public class cl_CSYS_0
    {
        public string[] sControl = { "$$-> CSYS", "TMATRIX" };
        public int iVar = -1;
        public string[] sVar = new string[20];

        public void SetDef(string lineBuffer, int iT)
        {
            string sDivid;
            iVar = cl_RECORD.Parse(lineBuffer, sVar, out sControl[iT], out sDivid);
        }
    }
}
