using System.Drawing;

public sealed class FriendItem
{
    private BookSync.SyncBookFriend _Friend;

    private Image _Image;
    private Image _BigImage;

    /// <summary>
    /// Friends start out selected, so they are included until the user clears the check mark.
    /// </summary>
    private bool _Selected = true;
    private string upic = string.Empty;
}
