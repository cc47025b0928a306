/*
 * The constructor is private, so the window is created only through OpenSSM2. It is shown
 * modelessly, which means the caller keeps running and drives it with UpdateLog and finally
 * CloseSSM.
 */
using System.Drawing;
using System.Windows.Forms;

namespace bstui
{
    /// <summary>
    /// 等待窗口: 标题与进度文字, 显示在宿主窗口之上
    /// </summary>
    public class SSM : Form
    {
        readonly Label lblDescription = new Label();

        SSM()
        {
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            ControlBox = false;
            ClientSize = new Size(300, 60);
            lblDescription.Dock = DockStyle.Fill;
            lblDescription.TextAlign = ContentAlignment.MiddleCenter;
            Controls.Add(lblDescription);
        }

        public static SSM OpenSSM2(Form formOwner, string strCaption, string strDescription)
        {
            var ssm = new SSM();
            ssm.UpdateLog(strCaption, strDescription);
            ssm.Show(formOwner);
            return ssm;
        }

        public void UpdateLog(string strCaption, string strDescription)
        {
            Text = strCaption;
            lblDescription.Text = strDescription;
            // Refresh repaints immediately, so the new text appears even while the calling thread
            // is busy and not pumping messages.
            Refresh();
        }

        /// <summary>
        /// 可重复调用
        /// </summary>
        public void CloseSSM()
        {
            // Closing a form shown modelessly disposes it, so a second call finds IsDisposed true
            // and does nothing.
            if (!IsDisposed)
            {
                Close();
            }
        }
    }
}
