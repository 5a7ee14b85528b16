using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace DalvaLor.Misc.Utilities
{
	/// <summary>
	/// Selecting, moving and deleting the objects a host control draws. The host hands the
	/// objects over through Model; the assistant listens to the host's mouse and keys.
	/// </summary>
	public class DragDropAssistant
	{
		/// <summary>
		/// The action a finished move is wrapped in.
		/// </summary>
		public const string MoveString = "Move";

		/// <summary>
		/// The objects, their place and looks, and what may be done to them.
		/// </summary>
		public interface Model
		{
			ICollection GetObjects();
			Point GetMousePosition();
			void PaintObject(object obj, Graphics g, GuiState guiState);
			Rectangle GetRectangle(object obj);
			bool AllowResize(object obj);
			bool AllowMove(object obj);
			bool AllowDelete(object obj);
			bool AllowResizeControl { get; set; }
			bool MinControlSizeIsParentSize { get; }
			void Delete(ArrayList objs);
			void SetPosition(object obj, Point pt, Point origPos);
			Point GetPosition(object obj);
			void BeginAtomicAction(string actionDesc);
			void EndAtomicAction();
		}

		private Control host;
		private Model model;
		private ArrayList selected = new ArrayList();
		private object primarySelected;
		private Hashtable origPositions = new Hashtable();
		private Point dragStart;
		private bool dragging = false;
		private bool moved = false;

		public DragDropAssistant(Control host, Model model)
		{
			this.host = host;
			this.model = model;
			host.MouseDown += new MouseEventHandler(host_MouseDown);
			host.MouseMove += new MouseEventHandler(host_MouseMove);
			host.MouseUp += new MouseEventHandler(host_MouseUp);
			host.KeyDown += new KeyEventHandler(host_KeyDown);
		}

		public object PrimarySelected
		{
			get { return primarySelected; }
		}

		public ICollection Selected
		{
			get { return selected; }
		}

		/// <summary>
		/// Makes the object the only one selected.
		/// </summary>
		public void Select(object obj)
		{
			selected.Clear();
			AddToSelection(obj);
		}

		/// <summary>
		/// Adds the object to the selection and makes it the primary one.
		/// </summary>
		public void AddToSelection(object obj)
		{
			if (!selected.Contains(obj))
			{
				selected.Add(obj);
			}
			primarySelected = obj;
			host.Invalidate();
		}

		public void ClearSelection()
		{
			selected.Clear();
			primarySelected = null;
			host.Invalidate();
		}

		/// <summary>
		/// The topmost object at the point, or null.
		/// </summary>
		public object FindObject(int x, int y)
		{
			ICollection objects = model.GetObjects();
			object found = null;
			if (objects != null)
			{
				foreach (object obj in objects)
				{
					if (model.GetRectangle(obj).Contains(x, y))
					{
						found = obj;
					}
				}
			}
			return found;
		}

		/// <summary>
		/// Drops from the selection the objects that are gone, and repaints.
		/// </summary>
		public void ModelChanged()
		{
			ICollection objects = model.GetObjects();
			ArrayList current = (objects == null) ? new ArrayList() : new ArrayList(objects);
			foreach (object obj in new ArrayList(selected))
			{
				if (!current.Contains(obj))
				{
					selected.Remove(obj);
				}
			}
			if (primarySelected != null && !selected.Contains(primarySelected))
			{
				primarySelected = (selected.Count > 0) ? selected[selected.Count - 1] : null;
			}
			if (model.AllowResizeControl && host.Parent != null)
			{
				// The host holds every object and, if the model asks, covers its parent.
				Size size = model.MinControlSizeIsParentSize ? host.Parent.ClientSize : Size.Empty;
				foreach (object obj in current)
				{
					Rectangle rect = model.GetRectangle(obj);
					size = new Size(Math.Max(size.Width, rect.Right), Math.Max(size.Height, rect.Bottom));
				}
				host.Size = size;
			}
			host.Invalidate();
		}

		/// <summary>
		/// Paints every object, the one under the mouse in its mouse-over state, and frames the
		/// selection; with noSelections, only the objects in the given state.
		/// </summary>
		public void Paint(Graphics g, bool noSelections, GuiState state)
		{
			ICollection objects = model.GetObjects();
			if (objects == null)
			{
				return;
			}
			object hovered = null;
			if (!noSelections)
			{
				Point mouse = model.GetMousePosition();
				hovered = FindObject(mouse.X, mouse.Y);
			}
			foreach (object obj in objects)
			{
				GuiState objState = state;
				if (obj == hovered)
				{
					objState = (state == GuiState.Selected) ? GuiState.SelectedMouseOver : GuiState.UnselectedMouseOver;
				}
				model.PaintObject(obj, g, objState);
			}
			if (!noSelections)
			{
				foreach (object obj in selected)
				{
					Rectangle rect = model.GetRectangle(obj);
					using (Pen pen = new Pen(obj == primarySelected ? Color.Blue : Color.CornflowerBlue))
					{
						pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
						g.DrawRectangle(pen, rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
					}
				}
			}
		}

		private void host_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left)
			{
				return;
			}
			host.Focus();
			object obj = FindObject(e.X, e.Y);
			if (obj == null)
			{
				ClearSelection();
				return;
			}
			if ((Control.ModifierKeys & (Keys.Control | Keys.Shift)) != 0)
			{
				if (selected.Contains(obj))
				{
					selected.Remove(obj);
					primarySelected = (selected.Count > 0) ? selected[selected.Count - 1] : null;
					host.Invalidate();
					return;
				}
				AddToSelection(obj);
			}
			else if (!selected.Contains(obj))
			{
				Select(obj);
			}
			else
			{
				primarySelected = obj;
			}
			origPositions.Clear();
			foreach (object o in selected)
			{
				origPositions[o] = model.GetPosition(o);
			}
			dragStart = new Point(e.X, e.Y);
			dragging = true;
			moved = false;
		}

		private void host_MouseMove(object sender, MouseEventArgs e)
		{
			if (!dragging)
			{
				return;
			}
			Size delta = new Size(e.X - dragStart.X, e.Y - dragStart.Y);
			if (delta.IsEmpty && !moved)
			{
				return;
			}
			moved = true;
			MoveSelection(delta);
			host.Invalidate();
		}

		/// <summary>
		/// A finished move becomes one atomic action holding the final position of each object.
		/// </summary>
		private void host_MouseUp(object sender, MouseEventArgs e)
		{
			if (!dragging)
			{
				return;
			}
			dragging = false;
			if (!moved)
			{
				return;
			}
			Size delta = new Size(e.X - dragStart.X, e.Y - dragStart.Y);
			model.BeginAtomicAction(MoveString);
			MoveSelection(delta);
			model.EndAtomicAction();
			host.Invalidate();
		}

		/// <summary>
		/// Puts each movable selected object at its position when the drag began, plus delta.
		/// </summary>
		private void MoveSelection(Size delta)
		{
			foreach (object o in selected)
			{
				if (model.AllowMove(o))
				{
					Point orig = (Point) origPositions[o];
					model.SetPosition(o, orig + delta, orig);
				}
			}
		}

		private void host_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode != Keys.Delete)
			{
				return;
			}
			ArrayList deletable = new ArrayList();
			foreach (object o in selected)
			{
				if (model.AllowDelete(o))
				{
					deletable.Add(o);
				}
			}
			if (deletable.Count > 0)
			{
				model.Delete(deletable);
				ModelChanged();
			}
		}
	}
}
