/*
 * Builds a small window holding two UCKLine rows and one UCLabel grid, prints each row's name and
 * new value on the console whenever AnyPropertyChanged fires, and runs the message loop until the
 * window closes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TrendGraph;

namespace Example
{
    /// <summary>
    /// 示例：承载两条均线设置和统计表
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            Form form = new Form();
            form.Text = "TrendGraph";
            form.ClientSize = new Size(300, 140);
            UCKLine pc_Line1 = new UCKLine("MA5", "Red", 3, 1);
            UCKLine pc_Line2 = new UCKLine("MA10", "0,128,255", 8, 2);
            // The second row is placed 28 pixels below the first and the grid at 60, so the three
            // controls stack down the 140-pixel client area.
            pc_Line2.Location = new Point(0, 28);
            UCLabel pc_Label = new UCLabel();
            pc_Label.Location = new Point(0, 60);
            pc_Label.Size = new Size(296, 78);
            pc_Label.ps_Value = new List<string> { "12", "8", "3", "5", "21", "36%" };
            foreach (UCKLine pc_Line in new UCKLine[] { pc_Line1, pc_Line2 })
            {
                // The label is copied into a local before the handler captures it, so each row
                // prints its own name as read at this point.
                string ps_Name = pc_Line.ps_Label;
                pc_Line.AnyPropertyChanged += (sender, e) => Console.WriteLine(ps_Name + ": " + e.NewValue);
                form.Controls.Add(pc_Line);
            }
            form.Controls.Add(pc_Label);
            Application.Run(form);
        }
    }
}
