/// <summary>
///   A strongly-typed resource class, for looking up localized strings, etc.
/// </summary>
// Dieser Klasse wurde von der StronglyTypedResourceBuilder automatisch generiert
// -Klasse über ein Tool wie ResGen oder Visual Studio automatisch generiert.
// Um Änderungen vorzunehmen, bearbeiten Sie die .ResX-Datei und führen Sie dann ResGen
// mit der /str-Option erneut aus, oder Sie erstellen Ihr VS-Projekt neu.
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
internal sealed class Resources2 {
    
    private static global::System.Resources.ResourceManager resourceMan;
    
    private static global::System.Globalization.CultureInfo resourceCulture;
    
    [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    internal Resources2() {
    }
    
    internal static global::System.Resources.ResourceManager ResourceManager {
        get {
            if (object.ReferenceEquals(resourceMan, null)) {
                resourceMan = new global::System.Resources.ResourceManager("BookSync.Resources2", typeof(Resources2).Assembly);
            }
            return resourceMan;
        }
    }
    
    internal static global::System.Drawing.Bitmap CheckMarkChecked {
        get {
            return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("CheckMarkChecked", resourceCulture)));
        }
    }
    
    internal static global::System.Drawing.Bitmap CheckMarkOn {
        get {
            return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("CheckMarkOn", resourceCulture)));
        }
    }
    
    internal static global::System.Drawing.Bitmap NoPicture {
        get {
            return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("NoPicture", resourceCulture)));
        }
    }
    
    internal static global::System.Drawing.Bitmap NoAvatar {
        get {
            return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("NoAvatar", resourceCulture)));
        }
    }
}
