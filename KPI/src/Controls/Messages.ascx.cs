using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace KPI.Controls
{
    public partial class Messages : System.Web.UI.UserControl
    {
    }
}
