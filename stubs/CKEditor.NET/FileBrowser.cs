// Stand-in for CKFinder's FileBrowser (not served by NuGet): it only records, on the editor it is set
// up for, where the file browser would live; no files are browsed.
using CKEditor.NET;

namespace CKFinder
{
    public class FileBrowser
    {
        public string BasePath { get; set; }

        public bool DisableThumbnailSelection { get; set; }

        public void SetupCKEditor(CKEditorControl editor)
        {
            editor.Attributes["data-filebrowser"] = BasePath;
        }
    }
}
