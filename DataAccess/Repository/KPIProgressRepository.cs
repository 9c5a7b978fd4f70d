/*
 * Stores KPI progress and pending progress edits, both keyed by the KPI's KPIID, on a context the
 * repository owns. SaveKPIProgressForUpdate saves an edit as pending. SaveKPIProgress with
 * applyUpdate set merges the edit and deletes the pending row in one save, and
 * DeleteKPIProgressForUpdate discards it instead. Both save methods first require the KPI row to
 * exist.
 */
using DataAccess.Models;

namespace DataAccess.Repository
{
    /// <summary>
    /// KPI进度仓库类
    /// </summary>
    public class KPIProgressRepository : IKPIProgressRepository
    {
        private KPIDbContext _KPIDBContext = new KPIDbContext();

        public bool SaveKPIProgress(KPIProgress kpiProgress, bool applyUpdate)
        {
            // Rejects progress for an unknown KPIID before any progress row is read.
            if (kpiProgress == null || _KPIDBContext.KPI.Find(kpiProgress.KPIID) == null)
            {
                return false;
            }
            KPIProgress saved = _KPIDBContext.KPIProgress.Find(kpiProgress.KPIID);
            if (applyUpdate)
            {
                KPIProgressForUpdate pending = _KPIDBContext.KPIProgressForUpdate.Find(kpiProgress.KPIID);
                if (saved == null || pending == null)
                {
                    return false;
                }
                // Only quarters the pending edit filled in are replaced: an edit with just
                // UpdatedQuarter2Progress set changes Q2 and keeps Q1, Q3 and Q4.
                saved.Quarter1Progress = pending.UpdatedQuarter1Progress ?? saved.Quarter1Progress;
                saved.Quarter2Progress = pending.UpdatedQuarter2Progress ?? saved.Quarter2Progress;
                saved.Quarter3Progress = pending.UpdatedQuarter3Progress ?? saved.Quarter3Progress;
                saved.Quarter4Progress = pending.UpdatedQuarter4Progress ?? saved.Quarter4Progress;
                // Removing the pending row in the same SaveChanges applies the edit and clears it
                // together.
                _KPIDBContext.KPIProgressForUpdate.Remove(pending);
            }
            else if (saved == null)
            {
                _KPIDBContext.KPIProgress.Add(kpiProgress);
            }
            else
            {
                saved.Quarter1Progress = kpiProgress.Quarter1Progress ?? saved.Quarter1Progress;
                saved.Quarter2Progress = kpiProgress.Quarter2Progress ?? saved.Quarter2Progress;
                saved.Quarter3Progress = kpiProgress.Quarter3Progress ?? saved.Quarter3Progress;
                saved.Quarter4Progress = kpiProgress.Quarter4Progress ?? saved.Quarter4Progress;
                // Unlike the quarters, the add time and the state are overwritten even when the
                // incoming values are null.
                saved.KPIProgressAddTime = kpiProgress.KPIProgressAddTime;
                saved.KPIProgressState = kpiProgress.KPIProgressState;
            }
            // Returns false when nothing was written, for example when every merged value equals
            // the stored one.
            return _KPIDBContext.SaveChanges() > 0;
        }

        public bool SaveKPIProgressForUpdate(KPIProgressForUpdate kpiProgressForUpdate)
        {
            if (kpiProgressForUpdate == null || _KPIDBContext.KPI.Find(kpiProgressForUpdate.KPIID) == null)
            {
                return false;
            }
            KPIProgressForUpdate pending = _KPIDBContext.KPIProgressForUpdate.Find(kpiProgressForUpdate.KPIID);
            if (pending == null)
            {
                _KPIDBContext.KPIProgressForUpdate.Add(kpiProgressForUpdate);
            }
            else
            {
                // Copies every scalar value from the argument, nulls included, so an existing
                // pending edit is replaced whole rather than merged.
                _KPIDBContext.Entry(pending).CurrentValues.SetValues(kpiProgressForUpdate);
            }
            return _KPIDBContext.SaveChanges() > 0;
        }

        public bool DeleteKPIProgressForUpdate(int kpiID)
        {
            KPIProgressForUpdate pending = _KPIDBContext.KPIProgressForUpdate.Find(kpiID);
            if (pending == null)
            {
                return false;
            }
            _KPIDBContext.KPIProgressForUpdate.Remove(pending);
            return _KPIDBContext.SaveChanges() > 0;
        }

        public void Dispose()
        {
            _KPIDBContext.Dispose();
        }
    }
}
