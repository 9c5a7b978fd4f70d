namespace KPI.Controls
{
    public partial class NewPolicyDocuments
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl fsPolicyDoc;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl policydoccontainer;
    }
}
