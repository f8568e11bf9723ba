// The Windows Forms controls that the exporters' forms place: a labelled slider, a titled
// separator line, a texture picker and the card of one online material.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RevigoControls
{
	/// <summary>
	/// A track bar joined to a number box. Value is the number box's value, so a value outside
	/// MinNum..MaxNum throws as it does on a NumericUpDown.
	/// </summary>
	public class RevigoSlider : UserControl
	{
		private readonly TrackBar track = new TrackBar();
		private readonly NumericUpDown number = new NumericUpDown();
		private readonly Label lblLow = new Label();
		private readonly Label lblHigh = new Label();
		private readonly Label lblUnit = new Label();
		private int scale = 1;
		private bool syncing;

		public RevigoSlider()
		{
			track.TickStyle = TickStyle.None;
			track.SetBounds(0, 0, 200, 25);
			track.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			lblLow.SetBounds(0, 28, 80, 18);
			lblHigh.SetBounds(120, 28, 80, 18);
			lblHigh.TextAlign = ContentAlignment.TopRight;
			lblHigh.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			number.SetBounds(205, 0, 60, 20);
			number.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			lblUnit.SetBounds(268, 3, 30, 18);
			lblUnit.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			Controls.AddRange(new Control[] { track, number, lblLow, lblHigh, lblUnit });
			track.ValueChanged += (s, e) => Sync(() => number.Value = Math.Min(number.Maximum, Math.Max(number.Minimum, (decimal)track.Value / scale)));
			number.ValueChanged += (s, e) => Sync(() => track.Value = (int)Math.Round(number.Value * scale));
			MinNum = 0;
			MaxNum = 100;
		}

		private void Sync(Action action)
		{
			if (syncing)
				return;
			syncing = true;
			try { action(); }
			finally { syncing = false; }
		}

		public decimal MinNum
		{
			get { return number.Minimum; }
			set { number.Minimum = value; track.Minimum = (int)(value * scale); }
		}

		public decimal MaxNum
		{
			get { return number.Maximum; }
			set { number.Maximum = value; track.Maximum = (int)(value * scale); }
		}

		public decimal Value
		{
			get { return number.Value; }
			set { number.Value = value; }
		}

		/// <summary>
		/// Sets the range, the decimals shown, the labels at both ends, the unit after the number
		/// and the track bar steps per unit.
		/// </summary>
		public void Initialize(decimal min, decimal max, int decimals, string lowText, string highText, string unit, int stepsPerUnit)
		{
			scale = Math.Max(1, stepsPerUnit);
			MinNum = min;
			MaxNum = max;
			number.DecimalPlaces = decimals;
			number.Increment = 1m / scale;
			lblLow.Text = lowText;
			lblHigh.Text = highText;
			lblUnit.Text = unit;
			track.Value = (int)Math.Round(number.Value * scale);
		}
	}

	/// <summary>A heading followed by a line across the control.</summary>
	public class Seperator : UserControl
	{
		private readonly Label label = new Label();

		public Seperator()
		{
			label.AutoSize = true;
			label.Font = new Font(Font, FontStyle.Bold);
			Controls.Add(label);
		}

		public string LabelText
		{
			get { return label.Text; }
			set { label.Text = value; }
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			int y = label.Height / 2;
			e.Graphics.DrawLine(SystemPens.ControlDark, label.Right + 4, y, Width, y);
		}
	}

	/// <summary>
	/// A texture file with its size on the model: the sample width in mm and the aspect ratio
	/// (width over height).
	/// </summary>
	public class TextureControl : UserControl
	{
		private readonly TextBox txtPath = new TextBox();
		private readonly Button btnBrowse = new Button();
		private readonly NumericUpDown numWidth = new NumericUpDown();
		private readonly NumericUpDown numAspect = new NumericUpDown();

		public TextureControl()
		{
			txtPath.SetBounds(0, 0, 200, 20);
			txtPath.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			btnBrowse.SetBounds(205, 0, 30, 20);
			btnBrowse.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			btnBrowse.Text = "...";
			btnBrowse.Click += (s, e) =>
			{
				using (OpenFileDialog dialog = new OpenFileDialog())
				{
					dialog.Filter = "Images|*.jpg;*.jpeg;*.png;*.bmp;*.tif;*.tiff;*.exr|All files|*.*";
					if (dialog.ShowDialog(this) == DialogResult.OK)
						TexturePath = dialog.FileName;
				}
			};
			Label lblWidth = new Label { Text = "Width (mm)", AutoSize = true, Location = new Point(0, 28) };
			numWidth.SetBounds(75, 25, 70, 20);
			numWidth.Maximum = 1000000;
			numWidth.DecimalPlaces = 1;
			Label lblAspect = new Label { Text = "Aspect", AutoSize = true, Location = new Point(150, 28) };
			numAspect.SetBounds(195, 25, 60, 20);
			numAspect.Maximum = 1000;
			numAspect.DecimalPlaces = 3;
			numAspect.Increment = 0.1m;
			Controls.AddRange(new Control[] { txtPath, btnBrowse, lblWidth, numWidth, lblAspect, numAspect });
			Reset();
		}

		public string TexturePath
		{
			get { return txtPath.Text; }
			set { txtPath.Text = value ?? ""; }
		}

		public float SampleWidth
		{
			get { return (float)numWidth.Value; }
			set { numWidth.Value = (decimal)value; }
		}

		public float AspectRatio
		{
			get { return (float)numAspect.Value; }
			set { numAspect.Value = (decimal)value; }
		}

		/// <summary>No texture, 1000 mm wide, square.</summary>
		public void Reset()
		{
			TexturePath = "";
			SampleWidth = 1000;
			AspectRatio = 1;
		}
	}

	/// <summary>One search result of the online material database, with its download button.</summary>
	public class OnlineMaterialControl : UserControl
	{
		public PictureBox previewPicture = new PictureBox();
		public Label lblName = new Label();
		public TextBox txtDescription = new TextBox();
		public Button btnDownload = new Button();
		public int materialId;
		public string materialFileUrl;
		public string materialPreviewUrl;

		public OnlineMaterialControl()
		{
			Size = new Size(160, 260);
			previewPicture.SetBounds(5, 5, 150, 150);
			previewPicture.SizeMode = PictureBoxSizeMode.Zoom;
			lblName.SetBounds(5, 158, 150, 18);
			lblName.Font = new Font(Font, FontStyle.Bold);
			txtDescription.SetBounds(5, 178, 150, 50);
			txtDescription.Multiline = true;
			txtDescription.ReadOnly = true;
			btnDownload.SetBounds(5, 232, 150, 23);
			btnDownload.Text = "Download";
			previewPicture.Name = "previewPicture";
			lblName.Name = "lblName";
			txtDescription.Name = "txtDescription";
			btnDownload.Name = "btnDownload";
			Controls.AddRange(new Control[] { previewPicture, lblName, txtDescription, btnDownload });
		}
	}
}
