/*
 * Declares empty UserControl subclasses that add no members or behaviour. Each renders as a plain
 * UserControl showing whatever content is assigned to it from outside.
 */
using System.Windows.Controls;

namespace TELVAREN.NUI.ScratchPad.Toolbars
{
    public class KTopMenuBar : UserControl
    {
    }

    public class KExportLessonToolbar : UserControl
    {
    }

    public class KExtrasToolbar : UserControl
    {
    }

    public class KEyeSIGHTToolbar : UserControl
    {
    }

    public class KRecordBar : UserControl
    {
    }

    public class KPageBar : UserControl
    {
    }

    public class KUndoRedoBar : UserControl
    {
    }

    public class MainMenu : UserControl
    {
    }

    public class PageMenu : UserControl
    {
    }

    public class KContentInfo : UserControl
    {
    }

    public class KTestsInfo : UserControl
    {
    }

    public class KtvInfo : UserControl
    {
    }

    public class KStudentView : UserControl
    {
    }

    public class KClassesInfo : UserControl
    {
    }

    public class KNotifications : UserControl
    {
    }

    public class KUserLoginInfo : UserControl
    {
    }
}
