/*
 * Two typed lists built on CollectionBase hold button instances and button specs. The spec list
 * keeps the form preview current: adding a spec calls UpdatePreview directly, and removing one
 * refreshes it through the OnRemoveComplete hook that CollectionBase runs after each removal.
 */
namespace DalvaLor.Apps.ButtonIt.ProjectClasses
{
	using System;
	using System.Collections;
	using DalvaLor;
	using System.Windows.Forms;

	[Serializable()]
	public class ButtonInstanceCollection : CollectionBase
	{
        public void Add(ButtonInstance c)
        {
            List.Add(c);
        }

        public bool Contains(ButtonInstance c)
        {
            return (List.Contains(c));
        }
		

		public ButtonInstance this[int index] {
			get {
				return (ButtonInstance)(List[index]);
			}
		}


		public void Remove(ButtonInstance c)
		{
			List.Remove(c);
		}

		protected override void OnRemove(int index, object c) 
		{
		}
		public ButtonSpec Spec {
			get{
				// An empty collection yields null; otherwise the first instance's spec stands for
				// the group, so with three instances item 0 supplies it.
				return Count > 0 ? this[0].Spec : null;
			}
		}

	}




}

namespace DalvaLor.Apps.ButtonIt.ProjectClasses
{
	using System;
	using System.Collections;
	using DalvaLor.Apps.ButtonIt.ProjectClasses;
	using DalvaLor.IO.SerializationUtils;

	[Serializable()]
	[Versionable()]
	public class  ButtonSpecCollection : CollectionBase
	{
        public void Add(ButtonSpec c)
        {
            List.Add(c);
            // The refresh comes after the item is stored, so the preview includes it;
            // Form1.Instance must already be set.
            DalvaLor.Apps.ButtonIt.Form1.Instance.UpdatePreview();
        }

        public bool Contains(ButtonSpec c)
        {
            return (List.Contains(c));
        }

        public ButtonSpec this[int index]
        {
            get
            {
                return (ButtonSpec)(List[index]);
            }
            set
            {
                List[index] = value;
            }
        }
            

		public void Remove(ButtonSpec c)
		{
			List.Remove(c);
		}

		protected override void OnRemoveComplete(int index, object c) 
		{
			DalvaLor.Apps.ButtonIt.Form1.Instance.UpdatePreview();
		}

		

	}

}
