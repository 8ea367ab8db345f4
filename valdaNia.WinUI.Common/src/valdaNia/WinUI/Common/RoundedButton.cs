/*
 * Builds a flat, borderless teal button whose colours, font and flat style switch between an
 * active and a greyed look whenever Enabled changes. It also offers a static helper that turns a
 * rectangle and corner radius into a rounded-rectangle GraphicsPath. Painting itself is left to
 * Button.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace valdaNia.WinUI.Common
{
	public class RoundedButton : Button
	{
		public RoundedButton()
		{
			this.ForeColor = Color.White;


			this.Radius = 10;
			this.Size = new Size(100, 32);
				
			this.UseVisualStyleBackColor = false;
				

			//The style properties
			this.FlatStyle = FlatStyle.Flat;
			this.BackColor = Color.FromArgb(0, 123, 137);
			this.FlatAppearance.BorderSize = 0;
			this.FlatAppearance.BorderColor = Color.FromArgb(0, 0, 0, 0);
			this.FlatAppearance.MouseDownBackColor = Color.FromArgb(2, 107, 120);
			this.FlatAppearance.MouseOverBackColor = Color.FromArgb(33, 156, 165);
			this.Font = new Font("Lato", 9, FontStyle.Bold, GraphicsUnit.Pixel);
			this.ForeColor = Color.White;

			// Enabling reapplies every FlatAppearance value, because the disabled branch switches
			// to the Standard style and leaves those values as they were.
			EnabledChanged += (e, m) =>
			{
				if (this.Enabled)
				{
					this.FlatStyle = FlatStyle.Flat;
					this.FlatAppearance.BorderSize = 0;
					this.FlatAppearance.BorderColor = Color.FromArgb(0, 0, 0, 0);
					this.FlatAppearance.MouseDownBackColor = Color.FromArgb(2, 107, 120);
					this.FlatAppearance.MouseOverBackColor = Color.FromArgb(33, 156, 165);
					this.Font = new Font("Lato", 9, FontStyle.Bold, GraphicsUnit.Pixel);
					this.ForeColor = Color.White;
					this.BackColor = Color.FromArgb(0, 123, 137);
				}
				else
				{
					this.FlatStyle = FlatStyle.Standard;
					this.ForeColor = Color.FromArgb(0, 123, 137);
					this.BackColor = Color.FromArgb(209, 211, 212);
					this.Font = new Font("Lato", 9, FontStyle.Regular, GraphicsUnit.Pixel);
				}
			};
		}

		//this property will indicat the Radius of the corners value
		public int Radius { get => radius; set => radius = value; }

		private int radius;

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
		}


		//This function will Create the GraphicsPath which will Round the button
		public static GraphicsPath GetRoundPath(RectangleF rect, int radius)
		{
			float L = rect.X, T = rect.Y, R = rect.X + rect.Width, B = rect.Y + rect.Height;

			GraphicsPath path = new GraphicsPath();
			// Each corner arc sits in a square twice the radius wide; for a 100x32 rect with
			// radius 10 the top-left arc fills (0,0)-(20,20) and the top edge runs from x 10 to
			// 90.
			float curveSize = radius * 2F;

			path.AddArc(L, T, curveSize, curveSize, 180, 90);
			path.AddLine(L + radius, T, R - radius, T);
			path.AddArc(R - curveSize, T, curveSize, curveSize, 270, 90);
			path.AddLine(R, T + radius, R, B - radius);
			path.AddArc(R - curveSize, B - curveSize, curveSize, curveSize, 0, 90);
			path.AddLine(R - radius, B, L + radius, B);
			path.AddArc(L, B - curveSize, curveSize, curveSize, 90, 90);
			path.AddLine(L, B - radius, L, T + radius);
			// With radius 16 on a height of 32, the side lines have zero length and each end
			// becomes a semicircle.
			path.CloseFigure();
			return path;
		}
	}
}
