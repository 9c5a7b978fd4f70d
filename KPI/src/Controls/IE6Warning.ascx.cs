using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace KPI.Controls
{
    public partial class IE6Warning : System.Web.UI.UserControl
    {
        
    }
}
