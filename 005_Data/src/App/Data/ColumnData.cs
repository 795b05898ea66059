/*
 * Carries one sheet column: its name and one cell per row.
 */
using System;
using System.Collections.Generic;

namespace App.Data {

  public class ColumnData {

    public String Name  = null;
    public List<LLCell>   Cells   = new List<LLCell>();
  } 
}
