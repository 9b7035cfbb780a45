/*
 * Shows a fractional number on a spin control whose integer Value serves only as a step counter.
 * Setting DoubleValue parks Value at int.MaxValue / 2. OnValueChanged compares each later Value
 * with oldValue to raise UpBtnClick or DownBtnClick. When CustomSwitch is on, it also scales the
 * integer difference by multiple into doubleValue. OnPaintText draws doubleValue in place of the
 * integer, and the inherited range, value, step and edit-mode properties get private setters so
 * only this class changes them.
 */
using System;

namespace IxtaDor.ToolBox.RingtoneMaker
{
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using WUL.Forms;

	[ToolboxItem(true)]
	[ToolboxBitmap(typeof(NumericUpDown))]
	public class DoubleSpinEdit : WUL.Ctrls.GSpinEdit
	{
	    /// <summary>
	    /// The number that is displayed and reported; the integer Value never holds it.
	    /// </summary>
	    private double doubleValue = 0;
	    private double doubleInCrement = 0.1;
	    /// <summary>
	    /// Count of fractional steps per integer unit, so 10 for the default step of 0.1.
	    /// DoubleIncrement recomputes it from Increment.
	    /// </summary>
	    private int multiple = (int)(1 / 0.1);
	    /// <summary>
	    /// Integer Value as of the previous change, used to tell an up step from a down step.
	    /// </summary>
	    private int oldValue = 0;

	    private bool customSwitch = false;

	    public DoubleSpinEdit()
		{
			// A range of 0 to int.MaxValue leaves room on both sides of the parking point
			// int.MaxValue / 2.
			Maximum = int.MaxValue;
			Minimum = 0;
			EditMode = false;
		}

	    [Browsable(true), Description("每次递增的浮点数值"), DefaultValue(0.1d)]
	    public double DoubleIncrement
	    {
	        get
	        {
	            return doubleInCrement;
	        }
	        set
	        {
	            // A zero step is ignored, keeping the previous step and multiple.
	            if (value == 0) return;

	            doubleInCrement = value;

                // Truncates toward zero: with Increment 1 and a step of 0.1 this gives 10, and
                // with a step of 0.3 it gives 3.
                multiple = (int)(Increment / doubleInCrement);
	        }
	    }

	    public event EventHandler UpBtnClick;

	    public event EventHandler DownBtnClick;

	    [Browsable(true), Description("浮点数值"), DefaultValue(0d)]
	    public double DoubleValue
	    {
	        get
	        {
	            return doubleValue;
	        }
	        set
	        {
	            doubleValue = value;
	            // If assigning Value raises OnValueChanged, Value already equals oldValue, so no
	            // event fires and doubleValue stays as set.
	            oldValue = int.MaxValue / 2;
                Value = oldValue;
	            Invalidate();
	        }
	    }

		protected override void OnValueChanged(object sender, EventArgs e)
		{
            // The events fire whether or not CustomSwitch is on.
            if (Value > oldValue)
            {
                var handler = UpBtnClick;
                if (handler != null) handler(this, e);
            }
            else if (Value < oldValue)
            {
                var handler = DownBtnClick;
                if (handler != null) handler(this, e);
            }


		    if (customSwitch)
		    {
		        // A down step at exactly zero leaves doubleValue unchanged. The early return also
		        // skips updating oldValue and calling the base handler.
		        if (doubleValue == 0 && Value < oldValue)
		        {
                    return;
                }
			    if (oldValue != Value)
			    {
			        // Adds the integer difference divided by multiple. For example, with
			        // doubleValue 2.5, multiple 10 and Value up by 1, (25 + 1) / 10 gives 2.6.
			        doubleValue = (doubleValue*multiple + (Value - oldValue))/multiple;
			    }
		    }

		    oldValue = Value;

		    base.OnValueChanged(sender, e);
		}

	    protected override void OnPaintText(SkinPaintEventArgs e)
	    {
	        // Measures the same default ToString text that it draws, so the alignment math matches
	        // what is drawn.
	        Size textSize = TextRenderer.MeasureText(doubleValue.ToString(), Font);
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
                // Draws through e.WinGraphics when no GDI+ Graphics is supplied.
                if (e.Graphics != null)
                {
                    e.Graphics.DrawString(doubleValue.ToString(), this.Font, brush, location);
                }
                else
                {
                    e.WinGraphics.DrawString(doubleValue.ToString(), this.Font, location, this.ForeColor);
                }
            }
	    }

		/// <summary>
		/// Hidden from the designer and IntelliSense, and settable only inside this class.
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

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new int Increment
		{
			get
			{
				return base.Increment;
			}
			private set
			{
				base.Increment = value;
			}
		}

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
        /// Read-only: returns doubleValue as text, not the base control's integer text.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new string Text
        {
            get
            {
                return doubleValue.ToString();
            }
        }
	}
}
