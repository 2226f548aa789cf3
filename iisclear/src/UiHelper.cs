/*
 * Keeps UI state set by Initialize and offers small WPF and DataTable helpers. ShowStatus does
 * nothing until Initialize has supplied a label. The two table methods share a boolean
 * "IsSelected" column: markTbRowsSelByKw sets it and getTblRowsSelMarked reads it back as keys.
 */
using prj.obterix.cn;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Forms = System.Windows.Forms;

/// <summary>
/// 工具类
/// </summary>
public static class UiHelper
{
    /// <summary>
    /// Any DataTable passed to either table method must contain this column.
    /// </summary>
    const string V_FldName_Selected = "IsSelected";
    static Label _lblStatus;
    static string _softobj;
    static string _version;
    public static void Initialize(string softobj, string version = "1.0", Label lblStatus = null)
    {
        AppUtil.init(null, softobj, version, null);
        _lblStatus = lblStatus;
        _softobj = softobj;
        _version = version;
    }
    /// <summary>
    /// 添加输出信息
    /// </summary>
    public static void ShowStatus(string s1)
    {
        if (_lblStatus == null)
            return;
        // Only "\r\n" pairs are removed, so the label shows one line; a lone "\n" stays.
        _lblStatus.Content = s1.Replace("\r\n", "");
    }
    public static void enableBtn(Button btn1, string btnContent = "开始", bool isEnable = true)
    {
        btn1.IsEnabled = isEnable;
        btn1.Content = btnContent;
    }
    public static string[] getTblRowsSelMarked(System.Data.DataTable dt1, params string[] cols)
    {
        List<string> lst = new List<string>();
        foreach (System.Data.DataRow r in dt1.Rows)
        {
            // Rows whose flag AppUtil.getBool does not read as true are left out of the result.
            if (AppUtil.getBool(r[V_FldName_Selected]))
            {
                string rowKey = "";
                foreach (string col in cols)
                {
                    // For cols "id","name" this builds "3,abc," before AppUtil.trimTail.
                    rowKey += string.Format("{0},", r[col]);
                }
                lst.Add(AppUtil.trimTail(rowKey));
            }
        }
        return lst.ToArray();
    }
    public static int markTbRowsSelByKw(System.Data.DataTable dt1, string kw
        , params string[] cols)
    {
        // Existing true flags are never cleared, so earlier marks persist; nRows counts only
        // matches from this call.
        int nRows = 0;
        foreach (System.Data.DataRow r in dt1.Rows)
        {
            foreach (string col in cols)
            {
                if (AppUtil.getStr(r[col]).Contains(kw))
                {
                    nRows++;
                    r[V_FldName_Selected] = true;
                    // The break counts a row once even if several columns match, e.g. kw "ab" in
                    // both "id" and "name" adds 1.
                    break;
                }
            }
        }
        return nRows;
    }
}
