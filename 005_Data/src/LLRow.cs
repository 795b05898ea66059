/*
 * Serializable sheet row: a key, a static flag and its cells.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class LLRow {

  public String             Key;
  public bool               Static = false;
  public List<LLCell>       Cells;
}
