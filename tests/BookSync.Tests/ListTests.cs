/*
 * Drives FriendListView through its protected key, paint and mouse handlers, which are called by
 * reflection as the system would call them. It checks the current line and the scroll bar's value,
 * which is the first line shown. The list sits in a shown form on the forms thread.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using BookSync;
using Xunit;

public class ListTests
{
    private static void Press(Control list, Keys key)
    {
        typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(list, new object[] { new KeyEventArgs(key) });
    }

    private static void Paint(Control list)
    {
        using (Bitmap screen = new Bitmap(list.Width, list.Height))
        using (Graphics graphics = Graphics.FromImage(screen))
        {
            typeof(Control).GetMethod("OnPaint", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(list, new object[] { new PaintEventArgs(graphics, list.ClientRectangle) });
        }
    }

    [Fact]
    public void KeysAndTapsMoveTheCurrentLineWithinTheItemsAndTheLineStaysOnThePage()
    {
        Phone.Run(() =>
        {
            Form form = new Form();
            FriendListView list = new FriendListView();
            list.Size = new Size(237, 180);
            form.Controls.Add(list);
            form.Show();
            for (int i = 0; i < 8; i++)
            {
                list.Items.Add(new FriendItem());
            }
            // The height changes by one and back, so the list is resized with its eight items in
            // place. After that, the assert expects five lines a page.
            list.Height += 1;
            list.Height -= 1;

            Assert.Equal(5, list.LinesPerPage);
            foreach (object[] step in new[]
            {
                new object[] { Keys.End, 7, 3 }, new object[] { Keys.PageUp, 2, 2 }, new object[] { Keys.Home, 0, 0 },
                new object[] { Keys.PageDown, 5, 1 }, new object[] { Keys.Up, 4, 1 }, new object[] { Keys.Down, 5, 1 },
                new object[] { Keys.PageDown, 7, 3 }, new object[] { Keys.Down, 7, 3 },
            })
            {
                Press(list, (Keys)step[0]);
                Assert.Equal(step[1] + "/" + step[2], list.CurrentLine + "/" + list.ListScrollBar.Value);
            }
            // The list is scrolled to 1, so row 1 of the page is item 2. The tap's y is one line
            // height plus 10.
            Phone.Tap(list, 100, 1);
            Assert.Equal(4, list.CurrentLine);
            Paint(list);

            // Fewer friends than a page holds, after the list was empty.
            list.Items.Clear();
            list.Height += 1;
            list.Items.Add(new FriendItem());
            list.Height -= 1;
            Assert.Equal(0, list.ListScrollBar.Value);
            Paint(list);
            form.Close();
        });
    }
}
