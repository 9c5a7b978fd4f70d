/*
 * Creates, reads, updates and deletes KPIs on a context the repository owns, and manages each
 * KPI's single pending edit keyed by KPIID. CreateKPIForUpdate saves a pending edit, and UpdateKPI
 * later consumes it. UpdateKPI copies the edit into the KPI only when the KPI's state marks the
 * modification approved, and drops the edit either way. GetTheKPI loads the dependents, so
 * DeleteKPI can remove them together with the KPI.
 */
using DataAccess.Models;
using System.Data.Entity;
using System.Linq;

namespace DataAccess.Repository
{
    /// <summary>
    /// KPI仓库类
    /// </summary>
    public class KPIRepository : IKPIRepository
    {
        private KPIDbContext _KPIDBContext = new KPIDbContext();

        public KPI GetTheKPI(int kpiID)
        {
            return _KPIDBContext.KPI.Include(k => k.TheGroup).Include(k => k.TheKPIForUpdate)
                .Include(k => k.TheKPIProgress).Include(k => k.TheKPIProgressForUpdate)
                .FirstOrDefault(k => k.KPIID == kpiID);
        }

        public bool CreateKPI(KPI theKPI)
        {
            if (theKPI == null)
            {
                return false;
            }
            _KPIDBContext.KPI.Add(theKPI);
            return _KPIDBContext.SaveChanges() > 0;
        }

        public bool UpdateKPI(KPI theKPI, bool consumeUpdate)
        {
            if (theKPI == null || theKPI.KPIID <= 0)
            {
                return false;
            }
            // A KPI built outside this context is attached and marked Modified, so every column is
            // written from the object passed in. A KPI already tracked here, such as one from
            // GetTheKPI, saves only its changed values.
            if (_KPIDBContext.Entry(theKPI).State == EntityState.Detached)
            {
                _KPIDBContext.KPI.Attach(theKPI);
                _KPIDBContext.Entry(theKPI).State = EntityState.Modified;
            }
            if (consumeUpdate)
            {
                KPIForUpdate pending = _KPIDBContext.KPIForUpdate.Find(theKPI.KPIID);
                if (pending != null)
                {
                    // All nine fields are copied as they are, nulls included, so an empty field in
                    // the edit clears the KPI's value.
                    if (theKPI.CurrentState == "kpi_of_modification_modified_review_approved")
                    {
                        theKPI.KPIContent = pending.UpdatedKPIContent;
                        theKPI.ActionPlans = pending.UpdatedActionPlan;
                        theKPI.StartTime = pending.UpdatedStartTime;
                        theKPI.FinishTime = pending.UpdatedFinishTime;
                        theKPI.ResponseDepartment = pending.UpdatedResponseDepartment;
                        theKPI.ResponsablePerson = pending.UpdatedResponsablePerson;
                        theKPI.RPTel = pending.UpdatedRPTel;
                        theKPI.ResponsibleLeadership = pending.UpdatedResponsibleLeadership;
                        theKPI.RLTel = pending.UpdatedRLTel;
                    }
                    _KPIDBContext.KPIForUpdate.Remove(pending);
                }
            }
            // The SaveChanges count is ignored, so true only means the inputs passed the checks,
            // not that a row changed.
            _KPIDBContext.SaveChanges();
            return true;
        }

        public bool DeleteKPI(int kpiID, bool deleteComplete)
        {
            KPI theKPI = GetTheKPI(kpiID);
            if (theKPI == null)
            {
                return false;
            }
            if (deleteComplete)
            {
                // Dependents are removed explicitly before the KPI itself; TheGroup is loaded too
                // but left untouched.
                if (theKPI.TheKPIForUpdate != null) _KPIDBContext.KPIForUpdate.Remove(theKPI.TheKPIForUpdate);
                if (theKPI.TheKPIProgressForUpdate != null) _KPIDBContext.KPIProgressForUpdate.Remove(theKPI.TheKPIProgressForUpdate);
                if (theKPI.TheKPIProgress != null) _KPIDBContext.KPIProgress.Remove(theKPI.TheKPIProgress);
                _KPIDBContext.KPI.Remove(theKPI);
            }
            else
            {
                // Soft delete: the row stays, and GroupRepository skips it by IsDeleted.
                theKPI.IsDeleted = true;
            }
            return _KPIDBContext.SaveChanges() > 0;
        }

        public bool CreateKPIForUpdate(KPIForUpdate kpiForUpdate)
        {
            if (kpiForUpdate == null || _KPIDBContext.KPI.Find(kpiForUpdate.KPIID) == null)
            {
                return false;
            }
            KPIForUpdate pending = _KPIDBContext.KPIForUpdate.Find(kpiForUpdate.KPIID);
            if (pending == null)
            {
                _KPIDBContext.KPIForUpdate.Add(kpiForUpdate);
            }
            else
            {
                _KPIDBContext.Entry(pending).CurrentValues.SetValues(kpiForUpdate);
            }
            return _KPIDBContext.SaveChanges() > 0;
        }

        public void Dispose()
        {
            _KPIDBContext.Dispose();
        }
    }
}
