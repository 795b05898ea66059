using System.Collections.Generic;
using Game;
using GameAssets;
using UnityEngine;

namespace MeshGeneration
{
	/// <summary>
	/// A table of skill stats: each cell is an icon from the common atlas with its value beside it.
	/// Cells fill a row left to right, then the next row below; the origin is the table's top-left.
	/// </summary>
	public class StatsTable : ComponentBase<StatsTable>
	{
		private static readonly int CellWidth = DpiScale.Scale(110);

		private static readonly int RowHeight = DpiScale.Scale(40);

		private readonly List<UISprite> icons = new List<UISprite>();

		private readonly List<UILabel> values = new List<UILabel>();

		private int columns = 1;

		/// <summary>
		/// Removes every cell and sets how many cells go in a row.
		/// </summary>
		public void Clear(int columnCount)
		{
			foreach (UISprite icon in icons)
			{
				Object.Destroy(icon.gameObject);
			}
			foreach (UILabel value in values)
			{
				Object.Destroy(value.gameObject);
			}
			icons.Clear();
			values.Clear();
			columns = Mathf.Max(columnCount, 1);
		}

		/// <summary>
		/// Adds a cell after the last one. The value may hold NGUI colour markup; a disabled cell
		/// shows its value greyed.
		/// </summary>
		public void AddCell(string iconSprite, string valueText, bool enabled)
		{
			int index = icons.Count;
			Vector3 position = new Vector3((index % columns) * CellWidth, -(index / columns) * RowHeight - RowHeight / 2);
			UISprite icon = NGUITools.AddSprite(gameObject, CommonSprites.CommonAtlas(), iconSprite);
			icon.pivot = UIWidget.Pivot.Left;
			icon.MakePixelPerfect();
			icon.transform.localPosition = position;
			UILabel value = WidgetFactory.CreateWrappedLabel(gameObject);
			Fonts.ApplyTo(value, Fonts.GetMediumFont());
			value.pivot = UIWidget.Pivot.Left;
			value.overflowMethod = UILabel.Overflow.ResizeFreely;
			value.SetDimmed(!enabled);
			value.text = valueText;
			value.transform.localPosition = position + new Vector3(icon.width + DpiScale.Scale(5), 0f);
			icons.Add(icon);
			values.Add(value);
			ApplyDepth();
		}

		/// <summary>
		/// The width of the cells of the widest row.
		/// </summary>
		public override int GetWidth()
		{
			return Mathf.Min(icons.Count, columns) * CellWidth;
		}

		public override void ApplyDepth()
		{
			base.ApplyDepth();
			foreach (UISprite icon in icons)
			{
				icon.depth = GetDepth() + 1;
			}
			foreach (UILabel value in values)
			{
				value.depth = GetDepth() + 1;
			}
		}
	}
}
