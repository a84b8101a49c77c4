/*
 * Drops entries tied to Excel workbooks that are no longer open. Both collections take the open
 * workbooks from ExcelApplication.Instance.GetWorkbooks() at the moment of the call and compare by
 * Workbook equality. ReclaimableWorkbookDictionary first collects the entries whose key is not
 * open, then removes them one at a time. WorkbookCollection intersects itself with the open set
 * instead. Both return how much the count shrank.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using oracle.adf.client.windows.excel.om.api;
using Workbook = oracle.adf.client.windows.excel.om.api.ExcelWorkbook;


using oracle.adf.client.windows.excel.common.collections;
using oracle.adf.client.windows.common.collections;
using oracle.adf.client.windows.common.logging;
using oracle.adf.client.windows.excel.common.util;

namespace oracle.adf.client.windows.excel.common.workbook
{
  ///<summary>
  ///Concrete version of ReclaimableDictionary keyed by Workbook; 
  ///items of workbooks that are no longer open are reclaimed.
  ///</summary>
  public class ReclaimableWorkbookDictionary<T> : ReclaimableDictionary<Workbook,T>
  {
    public override int ReclaimItems()
    {      
      // The result is measured from the count before and after, not from the number of successful
      // removals. For example, five entries with two closed workbooks returns 2 and leaves three.
      int originalCount = this.Count;
      string itemTypeName = typeof(T).Name;
      Logger.CommonLogger.LogVerbose("attempting to reclaim dictionary items of type {0}, current dictionary count: {1}", itemTypeName, originalCount);
      // The keys are gathered into a separate dictionary first, so removing them does not change
      // the collection being enumerated.
      IEnumerable<Workbook> workbooks = GetReclaimableItems().Keys;
      foreach (Workbook wb in workbooks)
      {
        Logger.CommonLogger.LogVerbose("reclaiming dictionary item of type: {0}", itemTypeName);
        if (!base.Remove(wb))
        {
          Logger.CommonLogger.LogVerbose("tried but failed to reclaim dictionary item of type: {0}", itemTypeName);
        }
      }
      int currentCount = this.Count;
      int reclaimCount = originalCount - currentCount;
      Logger.CommonLogger.LogVerbose("reclaimed {0} dictionary items of type {1}, current dictionary count: {2}", reclaimCount, itemTypeName, currentCount);
      return reclaimCount;
    }

    /// <summary>
    /// Returns a new dictionary of the closed-workbook entries and leaves this dictionary
    /// unchanged.
    /// </summary>
    public override Dictionary<Workbook, T> GetReclaimableItems()
    {
      string itemTypeName = typeof(T).Name;
      // Membership test relies on Workbook equality matching the instances returned by
      // GetWorkbooks.
      HashSet<Workbook> openWorkbooks = new HashSet<Workbook>(ExcelApplication.Instance.GetWorkbooks());
      Dictionary<Workbook, T> reclaimableItems = new Dictionary<Workbook, T>();
      foreach (KeyValuePair<Workbook, T> kvp in this)
      {
        if (!openWorkbooks.Contains(kvp.Key))
        {
          reclaimableItems.Add(kvp.Key, kvp.Value);
        }
      }       
      Logger.CommonLogger.LogVerbose("examining items of type: {0}, current dictionary count: {1} open App workbooks: {2}, items to reclaim: {3}",
        itemTypeName, this.Count, openWorkbooks.Count, reclaimableItems.Count);

      return reclaimableItems;
    }
  }

  ///<summary>
  ///Concrete version of ReclaimableHashSet of Workbooks; 
  ///workbooks that are no longer open are reclaimed.
  ///</summary>
  public class WorkbookCollection : ReclaimableHashSet< Workbook >
  {
    public override int ReclaimItems()
    {      
      int itemCount = this.Count;
      HashSet<Workbook> workbooks = new HashSet<Workbook>(ExcelApplication.Instance.GetWorkbooks());
      // IntersectWith keeps only workbooks that are still open; with no open workbooks the set
      // empties and the whole former count is returned.
      IntersectWith(workbooks);
      int currentItemCount = this.Count;
      int reclaimCount = itemCount - currentItemCount;
      Logger.CommonLogger.LogVerbose("reclaimed {0} workbook(s), current count: {1}", reclaimCount, currentItemCount);
      return reclaimCount;
    }

  }
}
