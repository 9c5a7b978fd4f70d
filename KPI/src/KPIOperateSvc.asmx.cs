/*
 * Exposes script-callable SOAP/JSON web methods that move a KPI record through its review workflow
 * by rewriting its state string. Each method checks that the id is positive, loads the record
 * through a KPIRepository disposed at the end of the call, copies CurrentState into PreState, sets
 * the new state and saves with UpdateKPI. On a successful save, review outcomes are posted to the
 * KPI creator through AddLatestInfo. Modification requests notify the admin through CommonHelper
 * instead. Every method returns false for a non-positive id, a missing record or a failed save.
 */
using DataAccess.Models;
using DataAccess.Repository;
using System;
using System.Web;
using System.Web.Services;

namespace KPI
{
    /// <summary>
    /// ScriptService lets client script call these methods with JSON as well as SOAP.
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
    [System.Web.Script.Services.ScriptService]
    public class KPIOperateSvc : System.Web.Services.WebService
    {
        #region web service methods of review KPI

        [WebMethod]
        public bool DeleteKPI(int id)
        {
            bool result = false;
            // Ids of zero or less return false without touching the repository.
            if (id > 0)
            {
                using (KPIRepository repository = new KPIRepository())
                {
                    result = repository.DeleteKPI(id, false);
                }
            }
            return result;
        }

        [WebMethod]
        public bool ReviewApproved(int id)
        {
            bool result = false;
            if (id > 0)
            {
                using (KPIRepository repository = new KPIRepository())
                {
                    DataAccess.Models.KPI record = repository.GetTheKPI(id);
                    if (record != null)
                    {
                        // PreState is captured before any transition, so the prior state is kept
                        // even when none of the branches below changes it.
                        record.PreState = record.CurrentState;
                        string msg = string.Empty;
                        // These are separate ifs, not else-ifs, but no target state matches a
                        // later condition, so at most one transition fires; for example
                        // "review_pending" becomes "review_approved", and the later checks all
                        // fail.
                        if (record.CurrentState == "review_pending")
                        {
                            record.CurrentState = "review_approved";
                            msg = "KPI管理平台消息：您有一条KPI指标已审核通过。";
                        }

                        if (record.CurrentState == "kpi_of_modification_applying")
                        {
                            record.CurrentState = "kpi_of_modification_request_review_approved";
                            msg = "KPI管理平台消息：您有一条KPI指标申请修改的已审核通过。";
                        }

                        if (record.CurrentState == "kpi_of_modification_modified_review_pending")
                        {
                            record.CurrentState = "kpi_of_modification_modified_review_approved";
                            msg = "KPI管理平台消息：您有一条KPI指标修改的已审核通过";
                        }

                        if (record.CurrentState == "progress_of_modification_applying")
                        {
                            record.CurrentState = "progress_of_modification_request_review_approved";
                            msg = "KPI管理平台消息：您有一条KPI指标进度修改申请的已审核通过";
                        }

                        if (record.CurrentState == "progress_of_modification_modified_review_pending")
                        {
                            record.CurrentState = "progress_of_modification_modified_review_approved";
                            msg = "KPI管理平台消息：您有一条KPI指标进度修改的已审核通过";
                        }

                        // The record is saved even when no branch matched; then CurrentState is
                        // unchanged, msg stays empty and AddLatestInfo posts nothing.
                        result = repository.UpdateKPI(record, false);

                        if (result)
                        {
                            AddLatestInfo(msg, record);
                        }
                    }
                }
            }

            return result;
        }

        [WebMethod]
        public bool ReviewNotApproved(int id)
        {
            bool result = false;
            if (id > 0)
            {
                using (KPIRepository repository = new KPIRepository())
                {
                    DataAccess.Models.KPI record = repository.GetTheKPI(id);
                    if (record != null)
                    {
                        record.PreState = record.CurrentState;
                        string msg = string.Empty;
                        // Mirrors ReviewApproved with each pending state mapped to its
                        // not-approved counterpart; unmatched states are saved unchanged and
                        // produce no notice.
                        if (record.CurrentState == "review_pending")
                        {
                            record.CurrentState = "review_not_approved";
                            msg = "KPI管理平台消息：您有一条KPI指标已审核没有通过。";
                        }

                        if (record.CurrentState == "kpi_of_modification_applying")
                        {
                            record.CurrentState = "kpi_of_modification_request_review_not_approved";
                            msg = "KPI管理平台消息：您有一条KPI指标申请修改的已审核没有通过。";
                        }

                        if (record.CurrentState == "kpi_of_modification_modified_review_pending")
                        {
                            record.CurrentState = "kpi_of_modification_modified_review_not_approved";
                            msg = "KPI管理平台消息：您有一条KPI指标修改的已审核没有通过";
                        }

                        if (record.CurrentState == "progress_of_modification_applying")
                        {
                            record.CurrentState = "progress_of_modification_request_review_not_approved";
                            msg = "KPI管理平台消息：您有一条KPI指标进度修改申请的已审核没有通过";
                        }

                        if (record.CurrentState == "progress_of_modification_modified_review_pending")
                        {
                            record.CurrentState = "progress_of_modification_modified_review_not_approved";
                            msg = "KPI管理平台消息：您有一条KPI指标进度修改的已审核没有通过";
                        }

                        result = repository.UpdateKPI(record, false);

                        if (result)
                        {
                            AddLatestInfo(msg, record);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// EnableSession makes session state available during this call, which matters because the
        /// admin notice reads the current user through KPISiteContext.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public bool KPIModificationRequest(int id)
        {
            bool result = false;
            if (id > 0)
            {
                using (KPIRepository repository = new KPIRepository())
                {
                    DataAccess.Models.KPI record = repository.GetTheKPI(id);
                    if (record != null)
                    {
                        record.PreState = record.CurrentState;
                        // The state is overwritten whatever it was before; there is no check that
                        // the KPI is in a state that allows a modification request.
                        record.CurrentState = "kpi_of_modification_applying";

                        result = repository.UpdateKPI(record, false);

                        if (result)
                        {
                            // The admin link carries the requesting user's DeptID as groupid, so
                            // DeptID 7 yields RequestURL + "KPIList.aspx?groupid=7". The KPI's own
                            // GroupID is not used here.
                            CommonHelper.MessegeToAdmin(KPISiteContext.Current.CurrentUser.DeptName + "申请修改KPI指标, 请您审核；您可以点击下面链接进行审核:", KPISiteContext.Current.RequestURL+"KPIList.aspx?groupid="+KPISiteContext.Current.CurrentUser.DeptID.ToString());
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Unlike ReviewApproved, this sets the request outcome directly from the approved flag
        /// without checking the current state.
        /// </summary>
        [WebMethod]
        public bool KPIModificationRequestReview(int id, bool approved)
        {
            bool result = false;
            if (id > 0)
            {
                using (KPIRepository repository = new KPIRepository())
                {
                    DataAccess.Models.KPI record = repository.GetTheKPI(id);
                    if (record != null)
                    {
                        record.PreState = record.CurrentState;
                        string msg = string.Empty;
                        if (approved)
                        {
                            record.CurrentState = "kpi_of_modification_request_review_approved";
                            msg = "KPI管理平台消息：您有一条KPI指标申请修改的已审核通过。";
                        }
                        else
                        {
                            record.CurrentState = "kpi_of_modification_request_review_not_approved";
                            msg = "KPI管理平台消息：您有一条KPI指标申请修改的已审核没有通过。";
                        }

                        result = repository.UpdateKPI(record, false);

                        if (result)
                        {
                            AddLatestInfo(msg, record);
                        }
                    }

                }
            }
            return result;
        }

        /// <summary>
        /// Same flow as KPIModificationRequest, but for a change to the KPI's progress rather than
        /// the KPI itself.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public bool KPIProgressModificationRequest(int id)
        {
            bool result = false;
            if (id > 0)
            {
                using (KPIRepository repository = new KPIRepository())
                {
                    DataAccess.Models.KPI record = repository.GetTheKPI(id);
                    if (record != null)
                    {
                        record.PreState = record.CurrentState;
                        record.CurrentState = "progress_of_modification_applying";

                        result = repository.UpdateKPI(record, false);

                        if (result)
                        {
                            CommonHelper.MessegeToAdmin(KPISiteContext.Current.CurrentUser.DeptName + "申请修改进度, 请您审核；您可以点击下面链接进行审核:", KPISiteContext.Current.RequestURL+"KPIList.aspx?groupid="+KPISiteContext.Current.CurrentUser.DeptID.ToString());
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Progress counterpart of KPIModificationRequestReview; the approved flag alone picks the
        /// resulting state.
        /// </summary>
        [WebMethod]
        public bool KPIProgressModificationRequestReview(int id, bool approved)
        {
            bool result = false;
            if (id > 0)
            {
                using (KPIRepository repository = new KPIRepository())
                {
                    DataAccess.Models.KPI record = repository.GetTheKPI(id);
                    if (record != null)
                    {
                        record.PreState = record.CurrentState;
                        string msg = string.Empty;
                        if (approved)
                        {
                            record.CurrentState = "progress_of_modification_request_review_approved";
                            msg = "KPI管理平台消息：您有一条KPI指标进度修改申请的已审核通过";
                        }
                        else
                        {
                            record.CurrentState = "progress_of_modification_request_review_not_approved";
                            msg = "KPI管理平台消息：您有一条KPI指标进度修改申请的已审核没有通过";
                        }

                        result = repository.UpdateKPI(record, false);

                        if (result)
                        {
                            AddLatestInfo(msg, record);
                        }
                    }

                }
            }
            return result;
        }

        #endregion

        #region private methods

        /// <summary>
        /// Posts a notice addressed to the KPI's creator, with a link to that creator's KPI list in
        /// the KPI's group.
        /// </summary>
        private void AddLatestInfo(string msg, DataAccess.Models.KPI theKPI)
        {
            // A blank message skips the post; this is how a review that matched no state ends up
            // notifying nobody.
            if (!string.IsNullOrWhiteSpace(msg) && theKPI != null)
            {
                using (GALROLIXLatestInfoRepository repository = new GALROLIXLatestInfoRepository())
                {
                    // The URL is built outside the try block, so an exception from GetKPIIndexUrl
                    // reaches the caller, while a failure inside the repository does not.
                    string indexUrl = GetKPIIndexUrl(theKPI.GroupID, theKPI.CreateUserName);
                    try
                    {
                        // The arguments are a new GUID string as the entry id, the message, the
                        // link, the creator's user name and the platform label.
                        repository.AddLatestInfo(Guid.NewGuid().ToString(), msg, indexUrl, theKPI.CreateUserName, "KPI管理平台");
                    }
                    catch
                    { }
                }
            }
        }

        /// <summary>
        /// Returns an empty string unless groupID is positive and createUserName is non-blank.
        /// </summary>
        private string GetKPIIndexUrl(int groupID, string createUserName)
        {
            string indexUrl = string.Empty;
            if (groupID > 0 && !string.IsNullOrWhiteSpace(createUserName))
            {
                // The user name is URL-encoded, so group 5 with user "a b" gives RequestURL +
                // "KPIList.aspx?groupid=5&username=a+b".
                indexUrl = KPISiteContext.Current.RequestURL + "KPIList.aspx?groupid=" + groupID.ToString() + "&username=" + HttpUtility.UrlEncode(createUserName);
            }
            return indexUrl;
        }

        #endregion

    }
}
