using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace KPI.Controls {
    public partial class Footer : System.Web.UI.UserControl {
    }
}
