using System;

namespace DalvaLor.GUI.ColourControls
{
    partial class ColourCircle
    {
        private void InitializeComponent()
        {
            this.Name = "ColourCircle";
            this.Load += new System.EventHandler(this.ColourCircle_Load);
            this.SizeChanged += new System.EventHandler(this.ColourCircle_SizeChanged);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ColourCircle_MouseUp);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ColourCircle_MouseMove);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ColourCircle_MouseDown);
        }
    }
}
