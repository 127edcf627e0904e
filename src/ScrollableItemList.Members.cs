using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// The list's values, and the current line that the keys and taps move.
/// </summary>
internal partial class ScrollableItemList
{
    private int currentLine;

    public ArrayList Items
    {
        get { return items; }
    }

    public int ItemWidth
    {
        get { return linewidth; }
        set { linewidth = value; }
    }

    public int LineHeight
    {
        get { return lineheight; }
        set { lineheight = value; }
    }

    /// <summary>
    /// How many whole lines fit.
    /// </summary>
    public int LinesPerPage
    {
        get { return ClientSize.Height / LineHeight; }
    }

    public Bitmap DoubleBuffer
    {
        get { return doubleBuffer; }
    }

    public VScrollBar ListScrollBar
    {
        get { return scroll; }
    }

    /// <summary>
    /// The line last moved to; past the last item where a tap landed below it.
    /// </summary>
    public int CurrentLine
    {
        get { return currentLine; }
    }

    public void SetCurrentLine(int line)
    {
        currentLine = line;
    }

    /// <summary>
    /// Moves to the line and scrolls it onto the page, no further than the last page.
    /// </summary>
    private void MoveToLine(int line)
    {
        SetCurrentLine(line);
        int top = Math.Min(Math.Max(scroll.Value, line - LinesPerPage + 1), line);
        scroll.Value = Math.Max(0, Math.Min(top, items.Count - LinesPerPage));
    }

    private void scroll_ValueChanged(object sender, EventArgs e)
    {
        Invalidate();
    }
}
