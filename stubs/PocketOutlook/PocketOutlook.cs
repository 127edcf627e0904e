// Stand-in for the phone's contact store (Microsoft.WindowsMobile.PocketOutlook), a device that
// can't be had here. It keeps the contacts in one XML file, named by the setting ContactsFile in
// the program's config file (default: contacts.xml beside this assembly). A session reads the file
// when it opens, and Contact.Update writes that contact back, pictures as base64 image data.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Xml.Linq;

namespace Microsoft.WindowsMobile.PocketOutlook
{
    public class OutlookSession : IDisposable
    {
        private readonly ContactFolder contacts = new ContactFolder();

        public OutlookSession()
        {
            string path = ConfigurationManager.AppSettings["ContactsFile"]
                ?? Path.Combine(Path.GetDirectoryName(new Uri(typeof(OutlookSession).Assembly.CodeBase).LocalPath), "contacts.xml");
            foreach (XElement element in XDocument.Load(path).Root.Elements("contact"))
            {
                contacts.Items.Add(new Contact(path, element));
            }
        }

        public ContactFolder Contacts
        {
            get { return contacts; }
        }

        public void Dispose()
        {
        }
    }

    public class ContactFolder
    {
        private readonly List<Contact> items = new List<Contact>();

        /// <summary>
        /// The contacts in the order of the store's file.
        /// </summary>
        public List<Contact> Items
        {
            get { return items; }
        }
    }

    public class Contact
    {
        private readonly string path;
        private byte[] picture;

        internal Contact(string path, XElement element)
        {
            this.path = path;
            ItemId = (int)element.Attribute("id");
            FileAs = (string)element.Attribute("fileAs") ?? string.Empty;
            Body = (string)element.Attribute("body") ?? string.Empty;
            string birthday = (string)element.Attribute("birthday");
            // A contact without a birthday holds DateTime.MinValue.
            Birthday = string.IsNullOrEmpty(birthday) ? DateTime.MinValue : DateTime.ParseExact(birthday, "yyyy-MM-dd", CultureInfo.InvariantCulture);
            string data = (string)element.Attribute("picture");
            if (!string.IsNullOrEmpty(data))
            {
                picture = Convert.FromBase64String(data);
            }
        }

        public int ItemId { get; private set; }

        /// <summary>
        /// The name that the contact is filed and shown under.
        /// </summary>
        public string FileAs { get; set; }

        /// <summary>
        /// The contact's notes.
        /// </summary>
        public string Body { get; set; }

        public DateTime Birthday { get; set; }

        /// <summary>
        /// The contact's picture, or null where it has none.
        /// </summary>
        public Image Picture
        {
            get { return picture == null ? null : new Bitmap(new MemoryStream(picture)); }
        }

        /// <summary>
        /// Loads the picture file; like the other changes, it is stored by Update.
        /// </summary>
        public void SetPicture(string file)
        {
            byte[] data = File.ReadAllBytes(file);
            // Throws for a file that is not an image, so that no broken picture is stored.
            new Bitmap(new MemoryStream(data)).Dispose();
            picture = data;
        }

        public void Update()
        {
            XDocument document = XDocument.Load(path);
            foreach (XElement element in document.Root.Elements("contact"))
            {
                if ((int)element.Attribute("id") == ItemId)
                {
                    element.SetAttributeValue("fileAs", FileAs);
                    element.SetAttributeValue("body", Body);
                    element.SetAttributeValue("birthday", Birthday == DateTime.MinValue ? string.Empty : Birthday.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
                    element.SetAttributeValue("picture", picture == null ? null : Convert.ToBase64String(picture));
                }
            }
            document.Save(path);
        }
    }
}
