using UnityEngine;
using System.Collections.Generic;

namespace App
{
  /// <summary>
  /// Places transforms on a grid whose columns and rows are named by labels. Arrange gives the
  /// first label 0; each next label starts at the previous one and is pushed out to fit every item
  /// ending on it (start label position plus span). Columns a,b,c with items a..b span 3 and a..c
  /// span 5 give a=0, b=3, c=5.
  /// </summary>
  public class LabelLayout
  {
    // Игровое поле находится в локальных координатах, начало координат находится в левом нижнем угле

    public struct LayoutItem
    {
      #region interface

      public LabelLayout Owner;               // ссылка на содержащий объект
      public int Index;
      public Transform Target;                // ссылка на объект изменяющий свое положение согласно позиционируемому столбцу/строке
      public Vector3 Scale;                   // вектор позиционирования относительно начала координат столбца и строки
      public Vector3 Offset;                  // добавочный вектор позиционирования относительно всех предыдущих вычислений
      public string StartColumn;
      public string EndColumn;
      public string StartRow;
      public string EndRow;
      public int ColumnSpan;
      public int RowSpan;

      /// <summary>
      /// LayoutItem is a struct, so each setter writes its changed copy back into the owner's list
      /// at Index; chain on the returned value. Only valid until Arrange or Clear empties the list.
      /// </summary>
      public LayoutItem SetScale(float x, float y)  // Фактическое позиционирование объекта в начале координат поля по вертикали и горизонтали, 
      {                                     // 0 - начало ячейки, 1 - конец ячейки.
        Scale = new Vector3(x, y, 0);
        Owner.items_[Index] = this;
        return this;
      }

      public LayoutItem SetOffset(float x, float y, float z = 0)// вектор - аддитивное смещение объекта
      {
        Offset = new Vector3(x, y, 0);
        Owner.items_[Index] = this;
        return this;
      }

      #endregion
    }

    private Vector3 offset_;
    private Vector3 center_;

    private int width_;
    private int height_;

    private Vector3 scale_ = new Vector3(0f, 0f, 0f);                   //< Центр растяжки по горизонтали и вертикали для дальнейшего позиционирования объектов

    private string[] columnLabels_;
    private string[] rowLabels_;

    private List<LayoutItem> items_ = new List<LayoutItem>();
    private Dictionary<string, int> columnPositions_ = new Dictionary<string, int>();
    private Dictionary<string, int> rowPositions_ = new Dictionary<string, int>();

    public Vector3 Offset                 // Получить локальные координаты начала сетки координат
    {
      get { return offset_; }
    }

    public Vector3 Center                 // Получить положение центра сетки координат
    {
      get { return center_; }
    }

    public int Width                      // Получить фактическую ширину сетки
    {
      get { return width_; }
    }

    public int Height                     // Получить фактическую высоту сетки
    {
      get { return height_; }
    }

    /// <summary>
    /// Fraction of width and height the grid is shifted left and down; 0.5, 0.5 centres it on the
    /// local origin.
    /// </summary>
    public LabelLayout SetScale(float gx, float gy)       // позиционирвоание центра сетки, от 0 до 1
    {
      scale_ = new Vector3(gx, gy, 0);
      return this;
    }

    /// <summary>
    /// Labels are dictionary keys, so duplicates share one position; positions are assigned in the
    /// given order.
    /// </summary>
    public LabelLayout SetColumnLabels(params string[] xs)       // установка граничных выделенных точек по горизонтали, ВСЕГДА возрастающей последовательности 
    {
      columnLabels_ = xs;
      return this;
    }

    public LabelLayout SetRowLabels(params string[] ys)       // установка граничных выделенных точек по вертикали, ВСЕГДА возрастающей последовательности 
    {
      rowLabels_ = ys;
      return this;
    }

    public LabelLayout Clear()
    {
      items_.Clear();
      columnPositions_.Clear();
      rowPositions_.Clear();
      return this;
    }

    /// <summary>
    /// Spans are rounded to whole cells. Labels must be among the current column and row labels at
    /// Arrange time, or the lookup throws KeyNotFoundException. Scale and Offset start at zero, so
    /// by default the item sits at its start corner.
    /// </summary>
    public LayoutItem AddItem(Transform t, string startColumn, float columnSpan, string endColumn, string startRow, float rowSpan, string endRow)   // Добавить объект на сетку
    {
      LayoutItem p = new LayoutItem();
      p.Owner = this;
      p.Index = items_.Count;
      p.Target = t;
      p.StartColumn = startColumn;
      p.EndColumn = endColumn;
      p.StartRow = startRow;
      p.EndRow = endRow;
      p.ColumnSpan = Mathf.RoundToInt(columnSpan);
      p.RowSpan = Mathf.RoundToInt(rowSpan);

      items_.Add(p);
      return p;
    }

    // ну и в завершении растянем сетку и обработаем точки
    public LabelLayout Arrange()                              // Растяжка сетки и обработка точек
    {
      // With fewer than two labels on either axis, nothing is placed and the items are kept.
      if(columnLabels_ == null || columnLabels_.Length < 2 || rowLabels_ == null || rowLabels_.Length < 2)
        return this;

      //расчитаем горизонтальное позиционирование
      int i;

      // Every label is reset to 0, so a start label later in the sequence still reads 0 during the
      // pass.
      for(i = 0; i < columnLabels_.Length; i++)
      {
        columnPositions_[columnLabels_[i]] = 0;
      }
      for(i = 0; i < rowLabels_.Length; i++)
      {
        rowPositions_[rowLabels_[i]] = 0;
      }

      int columnPosition, columnItemIndex;
      LayoutItem columnItem;
      int previousColumnPosition = 0;

      for(i = 1; i < columnLabels_.Length; i++)
      {
        string columnLabel = columnLabels_[i];     // текущая граничная точка
        columnPosition = previousColumnPosition;                // отобразим координату полагая, что нет смещений из-за конечных точек
        for(columnItemIndex = 0; columnItemIndex < items_.Count; columnItemIndex++)   // посмотрим на наличие смещений, изза конечных точек
        {
          columnItem = items_[columnItemIndex];
          if(columnItem.EndColumn == columnLabel)
          {
            if(columnPosition < columnPositions_[columnItem.StartColumn] + columnItem.ColumnSpan)
              columnPosition = columnPositions_[columnItem.StartColumn] + columnItem.ColumnSpan;
          }
        }
        columnPositions_[columnLabel] = columnPosition;
        // Carrying previousColumnPosition forward means positions never decrease along the sequence.
        previousColumnPosition = columnPosition;            // перейдем к новому отображению
      }
      //расчитаем вертикальное позиционирование
      int j = 1;
      int previousRowPosition = 0;
      // Rows follow the same rule as columns.
      for(; j < rowLabels_.Length; j++)
      {
        string rowLabel = rowLabels_[j];
        int rowPosition = previousRowPosition;
        for(int rowItemIndex = 0; rowItemIndex < items_.Count; rowItemIndex++)
        {
          LayoutItem rowItem = items_[rowItemIndex];
          if(rowItem.EndRow == rowLabel)
          {
            if(rowPosition < rowPositions_[rowItem.StartRow] + rowItem.RowSpan)
              rowPosition = rowPositions_[rowItem.StartRow] + rowItem.RowSpan;
          }
        }
        rowPositions_[rowLabel] = rowPosition;
        previousRowPosition = rowPosition;
      }

      // теперь, когда у нас есть базовое отображение, растянем его
      width_ = columnPositions_[columnLabels_[columnLabels_.Length - 1]] - columnPositions_[columnLabels_[0]];
      // Measured from first to last label; the first is always 0.
      height_ = rowPositions_[rowLabels_[rowLabels_.Length - 1]] - rowPositions_[rowLabels_[0]];
      // Mathf.Round rounds halves to even: width 5 at scale 0.5 gives offset.x = -2 and center.x =
      // 0.5.
      offset_ = new Vector3(
              Mathf.Round(-scale_.x * width_),
              Mathf.Round(-scale_.y * height_),
              0
            );
      center_ = new Vector3(width_ * .5f, height_ * .5f, 0f) + offset_;

      for(int k = 0; k < items_.Count; k++)
      {
        LayoutItem item = items_[k];
        // Items without a Target are not moved but still count toward the sizes.
        if(item.Target != null)
        {
          Vector3 start = new Vector3(columnPositions_[item.StartColumn], rowPositions_[item.StartRow], 0);
          Vector3 span = new Vector3(columnPositions_[item.EndColumn] - start.x, rowPositions_[item.EndRow] - start.y, 0);
          // Offset plus start point plus the item's Scale fraction of its span plus its own
          // Offset; z is always 0. Start 0, end 3, Scale.x 0.5, offset.x -2 gives x = -0.5.
          item.Target.localPosition = new Vector3(offset_.x + start.x + span.x * item.Scale.x + item.Offset.x, offset_.y + start.y + span.y * item.Scale.y + item.Offset.y, 0);
        }
      }

      // Items must be added again before the next Arrange; labels and scale are kept.
      items_.Clear();
      columnPositions_.Clear();
      rowPositions_.Clear();
      return this;
    }
  }
}
