using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Nemesis.UI.Controls
{
    /// <summary>
    /// Панель, фон которой заливается горизонтальным градиентом.
    /// </summary>
    public class GradientPanel : Panel
    {
        private Color startColor;
        private Color endColor;

        /// <summary>
        /// Возвращает/Устанавливает начальный (левый) цвет градиента
        /// </summary>
        [Category("Appearance")]
        [Description("Начальный (левый) цвет градиента")]
        public Color StartColor
        {
            get
            {
                return startColor;
            }
            set
            {
                startColor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Возвращает/Устанавливает конечный (правый) цвет градиента
        /// </summary>
        [Category("Appearance")]
        [Description("Конечный (правый) цвет градиента")]
        public Color EndColor
        {
            get
            {
                return endColor;
            }
            set
            {
                endColor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Заливает клиентскую область градиентом от StartColor к EndColor
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            using (LinearGradientBrush brush = new LinearGradientBrush(ClientRectangle, startColor, endColor, LinearGradientMode.Horizontal))
            {
                e.Graphics.FillRectangle(brush, ClientRectangle);
            }
        }
    }
}
