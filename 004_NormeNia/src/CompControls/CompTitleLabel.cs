/*
 * A label type that sets title styling in its constructor: the main title font, blue text colour
 * and vertical auto sizing. Dispose releases the components container that InitializeComponent
 * creates.
 */
using System.ComponentModel;
using System.Drawing;
using NormeNia.Util;

namespace NormeNia.CompControls
{
    public class CompTitleLabel : CompLabel
    {
        private IContainer components;

        public CompTitleLabel()
        {
            InitializeComponent();

            // Assign defaults
            Font = GalnorenUIConstants.FontMainTitle;
            ForeColor = GalnorenUIConstants.ColorBlue;
            // Vertical mode lets the height follow the text while the width stays as set.
            AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
        }

        protected override void Dispose(bool disposing)
        {
            // The container is released only when disposing is true; the base Dispose runs in both
            // cases.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }
    }
}
