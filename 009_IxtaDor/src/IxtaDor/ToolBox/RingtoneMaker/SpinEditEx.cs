/*
 * Shows an integer RealValue on a spin control whose own Value is kept only as a step counter. The
 * constructor parks Value at int.MaxValue / 2 so there is room to step both ways. OnValueChanged
 * compares each new Value with oldValue to raise UpBtnClick or DownBtnClick. When CustomSwitch is
 * on, it also moves RealValue by Increment. OnPaintText draws RealValue instead of Value, and the
 * range, value and edit-mode setters are private so only this class changes them.
 */
using System;

namespace IxtaDor.ToolBox.RingtoneMaker
{
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using WUL.Forms;

	[ToolboxItem(true)]
	[ToolboxBitmap(typeof(System.Windows.Forms.NumericUpDown))]
	public class SpinEditEx : WUL.Ctrls.GSpinEdit
	{
        /// <summary>
        /// The number that is displayed. It changes only through RealValue or through spin steps
        /// while CustomSwitch is on.
        /// </summary>
        private int realValue = 0;

	    private bool customSwitch = false;

	    /// <summary>
	    /// Value as of the previous change, used to tell the direction of a step.
	    /// </summary>
	    private int oldValue = 0;

		public SpinEditEx()
		{
            Minimum = 0;
            Maximum = int.MaxValue;
            EditMode = false;
            // Sets oldValue and Value to the same midpoint, so the first real step is measured
            // from there.
            Value = oldValue = int.MaxValue /2;
		}

		public event EventHandler UpBtnClick;

		public event EventHandler DownBtnClick;

	    public int RealValue
	    {
            get
            {
                return realValue;
            }
	        // Each assignment repaints, so an external change shows at once.
	        set
	        {
                realValue = value;
                Invalidate();
	        }
	    }

		protected override void OnValueChanged(object sender, EventArgs e)
		{
            if (Value > oldValue)
		    {
		        if (customSwitch)
		        {
                    // Moves by one Increment per change event, whatever the size of the jump in
                    // Value. With Increment 5 and RealValue 20, an up step gives 25.
                    RealValue += Increment;
                }

                var handler = UpBtnClick;
                if (handler != null) handler(this, e);
            }
            else if (Value < oldValue)
		    {
			    if (customSwitch)
			    {
			        RealValue -= Increment;
			    }

                var handler = DownBtnClick;
                if (handler != null) handler(this, e);
            }

		    // Recorded even when CustomSwitch is off, so the next comparison starts from the
		    // current Value.
		    oldValue = Value;

		    base.OnValueChanged(sender, e);
		}

	    protected override void OnPaintText(SkinPaintEventArgs e)
	    {
	        // Uses the same default ToString text for measuring and for drawing, so the centered
	        // and right-aligned positions match.
	        Size textSize = TextRenderer.MeasureText(realValue.ToString(), Font);
	        Point location = new Point(e.ClipRectangle.X, e.ClipRectangle.Y);
	        switch (TextAlign)
	        {
	            case HorizontalAlignment.Left:
                    location = new Point(Padding.Left, (Height - textSize.Height) / 2);
	                break;
	            case HorizontalAlignment.Center:
                    location = new Point(Padding.Left + (ClientRectangle.Width - textSize.Width) / 2, (Height - textSize.Height) / 2);
	                break;
	            case HorizontalAlignment.Right:
                    location = new Point(ClientRectangle.Width - textSize.Width - Padding.Right, (Height - textSize.Height) / 2);
	                break;
	        }
            using (Brush brush = new SolidBrush(ForeColor))
            {
                // Falls back to e.WinGraphics when the event carries no GDI+ Graphics.
                if (e.Graphics != null)
                {
                    e.Graphics.DrawString(realValue.ToString(), this.Font, brush, location);
                }
                else
                {
                    e.WinGraphics.DrawString(realValue.ToString(), this.Font, location, this.ForeColor);
                }
            }
	    }

        /// <summary>
        /// Controls only whether steps change RealValue. UpBtnClick and DownBtnClick fire either
        /// way.
        /// </summary>
        public bool CustomSwitch
        {
            get
            {
                return customSwitch;
            }
            set
            {
                customSwitch = value;
                Invalidate();
            }
        }

		/// <summary>
		/// Hidden from the designer and IntelliSense, and settable only inside this class, so the
		/// range and parking point stay as the constructor set them.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new bool EditMode
		{
			get
			{
				return base.EditMode;
			}

			private set
			{
				base.EditMode = value;
			}
		}

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new int Maximum
		{
			get
			{
				return base.Maximum;
			}
			private set
			{
				base.Maximum = value;
			}
		}

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new int Minimum
		{
			get
			{
				return base.Minimum;
			}
			private set
			{
				base.Minimum = value;
			}
		}

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new int Value
		{
			get
			{
				return base.Value;
			}
			private set
			{
				base.Value = value;
			}
		}
	}
}
