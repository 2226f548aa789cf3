/*
 * Queries local IIS through ADSI paths: isok_iis reports whether the W3SVC root can be bound, and
 * getAppPoolList returns the names of the application pool entries.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;

public class IisHelper
{
  public const string PATH_IIS = "IIS://localhost/W3SVC";
  public bool isok_iis()
  {
    try
    {
      using (DirectoryEntry de = new DirectoryEntry(PATH_IIS))
      {
        if (de.Name != null) return true;
      }
    }
    catch (Exception)
    {
      return false;
    }
    return false;
  }

  public int getSiteSID()
  {
    // Builds a number from the time, e.g. day 05 at 14:03:09 gives "805140309"; the largest
    // possible, 831235959, still fits an int.
    return AppUtil.getInt("8" + DateTime.Now.ToString("ddHHmmss"));
  }

  public List<string> getAppPoolList()
  {
    List<string> l1 = new List<string>();
    using (DirectoryEntry directory = new DirectoryEntry("IIS://localhost/W3SVC/AppPools"))
    {
      foreach (DirectoryEntry entry in directory.Children)
      {
        using (entry) l1.Add(entry.Name);
      }
    }
    return l1;
  }
}
