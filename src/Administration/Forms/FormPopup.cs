/*
 * A message dialog whose label text is set in the constructor, after InitializeComponent has
 * created the label.
 */
using System;
using System.Windows.Forms;

namespace Administration.Forms
{
    /// <summary>
    /// 提示弹框：确定返回 DialogResult.OK，取消或关闭返回 DialogResult.Cancel
    /// </summary>
    public partial class FormPopup : Form
    {
        public FormPopup(string text)
        {
            InitializeComponent();
            this.TxtMessage.Text = text;
        }
    }
}
