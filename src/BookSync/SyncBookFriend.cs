namespace BookSync
{
    /// <summary>
    /// One friend, as the service gives it and as settings.xml keeps it. The strings start empty,
    /// never null.
    /// </summary>
    public class SyncBookFriend
    {
        public string Id = string.Empty;
        public string Name = string.Empty;

        /// <summary>
        /// For example "1980-03-15".
        /// </summary>
        public string Birthday = string.Empty;

        public string Pic_Square = string.Empty;
        public string Pic_small = string.Empty;
        public string Pic_Big = string.Empty;

        /// <summary>
        /// The big picture URL that was last put into the matched contact.
        /// </summary>
        public string Pic = string.Empty;

        /// <summary>
        /// The ItemId text of the paired phone contact; empty when the friend is unpaired.
        /// </summary>
        public string MatchedPhoneId = string.Empty;

        /// <summary>
        /// The picture that FriendSyncForm shows.
        /// </summary>
        public string PreviewPic = string.Empty;

        public bool hasMatch()
        {
            return MatchedPhoneId.Length > 0;
        }
    }
}
