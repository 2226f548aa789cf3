/*
 * Lists the IIS sites from Microsoft.Web.Administration's ServerManager in a DataTable shown in a
 * grid, lets the user mark rows by keyword, and deletes the marked site on a BackgroundWorker,
 * optionally with its physical folder. Window_Loaded creates the table, fills it on a pool thread
 * and only then binds the grid. A start click collects the marked titles, confirms, and passes
 * them to the worker. The worker removes the sites, commits, then deletes folders. The completion
 * handler refills the table on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Shapes;
using prj.obterix.cn;
using System.ComponentModel;
using Microsoft.Web.Administration;

namespace iisclear
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// One row per site, capped at 50; the IsSelected column carries the marks that search sets
        /// and that the start button reads.
        /// </summary>
        DataTable _dt1;
        BackgroundWorker _bw1 = new BackgroundWorker();
        /// <summary>
        /// Written by the worker and read in ProgressChanged on the UI thread, so a later write can
        /// replace a message before it is shown.
        /// </summary>
        string _threadStatus;
        /// <summary>
        /// Copied from the checkbox on the UI thread before the worker starts, because the worker
        /// cannot read controls.
        /// </summary>
        bool _isDeleteSiteFolder;

        public MainWindow()
        {
            InitializeComponent();
            // Progress lets status text reach the UI thread, and cancellation lets the start
            // button act as a stop button.
            _bw1.WorkerReportsProgress = true;
            _bw1.WorkerSupportsCancellation = true;
            _bw1.DoWork += new DoWorkEventHandler(bw1_DoWork);
            _bw1.RunWorkerCompleted += new RunWorkerCompletedEventHandler (bw1_RunWorkerCompleted);
            _bw1.ProgressChanged += new ProgressChangedEventHandler(bw1_ProgressChanged);
        }

        
        private void bw1_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            UiHelper.ShowStatus(_threadStatus);
        }
        private void bw1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            UiHelper.enableBtn(btnStart, "开始", true);
            if (e.Cancelled)
            {
                UiHelper.ShowStatus("用户停止！");
            }
            else if (e.Error != null)
            {
                UiHelper.ShowStatus("操作失败：" + e.Error.Message);
            }
            else
            {
                UiHelper.ShowStatus("操作结束！");
            }

            // On the UI thread: the grid is bound to _dt1 now.
            reloadSites();
            
            // Marks the refilled rows as unchanged.
            _dt1.AcceptChanges();
            dgv1.SelectedIndex = -1;
        }
        private void bw1_DoWork(object sender, DoWorkEventArgs e)
        {
            // The array of site titles from BtnStart_Click.
            string[] args = (string[])e.Argument;
            List<string> paths = new List<string>();

            using (ServerManager serverManager = new ServerManager())
            {
                foreach (string title in args) {
                    // A stop leaves before anything is committed.
                    if (_bw1.CancellationPending) {
                        e.Cancel = true;
                        return;
                    }
                    // The indexer returns null for a name that no longer exists, and such a title
                    // is skipped.
                    Site site = serverManager.Sites[title];
                    if (site != null) {
                        setThreadStatus("正在删除站点 " + title);
                        // Read before Remove, with variables such as %SystemDrive% expanded so
                        // that Directory can use the path.
                        paths.Add(Environment.ExpandEnvironmentVariables(getSitePhysicalPath(site)));
                        serverManager.Sites.Remove(site);
                    }
                }
            
                // One commit covers every removal; a stop before this point commits nothing, and
                // folders are only deleted after it.
                serverManager.CommitChanges();
            }

            if (!_isDeleteSiteFolder)
                return;
            foreach (string path in paths) {
                if (Directory.Exists(path)) {
                    setThreadStatus("正在删除站点目录 " + path);
                    // Recursive delete; an exception here ends the worker and shows up as e.Error
                    // in the completion handler.
                    Directory.Delete(path, true);
                }
            }
        }
        private void setThreadStatus(string s1)
        {
            _threadStatus = s1;
            // The percentage is unused; the call only raises ProgressChanged.
            _bw1.ReportProgress(-1);
        }

        async private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            UiHelper.Initialize("iisclear", "4.0603", lblStatus);
            AppUtil.dtCreate(ref _dt1, "IsSelected,title,status,pathSite,zjt,pool");
            
            UiHelper.ShowStatus("读取站点列表中..");
            // Filled off the UI thread while the grid is not yet bound to the table.
            await Task.Run(() => reloadSites());

            dgv1.ItemsSource = _dt1.DefaultView;
            UiHelper.ShowStatus( string.Format("共 {0} 条网站记录", _dt1.Rows.Count) );
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e) {
            dgv1.SelectedIndex = -1;
            string kw = tbKw.Text.Trim();
            if (kw.Length < 1)
                return;

            // Marks matching rows in the listed columns and returns how many matched.
            int nr = UiHelper.markTbRowsSelByKw(_dt1, kw, "title,pathSite,zjt,pool".Split(','));
            UiHelper.ShowStatus(string.Format("共找到 {0} 条匹配记录！", nr));
        }
        private void BtnStart_Click(object sender, RoutedEventArgs e) {
            // A second click while running asks for a stop; the button stays disabled until the
            // completion handler enables it again.
            if (_bw1.IsBusy)
            {
                UiHelper.enableBtn(btnStart, "正在停止", false);
                _bw1.CancelAsync();
            }
            else {
                string[] arr = UiHelper.getTblRowsSelMarked(_dt1, "title");
                if (arr.Length < 1)
                {
                    AppUtil.msgWarning("未选中任何站点！");
                    return;
                }
                // Only one marked site is accepted per run.
                if (arr.Length > 1)
                {
                    AppUtil.msgWarning("演示版不允许操作超过2个站点！");
                    return;
                }
                if (!AppUtil.msgConfirmIsYes("确定要删除选中的站点吗？"))
                    return;

                _isDeleteSiteFolder = (chkDeleteSiteFolder.IsChecked == true);

                UiHelper.enableBtn(btnStart, "停止", true);
                _bw1.RunWorkerAsync(arr);
            }
        }
        private void BtnAbout_Click(object sender, RoutedEventArgs e) {
            AppUtil.dlgAbout();
        }
        private void BtnReset_Click(object sender, RoutedEventArgs e) {
            UiHelper.ShowStatus("读取站点列表中..");
            // On the UI thread: the grid is bound to _dt1 now.
            reloadSites();
            
            _dt1.AcceptChanges();
            dgv1.SelectedIndex = -1;
            
            UiHelper.ShowStatus(string.Format("共 {0} 条网站记录", _dt1.Rows.Count));
        }

        void reloadSites()
        {
            using (ServerManager serverManager = new ServerManager())
            {
                // Clear and refill happen under the lock on the rows' SyncRoot.
                lock (_dt1.Rows.SyncRoot)
                {

                    _dt1.Rows.Clear();
                    foreach (Site site in serverManager.Sites)
                    {
                        DataRow dr = _dt1.NewRow();
                        dr["title"] = site.Name;
                        dr["status"] = site.State == ObjectState.Started ? "是" : "";
                        dr["pathSite"] = getSitePhysicalPath(site);
                        dr["zjt"] = getSiteZjt(site);
                        // The pool is taken from the site's first application.
                        dr["pool"] = site.Applications[0].ApplicationPoolName;
                        _dt1.Rows.Add(dr);
                        // Sites after the fiftieth are not listed.
                        if (_dt1.Rows.Count >= 50)
                            break;
                    }

                }
            }
        }

        string getSiteZjt(Site site)
        {
            string s = "";
            foreach (Microsoft.Web.Administration.Binding binding in site.Bindings)
            {
                // Each binding is followed by "|", e.g. "*:80:|*:443:|" before trimTail.
                s += binding.BindingInformation + "|";
            }
            return AppUtil.trimTail(s);
        }
        string getSitePhysicalPath(Site site)
        {
            // Single throws unless exactly one root application and one root virtual directory
            // exist, and that exception reaches the caller.
            var app = site.Applications.Where(a => a.Path == "/").Single();
            var vdir = app.VirtualDirectories.Where(v => v.Path == "/").Single();
            return vdir.PhysicalPath;
        }


	}
}
