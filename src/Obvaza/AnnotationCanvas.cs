/*
 * Keeps one image document's annotations. It loads and resizes the bitmap, turns mouse input into
 * measurement and label shapes stored in Document.Shapes, and repaints them all onto a fresh copy
 * of the thumbnail. During that repaint it also refills two list views and a tab-separated report.
 * HandleMouseDown collects the clicks of multi-click tools, HandleMouseMove draws rubber-band
 * previews straight onto the supplied Graphics after a refresh, and HandleMouseUp commits drag
 * shapes or turns a drag into a pending base line. The handlers share state through the static
 * DrawingSettings (current tool, pens, PendingShape), CalibrateAdd (scale and unit) and
 * DocumentCache. PaintShapes must run once before any mouse handler acts, because each handler
 * returns early while ThumbnailImage is null.
 */
namespace Obvaza;

using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

internal class AnnotationCanvas
{
	/// <summary>
	/// Base image that every paint copies and draws shapes over. ResizeBitmap creates it. While it
	/// is null, all three mouse handlers do nothing, and the next PaintShapes builds it first.
	/// </summary>
	public Image ThumbnailImage;

	/// <summary>
	/// Per-paint copy of ThumbnailImage holding the drawn shapes, ruler and label text. It is
	/// disposed and replaced at the start of each paint.
	/// </summary>
	public Image RenderedImage;

	/// <summary>
	/// Bitmap scaled to PubCapture.ResultWidth by ResultHeight after ResizeBitmap. The magnifier
	/// reads its pixels, so mouse coordinates are used directly as bitmap coordinates.
	/// </summary>
	public Bitmap SourceBitmap;

	/// <summary>
	/// Static, so it applies to every canvas. When true, PaintShapes draws rulers along all four
	/// edges of the rendered image, after the shapes.
	/// </summary>
	public static bool ShowRuler = false;

	/// <summary>
	/// Static request for a full list and report rebuild on the next paint even when the shape
	/// count is unchanged. PaintShapes clears it after every paint, whether or not a rebuild
	/// happened.
	/// </summary>
	public static bool ForceRefresh = false;

	/// <summary>
	/// Length of the current circle drag, taken as the circle's diameter. HandleMouseUp halves and
	/// truncates it to get the stored radius.
	/// </summary>
	public double DragLength = 0.0;

	/// <summary>
	/// Width of the resized bitmap. The arc tools use it to bound where a computed center may fall.
	/// </summary>
	public int ImageWidth = 0;

	/// <summary>
	/// Height of the resized bitmap, used with ImageWidth for the arc center bound.
	/// </summary>
	public int ImageHeight = 0;

	/// <summary>
	/// Left edge of the drag box for ellipse, rectangle and circle. HandleMouseMove keeps it
	/// updated and HandleMouseUp builds the shape from it.
	/// </summary>
	public int SelectionX = 0;

	/// <summary>
	/// Top edge of the drag box, moved up when the cursor goes above the press point.
	/// </summary>
	public int SelectionY = 0;

	/// <summary>
	/// Drag box width, always an absolute difference, so never negative.
	/// </summary>
	public int SelectionWidth = 0;

	/// <summary>
	/// Drag box height, never negative, and set equal to the width for circles.
	/// </summary>
	public int SelectionHeight = 0;

	/// <summary>
	/// Graphics on ThumbnailImage, created in ResizeBitmap. HandleMouseDown checks only that it is
	/// not null before drawing an immediate preview of a pending shape.
	/// </summary>
	private Graphics thumbnailGraphics;

	/// <summary>
	/// Position of the last left press. It is the start of line, ellipse, rectangle and circle
	/// drags, and the origin of the distance preview line.
	/// </summary>
	public Point MouseDownPoint;

	public Point MouseCurrentPoint;

	public ArrayList Shapes = new ArrayList();

	/// <summary>
	/// Vertices of the open polyline or polygon, one per left click. FinishBreakLine and
	/// FinishPolygon copy it into a shape and then clear it.
	/// </summary>
	public ArrayList CurrentPoints = new ArrayList();

	/// <summary>
	/// Per-document settings holding the committed shape list and the three label counters. The
	/// constructor registers this object in DocumentCache under the file name.
	/// </summary>
	public DrawingSettings Document = new DrawingSettings();

	/// <summary>
	/// Set on a left press. HandleMouseUp clears it for every tool except BreakLine and Polygon, so
	/// a chain of clicks stays in drawing mode until a right-click finishes it.
	/// </summary>
	public bool IsDrawing = false;

	/// <summary>
	/// File loaded on first paint when SourceBitmap is null. ShouldRefreshLists also compares it
	/// with DocumentCache.CurrentName.
	/// </summary>
	public string ImagePath = "";

	/// <summary>
	/// Assigning through the indexer replaces any entry already stored under the same name. A
	/// second canvas for the same file name therefore takes over that cache slot.
	/// </summary>
	public AnnotationCanvas(string in_fileName)
	{
		Document.DocumentName = in_fileName;
		DocumentCache.SettingsByName[in_fileName] = Document;
	}

	/// <summary>
	/// Euclidean distance in pixels. Example: (0,0) and (3,4) give √25 = 5. The squares are
	/// computed in int before the square root is taken.
	/// </summary>
	private double GetDistance(Point first, Point second)
	{
		return Math.Sqrt((first.X - second.X) * (first.X - second.X) + (first.Y - second.Y) * (first.Y - second.Y));
	}

	/// <summary>
	/// Commits the open polyline. The pens and the point list are cloned so later changes to the
	/// shared pens or to CurrentPoints cannot alter the stored shape. It stores whatever points
	/// were collected, with no minimum count.
	/// </summary>
	private void FinishBreakLine(ref Panel panel)
	{
		BreakLineShape shape = new BreakLineShape(DrawingSettings.FrontPen.Clone() as Pen, DrawingSettings.BackPen.Clone() as Pen, DrawingSettings.PenDashStyle, CurrentPoints.Clone() as ArrayList);
		Document.Shapes.Add(new ShapeEntry("BreakLine", shape));
		CurrentPoints.Clear();
		DrawingSettings.PendingShape = null;
		panel.Refresh();
	}

	/// <summary>
	/// Draws the number at TextPoint and a square of side TextWidth + 12 centred on Origin.
	/// Example: TextWidth 10 gives a 22 px square whose corner is 11 px up and left of Origin.
	/// </summary>
	private void DrawSquareLabel(ShapeDrawState label, Graphics graphics)
	{
		graphics.DrawString(Convert.ToString(label.Number), label.LabelFont, label.FillBrush, label.TextPoint.X, label.TextPoint.Y);
		var size = label.TextWidth + 12;
		graphics.DrawRectangle(DrawingSettings.BackPen, label.Origin.X - (size / 2), label.Origin.Y - (size / 2), size, size);
	}

	/// <summary>
	/// Draws the number, then a diamond whose corners sit half = (TextWidth + 12) / 2 + 5 px from
	/// Origin along each axis. Example: TextWidth 10 gives 11 + 5 = 16 px.
	/// </summary>
	private void DrawRhombusLabel(ShapeDrawCache label, Graphics graphics)
	{
		graphics.DrawString(Convert.ToString(label.Number), label.LabelFont, label.FillBrush, label.TextPoint.X, label.TextPoint.Y);
		var half = (label.TextWidth + 12) / 2 + 5;
		var left = new Point(label.Origin.X - half, label.Origin.Y);
		var top = new Point(label.Origin.X, label.Origin.Y - half);
		var right = new Point(label.Origin.X + half, label.Origin.Y);
		var bottom = new Point(label.Origin.X, label.Origin.Y + half);
		graphics.DrawLine(label.HighlightPen, left, top);
		graphics.DrawLine(label.HighlightPen, top, right);
		graphics.DrawLine(label.HighlightPen, right, bottom);
		graphics.DrawLine(label.HighlightPen, bottom, left);
	}

	/// <summary>
	/// Draws the base segment and a cross at the clicked vertex in BackPen, then the measuring
	/// segment from the vertex to CursorPoint in FrontPen. Point.Empty is (0,0), so any point
	/// exactly at the origin counts as unset and is not drawn.
	/// </summary>
	private void DrawPointLine(MeasureGraphic shape, Graphics graphics)
	{
		if (shape.StartPoint != Point.Empty && shape.EndPoint != Point.Empty)
		{
			graphics.DrawLine(shape.BackPen, shape.StartPoint, shape.EndPoint);
			if (shape.VertexPoint != Point.Empty)
			{
				DrawCross(shape.BackPen, shape.VertexPoint, graphics);
			}
		}
		// A CursorPoint with a zero or negative coordinate lies off the image, so the measuring
		// segment is left out.
		if (shape.VertexPoint != Point.Empty && shape.CursorPoint != Point.Empty && shape.CursorPoint.X > 0 && shape.CursorPoint.Y > 0)
		{
			graphics.DrawLine(shape.FrontPen, shape.VertexPoint, shape.CursorPoint);
		}
	}

	/// <summary>
	/// Draws the base line, the offset copy through AnchorPoint and HandlePoint, and the measuring
	/// segment between them. Each part is drawn only once its points are set.
	/// </summary>
	private void DrawParallel(MeasureGraphic shape, Graphics graphics)
	{
		if (shape.StartPoint != Point.Empty && shape.EndPoint != Point.Empty)
		{
			graphics.DrawLine(shape.BackPen, shape.StartPoint, shape.EndPoint);
		}
		if (shape.AnchorPoint != Point.Empty && shape.HandlePoint != Point.Empty)
		{
			graphics.DrawLine(shape.BackPen, shape.AnchorPoint, shape.HandlePoint);
		}
		if (shape.VertexPoint != Point.Empty && shape.CursorPoint != Point.Empty && shape.CursorPoint.X > 0 && shape.CursorPoint.Y > 0)
		{
			graphics.DrawLine(shape.FrontPen, shape.VertexPoint, shape.CursorPoint);
		}
	}

	/// <summary>
	/// A 60×60 pixel area of SourceBitmap centred on the cursor is stretched into a 120×120 box,
	/// which is 2× magnification, and then framed.
	/// </summary>
	private void DrawMagnifier(Graphics graphics, MouseEventArgs e)
	{
		graphics.DrawImage(SourceBitmap, new Rectangle(e.X - 60, e.Y - 60, 120, 120), new Rectangle(e.X - 30, e.Y - 30, 60, 60), GraphicsUnit.Pixel);
		graphics.DrawRectangle(DrawingSettings.BackPen, e.X - 60, e.Y - 60, 120, 120);
	}

	/// <summary>
	/// Draws the label's text with its own cloned font and brush at its stored top-left position.
	/// </summary>
	public void DrawText(ref Graphics graphics, ref TextLabel label)
	{
		graphics.DrawString(label.Text, label.Font, label.Brush, label.Location.X, label.Location.Y);
	}

	/// <summary>
	/// Draws tick rulers on all four edges, stepping every 10 px. Top and left labels show
	/// calibrated units and bottom and right labels show pixels. Major ticks at multiples of 100
	/// carry the unit or pixel suffix, and middle ticks at multiples of 50 carry a bare number.
	/// </summary>
	private void DrawRuler(ref Graphics graphics, ref Panel panel)
	{
		// Calibrated units per pixel. Example: RealLength = 10 over PixelLength = 200 gives 0.05, so
		// the tick at 100 px reads "5.00".
		var scale = CalibrateAdd.RealLength / CalibrateAdd.PixelLength;
		// Tick lengths in pixels from the edge inward. The minor tick is drawn at every step, so a
		// major or middle tick also has a minor tick on top of it.
		var majorTick = 15;
		var middleTick = 10;
		var minorTick = 5;
		graphics.DrawLine(DrawingSettings.FrontPen, new Point(0, 0), new Point(panel.Width, 0));
		// i = 0 is skipped by the check below, so the first tick is at 10 px and the corner gets
		// no tick or label.
		for (var i = 0; i <= panel.Width; i += 10)
		{
			if (i > 0)
			{
				// The checks run in order, so 100-multiples take the major branch first. Example:
				// i = 150 gives 150 % 100 = 50, then 150 % 50 = 0, so it gets a middle tick.
				if (i % 100 == 0)
				{
					graphics.DrawLine(DrawingSettings.FrontPen, new Point(i, 0), new Point(i, majorTick));
					// Labels closer than 30 px to the far edge are dropped so they do not run past
					// it. Example: with a width of 420, the label at 400 has only 20 px left and
					// is skipped.
					if (panel.Width - i > 30)
					{
						DrawRulerLabel(ref graphics, new Point(i, majorTick), string.Format("{0:0.00}", scale * i) + CalibrateAdd.Unit, "top");
					}
				}
				else if (i % 50 == 0)
				{
					graphics.DrawLine(DrawingSettings.FrontPen, new Point(i, 0), new Point(i, middleTick));
					if (panel.Width - i > 30)
					{
						DrawRulerLabel(ref graphics, new Point(i, middleTick), string.Format("{0:0.00}", scale * i), "top");
					}
				}
				graphics.DrawLine(DrawingSettings.FrontPen, new Point(i, 0), new Point(i, minorTick));
			}
		}
		// The bottom edge repeats the top pattern, with pixel counts instead of calibrated values
		// and ticks pointing upward.
		graphics.DrawLine(DrawingSettings.FrontPen, new Point(0, panel.Height), new Point(panel.Width, panel.Height));
		for (var i = 0; i <= panel.Width; i += 10)
		{
			if (i > 0)
			{
				if (i % 100 == 0)
				{
					graphics.DrawLine(DrawingSettings.FrontPen, new Point(i, panel.Height), new Point(i, panel.Height - majorTick));
					if (panel.Width - i > 30)
					{
						DrawRulerLabel(ref graphics, new Point(i, panel.Height - majorTick), Convert.ToString(i) + Localizer.SelectLocalized("Pixel", "像素", "像素", "Pixel"), "bottom");
					}
				}
				else if (i % 50 == 0)
				{
					graphics.DrawLine(DrawingSettings.FrontPen, new Point(i, panel.Height), new Point(i, panel.Height - middleTick));
					if (panel.Width - i > 30)
					{
						DrawRulerLabel(ref graphics, new Point(i, panel.Height - middleTick), Convert.ToString(i), "bottom");
					}
				}
				graphics.DrawLine(DrawingSettings.FrontPen, new Point(i, panel.Height), new Point(i, panel.Height - minorTick));
			}
		}
		// The left edge uses the calibrated scale, like the top, and steps down the panel height.
		graphics.DrawLine(DrawingSettings.FrontPen, new Point(0, 0), new Point(0, panel.Height));
		for (var i = 0; i <= panel.Height; i += 10)
		{
			if (i > 0)
			{
				if (i % 100 == 0)
				{
					graphics.DrawLine(DrawingSettings.FrontPen, new Point(0, i), new Point(majorTick, i));
					if (panel.Height - i > 30)
					{
						DrawRulerLabel(ref graphics, new Point(majorTick, i), string.Format("{0:0.00}", scale * i) + CalibrateAdd.Unit, "left");
					}
				}
				else if (i % 50 == 0)
				{
					graphics.DrawLine(DrawingSettings.FrontPen, new Point(0, i), new Point(middleTick, i));
					if (panel.Height - i > 30)
					{
						DrawRulerLabel(ref graphics, new Point(middleTick, i), string.Format("{0:0.00}", scale * i), "left");
					}
				}
				graphics.DrawLine(DrawingSettings.FrontPen, new Point(0, i), new Point(minorTick, i));
			}
		}
		// The right edge shows pixel counts, with ticks pointing left from the right border.
		graphics.DrawLine(DrawingSettings.FrontPen, new Point(panel.Width, 0), new Point(panel.Width, panel.Height));
		for (var i = 0; i <= panel.Height; i += 10)
		{
			if (i > 0)
			{
				if (i % 100 == 0)
				{
					graphics.DrawLine(DrawingSettings.FrontPen, new Point(panel.Width, i), new Point(panel.Width - majorTick, i));
					if (panel.Height - i > 30)
					{
						DrawRulerLabel(ref graphics, new Point(panel.Width - majorTick, i), Convert.ToString(i) + Localizer.SelectLocalized("Pixel", "像素", "像素", "Pixel"), "right");
					}
				}
				else if (i % 50 == 0)
				{
					graphics.DrawLine(DrawingSettings.FrontPen, new Point(panel.Width, i), new Point(panel.Width - middleTick, i));
					if (panel.Height - i > 30)
					{
						DrawRulerLabel(ref graphics, new Point(panel.Width - middleTick, i), Convert.ToString(i), "right");
					}
				}
				graphics.DrawLine(DrawingSettings.FrontPen, new Point(panel.Width, i), new Point(panel.Width - minorTick, i));
			}
		}
	}

	/// <summary>
	/// Places a ruler label next to its tick. The width is measured with DrawingSettings.TextFont,
	/// while the text is drawn in 8 pt Arial, so the offsets come from the measured width. Any side
	/// other than the four named ones draws nothing.
	/// </summary>
	public void DrawRulerLabel(ref Graphics graphics, Point location, string text, string side)
	{
		var textSize = graphics.MeasureString(text, DrawingSettings.TextFont);
		switch (side)
		{
		case "top":
			// For the top edge, the label is shifted left by a quarter of the measured width and
			// drawn just under the tick end.
			graphics.DrawString(text, new Font("Arial", 8f, FontStyle.Regular), DrawingSettings.FrontBrush,
				location.X - textSize.Width / 4f, location.Y);
			return;
		case "bottom":
			// For the bottom edge, the label sits 13 px above the tick end so it stays inside the
			// image.
			graphics.DrawString(text, new Font("Arial", 8f, FontStyle.Regular), DrawingSettings.FrontBrush,
				location.X - textSize.Width / 4f, location.Y - 13);
			return;
		case "left":
			// For the left edge, the label starts 2 px right of the tick and 6 px above it.
			graphics.DrawString(text, new Font("Arial", 8f, FontStyle.Regular), DrawingSettings.FrontBrush,
				location.X + 2, location.Y - 6);
			return;
		case "right":
			// For the right edge, the label is pulled left by two-thirds of the measured width so
			// it stays inside the border.
			graphics.DrawString(text, new Font("Arial", 8f, FontStyle.Regular), DrawingSettings.FrontBrush,
				location.X - textSize.Width / 3f * 2f, location.Y - 6);
			return;
		default:
			return;
		}
	}

	/// <summary>
	/// Paints the whole canvas. It builds the thumbnail if needed, copies it, draws any in-progress
	/// shape, then draws every committed shape in list order. When ShouldRefreshLists allows, it
	/// also rebuilds both list views and the report, and finally draws the result onto the panel.
	/// Any exception is caught here, which ends that paint early.
	/// </summary>
	public void PaintShapes(object sender, PaintEventArgs e, ref Graphics graphics, ref Panel panel, ref PictureBox pictureBox)
	{
		try
		{
			// First paint only. The panel and picture box are sized to the resized bitmap, so
			// mouse coordinates map one to one onto image pixels.
			if (ThumbnailImage == null)
			{
				// A bitmap set before the first paint is used as it is, and ImagePath is not read.
				if (SourceBitmap != null)
				{
					ResizeBitmap();
					panel.Width = SourceBitmap.Width;
					pictureBox.Width = SourceBitmap.Width;
					panel.Height = SourceBitmap.Height;
					pictureBox.Height = SourceBitmap.Height;
					ImageWidth = SourceBitmap.Width;
					ImageHeight = SourceBitmap.Height;
				}
				else if (ImagePath != null)
				{
					// The file's bitmap is released once resized, so the file is not held open.
					SourceBitmap = new Bitmap(ImagePath);
					var fileBitmap = SourceBitmap;
					ResizeBitmap();
					fileBitmap.Dispose();
					panel.Width = SourceBitmap.Width;
					pictureBox.Width = SourceBitmap.Width;
					panel.Height = SourceBitmap.Height;
					pictureBox.Height = SourceBitmap.Height;
				}
			}
			// Each paint starts from a fresh copy of the thumbnail, so shapes are drawn once per
			// paint and never pile up on ThumbnailImage itself. The previous copy is released.
			if (RenderedImage != null)
			{
				RenderedImage.Dispose();
			}
			RenderedImage = (Image)ThumbnailImage.Clone();
			var imageGraphics = Graphics.FromImage(RenderedImage);
			// The in-progress shape is drawn before the committed ones, so committed shapes paint
			// over it.
			var pending = DrawingSettings.PendingShape;
			var tool = DrawingSettings.CurrentTool;
			if (tool != null)
			{
				if (tool == "BreakLine")
				{
					// Consecutive clicked points are joined. The open polyline is not closed while
					// it is still being drawn.
					if (CurrentPoints.Count > 0)
					{
						// previous starts as Point.Empty, so the first point gets no segment. A
						// vertex clicked exactly at (0,0) is also treated as having no
						// predecessor.
						var previous = Point.Empty;
						foreach (Point current in CurrentPoints)
						{
							if (previous != Point.Empty)
							{
								imageGraphics.DrawLine(DrawingSettings.FrontPen, previous, current);
							}
							previous = current;
						}
					}
				}
				else if (tool == "Polygon")
				{
					// Same chaining as the polyline. The closing edge is added only once the
					// polygon is committed.
					if (CurrentPoints.Count > 0)
					{
						var previous = Point.Empty;
						foreach (Point current in CurrentPoints)
						{
							if (previous != Point.Empty)
							{
								imageGraphics.DrawLine(DrawingSettings.FrontPen, previous, current);
							}
							previous = current;
						}
					}
				}
				else if (tool == "Angle")
				{
					// The pending shape is drawn only when its type matches the current tool, so a
					// shape left pending from another tool is not shown.
					if (pending != null && pending.Type == "Angle")
					{
						var angle = (AngleShape)pending.Shape;
						DrawAngle(angle, imageGraphics);
					}
				}
				else if (tool == "Arc")
				{
					if (pending != null && pending.Type == "Arc")
					{
						var arc = (ArcShape)pending.Shape;
						DrawArc(ref arc, imageGraphics);
					}
				}
				else if (tool == "Distance" && pending != null && pending.Type == "Distance")
				{
					var distance = (DistanceShape)pending.Shape;
					DrawDistance(distance, imageGraphics);
				}
			}
			// When the lists are to be rebuilt, both list views and the report text are emptied
			// first, and the loop below appends to them.
			if (ShouldRefreshLists())
			{
				OpenFormsChecker.LibrariesInstance.listView2.Items.Clear();
				OpenFormsChecker.LibrariesInstance.listView3.Items.Clear();
				DrawingSettings.ReportText = "";
				DrawingSettings.ReportText = "";
			}
			// The report gets a column header whenever the shape type changes from the previous
			// entry. Example: the sequence Line, Line, Ellipse, Line produces three header blocks.
			var previousType = "";
			// A 1-based entry number shown in both lists. It counts every entry, including types
			// with no matching case.
			var index = 0;
			foreach (ShapeEntry entry in Document.Shapes)
			{
				index++;
				// Calibrated units per pixel. Lengths are multiplied by it once and areas twice.
				// Example: scale 0.05 and an area of 400 px² give 400 × 0.0025 = 1.000.
				var scale = CalibrateAdd.RealLength / CalibrateAdd.PixelLength;
				switch (entry.Type)
				{
				// Every case draws the shape on each paint but adds rows only when the lists are
				// being rebuilt. A shape adds one summary row to listView2. In listView3 it adds a
				// header row with index and type, a unit row, and value rows holding the
				// calibrated value followed by the raw pixel value.
				case "Line":
				{
					var line = (DoubleLineConnector)entry.Shape;
					imageGraphics.DrawLine(line.FrontPen, line.Start, line.End);
					if (!ShouldRefreshLists())
					{
						break;
					}
					var summaryItem = new ListViewItem();
					summaryItem.Text = Convert.ToString(index);
					summaryItem.SubItems.Add(Localizer.Translate("直线"));
					OpenFormsChecker.LibrariesInstance.listView2.Items.Add(summaryItem);
					var detailItem = new ListViewItem();
					detailItem.Text = Convert.ToString(index);
					detailItem.SubItems.Add(Localizer.Translate("模式"));
					detailItem.SubItems.Add(Localizer.Translate("直线"));
					OpenFormsChecker.LibrariesInstance.listView3.Items.Add(detailItem);
					detailItem = new ListViewItem();
					detailItem.SubItems.Add(Localizer.Translate("单位"));
					detailItem.SubItems.Add(CalibrateAdd.Unit);
					detailItem.SubItems.Add(Localizer.Translate("像素(pix)"));
					OpenFormsChecker.LibrariesInstance.listView3.Items.Add(detailItem);
					detailItem = new ListViewItem();
					detailItem.SubItems.Add(Localizer.Translate("长度"));
					var lengthText = string.Format("{0:0.000}", line.Length * scale);
					detailItem.SubItems.Add(lengthText);
					detailItem.SubItems.Add(Convert.ToString(line.Length));
					OpenFormsChecker.LibrariesInstance.listView3.Items.Add(detailItem);
					// The floating label shows the calibrated length. ImageGraphics is pointed at
					// this paint's graphics object.
					if (entry.MeasureLabel != null)
					{
						entry.MeasureLabel.Text = lengthText + " " + CalibrateAdd.Unit;
						entry.ImageGraphics = imageGraphics;
						entry.MeasureLabel.Show();
					}
					if (entry.Type != previousType)
					{
						DrawingSettings.ReportText = DrawingSettings.ReportText + "\r\n" + Localizer.Translate("模式") + "\t" + Localizer.Translate("单位") + "\t" + Localizer.Translate("长度") + "\r\n";
					}
					// One tab-separated report line per shape, with columns that match the header
					// written above.
					DrawingSettings.ReportText = DrawingSettings.ReportText + Localizer.Translate("直线") + "\t" + CalibrateAdd.Unit + "\t" + lengthText + "\r\n";
					break;
				}
				// The ellipse's perimeter and area come from the shape object. Their pixel columns
				// are truncated to int.
				case "Ellipse":
				{
					var ellipse = (EllipseShape)entry.Shape;
					imageGraphics.DrawEllipse(ellipse.FrontPen, ellipse.X, ellipse.Y, ellipse.Width, ellipse.Height);
					if (!ShouldRefreshLists())
					{
						break;
					}
					var summaryItem = new ListViewItem();
					summaryItem.Text = Convert.ToString(index);
					summaryItem.SubItems.Add(Localizer.Translate("椭圆"));
					OpenFormsChecker.LibrariesInstance.listView2.Items.Add(summaryItem);
					var detailItem = new ListViewItem();
					detailItem.Text = Convert.ToString(index);
					detailItem.SubItems.Add(Localizer.Translate("模式"));
					detailItem.SubItems.Add(Localizer.Translate("椭圆"));
					OpenFormsChecker.LibrariesInstance.listView3.Items.Add(detailItem);
					detailItem = new ListViewItem();
					detailItem.SubItems.Add(Localizer.Translate("单位"));
					detailItem.SubItems.Add(CalibrateAdd.Unit);
					detailItem.SubItems.Add(Localizer.Translate("像素(pix)"));
					OpenFormsChecker.LibrariesInstance.listView3.Items.Add(detailItem);
					detailItem = new ListViewItem();
					detailItem.SubItems.Add(Localizer.Translate("长直径"));
					var longAxisText = string.Format("{0:0.000}", ellipse.LongDiameter * scale);
					detailItem.SubItems.Add(longAxisText);
					detailItem.SubItems.Add(Convert.ToString(ellipse.LongDiameter));
					OpenFormsChecker.LibrariesInstance.listView3.Items.Add(detailItem);
					detailItem = new ListViewItem();
					detailItem.SubItems.Add(Localizer.Translate("短直径"));
					var shortAxisText = string.Format("{0:0.000}", ellipse.ShortDiameter * scale);
					detailItem.SubItems.Add(shortAxisText);
					detailItem.SubItems.Add(Convert.ToString(ellipse.ShortDiameter));
					OpenFormsChecker.LibrariesInstance.listView3.Items.Add(detailItem);
					detailItem = new ListViewItem();
					detailItem.SubItems.Add(Localizer.Translate("周长"));
					var perimeterText = string.Format("{0:0.000}", ellipse.Perimeter * scale);
					detailItem.SubItems.Add(perimeterText);
					detailItem.SubItems.Add(Convert.ToString((int)ellipse.Perimeter));
					OpenFormsChecker.LibrariesInstance.listView3.Items.Add(detailItem);
					detailItem = new ListViewItem();
					detailItem.SubItems.Add(Localizer.Translate("面积"));
					// Area is scaled by the square of the units-per-pixel scale.
					var areaText = string.Format("{0:0.000}", ellipse.Area * scale * scale);
					detailItem.SubItems.Add(areaText);
					detailItem.SubItems.Add(Convert.ToString((int)ellipse.Area));
					OpenFormsChecker.LibrariesInstance.listView3.Items.Add(detailItem);
					if (entry.Type != previousType)
					{
						DrawingSettings.ReportText = DrawingSettings.ReportText + "\r\n" + Localizer.Translate("模式") + "\t" + Localizer.Translate("单位") + "\t" + Localizer.Translate("长直径") + "\t" + Localizer.Translate("短直径") + "\t" + Localizer.Translate("周长") + "\t" + Localizer.Translate("面积") + "\r\n";
					}
					DrawingSettings.ReportText = DrawingSettings.ReportText + Localizer.Translate("椭圆") + "\t" + CalibrateAdd.Unit + "\t" + longAxisText + "\t" + shortAxisText + "\t" + perimeterText + "\t" + areaText + "\r\n";
					break;
				}
				// For rectangles, width and height are raw pixels from the drag box, and perimeter
				// and area come from the shape object.
				case "Rectangle":
				{
					var rectangle = (RectangleShape)entry.Shape;
					imageGraphics.DrawRectangle(rectangle.FrontPen, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
					if (!ShouldRefreshLists())
					{
						break;
					}
					var summaryItem = new ListViewItem();
					summaryItem.Text = Convert.ToString(index);
					summaryItem.SubItems.Add(Localizer.Translate("矩形"));
					OpenFormsChecker.LibrariesInstance.listView2.Items.Add(summaryItem);
					var detailItem = new ListViewItem();
					detailItem.Text = Convert.ToString(index);
					detailItem.SubItems.Add(Localizer.Translate("模式"));
					detailItem.SubItems.Add(Localizer.Translate("矩形"));
					OpenFormsChecker.LibrariesInstance.listView3.Items.Add(detailItem);
					detailItem = new ListViewItem();
					detailItem.SubItems.Add(Localizer.Translate("单位"));
					detailItem.SubItems.Add(CalibrateAdd.Unit);
					detailItem.SubItems.Add(Localizer.Translate("像素(pix)"));
					OpenFormsChecker.LibrariesInstance.listView3.Items.Add(detailItem);
					detailItem = new ListViewItem();
					detailItem.SubItems.Add(Localizer.Translate("宽度"));
					var widthText = string.Format("{0:0.000}", rectangle.Width * scale);
					detailItem.SubItems.Add(widthText);
					detailItem.SubItems.Add(Convert.ToString(rectangle.Width));
					OpenFormsChecker.LibrariesInstance.listView3.Items.Add(detailItem);
					detailItem = new ListViewItem();
					detailItem.SubItems.Add(Localizer.Translate("高度"));
					var heightText = string.Format("{0:0.000}", rectangle.Height * scale);
					detailItem.SubItems.Add(heightText);
					detailItem.SubItems.Add(Convert.ToString(rectangle.Height));
					OpenFormsChecker.LibrariesInstance.listView3.Items.Add(detailItem);
					detailItem = new ListViewItem();
					detailItem.SubItems.Add(Localizer.Translate("周长"));
					var perimeterText = string.Format("{0:0.000}", rectangle.Perimeter * scale);
					detailItem.SubItems.Add(perimeterText);
					detailItem.SubItems.Add(Convert.ToString(rectangle.Perimeter));
					OpenFormsChecker.LibrariesInstance.listView3.Items.Add(detailItem);
					detailItem = new ListViewItem();
					detailItem.SubItems.Add(Localizer.Translate("面积"));
					var areaText = string.Format("{0:0.000}", rectangle.Area * scale * scale);
					detailItem.SubItems.Add(areaText);
					detailItem.SubItems.Add(Convert.ToString(rectangle.Area));
					OpenFormsChecker.LibrariesInstance.listView3.Items.Add(detailItem);
					if (entry.Type != previousType)
					{
						DrawingSettings.ReportText = DrawingSettings.ReportText + "\r\n" + Localizer.Translate("模式") + "\t" + Localizer.Translate("单位") + "\t" + Localizer.Translate("宽度") + "\t" + Localizer.Translate("高度") + "\t" + Localizer.Translate("周长") + "\t" + Localizer.Translate("面积") + "\r\n";
					}
					DrawingSettings.ReportText = DrawingSettings.ReportText + Localizer.Translate("矩形") + "\t" + CalibrateAdd.Unit + "\t" + widthText + "\t" + heightText + "\t" + perimeterText + "\t" + areaText + "\r\n";
					break;
				}
				// Distance is the circle's radius in pixels. The extra segment runs from the
				// centre (PointX + Distance, PointY + Distance) to the right by one radius.
				// Example: PointX 100 and Distance 20 draw from x = 120 to x = 140.
				case "Cricle":
				{
					var circle = (DashPenStyle)entry.Shape;
					imageGraphics.DrawEllipse(circle.FrontPen, circle.PointX, circle.PointY, circle.PointWidth, circle.PointHeight);
					imageGraphics.DrawLine(circle.BackPen, new Point(circle.PointX + circle.Distance, circle.PointY + circle.Distance), new Point(circle.PointX + circle.Distance * 2, circle.PointY + circle.Distance));
					if (!ShouldRefreshLists())
					{
						break;
					}
					var summaryItem = new ListViewItem();
					summaryItem.Text = Convert.ToString(index);
					summaryItem.SubItems.Add(Localizer.Translate("圆"));
					OpenFormsChecker.LibrariesInstance.listView2.Items.Add(summaryItem);
					var detailItem = new ListViewItem();
					detailItem.Text = Convert.ToString(index);
					detailItem.SubItems.Add(Localizer.Translate("模式"));
					detailItem.SubItems.Add(Localizer.Translate("圆"));
					OpenFormsChecker.LibrariesInstance.listView3.Items.Add(detailItem);
					detailItem = new ListViewItem();
					detailItem.SubItems.Add(Localizer.Translate("单位"));
					detailItem.SubItems.Add(CalibrateAdd.Unit);
					detailItem.SubItems.Add(Localizer.Translate("像素(pix)"));
					OpenFormsChecker.LibrariesInstance.listView3.Items.Add(detailItem);
					detailItem = new ListViewItem();
					detailItem.SubItems.Add(Localizer.Translate("半径"));
					var radiusText = string.Format("{0:0.000}", circle.Distance * scale);
					detailItem.SubItems.Add(radiusText);
					detailItem.SubItems.Add(Convert.ToString(circle.Distance));
					OpenFormsChecker.LibrariesInstance.listView3.Items.Add(detailItem);
					detailItem = new ListViewItem();
					detailItem.SubItems.Add(Localizer.Translate("直径"));
					var diameterText = string.Format("{0:0.000}", circle.Distance * 2 * scale);
					detailItem.SubItems.Add(diameterText);
					detailItem.SubItems.Add(Convert.ToString(circle.Distance * 2));
					OpenFormsChecker.LibrariesInstance.listView3.Items.Add(detailItem);
					detailItem = new ListViewItem();
					detailItem.SubItems.Add(Localizer.Translate("周长"));
					// Perimeter is 2πr scaled. Example: radius 20 px at scale 0.05 is 1 unit,
					// giving a perimeter of 6.283 and an area of 3.142.
					var perimeterText = string.Format("{0:0.000}", circle.Distance * scale * 2.0 * Math.PI);
					detailItem.SubItems.Add(perimeterText);
					detailItem.SubItems.Add(Convert.ToString((int)(circle.Distance * 2 * Math.PI)));
					OpenFormsChecker.LibrariesInstance.listView3.Items.Add(detailItem);
					detailItem = new ListViewItem();
					detailItem.SubItems.Add(Localizer.Translate("面积"));
					var areaText = string.Format("{0:0.000}", circle.Distance * circle.Distance * scale * scale * Math.PI);
					detailItem.SubItems.Add(areaText);
					detailItem.SubItems.Add(Convert.ToString((int)(circle.Distance * circle.Distance * Math.PI)));
					OpenFormsChecker.LibrariesInstance.listView3.Items.Add(detailItem);
					if (entry.MeasureLabel != null)
					{
						entry.MeasureLabel.Text = Localizer.Translate("半径") + ":" + radiusText + CalibrateAdd.Unit;
						entry.ImageGraphics = imageGraphics;
						entry.MeasureLabel.Show();
					}
					if (entry.Type != previousType)
					{
						DrawingSettings.ReportText = DrawingSettings.ReportText + "\r\n" + Localizer.Translate("模式") + "\t" + Localizer.Translate("单位") + "\t" + Localizer.Translate("半径") + "\t" + Localizer.Translate("直径") + "\t" + Localizer.Translate("周长") + "\t" + Localizer.Translate("面积") + "\r\n";
					}
					DrawingSettings.ReportText = DrawingSettings.ReportText + Localizer.Translate("圆") + "\t" + CalibrateAdd.Unit + "\t" + radiusText + "\t" + diameterText + "\t" + perimeterText + "\t" + areaText + "\r\n";
					break;
				}
				// Committed polylines are drawn open, with no segment from the last point back to
				// the first.
				case "BreakLine":
				{
					var breakLine = (BreakLineShape)entry.Shape;
					if (breakLine.Points.Count > 0)
					{
						var previous = Point.Empty;
						foreach (Point current in breakLine.Points)
						{
							if (previous != Point.Empty)
							{
								imageGraphics.DrawLine(breakLine.FrontPen, previous, current);
							}
							previous = current;
						}
					}
					if (!ShouldRefreshLists())
					{
						break;
					}
					var summaryItem = new ListViewItem();
					summaryItem.Text = Convert.ToString(index);
					summaryItem.SubItems.Add(Localizer.Translate("折线"));
					OpenFormsChecker.LibrariesInstance.listView2.Items.Add(summaryItem);
					var detailItem = new ListViewItem();
					detailItem.Text = Convert.ToString(index);
					detailItem.SubItems.Add(Localizer.Translate("模式"));
					detailItem.SubItems.Add(Localizer.Translate("折线"));
					OpenFormsChecker.LibrariesInstance.listView3.Items.Add(detailItem);
					detailItem = new ListViewItem();
					detailItem.SubItems.Add(Localizer.Translate("单位"));
					detailItem.SubItems.Add(CalibrateAdd.Unit);
					detailItem.SubItems.Add(Localizer.Translate("像素(pix)"));
					OpenFormsChecker.LibrariesInstance.listView3.Items.Add(detailItem);
					detailItem = new ListViewItem();
					detailItem.SubItems.Add(Localizer.Translate("长度"));
					var lengthText = string.Format("{0:0.000}", breakLine.Length * scale);
					detailItem.SubItems.Add(lengthText);
					detailItem.SubItems.Add(Convert.ToString(breakLine.Length));
					OpenFormsChecker.LibrariesInstance.listView3.Items.Add(detailItem);
					if (entry.Type != previousType)
					{
						DrawingSettings.ReportText = DrawingSettings.ReportText + "\r\n" + Localizer.Translate("模式") + "\t" + Localizer.Translate("单位") + "\t" + Localizer.Translate("长度") + "\r\n";
					}
					DrawingSettings.ReportText = DrawingSettings.ReportText + Localizer.Translate("折线") + "\t" + CalibrateAdd.Unit + "\t" + lengthText + "\r\n";
					break;
				}
				// Committed polygons are drawn like polylines plus a closing edge.
				case "Polygon":
				{
					var polygon = (PolygonPerimeter)entry.Shape;
					if (polygon.Points.Count > 0)
					{
						var previous = Point.Empty;
						foreach (Point current in polygon.Points)
						{
							if (previous != Point.Empty)
							{
								imageGraphics.DrawLine(polygon.FrontPen, previous, current);
							}
							previous = current;
						}
						// Joins the last vertex back to the first to close the outline.
						imageGraphics.DrawLine(polygon.FrontPen, previous, (Point)polygon.Points[0]);
					}
					if (!ShouldRefreshLists())
					{
						break;
					}
					var summaryItem = new ListViewItem();
					summaryItem.Text = Convert.ToString(index);
					summaryItem.SubItems.Add(Localizer.Translate("多边形"));
					OpenFormsChecker.LibrariesInstance.listView2.Items.Add(summaryItem);
					var detailItem = new ListViewItem();
					detailItem.Text = Convert.ToString(index);
					detailItem.SubItems.Add(Localizer.Translate("模式"));
					detailItem.SubItems.Add(Localizer.Translate("多边形"));
					OpenFormsChecker.LibrariesInstance.listView3.Items.Add(detailItem);
					detailItem = new ListViewItem();
					detailItem.SubItems.Add(Localizer.Translate("单位"));
					detailItem.SubItems.Add(CalibrateAdd.Unit);
					detailItem.SubItems.Add(Localizer.Translate("像素(pix)"));
					OpenFormsChecker.LibrariesInstance.listView3.Items.Add(detailItem);
					detailItem = new ListViewItem();
					detailItem.SubItems.Add(Localizer.Translate("周长"));
					var perimeterText = string.Format("{0:0.000}", polygon.Perimeter * scale);
					detailItem.SubItems.Add(perimeterText);
					detailItem.SubItems.Add(Convert.ToString(polygon.Perimeter));
					OpenFormsChecker.LibrariesInstance.listView3.Items.Add(detailItem);
					if (entry.Type != previousType)
					{
						DrawingSettings.ReportText = DrawingSettings.ReportText + "\r\n" + Localizer.Translate("模式") + "\t" + Localizer.Translate("单位") + "\t" + Localizer.Translate("周长") + "\r\n";
					}
					DrawingSettings.ReportText = DrawingSettings.ReportText + Localizer.Translate("多边形") + "\t" + CalibrateAdd.Unit + "\t" + perimeterText + "\r\n";
					break;
				}
				// Angles are listed in degrees only, with no unit-conversion row and no pixel
				// column.
				case "Angle":
				{
					var angle = (AngleShape)entry.Shape;
					DrawAngle(angle, imageGraphics);
					if (!ShouldRefreshLists())
					{
						break;
					}
					var summaryItem = new ListViewItem();
					summaryItem.Text = Convert.ToString(index);
					summaryItem.SubItems.Add(Localizer.Translate("角度"));
					OpenFormsChecker.LibrariesInstance.listView2.Items.Add(summaryItem);
					var detailItem = new ListViewItem();
					detailItem.Text = Convert.ToString(index);
					detailItem.SubItems.Add(Localizer.Translate("模式"));
					detailItem.SubItems.Add(Localizer.Translate("角度"));
					OpenFormsChecker.LibrariesInstance.listView3.Items.Add(detailItem);
					detailItem = new ListViewItem();
					detailItem.SubItems.Add(Localizer.Translate("单位"));
					detailItem.SubItems.Add(Localizer.Translate("度(°)"));
					OpenFormsChecker.LibrariesInstance.listView3.Items.Add(detailItem);
					detailItem = new ListViewItem();
					detailItem.SubItems.Add(Localizer.Translate("角度"));
					var angleText = string.Format("{0:0.000}", angle.Angle);
					detailItem.SubItems.Add(angleText);
					OpenFormsChecker.LibrariesInstance.listView3.Items.Add(detailItem);
					if (entry.MeasureLabel != null)
					{
						entry.MeasureLabel.Text = angleText + " °";
						entry.ImageGraphics = imageGraphics;
						entry.MeasureLabel.Show();
					}
					if (entry.Type != previousType)
					{
						DrawingSettings.ReportText = DrawingSettings.ReportText + "\r\n" + Localizer.Translate("模式") + "\t" + Localizer.Translate("单位") + "\t" + Localizer.Translate("角度") + "\r\n";
					}
					DrawingSettings.ReportText = DrawingSettings.ReportText + Localizer.Translate("角度") + "\t" + Localizer.Translate("度(°)") + "\t" + angleText + "\r\n";
					break;
				}
				// DrawArc runs first and stores Radius and Sweep on the shape. The rows below read
				// those values, so they show what was just drawn.
				case "Arc":
				{
					var arc = (ArcShape)entry.Shape;
					DrawArc(ref arc, imageGraphics);
					if (!ShouldRefreshLists())
					{
						break;
					}
					var summaryItem = new ListViewItem();
					summaryItem.Text = Convert.ToString(index);
					summaryItem.SubItems.Add(Localizer.Translate("圆弧"));
					OpenFormsChecker.LibrariesInstance.listView2.Items.Add(summaryItem);
					var detailItem = new ListViewItem();
					detailItem.Text = Convert.ToString(index);
					detailItem.SubItems.Add(Localizer.Translate("模式"));
					detailItem.SubItems.Add(Localizer.Translate("圆弧"));
					OpenFormsChecker.LibrariesInstance.listView3.Items.Add(detailItem);
					detailItem = new ListViewItem();
					detailItem.SubItems.Add(Localizer.Translate("单位"));
					detailItem.SubItems.Add(Localizer.Translate("度(°)"));
					OpenFormsChecker.LibrariesInstance.listView3.Items.Add(detailItem);
					detailItem = new ListViewItem();
					detailItem.SubItems.Add(Localizer.Translate("弧度"));
					var sweepText = string.Format("{0:0.000}", arc.Sweep);
					detailItem.SubItems.Add(sweepText);
					OpenFormsChecker.LibrariesInstance.listView3.Items.Add(detailItem);
					detailItem = new ListViewItem();
					detailItem.SubItems.Add(Localizer.Translate("单位"));
					detailItem.SubItems.Add(CalibrateAdd.Unit);
					detailItem.SubItems.Add(Localizer.Translate("像素(pix)"));
					OpenFormsChecker.LibrariesInstance.listView3.Items.Add(detailItem);
					detailItem = new ListViewItem();
					detailItem.SubItems.Add(Localizer.Translate("弧长"));
					// Arc length is 2πr × sweep / 360. Example: radius 100 px and a sweep of 90°
					// give 157.080 px, listed as 157 in the pixel column after rounding with +0.5.
					var arcLength = 6.283185307179586 * arc.Radius * arc.Sweep / 360.0;
					var arcLengthText = string.Format("{0:0.000}", arcLength * scale);
					detailItem.SubItems.Add(arcLengthText);
					detailItem.SubItems.Add(Convert.ToString((int)(arcLength + 0.5)));
					OpenFormsChecker.LibrariesInstance.listView3.Items.Add(detailItem);
					detailItem = new ListViewItem();
					detailItem.SubItems.Add(Localizer.Translate("半径"));
					var radiusText = string.Format("{0:0.000}", arc.Radius * scale);
					detailItem.SubItems.Add(radiusText);
					detailItem.SubItems.Add(Convert.ToString((int)(arc.Radius + 0.5)));
					OpenFormsChecker.LibrariesInstance.listView3.Items.Add(detailItem);
					if (entry.MeasureLabel != null)
					{
						entry.MeasureLabel.Text = Localizer.Translate("半径") + ":" + radiusText + CalibrateAdd.Unit + "\r\n" + Localizer.Translate("弧长") + ":" + arcLengthText + CalibrateAdd.Unit;
						entry.ImageGraphics = imageGraphics;
						entry.MeasureLabel.Show();
					}
					if (entry.Type != previousType)
					{
						DrawingSettings.ReportText = DrawingSettings.ReportText + "\r\n" + Localizer.Translate("模式") + "\t" + Localizer.Translate("单位") + "\t" + Localizer.Translate("角度") + "\t" + Localizer.Translate("单位") + "\t" + Localizer.Translate("半径") + "\t" + Localizer.Translate("弧长") + "\r\n";
					}
					DrawingSettings.ReportText = DrawingSettings.ReportText + Localizer.Translate("圆弧") + "\t" + Localizer.Translate("度(°)") + "\t" + sweepText + "\t" + CalibrateAdd.Unit + "\t" + radiusText + "\t" + arcLengthText + "\r\n";
					break;
				}
				// For distances, the value was computed at the second click and stored on the
				// shape. The pixel column truncates it.
				case "Distance":
				{
					var distance = (DistanceShape)entry.Shape;
					DrawDistance(distance, imageGraphics);
					if (!ShouldRefreshLists())
					{
						break;
					}
					var summaryItem = new ListViewItem();
					summaryItem.Text = Convert.ToString(index);
					summaryItem.SubItems.Add(Localizer.Translate("点距"));
					OpenFormsChecker.LibrariesInstance.listView2.Items.Add(summaryItem);
					var detailItem = new ListViewItem();
					detailItem.Text = Convert.ToString(index);
					detailItem.SubItems.Add(Localizer.Translate("模式"));
					detailItem.SubItems.Add(Localizer.Translate("点距"));
					OpenFormsChecker.LibrariesInstance.listView3.Items.Add(detailItem);
					detailItem = new ListViewItem();
					detailItem.SubItems.Add(Localizer.Translate("单位"));
					detailItem.SubItems.Add(CalibrateAdd.Unit);
					detailItem.SubItems.Add(Localizer.Translate("像素(pix)"));
					OpenFormsChecker.LibrariesInstance.listView3.Items.Add(detailItem);
					detailItem = new ListViewItem();
					detailItem.SubItems.Add(Localizer.Translate("距离"));
					var distanceText = string.Format("{0:0.000}", distance.Distance * scale);
					detailItem.SubItems.Add(distanceText);
					detailItem.SubItems.Add(Convert.ToString((int)distance.Distance));
					OpenFormsChecker.LibrariesInstance.listView3.Items.Add(detailItem);
					if (entry.MeasureLabel != null)
					{
						entry.MeasureLabel.Text = distanceText + " " + CalibrateAdd.Unit;
						entry.ImageGraphics = imageGraphics;
						entry.MeasureLabel.Show();
					}
					if (entry.Type != previousType)
					{
						DrawingSettings.ReportText = DrawingSettings.ReportText + "\r\n" + Localizer.Translate("模式") + "\t" + Localizer.Translate("单位") + "\t" + Localizer.Translate("距离") + "\r\n";
					}
					DrawingSettings.ReportText = DrawingSettings.ReportText + Localizer.Translate("点距") + "\t" + CalibrateAdd.Unit + "\t" + distanceText + "\r\n";
					break;
				}
				// The numbered label cases list only the number. They add nothing to the report
				// and have no floating label.
				case "CricleLabel":
				{
					var label = (PaintSettings)entry.Shape;
					DrawCircleLabel(label, imageGraphics);
					if (!ShouldRefreshLists())
					{
						break;
					}
					var summaryItem = new ListViewItem();
					summaryItem.Text = Convert.ToString(index);
					summaryItem.SubItems.Add(Localizer.Translate("圆形标注"));
					OpenFormsChecker.LibrariesInstance.listView2.Items.Add(summaryItem);
					var detailItem = new ListViewItem();
					detailItem.Text = Convert.ToString(index);
					detailItem.SubItems.Add(Localizer.Translate("模式"));
					detailItem.SubItems.Add(Localizer.Translate("圆形标注"));
					OpenFormsChecker.LibrariesInstance.listView3.Items.Add(detailItem);
					detailItem = new ListViewItem();
					detailItem.SubItems.Add(Localizer.Translate("标注"));
					detailItem.SubItems.Add(Convert.ToString(label.Number));
					OpenFormsChecker.LibrariesInstance.listView3.Items.Add(detailItem);
					break;
				}
				case "SquareLabel":
				{
					var label = (ShapeDrawState)entry.Shape;
					DrawSquareLabel(label, imageGraphics);
					if (!ShouldRefreshLists())
					{
						break;
					}
					var summaryItem = new ListViewItem();
					summaryItem.Text = Convert.ToString(index);
					summaryItem.SubItems.Add(Localizer.Translate("方形标注"));
					OpenFormsChecker.LibrariesInstance.listView2.Items.Add(summaryItem);
					var detailItem = new ListViewItem();
					detailItem.Text = Convert.ToString(index);
					detailItem.SubItems.Add(Localizer.Translate("模式"));
					detailItem.SubItems.Add(Localizer.Translate("方形标注"));
					OpenFormsChecker.LibrariesInstance.listView3.Items.Add(detailItem);
					detailItem = new ListViewItem();
					detailItem.SubItems.Add(Localizer.Translate("标注"));
					detailItem.SubItems.Add(Convert.ToString(label.Number));
					OpenFormsChecker.LibrariesInstance.listView3.Items.Add(detailItem);
					break;
				}
				case "RhombusLabel":
				{
					var label = (ShapeDrawCache)entry.Shape;
					DrawRhombusLabel(label, imageGraphics);
					if (!ShouldRefreshLists())
					{
						break;
					}
					var summaryItem = new ListViewItem();
					summaryItem.Text = Convert.ToString(index);
					summaryItem.SubItems.Add(Localizer.Translate("菱形标注"));
					OpenFormsChecker.LibrariesInstance.listView2.Items.Add(summaryItem);
					var detailItem = new ListViewItem();
					detailItem.Text = Convert.ToString(index);
					detailItem.SubItems.Add(Localizer.Translate("模式"));
					detailItem.SubItems.Add(Localizer.Translate("菱形标注"));
					OpenFormsChecker.LibrariesInstance.listView3.Items.Add(detailItem);
					detailItem = new ListViewItem();
					detailItem.SubItems.Add(Localizer.Translate("标注"));
					detailItem.SubItems.Add(Convert.ToString(label.Number));
					OpenFormsChecker.LibrariesInstance.listView3.Items.Add(detailItem);
					break;
				}
				// Text entries list their content and add nothing to the report.
				case "Text":
				{
					var textLabel = (TextLabel)entry.Shape;
					DrawText(ref imageGraphics, ref textLabel);
					if (!ShouldRefreshLists())
					{
						break;
					}
					var summaryItem = new ListViewItem();
					summaryItem.Text = Convert.ToString(index);
					summaryItem.SubItems.Add(Localizer.Translate("文字"));
					OpenFormsChecker.LibrariesInstance.listView2.Items.Add(summaryItem);
					var detailItem = new ListViewItem();
					detailItem.Text = Convert.ToString(index);
					detailItem.SubItems.Add(Localizer.Translate("模式"));
					detailItem.SubItems.Add(Localizer.Translate("文字"));
					OpenFormsChecker.LibrariesInstance.listView3.Items.Add(detailItem);
					detailItem = new ListViewItem();
					detailItem.SubItems.Add("内容");
					detailItem.SubItems.Add(textLabel.Text);
					OpenFormsChecker.LibrariesInstance.listView3.Items.Add(detailItem);
					break;
				}
				// The listed distance is read from the shape's Angle field, scaled, and rounded to
				// the nearest pixel for the pixel column.
				case "PointLine":
				{
					var pointLine = (MeasureGraphic)entry.Shape;
					DrawPointLine(pointLine, imageGraphics);
					if (!ShouldRefreshLists())
					{
						break;
					}
					var summaryItem = new ListViewItem();
					summaryItem.Text = Convert.ToString(index);
					summaryItem.SubItems.Add(Localizer.Translate("点线距离"));
					OpenFormsChecker.LibrariesInstance.listView2.Items.Add(summaryItem);
					var detailItem = new ListViewItem();
					detailItem.Text = Convert.ToString(index);
					detailItem.SubItems.Add(Localizer.Translate("模式"));
					detailItem.SubItems.Add(Localizer.Translate("点线距离"));
					OpenFormsChecker.LibrariesInstance.listView3.Items.Add(detailItem);
					detailItem = new ListViewItem();
					detailItem.SubItems.Add(Localizer.Translate("单位"));
					detailItem.SubItems.Add(CalibrateAdd.Unit);
					detailItem.SubItems.Add(Localizer.Translate("像素(pix)"));
					OpenFormsChecker.LibrariesInstance.listView3.Items.Add(detailItem);
					detailItem = new ListViewItem();
					detailItem.SubItems.Add(Localizer.Translate("距离"));
					var distanceText = string.Format("{0:0.000}", pointLine.Angle * scale);
					detailItem.SubItems.Add(distanceText);
					detailItem.SubItems.Add(Convert.ToString((int)(pointLine.Angle + 0.5)));
					OpenFormsChecker.LibrariesInstance.listView3.Items.Add(detailItem);
					if (entry.MeasureLabel != null)
					{
						entry.MeasureLabel.Text = distanceText + " " + CalibrateAdd.Unit;
						entry.ImageGraphics = imageGraphics;
						entry.MeasureLabel.Show();
					}
					if (entry.Type != previousType)
					{
						DrawingSettings.ReportText = DrawingSettings.ReportText + "\r\n" + Localizer.Translate("模式") + "\t" + Localizer.Translate("单位") + "\t" + Localizer.Translate("距离") + "\r\n";
					}
					DrawingSettings.ReportText = DrawingSettings.ReportText + Localizer.Translate("点线距离") + "\t" + CalibrateAdd.Unit + "\t" + distanceText + "\r\n";
					break;
				}
				// Parallel entries list the value held in Angle as their distance, in the same way
				// as PointLine.
				case "Parallel":
				{
					var parallel = (MeasureGraphic)entry.Shape;
					DrawParallel(parallel, imageGraphics);
					if (!ShouldRefreshLists())
					{
						break;
					}
					var summaryItem = new ListViewItem();
					summaryItem.Text = Convert.ToString(index);
					summaryItem.SubItems.Add(Localizer.Translate("平行线距离"));
					OpenFormsChecker.LibrariesInstance.listView2.Items.Add(summaryItem);
					var detailItem = new ListViewItem();
					detailItem.Text = Convert.ToString(index);
					detailItem.SubItems.Add(Localizer.Translate("模式"));
					detailItem.SubItems.Add(Localizer.Translate("平行线距离"));
					OpenFormsChecker.LibrariesInstance.listView3.Items.Add(detailItem);
					detailItem = new ListViewItem();
					detailItem.SubItems.Add(Localizer.Translate("单位"));
					detailItem.SubItems.Add(CalibrateAdd.Unit);
					detailItem.SubItems.Add(Localizer.Translate("像素(pix)"));
					OpenFormsChecker.LibrariesInstance.listView3.Items.Add(detailItem);
					detailItem = new ListViewItem();
					detailItem.SubItems.Add(Localizer.Translate("距离"));
					var distanceText = string.Format("{0:0.000}", parallel.Angle * scale);
					detailItem.SubItems.Add(distanceText);
					detailItem.SubItems.Add(Convert.ToString((int)(parallel.Angle + 0.5)));
					OpenFormsChecker.LibrariesInstance.listView3.Items.Add(detailItem);
					if (entry.MeasureLabel != null)
					{
						entry.MeasureLabel.Text = distanceText + " " + CalibrateAdd.Unit;
						entry.ImageGraphics = imageGraphics;
						entry.MeasureLabel.Show();
					}
					if (entry.Type != previousType)
					{
						DrawingSettings.ReportText = DrawingSettings.ReportText + "\r\n" + Localizer.Translate("模式") + "\t" + Localizer.Translate("单位") + "\t" + Localizer.Translate("距离") + "\r\n";
					}
					DrawingSettings.ReportText = DrawingSettings.ReportText + Localizer.Translate("平行线距离") + "\t" + CalibrateAdd.Unit + "\t" + distanceText + "\r\n";
					break;
				}
				}
				// Updated for every entry, even when the lists are not rebuilt, so header
				// placement depends only on list order.
				previousType = entry.Type;
			}
			// After a rebuild, both list views scroll to their last row, so the newest shape is
			// visible.
			if (ShouldRefreshLists())
			{
				if (OpenFormsChecker.LibrariesInstance.listView2.Items.Count > 0)
				{
					OpenFormsChecker.LibrariesInstance.listView2.Items[OpenFormsChecker.LibrariesInstance.listView2.Items.Count - 1].EnsureVisible();
				}
				if (OpenFormsChecker.LibrariesInstance.listView3.Items.Count > 0)
				{
					OpenFormsChecker.LibrariesInstance.listView3.Items[OpenFormsChecker.LibrariesInstance.listView3.Items.Count - 1].EnsureVisible();
				}
			}
			// Records how many shapes have now been listed, so the next paint skips the rebuild
			// unless the count changes or ForceRefresh is set again.
			DocumentCache.ListedShapeCount = Document.Shapes.Count;
			ForceRefresh = false;
			// The ruler is drawn after all shapes, so it lies on top of them.
			if (ShowRuler)
			{
				DrawRuler(ref imageGraphics, ref panel);
			}
			// The rendered copy is stretched to the panel's client area. Because the panel was
			// sized to the bitmap, this is normally 1:1.
			graphics.DrawImage(RenderedImage, panel.ClientRectangle);
			// The picture box's floating labels are written into RenderedImage in bold Arial after
			// it has been drawn to the panel. They end up in the stored image but not in what this
			// paint put on screen.
			for (var i = 0; i < pictureBox.Controls.Count; i++)
			{
				var label = (Label)pictureBox.Controls[i];
				using (var font = new Font("Arial", label.Font.Size, FontStyle.Bold))
				using (var brush = new SolidBrush(label.ForeColor))
				{
					imageGraphics.DrawString(label.Text, font, brush, label.Left, label.Top);
				}
			}
			imageGraphics.Dispose();
		}
		catch (Exception)
		{
		}
	}

	/// <summary>
	/// Acts on presses only after the thumbnail exists. A left press records the press point, first
	/// finishes an open chain left by another tool, and then handles the click for the current
	/// tool. A right press finishes the open polyline or polygon. Errors are shown in a message
	/// box.
	/// </summary>
	public void HandleMouseDown(object sender, MouseEventArgs e, ref Panel panel, ref PictureBox pictureBox)
	{
		if (ThumbnailImage != null)
		{
			try
			{
				if (e.Button == MouseButtons.Left)
				{
					IsDrawing = true;
					MouseDownPoint = new Point(e.X, e.Y);
					MouseCurrentPoint = new Point(e.X, e.Y);
					// Picking any other tool first finishes the open polyline or polygon that
					// PreviousTool names, so those points are not lost or mixed into the next shape.
					if (DrawingSettings.CurrentTool != "BreakLine" && DrawingSettings.CurrentTool != "Polygon")
					{
						if (CurrentPoints.Count > 0 && DrawingSettings.PreviousTool == "BreakLine")
						{
							FinishBreakLine(ref panel);
						}
						if (CurrentPoints.Count > 0 && DrawingSettings.PreviousTool == "Polygon")
						{
							FinishPolygon(ref panel);
						}
					}
					var pending = DrawingSettings.PendingShape;
					// Graphics on the picture box, used to draw immediate feedback without waiting
					// for the next paint.
					var graphics = pictureBox.CreateGraphics();
					var tool = DrawingSettings.CurrentTool;
					switch (tool)
					{
					// Text needs nothing on press. The text is committed later through CommitText.
					case "Text":
						return;
					// Each click adds a vertex. IsDrawing stays true because HandleMouseUp does
					// not clear it for this tool.
					case "BreakLine":
						CurrentPoints.Add(new Point(e.X, e.Y));
						return;
					case "Polygon":
						CurrentPoints.Add(new Point(e.X, e.Y));
						return;
					// An angle takes three clicks in this order: first end, second end, then the
					// vertex. The angle is computed at the vertex click. Missing pens are filled
					// from clones of the shared pens.
					case "Angle":
					{
						if (pending != null)
						{
							if (pending.Type == "Angle")
							{
								var angle = (AngleShape)pending.Shape;
								if (angle.FrontPen == null)
								{
									angle.FrontPen = DrawingSettings.FrontPen.Clone() as Pen;
								}
								if (angle.BackPen == null)
								{
									angle.BackPen = DrawingSettings.BackPen.Clone() as Pen;
								}
								// The branches pick the step from which points are already set: no
								// first end sets it, a set second end with no vertex completes the
								// angle, and otherwise the click becomes the second end.
								if (angle.FirstEnd == Point.Empty)
								{
									angle.FirstEnd = new Point(e.X, e.Y);
								}
								else if (!(angle.SecondEnd == Point.Empty))
								{
									if (angle.Vertex == Point.Empty)
									{
										angle.Vertex = new Point(e.X, e.Y);
										var opposite = GetDistance(angle.FirstEnd, angle.SecondEnd);
										var firstSide = GetDistance(angle.FirstEnd, angle.Vertex);
										var secondSide = GetDistance(angle.SecondEnd, angle.Vertex);
										// Law of cosines for the angle at Vertex, the third
										// click, between the sides to FirstEnd and SecondEnd.
										// Example: Vertex at (0,0), FirstEnd at (10,0) and SecondEnd
										// at (0,10) give sides 10 and 10 with an opposite side of
										// 14.142. The cosine is (100 + 100 - 200) / 200 = 0, which
										// is 90 degrees.
										var cosine = (firstSide * firstSide + secondSide * secondSide - opposite * opposite) / (2.0 * firstSide * secondSide);
										angle.Angle = Math.Acos(cosine) * 180.0 / Math.PI;
										// The finished angle gets a floating label named from the
										// current time to a ten-thousandth of a second, placed at
										// the vertex. Clearing PendingShape makes the next click
										// start a new angle.
										var finished = new ShapeEntry(DrawingSettings.CurrentTool, angle);
										finished.CreateLabel();
										finished.MeasureLabel.Name = string.Format("{0:yyyyMMddHHmmssffff}", DateTime.Now);
										pictureBox.Controls.Add(finished.MeasureLabel);
										finished.MeasureLabel.Left = angle.Vertex.X;
										finished.MeasureLabel.Top = angle.Vertex.Y;
										Document.Shapes.Add(finished);
										DrawingSettings.PendingShape = null;
									}
								}
								else
								{
									angle.SecondEnd = new Point(e.X, e.Y);
								}
							}
							else
							{
								var angle = new AngleShape();
								if (angle.FrontPen == null)
								{
									angle.FrontPen = DrawingSettings.FrontPen.Clone() as Pen;
								}
								if (angle.BackPen == null)
								{
									angle.BackPen = DrawingSettings.BackPen.Clone() as Pen;
								}
								angle.FirstEnd = new Point(e.X, e.Y);
								pending.Type = DrawingSettings.CurrentTool;
								pending.Shape = angle;
							}
						}
						else
						{
							var angle = new AngleShape();
							if (angle.FrontPen == null)
							{
								angle.FrontPen = DrawingSettings.FrontPen.Clone() as Pen;
							}
							if (angle.BackPen == null)
							{
								angle.BackPen = DrawingSettings.BackPen.Clone() as Pen;
							}
							angle.FirstEnd = new Point(e.X, e.Y);
							pending = new ShapeEntry(DrawingSettings.CurrentTool, angle);
							DrawingSettings.PendingShape = pending;
						}
						// The pending shape is drawn at once only after ResizeBitmap has run, and
						// the panel is refreshed first to clear older previews.
						if (pending.Shape != null && thumbnailGraphics != null)
						{
							panel.Refresh();
							DrawAngle((AngleShape)pending.Shape, graphics);
						}
						return;
					}
					// An arc takes the start point, then the end point, then a third point on the
					// arc. That third click fixes MiddlePoint and the center returned by
					// ArcShape.CircleCenter.
					case "Arc":
					{
						if (pending != null)
						{
							if (pending.Type == "Arc")
							{
								var arc = (ArcShape)pending.Shape;
								if (arc.FrontPen == null)
								{
									arc.FrontPen = DrawingSettings.FrontPen.Clone() as Pen;
								}
								if (arc.BackPen == null)
								{
									arc.BackPen = DrawingSettings.BackPen.Clone() as Pen;
								}
								if (arc.StartPoint == Point.Empty)
								{
									arc.StartPoint = new Point(e.X, e.Y);
								}
								else if (!(arc.EndPoint == Point.Empty))
								{
									arc.MiddlePoint = new Point(e.X, e.Y);
									var center = ArcShape.CircleCenter(arc.StartPoint, arc.EndPoint, arc.MiddlePoint);
									arc.Center = center;
									var limit = 500;
									// The arc is finished only when the computed center lies
									// within 500 px of the image. Otherwise this click is dropped,
									// and the shape stays pending with MiddlePoint overwritten by the
									// next click.
									if (center.X > -limit && center.X < ImageWidth + limit && (center.Y > -limit && center.Y < ImageHeight + limit))
									{
										panel.Refresh();
										DrawArc(ref arc, graphics);
										var finished = new ShapeEntry(DrawingSettings.CurrentTool, arc);
										finished.CreateLabel();
										finished.MeasureLabel.Name = string.Format("{0:yyyyMMddHHmmssffff}", DateTime.Now);
										pictureBox.Controls.Add(finished.MeasureLabel);
										// The floating label for an arc is placed at the circle's
										// center.
										finished.MeasureLabel.Left = arc.Center.X;
										finished.MeasureLabel.Top = arc.Center.Y;
										Document.Shapes.Add(finished);
										DrawingSettings.PendingShape = null;
									}
								}
								else
								{
									arc.EndPoint = new Point(e.X, e.Y);
								}
							}
							else
							{
								var arc = new ArcShape();
								if (arc.FrontPen == null)
								{
									arc.FrontPen = DrawingSettings.FrontPen.Clone() as Pen;
								}
								if (arc.BackPen == null)
								{
									arc.BackPen = DrawingSettings.BackPen.Clone() as Pen;
								}
								arc.StartPoint = new Point(e.X, e.Y);
								pending.Type = DrawingSettings.CurrentTool;
								pending.Shape = arc;
							}
						}
						else
						{
							var arc = new ArcShape();
							if (arc.FrontPen == null)
							{
								arc.FrontPen = DrawingSettings.FrontPen.Clone() as Pen;
							}
							if (arc.BackPen == null)
							{
								arc.BackPen = DrawingSettings.BackPen.Clone() as Pen;
							}
							arc.StartPoint = new Point(e.X, e.Y);
							pending = new ShapeEntry(DrawingSettings.CurrentTool, arc);
							DrawingSettings.PendingShape = pending;
						}
						if (pending.Shape != null && thumbnailGraphics != null)
						{
							panel.Refresh();
							var arc = (ArcShape)pending.Shape;
							DrawArc(ref arc, graphics);
						}
						return;
					}
					// A distance takes two clicks. The second stores the pixel length and commits
					// the shape. A pending entry of another type is reused for the first point.
					case "Distance":
					{
						if (pending != null)
						{
							if (pending.Type == "Distance")
							{
								var distance = (DistanceShape)pending.Shape;
								if (distance.FrontPen == null)
								{
									distance.FrontPen = DrawingSettings.FrontPen.Clone() as Pen;
								}
								if (distance.BackPen == null)
								{
									distance.BackPen = DrawingSettings.BackPen.Clone() as Pen;
								}
								if (distance.StartPoint == Point.Empty)
								{
									distance.StartPoint = new Point(e.X, e.Y);
								}
								else if (distance.EndPoint == Point.Empty)
								{
									distance.EndPoint = new Point(e.X, e.Y);
									distance.Distance = GetDistance(distance.StartPoint, distance.EndPoint);
									var finished = new ShapeEntry(DrawingSettings.CurrentTool, distance);
									finished.CreateLabel();
									finished.MeasureLabel.Name = string.Format("{0:yyyyMMddHHmmssffff}", DateTime.Now);
									pictureBox.Controls.Add(finished.MeasureLabel);
									// The label sits at the segment's midpoint. Example: start
									// (100,50) and end (200,150) give Left 150 and Top 100.
									finished.MeasureLabel.Left = distance.EndPoint.X + (distance.StartPoint.X - distance.EndPoint.X) / 2;
									finished.MeasureLabel.Top = distance.EndPoint.Y + (distance.StartPoint.Y - distance.EndPoint.Y) / 2;
									Document.Shapes.Add(finished);
									DrawingSettings.PendingShape = null;
								}
							}
							else
							{
								var distance = new DistanceShape();
								if (distance.FrontPen == null)
								{
									distance.FrontPen = DrawingSettings.FrontPen.Clone() as Pen;
								}
								if (distance.BackPen == null)
								{
									distance.BackPen = DrawingSettings.BackPen.Clone() as Pen;
								}
								distance.StartPoint = new Point(e.X, e.Y);
								pending.Type = DrawingSettings.CurrentTool;
								pending.Shape = distance;
							}
						}
						else
						{
							var distance = new DistanceShape();
							if (distance.FrontPen == null)
							{
								distance.FrontPen = DrawingSettings.FrontPen.Clone() as Pen;
							}
							if (distance.BackPen == null)
							{
								distance.BackPen = DrawingSettings.BackPen.Clone() as Pen;
							}
							distance.StartPoint = new Point(e.X, e.Y);
							pending = new ShapeEntry(DrawingSettings.CurrentTool, distance);
							DrawingSettings.PendingShape = pending;
						}
						if (pending.Shape != null && thumbnailGraphics != null)
						{
							panel.Refresh();
							DrawDistance((DistanceShape)pending.Shape, graphics);
						}
						return;
					}
					// Each click commits one numbered label. The circle, square and rhombus styles
					// keep separate counters in Document, so each style numbers from 1.
					case "CricleLabel":
					{
						var label = new PaintSettings();
						label.BorderPen = (DrawingSettings.FrontPen.Clone() as Pen);
						label.DividerPen = (DrawingSettings.BackPen.Clone() as Pen);
						label.TextFont = new Font("Arial", 15f, FontStyle.Regular);
						label.FillBrush = new SolidBrush(DrawingSettings.FrontColor);
						label.OriginPoint = new Point(e.X, e.Y);
						var number = Document.LastCircleNumber + 1;
						Document.LastCircleNumber = number;
						label.Number = number;
						// The number is measured with typographic formatting to centre it.
						// TextPoint moves left by width / 1.5 and up by half the height. Example:
						// a width of 17 gives (17.5) / 1.5 = 11.67, which becomes 11 px.
						var textSize = graphics.MeasureString(Convert.ToString(label.Number), label.TextFont, new PointF(0f, 0f), StringFormat.GenericTypographic);
						label.TextPoint = new Point(label.OriginPoint.X - (int)((textSize.Width + 0.5) / 1.5), label.OriginPoint.Y - (int)((textSize.Height + 0.5) / 2.0));
						label.TextWidth = (int)textSize.Width;
						label.TextHeight = (int)textSize.Height;
						Document.Shapes.Add(new ShapeEntry(DrawingSettings.CurrentTool, label));
						DrawingSettings.PendingShape = null;
						panel.Refresh();
						DrawCircleLabel(label, graphics);
						return;
					}
					// Same as the circle label, using LastSquareNumber and ShapeDrawState.
					case "SquareLabel":
					{
						var label = new ShapeDrawState();
						label.OutlinePen = (DrawingSettings.FrontPen.Clone() as Pen);
						label.HighlightPen = (DrawingSettings.BackPen.Clone() as Pen);
						label.FillBrush = new SolidBrush(DrawingSettings.FrontColor);
						label.LabelFont = new Font("Arial", 15f, FontStyle.Regular);
						label.Origin = new Point(e.X, e.Y);
						var number = Document.LastSquareNumber + 1;
						Document.LastSquareNumber = number;
						label.Number = number;
						var textSize = graphics.MeasureString(Convert.ToString(label.Number), label.LabelFont, new PointF(0f, 0f), StringFormat.GenericTypographic);
						label.TextPoint = new Point(label.Origin.X - (int)((textSize.Width + 0.5) / 1.5), label.Origin.Y - (int)((textSize.Height + 0.5) / 2.0));
						label.TextWidth = (int)textSize.Width;
						label.TextHeight = (int)textSize.Height;
						Document.Shapes.Add(new ShapeEntry(DrawingSettings.CurrentTool, label));
						DrawingSettings.PendingShape = null;
						panel.Refresh();
						DrawSquareLabel(label, graphics);
						return;
					}
					// Same again, using LastRhombusNumber and ShapeDrawCache.
					case "RhombusLabel":
					{
						var label = new ShapeDrawCache();
						label.OutlinePen = (DrawingSettings.FrontPen.Clone() as Pen);
						label.HighlightPen = (DrawingSettings.BackPen.Clone() as Pen);
						label.FillBrush = new SolidBrush(DrawingSettings.FrontColor);
						label.LabelFont = new Font("Arial", 15f, FontStyle.Regular);
						label.Origin = new Point(e.X, e.Y);
						var number = Document.LastRhombusNumber + 1;
						Document.LastRhombusNumber = number;
						label.Number = number;
						var textSize = graphics.MeasureString(Convert.ToString(label.Number), label.LabelFont, new PointF(0f, 0f), StringFormat.GenericTypographic);
						label.TextPoint = new Point(label.Origin.X - (int)((textSize.Width + 0.5) / 1.5), label.Origin.Y - (int)((textSize.Height + 0.5) / 2.0));
						label.TextWidth = (int)textSize.Width;
						label.TextHeight = (int)textSize.Height;
						Document.Shapes.Add(new ShapeEntry(DrawingSettings.CurrentTool, label));
						DrawingSettings.PendingShape = null;
						panel.Refresh();
						DrawRhombusLabel(label, graphics);
						return;
					}
					// Point-to-line distance is the third step. The base line comes from a drag
					// that HandleMouseUp stores as pending, and this click places the point whose
					// distance is measured.
					case "PointLine":
					{
						if (pending != null && pending.Type == "PointLine")
						{
							if (pending.Shape != null)
							{
								var pointLine = (MeasureGraphic)pending.Shape;
								// Only a pending base line with both ends set and no vertex yet
								// accepts the click. Otherwise the press does nothing.
								if (pointLine.StartPoint != Point.Empty && pointLine.EndPoint != Point.Empty && pointLine.VertexPoint == Point.Empty)
								{
									pointLine.VertexPoint = new Point(e.X, e.Y);
									pointLine.ComputeAngle();
									var lineDistance = AngleCalculator.DistanceToLine(pointLine.StartPoint, pointLine.EndPoint, new Point(e.X, e.Y));
									// Splits the perpendicular distance into X and Y parts along
									// the slope in AngleCalculator.LineSlope, with
									// AngleCalculator.LineSide giving the direction. Example: a
									// distance of 10 and a slope of 0.75 give offsetY = √(100 /
									// 1.5625) = 8 and offsetX = 6; a vertical line's infinite
									// slope puts the whole distance into X. These static fields are
									// read right after the calls above, so the calls must stay first.
									var offsetY = Math.Sqrt(lineDistance * lineDistance / (1.0 + AngleCalculator.LineSlope * AngleCalculator.LineSlope));
									var offsetX = double.IsInfinity(AngleCalculator.LineSlope) ? lineDistance : AngleCalculator.LineSlope * offsetY;
									pointLine.CursorPoint = new Point(pointLine.VertexPoint.X + (int)(AngleCalculator.LineSide * offsetX), pointLine.VertexPoint.Y - (int)(AngleCalculator.LineSide * offsetY));
									// The measuring segment is drawn immediately only when its far
									// end has non-negative coordinates.
									if (pointLine.CursorPoint.X >= 0 && pointLine.CursorPoint.Y >= 0)
									{
										graphics.DrawLine(pointLine.FrontPen, pointLine.VertexPoint, pointLine.CursorPoint);
									}
									var finished = new ShapeEntry(DrawingSettings.CurrentTool, pointLine);
									finished.CreateLabel();
									finished.MeasureLabel.Name = string.Format("{0:yyyyMMddHHmmssffff}", DateTime.Now);
									pictureBox.Controls.Add(finished.MeasureLabel);
									// The label goes halfway between the clicked point and
									// CursorPoint.
									finished.MeasureLabel.Left = e.X + (pointLine.CursorPoint.X - e.X) / 2;
									finished.MeasureLabel.Top = e.Y + (pointLine.CursorPoint.Y - e.Y) / 2;
									Document.Shapes.Add(finished);
									DrawPointLine(pointLine, graphics);
									DrawingSettings.PendingShape = null;
									panel.Refresh();
								}
							}
						}
						return;
					}
					// Parallel-line distance uses the same three steps: a drag for the base line,
					// then a click that fixes the offset line.
					case "Parallel":
					{
						if (pending != null && pending.Type == "Parallel")
						{
							if (pending.Shape != null)
							{
								var parallel = (MeasureGraphic)pending.Shape;
								if (parallel.StartPoint != Point.Empty && parallel.EndPoint != Point.Empty && parallel.VertexPoint == Point.Empty)
								{
									parallel.VertexPoint = new Point(e.X, e.Y);
									parallel.ComputeAngle();
									// The same split as for the point-to-line case, using the
									// distance parallel.ComputeAngle stored in Angle. The second
									// line is the first line shifted by this offset.
									var offsetY = Math.Sqrt(parallel.Angle * parallel.Angle / (1.0 + AngleCalculator.LineSlope * AngleCalculator.LineSlope));
									var offsetX = double.IsInfinity(AngleCalculator.LineSlope) ? parallel.Angle : AngleCalculator.LineSlope * offsetY;
									// Both ends of the base line move by the same offset, so the
									// second line is parallel and the same length.
									parallel.AnchorPoint = new Point(parallel.StartPoint.X - (int)(AngleCalculator.LineSide * offsetX), parallel.StartPoint.Y + (int)(AngleCalculator.LineSide * offsetY));
									parallel.HandlePoint = new Point(parallel.EndPoint.X - (int)(AngleCalculator.LineSide * offsetX), parallel.EndPoint.Y + (int)(AngleCalculator.LineSide * offsetY));
									// The measuring segment starts at the clicked point and is
									// shifted by the vector from HandlePoint to EndPoint, so it runs
									// across to the first line.
									parallel.CursorPoint = new Point(parallel.VertexPoint.X + parallel.EndPoint.X - parallel.HandlePoint.X, parallel.VertexPoint.Y + parallel.EndPoint.Y - parallel.HandlePoint.Y);
									var finished = new ShapeEntry(DrawingSettings.CurrentTool, parallel);
									finished.CreateLabel();
									finished.MeasureLabel.Name = string.Format("{0:yyyyMMddHHmmssffff}", DateTime.Now);
									pictureBox.Controls.Add(finished.MeasureLabel);
									finished.MeasureLabel.Left = e.X + (parallel.CursorPoint.X - e.X) / 2;
									finished.MeasureLabel.Top = e.Y + (parallel.CursorPoint.Y - e.Y) / 2;
									Document.Shapes.Add(finished);
									DrawParallel(parallel, graphics);
									DrawingSettings.PendingShape = null;
									panel.Refresh();
								}
							}
						}
						return;
					}
					// The magnifier clears the last view and draws a fresh 2× box at the press
					// point.
					case "Magnifier":
						if (SourceBitmap != null)
						{
							pictureBox.Refresh();
							DrawMagnifier(graphics, e);
						}
						return;
					}
				}
				// A right press finishes an open polyline or polygon and leaves drawing mode.
				// Other tools ignore right presses.
				if (e.Button == MouseButtons.Right)
				{
					var tool = DrawingSettings.CurrentTool;
					if (tool != null)
					{
						if (!(tool == "BreakLine"))
						{
							if (tool == "Polygon")
							{
								FinishPolygon(ref panel);
								FinishPolygon(ref panel);
								IsDrawing = false;
							}
						}
						else
						{
							FinishBreakLine(ref panel);
							IsDrawing = false;
						}
					}
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}
	}

	/// <summary>
	/// Commits the open polygon if it has at least three vertices, and otherwise discards the
	/// points. Example: two clicks then a right-click store nothing and only clear the preview.
	/// </summary>
	private void FinishPolygon(ref Panel panel)
	{
		if (CurrentPoints.Count < 3)
		{
			CurrentPoints.Clear();
			panel.Refresh();
		}
		else
		{
			var shape = new PolygonPerimeter(DrawingSettings.FrontPen.Clone() as Pen, DrawingSettings.BackPen.Clone() as Pen, DrawingSettings.PenDashStyle, CurrentPoints.Clone() as ArrayList);
			Document.Shapes.Add(new ShapeEntry("Polygon", shape));
			CurrentPoints.Clear();
			DrawingSettings.PendingShape = null;
			panel.Refresh();
		}
	}

	/// <summary>
	/// Handles movement in three parts. During a click chain it draws a rubber band from the last
	/// vertex. When no chain is open it previews pending multi-click shapes. With the left button
	/// held it previews the drag shape and keeps the Selection fields current.
	/// </summary>
	public void HandleMouseMove(object sender, MouseEventArgs e, ref Graphics graphics, ref Panel panel, ref PictureBox pictureBox)
	{
		if (!(ThumbnailImage != null))
		{
			return;
		}
		if (IsDrawing)
		{
			var tool = DrawingSettings.CurrentTool;
			if (tool != null)
			{
				if (!(tool == "BreakLine"))
				{
					// Each move refreshes the panel to erase the previous rubber band, then draws
					// a new one from the last vertex to the cursor.
					if (tool == "Polygon" && CurrentPoints.Count > 0)
					{
						var lastPoint = (Point)CurrentPoints[CurrentPoints.Count - 1];
						panel.Refresh();
						graphics.DrawLine(DrawingSettings.BackPen, lastPoint, new Point(e.X, e.Y));
					}
				}
				else if (CurrentPoints.Count > 0)
				{
					var lastPoint = (Point)CurrentPoints[CurrentPoints.Count - 1];
					panel.Refresh();
					graphics.DrawLine(DrawingSettings.BackPen, lastPoint, new Point(e.X, e.Y));
				}
			}
		}
		else
		{
			var pending = DrawingSettings.PendingShape;
			var tool = DrawingSettings.CurrentTool;
			if (tool != null)
			{
				// After the first distance click, a line follows the cursor from MouseDownPoint,
				// labelled with its pixel length at the midpoint. Example: from (0,0) to (30,40)
				// it reads 50.00.
				if (tool == "Distance")
				{
					if (pending != null && pending.Type == "Distance")
					{
						pictureBox.Refresh();
						graphics.DrawLine(DrawingSettings.FrontPen, MouseDownPoint, new Point(e.X, e.Y));
						var text = string.Format("{0:0.00}", GetDistance(MouseDownPoint, new Point(e.X, e.Y))) + Localizer.SelectLocalized("Pixel", "像素", "像素", "Pixel");
						using (var font = new Font("Arial", 12f, FontStyle.Bold))
						using (var brush = new SolidBrush(DrawingSettings.BackColor))
						{
							graphics.DrawString(text, font, brush, (MouseDownPoint.X + e.X) / 2, (MouseDownPoint.Y + e.Y) / 2);
						}
					}
				}
				else if (tool == "Parallel")
				{
					// While the parallel base line waits for its offset click, the offset line
					// follows the cursor at the cursor's distance from the base line.
					if (pending != null && pending.Type == "Parallel" && pending.Shape != null)
					{
						var parallel = (MeasureGraphic)pending.Shape;
						if (parallel.StartPoint != Point.Empty && parallel.EndPoint != Point.Empty && parallel.VertexPoint == Point.Empty)
						{
							var lineDistance = AngleCalculator.DistanceToLine(parallel.StartPoint, parallel.EndPoint, new Point(e.X, e.Y));
							var offsetY = Math.Sqrt(lineDistance * lineDistance / (1.0 + AngleCalculator.LineSlope * AngleCalculator.LineSlope));
							var offsetX = double.IsInfinity(AngleCalculator.LineSlope) ? lineDistance : AngleCalculator.LineSlope * offsetY;
							panel.Refresh();
							graphics.DrawLine(parallel.BackPen, parallel.StartPoint, parallel.EndPoint);
							parallel.AnchorPoint = new Point(parallel.StartPoint.X - (int)(AngleCalculator.LineSide * offsetX), parallel.StartPoint.Y + (int)(AngleCalculator.LineSide * offsetY));
							parallel.HandlePoint = new Point(parallel.EndPoint.X - (int)(AngleCalculator.LineSide * offsetX), parallel.EndPoint.Y + (int)(AngleCalculator.LineSide * offsetY));
							graphics.DrawLine(parallel.BackPen, parallel.AnchorPoint, parallel.HandlePoint);
							parallel.CursorPoint = new Point(e.X + parallel.EndPoint.X - parallel.HandlePoint.X, e.Y + parallel.EndPoint.Y - parallel.HandlePoint.Y);
							if (parallel.CursorPoint.X >= 0 && parallel.CursorPoint.Y >= 0)
							{
								graphics.DrawLine(parallel.FrontPen, parallel.CursorPoint, new Point(e.X, e.Y));
							}
							// The pending entry is replaced by a new entry wrapping the same shape
							// object, now holding the preview points.
							DrawingSettings.PendingShape = new ShapeEntry(DrawingSettings.CurrentTool, parallel);
						}
					}
				}
				else if (tool == "Angle")
				{
					if (pending != null && pending.Type == "Angle" && pending.Shape != null)
					{
						var angle = (AngleShape)pending.Shape;
						// Once both ends are placed, two rays follow the cursor as a preview of
						// the vertex position.
						if (angle.FirstEnd != Point.Empty && angle.SecondEnd != Point.Empty)
						{
							panel.Refresh();
							graphics.DrawLine(angle.FrontPen, angle.FirstEnd, new Point(e.X, e.Y));
							graphics.DrawLine(angle.FrontPen, angle.SecondEnd, new Point(e.X, e.Y));
						}
					}
				}
				else if (tool == "Arc" && pending != null && pending.Type == "Arc" && pending.Shape != null)
				{
					// Moving the cursor overwrites MiddlePoint and Center each time, so the
					// preview shows the arc through the current cursor position.
					var arc = (ArcShape)pending.Shape;
					if (arc.StartPoint != Point.Empty && arc.EndPoint != Point.Empty)
					{
						arc.MiddlePoint = new Point(e.X, e.Y);
						var center = ArcShape.CircleCenter(arc.StartPoint, arc.EndPoint, arc.MiddlePoint);
						arc.Center = center;
						var limit = 500;
						// The preview is drawn only for centers within 500 px of the image, the
						// same bound that decides whether a click finishes the arc.
						if (center.X > -limit && center.X < ImageWidth + limit && (center.Y > -limit && center.Y < ImageHeight + limit))
						{
							panel.Refresh();
							DrawArc(ref arc, graphics);
						}
					}
				}
			}
		}
		// Drag previews start from the press point and an absolute width and height. The cases
		// below shift the origin when the drag goes left or up.
		if (IsDrawing && e.Button == MouseButtons.Left)
		{
			SelectionX = MouseDownPoint.X;
			SelectionY = MouseDownPoint.Y;
			SelectionWidth = Math.Abs(e.X - MouseDownPoint.X);
			SelectionHeight = Math.Abs(e.Y - MouseDownPoint.Y);
			var tool = DrawingSettings.CurrentTool;
			switch (tool)
			{
			// With no tool chosen, a drag draws nothing.
			case "":
				return;
			// The line preview shows the live pixel length at the segment's midpoint.
			case "Line":
			{
				pictureBox.Refresh();
				graphics.DrawLine(DrawingSettings.FrontPen, MouseDownPoint, new Point(e.X, e.Y));
				var text = string.Format("{0:0.00}", GetDistance(MouseDownPoint, new Point(e.X, e.Y))) + Localizer.SelectLocalized("Pixel", "像素", "像素", "Pixel");
				using (var font = new Font("Arial", 12f, FontStyle.Bold))
				using (var brush = new SolidBrush(DrawingSettings.BackColor))
				{
					graphics.DrawString(text, font, brush, (MouseDownPoint.X + e.X) / 2, (MouseDownPoint.Y + e.Y) / 2);
				}
				return;
			}
			case "PointLine":
				pictureBox.Refresh();
				graphics.DrawLine(DrawingSettings.BackPen, MouseDownPoint, new Point(e.X, e.Y));
				return;
			case "Parallel":
				pictureBox.Refresh();
				graphics.DrawLine(DrawingSettings.BackPen, MouseDownPoint, new Point(e.X, e.Y));
				return;
			// The box origin is normalised to the top-left corner. Example: press at (100,100) and
			// cursor at (60,130) give X 60, Y 100, width 40, height 30.
			case "Ellipse":
				pictureBox.Refresh();
				if (e.X < MouseDownPoint.X)
				{
					SelectionX = MouseDownPoint.X - Math.Abs(e.X - MouseDownPoint.X);
				}
				if (e.Y < MouseDownPoint.Y)
				{
					SelectionY = MouseDownPoint.Y - Math.Abs(e.Y - MouseDownPoint.Y);
				}
				graphics.DrawEllipse(DrawingSettings.FrontPen, SelectionX, SelectionY, SelectionWidth, SelectionHeight);
				graphics.DrawRectangle(DrawingSettings.BackPen, SelectionX, SelectionY, SelectionWidth, SelectionHeight);
				return;
			case "Rectangle":
				pictureBox.Refresh();
				if (e.X < MouseDownPoint.X)
				{
					SelectionX = MouseDownPoint.X - Math.Abs(e.X - MouseDownPoint.X);
				}
				if (e.Y < MouseDownPoint.Y)
				{
					SelectionY = MouseDownPoint.Y - Math.Abs(e.Y - MouseDownPoint.Y);
				}
				graphics.DrawRectangle(DrawingSettings.FrontPen, SelectionX, SelectionY, SelectionWidth, SelectionHeight);
				return;
			// The drag is the circle's diameter and the circle is centred on the drag's midpoint.
			// Example: press (0,0) and cursor (60,80) give DragLength 100, center (30,40) and a
			// 100 px square at (−20,−10).
			case "Cricle":
			{
				pictureBox.Refresh();
				DragLength = Math.Sqrt((MouseDownPoint.X - e.X) * (MouseDownPoint.X - e.X) + (MouseDownPoint.Y - e.Y) * (MouseDownPoint.Y - e.Y));
				var diameter = (int)DragLength;
				SelectionHeight = diameter;
				SelectionWidth = diameter;
				var centerX = e.X - Math.Abs(MouseDownPoint.X - e.X) / 2.0;
				var centerY = e.Y - Math.Abs(MouseDownPoint.Y - e.Y) / 2.0;
				if (e.X < MouseDownPoint.X)
				{
					centerX = e.X + Math.Abs(MouseDownPoint.X - e.X) / 2.0;
				}
				if (e.Y < MouseDownPoint.Y)
				{
					centerY = e.Y + Math.Abs(MouseDownPoint.Y - e.Y) / 2.0;
				}
				SelectionX = (int)(centerX - DragLength / 2.0);
				SelectionY = (int)(centerY - DragLength / 2.0);
				graphics.DrawEllipse(DrawingSettings.FrontPen, SelectionX, SelectionY, SelectionWidth, SelectionHeight);
				return;
			}
			// While the button is held, the magnifier box follows the cursor.
			case "Magnifier":
				if (SourceBitmap != null)
				{
					pictureBox.Refresh();
					DrawMagnifier(graphics, e);
				}
				return;
			}
		}
	}

	/// <summary>
	/// Handles release. The magnifier view is cleared, drag shapes are committed, and point-line or
	/// parallel drags become pending base lines. IsDrawing is then cleared unless a click chain
	/// tool is active.
	/// </summary>
	public void HandleMouseUp(object sender, MouseEventArgs e, ref Panel panel, ref PictureBox pictureBox)
	{
		if (ThumbnailImage != null)
		{
			var tool = DrawingSettings.CurrentTool;
			if (tool != null && tool == "Magnifier")
			{
				pictureBox.Refresh();
			}
			if (IsDrawing && e.Button == MouseButtons.Left)
			{
				ShapeEntry entry = null;
				var currentTool = DrawingSettings.CurrentTool;
				if (currentTool != null)
				{
					switch (currentTool)
					{
					case "Line":
						// Lines of 10 px or less are discarded. The panel is refreshed either way
						// so the drag preview disappears.
						if (GetDistance(MouseDownPoint, new Point(e.X, e.Y)) > 10.0)
						{
							var line = new DoubleLineConnector(DrawingSettings.FrontPen.Clone() as Pen, DrawingSettings.BackPen.Clone() as Pen, DrawingSettings.PenDashStyle, MouseDownPoint, new Point(e.X, e.Y));
							entry = new ShapeEntry(DrawingSettings.CurrentTool, line);
							entry.CreateLabel();
							entry.MeasureLabel.Name = string.Format("{0:yyyyMMddHHmmssffff}", DateTime.Now);
							pictureBox.Controls.Add(entry.MeasureLabel);
							// The line's floating label is placed at the midpoint between press
							// and release.
							entry.MeasureLabel.Left = e.X + (MouseDownPoint.X - e.X) / 2;
							entry.MeasureLabel.Top = e.Y + (MouseDownPoint.Y - e.Y) / 2;
							Document.Shapes.Add(entry);
							DrawingSettings.PendingShape = null;
						}
						panel.Refresh();
						break;
					// A drag longer than 10 px becomes the pending PointLine base line, replacing
					// a pending entry of another type. HandleMouseDown then takes the point click.
					case "PointLine":
						if (GetDistance(MouseDownPoint, new Point(e.X, e.Y)) > 10.0)
						{
							var pointLine = new MeasureGraphic(DrawingSettings.FrontPen.Clone() as Pen, DrawingSettings.BackPen.Clone() as Pen, DrawingSettings.PenDashStyle, MouseDownPoint, new Point(e.X, e.Y));
							var pending = DrawingSettings.PendingShape;
							if (pending != null)
							{
								if (pending.Type == "PointLine")
								{
									if (pending.Shape != null && pointLine.StartPoint != Point.Empty && pointLine.EndPoint != Point.Empty && pointLine.VertexPoint == Point.Empty)
									{
										DrawingSettings.PendingShape = new ShapeEntry(DrawingSettings.CurrentTool, pointLine);
									}
								}
								else
								{
									DrawingSettings.PendingShape = new ShapeEntry(DrawingSettings.CurrentTool, pointLine);
								}
							}
							else
							{
								DrawingSettings.PendingShape = new ShapeEntry(DrawingSettings.CurrentTool, pointLine);
							}
						}
						break;
					// Parallel drags become the pending base line under the same rules as
					// PointLine.
					case "Parallel":
						if (GetDistance(MouseDownPoint, new Point(e.X, e.Y)) > 10.0)
						{
							var parallel = new MeasureGraphic(DrawingSettings.FrontPen.Clone() as Pen, DrawingSettings.BackPen.Clone() as Pen, DrawingSettings.PenDashStyle, MouseDownPoint, new Point(e.X, e.Y));
							var pending = DrawingSettings.PendingShape;
							if (pending != null)
							{
								if (pending.Type == "Parallel")
								{
									if (pending.Shape != null && parallel.StartPoint != Point.Empty && parallel.EndPoint != Point.Empty && parallel.VertexPoint == Point.Empty)
									{
										DrawingSettings.PendingShape = new ShapeEntry(DrawingSettings.CurrentTool, parallel);
									}
								}
								else
								{
									DrawingSettings.PendingShape = new ShapeEntry(DrawingSettings.CurrentTool, parallel);
								}
							}
							else
							{
								DrawingSettings.PendingShape = new ShapeEntry(DrawingSettings.CurrentTool, parallel);
							}
						}
						break;
					// The ellipse is committed from the Selection box left by the last
					// HandleMouseMove, with no minimum size.
					case "Ellipse":
					{
						var ellipse = new EllipseShape(DrawingSettings.FrontPen.Clone() as Pen, DrawingSettings.BackPen.Clone() as Pen, DrawingSettings.PenDashStyle, SelectionX, SelectionY, SelectionWidth, SelectionHeight);
						Document.Shapes.Add(new ShapeEntry(DrawingSettings.CurrentTool, ellipse));
						DrawingSettings.PendingShape = null;
						panel.Refresh();
						break;
					}
					case "Rectangle":
					{
						var rectangle = new RectangleShape(DrawingSettings.FrontPen.Clone() as Pen, DrawingSettings.BackPen.Clone() as Pen, DrawingSettings.PenDashStyle, SelectionX, SelectionY, SelectionWidth, SelectionHeight);
						Document.Shapes.Add(new ShapeEntry(DrawingSettings.CurrentTool, rectangle));
						DrawingSettings.PendingShape = null;
						panel.Refresh();
						break;
					}
					// The stored radius is half of DragLength, truncated. The label sits at the
					// centre's x position, 15 px above the centre.
					case "Cricle":
					{
						var circle = new DashPenStyle(DrawingSettings.FrontPen.Clone() as Pen, DrawingSettings.BackPen.Clone() as Pen, DrawingSettings.PenDashStyle, (int)(DragLength / 2.0), SelectionX, SelectionY, SelectionWidth, SelectionHeight);
						entry = new ShapeEntry(DrawingSettings.CurrentTool, circle);
						entry.CreateLabel();
						entry.MeasureLabel.Name = string.Format("{0:yyyyMMddHHmmssffff}", DateTime.Now);
						pictureBox.Controls.Add(entry.MeasureLabel);
						entry.MeasureLabel.Left = circle.PointX + circle.Distance;
						entry.MeasureLabel.Top = circle.PointY + circle.Distance - 15;
						Document.Shapes.Add(entry);
						DrawingSettings.PendingShape = null;
						panel.Refresh();
						break;
					}
					}
				}
				OpenFormsChecker.ResetState();
			}
			// Chain tools keep IsDrawing set across releases so HandleMouseMove keeps drawing the
			// rubber band between clicks.
			if (DrawingSettings.CurrentTool != "BreakLine" && DrawingSettings.CurrentTool != "Polygon")
			{
				IsDrawing = false;
			}
		}
	}

	/// <summary>
	/// When text editing ends, the box's text is committed at the box's position and the box is
	/// hidden.
	/// </summary>
	public void OnTextEditEnd(object sender, EventArgs e, ref Graphics graphics, ref Panel panel, ref PictureBox pictureBox)
	{
		var textBox = (TextBox)sender;
		CommitText(ref textBox, ref graphics);
		textBox.Hide();
	}

	/// <summary>
	/// The shared font and brush are cloned, so later style changes do not restyle committed text.
	/// An empty text is stored like any other.
	/// </summary>
	public void CommitText(ref TextBox textBox, ref Graphics graphics)
	{
		var textLabel = new TextLabel();
		textLabel.Location = new Point(textBox.Left, textBox.Top);
		textLabel.Text = textBox.Text;
		textLabel.Font = (DrawingSettings.TextFont.Clone() as Font);
		textLabel.Brush = (DrawingSettings.FrontBrush.Clone() as Brush);
		Document.Shapes.Add(new ShapeEntry("Text", textLabel));
		DrawText(ref graphics, ref textLabel);
	}

	/// <summary>
	/// PaintShapes calls this once before its loop, once per entry and once after the loop. The
	/// answer stays fixed for the whole paint, because the shape count and ForceRefresh are only
	/// updated after those calls.
	/// </summary>
	private bool ShouldRefreshLists()
	{
		// Lists are rebuilt only when this canvas's ImagePath matches DocumentCache.CurrentName and
		// either the shape count differs from the count recorded at the end of the last paint or
		// ForceRefresh is set. ForceRefresh is cleared at the end of the paint, so one request
		// forces exactly one whole rebuild, of the current document only.
		if (DocumentCache.CurrentName != ImagePath || (DocumentCache.ListedShapeCount == Document.Shapes.Count && !ForceRefresh))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Replaces SourceBitmap with a copy scaled to the PubCapture result size. A full-size
	/// thumbnail of that copy becomes the base image, and a Graphics on it is kept.
	/// </summary>
	public void ResizeBitmap()
	{
		SourceBitmap = new Bitmap(SourceBitmap, PubCapture.ResultWidth, PubCapture.ResultHeight);
		ThumbnailImage = SourceBitmap.GetThumbnailImage(SourceBitmap.Width, SourceBitmap.Height, null, IntPtr.Zero);
		thumbnailGraphics = Graphics.FromImage(ThumbnailImage);
		ImageWidth = SourceBitmap.Width;
		ImageHeight = SourceBitmap.Height;
	}

	/// <summary>
	/// Draws a 10 px plus sign centred on the point. It is skipped for an unset (0,0) point or a
	/// null pen.
	/// </summary>
	private void DrawCross(Pen pen, Point center, Graphics graphics)
	{
		if (center != Point.Empty && pen != null)
		{
			graphics.DrawLine(pen, new Point(center.X - 5, center.Y), new Point(center.X + 5, center.Y));
			graphics.DrawLine(pen, new Point(center.X, center.Y - 5), new Point(center.X, center.Y + 5));
		}
	}

	/// <summary>
	/// Marks both ends with crosses and joins them once both are set.
	/// </summary>
	private void DrawDistance(DistanceShape distance, Graphics graphics)
	{
		DrawCross(distance.BackPen, distance.StartPoint, graphics);
		DrawCross(distance.BackPen, distance.EndPoint, graphics);
		if (distance.StartPoint != Point.Empty && distance.EndPoint != Point.Empty)
		{
			graphics.DrawLine(distance.FrontPen, distance.StartPoint, distance.EndPoint);
		}
	}

	/// <summary>
	/// Marks the two end points, then draws each ray from the vertex once the vertex is placed.
	/// </summary>
	private void DrawAngle(AngleShape angle, Graphics graphics)
	{
		DrawCross(angle.BackPen, angle.FirstEnd, graphics);
		DrawCross(angle.BackPen, angle.SecondEnd, graphics);
		if (angle.Vertex != Point.Empty && angle.FirstEnd != Point.Empty)
		{
			graphics.DrawLine(angle.FrontPen, angle.Vertex, angle.FirstEnd);
		}
		if (angle.Vertex != Point.Empty && angle.SecondEnd != Point.Empty)
		{
			graphics.DrawLine(angle.FrontPen, angle.Vertex, angle.SecondEnd);
		}
	}

	/// <summary>
	/// Draws the radii to both ends. Once all three points and the center are known, it computes
	/// GDI+ start and sweep angles, clockwise from the positive x axis with y pointing down. It
	/// then stores Radius and Sweep for the list rows.
	/// </summary>
	private void DrawArc(ref ArcShape arc, Graphics graphics)
	{
		DrawCross(arc.BackPen, arc.StartPoint, graphics);
		DrawCross(arc.BackPen, arc.EndPoint, graphics);
		if (arc.Center != Point.Empty)
		{
			if (arc.StartPoint != Point.Empty)
			{
				graphics.DrawLine(arc.BackPen, arc.Center, arc.StartPoint);
			}
			if (arc.EndPoint != Point.Empty)
			{
				graphics.DrawLine(arc.BackPen, arc.Center, arc.EndPoint);
			}
			if (arc.StartPoint != Point.Empty && arc.EndPoint != Point.Empty && arc.MiddlePoint != Point.Empty && arc.Center != Point.Empty)
			{
				var radius = GetDistance(arc.StartPoint, arc.Center);
				arc.Radius = radius;
				// A vertical radius divides by zero and gives ±infinity, which Math.Atan turns
				// into ±90 degrees.
				var startSlope = (arc.StartPoint.Y - arc.Center.Y) / (double)(arc.StartPoint.X - arc.Center.X);
				var endSlope = (arc.EndPoint.Y - arc.Center.Y) / (double)(arc.EndPoint.X - arc.Center.X);
				var startAngle = Math.Atan(startSlope) * 180.0 / Math.PI;
				var endAngle = Math.Atan(endSlope) * 180.0 / Math.PI;
				if (arc.StartPoint.Y < arc.Center.Y)
				{
					if (arc.StartPoint.X < arc.Center.X)
					{
						startAngle = 180.0 - startAngle;
					}
					else
					{
						startAngle = 0.0 - startAngle;
					}
				}
				else if (arc.StartPoint.X < arc.Center.X)
				{
					startAngle = 180.0 - startAngle;
				}
				else
				{
					startAngle = 360.0 - startAngle;
				}
				// Same quadrant fix for the end point. Example: end (0,10), straight below the
				// centre, gives 90° from infinity, then 270, then 90 after the flip.
				if (arc.EndPoint.Y < arc.Center.Y)
				{
					if (arc.EndPoint.X < arc.Center.X)
					{
						endAngle = 180.0 - endAngle;
					}
					else
					{
						endAngle = 0.0 - endAngle;
					}
				}
				else if (arc.EndPoint.X < arc.Center.X)
				{
					endAngle = 180.0 - endAngle;
				}
				else
				{
					endAngle = 360.0 - endAngle;
				}
				startAngle = 360.0 - startAngle;
				endAngle = 360.0 - endAngle;
				var arcStart = (float)startAngle;
				// Clockwise sweep from start to end, in the range 0 to below 360. Example: start 0
				// and end 90 give (90 + 360) % 360 = 90.
				var arcSweep = (float)(endAngle - startAngle + 360.0) % 360f;
				// These statements read the static LineSlope and LineSide that
				// AngleCalculator.DistanceToLine sets, so the call must come before them.
				var lineDistance = AngleCalculator.DistanceToLine(arc.StartPoint, arc.EndPoint, arc.MiddlePoint);
				var offsetY = Math.Sqrt(lineDistance * lineDistance / (1.0 + AngleCalculator.LineSlope * AngleCalculator.LineSlope));
				var offsetX = AngleCalculator.LineSlope * offsetY;
				var probe = new Point(arc.Center.X + (int)(AngleCalculator.LineSide * offsetX), arc.Center.Y - (int)(AngleCalculator.LineSide * offsetY));
				// The probe is MiddlePoint's side of the chord, pushed out from the center. When it
				// lies on the far side from the short arc, the other arc is the one that passes
				// through MiddlePoint.
				var flipDown = arc.StartPoint.Y < arc.EndPoint.Y && probe.X > arc.Center.X;
				var flipUp = arc.StartPoint.Y > arc.EndPoint.Y && probe.X < arc.Center.X;
				if (flipDown || flipUp)
				{
					// Flipping to the other arc starts it where the short arc ended and sweeps the
					// remaining angle. Example: start 0 and sweep 90 become start 90 and sweep
					// 270.
					arcStart = (arcStart + arcSweep) % 360f;
					arcSweep = (360f - arcSweep) % 360f;
				}
				// The displayed sweep is stored on the shape during drawing. The Arc list rows
				// read Sweep and Radius, so the shape must be drawn before its values are
				// listed.
				arc.Sweep = arcSweep;
				// The bounding square uses the radius rounded to whole pixels. Example: radius
				// 99.6 gives a 100 px offset from the centre and a side of 199.
				graphics.DrawArc(arc.FrontPen, (float)(arc.Center.X - (int)(radius + 0.5)), (float)(arc.Center.Y - (int)(radius + 0.5)), (float)(int)(radius * 2.0 + 0.5), (float)(int)(radius * 2.0 + 0.5), arcStart, arcSweep);
			}
		}
	}

	/// <summary>
	/// Draws the number and a circle of diameter TextWidth + 12 centred on OriginPoint, using the
	/// current DrawingSettings.BackPen for the outline.
	/// </summary>
	private void DrawCircleLabel(PaintSettings label, Graphics graphics)
	{
		graphics.DrawString(Convert.ToString(label.Number), label.TextFont, label.FillBrush, label.TextPoint.X, label.TextPoint.Y);
		var size = label.TextWidth + 12;
		graphics.DrawEllipse(DrawingSettings.BackPen, label.OriginPoint.X - size / 2, label.OriginPoint.Y - size / 2, size, size);
	}
}
