using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms; 
using DalvaLor.GUI.LayoutManager;
using DalvaLor.Collections;
using DalvaLor.IO.SerializationUtils;
using DalvaLor.Misc.Utilities;

namespace DalvaLor.GUI.GenericControls.Controls
{
	public class Graph : System.Windows.Forms.Control
	{
		float leftAxisSpace = 0f;
		float bottomAxisSpace = 0f;

		private ArrayList dataX = new ArrayList();
		private ArrayList dataY = new ArrayList();
		private int maxData = 100;

		private static float tickHeight = 5f;
		private static float tickWidth = 5f;

		private static Brush labelBrush = new SolidBrush(Color.Black);
		private static Brush numBrush = labelBrush;

		private int smoothing = 1;
		private double autoX = 0;
		private bool border = true;
		private bool autoScaleX = false;
		private bool autoScaleY = false;


		private double yMax = 10.0;
		private double yMin = 0.0;
		private double xMax = 10.0;
		private double xMin = 0.0;

		private double yTickFrequency = 0;
		private double xTickFrequency = 0;
		private double yNumFrequency = 0;
		private double xNumFrequency = 0;

		private string yLabel = "Y";
		private string xLabel = "X";

		private Pen tickPen = new Pen(Color.Black);
		private Pen axisPen = new Pen(Color.Black);
		private Pen graphPen = new Pen(Color.Black);
		private Pen borderDarkPen = new Pen(Color.Black);
		private Pen borderLightPen = new Pen(Color.Gray);
			
		private bool mouseScale = false;

		public Graph()
		{
			InitializeComponent();
		}


		/// <summary>
		/// Linear map from data x to pixels. With xMin 0, xMax 10, GraphLeft 40 and width 200, the
		/// value 5 maps to 140.
		/// </summary>
		float MapX(double val)
		{
			//bottom out the xdata at 0
			val -= xMin;

			//figure out how far along the xaxis we are right now
			val /= (xMax - xMin);

			//now scale val over the right part of the graph
			val *= GraphWidth;

			//now position it relative to origin
			val += GraphLeft;

			return (float)val;
		}
		
		/// <summary>
		/// Same map as MapX but inverted, because screen y grows downward. yMin lands on
		/// GraphBottom and yMax lands on GraphTop.
		/// </summary>
		float MapY(double val)
		{
			//bottom out the ydata at 0
			val -= yMin;

			//now find out how far along the y axis we are
			val /= (yMax - yMin);

			//now scale over the right part of the graph
			val *= GraphHeight;

			//now position relative to bottom
			val = GraphBottom - val;

			return (float)val;
		}


		/// <summary>
		/// Inverse of MapX, used to turn a mouse position back into a data value.
		/// </summary>
		double IMapX(float val)
		{
			double mapped = val;
			mapped -= GraphLeft;
			mapped /= GraphWidth;
			mapped *= (xMax - xMin);
			mapped += xMin;

			return mapped;
		}
		
		
		/// <summary>
		/// Inverse of MapY.
		/// </summary>
		double IMapY(float val)
		{
			double mapped = val;
			mapped = GraphBottom - mapped;
			mapped /= GraphHeight;
			mapped *= (yMax - yMin);
			mapped += yMin;

			return mapped;
		}


		#region Component Designer generated code
			/// <summary> 
			/// Required method for Designer support - do not modify 
			/// the contents of this method with the code editor.
			/// </summary>
			private void InitializeComponent()
			{
				this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Graph_MouseUp);
				this.DoubleClick += new System.EventHandler(this.Graph_DoubleClick);
				this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Graph_MouseMove);
				this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Graph_MouseDown);

			}
		#endregion



		/// <summary>
		/// Autoscaling overwrites the axis range only for this paint. The saved values are restored
		/// at the end, so the XMin/XMax/YMin/YMax properties keep the user's settings. With no
		/// data, autoscale leaves max below min, so numbers and ticks are skipped.
		/// </summary>
		protected override void OnPaint(PaintEventArgs pe)
		{
			base.OnPaint (pe);

			bool drawXAxis = false;
			bool drawYAxis = false;

			float newX, newY;

			float oldX = float.NaN;
			float oldY = float.NaN;

			int i;

			double oXMax = xMax;
			double oXMin = xMin;
			double oYMax = yMax;
			double oYMin = yMin;

			if (autoScaleX)
			{
				xMax = double.MinValue;
				xMin = double.MaxValue;

				foreach (double datum in dataX)
				{
					if (datum > xMax)
						xMax = datum;
					if (datum < xMin)
						xMin = datum;
				}
			}

			if (autoScaleY)
			{
				yMax = double.MinValue;
				yMin = double.MaxValue;

				foreach (double datum in dataY)
				{
					if (datum > yMax)
						yMax = datum;
					if (datum < yMin)
						yMin = datum;
				}
			}

			// This must follow autoscaling because the margins are sized from the current min and
			// max label strings.
			CalculateAxisSpace(pe);

			//draw the numbers
			if (this.xNumFrequency > 0 && this.xMax > this.xMin && (xMax - xMin)/xNumFrequency < 1000)
			{
				// A label is drawn only if it is more than its own width from the last drawn one,
				// so dense labels thin out instead of overlapping. Starting at MinValue means the
				// first label is always drawn.
				float lastX = float.MinValue;

				for (double num = xMin; num < xMax; num += this.xNumFrequency)
				{
					newX = MapX(num);

					SizeF numSize = pe.Graphics.MeasureString(num.ToString(), this.Font);
					
					if (Math.Abs(newX - lastX) > numSize.Width)
					{
						pe.Graphics.DrawString(num.ToString(), this.Font, numBrush, newX - numSize.Width / 2, GraphBottom + tickHeight);

						//mark it on the axis
						pe.Graphics.DrawLine(tickPen, newX, GraphBottom + tickHeight + 2, newX, GraphBottom + tickHeight);

						lastX = newX;
					}
				}

				drawXAxis = true;
			}

			if (this.yNumFrequency > 0 && this.yMax > this.yMin && (yMax - yMin)/yNumFrequency < 1000)
			{
				float lastY = float.MinValue;

				for (double num = yMin; num < yMax; num += this.yNumFrequency)
				{
					newY = MapY(num);

					SizeF numSize = pe.Graphics.MeasureString(num.ToString(), this.Font);
					
					if (Math.Abs(newY - lastY) > numSize.Height)
					{

						pe.Graphics.DrawString(num.ToString(), this.Font, numBrush, GraphLeft - tickWidth - numSize.Width, newY - numSize.Height / 2);

						//mark it on the axis
						pe.Graphics.DrawLine(tickPen, GraphLeft - tickWidth - 2, newY, GraphLeft - tickWidth, newY);

						lastY = newY;
					}
				}

				drawYAxis = true;
			}

			#region draw tick marks on xaxis
			if (this.xTickFrequency > 0 && this.xMax > this.xMin && (xMax - xMin)/xTickFrequency < 1000)
			{
				for (double num = xMin; num < xMax; num += this.xTickFrequency)
				{
					newX = MapX(num);

					pe.Graphics.DrawLine(tickPen, newX, GraphBottom, newX, GraphBottom + tickHeight);
				}

				drawXAxis = true;
			}
			#endregion

			#region draw tick marks on yaxis
			//draw tick marks
			if (this.yTickFrequency > 0 && this.yMax > this.yMin && (yMax - yMin)/yTickFrequency < 1000)
			{
				for (double num = yMin; num < yMax; num += this.yTickFrequency)
				{
					newY = MapY(num);

					pe.Graphics.DrawLine(tickPen, GraphLeft, newY, GraphLeft - tickWidth, newY);
				}
				drawYAxis = true;
			}
			#endregion

			#region draw x axis
			if (drawXAxis)
				//draw the axis
				pe.Graphics.DrawLine(axisPen, GraphLeft, GraphBottom, GraphRight, GraphBottom);
			#endregion

			#region draw y axis

			if (drawYAxis)
				//draw the axis
				pe.Graphics.DrawLine(axisPen, GraphLeft, GraphBottom, GraphLeft, GraphTop);

			#endregion

			//smoothing
			double tmp = 0;//temporary value for smoothing
			int points = 0;//points in tmp val

			// Smoothing is a moving average over the last `smoothing` raw y values. stx is a ring
			// buffer holding them and tmp is their running sum. Smoothing must be at least 1,
			// since it sizes the buffer and wraps pos. With smoothing 3 and values 2,4,6,8, the
			// plotted averages are 2,3,4,6.
			double[] stx = new double[smoothing];//saved points so we can remove the oldest
			int pos = 0;//next position of closest point

			if (yMax != yMin && xMax != xMin)
			{
				//actually drawing part
				for (i = 0; i < dataX.Count; i++)
				{
					//transform to graph coord space
					newX = MapX((double)dataX[i]);
					newY = (float)(double)dataY[i];

					//do smoothing
					tmp += newY;//make sure we insert point before we draw,
							//otherwise we would crap out if there weren't enough points to draw

					//drop off an unnecasary point
					if (points == smoothing)
						tmp -= stx[pos];
					else points++;

					//save point
					stx[pos] = newY;
					if (++pos == smoothing) 
						pos = 0;

					// Averaging happens in data space before mapping, so the y range check uses
					// smoothed values.
					newY = (float)MapY(tmp / points);
					
					// Clamping keeps out-of-range points on the plot edge instead of drawing over
					// the axis margins.
					newX = (float)Math.Min(newX, GraphRight);
					newX = (float)Math.Max(newX, GraphLeft);
					newY = (float)Math.Min(newY, GraphBottom);
					newY = (float)Math.Max(newY, GraphTop);

					// The first point has no predecessor, so it is drawn as a zero-length line to
					// itself.
					if (float.IsNaN(oldX))
					{
						oldX = newX;
						oldY = newY;
					}

					pe.Graphics.DrawLine(graphPen, oldX, oldY, newX, newY);

					oldX = newX;
					oldY = newY;

				}
			}

			//draw a border
			if (this.border)
			{
				// Dark top and left with light bottom and right gives a sunken look. The -1 is
				// needed because Width and Height are one past the last pixel.
				pe.Graphics.DrawLine(borderDarkPen, 0, 0, Width - 1, 0);
				pe.Graphics.DrawLine(borderDarkPen, 0, 0, 0, Height - 1);

				pe.Graphics.DrawLine(borderLightPen, Width - 1, Height - 1, 0, Height - 1);
				pe.Graphics.DrawLine(borderLightPen, Width - 1, Height - 1, Width - 1, 0);
			}

			this.shownXMin = xMin;
			this.shownXMax = xMax;
			this.shownYMin = yMin;
			this.shownYMax = yMax;

			this.xMax = oXMax;
			this.xMin = oXMin;
			this.yMax = oYMax;
			this.yMin = oYMin;

		}

		private void CalculateAxisSpace(PaintEventArgs pe)
		{
			this.leftAxisSpace = 0f;
			this.bottomAxisSpace = 0f;

			if (this.xTickFrequency != 0)
			{
				this.bottomAxisSpace += tickHeight + 2;
			}

			if (this.yTickFrequency != 0)
			{
				this.leftAxisSpace += tickWidth + 2;
			}

			// The widest of the min and max labels decides how far the plot starts from the left.
			// Only label height matters for the bottom margin.
			SizeF so = pe.Graphics.MeasureString(this.xMax.ToString(), this.Font);
			SizeF s = pe.Graphics.MeasureString(this.xMin.ToString(), this.Font);
			so.Width = Math.Max(so.Width, s.Width);

			if (this.xNumFrequency > 0 && this.xMax > this.xMin)
			{
				this.bottomAxisSpace += so.Height + 2;
			}

			so = pe.Graphics.MeasureString(this.yMax.ToString(), this.Font);
			s = pe.Graphics.MeasureString(this.yMin.ToString(), this.Font);
			so.Width = Math.Max(so.Width, s.Width);

			if (this.yNumFrequency > 0 && this.yMax > this.yMin)
			{
				this.leftAxisSpace += so.Width + 4;
			}

		}


		/// <summary>
		/// Supplies an implicit x of 0, 1, 2, … from autoX. Clear resets that count.
		/// </summary>
		public void AddDatum(double datum)
		{
			AddDatum(autoX, datum);
			autoX++;
		}

		public void AddDatum(double x, double y)
		{

			dataX.Add(x);
			dataY.Add(y);


			// A maxData of 0 means unbounded. Otherwise the oldest point is dropped from both
			// lists, so they stay the same length and indices still pair x with y.
			if (this.maxData != 0)
				if (dataX.Count > maxData)
				{
					dataX.RemoveAt(0);
					dataY.RemoveAt(0);
				}
			
			Invalidate();

		}


		[DefaultValue(false)]
		public bool AutoScaleX
		{
			get{return this.autoScaleX;}
			set{this.autoScaleX = value;}		
		}
		
		[DefaultValue(false)]
		public bool AutoScaleY
		{
			get{return this.autoScaleY;}
			set{this.autoScaleY = value;}		
		}

		[DefaultValue("Y")]
		public string YLabel
		{
			get{return this.yLabel;}
			set{this.yLabel = value;}
		}

		[DefaultValue("X")]
		public string XLabel
		{
			get{return this.xLabel;}
			set{this.xLabel = value;}
		}

		

		[DefaultValue(0.0)]
		public double YTickFrequency
		{
			get { return yTickFrequency;}
			set { yTickFrequency = value;}
		}
		[DefaultValue(0.0)]
		public double XTickFrequency
		{
			get { return xTickFrequency;}
			set { xTickFrequency = value;}
		}

		[DefaultValue(0.0)]
		public double YNumFrequency
		{
			get { return yNumFrequency;}
			set { yNumFrequency = value;}
		}

		[DefaultValue(0.0)]
		public double XNumFrequency
		{
			get { return xNumFrequency;}
			set { xNumFrequency = value;}
		}



		[DefaultValue(0)]
		public double YMin
		{
			get { return this.yMin;}
			set { this.yMin = value;}
		}

		[DefaultValue(10)]
		public double YMax
		{
			get { return this.yMax;}
			set { this.yMax = value;}
		}

		[DefaultValue(0)]
		public double XMin
		{
			get { return this.xMin;}
			set { this.xMin = value;}
		}

		[DefaultValue(10)]
		public double XMax
		{
			get { return this.xMax;}
			set { this.xMax = value;}
		}

		[DefaultValue(true)]
		public int MaxData
		{
			get { return this.maxData;}
			set { this.maxData = value;}
		}

		[DefaultValue(true)]
		public bool Border
		{
			get { return this.border;}
			set { this.border = value;}
		}
		
		[DefaultValue(1)]
		public int Smoothing
		{
			get { return this.smoothing;}
			set { this.smoothing = value;}
		}

		/// <summary>
		/// No repaint is requested here; the old plot stays until the next invalidate.
		/// </summary>
		public void Clear()
		{
			this.dataX.Clear();
			this.dataY.Clear();
			this.autoX = 0;
		}

		public float LeftAxisSpace
		{
			get{ return this.leftAxisSpace;}
			set{ this.leftAxisSpace = value;}
		}

		public float BottomAxisSpace
		{
		get{ return this.bottomAxisSpace;}
		set{ this.bottomAxisSpace = value;}
		}

		/// <summary>
		/// The plot runs to the top and right edges of the control. Only the left and bottom get
		/// margins.
		/// </summary>
		public float GraphTop
		{
			get{ return 0;}
		}

		public float GraphWidth
		{
			get{return (this.GraphRight - this.GraphLeft);}
		}

		public float GraphHeight
		{
			get{return (this.GraphBottom - this.GraphTop);}
		}

		public float GraphBottom
		{
			get{return this.Height - this.bottomAxisSpace;}
		}


		public float GraphLeft
		{
			get{return this.leftAxisSpace;}
		}


		public float GraphRight
		{
			get { return this.Width;}
		}


		private void Graph_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				this.mouseScale = true;
				// Dragging edits a fixed range, so autoscale is turned off or the next paint would
				// replace the drag result. The drag starts from the range on screen, which
				// autoscale set for the last paint.
				if (autoScaleX)
				{
					this.xMin = shownXMin;
					this.xMax = shownXMax;
				}
				if (autoScaleY)
				{
					this.yMin = shownYMin;
					this.yMax = shownYMax;
				}
				this.AutoScaleX = AutoScaleY = false;
				this.Capture = true;
				this.mappingPointX = this.IMapX(e.X);
				this.mappingPointY = this.IMapY(e.Y);
			}

		}

		private void Graph_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				this.Capture = false;
				this.mouseScale = false;
			}
			else if (e.Button == MouseButtons.Right)
			{
				// Right-click toggles smoothing between 1 and 7. Any other value v becomes 8 - v,
				// but never less than 1, which paint needs.
				this.smoothing = Math.Max(1, 8 - this.smoothing);

				Invalidate();
			}

		}

		double mappingPointX = 0, mappingPointY = 0;
		double shownXMin = 0, shownXMax = 0, shownYMin = 0, shownYMax = 0;
		private void Graph_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (this.mouseScale)
			{
				// Solves for the max that keeps the value grabbed at mouse-down under the cursor,
				// with the min held fixed. For x: xMin 0, grabbed 5, width 200, cursor 100 right
				// of GraphLeft gives xMax = 5*200/100 = 10. Y is negated because screen y grows
				// downward.
				this.yMax = -(this.mappingPointY - this.yMin) * GraphHeight / (e.Y - this.GraphBottom) + yMin;

				this.xMax = (this.mappingPointX - this.xMin) * GraphWidth / (e.X - this.GraphLeft) + xMin;


				// The range must stay positive, or MapX/MapY would divide by zero or flip the
				// plot.
				if (this.xMax <= this.xMin)
					this.xMax = this.xMin + 1;

				if (this.yMax <= this.yMin)
					this.yMax = this.yMin + 1;

				Invalidate();
			}
		}

		

		private void Graph_DoubleClick(object sender, System.EventArgs e)
		{
			// Double-click is the way back to fitting the range to the data after a drag.
			this.AutoScaleX = this.AutoScaleY = true;
			Invalidate();
		}
	}



	public class ControlFactory
	{
		/// <summary>
		/// an instance of the factory creating classes, should that the default factory or an overridden one
		/// </summary>
		public static IControlFactory	Instance		{get{return instance;}set{instance = value;}}

		/// <summary>
		/// the isntance of the IControlFactory, defaulting to the standard control factory
		/// </summary>
		public static IControlFactory instance = new StandardControlFactory();

	}




	/// <summary>
	/// Creates standard controls. This should change the properties around in this class to provide uniform controls, incase the base .NET classes change
	/// </summary>
	public class StandardControlFactory : IControlFactory
	{
		/// <summary>
		/// creates a standard edit button
		/// </summary>
		/// <returns></returns>
		public Button MakeEditButton()
		{
			Button button = new Button();
			button.Text = "Edit...";
			button.Size = new Size(76, 20);

			return button;
		}
		/// <summary>
		/// creates a standard recurse button
		/// </summary>
		/// <returns></returns>
		public Button MakeRecurseButton()
		{
			Button button = new Button();
			button.Text = ">>";
			button.Size = new Size(76, 20);

			return button;
		}

		/// <summary>
		/// creates a standard save button
		/// </summary>
		/// <returns></returns>
		public Button MakeSaveButton()
		{
			return null;
		}

		/// <summary>
		/// creates a standard load button
		/// </summary>
		/// <returns></returns>
		public Button MakeLoadButton()
		{
			return null;
		}
	}


}
