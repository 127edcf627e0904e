using System;
using System.Drawing;
using System.Windows.Forms;
using BookSync;

internal sealed class FriendListView : ScrollableItemList
{
    private int selected;
    private string title = "Select facebook Friends";
    
    public FriendListView(){

        // A fixed 36 pixel row fits the 33 pixel image column plus the divider line at ypos + 33.
        LineHeight = 36;
    }

    protected override void OnPaint(PaintEventArgs paintEventArgs)
    {

        // Everything is drawn into the off-screen bitmap first, then copied in one step to avoid
        // flicker.
        Graphics g = Graphics.FromImage(DoubleBuffer);
        using (SolidBrush background = new SolidBrush(BackColor))
        {
            g.FillRectangle(
                background, ClientRectangle
                );
        }

        
        // Draw the visible portion of the list
        int ypos = 0;
        // Draws a page starting at the scroll position, or up to the last item where that comes first.
        for (int i = ListScrollBar.Value; i < Math.Min(Items.Count, ListScrollBar.Value + LinesPerPage); i++)
        {
            g.DrawImage(
                ((FriendItem)this.Items[i]).Image,
                5, ypos);

            g.DrawImage(
                ((FriendItem)this.Items[i]).ContactImage,
                5 + 34, ypos);
            
           // Check Mark
            if (((FriendItem)this.Items[i]).Selected)
            {
                // Check marks are drawn 45 pixels from the right edge of the item area, 10 pixels
                // below the row top.
                g.DrawImage(Resources2.CheckMarkChecked, ItemWidth - 45, ypos + 10);
            }
            else
            {
                g.DrawImage(Resources2.CheckMarkOn, ItemWidth - 45, ypos + 10);
                
            }

            //Border
            using (Pen border = new Pen(Color.CornflowerBlue, 2))
            {
                g.DrawLine(border, 0, ypos + 33, ItemWidth - 20, ypos + 33);
            }
                
              //Name text 
            
            using (Font font = new Font(FontFamily.GenericSerif, 8, FontStyle.Regular))
            using (SolidBrush text = new SolidBrush(Color.Black))
            {
                g.DrawString(
                    ((FriendItem)this.Items[i]).User_Name,
                    font,
                    text,
                    75,
                    ypos + 5);       
            }

            
            // Move down the client area for the next item
            ypos = ypos + LineHeight;
        }

        // Output the double buffer to the display and clean up
        paintEventArgs.Graphics.DrawImage(DoubleBuffer, 1, 1);
        g.Dispose();
    }

    protected override void OnPaintBackground(PaintEventArgs paintEventArgs)
    {
        // Only draws a white border; OnPaint fills the inside, so the background is not erased
        // separately.
        using (Pen border = new Pen(Color.White))
        {
            paintEventArgs.Graphics.DrawRectangle(
                    border,
                    0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
        }
	}
    
}
