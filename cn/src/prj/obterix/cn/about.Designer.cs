namespace prj.obterix.cn
{
  partial class about
  {
    /// <summary>
    /// 必需的设计器变量。
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// 清理所有正在使用的资源。
    /// </summary>
    /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows 窗体设计器生成的代码

    /// <summary>
    /// 设计器支持所需的方法 - 不要修改
    /// 使用代码编辑器修改此方法的内容。
    /// </summary>
    private void InitializeComponent()
    {
      this.linkSoftpage = new System.Windows.Forms.LinkLabel();
      this.lblPdtInfo = new System.Windows.Forms.Label();
      this.btnCopyInfo = new System.Windows.Forms.Button();
      this.chkInfoLocal = new System.Windows.Forms.CheckBox();
      this.linkQQAuthor = new System.Windows.Forms.LinkLabel();
      this.SuspendLayout();
      // 
      // linkSoftpage
      // 
      this.linkSoftpage.AutoSize = true;
      this.linkSoftpage.Location = new System.Drawing.Point(25, 66);
      this.linkSoftpage.Name = "linkSoftpage";
      this.linkSoftpage.Size = new System.Drawing.Size(137, 12);
      this.linkSoftpage.TabIndex = 0;
      this.linkSoftpage.TabStop = true;
      this.linkSoftpage.Text = "软件操作说明、版本信息";
      this.linkSoftpage.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkSoftpage_LinkClicked);
      // 
      // lblPdtInfo
      // 
      this.lblPdtInfo.AutoSize = true;
      this.lblPdtInfo.Location = new System.Drawing.Point(25, 32);
      this.lblPdtInfo.Name = "lblPdtInfo";
      this.lblPdtInfo.Size = new System.Drawing.Size(89, 12);
      this.lblPdtInfo.TabIndex = 1;
      this.lblPdtInfo.Text = "软件文字，版本";
      // 
      // btnCopyInfo
      // 
      this.btnCopyInfo.Location = new System.Drawing.Point(221, 115);
      this.btnCopyInfo.Name = "btnCopyInfo";
      this.btnCopyInfo.Size = new System.Drawing.Size(75, 23);
      this.btnCopyInfo.TabIndex = 2;
      this.btnCopyInfo.Text = "复制信息";
      this.btnCopyInfo.UseVisualStyleBackColor = true;
      this.btnCopyInfo.Click += new System.EventHandler(this.btnCopyInfo_Click);
      // 
      // chkInfoLocal
      // 
      this.chkInfoLocal.AutoSize = true;
      this.chkInfoLocal.Location = new System.Drawing.Point(129, 119);
      this.chkInfoLocal.Name = "chkInfoLocal";
      this.chkInfoLocal.Size = new System.Drawing.Size(72, 16);
      this.chkInfoLocal.TabIndex = 3;
      this.chkInfoLocal.Text = "本机信息";
      this.chkInfoLocal.UseVisualStyleBackColor = true;
      // 
      // linkQQAuthor
      // 
      this.linkQQAuthor.AutoSize = true;
      this.linkQQAuthor.Location = new System.Drawing.Point(172, 66);
      this.linkQQAuthor.Name = "linkQQAuthor";
      this.linkQQAuthor.Size = new System.Drawing.Size(77, 12);
      this.linkQQAuthor.TabIndex = 0;
      this.linkQQAuthor.TabStop = true;
      this.linkQQAuthor.Text = "QQ:10000";
      this.linkQQAuthor.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkQQAuthor_LinkClicked);
      // 
      // about
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(321, 150);
      this.Controls.Add(this.chkInfoLocal);
      this.Controls.Add(this.btnCopyInfo);
      this.Controls.Add(this.lblPdtInfo);
      this.Controls.Add(this.linkQQAuthor);
      this.Controls.Add(this.linkSoftpage);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "about";
      this.ShowInTaskbar = false;
      this.Text = "关于";
      this.Load += new System.EventHandler(this.about_Load);
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.LinkLabel linkSoftpage;
    private System.Windows.Forms.Label lblPdtInfo;
    private System.Windows.Forms.Button btnCopyInfo;
    private System.Windows.Forms.CheckBox chkInfoLocal;
    private System.Windows.Forms.LinkLabel linkQQAuthor;
  }
}
