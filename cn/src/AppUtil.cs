/*
 * Static helpers for a WinForms tool. They bind form controls to an INI file through each
 * control's Tag, run one BackgroundWorker behind a start/stop button and a status label, fill and
 * filter DataGridViews from DataTables, and read comma-separated text files after guessing their
 * encoding. init must run first: it stores the form, status label, name and version in static
 * fields that info, dlgAbout and the path/file button handlers read later. It then calls cfgInit,
 * which loads each tagged control from config.ini and hooks FormClosing so cfgSave writes the
 * values back. threadStart and infoThread share _bw1 and _status_thread: work code calls
 * infoThread, and the ProgressChanged handler copies that text to the status label.
 */
using Microsoft.Win32;
using prj.obterix.cn;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Management;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;

public static class AppUtil
{
  #region 统一看板功能 init, cfgInit, save
  /// <summary>
  /// Set by init. getTextboxByName searches only this form's top-level Controls, so the tag-driven
  /// path and file buttons find their text box only after init was given a non-null form.
  /// </summary>
  private static Form _form;
  private static Label _lblStatus;
  private static Button _btnThread;  // 当前操作的按钮
  private static BackgroundWorker _bw1;  // 当前线程
  private static bool _isThreadInited = false; // 用于线程初始化
  /// <summary>
  /// Set by init and passed to the about dialog by dlgAbout.
  /// </summary>
  private static string _softobj, _version;
  /// <summary>
  /// Written by infoThread and read by the ProgressChanged handler; the progress number passed with
  /// it is not used by that handler.
  /// </summary>
  private static string _status_thread;

  public static void setDgvColDispWidth(DataGridView dgv1, int[] arrColIndex, int dispWidth = 120)
  {
    int iColCount = dgv1.Columns.Count;
    foreach (int i in arrColIndex)
    {
      // Indexes at or past the column count are skipped, so one index list can serve grids that
      // have fewer columns.
      if (i >= iColCount) continue;
      dgv1.Columns[i].Width = dispWidth;
    }
  }

  /// <summary>
  /// 做dgv显示前的通用处理
  /// </summary>
  /// <param name="dgv1"></param>
  /// <param name="dt1"></param>
  /// <param name="disableColSort">是否禁用列头排序功能</param>
  public static void setDgvStyle(DataGridView dgv1, DataTable dt1, bool disableColSort = true)
  {
    // Binding first lets the grid generate its columns, so the loop below sees them when it turns
    // sorting off.
    dgv1.DataSource = dt1;
    dgv1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
    if(disableColSort)
    {
      for (int i = 0; i < dgv1.ColumnCount; i++)
      {
        dgv1.Columns[i].SortMode = DataGridViewColumnSortMode.NotSortable;
      }
    }
  }

  /// <summary>
  /// 初始化窗体，查找控件tag进行窗体统一处理
  /// 浏览按钮 tag为指向的文本框名
  /// 文本框 tag1为配置项键值
  /// CheckBox tag1为配置项键值
  /// CheckedListBox tag1为配置项键值，item用0，1，2，3来表示
  /// ComboBox tag1为配置项键值
  /// 配置操作按钮：about,open,save
  /// </summary>
  /// <param name="form1"></param>
  public static void cfgInit(Form form1)
  {
    foreach (Control ctl in form1.Controls)
    {
      string tag1 = getStr(ctl.Tag);
      if (tag1.Length < 1) // 如果没有tag，则不处理，除了about button绑定
      {
        string name1 = ctl.Name;
        if (name1.StartsWith("btnAbout"))
        {
          ctl.Click += (sender, e) => { dlgAbout(); };
        }
        continue;
      }
      if (ctl is Button) // 按钮ctl_path_button
      {
        string name1 = ctl.Name;
        if (name1.StartsWith("btnPath"))
        {
          // tag1 is declared inside the loop, so each lambda captures its own button's tag, which
          // names the target text box.
          ctl.Click += (sender, e) => { dlgPath(tag1); };
        }
        else if (name1.StartsWith("btnFile"))
        {
          ctl.Click += (sender, e) => { dlgFileTxtOpen(tag1); };
        }
      }
      else if (ctl is TextBox)
      {
        cfgInit(ctl as TextBox, tag1);
      }
      else if (ctl is CheckBox)
      {
        cfgInit(ctl as CheckBox, tag1);
      }
      else if (ctl is CheckedListBox)
      {
        cfgInit(ctl as CheckedListBox, tag1);
      }
      else if (ctl is ComboBox)
      {
        cfgInit(ctl as ComboBox, tag1);
      }
    }
    // Each call adds another handler, so calling this twice on one form saves twice on close.
    form1.FormClosing += (sender, e) =>
    {
      cfgSave(form1);
    };
  }

  public static int[] strFg2IntArr(string strFg)
  {
    // For example, "0,2,5" gives [0,2,5]; "" splits to one empty item, which getInt turns into 0,
    // giving [0]; a non-numeric item throws from int.Parse.
    return Array.ConvertAll(strFg.Split(','), (s) => getInt(s));
  }

  /// <summary>
  /// 先清除，再做拷贝。
  /// </summary>
  /// <param name="dtFrom"></param>
  /// <param name="dtTo"></param>
  public static void dtImport(DataTable dtFrom, DataTable dtTo)
  {
    // ImportRow matches values to dtTo's columns by name, so columns that dtFrom lacks stay empty
    // in the copied rows.
    dtTo.Rows.Clear();
    foreach (DataRow dr in dtFrom.Rows)
    {
      dtTo.ImportRow(dr);
    }
  }

  public static void setDgvSelByKw(DataGridView dgv1, string kw, int[] arrColIndex)
  {
    // An empty keyword or an empty grid leaves the current selection as it is.
    if (kw.Length < 1 || dgv1.Rows.Count < 1) return;
    foreach (DataGridViewRow dgv_row in dgv1.Rows)
    {
      string rowStr = getDgvRowStr(dgv_row, arrColIndex);
      // Every row's selection is reset: rows whose chosen cells contain kw (case-sensitive) are
      // selected and all others are deselected. An empty arrColIndex searches all cells.
      dgv_row.Selected = rowStr.Contains(kw);
    }
  }

  public static string getDgvSelRowIndexs(DataGridView dgv1)
  {
    // Returns positions in Rows order, e.g. "0,3,4"; with nothing selected trimTail leaves "".
    string s1 = "";
    int i = 0;
    foreach (DataGridViewRow dgv_row in dgv1.Rows)
    {
      if (dgv_row.Selected)
      {
        s1 += $"{i},";
      }
      i++;
    }
    return trimTail(s1);
  }

  private static string getDgvRowStr(DataGridViewRow dgv_row, int[] arrColIndex)
  {
    string r1 = "";
    for (int i = 0; i < dgv_row.Cells.Count; i++)
    {
      if (isIntInArr(i, arrColIndex))
        r1 += $"{dgv_row.Cells[i].Value}\r\n";
    }
    return r1;
  }

  private static bool isIntInArr(int i1, int[] arrInt)
  {
    // An empty array matches every index, which is how setDgvSelByKw searches all columns.
    if (arrInt.Length < 1) return true;
    foreach (int i in arrInt)
    {
      if (i == i1) return true;
    }
    return false;
  }

  private static void cfgInit(ComboBox cb1, string tag1)
  {
    // A missing key reads as 0, selecting the first item; the ComboBox setter throws if the stored
    // index is past its item count, which includes 0 on an empty list.
    cb1.SelectedIndex = getConfigInt(tag1);
  }

  /// <summary>
  /// 表头保留，清除记录，再插入count行，修改dt1引用，引用要用ref传入；
  /// 可能不完美，如果指定表有多行但无数据，则根据dt1.Clone()做了结构改变。
  /// </summary>
  /// <param name="dt1"></param>
  /// <param name="count"></param>
  public static void tblTopRows(ref DataTable dt1, int count)
  {
    // With count rows or fewer, dt1 stays the same object.
    if (dt1.Rows.Count <= count) return;

    // Clone copies the schema only; the caller's variable then points at the new table and the old
    // one is left unchanged. For example, 10 rows and count 3 give a new table with rows 0 to 2.
    DataTable dt2 = dt1.Clone();
    for (int i = 0; i < count; i++)
    {
      dt2.ImportRow(dt1.Rows[i]);
    }
    dt1 = dt2;
  }

  /// <param name="tbTitle">用于输出提示信息</param>
  public static bool chkIntRangeInput(ref int i1, TextBox tb1, int min1, int max1, string tbTitle)
  {
    // Text that is not an integer gets the warning; an empty box gives 0.
    i1 = 0;
    // Example with min 1 and max 65535: "" leaves 0, which fails the range; "70000" parses but
    // exceeds max; "80" passes and is returned in i1.
    if ((tb1.Text.Length > 0 && !int.TryParse(tb1.Text, out i1)) || i1 < min1 || i1 > max1)
    {
      tb1.Focus();
      msgWarning($"{tbTitle}必须是{min1}-{max1}之间的整数！");
      return false;
    }

    return true;
  }

  /// <summary>
  /// 线程中恢复用户界面操作，执行需要的系统操作。
  /// 执行系统操作延时后更新用户界面以便有效驱动线程。
  /// </summary>
  /// <param name="s1"></param>
  /// <param name="progress"></param>
  public static void infoThread(string s1, int progress = 0)
  {
    _status_thread = s1;
    // ReportProgress needs WorkerReportsProgress, which threadStart sets; _bw1 is null until
    // threadStart has run.
    _bw1.ReportProgress(progress);
    // The pause runs on the calling thread, so a worker loop that reports often is slowed by 100
    // ms per report.
    sleep(100);
  }

  public static void threadStart(BackgroundWorker bw1, Button btnStart, string objTitle = "")
  {
    _btnThread = btnStart;
    _bw1 = bw1;
    _btnThread.Text = "停止";
    
    // Flags and handlers are set up only on the first call; later calls reuse them. The completion
    // handler reads _btnThread when it fires, so it restores whichever button was passed last.
    if (!_isThreadInited)
    {
      bw1.WorkerReportsProgress = true;
      bw1.WorkerSupportsCancellation = true;

      bw1.ProgressChanged += (sender, e) =>
      {
        info(_status_thread);
      };

      bw1.RunWorkerCompleted += (sender, e) =>
      {
        // e.Cancelled reports whether the worker's DoWork marked the run as cancelled.
        info(e.Cancelled ? "用户停止操作！" : "操作结束！");
        _btnThread.Enabled = true;
        _btnThread.Text = "开始";
      };
    }
    _isThreadInited = true;
    // Started only once the flags and handlers above are set.
    bw1.RunWorkerAsync(); //启动后台线程 DoWork
    info("开始执行" + objTitle);
  }


  /// <summary>
  /// 使用范例：
  /// int iPortA=0, iPortB=0;if(!AppUtil.chkIntRangeInput(ref iPortA,ref iPortB, tbFromPort, tbToPort, "测试端口范围")) return;
  /// </summary>
  public static bool chkIntRangeInput(ref int i1, ref int i2, TextBox tb1, TextBox tb2, string tbTitle)
  {
    i1 = 0;
    i2 = 0;
    // Text that is not an integer gets the warning too. Equal values are accepted, so a range of
    // one value is valid.
    if ((tb1.Text.Length > 0 && !int.TryParse(tb1.Text, out i1))
      || (tb2.Text.Length > 0 && !int.TryParse(tb2.Text, out i2)) || i1 > i2)
    {
      // Focus goes to the second box in every failing case, including a bad first box. Example:
      // "10" and "5" fail because i1 > i2; two empty boxes give 0 and 0 and pass.
      tb2.Focus();
      msgWarning($"{tbTitle}范围无效！");
      return false;
    }

    return true;
  }

  public static bool chkPathInput(ref string pathReturn, TextBox tb1, string tbTitle)
  {
    string path1 = tb1.Text;
    // Empty text fails here too; pathReturn is changed only on success, and then it ends with a
    // separator.
    if (!Directory.Exists(path1))
    {
      tb1.Focus();
      msgWarning($"{tbTitle}指定无效！");
      return false;
    }

    pathReturn = parsePath(path1);

    return true;
  }

  /// <summary>
  /// 返回的路径以/或\结尾，已有则不再追加。
  /// </summary>
  /// <param name="sPath"></param>
  /// <returns></returns>
  public static string parsePath(string sPath)
  {
    if (string.IsNullOrEmpty(sPath)) return "";
    // For example, "C:\data" becomes "C:\data\", while "C:\data\" and "C:/data/" are returned as
    // given.
    string ss = sPath.Substring(sPath.Length - 1, 1);
    if (ss == "/" || ss == "\\") return sPath;
    return sPath + "\\";
  }

  public static void copyPath(string sourceDir, string toDir)
  {
    // A missing source returns without error and creates nothing.
    if (!Directory.Exists(sourceDir))
    {
      return;
    }
    if (!Directory.Exists(toDir))
    {
      Directory.CreateDirectory(toDir);
    }
    // 获取目录下（不包含子目录）的文件和子目录
    DirectoryInfo dir = new DirectoryInfo(sourceDir);
    foreach (FileInfo file in dir.GetFiles())
    {
      string fileName = file.Name;
      // Existing files in the target are overwritten. The "/" joiner is accepted by Windows file
      // APIs, and subfolders are copied by recursion.
      File.Copy(file.FullName, toDir + "/" + fileName, true);
    }
    foreach (DirectoryInfo subdir in dir.GetDirectories())
    {
      string subdirPath = toDir + "/" + subdir.Name;
      copyPath(subdir.FullName, subdirPath);
    }
  }

  /// <summary>
  /// 按行读取文本文件到表，行内以逗号分隔，#开头的行跳过，遇空行结束。
  /// </summary>
  /// <param name="file1"></param>
  /// <returns></returns>
  public static bool loadData(ref DataTable dt1, string file1, int fldCount = 0)
  {
    // Cleared before the existence check, so a missing file returns false with an empty table.
    dt1.Rows.Clear();
    if (!File.Exists(file1)) return false;

    if (fldCount == 0)
    {
      // fldCount larger than the table's column count makes dr1[i] throw.
      fldCount = dt1.Columns.Count;
    }

    foreach (string line1 in File.ReadAllLines(file1, getFileEncoding(file1)))
    {
      if (line1.Length < 1)
      {
        break;
      }
      if (line1.StartsWith("#"))
      {
        continue;
      }
      DataRow dr1 = dt1.NewRow();
      // getStrArr also splits on the full-width comma. Example with fldCount 3: "a,b" fills
      // "a","b","", and "a,b,c,d" drops "d".
      string[] sa1 = getStrArr(line1);
      for (int i = 0; i < fldCount; i++)
      {
        dr1[i] = getArrItem(sa1, i);
      }
      dt1.Rows.Add(dr1);
    }
    // True only if at least one row was loaded before a blank line or the end of the file.
    return dt1.Rows.Count > 0;
  }

  private static string getArrItem(string[] a1, int iIndex)
  {
    if (iIndex >= a1.Length) return "";
    return a1[iIndex];
  }
  /// <summary>
  /// 为另外挑出的 工具，用于识别文件的编码格式
  /// </summary>
  /// <param name="file1">文件名称</param>
  /// <returns></returns>
  public static Encoding getFileEncoding(string file1)
  {
    // Encoding.Default is returned when no test below matches.
    Encoding coding = Encoding.Default;
    using (FileStream fs = new FileStream(file1, FileMode.Open, FileAccess.Read))
    {
      coding = getFileEncoding(fs);
    }
    return coding;
  }

  /// <summary>
  /// 流文件读取
  /// </summary>
  /// <param name="fs">流</param>
  /// <returns></returns>
  private static Encoding getFileEncoding(FileStream fs)
  {
    Encoding file_encode = Encoding.Default;
    BinaryReader binary = new BinaryReader(fs, Encoding.Default);
    // get file length
    int l1;
    int.TryParse(fs.Length.ToString(), out l1);
    // The whole file is read into memory for the checks below.
    Byte[] data = binary.ReadBytes(l1);

    // The first bytes are indexed without a length check, so a file shorter than the mark it starts
    // like throws unless isUTF8Bytes has already returned true.
    if (isUTF8Bytes(data) || (data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF))
    {
      file_encode = Encoding.UTF8;
    }
    else if (data[0] == 0xFE && data[1] == 0xFF)
    {
      file_encode = Encoding.BigEndianUnicode;
    }
    else if (data[0] == 0xFF && data[1] == 0xFE)
    {
      file_encode = Encoding.Unicode;
    }
    binary.Close();
    return file_encode;
  }

  /// <summary>
  /// 按照UTF-8编码所需要的格式来分析字节，判断是否是utf8编码，是则返回true
  /// </summary>
  /// <param name="data"></param>
  /// <returns></returns>
  private static bool isUTF8Bytes(byte[] data)
  {
    int charByteCounter = 1;  //计算当前正分析的字符应还有的字节数
    byte curByte;  //当前分析的字节.
    for (int i = 0; i < data.Length; i++)
    {
      curByte = data[i];
      if (charByteCounter == 1)
      {
        if (curByte >= 0x80)
        {
          //判断当前
          while (((curByte <<= 1) & 0x80) != 0)
          {
            charByteCounter++;
          }
          //标记位首位若为非0 则至少以2个1开始 如:110XXXXX.....1111110X 
          if (charByteCounter == 1 || charByteCounter > 6)
          {
            return false;
          }
        }
      }
      else
      {
        //若是UTF-8 此时第一位必须为1
        if ((curByte & 0xC0) != 0x80)
        {
          return false;
        }
        charByteCounter--;
      }
    }
    if (charByteCounter > 1)
    {
      // A multibyte sequence cut off at the end of the data is not UTF-8.
      return false;
    }
    return true;
  }

  public static void dtCreate(ref DataTable dt1, string flds)
  {
    // dt1 is replaced with a new table, not cleared. Example: "name,age" gives two string columns;
    // a repeated name throws from Columns.Add.
    dt1 = new DataTable();
    foreach (string fld in getStrArr(flds))
    {
      dt1.Columns.Add(fld, typeof(String)); // 字段都用字符
    }
  }
  /// <summary>
  /// 在界面操作后短时间执行延迟处理，以便执行的程序可以获得界面的更新。
  /// </summary>
  /// <param name="action_delay"></param>
  /// <param name="iMillSeconds"></param>
  public static void delayFunc(Action<string> action_delay, int iMillSeconds = 100)
  {
    // A WinForms timer ticks on the thread that runs the message loop, so this must be called from
    // the UI thread and the action then runs there too.
    System.Windows.Forms.Timer t1 = new System.Windows.Forms.Timer();
    t1.Interval = iMillSeconds; // 事件触发间隔
    t1.Tick += (sender, e) =>
    {
      // Stopping in the first tick makes the action run once; it always receives "".
      t1.Stop();
      action_delay("");
    };

    t1.Start();
  }

  public static void cfgSave(Form form1)
  {
    // Mirrors cfgInit: only top-level controls with a Tag are saved. A CheckBox is stored as "1"
    // or "0", a CheckedListBox as checked indexes such as "0,2", and a ComboBox as its
    // SelectedIndex.
    foreach (Control ctl in form1.Controls)
    {
      string tag1 = getStr(ctl.Tag);
      if (tag1.Length<1) continue;
      if (ctl is TextBox)
      {
        saveConfigStr(tag1, ctl.Text);
      }
      else if (ctl is CheckBox)
      {
        saveConfigB(tag1, (ctl as CheckBox).Checked);
      }
      else if (ctl is CheckedListBox)
      {
        saveConfigStr(tag1, getClbSels(ctl as CheckedListBox));
      }
      else if (ctl is ComboBox)
      {
        saveConfigInt(tag1, (ctl as ComboBox).SelectedIndex);
      }
    }
  }

  public static string getClbSels(CheckedListBox clb1)
  {
    string s1 = "";
    for (int i = 0; i < clb1.Items.Count; i++)
    {
      if (clb1.GetItemChecked(i))
      {
        // Example: items 0 and 2 checked give "0,2"; none checked gives "".
        s1 += $"{i},";
      }
    }

    return trimTail(s1);
  }
  /// <summary>
  /// 读取CheckBox的选中状态
  /// </summary>
  /// <param name="chk1"></param>
  /// <param name="cfgItem"></param>
  public static void cfgInit(CheckBox chk1, string cfgItem)
  {
    chk1.Checked = getConfigB(cfgItem);
  }

  /// <summary>
  /// 读取CheckedListBox的选中项
  /// </summary>
  /// <param name="clb1"></param>
  /// <param name="cfgItem"></param>
  public static void cfgInit(CheckedListBox clb1, string cfgItem)
  {
    string iFg = getConfigStr(cfgItem);
    // Only checks items and never unchecks them; a stored "0,2" checks items 0 and 2, and indexes
    // past the item count are ignored.
    for (int i = 0; i < clb1.Items.Count; i++)
    {
      if (isInStrFg(i.ToString(), iFg))
        clb1.SetItemChecked(i, true);
    }
  }

  public static void cfgInit(TextBox tb1, string cfgItem)
  {
    tb1.Text = getConfigStr(cfgItem);
  }

  public static void clbInit(CheckedListBox clb1, string fgStr)
  {
    // One click toggles an item's check, without first selecting it.
    clb1.CheckOnClick = true;
    clb1.Items.AddRange(getStrArr(fgStr));
  }

  public static void cbInit(ComboBox cb1, string fgStr)
  {
    // getStrArr("") yields one empty item, so an empty list string still adds one blank entry.
    cb1.Items.AddRange(getStrArr(fgStr));
    if (cb1.Items.Count > 0)
    {
      cb1.SelectedIndex = 0;
    }
  }

  private static void dlgFileTxtOpen(string tbName)
  {
    // tbName is the button's Tag. If no top-level control has that name, or it is not a TextBox,
    // nothing opens.
    TextBox tb1 = getTextboxByName(tbName);
    if (tb1 == null) return;
    dlgFileTxtOpen(tb1);
  }

  public static string dlgFileTxtOpen(TextBox tb1 = null)
  {
    string s1 = "";
    OpenFileDialog dlg = new OpenFileDialog();
    dlg.Filter = "文本文件(*.txt;*.csv)|*.txt;*.csv|所有文件|*.*";
    if (tb1 != null)
    {
      // The dialog starts from the path already in the box.
      dlg.FileName = tb1.Text;
    }
    dlg.ValidateNames = true;   //验证用户输入是否是一个有效的Windows文件名
    dlg.CheckPathExists = true; //验证路径有效性
    dlg.CheckFileExists = true;
    if (dlg.ShowDialog() == DialogResult.OK)
    {
      s1 = dlg.FileName;
      if (tb1 != null)
      {
        tb1.Text = s1;
      }
    }
    // Cancelling returns "" and leaves the text box unchanged.
    return s1;
  }

  private static void dlgPath(string tbName)
  {
    dlgPath(getTextboxByName(tbName));
  }

  /// <summary>
  /// 判断sChk是否为逗号分隔串sFg中的一项
  /// </summary>
  /// <param name="sChk"></param>
  /// <param name="sFg"></param>
  /// <returns></returns>
  public static bool isInStrFg(string sChk, string sFg)
  {
    bool b1 = false;
    foreach (string s in getStrArr(sFg))
    {
      // Whole items are compared exactly: "1" is not found in "10,11", while "1" is found in "0，1"
      // because the full-width comma also separates.
      if (s == sChk)
      {
        b1 = true;
        break;
      }
    }
    return b1;
  }

  public static string trimTail(string line1)
  {
    if (line1.Length < 1) return line1;
    // Drops the last character whatever it is; callers use it to remove the trailing comma of a
    // list.
    return line1.Substring(0, line1.Length - 1);
  }

  public static string[] getStrArr(string sFg)
  {
    // Only the whole string's outer spaces are trimmed, so "a, b" gives "a" and " b". The result
    // is never empty: "" gives [""].
    return sFg.Replace("，", ",").Trim().Split(',');
  }

  private static TextBox getTextboxByName(string tbName)
  {
    foreach (Control ctl in _form.Controls)
    {
      if (ctl.Name == tbName)
      {
        return ctl as TextBox;
      }
    }

    return null;
  }
  public static void dlgPath(TextBox tb1)
  {
    if (tb1 == null) return;

    FolderBrowserDialog dlg = new FolderBrowserDialog();
    // The folder dialog opens at the path already in the box; cancelling leaves the text
    // unchanged.
    dlg.SelectedPath = tb1.Text;
    if (dlg.ShowDialog() == DialogResult.OK)
    {
      tb1.Text = dlg.SelectedPath;
    }
  }

  /// <summary>
  /// 初始化
  /// </summary>
  /// <param name="frm"></param>
  /// <param name="lblStatus"></param>
  public static void init(Form frm, string softobj, string version = "1.0", Label lblStatus = null)
  {
    _form = frm;
    _lblStatus = lblStatus;
    _softobj = softobj;
    _version = version;

    // Config is loaded after the statics are set, because the about button and the path lookups
    // wired here rely on them. A caller without a form (WPF) keeps only the statics.
    if (frm != null) cfgInit(frm);
  }

  #endregion

  #region 读写配置ini文件，菜单选择记忆等
  /// <summary>
  /// All keys live in section "user" of config.ini in the program's base folder.
  /// </summary>
  [DllImport("kernel32")]
  private static extern int GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, StringBuilder lpReturnedString, int nSize, string lpFileName);

  [DllImport("kernel32")]
  private static extern int GetPrivateProfileInt(string lpAppName, string lpKeyName, int nDefault, string lpFileName);

  [DllImport("kernel32")]
  private static extern bool WritePrivateProfileString(string lpAppName, string lpKeyName, string lpString, string lpFileName);

  public static string getAppPath()
  {
    return AppDomain.CurrentDomain.BaseDirectory;
  }

  private static string getFileCfg()
  {
    // BaseDirectory need not end with a separator (a test host's domain doesn't).
    return Path.Combine(getAppPath(), "config.ini");
  }

  public static string getConfigStr(string Key)
  {
    StringBuilder temp = new StringBuilder(500);
    // Missing keys give ""; longer values are cut to fit the 500-character buffer, terminator
    // included.
    GetPrivateProfileString("user", Key, "", temp, 500, getFileCfg());
    return temp.ToString();
  }

  public static int getConfigInt(string Key)
  {
    // A missing key gives the default 0.
    return GetPrivateProfileInt("user", Key, 0, getFileCfg());
  }

  public static bool getConfigB(string Key)
  {
    // Only a stored 1 is true; 0, a missing key and any other number are false.
    return getConfigInt(Key) == 1;
  }

  public static void saveConfigStr(string Key, string sNew)
  {
    // Writing creates the file and the section when they do not exist yet.
    WritePrivateProfileString("user", Key, sNew, getFileCfg());
  }

  public static void saveConfigInt(string Key, int i1)
  {
    saveConfigStr(Key, getStr(i1));
  }

  public static void saveConfigB(string Key, bool bNew)
  {
    saveConfigStr(Key, bNew ? "1" : "0");
  }

  /// <summary>
  /// 系统使用 common convert
  /// </summary>
  /// <param name="obj1"></param>
  /// <returns></returns>
  public static string getStr(object obj1)
  {
    if (obj1 == null) return "";
    return obj1.ToString();
  }

  /// <summary>
  /// 系统使用 common convert
  /// </summary>
  /// <param name="obj1"></param>
  /// <returns></returns>
  public static int getInt(object obj1)
  {
    if (obj1 == null) return 0;
    string str1 = getStr(obj1);
    if (string.IsNullOrEmpty(str1)) return 0;
    // null, DBNull and "" give 0; any other non-numeric text throws from int.Parse.
    return int.Parse(str1);
  }

  /// <summary>
  /// 系统使用 common convert
  /// </summary>
  /// <param name="obj1"></param>
  /// <returns></returns>
  public static bool getBool(object obj1)
  {
    // Only true or the text "True" (any case) is true; null, DBNull and other text are false.
    bool b1;
    bool.TryParse(getStr(obj1), out b1);
    return b1;
  }
  #endregion

  #region 系统功能 随机数，环境识别，复制粘贴，打开窗口
  public enum TagCharTyp
  {
    /// <summary>
    /// getRandStr picks a type by number between UCASE and NUM, so those three must stay
    /// consecutive and in this order.
    /// </summary>
    ALL, Char, UCASE, LCASE, NUM
  }
  /// <summary>
  /// One shared generator, so quick successive calls do not repeat the same seed.
  /// </summary>
  private static Random _r1 = new Random();

  /// <summary>
  /// 范围包含端点
  /// gen_rand_int
  /// </summary>
  /// <param name="min"></param>
  /// <param name="max"></param>
  /// <returns></returns>
  public static int getRandInt(int min, int max)
  {
    // The +1 makes max reachable: (1, 6) calls Next(1, 7) and returns 1 to 6.
    return _r1.Next(min, max + 1);
  }

  /// <summary>
  /// ct，随机类型决定生成字母数字大小写等规则，iLen指定长度gen_rand_str
  /// </summary>
  /// <param name="ct">随机类型：ALL,Char,UCASE,LCASE,NUM</param>
  /// <param name="iLen">指定长度</param>
  /// <returns></returns>
  public static string getRandStr(TagCharTyp ct, int iLen)
  {
    string s1 = "";
    int i;
    TagCharTyp v1 = ct;
    for (i = 0; i < iLen; i++)
    {
      // The type is drawn again for every character, so ALL and Char mix kinds within one string.
      if (ct == TagCharTyp.ALL)
      {
        // ALL picks among UCASE, LCASE and NUM; Char among the letters only.
        v1 = (TagCharTyp)getRandInt((int)TagCharTyp.UCASE, (int)TagCharTyp.NUM);
      }
      else if (ct == TagCharTyp.Char)
      {
        v1 = (TagCharTyp)getRandInt((int)TagCharTyp.UCASE, (int)TagCharTyp.LCASE);
      }

      int i1 = 0;
      switch (v1)
      {
        case TagCharTyp.UCASE:
          // ASCII A-Z, a-z and 0-9 respectively. Example: NUM with iLen 4 gives four digits such
          // as "0392".
          i1 = getRandInt(65, 90);
          break;
        case TagCharTyp.LCASE:
          i1 = getRandInt(97, 122);
          break;
        case TagCharTyp.NUM:
          i1 = getRandInt(48, 57);
          break;
      }
      char c1 = (char)i1;
      s1 += c1.ToString();
    }

    return s1;
  }

  /// <summary>
  /// 统一提示操作
  /// </summary>
  /// <param name="s1"></param>
  public static void info(string s1)
  {
    if (_lblStatus == null) return;
    _lblStatus.Text = s1;
  }
  public static void msgWarning(string s1)
  {
    MessageBox.Show(s1, "警告", MessageBoxButtons.OK, MessageBoxIcon.Warning);
  }
  internal static void msgInfo(string s1)
  {
    MessageBox.Show(s1, "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
  }
  public static bool msgConfirmIsYes(string s1)
  {
    return MessageBox.Show(s1, "确认", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
  }
  public static void openUrl(string s1)
  {
    // The string goes to Process.Start as given.
    if(s1.Length==0) return;
    System.Diagnostics.Process.Start(s1);
  }
  public static void toClip(string s1)
  {
    try
    {
      // A clipboard failure is shown as a warning instead of being thrown to the caller.
      Clipboard.SetText(s1);
    }
    catch (Exception ex)
    {
      msgWarning(ex.Message);
    }
  }
  /// <summary>
  /// 查看安装的.net框架版本
  /// </summary>
  /// <returns></returns>
  public static string getEnvDotnetVersion()
  {
    string versions = string.Empty;

    // Lists each installed component whose default value contains ".NET Framework", one per line
    // with its Version value, or "" if the key is absent.
    RegistryKey componentsKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Active Setup\Installed Components");
    // Absent in Mono's registry until something is registered there.
    if (componentsKey == null) return versions;
    foreach (string keyName in componentsKey.GetSubKeyNames())
    {
      RegistryKey key = componentsKey.OpenSubKey(keyName);
      string componentName = (string)key.GetValue(null);
      if (componentName != null && componentName.IndexOf(".NET Framework") >= 0)
      {
        string version = (string)key.GetValue("Version");
        versions += componentName + " " + version + "\r\n";
      }
      key.Close();
    }
    componentsKey.Close();
    return versions.TrimEnd();
  }

  /// <summary>
  /// 获取CPU信息
  /// </summary>
  /// <returns></returns>
  public static string getEnvCpu()
  {
    string r1 = "";
    try
    {
      ManagementClass mc = new ManagementClass("Win32_Processor");
      ManagementObjectCollection moc = mc.GetInstances();
      foreach (ManagementObject mo in moc)
      {
        // Only the first processor's ProcessorId is reported; any WMI error is returned as text
        // instead of thrown.
        r1 += string.Format("CPU： {0}\r\n", mo.Properties["ProcessorId"].Value);
        break;
      }
    }
    catch (Exception ex)
    {
      r1 = "getEnvCpu异常。" + ex.Message;
    }

    return r1.TrimEnd();
  }

  /// <summary>
  /// 检查操作系统版本信息
  /// </summary>
  /// <returns></returns>
  public static string getEnvOsVersion()
  {
    string s1 = "";
    try
    {
      ManagementClass mc = new ManagementClass("Win32_OperatingSystem");
      ManagementObjectCollection moc = mc.GetInstances();
      foreach (ManagementObject mo in moc)
      {
        // The text before the first '|' of Name is kept. Only the first OS instance is read, with
        // its version and TotalVisibleMemorySize.
        string[] r1 = mo.Properties["Name"].Value.ToString().Split('|');
        s1 += string.Format("{0} {1}\r\n", r1[0], mo.Properties["Version"].Value);
        s1 += string.Format("内存： {0}\r\n", mo.Properties["TotalVisibleMemorySize"].Value);
        break;
      }
    }
    catch (Exception ex)
    {
      s1 = "getEnvOsVersion异常。" + ex.Message;
    }
    return s1.TrimEnd();
  }

  public static void sleep(int milliSeconds)
  {
    Thread.Sleep(milliSeconds);
  }

  public static void dlgAbout()
  {
    // Modal; it shows the name and version stored by init.
    about a1 = new about(_softobj, _version);
    a1.ShowDialog();
  }
  #endregion
}
