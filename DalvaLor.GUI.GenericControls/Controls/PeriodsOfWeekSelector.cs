/*
 * Lets a user mark periods of a week on a grid of seven day columns and periodsPerDay rows, and
 * exposes the marked periods as a collection. periodStates holds one flag per day and period, with
 * day 0 as Monday. SetPeriod writes these flags from code. A mouse drag also writes them:
 * MouseDown records the pressed cell, MouseMove tracks the cell under the pointer and repaints,
 * and MouseUp sets every cell in the dragged rectangle. Enumerating the control walks periodStates
 * and yields a Period for each unbroken run of set flags within one day, built from dates made by
 * ExampleDate.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
namespace DalvaLor.GUI.GenericControls.Controls
{
	/// <summary>
	/// Summary description for PeriodsOfWeekSelector.
	/// </summary>
	public partial class PeriodsOfWeekSelector : System.Windows.Forms.UserControl, IEnumerable
	{
		/// <summary>
		/// With 48 periods each covers 30 minutes; the constructor sizes periodStates from this
		/// value.
		/// </summary>
		private int periodsPerDay = 48;
		/// <summary>
		/// Encapsulate info neatly...
		/// </summary>
		public class Period
		{
			private System.DateTime start;
			private System.DateTime end;
			public Period (DateTime iStart, DateTime iEnd)
			{
				start = iStart;
				end = iEnd;
			}
			public System.DayOfWeek Day
			{
				get
				{
					return start.DayOfWeek;
				}
			}
			public int StartHour
			{
				get
				{
					return start.Hour;
				}
			}
			public int StartMin
			{
				get
				{
					return start.Minute;
				}
			}
			/// <summary>
			/// A run ending at the last period gets end = ExampleDate(day, periodsPerDay), which
			/// adds 24 hours and lands on the next date; this reports that as hour 24 (and EndMin
			/// as 0) instead of midnight of the following day.
			/// </summary>
			public int EndHour
			{
				get
				{
					if (end.Date != start.Date)
						return 24;
					else
						return end.Hour;
				}
			}
			public int EndMin
			{
				get
				{
					if (end.Date != start.Date)
						return 0;
					else
						return end.Minute;
				}
			}
		}
		/// <summary>
		/// Yields one Period per maximal run of set cells, and runs never cross midnight, so a run
		/// through Monday's last period and Tuesday's first gives two Periods; curEnd is the
		/// exclusive end of the last run and is where the next search begins.
		/// </summary>
		public class PeriodEnum : IEnumerator
		{
			PeriodsOfWeekSelector pows;
			Period current;
			int curDay;
			int curStart;
			int curEnd;
			public PeriodEnum (PeriodsOfWeekSelector iPows)
			{
				pows = iPows;
				Reset();
			}
			public object Current
			{
				get
				{
					return current;
				}
			}
			public bool MoveNext()
			{
				// After Reset curEnd is 0, so the first call starts at Monday period 0 and the -1
				// set by Reset is never read.
				curStart = curEnd;
				// A run that ended at the last period leaves curEnd at periodsPerDay, which is not
				// a valid index, so the search moves to period 0 of the next day.
				if (curStart == pows.periodsPerDay)
				{
					curStart = 0;
					curDay++;
				}
				// Skip unset cells, wrapping to the next day; curDay reaching 7 means no set cells
				// remain.
				while (curDay < 7 && !pows.periodStates[curDay, curStart])
				{
					curStart++;
					if (curStart == pows.periodsPerDay)
					{
						curStart = 0;
						curDay++;
					}
				}
				if (curDay < 7)
				{
					// Extend while cells stay set, stopping at the day's end; with periods 18, 19
					// and 20 set this gives curStart 18 and curEnd 21, i.e. 09:00 to 10:30.
					curEnd = curStart + 1;
					while (curEnd < pows.periodsPerDay && pows.periodStates[curDay, curEnd])
						curEnd++;
					System.DateTime start = pows.ExampleDate(curDay, curStart);
					System.DateTime end = pows.ExampleDate(curDay, curEnd);
					current = new Period(start, end);
					return true;
				}
				else
					return false;
			}
			public void Reset()
			{
				curDay = 0;
				curStart = -1;
				curEnd = 0;
			}
		}
		/// <summary>
		/// Found by enumerating every run, so the result is the number of runs, not of set cells.
		/// </summary>
		public int Count
		{
			get
			{
				int count = 0;
				foreach (Period period in this)
				{
					DayOfWeek day = period.Day;
					count++;
				}
				return count;
			}
		}
		public System.Collections.IEnumerator GetEnumerator ()
		{
			return new PeriodEnum (this);
		}
		/// <summary>
		/// Both ends are rounded down to a period and the end is exclusive: 9:15 to 10:00 gives
		/// periods 18 to 20, so 18 and 19 (9:00 to 10:00) change. An end of 24:00 gives
		/// periodsPerDay, which the loop bound keeps inside the array.
		/// </summary>
		public  void SetPeriod (DayOfWeek dow, int startHour, int startMinute, int endHour, int endMinute, bool setTo)
		{
			int day = GetDay(dow);
			int startPeriod = PeriodContaining(startHour, startMinute);
			int endPeriod = PeriodContaining(endHour, endMinute);
			for (int i = startPeriod; i < endPeriod && i < periodsPerDay; i++)
				periodStates[day, i] = setTo;
		}
		/// <summary>
		/// Truncates: period 19 of 48 gives 19/48*24 = 9.5, so 9.
		/// </summary>
		public int Hour (int period)
		{
			return (int) ((double) period / (double) periodsPerDay * 24.0);
		}
		/// <summary>
		/// Adds the period as a fraction of a day to midnight, so period 19 reaches 09:30 and gives
		/// 30; period periodsPerDay reaches the next midnight and gives 0.
		/// </summary>
		public int Minute (int period)
		{
			DateTime iTime = new DateTime(2000, 1, 1, 0, 0, 0);
			iTime = iTime.AddDays((double) period / (double) periodsPerDay);
			return iTime.Minute;
		}
		/// <summary>
		/// Rounds down: 9:45 is 585 minutes, times 48/1440 gives 19.5, so period 19.
		/// </summary>
		public int PeriodContaining(int hour, int minute)
		{
			double minPerDay = 24.0 * 60.0;
			double periodPerMin = ((double) periodsPerDay) / minPerDay;
			double minute24Hrs = hour * 60 + minute;
			double period = minute24Hrs * periodPerMin;
			return (int) period;
		}
		/// <summary>
		/// (0 + 1) % 7 = 1 is DayOfWeek.Monday, and day 6 wraps to Sunday (0); GetDay is the
		/// inverse.
		/// </summary>
		public DayOfWeek GetDayOfWeek(int day)
		{
			int numDay = (day + 1) % 7;
			return (DayOfWeek) numDay;
		}
		/// <summary>
		/// Sunday (0) maps to (0 + 6) % 7 = 6 and Monday (1) maps to 0.
		/// </summary>
		public int GetDay(DayOfWeek dowDay)
		{
			// Goal: Convert from dow (Sun, Mon...) to UMTWRFS which we're using...
			return ((int) dowDay + 6) % 7;
		}
		/// <summary>
		/// Compares upper-cased DayOfWeek names, so "monday" matches but "Mon" throws.
		/// </summary>
		public static DayOfWeek GetDayOfWeek(string name)
		{
			for (int dow = 0; dow < 7; dow ++)
			{
				DayOfWeek dowDay = (DayOfWeek) dow;
				if (dowDay.ToString().ToUpper() == name.ToUpper())
					return dowDay;
			}
			throw new ApplicationException("Unrecognised day: " + name.ToString());
		}
		/// <summary>
		/// Steps forward from 1 January 2000 to the first date with the wanted weekday, then adds
		/// the period's hours and minutes.
		/// </summary>
		public System.DateTime ExampleDate(int day, int period)
		{
			// Date out this iterator knows about...
			System.DateTime iDate = new DateTime(2000, 1, 1, 0, 0, 0);
			System.DayOfWeek reqDay = GetDayOfWeek(day);
			while (iDate.DayOfWeek != reqDay)
				iDate = iDate.AddDays(1);
			iDate = iDate.AddHours(Hour(period));
			iDate = iDate.AddMinutes(Minute(period));
			return iDate;
		}
		/// <summary>
		/// Read by the Map methods and OnPaint: the grid area, one cell's size, the shaded weekend
		/// area and where the time readout is drawn.
		/// </summary>
		private Rectangle cellsRect = new Rectangle();
		private Rectangle weekendRect = new Rectangle();
		private Rectangle curTimeRect = new Rectangle();
		private SizeF cellSize = new Size();
		private Pen leftGridPen = new Pen(Color.FromArgb(198, 198, 198));
		private Pen bottomGridPen = new Pen(Color.FromArgb(239, 239, 239));
		private Brush bgBrush = new SolidBrush(Color.White);
		private Brush selectedBrush = new SolidBrush(Color.FromArgb(49, 154, 206));
		private Brush unselectedBrush = new SolidBrush(Color.White);
		/// <summary>
		/// Alpha 20 makes the weekend overlay a light tint over the cells.
		/// </summary>
		Brush weekendBrush = new SolidBrush(Color.FromArgb(20, 0, 0, 0));
		private bool[,] periodStates;
		private int periodsPerLabel = 2;
		private int periodsPerSideTick = 2;
		/// <summary>
		/// Monday first, matching GetDay.
		/// </summary>
		public string[] dayLabels = new string[] {"M", "T", "W", "T", "F", "S", "S"};
		private Brush dayBrush = new SolidBrush(Color.Black);
		private Brush timeBrush = new SolidBrush(Color.Black);
		bool mouseIsDown = false;
		/// <summary>
		/// md* is the pressed cell and mm* the cell under the pointer, both clamped to the grid.
		/// </summary>
		int mdPeriod, mdDay, mmPeriod, mmDay;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		
		public PeriodsOfWeekSelector()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// All flags start false, so the week starts empty.
			periodStates = new bool[7, periodsPerDay];
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			// 
			// PeriodsOfWeekSelector
			// 
			this.Name = "PeriodsOfWeekSelector";
			this.Size = new System.Drawing.Size(248, 360);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.PeriodsOfWeekSelector_MouseUp);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.PeriodsOfWeekSelector_MouseMove);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PeriodsOfWeekSelector_MouseDown);
			this.Layout += new System.Windows.Forms.LayoutEventHandler(this.PeriodsOfWeekSelector_Layout);

		}
		#endregion
		/// <summary>
		/// MapDay and MapPeriod give pixel edges from cellsRect and cellSize; IMapDay and
		/// IMapPeriod invert them, truncating toward zero, so a point just outside the grid's left
		/// or top edge still maps to 0.
		/// </summary>
		protected int MapDay (int day)
		{
			return (int) (cellsRect.Left + day * cellSize.Width);
		}
		protected int MapPeriod (int periodNum)
		{
			return (int) (cellsRect.Top + periodNum * cellSize.Height);
		}
		protected int IMapDay (int x)
		{
			return (int) ((x - cellsRect.Left) / cellSize.Width);
		}
		protected int IMapPeriod (int y)
		{
			return (int) ((y - cellsRect.Top) / cellSize.Height);
		}
		protected Point Map (int day, int periodNum)
		{
			return new Point (MapDay(day), MapPeriod(periodNum));
		}
		protected Rectangle MapRect (int day, int periodNum)
		{
			return new Rectangle (Map (day, periodNum), cellSize.ToSize());
		}
		/// <summary>
		/// Corners may come in either order because a drag can go up or left; the +1 makes both
		/// corner cells inclusive.
		/// </summary>
		protected Rectangle MapRect (int dayStart, int periodStart, int dayEnd, int periodEnd)
		{
			if (dayStart > dayEnd)
			{
				int temp = dayStart;
				dayStart = dayEnd;
				dayEnd = temp;
			}
			if (periodStart > periodEnd)
			{
				int temp = periodStart;
				periodStart = periodEnd;
				periodEnd = temp;
			}
			Point topLeft = Map(dayStart, periodStart);
			Point bottomRight = Map(dayEnd + 1, periodEnd + 1);
			return new Rectangle (topLeft.X, topLeft.Y, bottomRight.X - topLeft.X, bottomRight.Y - topLeft.Y);
		}

		protected override void OnPaint(PaintEventArgs pe)
		{
			base.OnPaint (pe);
			pe.Graphics.FillRectangle(bgBrush, 0, 0, Width, Height);
			// Okay, first add behind cursor selector
			bool settingOn = false;
			// While dragging, cells in the drag rectangle preview the value MouseUp will apply.
			if (mouseIsDown)
				settingOn = !periodStates[mdDay, mdPeriod];
			for (int i = 0; i < 7; i++)
			{
				pe.Graphics.DrawString(dayLabels[i], Font, dayBrush, MapDay(i) + cellSize.Width/2 - 4, cellsRect.Top - 16);
				for (int j = 0; j < periodsPerDay; j++)
				{
					Brush fillBrush = null;
					if (periodStates[i, j])
						fillBrush = selectedBrush;
					else
						fillBrush = unselectedBrush;
					// Do this to highlight/unhighlight currently selected parts
					if (mouseIsDown && InRect(i, j, mdDay, mdPeriod, mmDay, mmPeriod))
						if (settingOn)
							fillBrush = selectedBrush;
						else
							fillBrush = unselectedBrush;
					else
						if (periodStates[i, j])
						fillBrush = selectedBrush;
					else
						fillBrush = unselectedBrush;
					pe.Graphics.FillRectangle(fillBrush, MapRect(i, j));
				}
				// One vertical line at each day's left edge.
				pe.Graphics.DrawLine(leftGridPen, Map(i, 0), Map(i, periodsPerDay));
			}
			for (int j = 0; j < periodsPerDay; j++)
				pe.Graphics.DrawLine(bottomGridPen, Map(0, j), Map(7, j));
			System.DateTime startTime = new DateTime (2000, 1, 1, 0, 0, 0);
			// Each label advances 2/48 of a day, one hour, with the default settings.
			for (int j = 0; j < periodsPerDay; j+= periodsPerLabel)
			{
				pe.Graphics.DrawString(startTime.ToShortTimeString(), Font, timeBrush, 2, MapPeriod(j) + 3);
				startTime = startTime.AddDays((double) periodsPerLabel / (double) periodsPerDay);
			}
			for  (int j = 0; j < periodsPerDay; j += periodsPerSideTick)
				pe.Graphics.DrawLine(bottomGridPen, Map (0, j), Map (-1, j));
			pe.Graphics.FillRectangle(weekendBrush, weekendRect);
			// mdPeriod 18 and mmPeriod 20 give 09:00-10:30; an mmPeriod of 47 gives Hour(48) = 24,
			// shown as 24:00.
			if (mouseIsDown)
				pe.Graphics.DrawString(Hour(mdPeriod).ToString("D2") + ":" + Minute(mdPeriod).ToString("D2") + "-" + Hour(mmPeriod+1).ToString("D2") + ":" + Minute(mmPeriod+1).ToString("D2"), Font, timeBrush, curTimeRect.Left, curTimeRect.Top);
			else
				pe.Graphics.DrawString(Hour(mmPeriod).ToString("D2") + ":" + Minute(mmPeriod).ToString("D2"), Font, timeBrush, curTimeRect.Left, curTimeRect.Top);
		}
		private void PeriodsOfWeekSelector_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Clamping keeps mdDay and mdPeriod valid indexes into periodStates for OnPaint and
			// MouseUp.
			mouseIsDown = true;
			mdDay = Math.Max(IMapDay(e.X), 0);
			mdPeriod = Math.Max(IMapPeriod(e.Y), 0);
			mdDay = Math.Min(mdDay, 6);
			mdPeriod = Math.Min(mdPeriod, periodsPerDay - 1);
			mmDay = mdDay;
			mmPeriod = mdPeriod;
			if (mmDay >= 7)
				mmDay = mdDay = 6;
		}
		private void PeriodsOfWeekSelector_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Invalidating the old rectangle before mm* changes repaints cells leaving the
			// selection back to their stored state.
			if (mouseIsDown) // We implicitly select if left button is down
				Invalidate (MapRect(mdDay, mdPeriod, mmDay, mmPeriod));
			mmDay = Math.Max(IMapDay(e.X), 0);
			mmPeriod = Math.Max(IMapPeriod(e.Y), 0);
			mmDay = Math.Min(mmDay, 6);
			mmPeriod = Math.Min(mmPeriod, periodsPerDay - 1);
			if (mouseIsDown) // We implicitly select if left button is down
				Invalidate (MapRect(mdDay, mdPeriod, mmDay, mmPeriod));
			Invalidate (curTimeRect);
		}
		private void PeriodsOfWeekSelector_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			mouseIsDown = false;
			// Read before any cell changes, so a drag starting on a set cell clears the rectangle
			// and one starting on an unset cell sets it.
			bool settingOn = !periodStates[mdDay, mdPeriod];
			for (int day = 0; day < 7; day++)
				for (int period = 0; period < periodsPerDay; period++)
					if (InRect(day, period, mdDay, mdPeriod, mmDay, mmPeriod))
						periodStates[day, period] = settingOn;
			Invalidate (MapRect(mdDay, mdPeriod, mmDay, mmPeriod));
		}

		/// <summary>
		/// Same corner normalisation as MapRect, with inclusive bounds.
		/// </summary>
		private bool InRect (int day, int period, int dayStart, int periodStart, int dayEnd, int periodEnd)
		{
			if (dayStart > dayEnd)
			{
				int temp = dayStart;
				dayStart = dayEnd;
				dayEnd = temp;
			}
			if (periodStart > periodEnd)
			{
				int temp = periodStart;
				periodStart = periodEnd;
				periodEnd = temp;
			}
			return day >= dayStart && day <= dayEnd && period >= periodStart && period <= periodEnd;
		}
	}
}
