using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using BookSync;
using System.IO;
using System.Collections.Generic;
using Microsoft.Win32;
using Microsoft.WindowsMobile.PocketOutlook;
using System.Drawing;
using System.Reflection;

/// <summary>
/// Starts the user interface, or syncs friends' pictures into the phone contacts in sync mode.
/// </summary>
static class Program
{
    //Hide the pocket pc wait cursor
    [DllImport("coredll.dll")]
    public static extern IntPtr SetCursor(IntPtr hCursor);

    /// <summary>
    /// One fetcher shared by every image download in sync mode; GetImageFromURL locks on it so
    /// requests don't overlap.
    /// </summary>
    private static HttpFetcher _sbut = new HttpFetcher();


    /// <summary>
    /// The main entry point for the application.
    /// </summary>
    [MTAThread]
    static void Main(string[] args)
    {
        bool Sync = false;

                    
        // The mode argument is case-insensitive, so "sync" and "Sync" also start silent sync.
        if (args != null && args.Length > 0 && args[0].ToUpper() == "SYNC")
        {
            Sync = true;
        }

        
        if (Sync)
        {
            //Shhhh...dont show the wait cursor in the Sync mode
            SetCursor(IntPtr.Zero);
            DoSync();
        }
        else
        {
            try
            {
                // As on the phone, an exception in a form's handler leaves Application.Run.
                Application.SetUnhandledExceptionMode(UnhandledExceptionMode.ThrowException);
                Application.Run(new BookSync.Loading());
            }
            catch (Exception excptn)
            {
                // Any exception escaping the forms ends the app with only its message shown.
                MessageBox.Show(excptn.Message);
            }
        }
    }

  
    /// <summary>
    /// Loads an image from the given URL
    /// </summary>
    /// <param name="url">URL of image</param>
    /// <returns>Drawing.Image of url</returns>
    private static Image GetImageFromURL(string url)
    {
        Image image = null;
        if (url != null && url.Length > 0)
        {
            try
            {
                // The request and its response stream share state inside the fetcher, so both must
                // run under the same lock.
                lock (_sbut)
                {
                    _sbut.Request(url, FetchMode.GET);
                    using (Stream _s = _sbut.GetResponseStream())
                    {
                        image = new Bitmap(_s);
                    }
                }
            }
            catch
            {
                // Any failure, whether network or bad image data, is reported as null so callers
                // can skip that picture.
                image = null;
            }
        }
        return image;
    }

    /// <summary>
    /// Sets a friend's big picture on the contact and stores the contact. The picture is taken
    /// from the Pics folder beside the program, where it is downloaded first when it is missing.
    /// </summary>
    /// <returns>false when the picture could not be had; the contact is then left as it was</returns>
    internal static bool SetBigPicture(Contact contact, string picBigUrl)
    {
        //Create the right URI for the Pics Folder, 1 part OS Assembly first

        Uri setBaseDir = new Uri(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase);
        // Pictures are cached in a Pics folder next to the executable.
        string sBasePath = Path.Combine(Path.GetDirectoryName(setBaseDir.LocalPath), "Pics\\");

        if (!Directory.Exists(sBasePath))
        {
            Directory.CreateDirectory(sBasePath);
        }

        //Variables
        string[] sPicName = picBigUrl.Split('/');
        // The file name is the last path segment of the picture URL, and
        // cached files are found by this name.
        string sPicShortName = Path.GetFileName(sPicName[sPicName.Length - 1]);
        // Empty, "." or ".." names would point at the folder itself or its
        // parent, so such friends are skipped.
        if (sPicShortName.Length == 0 || sPicShortName == "." || sPicShortName == "..")
        {
            return false;
        }
        string sPicPath = Path.Combine(sBasePath, sPicShortName);

        //Check if already exists, then if not, download it
        if (!File.Exists(sPicPath))
        {
            // A failed download skips only this contact; the rest of the
            // sync continues.
            Image bigpic = GetImageFromURL(picBigUrl);
            if (bigpic == null)
            {
                return false;
            }

            // The file is written only after the image has downloaded, so
            // a failed download leaves no empty cache file.
            using (StreamWriter sw = new StreamWriter(sPicPath))
            {
                //Save the Image as JPG
                bigpic.Save(sw.BaseStream, System.Drawing.Imaging.ImageFormat.Jpeg);

            }
        }

        //Finally! Set the Pic
        contact.SetPicture(sPicPath);
        // SetPicture changes only the in-memory contact; Update stores it
        // on the phone.
        contact.Update();
        return true;
    }

    /// <summary>
    /// Sync contacts to friends library
    /// </summary>
    private static void DoSync()
    {
        try
        {
            SBSettings settings = SBSettings.GetSettings();
            // Silent sync needs a session saved by a normal run; without one it exits with a
            // message.
            if (settings == null || string.IsNullOrEmpty(settings.SessionKey))
            {
                MessageBox.Show("Please start this application normally before Syncing.", "Contact Sync", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                Application.Exit();
                return;
            }

            SyncClient.userId = settings.ID;

            SyncClient.sessionKey = settings.SessionKey;


            if (settings.Secret != null)
            {
                SyncClient.sessionSecret = settings.Secret;
            }
            else
            {
                MessageBox.Show("Unable to connect to book sync, please try again, else report this as a bug on http://www.support-site.example/contact", "Contact Sync", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                Application.Exit();
                return;

            }

            if (!SyncClient.HasValidSession())
            {
                MessageBox.Show("Unable to connect to book sync, please try again, else report this as a bug on http://www.support-site.example/contact", "Contact Sync", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                Application.Exit();
                return;

            }

            //insert big pics
            SyncClient.ReloadFriends();
            // Copies the latest big picture URLs onto the saved friends by Id; saved friends no
            // longer in the reloaded list keep their old URL.
            foreach (SyncBookFriend outSbf in SyncClient.friends)
                foreach (SyncBookFriend sbf in settings.Friends)
                {
                    if (outSbf.Id == sbf.Id)
                    {
                        sbf.Pic_Big = outSbf.Pic_Big;
                        break;
                    }
                }


            //Check if the app is the one that saved the picture in phone's contacts
            //using the OutlookSession to manage Contacts, uri for JPG storing path, string for finding item -JPG name from sbooksync pic url-
            using (OutlookSession setO = new OutlookSession())
            {
                //Create a list with all the Contacts
                List<Contact> setCollection = new List<Contact>();
                //Add the contacts into the list
                foreach (Contact opItem in setO.Contacts.Items)
                {
                    // Contacts are copied into a list once so every friend is matched against the
                    // same snapshot.
                    setCollection.Add(opItem);
                }


                //run the loop if and only if the contact has get the pic retreived from sbooksync
                foreach (SyncBookFriend sbf in settings.Friends)
                {
                    // Only friends that are matched to a phone contact and have a big picture URL
                    // are processed.
                    if (sbf.MatchedPhoneId.Length > 0 && sbf.Pic_Big.Length > 0)
                    {
                        //Find the right contact to save the retreived pic
                        //c is for compare
                        foreach (Contact contact in setCollection)
                        {
                            //the sbooksync card id is in contact.ItemId.ToString(); need for temp name of Image
                            if (contact.ItemId.ToString() == sbf.MatchedPhoneId)
                            {
                                //Proceed only if is the right card...

                                SetBigPicture(contact, sbf.Pic_Big);
                            }
                        }
                    }

                }
            }

            Application.Exit();

        }
        catch (Exception _ex)
        {
            // Any error stops the whole sync and exits after showing its message.
            MessageBox.Show(_ex.Message);
            Application.Exit();
        }
    }
}
