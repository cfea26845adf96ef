using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Pololu
{
    /// <summary>
    /// Opens Form1 as Program does, with the device stand-in fed from a signal file the test
    /// writes, and drives it as a user would.
    /// </summary>
    static class Harness
    {
        const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;

        static Harness()
        {
            // An exception in a handler fails the test instead of waiting in an error dialog.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.ThrowException);
        }

        /// <summary>Points the device stand-in at a new signal file of these readings, A then B.</summary>
        public static void Signal(params int[] readings)
        {
            var lines = new StringBuilder();
            for (int i = 0; i < readings.Length; i += 2)
                lines.AppendLine(readings[i] + " " + readings[i + 1]);
            string path = Path.GetTempFileName();
            File.WriteAllText(path, lines.ToString());
            Environment.SetEnvironmentVariable("SCOPE_SIGNAL", path);
        }

        public static Form1 Open(params int[] readings)
        {
            Signal(readings);
            var form = new Form1();
            form.Show();
            Application.DoEvents();
            return form;
        }

        public static T Get<T>(object o, string field)
        {
            return (T)o.GetType().GetField(field, Hidden).GetValue(o);
        }

        public static object Call(Type type, object o, string method, params object[] args)
        {
            try
            {
                return type.GetMethod(method, Hidden).Invoke(o, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        public static T Find<T>(Control form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true)[0];
        }

        public static Sloscope Device(Form1 form)
        {
            return Get<Sloscope>(form, "sloscope");
        }

        public static RawData Data(Form1 form)
        {
            return Get<RawData>(form, "data");
        }

        public static void Click(Form1 form, string button)
        {
            Find<Button>(form, button).PerformClick();
        }

        /// <summary>A mouse event as the control raises it for the user, with its handlers.</summary>
        public static void Mouse(Control control, string what, int x, int y, MouseButtons button = MouseButtons.Left)
        {
            Call(typeof(Control), control, "OnMouse" + what, new MouseEventArgs(button, 1, x, y, 0));
        }

        /// <summary>Lets the window run, its timer ticking, until the condition holds.</summary>
        public static void RunUntil(Func<bool> done, int timeoutMS = 5000)
        {
            var watch = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(watch.ElapsedMilliseconds < timeoutMS, "timed out");
                Application.DoEvents();
                Thread.Sleep(5);
            }
        }

        public class Dialog
        {
            public string Message;
        }

        /// <summary>
        /// Answers the dialog the program opens within five seconds: fill acts on it as the user
        /// does, then the button is pressed.
        /// </summary>
        public static Dialog Answer(string button, Action<Form> fill = null)
        {
            var dialog = new Dialog();
            var timer = new System.Windows.Forms.Timer { Interval = 20 };
            var watch = Stopwatch.StartNew();
            timer.Tick += delegate
            {
                Form open = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
                if (open == null && watch.ElapsedMilliseconds < 5000)
                    return;
                timer.Dispose();
                if (open == null)
                    return;
                FieldInfo text = open.GetType().GetField("msgbox_text", Hidden);
                if (text != null)
                    dialog.Message = (string)text.GetValue(open);
                if (fill != null)
                    fill(open);
                All<Button>(open).First(b => b.Text.Replace("&", "") == button).PerformClick();
            };
            timer.Start();
            return dialog;
        }

        public static T[] All<T>(Control parent) where T : Control
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All<Control>(c))).OfType<T>().ToArray();
        }

        /// <summary>What the panel shows now, as a bitmap.</summary>
        public static Bitmap Snapshot(CustomPanel panel)
        {
            var image = new Bitmap(panel.ClientSize.Width, panel.ClientSize.Height);
            using (Graphics g = Graphics.FromImage(image))
                panel.BG.Render(g);
            return image;
        }

        /// <summary>Counts the pixels that match in the rows from top to bottom.</summary>
        public static int Count(Bitmap image, Func<Color, bool> match, int top = 0, int bottom = int.MaxValue)
        {
            BitmapData bits = image.LockBits(new Rectangle(Point.Empty, image.Size), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            var pixels = new int[image.Width * image.Height];
            Marshal.Copy(bits.Scan0, pixels, 0, pixels.Length);
            image.UnlockBits(bits);
            int count = 0;
            for (int y = Math.Max(top, 0); y < Math.Min(bottom, image.Height); y++)
                for (int x = 0; x < image.Width; x++)
                    if (match(Color.FromArgb(pixels[y * image.Width + x])))
                        count++;
            return count;
        }

        public static Func<Color, bool> Exactly(Color color)
        {
            return c => Math.Abs(c.R - color.R) <= 3 && Math.Abs(c.G - color.G) <= 3 && Math.Abs(c.B - color.B) <= 3;
        }

        /// <summary>The colour at any strength over black, as a thin antialiased line leaves it.</summary>
        public static Func<Color, bool> Shade(Color color)
        {
            return c =>
            {
                double k = Math.Max(c.R, Math.Max(c.G, c.B)) / 255.0;
                return k > 0.3 && Math.Abs(c.R - color.R * k) <= 10 && Math.Abs(c.G - color.G * k) <= 10 && Math.Abs(c.B - color.B * k) <= 10;
            };
        }
    }
}
