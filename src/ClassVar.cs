namespace ClassVar
{
    /// <summary>
    /// The tool table. Index is the slot of the last tool loaded; a start value of -1 puts the
    /// first tool at slot 0.
    /// </summary>
    public class clTools
    {
        public const int iMaxTools = 100;

        public int Index = -1;
        public int[] iToolNum = new int[iMaxTools];
        public int[] iOffsetLen = new int[iMaxTools];
        public int[] iOffsetFix = new int[iMaxTools];
        public string[] sComment = new string[iMaxTools];
        public float[] fDiameter = new float[iMaxTools];
        public float[] fRadius = new float[iMaxTools];
        public float[] fLength = new float[iMaxTools];
        public float[] fSpindle = new float[iMaxTools];
    }

    /// <summary>
    /// The feature table: one slot for each PARTNO or FEATNO section, with its temp file, line
    /// count and the tool index it cuts with. IndexFiles numbers the head files of
    /// first-program mode.
    /// </summary>
    public class clFeatNo
    {
        public const int iMaxFeat = 1000;

        public int Index = -1;
        public int IndexFiles;
        public int[] indexFeatno = new int[iMaxFeat];
        public int[] indexLines = new int[iMaxFeat];
        public int[] indexTool_Curr = new int[iMaxFeat];
        public string[] sFeatnoFileName = new string[iMaxFeat];
        public string[] sFeatnoTitle = new string[iMaxFeat];
    }

    /// <summary>
    /// One tool-path element, filled by the caller. Element 0's Index holds the last valid index.
    /// </summary>
    public class FeatElments
    {
        public int Index, iFetNum, IndexOri;
        public bool bDel;
        public string sTitle, sTag, sFeed, sFeedUnit, sFeedLine, sSpin, sSpinDirc, sCool,
            sCutComDirc, sOffsetDia, sCycLine, sFetNum, s_PowerSensor, s_Pressure, s_Leutor,
            s_ToolDef, s_Truing, s_Dressing;
        public string[] sPPrint;
        public double dbX, dbY, dbZ, dbI, dbJ, dbK, dbA, dbB, dbC,
            dbCx, dbCy, dbCz, dbCi, dbCj, dbCk, dbR, dbXe, dbYe, dbZe;
    }

    /// <summary>
    /// Extra element data that Save_CL_File only hands along.
    /// </summary>
    public class FeatElmentsExtra
    {
    }
}
