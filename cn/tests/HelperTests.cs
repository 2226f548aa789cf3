/*
 * Checks AppUtil's helpers that need no shown form: DataTable creation, import and trimming, text
 * loading and encoding detection, folder copying, string and number parsing, random values, input
 * checks, a registry lookup and IisHelper's site ID. tempDir gives each call an empty folder under
 * the system temp path, named by a fresh GUID, so one test's files never meet another's. These
 * folders are not deleted afterwards.
 */
using Microsoft.Win32;
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Xunit;

// Forms and config.ini are shared by the whole process, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class HelperTests
{
  private static string tempDir()
  {
    string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
    Directory.CreateDirectory(dir);
    return dir;
  }

  [Fact]
  public void dtCreateImportAndTopRows()
  {
    DataTable dt1 = null, dt2 = null;
    AppUtil.dtCreate(ref dt1, "id,name");
    AppUtil.dtCreate(ref dt2, "id,name");
    dt1.Rows.Add("1", "a");
    dt1.Rows.Add("2", "b");
    dt1.Rows.Add("3", "c");
    dt2.Rows.Add("9", "z");
    AppUtil.dtImport(dt1, dt2);
    // dt2's own row "9" is gone after the import, so dtImport replaces the target's rows with the
    // source's.
    Assert.Equal(new[] { "1", "2", "3" }, dt2.Rows.Cast<DataRow>().Select(r => (string)r["id"]));

    DataTable old = dt2;
    // tblTopRows puts a new two-row table in dt2 and leaves the old instance with all three rows.
    AppUtil.tblTopRows(ref dt2, 2);
    Assert.Equal(2, dt2.Rows.Count);
    Assert.Equal("b", dt2.Rows[1]["name"]);
    Assert.Equal(3, old.Rows.Count);
  }

  [Fact]
  public void tblTopRowsLeavesShortTableAsItIs()
  {
    DataTable dt1 = null;
    AppUtil.dtCreate(ref dt1, "id");
    dt1.Rows.Add("1");
    DataTable old = dt1;
    AppUtil.tblTopRows(ref dt1, 1);
    // With no more rows than the limit, the same table instance is kept.
    Assert.Same(old, dt1);
  }

  [Fact]
  public void loadDataSkipsCommentsStopsAtEmptyLineAndFillsMissingFields()
  {
    string file1 = Path.Combine(tempDir(), "data.txt");
    // The # line is skipped, 乙 has only its first field, and the empty line ends reading, so 丙 is
    // never loaded.
    File.WriteAllText(file1, "# 注释\n甲,1,x\n乙\n\n丙,3,z\n", new UTF8Encoding(false));
    DataTable dt1 = null;
    AppUtil.dtCreate(ref dt1, "name,num,tag");

    Assert.True(AppUtil.loadData(ref dt1, file1));
    Assert.Equal(2, dt1.Rows.Count);
    Assert.Equal(new object[] { "甲", "1", "x" }, dt1.Rows[0].ItemArray);
    // Fields missing from a short line are filled with empty strings.
    Assert.Equal(new object[] { "乙", "", "" }, dt1.Rows[1].ItemArray);
    Assert.False(AppUtil.loadData(ref dt1, file1 + ".missing"));
  }

  [Fact]
  public void getFileEncodingTellsUtf8WithAndWithoutBom()
  {
    string dir = tempDir();
    string bom = Path.Combine(dir, "bom.txt"), plain = Path.Combine(dir, "plain.txt"), utf16 = Path.Combine(dir, "utf16.txt");
    File.WriteAllText(bom, "中文", new UTF8Encoding(true));
    File.WriteAllText(plain, "中文", new UTF8Encoding(false));
    File.WriteAllText(utf16, "A", Encoding.Unicode);
    File.WriteAllText(utf16 + ".cn", "中文", Encoding.Unicode);

    // Assert.Same requires the shared Encoding.UTF8 instance whether or not the file starts with a
    // byte order mark.
    Assert.Same(Encoding.UTF8, AppUtil.getFileEncoding(bom));
    Assert.Same(Encoding.UTF8, AppUtil.getFileEncoding(plain));
    // UTF-16 written with its byte order mark must be detected for plain ASCII text as well as
    // Chinese.
    Assert.Same(Encoding.Unicode, AppUtil.getFileEncoding(utf16));
    Assert.Same(Encoding.Unicode, AppUtil.getFileEncoding(utf16 + ".cn"));
  }

  [Fact]
  public void copyPathCopiesTheWholeTree()
  {
    // The target folder does not exist yet, so copyPath must create it as well as the nested sub
    // folder.
    string from = tempDir(), to = Path.Combine(tempDir(), "copy");
    Directory.CreateDirectory(Path.Combine(from, "sub"));
    File.WriteAllText(Path.Combine(from, "a.txt"), "a");
    File.WriteAllText(Path.Combine(from, "sub", "b.txt"), "b");

    AppUtil.copyPath(from, to);
    Assert.Equal("a", File.ReadAllText(Path.Combine(to, "a.txt")));
    Assert.Equal("b", File.ReadAllText(Path.Combine(to, "sub", "b.txt")));
  }

  [Fact]
  public void textAndNumberHelpers()
  {
    Assert.Equal("", AppUtil.getStr(null));
    Assert.Equal(0, AppUtil.getInt(""));
    Assert.Equal(12, AppUtil.getInt("12"));
    Assert.True(AppUtil.getBool(true));
    Assert.True(AppUtil.getBool("True"));
    Assert.False(AppUtil.getBool("False"));
    Assert.False(AppUtil.getBool(DBNull.Value));
    Assert.Equal(new[] { 1, 0, 3 }, AppUtil.strFg2IntArr("1,,3"));
    // The whole string is trimmed, and both the ASCII comma and the full-width comma split it.
    Assert.Equal(new[] { "a", "b", "c" }, AppUtil.getStrArr(" a，b,c "));
    Assert.True(AppUtil.isInStrFg("2", "1,2,3"));
    // Matching is on whole fields, so "2" is not found inside "12".
    Assert.False(AppUtil.isInStrFg("2", "1,12"));
    Assert.Equal("0,2", AppUtil.trimTail("0,2,"));
    Assert.Equal("", AppUtil.trimTail(""));
  }

  [Fact]
  public void randomIntIncludesBothEndsAndStrKeepsItsType()
  {
    // Both bounds are inclusive: equal bounds return that value, and 50 draws from 1 to 2 never
    // leave that range.
    Assert.Equal(7, AppUtil.getRandInt(7, 7));
    Assert.All(Enumerable.Range(0, 50).Select(i => AppUtil.getRandInt(1, 2)), i => Assert.InRange(i, 1, 2));
    // NUM gives digits, UCASE capitals, Char letters of both cases and ALL letters and digits.
    Assert.Matches("^[0-9]{8}$", AppUtil.getRandStr(AppUtil.TagCharTyp.NUM, 8));
    Assert.Matches("^[A-Z]{8}$", AppUtil.getRandStr(AppUtil.TagCharTyp.UCASE, 8));
    Assert.Matches("^[a-zA-Z]{8}$", AppUtil.getRandStr(AppUtil.TagCharTyp.Char, 8));
    Assert.Matches("^[a-zA-Z0-9]{8}$", AppUtil.getRandStr(AppUtil.TagCharTyp.ALL, 8));
  }

  [Fact]
  public void inputChecksAcceptValidInput()
  {
    int i1 = 0, i2 = 0;
    Assert.True(AppUtil.chkIntRangeInput(ref i1, new TextBox { Text = "5" }, 1, 10, "端口"));
    Assert.Equal(5, i1);
    // The two-box overload accepts equal ends, 3 and 3, and writes the second value to i2.
    Assert.True(AppUtil.chkIntRangeInput(ref i1, ref i2, new TextBox { Text = "3" }, new TextBox { Text = "3" }, "端口范围"));
    Assert.Equal(3, i2);
    // Text that is not a number gets the range warning, which is closed here.
    AppUtil.delayFunc(s => Application.OpenForms[Application.OpenForms.Count - 1].Close());
    Assert.False(AppUtil.chkIntRangeInput(ref i1, new TextBox { Text = "abc" }, 1, 10, "端口"));

    // The trailing slash is trimmed, so the expected result is the folder plus one backslash.
    string dir = tempDir().TrimEnd('/'), path1 = "";
    Assert.True(AppUtil.chkPathInput(ref path1, new TextBox { Text = dir }, "目录"));
    Assert.Equal(dir + "\\", path1);
    // parsePath leaves a path already ending in "/" unchanged, and an empty path stays empty.
    Assert.Equal("a/", AppUtil.parsePath("a/"));
    Assert.Equal("", AppUtil.parsePath(""));
  }

  [Fact]
  public void getEnvDotnetVersionReadsInstalledComponents()
  {
    // A GUID in the key name keeps this entry apart from real ones, and the finally block removes
    // it even when the assertion fails.
    string keyPath = @"SOFTWARE\Microsoft\Active Setup\Installed Components\{cn-test-" + Guid.NewGuid().ToString("N") + "}";
    using (RegistryKey key = Registry.LocalMachine.CreateSubKey(keyPath))
    {
      key.SetValue(null, "Microsoft .NET Framework 4.8");
      key.SetValue("Version", "4.8.0");
    }
    try
    {
      // The result must contain the key's default value and its Version, joined by a space.
      Assert.Contains("Microsoft .NET Framework 4.8 4.8.0", AppUtil.getEnvDotnetVersion());
    }
    finally
    {
      Registry.LocalMachine.DeleteSubKeyTree(keyPath);
    }
  }

  [Fact]
  public void getSiteSIDIsEightThenDayAndTime()
  {
    // The result must be nine digits: an 8, then two digits each for day, hour, minute and second.
    // For example, day 5 at 14:03:09 gives 805140309.
    Assert.Matches("^8[0-3][0-9][0-2][0-9][0-5][0-9][0-5][0-9]$", new IisHelper().getSiteSID().ToString());
  }
}
