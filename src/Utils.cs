/*
 * Helpers that cut text at delimiters, strip line numbers and characters, and turn decimal commas
 * into points. Alongside them are number parsers, folder creation with access rules, external
 * process launch, and geometry for arc angles, distances, nearest feature points, bounding boxes
 * and collinearity. The only shared state is the static bDecimalPoint flag. New_Parse reads it on
 * every call to choose between an en-US parse that first goes through RemoveRepaceCharComa2Point
 * and a plain current-culture parse. Calls chain inside the class: makeVIPost4Run uses DivideStr,
 * MakeFolder uses SetGetDirectorySecurity and its add and remove helpers, findMinimumDist uses
 * dDist2Pts, and both dDist2Pts and Calc3PtsOnLine use withinTolerance. TrimFromToStr,
 * DivideStrToNumric and RemoveChar return the text "<None>" as a not-found marker, while TrimByNum
 * and RemoveLineNum append to their ref output, so the caller must start it empty.
 */
#region

using System;
using System.Windows.Forms;
using ClassVar;
using System.Diagnostics;
using System.Media;
using System.IO;
using System.Security.Principal;
using System.Security.AccessControl;

#endregion

namespace LibraryCL {
  /// <summary>
  /// Nearly every member is static; makeVIPost4Run, RunExeProgOld and RunExeProg are instance
  /// methods, so they need an instance even though they touch no instance state.
  /// </summary>
  public class Utils {
    /// <summary>
    /// Read by both New_Parse overloads on each call: when set, input is parsed with en-US rules
    /// after comma handling; when clear, with the current culture and plain Parse.
    /// </summary>
    public static bool bDecimalPoint;
    /// <summary>
    /// Win32 native error codes compared against Win32Exception.NativeErrorCode in the process
    /// launchers to pick a readable message.
    /// </summary>
    private const int ERROR_FILE_NOT_FOUND = 2;
    private const int ERROR_ACCESS_DENIED = 5;

    #region trim Strings

    /// <summary>
    /// Copies the text between a start character and an end character. FlagS and FlagE choose
    /// whether those delimiters are copied. FlagMaxS starts the scan at the last start character,
    /// and FlagMaxE runs to the last end character instead of the first. Example: "a(b)c" with '('
    /// and ')' and every flag false gives "b", and with FlagS true gives "(b". Returns
    /// "&lt;None&gt;" when capture never began.
    /// </summary>
    public static string TrimFromToStr(string sStr, int Shift,
                                       bool FlagS, bool FlagE, bool FlagMaxS, bool FlagMaxE, char chLimitS, char chLimitE) {
      var i = 0;
      var iNumMaxE = 0;
      var iNumE = -1;
      var iNumMaxS = 0;
      var bFlag = false;
      var bFlagnone = true;
      var sStrOut = "";


      if (sStr == "")
        return sStr;

      // iNumMaxS becomes the index of the last chLimitS, or stays 0 when there is none, and the
      // main scan begins there.
      if (FlagMaxS) {
        for (i = 0; i < sStr.Length; i++) {
          if (sStr[i] == chLimitS)
            iNumMaxS = i;
        }
      }

      // iNumMaxE is the count of chLimitE minus one, so it matches the zero-based counter iNumE at
      // the last end character.
      if (FlagMaxE) {
        i = 0;
        iNumMaxE = -1;
        for (i = 0; i < sStr.Length; i++) {
          if (sStr[i] == chLimitE)
            iNumMaxE++;
        }
      }

      // Once capture has begun, further start characters are copied as ordinary text. An end
      // character met before any start still ends the scan, which then returns "<None>".
      i = iNumMaxS;
      iNumE = -1;
      for (; i < sStr.Length; i++) {
        if (sStr[i] == chLimitS && bFlag == false) {
          bFlag = true;
          bFlagnone = false;
          // Shift moves past the start character, and with FlagS the character landed on is
          // copied, otherwise it is dropped. Example: "a(bc)" with Shift 1 gives "bc" with FlagS
          // and "c" without.
          if (Shift > 0)
            i += Shift;
          if (FlagS == true)
            sStrOut = sStrOut + sStr[i];
        } else if (i == iNumMaxS && chLimitS == '~' && bFlag == false) {
          // A '~' start limit starts capture at the scan's first position even without a '~'
          // there, and treats that first character as the delimiter. Example: "abc)d" with '~' and
          // ')' gives "bc".
          bFlag = true;
          bFlagnone = false;
          if (Shift > 0)
            i += Shift;
          if (FlagS == true)
            sStrOut = sStrOut + sStr[i];
        } else if (sStr[i] == chLimitE) {
          if (FlagE == true)
            sStrOut = sStrOut + sStr[i];
          // With FlagMaxE, end characters before the last are kept as text. Example: "f(g(x))"
          // with '(' and ')' gives "g(x)", stopping at the second ')'. End characters that lie
          // before iNumMaxS are never scanned, so the count can't be reached and the scan runs to
          // the end of the string.
          if (FlagMaxE == false) break; else {
            iNumE++;
            if (iNumE == iNumMaxE) {
              bFlag = false;
              break;
            }
            if (FlagE == false)
              sStrOut = sStrOut + sStr[i];
          }
        } else if (bFlag) {
          sStrOut = sStrOut + sStr[i];
        }
      }
      if (bFlagnone)
        return "<None>";
      return sStrOut;
    }

    /// <summary>
    /// With bFlag, appends characters 0 through Num inclusive, so Num + 1 of them; otherwise it
    /// appends from index Num to the end. Example: "abcdef" with Num 2 gives "abc" or "cdef". It
    /// appends to sStrOut rather than replacing it, but an empty input or a Num past the last index
    /// replaces sStrOut with the input and returns false.
    /// </summary>
    public static bool TrimByNum(string sStr,
                                 bool bFlag, int Num, ref string sStrOut) {
      int i;
      if (sStr == "" || Num >= sStr.Length) {
        sStrOut = sStr;
        return false;
      }
      if (bFlag) {
        for (i = 0; i <= Num; i++) {
          sStrOut = sStrOut + sStr[i];
        }
      } else {
        for (i = Num; i < sStr.Length; i++) {
          sStrOut = sStrOut + sStr[i];
        }
      }

      return true;
    } //TrimByNum

    /// <summary>
    /// Skips the leading run of chNUM and digits (the line number) and appends the rest of the line
    /// to sStrOut, from the first other character on. Returns false, setting sStrOut to the input,
    /// for empty input.
    /// </summary>
    public static bool RemoveLineNum(string sStrIn,
                                     char chNUM, ref string sStrOut) {
      var bFlCont = true;
      var iLengthStr = sStrIn.Length;

      if (sStrIn == "" || sStrIn.Length < 1) {
        sStrOut = sStrIn;
        return false;
      }

      for (var i = 0; i < iLengthStr; i++) {
        if (bFlCont) {
          // The test only matters until the first non-digit that isn't chNUM. After that every
          // character is copied, digits included. Example: "N10X5" with 'N' gives "X5".
          if (sStrIn[i] != chNUM && sStrIn[i] != '0' && sStrIn[i] != '1' &&
              sStrIn[i] != '2' && sStrIn[i] != '3' && sStrIn[i] != '4' &&
              sStrIn[i] != '5' && sStrIn[i] != '6' && sStrIn[i] != '7' &&
              sStrIn[i] != '8' && sStrIn[i] != '9') {
            bFlCont = false;
            sStrOut = sStrOut + sStrIn[i];
          }
        } else {
          sStrOut = sStrOut + sStrIn[i];
        }
      }

      return true;
    }

    /// <summary>
    /// Returns the part of sStr before or after a divider. FlagPos picks the part before, Shift
    /// keeps the divider itself, and FlagMax uses the last divider rather than the first. Example:
    /// "a\b\c" with '\' gives "a\" in case 1, "a\b" in case 4, "\c" in case 6 and "b\c" in case 7.
    /// </summary>
    public static string DivideStr(string sStr,
                                   bool Shift, bool FlagPos, bool FlagMax, char chDivide) {
      var ii = 0;
      int iNumMax;
      var bFlag = false;
      var sStrOut = "";
      var iOpt = 0;

      // The eight branches cover every combination of the three flags, so iOpt always ends between
      // 1 and 8.
      if (Shift == true && FlagPos == true && FlagMax == false) {
        iOpt = 1;
      } else if (Shift == true && FlagPos == true && FlagMax == true) {
        iOpt = 2;
      } else if (Shift == false && FlagPos == true && FlagMax == false) {
        iOpt = 3;
      } else if (Shift == false && FlagPos == true && FlagMax == true) {
        iOpt = 4;
      } else if (Shift == true && FlagPos == false && FlagMax == false) {
        iOpt = 5;
      } else if (Shift == true && FlagPos == false && FlagMax == true) {
        iOpt = 6;
      } else if (Shift == false && FlagPos == false && FlagMax == false) {
        iOpt = 7;
      } else if (Shift == false && FlagPos == false) {
        if (FlagMax == true) iOpt = 8;
      }


      if (sStr == "")
        return sStr;


      // With FlagMax, a string lacking the divider returns unchanged. Without FlagMax and no
      // divider, the before-cases 1 and 3 return the whole string, and the after-cases 5 and 7
      // return "".
      if (FlagMax) {
        ii = 0;
        iNumMax = -1;
        for (ii = 0; ii < sStr.Length; ii++) {
          if (sStr[ii] == chDivide)
            iNumMax = ii;
        }
      } else {
        iNumMax = 0;
      }

      if (iNumMax < 0 || iOpt < 1)
        return sStr;
      switch (iOpt) {
        case 1: // Shift && FlagPos && !FlagMax
          for (ii = 0; ii < sStr.Length && !bFlag; ii++) {
            if (sStr[ii] == chDivide) bFlag = true;

            sStrOut = sStrOut + sStr[ii];
          }
          break;
        case 2: // Shift && FlagPos && FlagMax
          ii = 0;
          bFlag = false;
          for (; ii < sStr.Length && !bFlag; ii++) {
            if (sStr[ii] == chDivide && ii == iNumMax) bFlag = true;
            sStrOut = sStrOut + sStr[ii];
          }
          break;
        // Case 3 stops at the first divider and drops it, so "key=value" with '=' gives "key".
        case 3: // !Shift && FlagPos && !FlagMax
          ii = 0;
          bFlag = false;
          for (; ii < sStr.Length && !bFlag; ii++) {
            if (sStr[ii] == chDivide) {
              bFlag = true;
            } else {
              sStrOut = sStrOut + sStr[ii];
            }
          }
          break;
        case 4: // !Shift && FlagPos && FlagMax
          ii = 0;
          bFlag = false;
          for (; ii < sStr.Length && !bFlag; ii++) {
            if (sStr[ii] == chDivide) {
              if (ii == iNumMax) bFlag = true;
              else sStrOut = sStrOut + sStr[ii];
            } else {
              sStrOut = sStrOut + sStr[ii];
            }
          }
          break;
        case 5: // Shift && !FlagPos && !FlagMax
          ii = 0;
          bFlag = false;
          for (; ii < sStr.Length; ii++) {
            if (sStr[ii] == chDivide) {
              bFlag = true;
              sStrOut = sStrOut + sStr[ii];
            } else if (bFlag) {
              sStrOut = sStrOut + sStr[ii];
            }
          }
          break;
        case 6: // Shift && !FlagPos && FlagMax
          ii = 0;
          bFlag = false;
          for (; ii < sStr.Length; ii++) {
            if (sStr[ii] == chDivide && ii == iNumMax) {
              bFlag = true;
              sStrOut = sStrOut + sStr[ii];
            } else if (bFlag) {
              sStrOut = sStrOut + sStr[ii];
            }
          }
          break;
        // Case 7 starts after the first divider only; later dividers are copied, so "a=b=c" gives
        // "b=c".
        case 7: // !Shift && !FlagPos && !FlagMax
          ii = 0;
          bFlag = false;
          for (; ii < sStr.Length; ii++) {
            if (sStr[ii] == chDivide && bFlag == false)
              bFlag = true;
            else if (bFlag) {
              sStrOut = sStrOut + sStr[ii];
            }
          }
          break;
        case 8: // !Shift && !FlagPos && FlagMax
          ii = 0;
          bFlag = false;
          for (; ii < sStr.Length; ii++) {
            if (sStr[ii] == chDivide && ii == iNumMax) {
              bFlag = true;
            } else if (bFlag) {
              sStrOut = sStrOut + sStr[ii];
            }
          }
          break;
      } // iOpt
      return sStrOut;
    }

    /// <summary>
    /// Splits sLine at chDivide, skipping empty pieces, and puts the trimmed pieces into sVar from
    /// slot 0, at most sVar.Length of them. Returns the index of the last slot filled, -1 for none.
    /// </summary>
    public static int parseLine(string sLine, char chDivide, string[] sVar) {
      var iLast = -1;
      foreach (var sPiece in sLine.Split(chDivide)) {
        // The full-array test comes before the empty-piece test, so extra pieces are ignored and
        // slots past the returned index keep their old contents. Example: "a,,b , c" with ',' and
        // two slots fills "a" and "b" and returns 1.
        if (iLast == sVar.Length - 1) break;
        if (sPiece.Trim().Length == 0) continue;
        iLast++;
        sVar[iLast] = sPiece.Trim();
      }
      return iLast;
    }

    /// <summary>
    /// Returns the run of digits, '.', '-' and '+' that follows the divider, up to the first other
    /// character. Example: "X=12.5mm" with '=' gives "12.5". A further divider character is skipped
    /// without ending the run.
    /// </summary>
    public static string DivideStrToNumric(string sStr, char chDivide) {
      int i;
      var bFlag = false;
      var sStrOut = "";

      if (sStr == "" || sStr == "<None>")
        return "<None>";

      i = 0;
      bFlag = false;
      for (; i < sStr.Length; i++) {
        if (sStr[i] == chDivide) {
          bFlag = true;
        } else if (bFlag) {
          if (sStr[i] == '0' || sStr[i] == '1' || sStr[i] == '2' ||
              sStr[i] == '3' || sStr[i] == '4' || sStr[i] == '5' ||
              sStr[i] == '6' || sStr[i] == '7' || sStr[i] == '8' ||
              sStr[i] == '9' || sStr[i] == '.' || sStr[i] == '-' ||
              sStr[i] == '+') sStrOut = sStrOut + sStr[i];
          else {
            // A run of nothing, or only a point or a sign, counts as no number. Example: "X=abc"
            // gives "<None>". When the string simply ends, the run is returned as it stands, so
            // text without the divider gives "".
            if (sStrOut == "" || sStrOut == "." || sStrOut == "-" || sStrOut == "+")
              sStrOut = "<None>";
            return sStrOut;
          }
        }
      }

      return sStrOut;
    }

    #endregion

    /// <summary>
    /// Drops every occurrence of chRemove. Empty input yields "&lt;None&gt;" rather than "".
    /// </summary>
    public static string RemoveChar(string sStr, char chRemove) {
      var i = default(int);
      var sStrOut = "";


      if (sStr == "" || sStr.Length < 0)
        sStrOut = "<None>";
      else {
        for (i = 0; i < sStr.Length; i++) {
          if (sStr[i] != chRemove)
            sStrOut = sStrOut + sStr[i];
        }
      }
      return sStrOut;
    }

    /// <summary>
    /// Turns a decimal comma into a point while treating commas in front of a point as thousands
    /// separators. Example: "1,5" gives "1.5", "1,234,5" gives "1234.5", and "1,234.5" stays
    /// unchanged for an en-US parse to read.
    /// </summary>
    public static string RemoveRepaceCharComa2Point(string sStr) {
      var i = 0;
      var idx_p = -1;
      string[] str = {",", ".", ""};
      var chComa = ',';
      var sOut = "";

      if (sStr != "" &&
          sStr.Length > -1 &&
          sStr != null &&
          sStr.ToUpper().IndexOf(str[0]) > -1) {
        i = 0;
        idx_p = -1;
        // idx_p counts commas, zero-based, since the last point that followed a comma, so a comma
        // followed later by a point resets it to -1.
        for (; i < sStr.Length; i++) {
          if (sStr[i] == chComa)
            idx_p++;
          else if (sStr[i] == str[1][0] && idx_p > -1)
            idx_p = -1;
        }
      }

      // A single trailing comma, idx_p 0, replaces every comma in the string with a point.
      if (idx_p == 0) {
        sOut = sStr.Replace(str[0], str[1]);
      } else if (idx_p > 0) {
        // With several commas, iOpt counts every comma from the start. Only the one where iOpt
        // reaches idx_p becomes a point, and the rest are dropped. In "1,234,5", idx_p is 1, so
        // the second comma becomes the point.
        i = 0;
        var iOpt = 0;
        iOpt = -1;
        for (; i < sStr.Length; i++) {
          if (sStr[i] == chComa) {
            iOpt++;
            if (iOpt == idx_p)
              sOut = sOut + str[1][0];
          } else {
            sOut = sOut + sStr[i];
          }
        }
      } else {
        sOut = sStr;
      }

      return sOut;
    }

    /// <summary>
    /// Counts the elements, then subtracts two more, floored at -1: three elements give 1, while
    /// one or none give -1. The three overloads below compute the same value for their array types.
    /// </summary>
    public static int GetLengthOfArea(int[] sLines) {
      var iLength = default(int);
      var i = default(int);

      i = -1;
      foreach (var st in sLines) {
        i++;
      }
      i--;
      iLength = (i > -1 ? i : -1);
      return iLength;
    }

    public static int GetLengthOfArea(string[] sLines) {
      var iLength = default(int);
      var i = default(int);

      i = -1;
      foreach (var st in sLines) {
        i++;
      }
      i--;
      iLength = (i > -1 ? i : -1);
      return iLength;
    }

    public static int GetLengthOfArea(float[] sLines) {
      var iLength = default(int);
      var i = default(int);

      i = -1;
      foreach (var st in sLines) {
        i++;
      }
      i--;
      iLength = (i > -1 ? i : -1);
      return iLength;
    }

    public static int GetLengthOfArea(double[] sLines) {
      var iLength = default(int);
      var i = default(int);

      i = -1;
      foreach (var st in sLines) {
        i++;
      }
      i--;
      iLength = (i > -1 ? i : -1);
      return iLength;
    }


    /// <summary>
    /// When bDecimalPoint is set, a null value returns false with 0. Otherwise any comma is first
    /// normalised by RemoveRepaceCharComa2Point, then the text is read with en-US rules. Example:
    /// "3,9-" becomes "3.9-", and the trailing-sign flag reads it as -3.9.
    /// </summary>
    public static bool New_Parse(string value, out float fRet) {
      bool bRet = false;
      float temp = 0;
      var bLocalFlag = bDecimalPoint;
      if (bLocalFlag) {
        if (value != null) {
          string s = System.Globalization.CultureInfo.CurrentCulture.ToString();
          var en_us = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");
          string str = System.Globalization.NumberFormatInfo.CurrentInfo.CurrencyDecimalSeparator;
          if (value.IndexOf(",") > -1) value = RemoveRepaceCharComa2Point(value);
          var flags = System.Globalization.NumberStyles.AllowLeadingWhite // Để việc nhập liệu dễ dàng hơn, bạn có thể cho nó nhập khoảng trắng đầu
                      | System.Globalization.NumberStyles.AllowTrailingWhite // ... Và cuối
                      | System.Globalization.NumberStyles.AllowLeadingSign // Cho nhập dưới dạng -3.9
                      | System.Globalization.NumberStyles.AllowTrailingSign // Cho nhập dưới dạng 3.9-
                      | System.Globalization.NumberStyles.AllowDecimalPoint // Cho nhập số hạng thập phân
                      | System.Globalization.NumberStyles.AllowThousands // Cho dấu phẩy như 1,234.
                      | System.Globalization.NumberStyles.AllowCurrencySymbol;
          // On failure fRet is 0 and the result false. The formatted strings on either path are
          // built and not used.
          if (float.TryParse(value, flags, en_us, out temp)) {
            bRet = true;
            string.Format("String '{0}' to Float {1:F4}", value, temp);
          } else {
            string.Format("Unable to convert to Float '{0}'.", value);
          }
        }
      } else {
        bRet = true;
        // With bDecimalPoint clear, float.Parse uses the current culture and throws on text it
        // can't read, so this path returns true or throws, never false.
        temp = float.Parse(value);
      }
      fRet = temp;
      return bRet;
    }

    /// <summary>
    /// Same steps as the float overload, reading a double; with bDecimalPoint clear, double.Parse
    /// likewise throws instead of returning false.
    /// </summary>
    public static bool New_Parse(string value, out double dRet) {
      var bRet = false;
      double temp = 0;
      var bLocalFlag = bDecimalPoint;
      if (bLocalFlag) {
        if (value != null) {
          string s = System.Globalization.CultureInfo.CurrentCulture.ToString();
          var en_us = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");
          string str = System.Globalization.NumberFormatInfo.CurrentInfo.CurrencyDecimalSeparator;
          if (value.IndexOf(",") > -1) value = RemoveRepaceCharComa2Point(value);
          var flags = System.Globalization.NumberStyles.AllowLeadingWhite // Để việc nhập liệu dễ dàng hơn, bạn có thể cho nó nhập khoảng trắng đầu
                      | System.Globalization.NumberStyles.AllowTrailingWhite // ... Và cuối
                      | System.Globalization.NumberStyles.AllowLeadingSign // Cho nhập dưới dạng -3.9
                      | System.Globalization.NumberStyles.AllowTrailingSign // Cho nhập dưới dạng 3.9-
                      | System.Globalization.NumberStyles.AllowDecimalPoint // Cho nhập số hạng thập phân
                      | System.Globalization.NumberStyles.AllowThousands // Cho dấu phẩy như 1,234.
                      | System.Globalization.NumberStyles.AllowCurrencySymbol;
          if (double.TryParse(value, flags, en_us, out temp)) {
            bRet = true;
            string.Format("String '{0}' to Double {1:F4}", value, temp);
          } else {
            string.Format("Unable to convert String to Double'{0}'.", value);
          }
        }
      } else {
        bRet = true;
        temp = double.Parse(value);
      }
      dRet = temp;
      return bRet;
    }

    /// <summary>
    /// An existing folder is first deleted with all its contents, then created fresh and given
    /// Allow FullControl rules. The result reports only the access-rule step, and any other
    /// exception gives false.
    /// </summary>
    public static bool MakeFolder(string sDirectoryName) {
      bool bRet = false;
      try {
        DirectoryInfo dInfo = null;

        // If directory exists
        if (Directory.Exists(sDirectoryName)) {
          dInfo = new DirectoryInfo(sDirectoryName);
          try {
            // An IOException here is only logged, and CreateDirectory then returns the folder that
            // still exists. Other exceptions from the delete go to the outer catch and give false.
            dInfo.Delete(true);
          } catch (IOException ex) {
            Console.WriteLine(ex.Message);
            bRet = false;
          }
        }

        // Create the subdirectory 
        dInfo = Directory.CreateDirectory(sDirectoryName);

        // Add Security
        bRet = SetGetDirectorySecurity(sDirectoryName, true, dInfo);
      } catch (Exception ex) {
        Console.WriteLine("The process failed: {0}", ex.ToString());
        bRet = false;
      }
      return bRet;
    }

    /// <summary>
    /// bMode true adds Allow FullControl for the Administrators and then the Users group; false
    /// removes the Administrators rule. If the second add throws, the first rule stays applied and
    /// the result is false.
    /// </summary>
    public static bool SetGetDirectorySecurity(string DirectoryName, bool bMode, DirectoryInfo di) {
      bool bRet = false;
      string[] strUser = {"Administrators", "Users", ""};
      try {
        if (bMode) {
          AddDirectorySecurity(di, DirectoryName, strUser[0], FileSystemRights.FullControl, AccessControlType.Allow);
          AddDirectorySecurity(di, DirectoryName, strUser[1], FileSystemRights.FullControl, AccessControlType.Allow);
        }
          // Remove the Directory security
        else {
          RemoveDirectorySecurity(di, DirectoryName, strUser[0], FileSystemRights.FullControl, AccessControlType.Allow);
        }
        bRet = true;
      } catch (Exception ex) {
        Console.WriteLine("The process failed: {0}", ex.ToString());
        bRet = false;
      }

      return bRet;
    }

    /// <summary>
    /// Reads the folder's current access list, adds one rule for the named account and writes the
    /// whole list back; the change only takes effect at SetAccessControl. FileName isn't used.
    /// </summary>
    public static void AddDirectorySecurity(
      DirectoryInfo di, string FileName, string Account, FileSystemRights Rights, AccessControlType ControlType) {
      var varInfo = di;

      // Get a DirectorySecurity object that represents the 
      // current security settings.
      var varDs = varInfo.GetAccessControl();

      // Add the FileSystemAccessRule to the security settings.
      varDs.AddAccessRule(new FileSystemAccessRule(Account, Rights, ControlType));

      // Set the new access settings.
      varInfo.SetAccessControl(varDs);
    }


    /// <summary>
    /// Mirror of AddDirectorySecurity: removes the matching Allow rights for the account from the
    /// current list and writes it back. FileName isn't used.
    /// </summary>
    public static void RemoveDirectorySecurity(DirectoryInfo di,
                                               string FileName, string Account, FileSystemRights Rights,
                                               AccessControlType ControlType) {
      var varInfo = di;

      // Get a DirectorySecurity object that represents the 
      // current security settings.
      var varDs = varInfo.GetAccessControl();

      // Remove the FileSystemAccessRule from the security settings.
      varDs.RemoveAccessRule(new FileSystemAccessRule(Account, Rights, ControlType));

      // Set the new access settings.
      varInfo.SetAccessControl(varDs);
    }


    /// <summary>
    /// Builds the argument string of three quoted brace groups for the config, input and output
    /// files, and sets sDeBug to a readable list of the same paths. Example: "C:\job\a.cfg" yields
    /// the group "{CFG = C:\job\a.cfg}" in quotes.
    /// </summary>
    public string makeVIPost4Run(string sCfg_IN, string sInput_IN, string sOutPut_IN, ref string sDeBug) {
      var sCMD = "<None>";
      var FileNamePath_cfg = new FileInfo[3];
      var sPath = new DirectoryInfo[3];
      var sFullName = new string[3];
      var sFileName = new string[3];

      var sQuote = '\"';
      FileNamePath_cfg[0] = new FileInfo(sCfg_IN);
      sPath[0] = FileNamePath_cfg[0].Directory;

      FileNamePath_cfg[1] = new FileInfo(sInput_IN);
      sPath[1] = FileNamePath_cfg[1].Directory;

      FileNamePath_cfg[2] = new FileInfo(sOutPut_IN);
      sPath[2] = FileNamePath_cfg[2].Directory;

      // DivideStr case 6 keeps the text from the last backslash on, the backslash included, so
      // joining it to the directory restores the separator.
      sFileName[0] = DivideStr(sCfg_IN, true, false, true, '\\');
      sFileName[1] = DivideStr(sInput_IN, true, false, true, '\\');
      sFileName[2] = DivideStr(sOutPut_IN, true, false, true, '\\');

      sFullName[0] = sPath[0] + sFileName[0];
      sFullName[1] = sPath[1] + sFileName[1];
      sFullName[2] = sPath[2] + sFileName[2];
      sDeBug = "Start VIPost\n\nFile Config = " + sFullName[0] + "\nFile Input  = " + sFullName[1] + "\nFile Output = " +
               sFullName[2];
      sCMD = sQuote + "{CFG = " + sFullName[0] + "}" + sQuote + " " +
             sQuote + "{IN = " + sFullName[1] + "}" + sQuote + " " +
             sQuote + "{OUT = " + sFullName[2] + "}" + sQuote;

      return sCMD;
    }

    public string RunExeProgOld(string Prog_EXE, string ARGs) {
      var myProcess = new Process();
      var sMsgBack = "";
      var iOpt = 0;


      // A path starting with "Notepad.exe" passes without a file check. Anything else must exist,
      // or the message reports the missing file.
      if (File.Exists(Prog_EXE) || Prog_EXE.StartsWith("Notepad.exe")) {
        try {
          myProcess.StartInfo.FileName = Prog_EXE;
          myProcess.StartInfo.Arguments = ARGs;
          myProcess.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
          myProcess.StartInfo.UseShellExecute = false;
          myProcess.StartInfo.RedirectStandardOutput = true;
          myProcess.EnableRaisingEvents = true;
          myProcess.Start();
          // The redirected output is read and dropped, so a child that writes much can't block.
          myProcess.BeginOutputReadLine();
          myProcess.WaitForExit();
          // After WaitForExit, HasExited is true, so the do-while body runs once and the normal
          // result is "Opt[1] = True".
          sMsgBack = "Opt = " + myProcess.HasExited;
          do {
            iOpt++;
            sMsgBack = "Opt[" + iOpt + "] = " + myProcess.HasExited;
          } while (!myProcess.HasExited);
          myProcess.Dispose();
        } catch (System.ComponentModel.Win32Exception err) {
          // Native error codes other than the two handled leave the message "", and exceptions
          // that aren't Win32Exception propagate to the caller.
          if (err.NativeErrorCode == ERROR_FILE_NOT_FOUND) {
            sMsgBack = err.Message + ". Check the path.";
          } else if (err.NativeErrorCode == ERROR_ACCESS_DENIED) {
            sMsgBack = err.Message + ". You do not have permission to run VIPost.";
          }
        }
      } else {
        sMsgBack = "ERROR FILE NOT FOUND\n" + Prog_EXE;
      }
      return sMsgBack;
    }

    /// <summary>
    /// Same launch as RunExeProgOld, except that bWaitForExit chooses between blocking until the
    /// child exits and returning at once.
    /// </summary>
    public string RunExeProg(bool bWaitForExit, string Prog_EXE, string ARGs) {
      var myProcess = new Process();
      var sMsgBack = "";
      var iOpt = 0;


      if (File.Exists(Prog_EXE) || Prog_EXE.StartsWith("Notepad.exe")) {
        try {
          myProcess.StartInfo.FileName = Prog_EXE;
          myProcess.StartInfo.Arguments = ARGs;
          myProcess.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
          myProcess.StartInfo.UseShellExecute = false;
          myProcess.StartInfo.RedirectStandardOutput = true;
          myProcess.EnableRaisingEvents = true;
          myProcess.Start();
          // The redirected output is read and dropped, so a child that writes much can't block.
          // When not waiting, the message stays "" on success, and the process is not disposed,
          // as that would close the pipe the child still writes to: it is collected once its
          // output ends.
          myProcess.BeginOutputReadLine();
          // When waiting, the result on success is "Opt[1] = True", as the loop body runs once
          // after exit.
          if (bWaitForExit) {
            myProcess.WaitForExit();
            sMsgBack = "Opt = " + myProcess.HasExited;
            do {
              iOpt++;
              sMsgBack = "Opt[" + iOpt + "] = " + myProcess.HasExited;
            } while (!myProcess.HasExited);
            myProcess.Dispose();
          }
        } catch (System.ComponentModel.Win32Exception err) {
          if (err.NativeErrorCode == ERROR_FILE_NOT_FOUND) {
            sMsgBack = err.Message + ". Check the path.";
          } else if (err.NativeErrorCode == ERROR_ACCESS_DENIED) {
            sMsgBack = err.Message + ". You do not have permission to run VIPost.";
          }
        }
      } else {
        sMsgBack = "ERROR FILE NOT FOUND\n" + Prog_EXE;
      }
      return sMsgBack;
    }

    /// <summary>
    /// Maps '0' to '9' to their values, '.' to 10 and anything else to -999. Example: '7' gives 7.
    /// </summary>
    public static int IsCharNUMRIC(char sVAR) {
      var opt = -999;
      if (sVAR == '0') opt = 0;
      else if (sVAR == '1') opt = 1;
      else if (sVAR == '2') opt = 2;
      else if (sVAR == '3') opt = 3;
      else if (sVAR == '4') opt = 4;
      else if (sVAR == '5') opt = 5;
      else if (sVAR == '6') opt = 6;
      else if (sVAR == '7') opt = 7;
      else if (sVAR == '8') opt = 8;
      else if (sVAR == '9') opt = 9;
      else if (sVAR == '.') opt = 10;
      return opt;
    }

    /// <summary>
    /// Returns "Work Fine!" with the value in fOut, or a message with 0 in fOut. Convert.ToSingle
    /// reads with the current culture.
    /// </summary>
    public static string IsFLOAT(string sVAR, ref float fOut) {
      var sMsg = "Work Fine!";
      fOut = 0f;
      {
        if (sVAR == null) {
          sMsg = "ArgumentNullException!";
        } else {
          try {
            fOut = Convert.ToSingle(sVAR);
          } catch (ArgumentNullException e) {
            sMsg = e + " 1) exception caught.";
          } catch (OverflowException e) {
            sMsg = e + " 2) exception caught.";
          } catch (ArgumentException e) {
            sMsg = e + " 3) exception caught.";
          } catch (Exception e) {
            sMsg = e.Message + " 4) exception caught.";
          }
        }
      }
      return sMsg;
    }

    #region Calc Point on Line (Arc-Circle)

    /// <summary>
    ///   Calculate Angles for calc the points
    /// </summary>
    /// <param name="bModArc">Arc in Md.XY, Md.ZX, Md.YZ</param>
    /// <param name="iModArc">Arc in Md.XY, Md.ZX, Md.YZ</param>
    /// <param name="Dir_Arc">Arc in Clock C_CK = 2, C_CCK = 3</param>
    /// <param name="Start_ang">OutPut Start Angle of the circle</param>
    /// <param name="End_ang">OutPut End Angle of the circle</param>
    /// <param name="DeltaAng">Delta degree between start and End Angle</param>
    public static void Calc_Circ_Angles(bool bModArc, int iModArc, int Dir_Arc,
                                        float X_center,
                                        float Y_center,
                                        float Z_center,
                                        float X_endpt,
                                        float Y_endpt,
                                        float Z_endpt,
                                        float X_last,
                                        float Y_last,
                                        float Z_last,
                                        ref float Start_ang,
                                        ref float End_ang,
                                        ref float DeltaAng) {
      double x1, x2, y1, y2;
      var TOLL = 0.0001;
      // bModArc false measures in the X–Z plane. Otherwise iModArc ±1 picks Y–Z, ±2 picks X–Z, and
      // ±3 or any other value picks X–Y; the sign isn't used. x1, y1 is the last point and x2, y2
      // the end point, both taken relative to the centre.
      if (bModArc == false) {
        x1 = X_last - X_center;
        y1 = Z_last - Z_center;
        x2 = X_endpt - X_center;
        y2 = Z_endpt - Z_center;
      } else switch (iModArc) {
          case 1: // Md.YZ
            x1 = Y_last - Y_center;
            y1 = Z_last - Z_center;
            x2 = Y_endpt - Y_center;
            y2 = Z_endpt - Z_center;
            break;
          case -1: // Md.YZ
            x1 = Y_last - Y_center;
            y1 = Z_last - Z_center;
            x2 = Y_endpt - Y_center;
            y2 = Z_endpt - Z_center;
            break;
          case 2: // Md.ZX
            x1 = X_last - X_center;
            y1 = Z_last - Z_center;
            x2 = X_endpt - X_center;
            y2 = Z_endpt - Z_center;
            break;
          case -2: // Md.ZX
            x1 = X_last - X_center;
            y1 = Z_last - Z_center;
            x2 = X_endpt - X_center;
            y2 = Z_endpt - Z_center;
            break;
          case -3: // Md.XY
          case 3: // Md.XY
            x1 = X_last - X_center;
            y1 = Y_last - Y_center;
            x2 = X_endpt - X_center;
            y2 = Y_endpt - Y_center;
            break;
          default: // Md.XY
            x1 = X_last - X_center;
            y1 = Y_last - Y_center;
            x2 = X_endpt - X_center;
            y2 = Y_endpt - Y_center;
            break;
        }
      // Components within 0.0001 of zero snap to exactly zero, so near-axis vectors hit the exact
      // 0, 90, 180 and 270 branches below.
      if (x1 > -TOLL && x1 < TOLL) x1 = 0.0;
      if (y1 > -TOLL && y1 < TOLL) y1 = 0.0;
      if (x2 > -TOLL && x2 < TOLL) x2 = 0.0;
      if (y2 > -TOLL && y2 < TOLL) y2 = 0.0;

      if (x1 == 0.0 && y1 > 0.0) Start_ang = 90.0f;
      else if (x1 == 0.0 && y1 < 0.0) Start_ang = 270.0f;
      else if (x1 > 0.0 && y1 == 0.0) Start_ang = 0.0f;
      else if (x1 < 0.0 && y1 == 0.0) Start_ang = 180.0f;
      else {
        // Atan2 gives -180 to 180 degrees, moved into 0 to 360. Example: x1 -1, y1 -1 gives -135,
        // stored as 225.
        Start_ang = (float) (Math.Atan2(y1, x1) * 180.0 / Math.PI);
        if (Start_ang < 0.0) Start_ang = Start_ang + 360.0f;
      }

      if (x2 == 0.0 && y2 > 0.0) End_ang = 90.0f;
      else if (x2 == 0.0 && y2 < 0.0) End_ang = 270.0f;
      else if (x2 > 0.0 && y2 == 0.0) End_ang = 0.0f;
      else if (x2 < 0.0 && y2 == 0.0) End_ang = 180.0f;
      else {
        End_ang = (float) (Math.Atan2(y2, x2) * 180.0 / Math.PI);
        if (End_ang < 0.0) End_ang = End_ang + 360.0f;
      }

      // Identical last and end points, or equal angles, give a zero sweep, never a full circle.
      // The point test compares all three coordinates exactly, while the angles use only the
      // chosen plane.
      if ((X_endpt == X_last && Y_endpt == Y_last && Z_endpt == Z_last) || Start_ang == End_ang) {
        DeltaAng = 0.0f;
        return;
      }

      // Dir_Arc 2 is clockwise: the sweep runs from Start_ang down to End_ang. Any other value
      // sweeps upward, counter-clockwise, wrapping through 0. Example: start 350, end 10,
      // Dir_Arc 3 gives 360 - 350 + 10 = 20.
      if (Start_ang > End_ang) {
        if (Dir_Arc == 2) {
          DeltaAng = Start_ang - End_ang;
          return;
        }
        DeltaAng = 360.0f - Start_ang + End_ang;
        return;
      }
      // Example: start 10, end 350 gives 340 when Dir_Arc is not 2, and 360 - 350 + 10 = 20 when
      // it is 2.
      if (Start_ang < End_ang) {
        if (Dir_Arc == 2) {
          DeltaAng = 360.0f - End_ang + Start_ang;
          return;
        }
        DeltaAng = End_ang - Start_ang;
        return;
      }
      DeltaAng = 0.0f;
      return;
    }

    /// <summary>
    ///   Delta distantce between two points
    ///   is distance in 3D-Space
    /// </summary>
    /// <param name="X1">X coordinate Point One</param>
    /// <param name="Y1">Y coordinate Point One</param>
    /// <param name="Z1">Z coordinate Point One</param>
    /// <param name="X2">X coordinate Point Two</param>
    /// <param name="Y2">Y coordinate Point Two</param>
    /// <param name="Z2">Z coordinate Point Two</param>
    /// <param name="TOLERANCE">Value of Tolleranca</param>
    public static double dDist2Pts(double X1, double Y1, double Z1,
                                   double X2, double Y2, double Z2, double TOLERANCE) {
      // Axis differences smaller than TOLERANCE count as zero, so the result can fall slightly
      // below the exact distance. Example: tolerance 0.01 between (0,0,0) and (3,4,0.005) gives
      // exactly 5.
      double X = 0.0;
      double Y = 0.0;
      double Z = 0.0;
      double sqrt = 0.0;
      double q = 0.0;

      if (withinTolerance(X2, X1, TOLERANCE))
        X = 0.0;
      else
        X = (X2 - X1) * (X2 - X1);

      if (withinTolerance(Y2, Y1, TOLERANCE))
        Y = 0.0;
      else
        Y = (Y2 - Y1) * (Y2 - Y1);

      if (withinTolerance(Z2, Z1, TOLERANCE))
        Z = 0.0;
      else
        Z = (Z2 - Z1) * (Z2 - Z1);

      q = X + Y + Z;
      if (q != 0.0) //if distance is not zero 
        sqrt = Math.Sqrt(q);
      else sqrt = 0.0;
      return sqrt;
    }

    /// <summary>
    /// The comparison is strict, so a difference exactly equal to TOLERANCE is not within it.
    /// Example: A 1.0, B 1.1, TOLERANCE 0.1 gives false, up to float rounding.
    /// </summary>
    public static bool withinTolerance(double A, double B, double TOLERANCE) {
      if (Math.Abs(A - B) < TOLERANCE) {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Returns the index of the undeleted element nearest PtSelect, or -1 when every element is
    /// deleted. Element 0's Index field gives the last index scanned, and PtSelect must hold x, y
    /// and z.
    /// </summary>
    public static int findMinimumDist(double[] PtSelect, FeatElments[] globFeatElm, double TOLERANCE, int iView) {
      var fDist = 0.0;
      var fMiniDist = 1e10D;
      var Index = -1;


      for (var j = 0; j <= globFeatElm[0].Index; j++) {
        if (globFeatElm[j].bDel == true)
          continue;
        // The view code picks the plane: 2 compares X–Y, 4 and 9 compare X–Z, 6 compares Y–Z, and
        // any other value uses full 3D distance.
        if (iView == 2) {
          fDist = dDist2Pts(globFeatElm[j].dbX, globFeatElm[j].dbY, 0.0, PtSelect[0], PtSelect[1], 0.0, TOLERANCE);
        } else if (iView == 4 || iView == 9) {
          fDist = dDist2Pts(globFeatElm[j].dbX, 0.0, globFeatElm[j].dbZ, PtSelect[0], 0.0, PtSelect[2], TOLERANCE);
        } else if (iView == 6) {
          fDist = dDist2Pts(0.0, globFeatElm[j].dbY, globFeatElm[j].dbZ, 0.0, PtSelect[1], PtSelect[2], TOLERANCE);
        } else {
          fDist = dDist2Pts(globFeatElm[j].dbX, globFeatElm[j].dbY, globFeatElm[j].dbZ, PtSelect[0], PtSelect[1],
                            PtSelect[2], TOLERANCE);
        }
        // Strict less-than keeps the earlier element on a tie. The concatenated text is built and
        // not used.
        if (fDist < fMiniDist) {
          Index = j;
          string.Concat("New Point is[I = ", j, "] fMiniDist = ", fMiniDist.ToString("####0.0#####"), " fDist = ",
                        fDist.ToString("####0.0#####"), " X=", globFeatElm[j].dbX.ToString("####0.0###"), " Y=",
                        globFeatElm[j].dbY.ToString("####0.0###"), " Z=", globFeatElm[j].dbZ.ToString("####0.0###"),
                        " Xp=", PtSelect[0].ToString("####0.0###"), " Yp=", PtSelect[1].ToString("####0.0###"), " Zp=",
                        PtSelect[2].ToString("####0.0###"));
          fMiniDist = fDist;
        }
      }

      return Index;
    }

    /// <summary>
    /// PtBox holds min X, max X, min Y, max Y, min Z and max Z in slots 0 to 5, and each call
    /// widens them to include the point. The caller must seed them, for example with the first
    /// point. Always returns true.
    /// </summary>
    public static bool findBoxSize(double X_curr, double Y_curr, double Z_curr, ref double[] PtBox) {
      var bRet = true;
      if (X_curr > 20)
        X_curr.ToString();

      if (X_curr < PtBox[0]) PtBox[0] = X_curr;
      if (X_curr > PtBox[1]) PtBox[1] = X_curr;
      if (Y_curr < PtBox[2]) PtBox[2] = Y_curr;
      if (Y_curr > PtBox[3]) PtBox[3] = Y_curr;
      if (Z_curr < PtBox[4]) PtBox[4] = Z_curr;
      if (Z_curr > PtBox[5]) PtBox[5] = Z_curr;
      return bRet;
    }

    public static void findStartEndSelectOnePoint(FeatElments[] globFeatElm, int IndexPt, ref int[] IndexPts) {
      var bRet = false;

      // Finds the nearest undeleted element below IndexPt for slot 0, or 0 when there is none,
      // even if element 0 is itself deleted.
      for (var ii = IndexPt - 1; ii >= 0 && !bRet; ii--) {
        if (globFeatElm[ii].bDel == false) {
          bRet = true;
          IndexPts[0] = ii;
        }
      }
      if (!bRet)
        IndexPts[0] = 0;

      bRet = false;
      // Finds the nearest undeleted element above IndexPt for slot 1, up to element 0's Index,
      // which is also the fallback.
      for (var ii = IndexPt + 1; ii <= globFeatElm[0].Index && !bRet; ii++) {
        if (globFeatElm[ii].bDel == false) {
          bRet = true;
          IndexPts[1] = ii;
        }
      }
      if (!bRet)
        IndexPts[1] = globFeatElm[0].Index;
    }

    /// <summary>
    /// IndexPt carries the output range in slots 0 and 1, a margin in slot 2 and a marker in slot
    /// 3, so it needs at least four slots. Returns false only when both picks are the same index.
    /// </summary>
    public static bool findStartEndSelectPts(int IndexPt1, int IndexPt2, int TotalIndex, ref int[] IndexPt) {
      var bRet = true;
      if (IndexPt1 == IndexPt2) {
        IndexPt[0] = IndexPt1;
        IndexPt[1] = IndexPt2;
        bRet = false;
      } else {
        // IndexPt1 -1 means one pick, so the window is centred on IndexPt2. Otherwise the two
        // picks are ordered and each widened by the margin.
        if (IndexPt1 == -1) {
          IndexPt[0] = IndexPt2 - IndexPt[2];
          IndexPt[1] = IndexPt2 + IndexPt[2];
        } else if (IndexPt1 < IndexPt2) {
          IndexPt[0] = IndexPt1 - IndexPt[2];
          IndexPt[1] = IndexPt2 + IndexPt[2];
        } else if (IndexPt1 > IndexPt2) {
          IndexPt[0] = IndexPt2 - IndexPt[2];
          IndexPt[1] = IndexPt1 + IndexPt[2];
        }

        // The start is clamped at 0. If not clamped, it moves up one unless slot 3 is -100.
        // Example: picks 7 and 3, margin 2, total 10 and slot 3 of 0 give 2 and 9.
        if (IndexPt[0] < 0) {
          IndexPt[0] = 0;
        } else if (IndexPt[3] != -100) IndexPt[0]++;
        if (IndexPt[1] > TotalIndex) {
          IndexPt[1] = TotalIndex;
        }
      }
      return bRet;
    }


    /// <summary>
    ///   For Milling machine
    ///   If X1 with X2 and Y1 with Y2 are End Start of one linear
    ///   FIND Is possible define the point on one View XY,XZ,YZ
    /// </summary>
    /// <param name="bVH">Find the pt on the View</param>
    /// <param name="sModeMach">Type of machine: Milling, Boring, Turning</param>
    /// <param name="fPtSelect">Points Selected</param>
    /// <returns></returns>
    public static bool findVH_pts(bool bVH, string sModeMach, ref double[] fPtSelect) {
      // fPtSelect holds two points, the first in slots 0 to 2 and the second in 3 to 5. The first
      // point's coordinate that differs less is set to the second's, making the segment
      // axis-aligned. Only "Milling" and "Turning" match, case-sensitively; any other mode returns
      // false without changes.
      var bRet = false;

      var dTstFind = new double[2];

      if (bVH == false) return bRet;

      switch (sModeMach) {
        case "Milling":
          dTstFind[0] = Math.Abs(fPtSelect[0] - fPtSelect[3]);
          dTstFind[1] = Math.Abs(fPtSelect[1] - fPtSelect[4]);
          // The larger change in Y marks a segment running along Y, so X is copied over; on a tie
          // Y is copied. Example: (0,0) and (0.1,5) make the first point (0.1,0).
          if (dTstFind[1] > dTstFind[0]) fPtSelect[0] = fPtSelect[3];
          else fPtSelect[1] = fPtSelect[4];
          bRet = true;
          break;
        case "Turning":
          dTstFind[0] = Math.Abs(fPtSelect[0] - fPtSelect[3]);
          dTstFind[1] = Math.Abs(fPtSelect[2] - fPtSelect[5]);
          if (dTstFind[1] > dTstFind[0]) fPtSelect[0] = fPtSelect[3];
          else fPtSelect[2] = fPtSelect[5];
          bRet = true;
          break;
      }
      return bRet;
    }

    /// <summary>
    /// sOpt names the target type. sOut receives the parsed value in its standard text form, so "
    /// 42 " as "Int32" gives "42". On failure, TryParse leaves 0, so sOut becomes "0". An unknown
    /// sOpt leaves sOut untouched and returns false.
    /// </summary>
    public static bool IsStringNumeric(string sVal, string sOpt, ref string sOut) {
      byte byteResult;
      short shortResult;
      int intResult;
      long longResult;
      decimal decimalResult;
      float singleResult;
      double doubleResult;
      var bRetCode = false;

      switch (sOpt) {
        case "Byte":
          bRetCode = byte.TryParse
            (sVal,
             System.Globalization.NumberStyles.Integer,
             null,
             out byteResult);
          // The null format provider means the current culture. The Integer style allows
          // surrounding spaces and a leading sign but no group separators, so "1,000" fails here,
          // while the Decimal case accepts it.
          sOut = (byteResult).ToString();
          break;

        case "Int16":
          bRetCode = short.TryParse
            (sVal,
             System.Globalization.NumberStyles.Integer,
             null,
             out shortResult);
          sOut = (shortResult).ToString();
          break;

        case "Int32":
          bRetCode = Int32.TryParse
            (sVal,
             System.Globalization.NumberStyles.Integer,
             null,
             out intResult);
          sOut = (intResult).ToString();
          break;

        case "Int64":
          bRetCode = Int64.TryParse
            (sVal,
             System.Globalization.NumberStyles.Integer,
             null,
             out longResult);
          sOut = (longResult).ToString();
          break;

        case "Decimal":
          bRetCode = Decimal.TryParse
            (sVal,
             System.Globalization.NumberStyles.Number,
             null,
             out decimalResult);
          sOut = (decimalResult).ToString();
          break;

        case "Single":
          bRetCode = Single.TryParse
            (sVal,
             System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands,
             null,
             out singleResult);
          sOut = (singleResult).ToString();
          break;

        case "Double":
          bRetCode = Double.TryParse
            (sVal,
             out doubleResult);
          sOut = (doubleResult).ToString();
          break;
      }
      return bRetCode;
    }

    #endregion

    #region Scan Feature

    /// <summary>
    /// Tests whether points p, q and r, held in slot 0, 1 and 2 of each array, lie on one line.
    /// bDeBug is not used.
    /// </summary>
    public static bool Calc3PtsOnLine(bool bDeBug, double Eps,
                                      double[] x, double[] y, double[] z) {
      double a = Eps;
      var TOLL = 0.001;
      var TOLL7 = 0.5;
      double dot, Ax, AxD, Axq, Bxp, den, cos;
      double xp, yp, zp, xq, yq, zq, xr, yr, zr, theta = 0.0;
      bool bRet = false;
      var iExp = 2.0;
      xp = x[0];
      yp = y[0];
      zp = z[0];
      xq = x[1];
      yq = y[1];
      zq = z[1];
      xr = x[2];
      yr = y[2];
      zr = z[2];

      var dd = 0.0;

      dot = Axq = AxD = Bxp = Ax = cos = den = dd;
      // When all three points share X, Z or Y within Eps, the test is twice the triangle area in
      // the other two axes. Example: (0,0,0), (0,1,1), (0,2,2) gives 0 and true. This test ignores
      // order, so r lying back between p and q also passes here.
      if (withinTolerance(xp, xq, Eps) && withinTolerance(xq, xr, Eps)) {
        a = yp * (zq - zr) + yq * (zr - zp) + yr * (zp - zq);
        if (a > -Eps && a < Eps) bRet = true;
      } else if (withinTolerance(zp, zq, Eps) && withinTolerance(zq, zr, Eps)) {
        a = xp * (yq - yr) + xq * (yr - yp) + xr * (yp - yq);
        if (a > -Eps && a < Eps) bRet = true;
      } else if (withinTolerance(yp, yq, Eps) && withinTolerance(yq, yr, Eps)) {
        a = xp * (zq - zr) + xq * (zr - zp) + xr * (zp - zq);
        if (a > -Eps && a < Eps) bRet = true;
      }
      else {
        //	DOT PRODUCT
        //  a·b=a1b1+a2b2+...+aibi=(Summation of i=1 to N) aibi
        dot = Axq = AxD = Bxp = Ax = cos = den = dd;
        // Otherwise the cosine between q−p and r−q is computed. Example: (0,0,0), (1,1,1), (2,2,2)
        // gives a dot of 3 over √3·√3, so cos is 1.
        Axq = (xr - xq) * (xq - xp);
        Bxp = (yr - yq) * (yq - yp);
        AxD = (zr - zq) * (zq - zp);
        dot = Axq + Bxp + AxD;
        //  Norm
        //  ||a||*||b||
        den = Math.Sqrt(Math.Pow(xq - xp, iExp) + Math.Pow(yq - yp, iExp) + Math.Pow(zq - zp, iExp));
        Ax = Math.Sqrt(Math.Pow(xr - xq, iExp) + Math.Pow(yr - yq, iExp) + Math.Pow(zr - zq, iExp));
        if (den <= Eps) bRet = false;
        if (Ax <= Eps) bRet = false;
        cos = dot / (den * Ax);

        // A cosine tolerance of 0.001 admits bends up to about 2.56 degrees, since the arccosine
        // of 0.999 is near that.
        if (withinTolerance(cos, -1.0, TOLL))
          bRet = true;
        else if (withinTolerance(cos, 1.0, TOLL))
          bRet = true;
        else
          bRet = false;
        // Acos is in 0..180. A reversal (cos near -1) gives theta near 180, which clears bRet
        // again, so only a straight continuation returns true. The -180 test can never match.
        // Rounding can put a reversal's cos just below -1, where Acos gives NaN, so it is held
        // at -1.
        theta = Math.Acos(Math.Max(-1.0, cos)) * 180.0 / Math.PI;
        if (bRet) {
          if (withinTolerance(theta, 180.0, TOLL7))
            bRet = false;
          if (withinTolerance(theta, -180.0, TOLL7))
            bRet = false;
        }
      }
      return bRet;
    }

    #endregion
  }
}
