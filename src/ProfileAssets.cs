using System.Drawing;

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

}
