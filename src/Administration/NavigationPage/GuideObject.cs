using System.Drawing;
using System.Windows.Forms;

namespace Administration.NavigationPage
{
    /// <summary>
    /// 向导的一步：指向的控件(或位置与大小)、标题、内容和提示框位置
    /// </summary>
    public class GuideObject
    {
        public Control GuideControl { get; set; }
        /// <summary>
        /// Index of the ToolStrip item to point at; -1 points at the whole control.
        /// </summary>
        public int GuideButtonIndex { get; set; } = -1;
        public string GuideTitle { get; set; }
        public string GuideContent { get; set; }
        /// <summary>
        /// 0 below, 1 right, 2 left of the control.
        /// </summary>
        public int GuidePosition { get; set; }
        public float GuideScale { get; set; } = 1;
        public Size GuideSize { get; set; }
        public Point GuideLocation { get; set; }
    }
}
