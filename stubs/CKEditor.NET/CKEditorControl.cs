// Stand-in for CKEditor.NET's CKEditorControl (not served by NuGet): a multi-line text box that holds
// the editor's HTML in Text, so that the pages' validators can check it.
using System.Web.UI;
using System.Web.UI.WebControls;

namespace CKEditor.NET
{
    [ValidationProperty("Text")]
    public class CKEditorControl : TextBox
    {
        public CKEditorControl()
        {
            TextMode = TextBoxMode.MultiLine;
            Rows = 12;
            Columns = 80;
        }
    }
}
