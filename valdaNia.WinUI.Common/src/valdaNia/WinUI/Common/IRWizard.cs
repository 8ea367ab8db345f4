/*
 * Runs a Windows Forms wizard that captures a browser screenshot, lets the user drag out an area,
 * saves that area as a PNG template, searches the screenshot for it with Opencv.Execute and turns
 * the chosen options into macro command text. lastOperationInfo acts as the shared state: handlers
 * set it and then call RefreshUI, which resets or fills the preview, log, file name and command
 * for that state. Mouse handlers track a drag through imageSearchState in picture-box client
 * coordinates, and GetScreenScaledRect and GetFouldActualRect convert between those and screenshot
 * pixel coordinates. The Load handler takes the first screenshot; FormClosing unsubscribes from
 * MacroManager and deletes the temporary screenshot file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using valdaNia.Core.Entities;
using valdaNia.Core.Entities.Enums;
using valdaNia.Core.Exceptions;
using valdaNia.Core.Helpers;
using valdaNia.Core.Logic;
using valdaNia.Core.Logic.MacroCommands;
using valdaNia.WinUI.Common.Entities.Enums;
using valdaNia.WinUI.Common.Helpers;
using valdaNia.WinUI.Common.Properties;
using SHDocVw;

namespace valdaNia.WinUI.Common {
	/// <summary>
	/// Class containing code of the Image Recognition Wizard form.
	/// </summary>
	public class IRWizard : Form {
		/// <summary>
		/// Backing field for ImageFoundAction, which UpdateCommand switches on. grpHowRecognize is
		/// given this form as its DataSource, with ValueMember naming that property.
		/// </summary>
		private ImageFoundAction imageFoundAction;

		#region Variables

		/// <summary>
		/// Selection rectangle in picture-box client coordinates, built from mouse positions.
		/// GetCurrentImageRect clips it in place to the displayed image area.
		/// </summary>
		private Rectangle currentImageRect;
		/// <summary>
		/// Path of the temporary screenshot file. SetScreenshotFullPath deletes the previous file
		/// whenever this is replaced.
		/// </summary>
		private string currentImageFileName;
		/// <summary>
		/// Selection in screenshot pixel coordinates. TakeImageScreenshot crops with it, and the
		/// SizeChanged handler maps it back to client coordinates.
		/// </summary>
		private Rectangle screenshotRect;

		/// <summary>
		/// Set to true by the trackbar's ValueChanged delegate. trackBarScore_MouseUp reads it to
		/// decide whether to rerun the search.
		/// </summary>
		private bool trackbarIsUp;

		/// <summary>
		/// Client point where the left button went down; MouseMove measures the drag from here and
		/// MouseUp compares against it to detect a zero-length drag.
		/// </summary>
		private Point imageRectStartPoint;

		/// <summary>
		/// Drag progress: None until a left press, Selecting while dragging, and Selected after a
		/// non-empty release in mouse-actions mode.
		/// </summary>
		private DragMode imageSearchState;

		/// <summary>
		/// Result of the last wizard step. RefreshUI picks its branch from it, and
		/// UpdateUIEnabledState disables the option controls when it is Failed.
		/// </summary>
		private SearchState lastOperationInfo;

		/// <summary>
		/// Full path of the PNG template searched for; empty when no template is chosen.
		/// SearchImage does nothing while this is empty.
		/// </summary>
		private string lastSearchImageName;

		/// <summary>
		/// Matches from the last search, or null when there are none to show. Paint draws a
		/// numbered box per entry, and RefreshUI caps numericUpDownIAW at its length.
		/// </summary>
		private ImageMatchData[] lastSearchImageData;

		private ToolTip tooltip;

		/// <summary>
		/// Folder used as the open dialog's start directory and as the save location for relative
		/// template names.
		/// </summary>
		private string dataSourcesFullPath;

		private IContainer components;

		#region Form controls

		private GroupBox groupBoxLeft;
		private GroupBox groupBoxRight;
		private GroupBox groupBoxRecOps;
		private PictureBox pictureBoxSourceImage;
		private RoundedButton btnClose;
		private TrackBar trackBarScore;
		private PictureBox pictureBoxRecordedImage;
		private Label lblTrackbarMin;
		private Label lblTrackbarValue;
		private Label lblTrackbarMax;
		private Label lblTrackbarCaption;
		private RoundedButton btnSave;
		private RoundedButton btnPlay;
		private Label lblRecProps;
		private RoundedButton btnInsert;
		private RoundedButton btnInsertNext;
		private TextBox txtCommand;

		private RadioPanel grpHowRecognize;

		private LinkLabel lnkLearnMoreWaitForIMG;
		private TextBox txtImageFileName;
		private RadioButton rbPrimary;
		private RadioButton rbSecondary1;
		private RadioButton rbSecondary2;
		private RadioButton rbCustom;
		private Label lblWaitFound;
		private Label lblRecognitionAttempts;
		private NumericUpDown numericUpDownIAW;
	    private TableLayoutPanel tableLayoutPanel1;
		private GroupBox groupBoxSequenceLog;
		private Label lblSequenceLogCaption;
		private TextBox txtSequenceLog;
		private CheckBox chkAutoCorrect;
		private LinkLabel lnkLearnMoreImages;
		private RadioButton rbMouseOver;
		private RadioButton rbMouseActions;
		private Button btnRefreshCurrent;
		private Button btnOpen;
		private TextBox txtFileName;
		private CheckBox chkScrollToTop;
		#endregion

		#endregion Variables

		#region Nested types

		/// <summary>
		/// State of the area selection on the source image
		/// </summary>
		private enum DragMode {
			None,
			Selecting,
			/// <summary>
			/// Reached only in mouse-actions mode; the next MouseClick clears it back to None.
			/// </summary>
			Selected
		}

		/// <summary>
		/// Result of the last operation of the wizard
		/// </summary>
		private enum SearchState {
			/// <summary>
			/// Set when taking a screenshot throws; RefreshUI then clears both images and shows the
			/// error caption.
			/// </summary>
			Failed,
			ScreenshotLoaded,
			/// <summary>
			/// The dragged area has been mapped to pixels and cropped into the recorded-image
			/// preview.
			/// </summary>
			AreaSelected,
			ImagesFound,
			NoImagesFound
		}

		/// <summary>
		/// Flashes the background of a control a number of times
		/// </summary>
		private sealed class FlashEffect {
			private Control control;
			private int flashCount;
			private Color flashColor;
			private readonly System.Windows.Forms.Timer timer;
			private int tickCount;
			private Color originalColor;

			/// <summary>
			/// The first tick comes after 10 ms; Timer_Tick then switches the interval to 100 ms,
			/// so the first toggle appears almost at once.
			/// </summary>
			public FlashEffect() {
				timer = new System.Windows.Forms.Timer();
				timer.Tick += Timer_Tick;
				timer.Interval = 10;
			}

			/// <summary>
			/// Each call creates its own instance, so flashes on different controls run
			/// independently. The color the control has now is kept and restored when the flash
			/// ends.
			/// </summary>
			public static void Flash(Control control, int flashCount, Color flashColor) {
				var effect = new FlashEffect();
				effect.control = control;
				effect.flashCount = flashCount;
				effect.flashColor = flashColor;
				effect.tickCount = 0;
				effect.originalColor = control.BackColor;
				effect.timer.Start();
			}

			/// <summary>
			/// With flashCount 3, ticks 1 to 3 toggle the color (flash, original, flash). Tick 4
			/// exceeds the count, so the timer stops and the original color is restored.
			/// </summary>
			private void Timer_Tick(object sender, EventArgs e) {
				timer.Interval = 100;
				tickCount++;
				if (tickCount > flashCount) {
					timer.Stop();
					control.BackColor = originalColor;
					return;
				}

				// The current color is compared with the saved original, so each tick alternates
				// between the two colors.
				control.BackColor = control.BackColor == originalColor ? flashColor : originalColor;
			}
		}

		#endregion Nested types

		#region Constructors

		/// <summary>
		/// Initializes class members
		/// </summary>
		public IRWizard() {
			// Read before the controls are built, so btnOpen_Click and SaveImageFile can rely on
			// it.
			dataSourcesFullPath = MacroManager.Instance.Directories.FolderDataSources;

			InitializeComponent();
			// Must follow InitializeComponent because it sets tooltips and properties on the
			// controls created there.
			InitializeControlsData();
		}

		#endregion Constructors

		#region Properties

		/// <summary>
		/// Gets or sets the type of action to apply when an image is found
		/// </summary>
		public ImageFoundAction ImageFoundAction {
			get { return imageFoundAction; }
			set {
				// Setting this does not rebuild txtCommand; the command text changes only when
				// UpdateCommand next runs.
				imageFoundAction = value;
			}
		}

		#endregion Properties

		#region Other methods( functions, actions, routines)

		/// <summary>
		/// Gets the current image found rect
		/// </summary>
		/// <returns></returns>
		private Rectangle GetCurrentImageRect() {
			// Rectangle.Intersect changes currentImageRect itself, so the clipped value persists.
			// With no image, the displayed area is empty and the result becomes empty.
			currentImageRect.Intersect(GetPictureBoxSourceImageScaledRect());

			return currentImageRect;
		}

		/// <summary>
		/// Sets the current image found rect
		/// </summary>
		/// <param name="rect"></param>
		private void SetCurrentImageRect(Rectangle rect) {
			currentImageRect = rect;
		}

		/// <summary>
		/// Gets the source image width ratio between actual width and width displayed in picturebox
		/// </summary>
		/// <returns></returns>
		private double GetImageWidthRatio() {
			// Displayed width divided by the image's pixel width; for example, a 335-px client
			// area over a 1340-px image gives 0.25. With no image the divisor is 0 and the double
			// result is infinite, so callers first check GetSourceImageRect for Rectangle.Empty.
			Rectangle tmp = pictureBoxSourceImage.ClientRectangle;
			double result = (double)tmp.Width;
			tmp = GetSourceImageRect();
			result /= tmp.Width;

			return result;
		}

		/// <summary>
		/// Gets the source image height ratio between actual height and height displayed in picturebox
		/// </summary>
		/// <returns></returns>
		private double GetImageHeightRatio() {
			Rectangle tmp = pictureBoxSourceImage.ClientRectangle;
			double result = (double)tmp.Height;
			tmp = GetSourceImageRect();
			result /= tmp.Height;

			return result;
		}


		/// <summary>
		/// Gets the picture box source image scaled rect.
		/// </summary>
		/// <returns></returns>
		private Rectangle GetPictureBoxSourceImageScaledRect() {
			// Mirrors the Zoom layout: the smaller ratio sets the scale and the other axis is
			// centered. Example: a 335x513 client area and a 1340x1000 image give ratios 0.25 and
			// 0.513. The first branch applies, so the height becomes 1000*0.25 = 250 and y =
			// (513-250)/2 = 131, giving (0,131,335,250).
			if (GetSourceImageRect() == Rectangle.Empty) {
				return Rectangle.Empty;
			}

			int width;
			int height;

			if (GetImageHeightRatio() > GetImageWidthRatio()) {
				width = pictureBoxSourceImage.ClientRectangle.Width;
				height = (int)(GetSourceImageRect().Height * GetImageWidthRatio());
				return new Rectangle(0, (int)((pictureBoxSourceImage.ClientRectangle.Height - height) / 2.0), width, height);
			}
			// Here the height ratio is the smaller one, so the image fills the full height and is
			// centered horizontally.
			width = (int)(GetSourceImageRect().Width * GetImageHeightRatio());
			height = pictureBoxSourceImage.ClientRectangle.Height;
			return new Rectangle((int)((pictureBoxSourceImage.ClientRectangle.Width - width) / 2.0), 0, width, height);
		}

		/// <summary>
		/// Gets the rectangle representing the source image
		/// </summary>
		/// <returns></returns>
		private Rectangle GetSourceImageRect() {
			// The screenshot's pixel size at origin (0,0). An empty result signals to every
			// converter that no image is loaded.
			if (pictureBoxSourceImage.Image != null) {
				return new Rectangle(Point.Empty, pictureBoxSourceImage.Image.Size);
			}
			return Rectangle.Empty;
		}

		/// <summary>
		/// Gets the full screenshot image path
		/// </summary>
		/// <returns></returns>
		private string GetScreenshotFullPath() {
			return currentImageFileName;
		}

		/// <summary>
		/// Deletes old screenshot file if exists and save a new file name to screenshotFullPath variable
		/// </summary>
		/// <param name="newFileName"></param>
		private void SetScreenshotFullPath(string newFileName) {
			// Only an IOException from the delete is swallowed. Passing an empty name deletes the
			// current file and forgets it, which is how FormClosing cleans up.
			if (!String.IsNullOrEmpty(currentImageFileName)) {
				try {
					File.Delete(currentImageFileName);
				} catch (IOException) {
					// file from another form
				}
			}

			currentImageFileName = newFileName;
		}

		/// <summary>
		/// Initialize controls data
		/// </summary>
		private void InitializeControlsData() {
			// Returns early in the designer, before the code that touches MacroManager.Instance.
			if(LicenseManager.UsageMode == LicenseUsageMode.Designtime)
				return;

			#region Tooltip

			tooltip = new ToolTip();
			tooltip.SetToolTip(rbMouseActions, Resources.Tooltip_ImageRecWizard_ImageRecognitionOptions);
			tooltip.SetToolTip(rbMouseOver, Resources.Tooltip_ImageRecWizard_ImageRecognitionOptions);

			tooltip.SetToolTip(btnOpen, Resources.Tooltip_ImageRecWizard_Open);
			// btnRefreshCurrent's tooltip reuses the default file-name resource text.
			tooltip.SetToolTip(btnRefreshCurrent, Resources.ImageRecWizard_Default_FileName);

			#endregion Tooltip

			// This default text serves as the "no file chosen" marker. UpdateCommand,
			// UpdateUIEnabledState, SaveImageFile and RefreshUI all compare against it.
			txtFileName.Text = Resources.ImageRecWizard_Default_FileName;

			// create datasource
			grpHowRecognize.DataSource = this;

			// set up listener for ModeChanged event
			MacroManager.Instance.ModeChanged += MacroManager_ModeChanged;

			// resize image to the picturebox
			pictureBoxSourceImage.SizeMode = PictureBoxSizeMode.Zoom;
		}

		/// <summary>
		/// Updates UI elements enabled state
		/// </summary>
		private void UpdateUIEnabledState() {		 
			// A blank command disables playing, and inserting also requires Record mode. Saving
			// needs a recorded image and a name other than the default marker.
			btnPlay.Enabled = txtCommand.Text.Trim().Length > 0;
			btnInsert.Enabled = btnPlay.Enabled && MacroManager.Instance.Mode == PlayRecordMode.Record;
			btnSave.Enabled = pictureBoxRecordedImage.Image != null && txtFileName.Text != Resources.ImageRecWizard_Default_FileName;

			// The found-action buttons and ideal-options check stay enabled in every state except
			// Failed.
			rbMouseOver.Enabled = rbMouseActions.Enabled = chkAutoCorrect.Enabled = (lastOperationInfo != SearchState.Failed);
		}

		/// <summary>
		/// Updates image recognition macro command in the command textbox
		/// </summary>
		private void UpdateCommand() {
			// The templates below are composite format strings for String.Format: {0} is the IAW
			// count, {1} the quoted file name, {2} the trackbar score and {3} the quoted custom
			// image name. Literal braces in them would need doubling.
			const string MOUSE_OVER_COMMAND = @"'-- auto-corrected note: will have IMAGE SEARCH and MOUSE COMMAND merged into a single intelligent CLICK COMMAND --
TAG XPATH=""/html[1]"" EVENT=""MOUSEOVER"" ";
			const string NOT_FOUND_COMMAND = @"ONERROR GOTO SPECIAL=CKNOTFOUND";

			// With the scroll option checked, every command starts with the mouse-over block on
			// its own line.
			string preamble = chkScrollToTop.Checked ? (MOUSE_OVER_COMMAND + Environment.NewLine) : string.Empty;

			// Any ImageFoundAction value not listed leaves the preamble as it is.
			switch(ImageFoundAction) {
				case ImageFoundAction.DoNothing:
					preamble += NOT_FOUND_COMMAND;
					break;
				case ImageFoundAction.SendMouseClick:
					preamble +=
							@"ONERROR GOTO SPECIAL=FAILIMAGESRCH
TAG POS={2} TYPE=IMG ATTR=IMG:'dynmcqtout' CONTENT=<inline>";
					break;
				case ImageFoundAction.SendMouseClickAndText:
					preamble +=
						  @"ONERROR GOTO SPECIAL=FAILIMAGESRCH
TAG POS={2} TYPE=IMG ATTR=IMG:'dynmcqtout' CONTENT=<inline>
SET !CLIPBOARD ""|~txts~|""
TAG POS=1 TYPE=* ATTR=test-attr:test-value CONTENT=EVENT:SEND_KEYS";
					break;
				case ImageFoundAction.SendMouseOver:
					// Mouse-over appends the not-found line and then the mouse-over block.
					preamble = preamble + NOT_FOUND_COMMAND + Environment.NewLine + MOUSE_OVER_COMMAND;
					break;
			}

			// A command is built only once a real file name replaces the default marker; otherwise
			// the command box is emptied, which also disables btnPlay.
			if (txtFileName.Text != Resources.ImageRecWizard_Default_FileName) {
				string txts = StringUtils.EnquoteString(txtFileName.Text);
				string imageFileName = StringUtils.EnquoteString(txtImageFileName.Text);

				// Example: for SendMouseClick with score 95, "TAG POS={2}" becomes "TAG POS=95".
				string commandString = String.Format(preamble, (int) numericUpDownIAW.Value, txts, trackBarScore.Value, imageFileName);

				string oldCommand = txtCommand.Text;
				txtCommand.Text = commandString;

				// Flashes three times in light cyan only when the text actually changed, so
				// repeated calls with the same inputs stay quiet.
				if(commandString != oldCommand) {
					FlashEffect.Flash(txtCommand, 3, Color.FromArgb(192, 255, 255));
				}
				
			} else {
				txtCommand.Text = String.Empty;
			}

			// Runs after the text is set because button states depend on whether the new command
			// is blank.
			UpdateUIEnabledState();
		}

		/// <summary>
		/// Animate when search operation was succesfull
		/// </summary>
		/// <param name="gr"></param>
		private void AnimateSuccesfullSearch(Graphics gr) {
			// Draws only while a drag is in progress or an area is selected and the clipped
			// rectangle is not empty.
			if (imageSearchState != DragMode.None && GetCurrentImageRect() != Rectangle.Empty) {

				var fillBrush = new SolidBrush(Color.FromArgb(150, 0, 0, 0));

				var borderPen = new Pen(Color.Magenta, 1.0f);
				// The dimmed region covers the displayed image area only, not the letterbox
				// margins.
				var regionToFill = new Region(GetPictureBoxSourceImageScaledRect());
				gr.DrawRectangle(borderPen, GetCurrentImageRect());

				// The excluded area is one pixel larger than the selection because DrawRectangle
				// covers width+1 by height+1 pixels, so the magenta border stays undimmed.
				regionToFill.Exclude(new Rectangle(GetCurrentImageRect().Location, GetCurrentImageRect().Size + new Size(1, 1)));
				gr.FillRegion(fillBrush, regionToFill);
			}
		}

		/// <summary>
		/// Draws the image match results
		/// </summary>
		/// <param name="gr"></param>
		private void DrawImageMatchResults(Graphics gr) {
			// Without match data or a template path there is nothing to draw, and an existing
			// selection is left untouched.
			if (lastSearchImageData == null || string.IsNullOrEmpty(lastSearchImageName))
				return;


			// Clears the selection whenever match results are painted, so a drag overlay and match
			// boxes are not shown together.
			ClearScreenSelection();

			// If the template file has been removed since the search, a warning is shown from
			// inside the paint handler and nothing is drawn.
			if (!File.Exists(lastSearchImageName)) {
				MessageBox.Show(string.Format(Resources.Message_Missing_Image, lastSearchImageName), AssemblyHelper.AssemblyProduct, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			// The template is opened only to read its size and is disposed at once; half its width
			// and height become the inflate amounts.
			Bitmap savedImage = new Bitmap(lastSearchImageName);
			Size borderSize;
			try {
				borderSize = new Size((int)(savedImage.Width / 2.0), (int)(savedImage.Height / 2.0));
			} finally {
				savedImage.Dispose();
				
			}

			var pen = new Pen(Color.Red);
			var fillBrush = new SolidBrush(Color.FromArgb(120, 255, 0, 0));

			var stringFormat = new StringFormat() {
				Alignment = StringAlignment.Center,
				LineAlignment = StringAlignment.Near
			};
			int i = 1;
			// Each match point is treated as a center. For a 40x20 template and a match at
			// (100,50), inflating a zero-size rectangle by (20,10) gives (80,40,40,20) in image
			// pixels before scaling to the client area.
			foreach (var item in lastSearchImageData) {
				
				var borderOrigRect = new Rectangle(item.X, item.Y, 0, 0);
				borderOrigRect.Inflate(borderSize);

				var borderScaledRect = GetFouldActualRect(borderOrigRect);

				gr.DrawRectangle(pen, borderScaledRect);
				gr.FillRectangle(fillBrush, borderScaledRect);
				// Labels are 1-based, with a bold font half the box height. Math.Max keeps the
				// size at least 1 so a zero-height box still gets a valid font.
				if (borderScaledRect.Height >= 0) {
					var fontSize = (float)(borderScaledRect.Height / 2);
					gr.DrawString(i.ToString(), new System.Drawing.Font(@"Arial", Math.Max(fontSize, 1.0f), FontStyle.Bold), new SolidBrush(Color.Yellow), borderScaledRect, stringFormat);
				}

				i++;
			}
		}

		/// <summary>
		/// Converts a client rectangle to screenshot pixels and inverts GetFouldActualRect. With
		/// ratios 0.25 and 0.513 on a 1340x1000 image in a 335x513 box, the offset is
		/// (513/0.25-1000)/2 = 526. Client (50,181,100,50) then becomes (200,198,400,200).
		/// </summary>
		private Rectangle GetScreenScaledRect(Rectangle rect) {
			if (GetSourceImageRect() == Rectangle.Empty) {
				return Rectangle.Empty;
			}
			double vertOffset = 0.0;
			int x = 0;
			int y = 0;
			int width;
			int height;

			if (GetImageHeightRatio() > GetImageWidthRatio()) {
				// Letterbox offset measured in image pixels, obtained by converting the client
				// height to image units and halving the unused part.
				vertOffset = (int)((pictureBoxSourceImage.ClientRectangle.Height / GetImageWidthRatio() - GetSourceImageRect().Height) / 2.0);
				x = (int)(rect.Left / GetImageWidthRatio());
				y = (int)(rect.Top / GetImageWidthRatio() - vertOffset);
			} else {
				// In this branch vertOffset holds the horizontal letterbox offset, because the
				// image is centered left to right.
				vertOffset = (int)((pictureBoxSourceImage.ClientRectangle.Width / GetImageHeightRatio() - GetSourceImageRect().Width) / 2.0);
				x = (int)(rect.Left / GetImageHeightRatio() - vertOffset);
				y = (int)(rect.Top / GetImageHeightRatio());
			}

			// The smaller ratio is the actual Zoom scale, applied equally to width and height.
			var fillRatio = Math.Min(GetImageHeightRatio(), GetImageWidthRatio());

			width = (int)(rect.Width / fillRatio);
			height = (int)(rect.Height / fillRatio);

			return new Rectangle(x, y, width, height);
		}

		/// <summary>
		/// Converts screenshot pixels to client coordinates: the letterbox offset is added in image
		/// units before scaling. For example, (200,198,400,200) maps back to (50,181,100,50) with
		/// the numbers above.
		/// </summary>
		private Rectangle GetFouldActualRect(Rectangle rect) {
			if (GetSourceImageRect() == Rectangle.Empty) {
				return Rectangle.Empty;
			}
			double vertOffset = 0.0;
			int x = 0;
			int y = 0;
			int width;
			int height;

			if (GetImageHeightRatio() > GetImageWidthRatio()) {
				vertOffset = (int)((pictureBoxSourceImage.ClientRectangle.Height / GetImageWidthRatio() - GetSourceImageRect().Height) / 2.0);
				x = (int) (rect.Left*GetImageWidthRatio());
				y = (int)((rect.Top + vertOffset)*GetImageWidthRatio());
			} else {
				vertOffset = (int)((pictureBoxSourceImage.ClientRectangle.Width / GetImageHeightRatio() - GetSourceImageRect().Width) / 2.0);
				x = (int)((rect.Left+vertOffset) * GetImageHeightRatio());
				y = (int)(rect.Top * GetImageHeightRatio());
			}

			var fillRatio = Math.Min(GetImageHeightRatio(), GetImageWidthRatio());

			width = (int)(rect.Width * fillRatio);
			height = (int)(rect.Height * fillRatio);

			return new Rectangle(x, y, width, height);
		}

		#region ClearMethods

		/// <summary>
		/// Refreshes the source image picture box
		/// </summary>
		private void RefreshPictureBox() {
			// Refresh repaints synchronously, so the Paint overlays reflect the new state before
			// the handler continues.
			pictureBoxSourceImage.Refresh();
		}

		/// <summary>
		/// Clears screen selection
		/// </summary>
		private void ClearScreenSelection() {
			// Resets both the client and pixel rectangles along with the drag state. Match data is
			// left alone; ClearLastSearchInfo handles that.
			SetCurrentImageRect(Rectangle.Empty);
			pictureBoxSourceImage.Cursor = Cursors.Default;

			imageSearchState = DragMode.None;
			imageRectStartPoint = Point.Empty;

			screenshotRect = Rectangle.Empty;
		}

		/// <summary>
		/// Clears last search
		/// </summary>
		private void ClearLastSearchInfo() {
			// Setting the data to null stops Paint from drawing match boxes and also empties the
			// log.
			lastSearchImageData = null;
			ClearLastSearchImageInfo();
		}

		/// <summary>
		/// Clears info about last search image
		/// </summary>
		private void ClearLastSearchImageInfo() {
			txtSequenceLog.Text = String.Empty;
			txtSequenceLog.Visible = false;
			lblSequenceLogCaption.Text = String.Empty;
		}

		#endregion ClearMethods

		#region CopyMethods


		/// <summary>
		/// Takes a portion of a bitmap file. 
		/// </summary>
		/// <returns>The bitmap file portion.</returns>
		private Bitmap TakeImageScreenshot() {
			// Crops a copy of the displayed image to screenshotRect, which must already be set. If
			// Clone throws, for example for an empty or out-of-range rectangle, the drag state is
			// reset and null is returned.
			Bitmap result = null;

			var origPic = new Bitmap(pictureBoxSourceImage.Image);
			try {
				result = origPic.Clone(screenshotRect, origPic.PixelFormat);
			} catch {
				imageSearchState = DragMode.None;
			} finally {
				origPic.Dispose();
			}

			return result;
		}

		#endregion CopyMethods

		/// <summary>
		/// Searches the current screenshot for the selected image and shows the matches
		/// </summary>
		private void SearchImage() {
			// Both a screenshot file and a template path are needed; otherwise lastOperationInfo
			// is left unchanged.
			if (string.IsNullOrEmpty(GetScreenshotFullPath()) || string.IsNullOrEmpty(lastSearchImageName)) {
				return;
			}

			// Reloads the screenshot from disk, replacing any cropped image shown by mouse-over
			// mode, so matches refer to the full screenshot.
			pictureBoxSourceImage.Load(GetScreenshotFullPath());

			ClearLastSearchInfo();
			ClearScreenSelection();
			ClearLastSearchImageInfo();

			int minScore = trackBarScore.Value;
			ImageMatchResult searchResult = null;

			// searchResult is read right after Execute returns, so this code relies on the
			// callback having run by then.
			Opencv.Execute(GetScreenshotFullPath(), lastSearchImageName, minScore, Rectangle.Empty, ImageSearchAlgorithm.Advanced, new Opencv.OnSearchComplete(result => {
				lastSearchImageData = result.Data;
				searchResult = result;
			}));

			// Only sets the state; callers run RefreshUI afterwards to show the count and rebuild
			// the command.
			if (searchResult.Status == ImageMatchStatus.Found) {
				lastOperationInfo = SearchState.ImagesFound;
			} else {
				lastOperationInfo = SearchState.NoImagesFound;
			}

			// Flashes the caption to mark a finished search, then repaints so the match boxes
			// appear.
			FlashEffect.Flash(lblSequenceLogCaption, 3, Color.WhiteSmoke);
			RefreshPictureBox();
		}

		/// <summary>
		/// Refreshes the current screenshot
		/// </summary>
		private void RefreshCurrentScreenshot() {
			// clear last screenshot full path name
			SetScreenshotFullPath(String.Empty);

			// Any exception while capturing or loading moves the wizard to Failed and detaches the
			// picture-box mouse handlers.
			try {
				// create fresh screenshot of the current browser window
				string fullPath = ScreenshotHelper.GetTempBrowserScreenshot(!chkScrollToTop.Checked);
				// The earlier call with an empty name already deleted the previous file, so this
				// call only stores the new path.
				SetScreenshotFullPath(fullPath);

				// load image from created path
				pictureBoxSourceImage.Load(GetScreenshotFullPath());

				// operation timestamp
				groupBoxLeft.Text = string.Format(Resources.ImageRecWizard_DynamicFileCurrentImage, DateTime.Now.ToLongTimeString());

				// update flags
				lastOperationInfo = SearchState.ScreenshotLoaded;

				// refresh UI
				RefreshUI();

				// register for mouse events on picture box
				pictureBoxSourceImage.MouseClick += pictureBoxSourceImage_MouseClick;
				// Drag handlers are attached only after a screenshot loads, so no selection can
				// start on an empty box.
				pictureBoxSourceImage.MouseDown += pictureBox1_MouseDown;
				pictureBoxSourceImage.MouseMove += pictureBox1_MouseMove;
				pictureBoxSourceImage.MouseUp += pictureBox1_MouseUp;
			} catch (Exception) {
				// RefreshUI in the Failed branch clears both picture boxes and shows the error
				// caption.
				lastOperationInfo = SearchState.Failed;

				// refresh UI
				RefreshUI();

				// unregister mouse events on picture box
				pictureBoxSourceImage.MouseClick -= pictureBoxSourceImage_MouseClick;
				pictureBoxSourceImage.MouseDown -= pictureBox1_MouseDown;
				pictureBoxSourceImage.MouseMove -= pictureBox1_MouseMove;
				pictureBoxSourceImage.MouseUp -= pictureBox1_MouseUp;
			}
		}
		
		/// <summary>
		/// Prints the actual rect of the recorded screenshot
		/// </summary>
		private void PrintRecordedScreenshotActualImageRect() {
			// Mouse-over mode: screenshotRect must be computed before TakeImageScreenshot reads
			// it. The cropped area then replaces the screenshot in the source box, and
			// ClearScreenSelection resets screenshotRect afterwards.
			screenshotRect = GetScreenScaledRect(GetCurrentImageRect());
			pictureBoxSourceImage.Image = TakeImageScreenshot();

			ClearScreenSelection();
			ClearLastSearchInfo();
			RefreshPictureBox();

			lastOperationInfo = SearchState.ScreenshotLoaded;

			// refresh UI
			RefreshUI();

			// Checking this unchecks rbMouseOver in the same group box, whose CheckedChanged
			// handler clears the selection and runs RefreshUI again.
			rbMouseActions.Checked = true;
		}

		/// <summary>
		/// Refreshes UI
		/// </summary>
		private void RefreshUI() {
			// clear unnecessary stuff
			ClearLastSearchImageInfo();

			// ClearLastSearchImageInfo has already emptied the log, so ImagesFound rebuilds it
			// from scratch.
			switch (lastOperationInfo) {
				// A fresh screenshot discards the recorded image and template and restores the
				// default file-name marker, which disables saving and empties nothing else in the
				// command.
				case SearchState.ScreenshotLoaded:
					ClearLastSearchInfo();
					ClearScreenSelection();
					RefreshPictureBox();

					lblSequenceLogCaption.Text = String.Empty;

					// recorded image
					pictureBoxRecordedImage.Image = null;
					lastSearchImageName = String.Empty;

					txtFileName.Text = Resources.ImageRecWizard_Default_FileName;

					// update btns
					UpdateUIEnabledState();

					break;
				// Crops the selection into the recorded preview and proposes a timestamped file
				// name, which turns on the save button.
				case SearchState.AreaSelected:
					lblSequenceLogCaption.Text = Resources.ImageRecWizard_DynamicFileNameOK;
					pictureBoxRecordedImage.Image = TakeImageScreenshot();
					txtFileName.Text = DateTime.Now.ToString(Resources.ImageRecWizard_DefaultImageFormatNoExtension) + Resources.ImageRecWizard_ImageExtension;
					lastSearchImageName = String.Empty;

					// update btns
					UpdateUIEnabledState();

					break;
				// The caption shows the match count and score. Each log line gives a 1-based
				// index, confidence and X/Y, and UpdateCommand then rebuilds the command.
				case SearchState.ImagesFound:
					lblSequenceLogCaption.Text = String.Format(Resources.ImageRecWizard_DynamicFileNameAttempts, lastSearchImageData.Length, trackBarScore.Value);
					
					foreach (ImageMatchData t in lastSearchImageData) {
						txtSequenceLog.Text += String.Format(Resources.ImageRecWizard_DynamicLogAttempt, Array.IndexOf(lastSearchImageData, t) + 1, t.ConfidenceLevel, t.X, t.Y) + Environment.NewLine;
					}
					txtSequenceLog.Visible = true;

					// refresh auto correct values
					UpdateCommand();

					break;
				case SearchState.NoImagesFound:
					lblSequenceLogCaption.Text = String.Format(Resources.ImageRecWizard_DynamicFileNameNoMatch, trackBarScore.Value);

					// refresh auto correct values
					UpdateCommand();
					break;
				// Clears both images, so later drags have nothing to crop until a new screenshot
				// succeeds.
				case SearchState.Failed:
					// zero out our variables
					ClearScreenSelection();
					ClearLastSearchInfo();

					pictureBoxRecordedImage.Image = null;
					pictureBoxSourceImage.Image = null;

					lblSequenceLogCaption.Text = Resources.ImageRecWizard_DynamicErrorMessage;

					// update UI enabled values
					UpdateUIEnabledState();
					break;
			}

			// enable trackbar only when imagename is selected
			trackBarScore.Enabled = !string.IsNullOrEmpty(lastSearchImageName) && txtFileName.Text != Resources.ImageRecWizard_Default_FileName;

			// Caps the IAW spinner at the number of matches; for example, 3 matches allow 1 to 3,
			// and with no data the cap is 1.
			numericUpDownIAW.Maximum = lastSearchImageData == null ? 1 : lastSearchImageData.Length;
		}

		#region Event Handlers

		/// <summary>
		/// Handles radio buttons CheckedChanged event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void rbImageFoundAction_CheckedChanged(object sender, EventArgs e) {
			// Shows the brighter icon on whichever of the two buttons is now checked.
			rbMouseOver.Image = rbMouseOver.Checked ? Resources.magnify24_brighter : Resources.magnify24;
			rbMouseActions.Image = rbMouseActions.Checked ? Resources.mouse_pointer24_brighter : Resources.mouse_pointer24;

			ClearScreenSelection();
			ClearLastSearchInfo();
			RefreshPictureBox();

			// Switching the found-action mode always discards the selection and recorded image,
			// returning to ScreenshotLoaded.
			lastOperationInfo = SearchState.ScreenshotLoaded;
			RefreshUI();
		}

		/// <summary>
		/// Handles RefreshCurrent button click to refresh screenshot manually
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void RefreshCurrentButton_Click(object sender, EventArgs e) {
			// Wired to btnInsertNext's Click in InitializeComponent; it clears the overlays and
			// takes a new screenshot.
			ClearScreenSelection();
			ClearLastSearchInfo();
			RefreshPictureBox();

			RefreshCurrentScreenshot();
		}

		/// <summary>
		/// Handle mouse down in picture box area
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void pictureBox1_MouseDown(object sender, MouseEventArgs e) {
			// A press while an area is Selected is ignored; the MouseClick handler resets the
			// state to None, and the next press then starts a new drag.
			if (e.Button == MouseButtons.Left && imageSearchState == DragMode.None) {
				ClearLastSearchInfo();
				RefreshPictureBox();

				imageRectStartPoint = e.Location;

				imageSearchState = DragMode.Selecting;
				pictureBoxSourceImage.Cursor = Cursors.Cross;
			}
		}

		/// <summary>
		/// Handles mouse move in picture box
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void pictureBox1_MouseMove(object sender, MouseEventArgs e) {
			if (e.Button == MouseButtons.Left && imageSearchState == DragMode.Selecting) {
				Point currentCursorPoint = e.Location;

				// drawing from right to left?
				var xDistance = currentCursorPoint.X - imageRectStartPoint.X;
				var yDistance = currentCursorPoint.Y - imageRectStartPoint.Y;

				Point drawingFrom;

				// When either delta is negative, the current point becomes the rectangle's origin,
				// and the size uses absolute deltas.
				if (xDistance < 0 || yDistance < 0) {
					drawingFrom = currentCursorPoint;
				} else {
					drawingFrom = imageRectStartPoint;
				}

				// The rectangle is stored in client coordinates; GetCurrentImageRect clips it to
				// the displayed image when it is read.
				SetCurrentImageRect(new Rectangle(drawingFrom, new Size(Math.Abs(xDistance), Math.Abs(yDistance))));

				RefreshPictureBox();
			}
		}

		/// <summary>
		/// Handles mouse up in picture box
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void pictureBox1_MouseUp(object sender, MouseEventArgs e) {
			if (e.Button == MouseButtons.Left) {
				if (imageSearchState == DragMode.Selecting) {
					// Releasing at the start point counts as a cancel and returns to
					// ScreenshotLoaded.
					if (e.Location != imageRectStartPoint) {
						// Mouse-over mode crops the area into the source box at once;
						// mouse-actions mode keeps the selection, maps it to pixels and lets
						// RefreshUI crop it into the recorded preview.
						if (rbMouseOver.Checked) {
							PrintRecordedScreenshotActualImageRect();
						} else {
							imageSearchState = DragMode.Selected;
							screenshotRect = GetScreenScaledRect(GetCurrentImageRect());

							lastOperationInfo = SearchState.AreaSelected;
							RefreshUI();
						}

					} else {
						// clear screen selection
						ClearScreenSelection();

						lastOperationInfo = SearchState.ScreenshotLoaded;
						RefreshUI();
					}

					pictureBoxSourceImage.Cursor = Cursors.Default;
				}
				RefreshPictureBox();
			}


		}

		/// <summary>
		/// Handles mouse click in picture box
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void pictureBoxSourceImage_MouseClick(object sender, MouseEventArgs e) {
			// A click while an area is selected discards it.
			if (imageSearchState == DragMode.Selected) {
				ClearScreenSelection();
				RefreshPictureBox();

				lastOperationInfo = SearchState.ScreenshotLoaded;
				RefreshUI();
			}
		}

		/// <summary>
		/// Handles source picture box size changed event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void pictureBoxRiW_SizeChanged(object sender, EventArgs e) {
			// Recomputes the client rectangle from the pixel-space selection so the overlay
			// follows the new zoom.
			SetCurrentImageRect(GetFouldActualRect(screenshotRect));
		}

		/// <summary>
		/// Handles rendering of valid image - if need be
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void pictureBoxRiW_Paint(object sender, PaintEventArgs e) {
			// The selection overlay is drawn first; drawing match results clears the selection
			// when results exist.
			AnimateSuccesfullSearch(e.Graphics);
			DrawImageMatchResults(e.Graphics);
		}

		/// <summary>
		/// Handles the browse button click to open an image file
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnOpen_Click(object sender, EventArgs e) {
			// Wired to btnRefreshCurrent's Click. The dialog runs inside the two helper scopes,
			// which are disposed when it closes.
			using (SuspendDialogHookHelper dialogHook = new SuspendDialogHookHelper()) {
				using (var sdrh = new SuppressDSRecordingHelper()) {
					using (OpenFileDialog ofd = new OpenFileDialog()) {
						ofd.InitialDirectory = dataSourcesFullPath;
						ofd.Multiselect = false;
						ofd.Filter = @"PNG Files (*.png)|*.png";

						if (ofd.ShowDialog(ParentForm) == DialogResult.OK) {
							lastSearchImageName = ofd.FileName;
							// A file inside the data-sources folder is shown by name only; any
							// other location is shown as a full path. The match is an exact string
							// comparison of the directory.
							txtFileName.Text = Path.GetDirectoryName(ofd.FileName) == dataSourcesFullPath ? Path.GetFileName(ofd.FileName) : ofd.FileName;
							// The chosen template is previewed and searched against the current
							// screenshot, and RefreshUI then shows the outcome.
							pictureBoxRecordedImage.Load(lastSearchImageName);

							SearchImage();
							
							RefreshUI();
						}
					}

				}
			}
		}

		/// <summary>
		/// Saves the recorded preview as a PNG in the data-sources folder under the typed name,
		/// then searches the screenshot for it.
		/// </summary>
		private void SaveImageFile() {
			if (pictureBoxRecordedImage.Image != null) {
				// Initialize file name to be saved under Data directory
				string validFileName = StringUtils.GetValidFileName(txtFileName.Text);

				// Only relative names are accepted; a rooted path is rejected with a warning.
				if (!Path.IsPathRooted(validFileName)) {
					validFileName = Path.Combine(dataSourcesFullPath, validFileName);
					string ext = Path.GetExtension(validFileName);

					// If extension isn't png, then change it
					if (String.IsNullOrEmpty(ext)) {
						// A name without an extension gets the configured image extension. A
						// different extension shows a warning and returns before RefreshUI.
						validFileName = Path.ChangeExtension(validFileName, Resources.ImageRecWizard_ImageExtension);
					} else
					{
						if (ext != Resources.ImageRecWizard_ImageExtension)
						{
							MessageBox.Show(Resources.Message_InvalidExtension, AssemblyHelper.AssemblyProduct, MessageBoxButtons.OK, MessageBoxIcon.Warning);
							return;
						}
					}
						
						

					// After saving, the box shows only the file name, which is the form
					// btnOpen_Click uses for files in this folder.
					txtFileName.Text = Path.GetFileName(validFileName);

					// Save function
					pictureBoxRecordedImage.Image.Save(validFileName, ImageFormat.Png);

					// The saved file becomes the template, so SearchImage runs against the
					// screenshot just captured.
					lastSearchImageName = validFileName;

					ClearScreenSelection();

					SearchImage();
				} else {
					MessageBox.Show(String.Format(Resources.Message_RelativeFileExpected, txtFileName.Text), AssemblyHelper.AssemblyProduct, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}

			// Also runs when there is no recorded image or the path was rejected, keeping the UI
			// in step with lastOperationInfo.
			RefreshUI();
		}

		/// <summary>
		/// Handles imagename "save" button click event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnSave_Click(object sender, EventArgs e) {
			SaveImageFile();
		}

		/// <summary>
		/// Recalculates the results of image match when the trackbar is released
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void trackBarScore_MouseUp(object sender, MouseEventArgs e) {
			// The search reruns only after the trackbar value has changed; the command is rebuilt
			// either way because the score feeds {2}.
			if (trackbarIsUp) {
				SearchImage();
				RefreshUI();
			}

			UpdateCommand();
		}

		/// <summary>
		/// Handles test command button click
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnInsert_Click(object sender, EventArgs e) {
			// Wired to btnPlay's Click. It plays the command lines once and restores the player's
			// replay, silent and repeat settings in finally, even on failure.
			if (txtCommand.Text.Trim().Length == 0) {
				return;
			}

			ClearScreenSelection();
			ClearLastSearchImageInfo();

			MacroPlayer player = MacroManager.Instance.Player;

			bool replayEnabled = player.ReplayEnabled;
			bool silentMode = player.SilentMode;
			int repeatCount = player.RepeatCount;

			player.ReplayEnabled = false;
			player.SilentMode = true;
			player.RepeatCount = 0;

			try {
				// Splits on Environment.NewLine and drops empty lines, so each remaining line is
				// parsed as one command.
				List<String> subCommands = new List<String>(txtCommand.Text.Split(new[] {Environment.NewLine}, StringSplitOptions.RemoveEmptyEntries));

				List<Command> result = subCommands.ConvertAll(x => Command.FromString(x, -1));

				// Commands play in order; the first exception stops the rest, and its message,
				// shortened to 150 characters, appears in the caption.
				result.ForEach(cmd => cmd.Play(true));

				lblSequenceLogCaption.Text = Resources.ImageRecWizard_Test_Passed;
			} catch (Exception ex) {
				string exceptionMessage = StringUtils.ShortenString(ex.Message, 150);

				lblSequenceLogCaption.Text = String.Format(Resources.ImageRecWizard_Test_Failed, exceptionMessage);
			} finally {
				player.ReplayEnabled = replayEnabled;
				player.SilentMode = silentMode;
				player.RepeatCount = repeatCount;

				// Runs after every test, whether it passed or failed.
				player.UninitializeDSPlayback(MacroManager.Instance.WebBrowser);
			}
		}

		/// <summary>
		/// Handles "Record this step" button click
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnInsertNext_Click(object sender, EventArgs e) {
			// Wired to btnInsert's Click. It works only in Record mode and adds each command line
			// to the recorder.
			if (MacroManager.Instance.Mode != PlayRecordMode.Record) {
			    return;
			}

            try {
				string[] subCommands = txtCommand.Text.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);

				for (int i = 0; i < subCommands.Length;i++ )
				{
				    // Commands are added one at a time, so lines parsed before a failing one stay
				    // recorded. Only MacroLoadException is caught here.
				    Command result = Command.FromString(subCommands[i], -1);
					MacroManager.Instance.Recorder.AddCustomCommand(result);
				}
			} catch(MacroLoadException) {
				// what the heck is wrong with this command?
                MessageBox.Show(Resources.Message_InvalidCommand, AssemblyHelper.AssemblyProduct, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		/// <summary>
		/// Handles recognition option radio buttons' check changed event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void rbCustom_CheckedChanged(object sender, EventArgs e) {
			// Shared by all four recognition radios. The custom image-name box is editable only
			// while rbPrimary is checked, and its text feeds {3}.
			if (rbPrimary.Checked) {
				txtImageFileName.Enabled = true;
				txtImageFileName.Focus();
			} else {
                txtImageFileName.Enabled = false;
			}

			UpdateCommand();
		}

		/// <summary>
		/// Handles IAW (Image Access Wait) value changed event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void numericUpDownFind_ValueChanged(object sender, EventArgs e) {
			// The IAW value is placeholder {0} in the command templates.
			UpdateCommand();


		}

		/// <summary>
		/// Handles link to manualfor Macros
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void lnkLearnMoreWaitForIMG_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				// Opens the help page through the shell. If that throws, the user is asked whether
				// to open it in the hosted browser instead, with Type.Missing filling the optional
				// COM arguments.
				Process.Start(UrlFormatHelper.GetUrlWiki("IAW"));
			}
			catch (Exception)
			{
				if (MessageBox.Show(Resources.EMessage_Process_Start_Error_Ask_IE, AssemblyHelper.AssemblyProduct, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
				{
					object missing = Type.Missing;
					MacroManager.Instance.WebBrowser.Navigate(UrlFormatHelper.GetUrlWiki("IAW"), ref missing, ref missing, ref missing, ref missing);

				}
			}
		}

		/// <summary>
		/// Handles form close button click
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnClose_Click(object sender, EventArgs e) {
			// btnClose is also the form's CancelButton, so Escape closes the form too.
			Close();
		}

		/// <summary>
		/// Handles "Refresh" button click
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnRefreshCurrent_Click(object sender, EventArgs e) {
			// Wired to btnOpen's Click. With no screenshot yet it captures one; otherwise it
			// reloads the existing file from disk without a new capture, discarding the selection
			// and any crop.
			if (string.IsNullOrEmpty(GetScreenshotFullPath())) {
				RefreshCurrentScreenshot();
				return;
			}

			ClearScreenSelection();
			ClearLastSearchInfo();
			RefreshPictureBox();

			pictureBoxSourceImage.Load(GetScreenshotFullPath());

			lastOperationInfo = SearchState.ScreenshotLoaded;
			RefreshUI();
		}

		private void MacroManager_ModeChanged(object sender, ModeChangedEventArgs e) {
			// Keeps btnInsert in step with Record mode while the form is open.
			UpdateUIEnabledState();
		}

		/// <summary>
		/// Handles link to manualfor Image Recognition Wizard
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void lnkLearnMoreImages_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
			try {
				// Same shell-then-browser fallback as the IAW help link, for the wizard's own help
				// page.
				Process.Start(UrlFormatHelper.GetUrlWiki("image-recognition-wizard"));
			} catch (Exception) {
				if (MessageBox.Show(Resources.EMessage_Process_Start_Error_Ask_IE, AssemblyHelper.AssemblyProduct, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) {
					object missing = Type.Missing;
					MacroManager.Instance.WebBrowser.Navigate(UrlFormatHelper.GetUrlWiki("image-recognition-wizard"), ref missing, ref missing, ref missing, ref missing);

				}
			}
		}

		/// <summary>
		/// Handles 'ideal options' check changed event by switching the recorded image zoom
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void chkAutoCorrect_CheckedChanged(object sender, EventArgs e) {
			// The ideal-options check switches the recorded preview between Zoom and centered
			// sizing.
			pictureBoxRecordedImage.SizeMode = chkAutoCorrect.Checked
			? PictureBoxSizeMode.Zoom
			: PictureBoxSizeMode.CenterImage;
			pictureBoxRecordedImage.Refresh();
		}

		/// <summary>
		/// Handles 'scroll to top' check changed event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ChkScrollToTopCheckedChanged(object sender, EventArgs e) {
			// The scroll option changes how the capture is taken, so a new screenshot is captured
			// right away; the helper receives the negation of the check.
			ClearScreenSelection();
			ClearLastSearchInfo();
			RefreshPictureBox();

			RefreshCurrentScreenshot();
		}

		#endregion Event Handlers


		#endregion

		#region Dispose() method

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			// Only the designer container is disposed here; the temporary screenshot is deleted in
			// FormClosing.
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion Dispose() method

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
            this.groupBoxLeft = new System.Windows.Forms.GroupBox();
            this.btnOpen = new System.Windows.Forms.Button();
            this.rbMouseOver = new System.Windows.Forms.RadioButton();
            this.rbMouseActions = new System.Windows.Forms.RadioButton();
            this.chkScrollToTop = new System.Windows.Forms.CheckBox();
            this.btnInsertNext = new RoundedButton();
            this.pictureBoxSourceImage = new System.Windows.Forms.PictureBox();
            this.groupBoxRight = new System.Windows.Forms.GroupBox();
            this.btnRefreshCurrent = new System.Windows.Forms.Button();
            this.txtFileName = new System.Windows.Forms.TextBox();
            this.chkAutoCorrect = new System.Windows.Forms.CheckBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.trackBarScore = new System.Windows.Forms.TrackBar();
            this.lblTrackbarCaption = new System.Windows.Forms.Label();
            this.lblTrackbarMin = new System.Windows.Forms.Label();
            this.lblTrackbarValue = new System.Windows.Forms.Label();
            this.lblTrackbarMax = new System.Windows.Forms.Label();
            this.btnSave = new RoundedButton();
            this.pictureBoxRecordedImage = new System.Windows.Forms.PictureBox();
            this.groupBoxRecOps = new System.Windows.Forms.GroupBox();
            this.lblRecognitionAttempts = new System.Windows.Forms.Label();
            this.numericUpDownIAW = new System.Windows.Forms.NumericUpDown();
            this.lblRecProps = new System.Windows.Forms.Label();
            this.btnInsert = new RoundedButton();
            this.btnPlay = new RoundedButton();
            this.txtCommand = new System.Windows.Forms.TextBox();
            this.grpHowRecognize = new valdaNia.WinUI.Common.RadioPanel();
            this.lnkLearnMoreWaitForIMG = new System.Windows.Forms.LinkLabel();
            this.txtImageFileName = new System.Windows.Forms.TextBox();
            this.rbPrimary = new System.Windows.Forms.RadioButton();
            this.rbSecondary1 = new System.Windows.Forms.RadioButton();
            this.rbSecondary2 = new System.Windows.Forms.RadioButton();
            this.rbCustom = new System.Windows.Forms.RadioButton();
            this.lblWaitFound = new System.Windows.Forms.Label();
            this.btnClose = new RoundedButton();
            this.groupBoxSequenceLog = new System.Windows.Forms.GroupBox();
            this.txtSequenceLog = new System.Windows.Forms.TextBox();
            this.lblSequenceLogCaption = new System.Windows.Forms.Label();
            this.lnkLearnMoreImages = new System.Windows.Forms.LinkLabel();
            this.groupBoxLeft.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSourceImage)).BeginInit();
            this.groupBoxRight.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarScore)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRecordedImage)).BeginInit();
            this.groupBoxRecOps.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownIAW)).BeginInit();
            this.grpHowRecognize.SuspendLayout();
            this.groupBoxSequenceLog.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxLeft
            // 
            this.groupBoxLeft.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxLeft.Controls.Add(this.btnOpen);
            this.groupBoxLeft.Controls.Add(this.rbMouseOver);
            this.groupBoxLeft.Controls.Add(this.rbMouseActions);
            this.groupBoxLeft.Controls.Add(this.chkScrollToTop);
            this.groupBoxLeft.Controls.Add(this.btnInsertNext);
            this.groupBoxLeft.Controls.Add(this.pictureBoxSourceImage);
            this.groupBoxLeft.Location = new System.Drawing.Point(11, 12);
            this.groupBoxLeft.Name = "groupBoxLeft";
            this.groupBoxLeft.Size = new System.Drawing.Size(347, 609);
            this.groupBoxLeft.TabIndex = 0;
            this.groupBoxLeft.TabStop = false;
            this.groupBoxLeft.Text = "STEP 1: Define CLICK COMMAND condition";
            // 
            // btnOpen
            // 
            this.btnOpen.FlatAppearance.BorderSize = 0;
            this.btnOpen.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOpen.Image = global::valdaNia.WinUI.Common.Properties.Resources.refresh24;
            this.btnOpen.Location = new System.Drawing.Point(82, 17);
            this.btnOpen.Name = "btnOpen";
            this.btnOpen.Padding = new System.Windows.Forms.Padding(2);
            this.btnOpen.Size = new System.Drawing.Size(28, 28);
            this.btnOpen.TabIndex = 0;
            this.btnOpen.Click += new System.EventHandler(this.btnRefreshCurrent_Click);
            // 
            // rbMouseOver
            // 
            this.rbMouseOver.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbMouseOver.FlatAppearance.BorderSize = 0;
            this.rbMouseOver.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rbMouseOver.Image = global::valdaNia.WinUI.Common.Properties.Resources.magnify24;
            this.rbMouseOver.Location = new System.Drawing.Point(44, 17);
            this.rbMouseOver.Name = "rbMouseOver";
            this.rbMouseOver.Padding = new System.Windows.Forms.Padding(2);
            this.rbMouseOver.Size = new System.Drawing.Size(28, 28);
            this.rbMouseOver.TabIndex = 8;
            this.rbMouseOver.UseVisualStyleBackColor = true;
            this.rbMouseOver.CheckedChanged += new System.EventHandler(this.rbImageFoundAction_CheckedChanged);
            // 
            // rbMouseActions
            // 
            this.rbMouseActions.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbMouseActions.Checked = true;
            this.rbMouseActions.FlatAppearance.BorderSize = 0;
            this.rbMouseActions.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rbMouseActions.Image = global::valdaNia.WinUI.Common.Properties.Resources.mouse_pointer24_brighter;
            this.rbMouseActions.Location = new System.Drawing.Point(6, 17);
            this.rbMouseActions.Name = "rbMouseActions";
            this.rbMouseActions.Padding = new System.Windows.Forms.Padding(2);
            this.rbMouseActions.Size = new System.Drawing.Size(28, 28);
            this.rbMouseActions.TabIndex = 7;
            this.rbMouseActions.TabStop = true;
            this.rbMouseActions.UseVisualStyleBackColor = true;
            // 
            // chkScrollToTop
            // 
            this.chkScrollToTop.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkScrollToTop.AutoSize = true;
            this.chkScrollToTop.Location = new System.Drawing.Point(6, 580);
            this.chkScrollToTop.Name = "chkScrollToTop";
            this.chkScrollToTop.Size = new System.Drawing.Size(130, 17);
            this.chkScrollToTop.TabIndex = 5;
            this.chkScrollToTop.Text = "Send Ctrl + Home Key";
            this.chkScrollToTop.UseVisualStyleBackColor = true;
            this.chkScrollToTop.CheckedChanged += new System.EventHandler(this.ChkScrollToTopCheckedChanged);
            // 
            // btnInsertNext
            // 
            this.btnInsertNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnInsertNext.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(123)))), ((int)(((byte)(137)))));
            this.btnInsertNext.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnInsertNext.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnInsertNext.ForeColor = System.Drawing.Color.White;
            this.btnInsertNext.Location = new System.Drawing.Point(241, 572);
            this.btnInsertNext.Name = "btnInsertNext";
            this.btnInsertNext.Radius = 10;
            this.btnInsertNext.Size = new System.Drawing.Size(100, 32);
            this.btnInsertNext.TabIndex = 9;
            this.btnInsertNext.Text = "Save to Macro";
            this.btnInsertNext.UseVisualStyleBackColor = false;
            this.btnInsertNext.Click += new System.EventHandler(this.RefreshCurrentButton_Click);
            // 
            // pictureBoxSourceImage
            // 
            this.pictureBoxSourceImage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBoxSourceImage.Location = new System.Drawing.Point(6, 55);
            this.pictureBoxSourceImage.Name = "pictureBoxSourceImage";
            this.pictureBoxSourceImage.Size = new System.Drawing.Size(335, 513);
            this.pictureBoxSourceImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBoxSourceImage.TabIndex = 0;
            this.pictureBoxSourceImage.TabStop = false;
            this.pictureBoxSourceImage.SizeChanged += new System.EventHandler(this.pictureBoxRiW_SizeChanged);
            this.pictureBoxSourceImage.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBoxRiW_Paint);
            // 
            // groupBoxRight
            // 
            this.groupBoxRight.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxRight.Controls.Add(this.btnRefreshCurrent);
            this.groupBoxRight.Controls.Add(this.txtFileName);
            this.groupBoxRight.Controls.Add(this.chkAutoCorrect);
            this.groupBoxRight.Controls.Add(this.tableLayoutPanel1);
            this.groupBoxRight.Controls.Add(this.btnSave);
            this.groupBoxRight.Controls.Add(this.pictureBoxRecordedImage);
            this.groupBoxRight.Location = new System.Drawing.Point(365, 141);
            this.groupBoxRight.Name = "groupBoxRight";
            this.groupBoxRight.Size = new System.Drawing.Size(409, 280);
            this.groupBoxRight.TabIndex = 1;
            this.groupBoxRight.TabStop = false;
            this.groupBoxRight.Text = "STEP 2: Determine active area";
            // 
            // btnRefreshCurrent
            // 
            this.btnRefreshCurrent.FlatAppearance.BorderSize = 0;
            this.btnRefreshCurrent.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnRefreshCurrent.Image = global::valdaNia.WinUI.Common.Properties.Resources.browse24;
            this.btnRefreshCurrent.Location = new System.Drawing.Point(8, 18);
            this.btnRefreshCurrent.Name = "btnRefreshCurrent";
            this.btnRefreshCurrent.Size = new System.Drawing.Size(31, 27);
            this.btnRefreshCurrent.TabIndex = 12;
            this.btnRefreshCurrent.UseVisualStyleBackColor = true;
            this.btnRefreshCurrent.Click += new System.EventHandler(this.btnOpen_Click);
            // 
            // txtFileName
            // 
            this.txtFileName.Location = new System.Drawing.Point(47, 21);
            this.txtFileName.Name = "txtFileName";
            this.txtFileName.Size = new System.Drawing.Size(247, 20);
            this.txtFileName.TabIndex = 11;
            // 
            // chkAutoCorrect
            // 
            this.chkAutoCorrect.AutoSize = true;
            this.chkAutoCorrect.Location = new System.Drawing.Point(8, 48);
            this.chkAutoCorrect.Name = "chkAutoCorrect";
            this.chkAutoCorrect.Size = new System.Drawing.Size(107, 17);
            this.chkAutoCorrect.TabIndex = 10;
            this.chkAutoCorrect.Text = "Use ideal options";
            this.chkAutoCorrect.UseVisualStyleBackColor = true;
            this.chkAutoCorrect.CheckedChanged += new System.EventHandler(this.chkAutoCorrect_CheckedChanged);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 64.21053F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 35.78947F));
            this.tableLayoutPanel1.Controls.Add(this.trackBarScore, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblTrackbarCaption, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblTrackbarMin, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.lblTrackbarValue, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.lblTrackbarMax, 0, 3);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(303, 59);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33334F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33334F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(95, 215);
            this.tableLayoutPanel1.TabIndex = 9;
            // 
            // trackBarScore
            // 
            this.trackBarScore.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.trackBarScore.LargeChange = 10;
            this.trackBarScore.Location = new System.Drawing.Point(13, 3);
            this.trackBarScore.Maximum = 100;
            this.trackBarScore.Name = "trackBarScore";
            this.trackBarScore.Orientation = System.Windows.Forms.Orientation.Vertical;
            this.tableLayoutPanel1.SetRowSpan(this.trackBarScore, 3);
            this.trackBarScore.Size = new System.Drawing.Size(45, 183);
            this.trackBarScore.TabIndex = 1;
            this.trackBarScore.TickFrequency = 5;
            this.trackBarScore.TickStyle = System.Windows.Forms.TickStyle.Both;
            this.trackBarScore.Value = 95;
            this.trackBarScore.ValueChanged += new System.EventHandler(delegate
                                                                       {
                                                                           lblTrackbarValue.Text = trackBarScore.Value.ToString();
                                                                           trackbarIsUp = true;
                                                                       });
            this.trackBarScore.MouseUp += new System.Windows.Forms.MouseEventHandler(this.trackBarScore_MouseUp);
            // 
            // lblTrackbarCaption
            // 
            this.lblTrackbarCaption.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblTrackbarCaption.AutoSize = true;
            this.lblTrackbarCaption.Location = new System.Drawing.Point(67, 0);
            this.lblTrackbarCaption.Name = "lblTrackbarCaption";
            this.lblTrackbarCaption.Size = new System.Drawing.Size(25, 13);
            this.lblTrackbarCaption.TabIndex = 6;
            this.lblTrackbarCaption.Text = "Min.";
            this.lblTrackbarCaption.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblTrackbarMin
            // 
            this.lblTrackbarMin.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lblTrackbarMin.AutoSize = true;
            this.lblTrackbarMin.Location = new System.Drawing.Point(79, 176);
            this.lblTrackbarMin.Name = "lblTrackbarMin";
            this.lblTrackbarMin.Size = new System.Drawing.Size(13, 13);
            this.lblTrackbarMin.TabIndex = 5;
            this.lblTrackbarMin.Text = "0";
            this.lblTrackbarMin.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblTrackbarValue
            // 
            this.lblTrackbarValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblTrackbarValue.AutoSize = true;
            this.lblTrackbarValue.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTrackbarValue.Location = new System.Drawing.Point(71, 63);
            this.lblTrackbarValue.Name = "lblTrackbarValue";
            this.lblTrackbarValue.Size = new System.Drawing.Size(21, 63);
            this.lblTrackbarValue.TabIndex = 7;
            this.lblTrackbarValue.Text = "1";
            this.lblTrackbarValue.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblTrackbarMax
            // 
            this.lblTrackbarMax.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblTrackbarMax.AutoSize = true;
            this.tableLayoutPanel1.SetColumnSpan(this.lblTrackbarMax, 2);
            this.lblTrackbarMax.Location = new System.Drawing.Point(3, 189);
            this.lblTrackbarMax.Name = "lblTrackbarMax";
            this.lblTrackbarMax.Size = new System.Drawing.Size(61, 26);
            this.lblTrackbarMax.TabIndex = 4;
            this.lblTrackbarMax.Text = "The greater the value the stricter the comparison";
            // 
            // btnSave
            // 
            this.btnSave.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(123)))), ((int)(((byte)(137)))));
            this.btnSave.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSave.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnSave.ForeColor = System.Drawing.Color.White;
            this.btnSave.Location = new System.Drawing.Point(303, 16);
            this.btnSave.Name = "btnSave";
            this.btnSave.Radius = 10;
            this.btnSave.Size = new System.Drawing.Size(100, 32);
            this.btnSave.TabIndex = 13;
            this.btnSave.Text = "Save file to disk";
            this.btnSave.UseVisualStyleBackColor = false;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // pictureBoxRecordedImage
            // 
            this.pictureBoxRecordedImage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.pictureBoxRecordedImage.Location = new System.Drawing.Point(6, 71);
            this.pictureBoxRecordedImage.Name = "pictureBoxRecordedImage";
            this.pictureBoxRecordedImage.Size = new System.Drawing.Size(288, 203);
            this.pictureBoxRecordedImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBoxRecordedImage.TabIndex = 0;
            this.pictureBoxRecordedImage.TabStop = false;
            // 
            // groupBoxRecOps
            // 
            this.groupBoxRecOps.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxRecOps.Controls.Add(this.lblRecognitionAttempts);
            this.groupBoxRecOps.Controls.Add(this.numericUpDownIAW);
            this.groupBoxRecOps.Controls.Add(this.lblRecProps);
            this.groupBoxRecOps.Controls.Add(this.btnInsert);
            this.groupBoxRecOps.Controls.Add(this.btnPlay);
            this.groupBoxRecOps.Controls.Add(this.txtCommand);
            this.groupBoxRecOps.Controls.Add(this.grpHowRecognize);
            this.groupBoxRecOps.Controls.Add(this.lblWaitFound);
            this.groupBoxRecOps.Location = new System.Drawing.Point(365, 430);
            this.groupBoxRecOps.Name = "groupBoxRecOps";
            this.groupBoxRecOps.Size = new System.Drawing.Size(409, 190);
            this.groupBoxRecOps.TabIndex = 2;
            this.groupBoxRecOps.TabStop = false;
            this.groupBoxRecOps.Text = "STEP 3: Define recognition options";
            // 
            // lblRecognitionAttempts
            // 
            this.lblRecognitionAttempts.AutoSize = true;
            this.lblRecognitionAttempts.Location = new System.Drawing.Point(306, 22);
            this.lblRecognitionAttempts.Name = "lblRecognitionAttempts";
            this.lblRecognitionAttempts.Size = new System.Drawing.Size(29, 13);
            this.lblRecognitionAttempts.TabIndex = 42;
            this.lblRecognitionAttempts.Text = "IAW:";
            // 
            // numericUpDownIAW
            // 
            this.numericUpDownIAW.Location = new System.Drawing.Point(341, 19);
            this.numericUpDownIAW.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownIAW.Name = "numericUpDownIAW";
            this.numericUpDownIAW.Size = new System.Drawing.Size(57, 20);
            this.numericUpDownIAW.TabIndex = 41;
            this.numericUpDownIAW.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownIAW.ValueChanged += new System.EventHandler(this.numericUpDownFind_ValueChanged);
            // 
            // lblRecProps
            // 
            this.lblRecProps.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblRecProps.AutoSize = true;
            this.lblRecProps.Location = new System.Drawing.Point(6, 116);
            this.lblRecProps.Name = "lblRecProps";
            this.lblRecProps.Size = new System.Drawing.Size(119, 13);
            this.lblRecProps.TabIndex = 40;
            this.lblRecProps.Text = "Resulting CLICK command:";
            // 
            // btnInsert
            // 
            this.btnInsert.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnInsert.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(123)))), ((int)(((byte)(137)))));
            this.btnInsert.Enabled = false;
            this.btnInsert.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnInsert.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnInsert.ForeColor = System.Drawing.Color.White;
            this.btnInsert.Location = new System.Drawing.Point(303, 89);
            this.btnInsert.Name = "btnInsert";
            this.btnInsert.Radius = 10;
            this.btnInsert.Size = new System.Drawing.Size(100, 32);
            this.btnInsert.TabIndex = 43;
            this.btnInsert.Text = "Send test command";
            this.btnInsert.UseVisualStyleBackColor = false;
            this.btnInsert.Click += new System.EventHandler(this.btnInsertNext_Click);
            // 
            // btnPlay
            // 
            this.btnPlay.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnPlay.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(123)))), ((int)(((byte)(137)))));
            this.btnPlay.Enabled = false;
            this.btnPlay.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnPlay.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnPlay.ForeColor = System.Drawing.Color.White;
            this.btnPlay.Location = new System.Drawing.Point(303, 51);
            this.btnPlay.Name = "btnPlay";
            this.btnPlay.Radius = 10;
            this.btnPlay.Size = new System.Drawing.Size(100, 32);
            this.btnPlay.TabIndex = 44;
            this.btnPlay.Text = "Save to Macro";
            this.btnPlay.UseVisualStyleBackColor = false;
            this.btnPlay.Click += new System.EventHandler(this.btnInsert_Click);
            // 
            // txtCommand
            // 
            this.txtCommand.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtCommand.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(167)))), ((int)(((byte)(169)))), ((int)(((byte)(172)))));
            this.txtCommand.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtCommand.Location = new System.Drawing.Point(7, 132);
            this.txtCommand.Multiline = true;
            this.txtCommand.Name = "txtCommand";
            this.txtCommand.ReadOnly = true;
            this.txtCommand.Size = new System.Drawing.Size(396, 47);
            this.txtCommand.TabIndex = 39;
            // 
            // grpHowRecognize
            // 
            this.grpHowRecognize.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpHowRecognize.Controls.Add(this.lnkLearnMoreWaitForIMG);
            this.grpHowRecognize.Controls.Add(this.txtImageFileName);
            this.grpHowRecognize.Controls.Add(this.rbCustom);
            this.grpHowRecognize.Controls.Add(this.rbPrimary);
            this.grpHowRecognize.Controls.Add(this.rbSecondary2);
            this.grpHowRecognize.Controls.Add(this.rbSecondary1);
            this.grpHowRecognize.Location = new System.Drawing.Point(9, 13);
            this.grpHowRecognize.Name = "grpHowRecognize";
            this.grpHowRecognize.Size = new System.Drawing.Size(287, 101);
            this.grpHowRecognize.TabIndex = 34;
            this.grpHowRecognize.ValueMember = "ImageFoundAction";
            // 
            // lnkLearnMoreWaitForIMG
            // 
            this.lnkLearnMoreWaitForIMG.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(86)))), ((int)(((byte)(76)))));
            this.lnkLearnMoreWaitForIMG.AutoSize = true;
            this.lnkLearnMoreWaitForIMG.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(2)))), ((int)(((byte)(107)))), ((int)(((byte)(120)))));
            this.lnkLearnMoreWaitForIMG.Location = new System.Drawing.Point(168, 78);
            this.lnkLearnMoreWaitForIMG.Name = "lnkLearnMoreWaitForIMG";
            this.lnkLearnMoreWaitForIMG.Size = new System.Drawing.Size(70, 13);
            this.lnkLearnMoreWaitForIMG.TabIndex = 26;
            this.lnkLearnMoreWaitForIMG.TabStop = true;
            this.lnkLearnMoreWaitForIMG.Text = "Learn more...";
            this.lnkLearnMoreWaitForIMG.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkLearnMoreWaitForIMG_LinkClicked);
            // 
            // txtImageFileName
            // 
            this.txtImageFileName.Enabled = false;
            this.txtImageFileName.Location = new System.Drawing.Point(171, 53);
            this.txtImageFileName.Name = "txtImageFileName";
            this.txtImageFileName.Size = new System.Drawing.Size(100, 20);
            this.txtImageFileName.TabIndex = 25;
            this.txtImageFileName.Text = "My_IMAGE.PNG";
            this.txtImageFileName.TextChanged += new System.EventHandler(this.txtImageFileName_TextChanged);
            // 
            // rbPrimary
            // 
            this.rbPrimary.AutoSize = true;
            this.rbPrimary.Location = new System.Drawing.Point(15, 53);
            this.rbPrimary.Name = "rbPrimary";
            this.rbPrimary.Size = new System.Drawing.Size(144, 17);
            this.rbPrimary.TabIndex = 23;
            this.rbPrimary.Tag = "&quot;Re-perform the recorded action.&quot;";
            this.rbPrimary.Text = ":Something like this should exist";
            this.rbPrimary.UseVisualStyleBackColor = true;
            this.rbPrimary.CheckedChanged += new System.EventHandler(this.rbCustom_CheckedChanged);
            // 
            // rbSecondary1
            // 
            this.rbSecondary1.AutoSize = true;
            this.rbSecondary1.Checked = true;
            this.rbSecondary1.Location = new System.Drawing.Point(15, 7);
            this.rbSecondary1.Name = "rbSecondary1";
            this.rbSecondary1.Size = new System.Drawing.Size(229, 17);
            this.rbSecondary1.TabIndex = 21;
            this.rbSecondary1.TabStop = true;
            this.rbSecondary1.Tag = "0";
            this.rbSecondary1.Text = ":I want to SEND A MOUSE CLICK COMMAND here";
            this.rbSecondary1.UseVisualStyleBackColor = true;
            this.rbSecondary1.CheckedChanged += new System.EventHandler(this.rbCustom_CheckedChanged);
            // 
            // rbSecondary2
            // 
            this.rbSecondary2.AutoSize = true;
            this.rbSecondary2.Location = new System.Drawing.Point(15, 30);
            this.rbSecondary2.Name = "rbSecondary2";
            this.rbSecondary2.Size = new System.Drawing.Size(108, 17);
            this.rbSecondary2.TabIndex = 22;
            this.rbSecondary2.Tag = "&quot;Try something similar.&quot;";
            this.rbSecondary2.Text = ":Something similar";
            this.rbSecondary2.UseVisualStyleBackColor = true;
            this.rbSecondary2.CheckedChanged += new System.EventHandler(this.rbCustom_CheckedChanged);
            // 
            // rbCustom
            // 
            this.rbCustom.AutoSize = true;
            this.rbCustom.Location = new System.Drawing.Point(15, 76);
            this.rbCustom.Name = "rbCustom";
            this.rbCustom.Size = new System.Drawing.Size(138, 17);
            this.rbCustom.TabIndex = 24;
            this.rbCustom.Tag = "&quot;Jump to the specified MACRO or TAG (custom).&quot;";
            this.rbCustom.Text = ":I want to use another IMAGE";
            this.rbCustom.UseVisualStyleBackColor = true;
            this.rbCustom.CheckedChanged += new System.EventHandler(this.rbCustom_CheckedChanged);
            // 
            // lblWaitFound
            // 
            this.lblWaitFound.AutoSize = true;
            this.lblWaitFound.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lblWaitFound.Location = new System.Drawing.Point(-25, -23);
            this.lblWaitFound.Name = "lblWaitFound";
            this.lblWaitFound.Size = new System.Drawing.Size(217, 13);
            this.lblWaitFound.TabIndex = 38;
            this.lblWaitFound.Text = "Message Panel";
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(123)))), ((int)(((byte)(137)))));
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnClose.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnClose.ForeColor = System.Drawing.Color.White;
            this.btnClose.Location = new System.Drawing.Point(674, 626);
            this.btnClose.Name = "btnClose";
            this.btnClose.Radius = 10;
            this.btnClose.Size = new System.Drawing.Size(100, 32);
            this.btnClose.TabIndex = 6;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = false;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // groupBoxSequenceLog
            // 
            this.groupBoxSequenceLog.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxSequenceLog.Controls.Add(this.txtSequenceLog);
            this.groupBoxSequenceLog.Controls.Add(this.lblSequenceLogCaption);
            this.groupBoxSequenceLog.Location = new System.Drawing.Point(365, 12);
            this.groupBoxSequenceLog.Name = "groupBoxSequenceLog";
            this.groupBoxSequenceLog.Size = new System.Drawing.Size(409, 120);
            this.groupBoxSequenceLog.TabIndex = 4;
            this.groupBoxSequenceLog.TabStop = false;
            this.groupBoxSequenceLog.Text = "STEP 0: Review the idea";
            // 
            // txtSequenceLog
            // 
            this.txtSequenceLog.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSequenceLog.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(167)))), ((int)(((byte)(169)))), ((int)(((byte)(172)))));
            this.txtSequenceLog.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSequenceLog.Location = new System.Drawing.Point(8, 69);
            this.txtSequenceLog.Multiline = true;
            this.txtSequenceLog.Name = "txtSequenceLog";
            this.txtSequenceLog.ReadOnly = true;
            this.txtSequenceLog.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtSequenceLog.Size = new System.Drawing.Size(393, 35);
            this.txtSequenceLog.TabIndex = 1;
            this.txtSequenceLog.Visible = false;
            // 
            // lblSequenceLogCaption
            // 
            this.lblSequenceLogCaption.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblSequenceLogCaption.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(86)))), ((int)(((byte)(76)))));
            this.lblSequenceLogCaption.Location = new System.Drawing.Point(8, 15);
            this.lblSequenceLogCaption.Name = "lblSequenceLogCaption";
            this.lblSequenceLogCaption.Size = new System.Drawing.Size(389, 51);
            this.lblSequenceLogCaption.TabIndex = 0;
            this.lblSequenceLogCaption.Text = "How do you ensure where the IMAGE appears?\r\nUse the Image Recognition Wizard to s" +
    "how you IDEAL SETTINGS";
            this.lblSequenceLogCaption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lnkLearnMoreImages
            // 
            this.lnkLearnMoreImages.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(86)))), ((int)(((byte)(76)))));
            this.lnkLearnMoreImages.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lnkLearnMoreImages.AutoSize = true;
            this.lnkLearnMoreImages.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(2)))), ((int)(((byte)(107)))), ((int)(((byte)(120)))));
            this.lnkLearnMoreImages.Location = new System.Drawing.Point(14, 637);
            this.lnkLearnMoreImages.Name = "lnkLearnMoreImages";
            this.lnkLearnMoreImages.Size = new System.Drawing.Size(179, 13);
            this.lnkLearnMoreImages.TabIndex = 5;
            this.lnkLearnMoreImages.TabStop = true;
            this.lnkLearnMoreImages.Text = "Learn more about Image Recognition";
            this.lnkLearnMoreImages.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkLearnMoreImages_LinkClicked);
            // 
            // IRWizard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(784, 662);
            this.Controls.Add(this.lnkLearnMoreImages);
            this.Controls.Add(this.groupBoxSequenceLog);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.groupBoxRecOps);
            this.Controls.Add(this.groupBoxRight);
            this.Controls.Add(this.groupBoxLeft);
            this.MinimumSize = new System.Drawing.Size(800, 700);
            this.Name = "IRWizard";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Click Command Wizard";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormClosingHandler);
            this.Load += new System.EventHandler(this.LoadHandler);
            this.groupBoxLeft.ResumeLayout(false);
            this.groupBoxLeft.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSourceImage)).EndInit();
            this.groupBoxRight.ResumeLayout(false);
            this.groupBoxRight.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarScore)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRecordedImage)).EndInit();
            this.groupBoxRecOps.ResumeLayout(false);
            this.groupBoxRecOps.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownIAW)).EndInit();
            this.grpHowRecognize.ResumeLayout(false);
            this.grpHowRecognize.PerformLayout();
            this.groupBoxSequenceLog.ResumeLayout(false);
            this.groupBoxSequenceLog.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
			}

		private void FormClosingHandler(object sender, FormClosingEventArgs e) {
			ClearScreenSelection();

			// The source picture box is disposed before the form itself.
			pictureBoxSourceImage.Dispose();
			// Unsubscribes from the MacroManager singleton so it no longer calls into the closed
			// form.
			MacroManager.Instance.ModeChanged -= MacroManager_ModeChanged;
			// An empty name deletes the temporary screenshot file.
			SetScreenshotFullPath(string.Empty);
		}

		private void LoadHandler(object sender, EventArgs e) {
			// Positions the form against its owner before the first capture.
			WinFormsUtils.SnapFormToOwner(this, true);

			ClearLastSearchImageInfo();

			// The first capture also attaches the drag handlers when it succeeds.
			RefreshCurrentScreenshot();
		}

		#endregion Windows Form Designer generated code

        private void txtImageFileName_TextChanged(object sender, EventArgs e)
        {
			// Any edit to the custom image name rebuilds the command, since that name fills {3}.
			UpdateCommand();
        }
	}
}
