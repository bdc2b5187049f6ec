// Stand-in for the Milestone XProtect MIP SDK (VideoOS.Platform.UI): the item picker dialog, a list
// of the site's items of one kind with OK and Cancel. OK with nothing selected picks no item.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace VideoOS.Platform.UI
{
	public class ItemPickerForm : Form
	{
		private ListBox listBoxItems = new ListBox();
		private Button buttonOK = new Button();
		private Button buttonCancel = new Button();
		private Item _preselectedItem;

		public ItemPickerForm()
		{
			ClientSize = new Size(300, 300);
			listBoxItems.SetBounds(10, 10, 280, 240);
			listBoxItems.DisplayMember = "Name";
			listBoxItems.DoubleClick += (sender, e) =>
			{
				if (AutoAccept && listBoxItems.SelectedItem != null)
				{
					buttonOK.PerformClick();
				}
			};
			buttonOK.SetBounds(130, 260, 75, 28);
			buttonOK.Text = "OK";
			buttonOK.DialogResult = DialogResult.OK;
			buttonCancel.SetBounds(215, 260, 75, 28);
			buttonCancel.Text = "Cancel";
			buttonCancel.DialogResult = DialogResult.Cancel;
			Controls.AddRange(new Control[] { listBoxItems, buttonOK, buttonCancel });
			AcceptButton = buttonOK;
			CancelButton = buttonCancel;
		}

		public Guid KindFilter { get; set; }
		public bool AutoAccept { get; set; }

		public Item SelectedItem
		{
			get { return listBoxItems.SelectedItem as Item; }
			set
			{
				_preselectedItem = value;
				listBoxItems.SelectedItem = value;
			}
		}

		public void Init()
		{
			Init(Configuration.Instance.GetItems());
		}

		public void Init(List<Item> items)
		{
			listBoxItems.Items.Clear();
			listBoxItems.Items.AddRange(items.Where(item => item.FQID.Kind == KindFilter).ToArray());
			listBoxItems.SelectedItem = _preselectedItem;
		}
	}
}
