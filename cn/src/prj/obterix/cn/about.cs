/*
 * A modal about dialog that AppUtil.dlgAbout opens with the program name and version. It shows
 * them on load, copies them to the clipboard, adding OS and .NET details when the checkbox is
 * ticked, and puts the name into the product page link it opens.
 */
using System;
using System.Windows.Forms;

namespace prj.obterix.cn
{
  public partial class about : Form
  {
    private string _softobj = "", _version = "";
    public about(string softobj, string version)
    {
      InitializeComponent();
      _softobj = softobj;
      _version = version;
    }

    private void btnCopyInfo_Click(object sender, EventArgs e)
    {
      string s1 = _softobj + " " + _version;
      if (chkInfoLocal.Checked)
      {
        // Each of these helpers returns an error message as text instead of throwing, so copying
        // still goes ahead when a query fails.
        s1 += "\r\n" + AppUtil.getEnvOsVersion();
        s1 += "\r\n" + AppUtil.getEnvDotnetVersion();
      }
      AppUtil.toClip(s1);
      AppUtil.msgInfo("已复制！");
    }

    private void linkSoftpage_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      AppUtil.openUrl("http://www.tools-vendor.example/software-" + _softobj + ".html");
    }

    private void linkQQAuthor_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      AppUtil.openUrl("tencent://message/?uin=10000");
    }

    private void about_Load(object sender, EventArgs e)
    {
      lblPdtInfo.Text = _softobj + " " + _version;
    }
  }
}
