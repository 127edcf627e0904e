using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using Microsoft.WindowsMobile.PocketOutlook;

namespace BookSync
{
    /// <summary>
    /// The session with the friends service and the friends it answers; the phone's contacts, and
    /// the ids of the friends whose contact needs an update.
    /// </summary>
    internal static class SyncClient
    {
        /// <summary>
        /// The service's address, from the setting ServiceUrl in the program's config file.
        /// </summary>
        private static readonly string serviceUrl = ConfigurationManager.AppSettings["ServiceUrl"];

        /// <summary>
        /// The signed-in user's id.
        /// </summary>
        public static string userId;

        /// <summary>
        /// The session key, which every call after sign-in carries.
        /// </summary>
        public static string sessionKey;

        /// <summary>
        /// The session's secret, which signs every call after sign-in.
        /// </summary>
        public static string sessionSecret;

        public static List<SyncBookFriend> friends = new List<SyncBookFriend>();

        /// <summary>
        /// Friends whose contact needs the picture.
        /// </summary>
        public static List<string> pendingPictures = new List<string>();

        /// <summary>
        /// Friends whose contact needs the name.
        /// </summary>
        public static List<string> pendingNames = new List<string>();

        /// <summary>
        /// Friends whose contact needs the birthday.
        /// </summary>
        public static List<string> pendingBirthdays = new List<string>();

        /// <summary>
        /// Each contact's position in the store, by ItemId text.
        /// </summary>
        public static Dictionary<string, int> contactIndexes = new Dictionary<string, int>();

        private static Dictionary<string, ProfileAssets> contacts;
        private static HttpFetcher http = new HttpFetcher();

        public static string CreateToken()
        {
            return Call("auth.createToken", false).InnerText;
        }

        /// <summary>
        /// The service's sign-in page for the token.
        /// </summary>
        public static string LoginUrl(string token)
        {
            return serviceUrl + "login?token=" + Uri.EscapeDataString(token);
        }

        /// <summary>
        /// Takes the session of a signed-in token.
        /// </summary>
        public static void GetSession(string token)
        {
            XmlElement session = Call("auth.getSession", false, "token", token);
            userId = session.GetAttribute("uid");
            sessionKey = session.GetAttribute("key");
            sessionSecret = session.GetAttribute("secret");
        }

        /// <summary>
        /// Whether the service still takes the session, for the same user.
        /// </summary>
        public static bool HasValidSession()
        {
            try
            {
                return Call("users.getLoggedInUser", true).InnerText == userId;
            }
            catch (WebException)
            {
                return false;
            }
        }

        public static void ReloadFriends()
        {
            friends.Clear();
            foreach (XmlElement answer in Call("friends.get", true).GetElementsByTagName("friend"))
            {
                SyncBookFriend friend = new SyncBookFriend();
                friend.Id = answer.GetAttribute("id");
                friend.Name = answer.GetAttribute("name");
                friend.Birthday = answer.GetAttribute("birthday");
                friend.Pic_Square = answer.GetAttribute("pic_square");
                friend.Pic_small = answer.GetAttribute("pic_small");
                friend.Pic_Big = answer.GetAttribute("pic_big");
                friend.PreviewPic = friend.Pic_small;
                friends.Add(friend);
            }
        }

        /// <summary>
        /// The phone's contacts by ItemId text, in the store's order; read once, so that the
        /// thumbnails kept on them stay.
        /// </summary>
        public static Dictionary<string, ProfileAssets> GetContacts()
        {
            if (contacts == null)
            {
                contacts = new Dictionary<string, ProfileAssets>();
                contactIndexes.Clear();
                using (OutlookSession outlook = new OutlookSession())
                {
                    foreach (Contact contact in outlook.Contacts.Items)
                    {
                        ProfileAssets assets = new ProfileAssets();
                        assets.Load(contact);
                        contactIndexes[assets.ContactId] = contacts.Count;
                        contacts[assets.ContactId] = assets;
                    }
                }
            }
            return contacts;
        }

        /// <summary>
        /// Puts a friend just paired with the contact on the lists of what its contact needs: the
        /// picture always, the name and the birthday where the contact's differ.
        /// </summary>
        public static void AddPendingUpdates(SyncBookFriend friend, ProfileAssets contact)
        {
            if (!pendingPictures.Contains(friend.Id))
            {
                pendingPictures.Add(friend.Id);
            }

            // The name is flagged for update when the contact has no name or it differs from
            // the friend's name.
            if (contact.FullName.Length == 0 || contact.FullName != friend.Name)
            {
                if (!pendingNames.Contains(friend.Id))
                {
                    pendingNames.Add(friend.Id);
                }
            }

            // The birthday is flagged when the contact has none or the friend's birthday does
            // not contain it.
            if (contact.BirthdayKey.Length == 0 || !friend.Birthday.Contains(contact.BirthdayKey))
            {
                if (!pendingBirthdays.Contains(friend.Id))
                {
                    pendingBirthdays.Add(friend.Id);
                }
            }
        }

        public static Image ResizeImage(Image image, int width, int height)
        {
            Bitmap resized = new Bitmap(width, height);
            using (Graphics graphics = Graphics.FromImage(resized))
            {
                graphics.DrawImage(image, 0, 0, width, height);
            }
            return resized;
        }

        /// <summary>
        /// Calls a method of the service. A signed call carries the session key and the signature:
        /// the MD5 hex of its parameters as name=value, sorted by name, followed by the secret.
        /// </summary>
        /// <param name="parameters">names and values, in turn</param>
        /// <exception cref="WebException">the service answered an error</exception>
        private static XmlElement Call(string method, bool signed, params string[] parameters)
        {
            SortedDictionary<string, string> query = new SortedDictionary<string, string>(StringComparer.Ordinal);
            for (int i = 0; i < parameters.Length; i += 2)
            {
                query[parameters[i]] = parameters[i + 1];
            }
            if (signed)
            {
                query["session_key"] = sessionKey;
                StringBuilder text = new StringBuilder();
                foreach (KeyValuePair<string, string> parameter in query)
                {
                    text.Append(parameter.Key).Append('=').Append(parameter.Value);
                }
                text.Append(sessionSecret);
                byte[] hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(text.ToString()));
                query["sig"] = BitConverter.ToString(hash).Replace("-", string.Empty).ToLowerInvariant();
            }

            StringBuilder url = new StringBuilder(serviceUrl + method);
            char separator = '?';
            foreach (KeyValuePair<string, string> parameter in query)
            {
                url.Append(separator).Append(parameter.Key).Append('=').Append(Uri.EscapeDataString(parameter.Value));
                separator = '&';
            }

            XmlDocument answer = new XmlDocument();
            lock (http)
            {
                http.Request(url.ToString(), FetchMode.GET);
                using (Stream stream = http.GetResponseStream())
                {
                    answer.Load(stream);
                }
            }
            if (answer.DocumentElement.Name == "error")
            {
                throw new WebException(answer.DocumentElement.InnerText);
            }
            return answer.DocumentElement;
        }
    }
}
