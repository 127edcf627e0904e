using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

internal partial class ScrollableItemList : System.Windows.Forms.Control
{
    private System.Drawing.Bitmap doubleBuffer;
    private VScrollBar scroll;
    private int linewidth = -1;
    private int lineheight = -1;
    private ArrayList items;
	private EventHandler KeyUp;

    public ScrollableItemList()
    {
        // Create the scroll bar, control is parenting
        scroll = new VScrollBar();
        // The control parents the scroll bar so that it is drawn and laid out inside the list.
        scroll.Parent = this;
        scroll.Visible = false;
        scroll.SmallChange = 1;
		scroll.ValueChanged += new EventHandler(scroll_ValueChanged);
        // Create the collection
        items = new ArrayList();
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
        // Compute the line clicked on
		int line = scroll.Value + e.Y / LineHeight;
	    MoveToLine(line);
        Refresh();	
 
    }

    protected override void OnClick(EventArgs e)
    {
        // Make sure the control has focus when clicked.
        Focus();
        base.OnClick(e);
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        switch(e.KeyCode){
            case Keys.Down:
                // Stops at scroll.Maximum, which OnResize sets to the last item index, so the
                // cursor never moves past the final item.
                if (CurrentLine < scroll.Maximum)
                {
                    // Push with the down arrow
					int line = CurrentLine + 1;
					MoveToLine(line);
                    SetCurrentLine(line);
                    Refresh();

                }
                break;
            case Keys.Up:
				// Stops at scroll.Minimum so the cursor never moves above the first item.
				if (CurrentLine > scroll.Minimum)
                {
                    // Pull with the up arrow
                    int line = CurrentLine - 1;
					MoveToLine(line);
                    SetCurrentLine(line);
					Refresh();
                }
                break;

            case Keys.PageDown:
                // Clamped so a page jump near the end lands on the last item instead of past it.
                MoveToLine(Math.Min(scroll.Maximum, CurrentLine + LinesPerPage));
                SetCurrentLine(CurrentLine);
                Refresh();
                break;

            case Keys.PageUp:
                MoveToLine(Math.Max(scroll.Minimum, CurrentLine - LinesPerPage));
                SetCurrentLine(CurrentLine);
                Refresh();
                break;

            case Keys.End:
                // With an empty list this passes -1.
                MoveToLine(items.Count - 1);
                SetCurrentLine(CurrentLine);
                Refresh();
                break;

            case Keys.Home:
				MoveToLine(0);
                SetCurrentLine(CurrentLine);
                Refresh();
                break;
           
        }
       
        // The base call still runs for every key, so handled arrow keys also reach other KeyDown
        // listeners.
        base.OnKeyDown(e);
    }

    protected override void OnResize(EventArgs e)
    {
        // Resize the control, repositioning the scroll bar and
        // computing the new visible lines
        Size size = ClientSize;
        // This local hides the LinesPerPage property for the rest of this method.
        int LinesPerPage = size.Height / LineHeight ;
        scroll.Bounds = new Rectangle(
            ClientSize.Width - 20, 0, 20, ClientSize.Height
            );

        // The bitmap of the old size is let go once the new one is made.
        Bitmap oldBuffer = doubleBuffer;

        // The scroll bar appears only when there are more items than whole lines fit; for example
        // 5 lines per page and 6 items shows it.
        if (items.Count > LinesPerPage)
        {
            scroll.Visible = true;
            // Need a scroll bar, reduce width to client area, 
            // adjust the size by -1 so it doesn't touch the border
            scroll.LargeChange = LinesPerPage;
            // The bitmap is 20 pixels narrower for the scroll bar and 1 pixel smaller so it
            // doesn't touch the border; the height loses 2 because painting draws it at offset
            // 1,1.
            doubleBuffer = new Bitmap(ClientSize.Width - 20 - 1, ClientSize.Height - 2);
        }
        else
        {
            scroll.Visible = false;
            scroll.LargeChange = items.Count;
            doubleBuffer = new Bitmap(ClientSize.Width - 1, ClientSize.Height - 2);
        }
        if (oldBuffer != null)
        {
            oldBuffer.Dispose();
        }

        // Maximum is the last item index, and 0 for an empty list: -1 would pull Minimum and Value
        // down to -1 as well, and the list would then be painted and tapped from line -1.
        scroll.Maximum = Math.Max(0, items.Count - 1);
    }
}
