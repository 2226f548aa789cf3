/*
 * Drives AppUtil against real WinForms controls. The tests cover config values stored under the
 * [user] section of config.ini, and tagged controls that init fills and Close saves. They also
 * cover the list, combo and grid helpers, the worker started by threadStart and the about dialog.
 * Anything that waits on posted callbacks is polled with pumpUntil, which runs the message loop by
 * hand.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// These need a display: run them under xvfb-run.
public class FormTests
{
  /// <summary>
  /// Pumps queued window messages every 10 ms until done returns true or 10 seconds pass; it never
  /// fails on timeout itself, so the assertion after it reports the failure.
  /// </summary>
  private static void pumpUntil(Func<bool> done)
  {
    DateTime end = DateTime.Now.AddSeconds(10);
    while (!done() && DateTime.Now < end)
    {
      Application.DoEvents();
      Thread.Sleep(10);
    }
  }

  [Fact]
  public void configSavesAndReadsBackUnderUser()
  {
    AppUtil.saveConfigStr("l2Str", "中文值");
    AppUtil.saveConfigInt("l2Int", 42);
    AppUtil.saveConfigB("l2Bool", true);

    Assert.Equal("中文值", AppUtil.getConfigStr("l2Str"));
    Assert.Equal(42, AppUtil.getConfigInt("l2Int"));
    Assert.True(AppUtil.getConfigB("l2Bool"));
    Assert.Equal("", AppUtil.getConfigStr("l2Missing"));
    // config.ini is expected beside the test assembly, with each value written as a key=value
    // line.
    string ini = File.ReadAllText(Path.Combine(Path.GetDirectoryName(typeof(FormTests).Assembly.Location), "config.ini"));
    Assert.Contains("[user]", ini);
    Assert.Contains("l2Str=中文值", ini);
  }

  [Fact]
  public void initLoadsTaggedControlsAndClosingSavesThem()
  {
    AppUtil.saveConfigStr("l1Text", "旧值");
    AppUtil.saveConfigB("l1Check", true);
    // The combo is stored by selected index and the checked list as a comma list of checked
    // indices.
    AppUtil.saveConfigInt("l1Combo", 1);
    AppUtil.saveConfigStr("l1List", "0,2");
    Form form1 = new Form();
    TextBox tb1 = new TextBox { Tag = "l1Text" };
    CheckBox chk1 = new CheckBox { Tag = "l1Check" };
    ComboBox cb1 = new ComboBox { Tag = "l1Combo" };
    CheckedListBox clb1 = new CheckedListBox { Tag = "l1List" };
    AppUtil.cbInit(cb1, "a,b,c");
    AppUtil.clbInit(clb1, "x,y,z");
    form1.Controls.AddRange(new Control[] { tb1, chk1, cb1, clb1 });

    AppUtil.init(form1, "cntest", "1.0");
    form1.Show();
    Assert.Equal("旧值", tb1.Text);
    Assert.True(chk1.Checked);
    // Once the form is shown, each tagged control must hold the value saved under its Tag.
    Assert.Equal(1, cb1.SelectedIndex);
    Assert.Equal("0,2", AppUtil.getClbSels(clb1));

    tb1.Text = "新值";
    chk1.Checked = false;
    cb1.SelectedIndex = 2;
    clb1.SetItemChecked(1, true);
    form1.Close();
    Assert.Equal("新值", AppUtil.getConfigStr("l1Text"));
    Assert.False(AppUtil.getConfigB("l1Check"));
    Assert.Equal(2, AppUtil.getConfigInt("l1Combo"));
    // Checking item 1 alongside 0 and 2 gives "0,1,2", which Close saves in index order.
    Assert.Equal("0,1,2", AppUtil.getConfigStr("l1List"));
  }

  [Fact]
  public void listAndComboHelpers()
  {
    CheckedListBox clb1 = new CheckedListBox();
    AppUtil.clbInit(clb1, "甲,乙,丙");
    clb1.SetItemChecked(0, true);
    clb1.SetItemChecked(2, true);
    Assert.Equal("0,2", AppUtil.getClbSels(clb1));

    ComboBox cb1 = new ComboBox();
    AppUtil.cbInit(cb1, "x，y");
    Assert.Equal(2, cb1.Items.Count);
    Assert.Equal(0, cb1.SelectedIndex);
  }

  [Fact]
  public void gridHelpersStyleSelectByKeywordAndListSelection()
  {
    DataTable dt1 = null;
    AppUtil.dtCreate(ref dt1, "name,city");
    dt1.Rows.Add("甲", "北京");
    dt1.Rows.Add("乙", "上海");
    dt1.Rows.Add("丙", "北京西");
    using (Form form1 = new Form())
    {
      DataGridView dgv1 = new DataGridView();
      form1.Controls.Add(dgv1);
      form1.Show();
      AppUtil.setDgvStyle(dgv1, dt1);
      // Index 5 is past the two columns; the test expects the call to go through and column 1 to
      // take width 77.
      AppUtil.setDgvColDispWidth(dgv1, new[] { 1, 5 }, 77);
      Assert.Equal(77, dgv1.Columns[1].Width);
      Assert.Equal(DataGridViewColumnSortMode.NotSortable, dgv1.Columns[0].SortMode);

      // Rows that do not match are deselected, and only the given columns are searched.
      dgv1.SelectAll();
      // The keyword matches part of a cell, so rows 0 ("北京") and 2 ("北京西") stay selected and row 1
      // is deselected.
      AppUtil.setDgvSelByKw(dgv1, "北京", new[] { 1 });
      Assert.Equal("0,2", AppUtil.getDgvSelRowIndexs(dgv1));
      // The keyword appears only in column 0, which is not searched, so no row stays selected.
      AppUtil.setDgvSelByKw(dgv1, "甲", new[] { 1 });
      Assert.Equal("", AppUtil.getDgvSelRowIndexs(dgv1));
    }
  }

  [Fact]
  public void threadStartRunsTheWorkerToItsEnd()
  {
    using (Form form1 = new Form())
    {
      Button btnStart = new Button();
      Label lblStatus = new Label();
      form1.Controls.AddRange(new Control[] { btnStart, lblStatus });
      form1.Show();
      // BackgroundWorker raises its progress and completed events on the context that is current
      // when it starts. That context must therefore be set before threadStart, so those events
      // come through the loop that pumpUntil runs.
      SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
      AppUtil.init(form1, "cntest", "1.0", lblStatus);
      BackgroundWorker bw1 = new BackgroundWorker();
      Exception error = null;
      // A slow status label gives DoWork time to report before threadStart goes on.
      lblStatus.TextChanged += (sender, e) => Thread.Sleep(100);
      bw1.DoWork += (sender, e) => AppUtil.infoThread("第1步", 50);
      bw1.RunWorkerCompleted += (sender, e) => error = e.Error;

      AppUtil.threadStart(bw1, btnStart);
      // threadStart turns the button into a stop button at once; the wait below ends when
      // completion sets it back.
      Assert.Equal("停止", btnStart.Text);
      pumpUntil(() => btnStart.Text == "开始");
      Assert.Null(error);
      Assert.Equal("操作结束！", lblStatus.Text);
    }
  }

  [Fact]
  public void aboutShowsNameAndVersion()
  {
    string shown = null;
    AppUtil.init(null, "cntest", "2.1");
    // The dialog is modal, so a delayed call reads it and closes it.
    AppUtil.delayFunc(s =>
    {
      // The dialog is found by its Name, and its lblPdtInfo label must show the name and version
      // joined by a space.
      Form about1 = Application.OpenForms["about"];
      shown = about1.Controls["lblPdtInfo"].Text;
      about1.Close();
    });
    AppUtil.dlgAbout();
    Assert.Equal("cntest 2.1", shown);
  }
}
