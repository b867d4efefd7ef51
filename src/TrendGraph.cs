/*
 * Two WinForms user controls: UCKLine edits one chart line's settings, and UCLabel paints a small
 * statistics table. In UCKLine, each child control's change handler writes into a property. Each
 * property setter raises AnyPropertyChanged only when the stored value actually changes.
 * Refresh_DefaultValue runs on Load and pushes the stored values back into the child controls, so
 * values assigned before the control is shown appear once it loads. UCLabel keeps two string lists
 * and draws them into a three-row grid whenever its picture box paints.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using IniParser;
using IniParser.Model;


namespace TrendGraph
{
    /// <summary>
    /// 均线
    /// </summary>
    public class UCKLine : UserControl
    {
        #region 属性
        /// <summary>
        /// 均线名称
        /// </summary>
        private string ps_label;

        public string ps_Label
        {
            get { return ps_label; }
            set
            {
                // Comparing first means assigning the same value raises nothing. This is why
                // control handlers that write back a value they were just given do not produce
                // duplicate events.
                if (ps_label != value)
                {
                    ps_label = value;
                    // 触发属性变更事件
                    OnAnyPropertyChanged(new MyPropertyChangedEventArgs(value));
                }
            }
        }

        /// <summary>
        /// 均线颜色
        /// </summary>
        private Color pc_color;

        /// <summary>
        /// Holds the effective color, kept in step with the color button's BackColor, while
        /// ps_Color keeps the text it was configured with.
        /// </summary>
        public Color pc_Color
        {
            get { return pc_color; }
            set
            {
                if (pc_color != value)
                {
                    pc_color = value;
                    // 触发属性变更事件
                    OnAnyPropertyChanged(new MyPropertyChangedEventArgs(value));
                }
            }
        }

        /// <summary>
        /// 颜色数组
        /// </summary>
        private string ps_color;

        /// <summary>
        /// Either a color name or comma-separated red, green, blue components such as "255,0,0";
        /// when empty, Refresh_DefaultValue leaves the button's color alone.
        /// </summary>
        public string ps_Color
        {
            get { return ps_color; }
            set
            {
                if (ps_color != value)
                {
                    ps_color = value;
                    // 触发属性变更事件
                    OnAnyPropertyChanged(new MyPropertyChangedEventArgs(value));
                }
            }
        }

        /// <summary>
        /// 均线周期
        /// </summary>
        private int pi_period;

        public int pi_Period
        {
            get { return pi_period; }
            set
            {
                if (pi_period != value)
                {
                    pi_period = value;
                    // 触发属性变更事件
                    OnAnyPropertyChanged(new MyPropertyChangedEventArgs(value));
                }
            }
        }

        /// <summary>
        /// 均线线宽
        /// </summary>
        private int pi_piexl;

        /// <summary>
        /// Also a list index: 0 shows "1像素" and 5 shows "6像素", so the width is index + 1, and only
        /// -1..5 can be pushed into the combo box.
        /// </summary>
        public int pi_Piexl
        {
            get { return pi_piexl; }
            set
            {
                if (pi_piexl != value)
                {
                    pi_piexl = value;
                    // 触发属性变更事件
                    OnAnyPropertyChanged(new MyPropertyChangedEventArgs(value));
                }
            }
        }

        /// <summary>
        /// 均线是否显示的标识
        /// </summary>
        private bool pb_flag; // 定义一个私有字段

        public bool pb_Flag
        {
            get { return pb_flag; }
            set
            {
                if (pb_flag != value)
                {
                    pb_flag = value;
                    // 触发属性变更事件
                    OnAnyPropertyChanged(new MyPropertyChangedEventArgs(value));
                }
            }
        }

        #endregion

        #region 控件
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ComboBox cBPixel;
        private System.Windows.Forms.Button bColor;
        private System.Windows.Forms.ComboBox cBPeriod;
        private System.Windows.Forms.CheckBox cBFlag;
        #endregion

        #region 构造和加载
        /// <summary>
        /// Empty strings make Refresh_DefaultValue skip the color and caption. Selecting index 0
        /// fires the combo handlers, which write 0 into fields that are already 0, so no change
        /// event is raised.
        /// </summary>
        public UCKLine()
        {
            InitializeComponent();
            ps_color = "";
            ps_label = "";
            pb_flag = false;
            this.cBPeriod.SelectedIndex = 0;
            this.cBPixel.SelectedIndex = 0;
        }

        /// <summary>
        /// Assigns through the properties, so change events reach only handlers attached at that
        /// moment. The values reach the child controls only when Refresh_DefaultValue runs, on Load
        /// or by an explicit call.
        /// </summary>
        public UCKLine(string ps_label, string ps_color, int pi_period, int pi_piexl) : this()
        {
            ps_Label = ps_label;
            ps_Color = ps_color;
            pi_Period = pi_period;
            pi_Piexl = pi_piexl;
        }

        private void UCKLine_Load(object sender, EventArgs e)
        {
            Refresh_DefaultValue();
        }

        /// <summary>
        /// Each control assignment here fires that control's own handler, which writes the same
        /// value back and so raises no further event.
        /// </summary>
        public void Refresh_DefaultValue()
        {
            this.cBFlag.Checked = pb_Flag;
            if (ps_Color != "")
            {
                // Text with no comma is taken as a color name. Otherwise the first three parts
                // must parse as integers in 0..255, so "0,128,255" gives that RGB color at full
                // alpha. Fewer than three parts or non-numeric parts throw.
                if (ps_Color.IndexOf(",") < 0)
                {
                    //依据颜色名称
                    this.bColor.BackColor = Color.FromName(ps_Color);
                }
                else
                {
                    //依据颜色分量
                    string[] pt = ps_Color.Split(',');
                    this.bColor.BackColor = Color.FromArgb(Convert.ToInt32(pt[0]), Convert.ToInt32(pt[1]), Convert.ToInt32(pt[2]));
                }
                // Covers the case where BackColor already had this value and so raised no
                // BackColorChanged to update pc_Color.
                pc_Color = this.bColor.BackColor;
            }
            if (ps_Label != "")
            {
                // An empty label keeps the designer caption "均线一".
                this.cBFlag.Text = ps_Label;
            }
            // The stored period is a list index, not a count: index 0 shows "2期" and 58 shows
            // "60期", so the period is index + 2. Index -1 shows no period, and any index outside
            // -1..58 makes the combo box throw.
            this.cBPeriod.SelectedIndex = pi_Period;
            this.cBPixel.SelectedIndex = pi_Piexl;
        }
        #endregion

        #region 事件
        /// <summary>
        /// 属性变更通知事件
        /// </summary>
        public event EventHandler<MyPropertyChangedEventArgs> AnyPropertyChanged;
        /// <summary>
        /// The args carry only the new value, not which property changed. pi_Period and pi_Piexl
        /// both send an int, so a handler must read the properties to tell them apart.
        /// </summary>
        protected virtual void OnAnyPropertyChanged(MyPropertyChangedEventArgs e)
        {
            AnyPropertyChanged?.Invoke(this, e);
        }
        #endregion

        #region 事件函数
        /// <summary>
        /// 颜色修改按钮
        /// 选择颜色
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bColor_Click(object sender, EventArgs e)
        {
            // 显示颜色选择对话框并获取用户选择
            ColorDialog colorDialog = new ColorDialog();
            // The dialog opens on the current color; if it is cancelled, nothing changes.
            colorDialog.Color = this.bColor.BackColor;
            if (colorDialog.ShowDialog() == DialogResult.OK)
            {
                // 用户已选择新颜色，更新按钮背景颜色
                Color selectedColor = colorDialog.Color;
                this.bColor.BackColor = selectedColor;
                // Setting BackColor above has usually updated pc_Color already through
                // bColor_BackColorChanged. ps_Color is not touched here.
                pc_Color = selectedColor;
            }
        }

        /// <summary>
        /// 控件失去焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UCKLine_Leave(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Keeps pc_Color in step with the button whichever path sets its BackColor: the color
        /// dialog or Refresh_DefaultValue.
        /// </summary>
        private void bColor_BackColorChanged(object sender, EventArgs e)
        {
            pc_Color = this.bColor.BackColor;
        }

        private void cBPixel_SelectedValueChanged(object sender, EventArgs e)
        {
            // Stores the index, not the pixel count; the index is -1 when the selection is
            // cleared.
            pi_Piexl = cBPixel.SelectedIndex;
        }

        private void cBPeriod_SelectedValueChanged(object sender, EventArgs e)
        {
            pi_Period = cBPeriod.SelectedIndex;
        }

        private void cBFlag_CheckedChanged(object sender, EventArgs e)
        {
            pb_Flag = this.cBFlag.Checked;
        }

        #endregion

        #region 组件
        /// <summary>
        /// components is never assigned here and stays null, so only the base disposal does work.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Children sit left to right: checkbox at x 3, period list at 69, color button at 147 and
        /// width list at 183, inside a 248 by 25 control. Handlers are wired here, so they are
        /// already live when the constructor sets the combo indexes.
        /// </summary>
        private void InitializeComponent()
        {
            this.cBPixel = new System.Windows.Forms.ComboBox();
            this.bColor = new System.Windows.Forms.Button();
            this.cBPeriod = new System.Windows.Forms.ComboBox();
            this.cBFlag = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // cBPixel
            // 
            this.cBPixel.FormattingEnabled = true;
            this.cBPixel.Items.AddRange(new object[] {
            "1像素",
            "2像素",
            "3像素",
            "4像素",
            "5像素",
            "6像素"});
            this.cBPixel.Location = new System.Drawing.Point(183, 1);
            this.cBPixel.Name = "cBPixel";
            this.cBPixel.Size = new System.Drawing.Size(62, 20);
            this.cBPixel.TabIndex = 16;
            this.cBPixel.SelectedValueChanged += new System.EventHandler(this.cBPixel_SelectedValueChanged);
            // 
            // bColor
            // 
            this.bColor.Location = new System.Drawing.Point(147, 0);
            this.bColor.Name = "bColor";
            this.bColor.Size = new System.Drawing.Size(30, 23);
            this.bColor.TabIndex = 15;
            this.bColor.UseVisualStyleBackColor = true;
            this.bColor.BackColorChanged += new System.EventHandler(this.bColor_BackColorChanged);
            this.bColor.Click += new System.EventHandler(this.bColor_Click);
            // 
            // cBPeriod
            // 
            this.cBPeriod.FormattingEnabled = true;
            this.cBPeriod.Items.AddRange(new object[] {
            "2期",
            "3期",
            "4期",
            "5期",
            "6期",
            "7期",
            "8期",
            "9期",
            "10期",
            "11期",
            "12期",
            "13期",
            "14期",
            "15期",
            "16期",
            "17期",
            "18期",
            "19期",
            "20期",
            "21期",
            "22期",
            "23期",
            "24期",
            "25期",
            "26期",
            "27期",
            "28期",
            "29期",
            "30期",
            "31期",
            "32期",
            "33期",
            "34期",
            "35期",
            "36期",
            "37期",
            "38期",
            "39期",
            "40期",
            "41期",
            "42期",
            "43期",
            "44期",
            "45期",
            "46期",
            "47期",
            "48期",
            "49期",
            "50期",
            "51期",
            "52期",
            "53期",
            "54期",
            "55期",
            "56期",
            "57期",
            "58期",
            "59期",
            "60期"});
            this.cBPeriod.Location = new System.Drawing.Point(69, 1);
            this.cBPeriod.Name = "cBPeriod";
            this.cBPeriod.Size = new System.Drawing.Size(71, 20);
            this.cBPeriod.TabIndex = 14;
            this.cBPeriod.SelectedValueChanged += new System.EventHandler(this.cBPeriod_SelectedValueChanged);
            // 
            // cBFlag
            // 
            this.cBFlag.AutoSize = true;
            this.cBFlag.Location = new System.Drawing.Point(3, 4);
            this.cBFlag.Name = "cBFlag";
            this.cBFlag.Size = new System.Drawing.Size(60, 16);
            this.cBFlag.TabIndex = 13;
            this.cBFlag.Text = "均线一";
            this.cBFlag.UseVisualStyleBackColor = true;
            this.cBFlag.CheckedChanged += new System.EventHandler(this.cBFlag_CheckedChanged);
            // 
            // UCKLine
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cBPixel);
            this.Controls.Add(this.bColor);
            this.Controls.Add(this.cBPeriod);
            this.Controls.Add(this.cBFlag);
            this.Name = "UCKLine";
            this.Size = new System.Drawing.Size(248, 25);
            this.Load += new System.EventHandler(this.UCKLine_Load);
            this.Leave += new System.EventHandler(this.UCKLine_Leave);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        //属性变更事件参数类
        public class MyPropertyChangedEventArgs : EventArgs
        {
            /// <summary>
            /// Set only by the constructor, so each instance carries one value for its lifetime.
            /// </summary>
            public object NewValue { get; private set; }

            public MyPropertyChangedEventArgs(object newValue)
            {
                NewValue = newValue;
            }
        }
    }

    /// <summary>
    /// 公共参数区域
    /// </summary>
    public class UCLabel : UserControl
    {
        #region 属性
        /// <summary>
        /// Display values: entries 0..2 form the second column and 3..5 the fourth. The list starts
        /// empty, so no values are drawn until a caller fills it.
        /// </summary>
        private List<string> ps_value;

        public List<string> ps_Value
        {
            get { return ps_value; }
            set { ps_value = value; }
        }

        private List<string> ps_label;

        /// <summary>
        /// pBox1_Paint reads indices 0..5 unconditionally, so any replacement list needs at least
        /// six entries.
        /// </summary>
        public List<string> ps_Label
        {
            get { return ps_label; }
            set { ps_label = value; }
        }
        #endregion
        #region 控件
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.PictureBox pBox1;
        #endregion
        #region 构造
        public UCLabel()
        {
            InitializeComponent();
            ps_label = new List<string>();
            ps_value = new List<string>();
            // Order fixes placement: the first three captions go in the left column and the last
            // three in the right, each on the row of the value at the same index.
            ps_label.Add("中出次数");
            ps_label.Add("平均遗漏");
            ps_label.Add("最大连出");
            ps_label.Add("当前遗漏");
            ps_label.Add("最大遗漏");
            ps_label.Add("欲出几率");
        }
        #endregion
        #region 函数
        /// <summary>
        /// OnPaint事件也是改变文字位置的方法
        /// </summary>
        /// <param name="g"></param>
        /// <param name="text"></param>
        /// <param name="font"></param>
        /// <param name="br"></param>
        /// <param name="rect"></param>
        /// <param name="format"></param>
        /// <param name="angle"></param>
        private void DrawRotatedString(System.Drawing.Graphics g, string text, System.Drawing.Font font, System.Drawing.Brush br, System.Drawing.Rectangle rect, System.Drawing.StringFormat format, float angle)
        {
            //相对中心点
            System.Drawing.Point center = new System.Drawing.Point(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
            // The white fill covers rect with its width and height swapped around the same center,
            // which is where the text lands after a 90 degree turn. For example, rect
            // (10,20,40,10) has center (30,25) and fills (25,5,10,40).
            g.FillRectangle(System.Drawing.Brushes.White, new System.Drawing.Rectangle((center.X - rect.Height / 2), (center.Y - rect.Width / 2), rect.Height, rect.Width));
            // Moving the origin to the center makes the rotation turn about it; angle is in
            // degrees, clockwise on screen for positive values.
            g.TranslateTransform(center.X, center.Y);
            g.RotateTransform(angle);
            //相对于旋转后的矩形的左上角的位置点
            rect.Offset(-center.X, -center.Y);
            g.DrawString(text, font, br, rect, format);
            // Clears every transform on g, including any the caller had set before this call.
            g.ResetTransform();
        }
        #endregion
        #region 事件函数
        /// <summary>
        /// 绘图
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pBox1_Paint(object sender, PaintEventArgs e)
        {
            // Horizontal lines run from x 0 to the clip rectangle's width, not the control's
            // width.
            Rectangle r1 = e.ClipRectangle;
            System.Drawing.BufferedGraphicsContext currentContext = BufferedGraphicsManager.Current;
            System.Drawing.BufferedGraphics bufGraph = currentContext.Allocate(e.Graphics, e.ClipRectangle);
            Graphics order_g = e.Graphics;

            SolidBrush brush1 = new SolidBrush(Color.DarkGray);
            SolidBrush brush2 = new SolidBrush(Color.Gray);
            SolidBrush brush3 = new SolidBrush(Color.White);
            SolidBrush brush4 = new SolidBrush(Color.Black);
            SolidBrush brush5 = new SolidBrush(Color.Red);
            SolidBrush brush6 = new SolidBrush(Color.Blue);

            Font font = new Font("宋体", 7f);
            Font font1 = new Font("宋体", 9f);
            Font fontRec = new Font("楷体", 12f, System.Drawing.FontStyle.Bold);
            Font fontOut3 = new Font("楷体", 10f, System.Drawing.FontStyle.Bold);

            Pen pen = new Pen(Color.LightGray, 2f);

            // The grid is three 25 px rows: horizontal lines at y 0, 25, 50 and 75, and vertical
            // lines at x 0, 70, 140, 210 and 280, each 75 px tall.
            int m_y = 0;
            int m_height = 25;
            int i = 0;
            //画4条横线
            for (i = 0; i < 4; i++)
            {
                order_g.DrawLine(pen, 0, m_y, r1.Width, m_y);
                m_y += m_height;
            }
            m_y = 0;
            for (i = 0; i < 5; i++)
            {
                order_g.DrawLine(pen, i * 70, m_y, i * 70, 75 + m_y);
            }
            #region  绘制文字
            m_y = 5;
            for (i = 0; i < 3; i++)
            {
                // Captions at x 5 and 145 sit inside the first and third columns; values are drawn
                // at 75 and 215 in the second and fourth.
                order_g.DrawString(ps_Label[i], font1, Brushes.Black, 5, m_y);
                order_g.DrawString(ps_Label[3 + i], font1, Brushes.Black, 145, m_y);
                m_y += m_height;
            }
            m_y = 5;
            // Draws Count / 2 rows, pairing entry i with entry 3 + i. Six entries fill three rows,
            // zero or one draw nothing, and two to four throw once 3 + i passes the end. Eight
            // entries add a fourth row below the grid at y 80.
            for (i = 0; i < ps_Value.Count / 2; i++)
            {
                order_g.DrawString(ps_Value[i], font1, Brushes.Black, 75, m_y);
                // In the right column, entry 3 is drawn blue and entry 5 red; entry 4 and any
                // later entries are black.
                if (i == 0)
                {
                    order_g.DrawString(ps_Value[3 + i], font1, Brushes.Blue, 215, m_y);
                }
                else if (i == 2)
                {
                    order_g.DrawString(ps_Value[3 + i], font1, Brushes.Red, 215, m_y);
                }
                else
                {
                    order_g.DrawString(ps_Value[3 + i], font1, Brushes.Black, 215, m_y);
                }
                m_y += m_height;
            }
            #endregion
            bufGraph.Dispose();
            brush1.Dispose();
            brush2.Dispose();
            brush3.Dispose();
            brush4.Dispose();
            brush5.Dispose();
            brush6.Dispose();
            font.Dispose();
            font1.Dispose();
            fontRec.Dispose();
            fontOut3.Dispose();
            pen.Dispose();
        }
        #endregion

        #region 组件
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// pBox1 fills the 296 by 150 control. The painted grid uses only its top 75 px, and all
        /// drawing happens in pBox1's Paint handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.pBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pBox1
            // 
            this.pBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pBox1.Location = new System.Drawing.Point(0, 0);
            this.pBox1.Name = "pBox1";
            this.pBox1.Size = new System.Drawing.Size(296, 150);
            this.pBox1.TabIndex = 12;
            this.pBox1.TabStop = false;
            this.pBox1.Paint += new System.Windows.Forms.PaintEventHandler(this.pBox1_Paint);
            // 
            // UCLabel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pBox1);
            this.Name = "UCLabel";
            this.Size = new System.Drawing.Size(296, 150);
            ((System.ComponentModel.ISupportInitialize)(this.pBox1)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
