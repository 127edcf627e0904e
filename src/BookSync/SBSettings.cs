using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

namespace BookSync
{
    /// <summary>
    /// What the program keeps between runs, in settings.xml beside it: the session with the
    /// service and the friends.
    /// </summary>
    public class SBSettings
    {
        public List<SyncBookFriend> Friends = new List<SyncBookFriend>();
        public string SessionKey;
        public string Secret;

        /// <summary>
        /// The signed-in user's id.
        /// </summary>
        public string ID;

        /// <returns>null when there is no settings.xml</returns>
        public static SBSettings GetSettings()
        {
            if (!File.Exists(FilePath()))
            {
                return null;
            }
            using (Stream stream = File.OpenRead(FilePath()))
            {
                return (SBSettings)new XmlSerializer(typeof(SBSettings)).Deserialize(stream);
            }
        }

        public static void SaveSettings(SBSettings settings)
        {
            using (Stream stream = File.Create(FilePath()))
            {
                new XmlSerializer(typeof(SBSettings)).Serialize(stream, settings);
            }
        }

        private static string FilePath()
        {
            Uri location = new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase);
            return Path.Combine(Path.GetDirectoryName(location.LocalPath), "settings.xml");
        }
    }
}
