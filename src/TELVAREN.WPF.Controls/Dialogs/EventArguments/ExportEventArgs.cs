/*
 * Delegates and immutable event data for export events. One type carries just a filename. The
 * other pairs the filename with a FileTypes value. Neither constructor checks the filename for
 * null.
 */
using System;
using TELVAREN.Utils.IO;

namespace TELVAREN.WPF.Controls.Dialogs.EventArguments
{
    public delegate void ExportFilenameEventHandler(object sender, ExportFilenameEventArgs e);

    public delegate void FileTypeExportEventHandler(object sender, FileExportEventArgs e);

    public class ExportFilenameEventArgs : EventArgs
    {
        public ExportFilenameEventArgs(string filename)
        {
            Filename = filename;
        }

        public string Filename { get; }
    }

    public class FileExportEventArgs : EventArgs
    {
        public FileExportEventArgs(FileTypes fileType, string filename)
        {
            FileType = fileType;
            Filename = filename;
        }

        public FileTypes FileType { get; }

        public string Filename { get; }
    }
}
