using System;
using System.Drawing;
using Microsoft.WindowsMobile.PocketOutlook;

/// <summary>
/// Keeps a friend's images at several sizes together with their source URLs and display text; the
/// strings start empty, not null.
/// </summary>
internal sealed class ProfileAssets
{
    private Image _BigImage;
    private Image _Image;
    private Image _SmallImage;
    private Image _StatusImage;
    private string _Bigimageurl = string.Empty;
    private string _Imageurl = string.Empty;
    private string _Display = string.Empty;
    private string _Name = string.Empty;
    private string _Status = string.Empty;
    private string _ContactId = string.Empty;
    private string _BirthdayKey = string.Empty;

    public string FullName
    {
        get { return _Name; }
    }

    /// <summary>
    /// The contact's ItemId text, which a matched friend's MatchedPhoneId holds.
    /// </summary>
    public string ContactId
    {
        get { return _ContactId; }
    }

    /// <summary>
    /// The contact's birthday as "03-15"; empty when it has none.
    /// </summary>
    public string BirthdayKey
    {
        get { return _BirthdayKey; }
    }

    /// <summary>
    /// The contact's birthday as shown, "1980-03-15"; empty when it has none.
    /// </summary>
    public string GetBirthday()
    {
        return _Display;
    }

    /// <summary>
    /// The URL of the friend's picture that was last put into the contact.
    /// </summary>
    public string GetPictureUrl()
    {
        return _Imageurl;
    }

    /// <summary>
    /// The contact's own picture; null when it has none.
    /// </summary>
    public Image GetPicture()
    {
        return _BigImage;
    }

    /// <summary>
    /// The contact's own picture at 32x32; null when it has none.
    /// </summary>
    public Image GetSmallPicture()
    {
        return _Image;
    }

    /// <summary>
    /// The matched friend's square picture at 32x32, kept so that the list downloads it once.
    /// </summary>
    public Image GetThumbnail()
    {
        return _SmallImage;
    }

    public void SetThumbnail(Image thumbnail)
    {
        _SmallImage = thumbnail;
    }

    /// <summary>
    /// Takes the contact's values; the thumbnail stays.
    /// </summary>
    public void Load(Contact contact)
    {
        bool hasBirthday = contact.Birthday != DateTime.MinValue;
        _Name = contact.FileAs;
        _ContactId = contact.ItemId.ToString();
        _BirthdayKey = hasBirthday ? contact.Birthday.ToString("MM-dd") : string.Empty;
        _Display = hasBirthday ? contact.Birthday.ToString("yyyy-MM-dd") : string.Empty;
        _Imageurl = contact.Body;
        _BigImage = contact.Picture;
        _Image = _BigImage == null ? null : BookSync.SyncClient.ResizeImage(_BigImage, 32, 32);
    }
}
