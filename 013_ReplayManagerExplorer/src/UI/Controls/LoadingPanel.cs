/*
 * A timer steps the position field once every RotationSpeed milliseconds and repaints. OnPaint
 * then draws each spoke with an opacity set by how far it is from that position, and draws nothing
 * while inactive.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ReplayManagerExplorer.UI.Controls
{
    /// <summary>
    /// "Loading" spinner laid over a list while its data is fetched: spokes drawn around a circle,
    /// one highlighted spoke moving while Active.
    /// </summary>
    public class LoadingPanel : Control
    {
        /// <summary>
        /// Owned by the control and disposed with it; it runs only while Active is true.
        /// </summary>
        private readonly Timer timer;
        /// <summary>
        /// Index of the brightest spoke, always from 0 up to NumberOfSpokes minus 1.
        /// </summary>
        private int position;
        private bool active;

        public LoadingPanel()
        {
            // Double-buffered user painting avoids flicker on each tick, and ResizeRedraw
            // re-centres the spokes when the size changes.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            Color = Color.DarkGray;
            NumberOfSpokes = 12;
            InnerCircleRadius = 8;
            OuterCircleRadius = 10;
            SpokeThickness = 4;
            timer = new Timer();
            timer.Interval = 100;
            // Math.Max keeps the modulo from dividing by zero when NumberOfSpokes is 0.
            timer.Tick += (s, e) => { position = (position + 1) % Math.Max(1, NumberOfSpokes); Invalidate(); };
        }

        public Color Color { get; set; }
        public int NumberOfSpokes { get; set; }
        public int InnerCircleRadius { get; set; }
        public int OuterCircleRadius { get; set; }
        public int SpokeThickness { get; set; }

        /// <summary>
        /// Milliseconds between two steps of the spinner.
        /// </summary>
        public int RotationSpeed
        {
            get { return timer.Interval; }
            // Values below 1 become 1, because a Windows Forms timer interval must be positive.
            set { timer.Interval = Math.Max(1, value); }
        }

        public bool Active
        {
            get { return active; }
            set
            {
                // Starts or stops the timer and repaints, so clearing Active erases the spokes at
                // once.
                active = value;
                timer.Enabled = value;
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!active || NumberOfSpokes <= 0)
            {
                return;
            }
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            PointF center = new PointF(Width / 2f, Height / 2f);
            for (int i = 0; i < NumberOfSpokes; i++)
            {
                double angle = 2 * Math.PI * i / NumberOfSpokes;
                // Spokes behind the moving one fade out.
                int age = (position - i + NumberOfSpokes) % NumberOfSpokes;
                // With 12 spokes and position 3, spoke 3 has age 0 and alpha 255, spoke 2 has age
                // 1 and alpha 239, and spoke 4 has age 11 and alpha 72 (integer division). Alpha
                // never falls below 56.
                int alpha = 255 - (200 * age / NumberOfSpokes);
                using (Pen pen = new Pen(Color.FromArgb(alpha, Color), SpokeThickness))
                {
                    pen.StartCap = LineCap.Round;
                    pen.EndCap = LineCap.Round;
                    // Each spoke runs from InnerCircleRadius out to InnerCircleRadius plus
                    // OuterCircleRadius, so with the defaults it spans 8 to 18 pixels from the
                    // centre.
                    e.Graphics.DrawLine(pen,
                        center.X + (float)(InnerCircleRadius * Math.Cos(angle)), center.Y + (float)(InnerCircleRadius * Math.Sin(angle)),
                        center.X + (float)((InnerCircleRadius + OuterCircleRadius) * Math.Cos(angle)), center.Y + (float)((InnerCircleRadius + OuterCircleRadius) * Math.Sin(angle)));
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                timer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
