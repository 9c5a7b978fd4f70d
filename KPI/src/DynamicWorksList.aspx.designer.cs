namespace KPI
{
    public partial class DynamicWorksList
    {
        protected global::KPI.Controls.Messages Messages1;

        protected global::System.Web.UI.WebControls.TextBox txttitle;

        protected global::System.Web.UI.WebControls.Button btnSearch;

        protected global::System.Web.UI.WebControls.Button btnDeleteSelected;

        protected global::KPI.Controls.PageingControl PageControlPD;

        protected global::System.Web.UI.WebControls.Repeater RPPolicyDocumentsList;
    }
}
