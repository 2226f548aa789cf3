/*
 * Builds a demo window whose text boxes, check box, combo and checked list each carry a Tag naming
 * a config key, while each browse button's Tag holds the Name of the text box beside it. A
 * BackgroundWorker walks five steps and reports each one through AppUtil.infoThread. The start
 * button launches the worker with threadStart, or asks it to cancel while it runs. AppUtil.init is
 * called only after every control is on the form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// cn 示例：窗体上带 tag 的控件由 AppUtil 绑定到 config.ini
/// </summary>
static class Program
{
  [STAThread]
  static void Main()
  {
    Form form1 = new Form { Text = "cnexample", ClientSize = new Size(420, 250) };
    Label lblStatus = new Label { Location = new Point(12, 220), AutoSize = true };
    TextBox tbPath = new TextBox { Name = "tbPath", Tag = "path", Location = new Point(12, 12), Width = 300 };
    Button btnPath = new Button { Name = "btnPath", Tag = "tbPath", Text = "目录…", Location = new Point(320, 10) };
    TextBox tbFile = new TextBox { Name = "tbFile", Tag = "file", Location = new Point(12, 44), Width = 300 };
    Button btnFile = new Button { Name = "btnFile", Tag = "tbFile", Text = "文件…", Location = new Point(320, 42) };
    CheckBox chkOption = new CheckBox { Tag = "option", Text = "选项", Location = new Point(12, 76) };
    ComboBox cbMode = new ComboBox { Tag = "mode", DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(130, 76) };
    CheckedListBox clbItems = new CheckedListBox { Tag = "items", Location = new Point(12, 108), Size = new Size(300, 60) };
    Button btnAbout = new Button { Name = "btnAbout", Text = "关于", Location = new Point(320, 108) };
    Button btnStart = new Button { Text = "开始", Location = new Point(320, 180) };
    // cbInit splits the comma list into items and, as listAndComboHelpers checks, selects the
    // first one.
    AppUtil.cbInit(cbMode, "快速,标准,完整");
    AppUtil.clbInit(clbItems, "甲,乙,丙");

    BackgroundWorker bw1 = new BackgroundWorker();
    bw1.DoWork += (sender, e) =>
    {
      // CancellationPending is checked before every step, so a cancel takes effect after the
      // current sleep, not in the middle of it.
      for (int i = 1; i <= 5 && !bw1.CancellationPending; i++)
      {
        // Progress is i * 20, so the five steps report 20, 40, 60, 80 and 100.
        AppUtil.infoThread($"第{i}步", i * 20);
        AppUtil.sleep(400);
      }
      // Setting e.Cancel lets the completed event tell a stopped run from one that reached the
      // end.
      e.Cancel = bw1.CancellationPending;
    };
    btnStart.Click += (sender, e) =>
    {
      if (bw1.IsBusy) bw1.CancelAsync();
      else AppUtil.threadStart(bw1, btnStart);
    };

    form1.Controls.AddRange(new Control[] { lblStatus, tbPath, btnPath, tbFile, btnFile, chkOption, cbMode, clbItems, btnAbout, btnStart });
    AppUtil.init(form1, "cnexample", "1.0", lblStatus);
    Application.Run(form1);
  }
}
