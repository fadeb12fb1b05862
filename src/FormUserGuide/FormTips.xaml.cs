/*
 * Builds a WPF callout that shows a title and text for one step of a guided tour. The constructor
 * sets the size and text, and chooses which buttons and page counter are visible from the step
 * position. It then draws a border path with a small pointer on the side chosen by showPosition.
 * Button clicks either close the hosting window or raise OnNext / OnPrevious, so the host that
 * creates each tip decides what the next or previous step is.
 */
using System.Windows.Media;
using System.Windows;
using System.Windows.Controls;
using Administration.helper;
namespace FormUserGuide
{
    /// <summary>
    /// FormTips.xaml 的交互逻辑
    /// </summary>
    public partial class FormTips : UserControl
    {
        /// <summary>
        /// Raised from the Next button so the subscriber can replace this tip with the following
        /// one.
        /// </summary>
        public delegate void NextEventHandler();
        public event NextEventHandler OnNext;
        /// <summary>
        /// Raised from the previous-step button handler. The control never moves between steps by
        /// itself.
        /// </summary>
        public delegate void PreviousEventHandler();
        public event PreviousEventHandler OnPrevious;
        /// <summary>
        /// currenIndex and count are 1-based step numbers. A tip whose index equals the count is
        /// treated as the last step. width and height override the XAML size.
        /// </summary>
        public FormTips(string title, string content, int showPosition, bool showButtons = false, int count = 1, int currenIndex = 1,int width=350,int height=250)
        {
            InitializeComponent();
            this.Width = width;
            this.Height = height;
            tbxTitle.Text = title;
            tbxContant.Text = content;
            if (showButtons)
            {
                // On a middle step, Next and Skip stay visible and the acknowledge button is
                // hidden. Only the last step swaps this, so the user ends the tour through btnKnow
                // alone.
                if (currenIndex!=count)
                {
                    btnKnow.Visibility = Visibility.Collapsed;
                }
                else
                {
                    btnKnow.Visibility = Visibility.Visible;
                    btnNext.Visibility = Visibility.Collapsed;
                    btnClose.Visibility = Visibility.Collapsed;
                    // With Next and Skip collapsed, the acknowledge button is given the right
                    // margin so it sits near the edge.
                    btnKnow.Margin = new Thickness(0, 0, 13, 5);
                }
                // The counter joins the index, a '/' character and the count, so step 2 of 5 reads
                // "2/5".
                tbxInfo.Text = currenIndex.ToString() + '/' + count.ToString();
            }
            else
            {
                // Without buttons, the tip shows only title and text, with no counter and no
                // navigation.
                btnNext.Visibility = Visibility.Collapsed;
                btnClose.Visibility = Visibility.Collapsed;
                tbxInfo.Visibility = Visibility.Collapsed;
                btnKnow.Visibility = Visibility.Collapsed;
            }
            btnClose.Content = language.Skip;
            btnNext.Content = language.Next;
            btnKnow.Content = language.Knows;
            // Every case draws the same box from (10,10) to (200,100) and differs only in where a
            // small triangular pointer sticks out.
            var g = new PathGeometry();
            var fg = new PathFigure() { StartPoint = new Point(10, 10) };
            switch (showPosition)
            {
                case 0:
                    // Pointer on the top edge between x 20 and 30, peaking at (25,5).
                    fg.Segments.Add(new LineSegment(new Point(20, 10), true));
                    fg.Segments.Add(new LineSegment(new Point(25, 5), true));
                    fg.Segments.Add(new LineSegment(new Point(30, 10), true));
                    fg.Segments.Add(new LineSegment(new Point(10, 10), true));
                    fg.Segments.Add(new LineSegment(new Point(200, 10), true));
                    fg.Segments.Add(new LineSegment(new Point(200, 100), true));
                    fg.Segments.Add(new LineSegment(new Point(10, 100), true));
                    break;
                case 1:
                    // Pointer on the left edge between y 20 and 30, reaching out to x 5.
                    fg.Segments.Add(new LineSegment(new Point(200, 10), true));
                    fg.Segments.Add(new LineSegment(new Point(200, 100), true));
                    fg.Segments.Add(new LineSegment(new Point(10, 100), true));
                    fg.Segments.Add(new LineSegment(new Point(10, 20), true));
                    fg.Segments.Add(new LineSegment(new Point(5, 25), true));
                    fg.Segments.Add(new LineSegment(new Point(10, 30), true));
                    break;
                case 2:
                    // Pointer on the right edge between y 30 and 40, reaching out to x 205. The
                    // close button's margin is adjusted only for this layout.
                    fg.Segments.Add(new LineSegment(new Point(200, 10), true));
                    fg.Segments.Add(new LineSegment(new Point(200, 100), true));
                    fg.Segments.Add(new LineSegment(new Point(200, 30), true));
                    fg.Segments.Add(new LineSegment(new Point(205, 35), true));
                    fg.Segments.Add(new LineSegment(new Point(200, 40), true));
                    fg.Segments.Add(new LineSegment(new Point(200, 100), true));
                    fg.Segments.Add(new LineSegment(new Point(10, 100), true));
                    btnCloseForm.Margin=new Thickness(0,0,13,8);
                    break;
                default:
                    // Same top pointer as case 0 but taller, peaking at y 0. This covers any
                    // showPosition other than 0, 1 or 2.
                    fg.Segments.Add(new LineSegment(new Point(20, 10), true));
                    fg.Segments.Add(new LineSegment(new Point(25, 0), true));
                    fg.Segments.Add(new LineSegment(new Point(30, 10), true));
                    fg.Segments.Add(new LineSegment(new Point(10, 10), true));
                    fg.Segments.Add(new LineSegment(new Point(200, 10), true));
                    fg.Segments.Add(new LineSegment(new Point(200, 100), true));
                    fg.Segments.Add(new LineSegment(new Point(10, 100), true));
                    break;
            }
            g.Figures.Add(fg);
            path.Data = g;
        }
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Closes the whole window that hosts this control, not just the tip.
            Window.GetWindow(this).Close();
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            OnNext();
        }

        private void btnPrevious_Click(object sender, RoutedEventArgs e)
        {
            OnPrevious();
        }
    }
}
