/*
 * Arranges visible children in a grid of equal cells, filled left to right and then top to bottom.
 * GetLayoutData takes the row and column counts from NbRows/NbColumns. Without them, it searches
 * for the grid whose cells come closest to a 4:3 width-to-height ratio, then sizes the cells;
 * OnMeasure and LayoutChildren both read its result. Results are cached per available size, and
 * the cache is cleared whenever the layout or a child's measure is invalidated.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Lantedor.Mobile.Core.Services;
using DependencyService = Xamarin.Forms.DependencyService;
using Xamarin.Forms;
using Size = Xamarin.Forms.Size;

namespace Lantedor.Mobile.Windows.Controls
{
	public class MultiViewLayout : Layout<View>
    {
		const double DesiredCellRatio = 4.0 / 3.0;
		/// <summary>
		/// A null row or column count lets GetLayoutData choose it; changing any of these
		/// properties invalidates the layout and so clears the cache.
		/// </summary>
		public static readonly BindableProperty NbRowsProperty = BindableProperty.Create(nameof(NbRows), typeof(int?), typeof(MultiViewLayout), null, propertyChanged: (bindable, value, newValue) => ((MultiViewLayout)bindable).InvalidateLayout());
		public static readonly BindableProperty NbColumnsProperty = BindableProperty.Create(nameof(NbColumns), typeof(int?), typeof(MultiViewLayout), null, propertyChanged: (bindable, value, newValue) => ((MultiViewLayout)bindable).InvalidateLayout());
		public static readonly BindableProperty ColumnSpacingProperty = BindableProperty.Create(nameof(ColumnSpacing), typeof(double), typeof(MultiViewLayout), 1.0, propertyChanged: (bindable, oldvalue, newvalue) => ((MultiViewLayout)bindable).InvalidateLayout());
		public static readonly BindableProperty RowSpacingProperty = BindableProperty.Create(nameof(RowSpacing), typeof(double), typeof(MultiViewLayout), 1.0, propertyChanged: (bindable, oldvalue, newvalue) => ((MultiViewLayout)bindable).InvalidateLayout());

		IDeviceDisplayInfoService _deviceDisplayInfoService;

		public bool CanAnimate { get; set; }

		[SuppressMessage("ReSharper", "MemberCanBePrivate.Global")]
		public int? NbRows
		{
			get => (int?)GetValue(NbRowsProperty);
			set => SetValue(NbRowsProperty, value);
		}

		[SuppressMessage("ReSharper", "MemberCanBePrivate.Global")]
		public int? NbColumns
		{
			get => (int?)GetValue(NbColumnsProperty);
			set => SetValue(NbColumnsProperty, value);
		}

		public double ColumnSpacing
		{
			get => (double)GetValue(ColumnSpacingProperty);
			set => SetValue(ColumnSpacingProperty, value);
		}

		public double RowSpacing
		{
			get => (double)GetValue(RowSpacingProperty);
			set => SetValue(RowSpacingProperty, value);
		}

		/// <summary>
		/// Grid data keyed by the width and height it was computed for; it is valid only until the
		/// next invalidation.
		/// </summary>
		readonly Dictionary<LayoutDataId, LayoutData> _layoutDataCache = new Dictionary<LayoutDataId, LayoutData>();

		public MultiViewLayout()
		{
			CanAnimate = false;
			_deviceDisplayInfoService = DependencyService.Get<IDeviceDisplayInfoService>();
		}

		public void UpdateLayout()
		{
			InvalidateMeasure();
		}

		protected override void InvalidateLayout()
		{
			base.InvalidateLayout();
			// Cached cell data depends on spacing, counts and children, so every layout
			// invalidation discards it.
			_layoutDataCache.Clear();
		}

		protected override void OnChildMeasureInvalidated()
        {
			base.OnChildMeasureInvalidated();
			_layoutDataCache.Clear();
		}

		protected override void LayoutChildren(double x, double y, double width, double height)
		{
			var layoutData = GetLayoutData(width, height);
			if (layoutData.VisibleChildCount == 0)
                return;

			double baseX = x;
			double baseY = y;
			int currentRow = 0;
			int currentColumn = 0;
			
			foreach (View view in Children)
			{
				// Hidden children take no cell, so later children move up to fill the gap.
				if (!view.IsVisible)
					continue;

				LayoutChildIntoBoundingRegion(view, new Rectangle(new Point(baseX, baseY), layoutData.CellSize));

				// After the last column the cursor wraps: with 3 columns, the fourth visible child
				// starts the second row at the left edge.
				if (++currentColumn == layoutData.Columns)
				{
					currentColumn = 0;
					currentRow++;
					baseX = x;
					baseY += RowSpacing + layoutData.CellSize.Height;
				}
				else
				{
					baseX += ColumnSpacing + layoutData.CellSize.Width;
				}
			}
		}

		protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
		{
			LayoutData layoutData = GetLayoutData(widthConstraint, heightConstraint);

			if (layoutData.VisibleChildCount == 0)
				return new SizeRequest();

			// Cells plus the gaps between them, for example 3 columns of 100 with spacing 1 gives
			// 3*100 + 1*2 = 302.
			var size = new Size(layoutData.CellSize.Width * layoutData.Columns + ColumnSpacing * (layoutData.Columns - 1), layoutData.CellSize.Height * layoutData.Rows + RowSpacing * (layoutData.Rows - 1));

			return new SizeRequest(size);
		}


		LayoutData GetLayoutData(double width, double height)
		{
			
			var layoutDataId = new LayoutDataId(width, height);

			if (_layoutDataCache.ContainsKey(layoutDataId))
				return _layoutDataCache[layoutDataId];
			
			int visibleChildCount = 0;
			Size maxChildSize = new Size();
			LayoutData layoutData = new LayoutData();
			int childCount = Children.Count;

			double bestRatio = 100;
			int idealRows = 1;
			for (int rows = 1; rows <= childCount; rows++)
			{
				var columns = (int)Math.Ceiling((double)childCount / rows);
				// Skips grids with more than one empty cell. For 5 children, 3 rows give 2 columns
				// and 6 cells, which is kept; 4 rows give 2 columns and 8 cells, which is skipped.
				if (rows * columns > childCount + 1)
					continue;

				// The ratio is one cell's width over its height. In an 800x600 area with 4
				// children, 1 row gives 200/600 ≈ 0.33 and 2 rows give 400/300 ≈ 1.33, so 2 rows
				// win.
				var ratio = width / columns / (height / rows);

				if (Math.Abs(ratio - DesiredCellRatio) < Math.Abs(bestRatio - DesiredCellRatio))
				{
					bestRatio = ratio;
					idealRows = rows;
				}
			}

			var nbColumns = 0;
			// NbRows alone leaves the columns to be derived below. NbColumns alone derives the
			// rows, for example 7 children in 3 columns need 3 rows.
			if (NbRows.HasValue)
			{
				idealRows = NbRows.Value;
				if (NbColumns.HasValue)
					nbColumns = NbColumns.Value;
			}
			else if (NbColumns.HasValue)
			{
				nbColumns = NbColumns.Value;
				idealRows = (int)Math.Ceiling((double)childCount / nbColumns);
			}

			if (nbColumns == 0)
			{
				nbColumns = (int)Math.Ceiling((double)childCount / idealRows);
			}

			// The search above counts every child, hidden ones included, while the sizes below use
			// only visible children.
			foreach (View child in Children)
			{
				if (!child.IsVisible)
					continue;

				visibleChildCount++;

				// The largest unconstrained child size, raised to this layout's minimum requests,
				// is used only for an unbounded dimension.
				SizeRequest childSizeRequest = child.Measure(double.PositiveInfinity, double.PositiveInfinity);
				maxChildSize.Width = Math.Max(maxChildSize.Width, childSizeRequest.Request.Width);
				maxChildSize.Height = Math.Max(maxChildSize.Height, childSizeRequest.Request.Height);

				maxChildSize.Width = Math.Max(maxChildSize.Width, MinimumWidthRequest);
				maxChildSize.Height = Math.Max(maxChildSize.Height, MinimumHeightRequest);
			}

			if (visibleChildCount != 0)
			{
				var cellSize = new Size();
				if (double.IsPositiveInfinity(width))
				{
					cellSize.Width = maxChildSize.Width;
				}
				else
				{
					// A bounded dimension is shared equally once the gaps are removed: width 302,
					// spacing 1 and 3 columns gives (302 - 2) / 3 = 100.
					cellSize.Width = (width - ColumnSpacing * (nbColumns - 1)) / nbColumns;
				}
				if (double.IsPositiveInfinity(height))
				{
					cellSize.Height = maxChildSize.Height;
				}
				else
				{
					cellSize.Height = (height - RowSpacing * (idealRows - 1)) / idealRows;
				}

				layoutData = new LayoutData(visibleChildCount, cellSize, idealRows, nbColumns);
			}

			// The result is cached even with no visible child. The default LayoutData then has a
			// VisibleChildCount of zero, so measuring returns an empty request and layout does
			// nothing.
			_layoutDataCache.Add(new LayoutDataId(width, height), layoutData);

			return layoutData;
		}
		
		protected struct LayoutData
		{
			public int VisibleChildCount { get; }
			public Size CellSize { get; }
			public int Rows { get; }
			public int Columns { get; }

			public LayoutData(int visibleChildCount, Size cellSize, int rows, int columns) : this()
			{
				VisibleChildCount = visibleChildCount;
				CellSize = cellSize;
				Rows = rows;
				Columns = columns;
			}
		}

		protected struct LayoutDataId : IEquatable<LayoutDataId>
		{
			double Width { get; }
			double Height { get; }

			public LayoutDataId(double width, double height)
			{
				Width = width;
				Height = height;
			}

			public bool Equals(LayoutDataId other)
			{
				return DoubleEquals(Width, other.Width) && DoubleEquals(Height, other.Height);
			}

			/// <summary>
			/// Values less than half a unit apart compare as equal.
			/// </summary>
			bool DoubleEquals(double x, double y)
			{
				return Math.Abs(x - y) < 0.5;
			}
		}
	}
}
