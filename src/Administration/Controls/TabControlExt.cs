/*
 * A TabControl that paints its own background: the parent is drawn behind it, then its client area
 * is filled with a stored back colour. BackColor keeps that colour in a field and repaints the
 * control and its children when it changes. Tabs are given a fixed height of 50.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Administration.Controls
{
    public class TabControlExt : TabControl
    {
        Color _backColor;

        public TabControlExt()
            : base()
        {
            _backColor = Color.White;
            SetStyles();

            // Only the tab height is forced; the width keeps its current value.
            this.ItemSize = new Size(ItemSize.Width, 50);
        }

        private void SetStyles()
        {
            // UserPaint makes OnPaint and OnPaintBackground below do all the drawing; the
            // double-buffer flags stop flicker.
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer | ControlStyles.OptimizedDoubleBuffer, true);
            UpdateStyles();
        }


        [Browsable(true)]
        [DefaultValue(typeof(Color), "White")]
        public override Color BackColor
        {
            get { return _backColor; }
            set
            {
                _backColor = value;
                Invalidate(true);
            }
        }


        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            if (DesignMode)
            {
                LinearGradientBrush brush = new LinearGradientBrush(Bounds,
                    SystemColors.ControlLightLight, SystemColors.ControlLight, LinearGradientMode.Vertical);
                pevent.Graphics.FillRectangle(brush, Bounds);
                brush.Dispose();
            }
            else
            {
                PaintTransparentBackground(pevent.Graphics, ClientRectangle);
            }
        }

        protected void PaintTransparentBackground(Graphics g, Rectangle clipRect)
        {
            if ((Parent != null))
            {
                // Client coordinates become parent coordinates: at Location (10, 20), (0, 0, 100,
                // 50) becomes (10, 20, 100, 50).
                clipRect.Offset(Location);
                PaintEventArgs e = new PaintEventArgs(g, clipRect);
                GraphicsState gstate = g.Save();

                g.SmoothingMode = SmoothingMode.HighSpeed;
                try
                {
                    // Shifts drawing so the parent's own paint code lands under this control.
                    g.TranslateTransform(-Location.X, -Location.Y);
                    InvokePaintBackground(Parent, e);
                    InvokePaint(Parent, e);
                }
                finally
                {
                    // The saved state is restored before filling, so the fill uses this control's
                    // coordinates; Inflate then grows (0, 0, 100, 50) to (-1, -1, 102, 52).
                    g.Restore(gstate);
                    clipRect.Offset(-Location.X, -Location.Y);
                    using (SolidBrush br = new SolidBrush(_backColor))
                    {
                        clipRect.Inflate(1, 1);
                        g.FillRectangle(br, clipRect);
                    }
                }
            }
            else
            {
                // With no parent there is nothing to copy, so a vertical system-colour gradient is
                // drawn over Bounds.
                LinearGradientBrush brush = new LinearGradientBrush(Bounds,
                    SystemColors.ControlLightLight, SystemColors.ControlLight, LinearGradientMode.Vertical);
                g.FillRectangle(brush, Bounds);
                brush.Dispose();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            PaintTransparentBackground(e.Graphics, ClientRectangle);
        }

    }
}
