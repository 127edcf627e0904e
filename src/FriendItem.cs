using System.Drawing;

public sealed class FriendItem
{
    private BookSync.SyncBookFriend _Friend;

    private Image _Image;
    private Image _ContactImage;

    /// <summary>
    /// Friends start out selected, so they are included until the user clears the check mark.
    /// </summary>
    private bool _Selected = true;
    private string _UserName = string.Empty;

    public BookSync.SyncBookFriend GetFriend()
    {
        return _Friend;
    }

    public void SetFriend(BookSync.SyncBookFriend friend)
    {
        _Friend = friend;
    }

    /// <summary>
    /// The friend's square picture; a placeholder until it has loaded.
    /// </summary>
    public Image Image
    {
        get { return _Image ?? Resources2.NoPicture; }
        set { _Image = value; }
    }

    /// <summary>
    /// The matched contact's own picture; a placeholder where it has none.
    /// </summary>
    public Image ContactImage
    {
        get { return _ContactImage ?? Resources2.NoAvatar; }
        set { _ContactImage = value; }
    }

    public bool Selected
    {
        get { return _Selected; }
        set { _Selected = value; }
    }

    /// <summary>
    /// The matched contact's name.
    /// </summary>
    public string User_Name
    {
        get { return _UserName; }
        set { _UserName = value; }
    }
}
