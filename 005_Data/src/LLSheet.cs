/*
 * Stores a table as a list of column names plus rows whose cell lists run parallel to it, so cell
 * i of every row belongs to column i. Every column insert or removal changes the names and each
 * row's cells together to keep that alignment. GetColumn gathers cells by reference from each row.
 * InsertColumn(ColumnData) first grows the row list so every incoming cell has a row. The selected
 * row index is stored as given and clamped only when read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using App.Data;

[Serializable]
public class LLSheet {

  public String               Name = null;

  [SerializeField] List<String>       _colNames = new List<String>();
  [SerializeField] List<LLRow>        _rows = new List<LLRow>();
  /// <summary>
  /// Without SerializeField this private field is not saved by Unity, so the selection starts at 0
  /// after loading.
  /// </summary>
  int                _selectedRowIndex = 0;

  public IEnumerable<String> GetColumnNames() {
    return _colNames;
  }

  public int GetColumnCount() {
    return _colNames.Count;
  }
  
  public bool HasColumn(String name) {
    return _colNames.Contains(name);
  }

  public String GetColumnName(int index) {
    return _colNames[index];
  }

  public int IndexOfColumn(String name) {
    return _colNames.IndexOf(name);
  }

  public void AddColumn(String name) {
    InsertColumn(_colNames.Count, name);
  }
  
  /// <summary>
  /// The index must be from 0 to the column count; equal to the count appends.
  /// </summary>
  public void InsertColumn(int index, String name) {
    if(index == _colNames.Count) {
      _colNames.Add(name);
      foreach(var row in _rows) {
        row.Cells.Add(new LLCell());
      }
    } else {
      _colNames.Insert(index, name);
      foreach(var row in _rows) {
        row.Cells.Insert(index, new LLCell());
      }
    }
  }

  /// <summary>
  /// Unknown names are ignored.
  /// </summary>
  public void RemoveColumn(String name) {
    int index = _colNames.IndexOf(name);
    if(index != -1) {
      RemoveColumnAt(index);
    }
  }

  public void RemoveColumnAt(int index) {
    _colNames.RemoveAt(index);
    foreach(var row in _rows) {
      row.Cells.RemoveAt(index);
    }
  }

  public int GetRowCount() {
    return _rows.Count;
  }

  public IEnumerable<LLRow> GetRows() {
    return _rows;
  }

  public LLRow GetRow(int index) {
    // Out-of-range indexes give null instead of throwing.
    return index < 0 || index >= _rows.Count ? null : _rows[index];
  }

  public LLRow InsertRow(int index) {
    LLRow row = new LLRow();
    row.Static = true;
    row.Cells = new List<LLCell>();
    for(int i = 0; i < _colNames.Count; i++) {
      row.Cells.Add(new LLCell());
    }
    _rows.Insert(index, row);
    return row;
  }

  public int GetSelectedRowIndex() {
    // With no rows the result is -1; otherwise a stored 7 with 3 rows reads as 2.
    if (_rows.Count == 0) return -1;
    return Mathf.Clamp(_selectedRowIndex, 0, _rows.Count - 1);
  }
  
  public void SetSelectedRowIndex(int value) {
    _selectedRowIndex = value;
  }

  public LLRow AddRow() {
    return InsertRow(_rows.Count);
  }

  public void RemoveRow(LLRow row) {
    _rows.Remove(row);
  }

  public void RemoveRowAt(int index) {
    _rows.RemoveAt(index);
  }

  public ColumnData GetColumn(int index) {
    if (index < 0 || index >= _colNames.Count) {
      return null;
    }
    ColumnData column = new ColumnData();
    column.Name = _colNames[index];
    foreach (var row in _rows) {
      // Cells are shared, not copied, so editing the returned cells edits the sheet.
      column.Cells.Add(row.Cells[index]);
    }
    return column;
  }
  
  public ColumnData GetColumnByName(String name) {
    // An unknown name gives -1 from IndexOf, which GetColumn turns into null.
    return GetColumn(_colNames.IndexOf(name));
  }

  public void AddColumn(ColumnData column) {
    InsertColumn(_colNames.Count, column);
  }
  
  public void InsertColumn(int index, ColumnData column) {
    // Adds rows until there are as many rows as incoming cells; with 2 rows and 4 cells, 2 rows
    // are added, each pre-filled with blank cells for the existing columns.
    for (int i = _rows.Count; i < column.Cells.Count; i++) {
      AddRow();
    }
    if(index == _colNames.Count) {
      _colNames.Add(column.Name);
      int j = 0;
      foreach(var row in _rows) {
        // Rows beyond the column's cells get a new blank cell.
        row.Cells.Add(j >= column.Cells.Count ? new LLCell() : column.Cells[j]);
        j++;
      }
    } else {
      _colNames.Insert(index, column.Name);
      int j = 0;
      foreach(var row in _rows) {
        row.Cells.Insert(index, j >= column.Cells.Count ? new LLCell() : column.Cells[j]);
        j++;
      }
    }
  }
}
