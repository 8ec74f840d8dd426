using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace PPLC_Designer
{
	/// <summary>
	/// Docked property window: shows the selected object of the project or of a page.
	/// </summary>
	public class DummyPropertyWindow : DockContent
	{
		public PropertyGrid propertyGrid;

		public DummyPropertyWindow()
		{
			propertyGrid = new PropertyGrid();
			propertyGrid.Dock = DockStyle.Fill;
			propertyGrid.SelectedObjectsChanged += delegate { Text = "Свойства"; };
			Controls.Add(propertyGrid);
			HideOnClose = true;
			ShowHint = DockState.DockRight;
			Text = "Свойства";
		}

		public void PropertySet(object aobject)
		{
			propertyGrid.SelectedObject = aobject;
		}

		public void PropertySet(string Text, object aobject)
		{
			PropertySet(aobject);
			this.Text = Text;
		}
	}
}
