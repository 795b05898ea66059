/*
 * Serializable table cell with its text, a version number and a gray flag.
 */
using System;

[Serializable]
public class LLCell {

  public String    Text = null;
  public int       Version = 0;
  public bool      Gray = false;
}
