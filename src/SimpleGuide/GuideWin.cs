/*
 * Lays a WPF mask window over a WinForms form and walks the user through a list of guide steps,
 * one highlighted area at a time. The constructor copies the form's size and state and sums
 * Left/Top up the ParentForm chain, then shows the first step. Each show call divides sizes and
 * positions by GuideScale, cuts the target rectangle out of the clip on bor so the target shows
 * through, and places a new FormTips panel on canvas beside it. A Next click from that panel runs
 * nextEvent, which advances index, clears canvas and shows the following step. borGeometry and
 * index persist between steps.
 */
namespace SimpleGuide
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Controls;
    using FormUserGuide;
    using Administration.NavigationPage;
    using Point = System.Drawing.Point;
    using Size = System.Drawing.Size;
    using Control = System.Windows.Forms.Control;

    /// <summary>
    /// 窗体新手向导
    /// </summary>
    public partial class GuideWin : Window
    {
        //遮罩
        private PathGeometry borGeometry = new PathGeometry();
        public GuideWin(List<GuideObject> guideObjects, Form forms)
        {
            InitializeComponent();
            //初始化窗体大小位置
            this.Height = forms.Height;
            this.Width = forms.Width;
            // The enums are cast by number; Normal, Minimized and Maximized are 0, 1 and 2 in both
            // WinForms and WPF.
            this.WindowState = (System.Windows.WindowState)forms.WindowState;
            int left = forms.Left;
            int top = forms.Top;
            // A child form's Left/Top are relative to its parent, so offsets are added upward; a
            // form at Left 50 inside a parent at Left 200 puts the window at 250.
            while (forms.ParentForm != null)
            {
                left = left + forms.ParentForm.Left;
                top = top + forms.ParentForm.Top;
                forms = forms.ParentForm;
            }
            this.Left = left;
            this.Top = top;

            // list must hold at least one step, because list[0] is shown at once.
            list = guideObjects;
            isInitForm = false;
            if (list.Count > 1)
                this.show(list[index], true, 1, list.Count);
            else
                this.show(list[index], false, 1, 1);
        }
        public GuideWin()
        {
        }
        // 启示图标下标
        int index = 0;
        // 教学事项集合
        List<GuideObject> list;
        //是否初始化窗体大小位置
        bool isInitForm = false;
        /// <summary>
        /// 显示一步向导
        /// </summary>
        /// <param name="guideObject">需要迈导的物件，一部教程一个</param>
        /// <param name="isShow">是否显示下一页按钮</param>
        /// <param name="tipsNumber">当前教程下标</param>
        /// <param name="count">当前教程多少步</param>
        private void show(GuideObject guideObject, bool isShow, int tipsNumber = 1, int count = 1)
        {
            Control control = guideObject.GuideControl;
            string content = guideObject.GuideContent;
            string title = guideObject.GuideTitle;
            int position = guideObject.GuidePosition;
            // The tip panel shrinks as the scale grows; at GuideScale 1.25 it is 280 by 200.
            int width = (int)(350 / guideObject.GuideScale);
            int height = (int)(250 / guideObject.GuideScale);
            //初始化窗体大小位置
            if (!isInitForm)
            {
                // The window size is scaled only on the first step, so later steps do not divide
                // it again; Width 1000 at scale 1.25 becomes 800.
                Top = (int)(Top / guideObject.GuideScale);
                Left = (int)(Left / guideObject.GuideScale);
                this.Width = (int)(this.Width / guideObject.GuideScale);
                this.Height = (int)(this.Height / guideObject.GuideScale);
                isInitForm = true;
            }

            //控件位置和大小
            Size controlSize;

            Point controlPoint;
            if (control == null)
            {
                // Without a control, GuideSize and GuideLocation are used as given and are not
                // divided by GuideScale.
                controlSize = guideObject.GuideSize;
                controlPoint = guideObject.GuideLocation;
            }
            else
            {
                ToolStrip toolstrip = control as ToolStrip;
                if (toolstrip != null && guideObject.GuideButtonIndex != -1)
                {
                    int conX;
                    // Converting the control's origin to screen and back to its form's client area
                    // gives its offset inside the form.
                    controlPoint = control.FindForm().PointToClient(control.PointToScreen(new Point(0, 0)));
                    conX = controlPoint.X;
                    // The highlight starts after the widths of all items before GuideButtonIndex,
                    // plus 12; with X 10 and items 40 and 60 wide, index 2 gives 122 before
                    // scaling.
                    for (int i = 0; i < guideObject.GuideButtonIndex; i++)
                    {
                        conX += toolstrip.Items[i].Size.Width;
                    }
                    conX += 12;
                    conX = (int)(conX / guideObject.GuideScale);
                    int conY = (int)(controlPoint.Y / guideObject.GuideScale);
                    controlPoint = new Point(conX, conY);
                    int controlWidth = (int)(toolstrip.Items[guideObject.GuideButtonIndex].Size.Width / guideObject.GuideScale);
                    int controlHeihgt = (int)(toolstrip.Items[guideObject.GuideButtonIndex].Size.Height / guideObject.GuideScale);
                    controlSize = new Size(controlWidth, controlHeihgt);
                }
                else
                {
                    controlPoint = control.FindForm().PointToClient(control.PointToScreen(new Point(0, 0)));
                    int conX = (int)(controlPoint.X / guideObject.GuideScale);
                    int conY = (int)(controlPoint.Y / guideObject.GuideScale);
                    controlPoint = new Point(conX, conY);
                    int controlWidth = (int)(control.Size.Width / guideObject.GuideScale);
                    int controlHeihgt = (int)(control.Size.Height / guideObject.GuideScale);
                    controlSize = new Size(controlWidth, controlHeihgt);
                }
            }

            //生成区域
            RectangleGeometry rg = new RectangleGeometry();
            rg.Rect = new Rect(0, 0, this.Width, this.Height);
            // Adding the full window rectangle back covers the hole cut for the previous step, so
            // only the current target is left open.
            borGeometry = PathGeometry.Combine(borGeometry, rg, GeometryCombineMode.Union, null);
            bor.Clip = borGeometry;

            RectangleGeometry rg1 = new RectangleGeometry();
            rg1.Rect = new Rect(controlPoint.X, controlPoint.Y, controlSize.Width, controlSize.Height);
            // Excluding the target rectangle leaves the mask everywhere but over the highlighted
            // control.
            borGeometry = PathGeometry.Combine(borGeometry, rg1, GeometryCombineMode.Exclude, null);
            bor.Clip = borGeometry;
            //生成提示窗体
            FormTips tips = new FormTips(title, content, position, isShow, count, tipsNumber, width, height);
            switch (position)
            {
                // Position 0 places the tip under the target, 1 to its right, and 2 to its left
                // using the tip's own width; any other value leaves the tip at the canvas default.
                case 0:
                    Canvas.SetLeft(tips, controlPoint.X - 15);
                    Canvas.SetTop(tips, controlPoint.Y + controlSize.Height - 20);
                    break;
                case 1:
                    Canvas.SetLeft(tips, controlPoint.X + controlSize.Width - 5);
                    Canvas.SetTop(tips, controlPoint.Y - 20);
                    break;
                case 2:
                    Canvas.SetLeft(tips, controlPoint.X - tips.Width - 10);
                    Canvas.SetTop(tips, controlPoint.Y - 80);
                    break;
                default:
                    break;
            }
            // Removing each handler before adding it keeps one subscription per handler on this
            // panel.
            tips.OnNext -= new FormTips.NextEventHandler(this.nextEvent);
            tips.OnNext += new FormTips.NextEventHandler(this.nextEvent);
            tips.OnPrevious -= new FormTips.PreviousEventHandler(this.previousEvent);
            tips.OnPrevious += new FormTips.PreviousEventHandler(this.previousEvent);
            canvas.Children.Add(tips);
        }
        /// <summary>
        /// 下一项
        /// </summary>
        private void nextEvent()
        {
            // FormTips hides Next on the last step, so index stays inside the list.
            index++;
            // Clearing the canvas removes the previous tip panel before the next one is added.
            if (list[index - 1] != null)
            {
                canvas.Children.Clear();
            }
            // tipsNumber is one-based, so after moving to index 1 the panel shows step 2 of
            // list.Count.
            if (list.Count == 1)
                this.show(list[index], false, 1, 1);
            else
                this.show(list[index], true, index + 1, list.Count);
        }
        /// <summary>
        /// 上一项
        /// </summary>
        private void previousEvent()
        { }
    }
}
