/*
 * Keeps a list of sheets and tracks the active one by index, clamping that index on read so a
 * stale value still picks a sheet.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LLBook {

  public List<LLSheet> Sheets = new List<LLSheet>();

  [SerializeField] public   int         _selectedIndex;

  public LLSheet GetActiveSheet() {
    return Sheets.Count <= 0 ? null : Sheets[Mathf.Clamp(
      _selectedIndex, 0, Sheets.Count - 1
    )];
  }
  
  /// <summary>
  /// A sheet not in the list leaves the selection unchanged.
  /// </summary>
  public void SetActiveSheet(LLSheet sheet) {
    for (int i = 0; i < Sheets.Count; i++) {
      if (Sheets[i] == sheet) {
        _selectedIndex = i;
        break;
      }
    }
  }
}
