/*
 * Holds a proposed edit to a KPI, with one property per editable field, and links back to the KPI
 * being edited through TheKPI.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DataAccess.Models {
  public sealed class KPIForUpdate {
    /// <summary>
    /// Each KPIID value holds at most one pending edit.
    /// </summary>
    [Key]
    public int KPIID { get; set; }

    /// <summary>
    /// Data-annotation validation fails when the edited content is missing, and reports the given
    /// message.
    /// </summary>
    [Required(ErrorMessage="KPI内容不能为空")]
    public string UpdatedKPIContent { get; set; }
    /// <summary>
    /// Nullable, so an edit may leave either time unset.
    /// </summary>
    public DateTime? UpdatedStartTime { get; set; }
    public DateTime? UpdatedFinishTime { get; set; }
    public string UpdatedResponseDepartment { get; set; }
    public string UpdatedResponsablePerson { get; set; }
    public string UpdatedRPTel { get; set; }
    public string UpdatedResponsibleLeadership { get; set; }
    public string UpdatedRLTel { get; set; }
    public string UpdatedActionPlan { get; set; }

    public KPI TheKPI { get; set; }
  }
}
