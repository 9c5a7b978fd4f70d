/*
 * Holds pending quarterly progress text for one KPI, keyed by KPIID, along with an optional time
 * of that progress update and a link to the KPI.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DataAccess.Models {
  public sealed class KPIProgressForUpdate {
    [Key]
    public int KPIID { get; set; }
    public string UpdatedQuarter1Progress { get; set; }
    public string UpdatedQuarter2Progress { get; set; }
    public string UpdatedQuarter3Progress { get; set; }
    public string UpdatedQuarter4Progress { get; set; }
    public DateTime? UpdateKPIProgressTime { get; set; }
    public KPI TheKPI { get; set; }
  }
}
