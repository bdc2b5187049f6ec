using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Thermal
{
	//one face snapshot of the Target and History tabs: the picture, sex, age, temperature and mask
	public class ImageViewer : UserControl
	{
		private PictureBox pictureBoxFace = new PictureBox();
		private Label labelSex = new Label();
		private Label labelAge = new Label();
		private Label labelTemp = new Label();
		private Label labelMask = new Label();

		public ImageViewer()
		{
			this.Size = new Size(200, 90);
			this.BorderStyle = BorderStyle.FixedSingle;

			pictureBoxFace.Location = new Point(2, 2);
			pictureBoxFace.Size = new Size(70, 84);
			pictureBoxFace.SizeMode = PictureBoxSizeMode.Zoom;
			this.Controls.Add(pictureBoxFace);

			Label[] labels = new Label[] { labelSex, labelAge, labelTemp, labelMask };
			for (int i = 0; i < labels.Length; i++)
			{
				labels[i].Location = new Point(78, 4 + i * 21);
				labels[i].Size = new Size(118, 19);
				this.Controls.Add(labels[i]);
			}
		}

		//called from timer threads too; "" clears the entry, picture and alert mark
		public void SetImage(string path)
		{
			if (InvokeRequired)
			{
				Invoke(new Action<string>(SetImage), path);
				return;
			}

			Image old = pictureBoxFace.Image;
			if (path == "")
			{
				pictureBoxFace.Image = null;
				SetAlert(false);
			}
			else
			{
				//read the file whole so that it is not kept locked
				pictureBoxFace.Image = Image.FromStream(new MemoryStream(File.ReadAllBytes(path)));
			}
			if (old != null)
			{
				old.Dispose();
			}
		}

		public void SetSex(string text)
		{
			labelSex.Text = text;
		}

		public void SetAge(string text)
		{
			labelAge.Text = text;
		}

		public void SetTemp(string text)
		{
			labelTemp.Text = text;
		}

		public void SetMask(string text)
		{
			labelMask.Text = text;
		}

		public void SetAlert(bool alert)
		{
			this.BackColor = alert ? Color.Red : Color.Empty;
		}
	}
}
