namespace KPI
{
    public partial class SiteMaster
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead header;
        protected global::System.Web.UI.WebControls.Literal lscript;
        protected global::System.Web.UI.WebControls.ContentPlaceHolder HeadContent;
        protected global::System.Web.UI.WebControls.Literal licon;
        protected global::KPI.Controls.IE6Warning IE6Warning1;
        protected global::System.Web.UI.WebControls.Literal lCurrentGroup;
        protected global::System.Web.UI.WebControls.Literal lCurrentUser;
        protected global::System.Web.UI.WebControls.HyperLink hlPwdReset;
        protected global::System.Web.UI.WebControls.LinkButton lbtnLogout;
        protected global::KPI.Controls.SiteMenu Menu1;
        protected global::System.Web.UI.WebControls.ContentPlaceHolder MainContent;
        protected global::KPI.Controls.Footer Footer1;
        protected global::KPI.Controls.ThemeSelect ThemeSelect1;
    }
}
