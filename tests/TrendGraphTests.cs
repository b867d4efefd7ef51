/*
 * Tests UCKLine and UCLabel inside real shown forms: each test hosts a control with Host, changes
 * it through its child controls or properties, then checks stored settings, the AnyPropertyChanged
 * values collected by Record, or pixels of the painted grid. The colour tests answer a modal
 * colour dialog from a timer, because PerformClick does not return until that dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TrendGraph.Tests
{
    public class UCKLineTests
    {
        #region 辅助
        /// <summary>
        /// 像宿主程序一样把控件放到窗体上并显示
        /// </summary>
        internal static Form Host(Control pc_Control)
        {
            Form form = new Form();
            form.Controls.Add(pc_Control);
            // Showing the form and pumping DoEvents creates the control's handle and lets its
            // load-time events run before the test reads child controls; disposing the returned
            // form also disposes the control.
            form.Show();
            Application.DoEvents();
            return form;
        }

        private static List<object> Record(UCKLine row)
        {
            List<object> values = new List<object>();
            // Values arrive in raise order; only events raised after this call are kept, so
            // anything fired while hosting is not in the list.
            row.AnyPropertyChanged += (sender, e) => values.Add(e.NewValue);
            return values;
        }

        /// <summary>
        /// OnKeyPress is protected, so it is reached through reflection to raise it on a dialog
        /// text box as if a key were typed.
        /// </summary>
        private static readonly MethodInfo OnKeyPress = typeof(Control).GetMethod("OnKeyPress", BindingFlags.NonPublic | BindingFlags.Instance);

        /// <summary>
        /// 点击前启动的计时器：在颜色对话框里记下原来的红绿蓝，填入新的，再按下按钮
        /// </summary>
        private static void AnswerColorDialog(int[] pi_Rgb, string ps_Button, List<string> shown)
        {
            // A Windows Forms timer ticks on the UI thread, so its ticks run inside the modal
            // dialog's own message loop once PerformClick opens it.
            Timer timer = new Timer();
            timer.Interval = 100;
            timer.Tick += (sender, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
                // Ticks that come before the dialog appears find no modal form and wait for the
                // next one; stopping the timer once it is found makes it answer only once.
                if (dialog == null)
                {
                    return;
                }
                timer.Stop();
                string[] ps_Fields = { "Red:", "Green:", "Blue:" };
                for (int i = 0; i < 3; i++)
                {
                    Label label = dialog.Controls.OfType<Label>().First(l => l.Text == ps_Fields[i]);
                    // Each text box is found by position, the one right of its label and within 10
                    // pixels vertically; First throws if no such label or box exists.
                    TextBox box = dialog.Controls.OfType<TextBox>().First(t => t.Left > label.Left && Math.Abs(t.Top - label.Top) < 10);
                    // Recording the starting text lets the test check which colour the dialog was
                    // opened with.
                    shown.Add(box.Text);
                    // 对话框只接受键入的数字：先送一个按键，再改文字
                    OnKeyPress.Invoke(box, new object[] { new KeyPressEventArgs('0') });
                    box.Text = pi_Rgb[i].ToString();
                }
                dialog.Controls.OfType<Button>().First(b => b.Text == ps_Button).PerformClick();
            };
            timer.Start();
        }
        #endregion

        [Fact]
        public void RowShowsItsStoredSettings()
        {
            UCKLine row = new UCKLine("MA5", "255,128,0", 3, 1);
            row.pb_Flag = true;
            using (Host(row))
            {
                CheckBox cBFlag = (CheckBox)row.Controls["cBFlag"];
                Assert.Equal("MA5", cBFlag.Text);
                Assert.True(cBFlag.Checked);
                Assert.Equal(Color.FromArgb(255, 128, 0), row.Controls["bColor"].BackColor);
                Assert.Equal(Color.FromArgb(255, 128, 0), row.pc_Color);
                // Constructor arguments 3 and 1 act as list positions: the combo boxes show the
                // items at those indexes, and the edit test shows pi_Period follows SelectedIndex.
                Assert.Equal("5期", row.Controls["cBPeriod"].Text);
                Assert.Equal("2像素", row.Controls["cBPixel"].Text);
            }
        }

        [Fact]
        public void StoredColourAndLabelRules()
        {
            UCKLine named = new UCKLine("MA5", "Red", 0, 0);
            UCKLine plain = new UCKLine();
            // Read before hosting so the test can show that a row with no colour text leaves the
            // button's default back colour and keeps pc_Color Empty.
            Color pc_Before = plain.Controls["bColor"].BackColor;
            using (Host(named))
            {
                Assert.Equal(Color.Red, named.Controls["bColor"].BackColor);
                Assert.Equal(Color.Red, named.pc_Color);
            }
            using (Host(plain))
            {
                Assert.Equal("均线一", plain.Controls["cBFlag"].Text);
                Assert.Equal(pc_Before, plain.Controls["bColor"].BackColor);
                Assert.Equal(Color.Empty, plain.pc_Color);
            }
            UCKLine broken = new UCKLine("MA5", "255,128", 0, 0);
            // A colour text with two comma fields instead of three makes Refresh_DefaultValue
            // throw, even without a shown form.
            Assert.Throws<IndexOutOfRangeException>(() => broken.Refresh_DefaultValue());
        }

        [Fact]
        public void EditsReachTheHost()
        {
            UCKLine row = new UCKLine("MA5", "Red", 3, 1);
            using (Host(row))
            {
                List<object> values = Record(row);
                ((ComboBox)row.Controls["cBPeriod"]).SelectedIndex = 8;
                ((ComboBox)row.Controls["cBPixel"]).SelectedIndex = 4;
                ((CheckBox)row.Controls["cBFlag"]).Checked = true;
                Assert.Equal(8, row.pi_Period);
                Assert.Equal(4, row.pi_Piexl);
                Assert.True(row.pb_Flag);
                // Each child-control change raises exactly one event carrying the new value, in
                // the order made: 8, 4, true.
                Assert.Equal(new object[] { 8, 4, true }, values);

                row.pi_Period = 8;
                row.pi_Piexl = 4;
                row.pb_Flag = true;
                row.ps_Label = "MA5";
                row.pc_Color = Color.Red;
                // Assigning values equal to the current ones raises nothing, so the count stays at
                // 3, including for ps_Label and pc_Color.
                Assert.Equal(3, values.Count);
            }
        }

        [Fact]
        public void ColourButtonOpensTheDialog()
        {
            UCKLine row = new UCKLine("MA5", "255,128,0", 3, 1);
            using (Host(row))
            {
                Button bColor = (Button)row.Controls["bColor"];
                List<object> values = Record(row);
                List<string> shown = new List<string>();
                // The answer must be armed before the click, since the click blocks until the
                // dialog is closed.
                AnswerColorDialog(new[] { 10, 20, 30 }, "OK", shown);
                bColor.PerformClick();
                Assert.Equal(new[] { "255", "128", "0" }, shown);
                // Compared with ToArgb because two Color values with the same channels can still
                // differ in Equals when one carries a name.
                Assert.Equal(Color.FromArgb(10, 20, 30).ToArgb(), bColor.BackColor.ToArgb());
                Assert.Equal(bColor.BackColor, row.pc_Color);
                Assert.Equal(new object[] { bColor.BackColor }, values);

                AnswerColorDialog(new[] { 1, 2, 3 }, "Cancel", shown);
                bColor.PerformClick();
                Assert.Equal(Color.FromArgb(10, 20, 30).ToArgb(), bColor.BackColor.ToArgb());
                // Cancel after typing new numbers leaves the button colour as it was and adds no
                // event.
                Assert.Single(values);
            }
        }
    }

    public class UCLabelTests
    {
        private static Bitmap Draw(UCLabel grid)
        {
            Bitmap bitmap = new Bitmap(grid.Width, grid.Height);
            // Only the child pBox1 is painted into a bitmap the size of the grid, so the pixel
            // checks see just what it draws.
            grid.Controls["pBox1"].DrawToBitmap(bitmap, new Rectangle(0, 0, grid.Width, grid.Height));
            return bitmap;
        }

        /// <summary>
        /// 第 pi_Row 行、从 pi_Left 起的格子里是否有满足条件的像素（避开网格线）
        /// </summary>
        private static bool Any(Bitmap bitmap, int pi_Left, int pi_Row, Func<Color, bool> test)
        {
            // Scans one cell taken as 70 pixels wide and 25 high, skipping 3 pixels at each edge
            // to avoid grid lines; for pi_Left 210 and pi_Row 2 it scans x 213 to 275 and y 53 to
            // 72.
            for (int x = pi_Left + 3; x < pi_Left + 66; x++)
            {
                for (int y = pi_Row * 25 + 3; y < pi_Row * 25 + 23; y++)
                {
                    if (test(bitmap.GetPixel(x, y)))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private static bool Ink(Color c)
        {
            // Any channel below 128 counts as ink, so white or light background does not match but
            // black or strongly coloured text does.
            return c.R < 128 || c.G < 128 || c.B < 128;
        }

        [Fact]
        public void GridDrawsSixValues()
        {
            UCLabel grid = new UCLabel();
            grid.ps_Value = new List<string> { "12", "8", "3", "5", "21", "36%" };
            using (UCKLineTests.Host(grid))
            {
                Bitmap bitmap = Draw(grid);
                for (int i = 0; i < 3; i++)
                {
                    // Both value columns, at 70 and 210, show text in all three rows.
                    Assert.True(Any(bitmap, 70, i, Ink));
                    Assert.True(Any(bitmap, 210, i, Ink));
                }
                Func<Color, bool> blue = c => c.B > 150 && c.R < 100 && c.G < 100;
                Func<Color, bool> red = c => c.R > 150 && c.G < 100 && c.B < 100;
                // Only the first right-column value is drawn blue and the last one red; the middle
                // one and the first left-column value use neither colour.
                Assert.True(Any(bitmap, 210, 0, blue));
                Assert.True(Any(bitmap, 210, 2, red));
                Assert.False(Any(bitmap, 210, 1, c => blue(c) || red(c)));
                Assert.False(Any(bitmap, 70, 0, c => blue(c) || red(c)));
            }
        }

        [Fact]
        public void EmptyValuesDrawOnlyTheLabels()
        {
            UCLabel grid = new UCLabel();
            using (UCKLineTests.Host(grid))
            {
                Bitmap bitmap = Draw(grid);
                for (int i = 0; i < 3; i++)
                {
                    Assert.True(Any(bitmap, 0, i, Ink));
                    Assert.True(Any(bitmap, 140, i, Ink));
                    // With no ps_Value the label columns at 0 and 140 still have ink, while both
                    // value columns stay blank.
                    Assert.False(Any(bitmap, 70, i, Ink));
                    Assert.False(Any(bitmap, 210, i, Ink));
                }
            }
        }
    }
}
