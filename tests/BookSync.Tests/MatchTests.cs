/*
 * Tests the automatic and the manual matching dialogs, each opened from the main screen's menu.
 * Each dialog is worked in its modal loop through Phone.WhenShown, so every PerformClick that
 * opens one returns only after it has closed. Matches reads the saved settings afresh, so it shows
 * what was stored.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BookSync;
using Xunit;

public class MatchTests
{
    private static string[] Matches()
    {
        return SBSettings.GetSettings().Friends.Select(friend => friend.MatchedPhoneId).ToArray();
    }

    [Fact]
    public void AutomaticMatchPairsUnmatchedFriendsWithFreeContactsOfTheSameNameIgnoringCase()
    {
        Phone.Run(() =>
        {
            Phone.Reset(new[] { "1:Anna Berg:1980-03-15", "2:Ben Carter:1975-11-02", "3:Cara Dunn:1990-07-21" }, new[] { "ANNA BERG:1980-03-15", "Ben Carter:", "Cara Dunn:" });
            SBSettings settings = Phone.SignedIn(0);
            // Contact 2, Ben Carter, is taken by Cara Dunn. Friend Ben Carter therefore has no
            // free contact of his name, and only Anna Berg pairs.
            settings.Friends[2].MatchedPhoneId = "2";
            SBSettings.SaveSettings(settings);
            FormToSync main = Phone.MainScreen();
            string[] shown = null;
            Phone.WhenShown<FriendMatchForm>(match => true, match =>
            {
                shown = Phone.Find<ListBox>(match, "listBoxMatches").Items.Cast<string>().ToArray();
                match.Menu.MenuItems[0].PerformClick();
            });
            main.Menu.MenuItems[0].MenuItems[0].PerformClick();

            Assert.Equal(new[] { "Anna Berg - ANNA BERG" }, shown);
            Assert.Equal(new[] { "1", "", "2" }, Matches());
            // The new pair needs the name, whose case differs, and not the birthday.
            Assert.Equal(new[] { true, false }, new[] { SyncClient.pendingNames.Contains("1"), SyncClient.pendingBirthdays.Contains("1") });
            // The list names the matched contacts: Ben Carter is the contact matched to friend
            // Cara Dunn.
            Assert.Equal(new[] { "ANNA BERG", "Ben Carter" }, Phone.Find<FriendListView>(main, "box").Items.Cast<FriendItem>().Select(item => item.User_Name));
            Phone.PicturesLoaded(main).Close();
        });
    }

    [Fact]
    public void ManualMatchPairsMovesAndUnpairsAndFinishHandsTheMatchesBack()
    {
        Phone.Run(() =>
        {
            Phone.Reset(new[] { "1:Anna Berg:1980-03-15", "2:Ben Carter:1975-11-02" }, new[] { "Anna:", "Ben:" });
            Phone.SignedIn(0);
            FormToSync main = Phone.MainScreen();
            List<string> steps = new List<string>();
            Phone.WhenShown<FormManual>(manual => true, manual =>
            {
                ListBox contacts = Phone.Find<ListBox>(manual, StringTable.Lookup(1516155491));
                ListBox friends = Phone.Find<ListBox>(manual, StringTable.Lookup(1516155404));
                // Contact 1 with friend 1, contact 2 takes friend 1, contact 1 with friend 2, contact 2 with the blank row.
                foreach (int[] rows in new[] { new[] { 1, 1 }, new[] { 2, 1 }, new[] { 1, 2 }, new[] { 2, 0 } })
                {
                    // The contact row is chosen first and then the friend row. The matches are
                    // read after each pair, so each change is saved at once.
                    contacts.SelectedIndex = rows[0];
                    friends.SelectedIndex = rows[1];
                    steps.Add(string.Join(",", Matches()));
                }
                manual.Menu.MenuItems[0].PerformClick();
            });
            main.Menu.MenuItems[0].MenuItems[1].PerformClick();

            // Taking a friend already paired moves it, and the earlier contact is left free. Row 0
            // in the friend list unpairs the contact.
            Assert.Equal(new[] { "1,", "2,", "2,1", ",1" }, steps);
            Assert.Equal(new[] { "Anna" }, Phone.Find<FriendListView>(main, "box").Items.Cast<FriendItem>().Select(item => item.User_Name));
            Phone.PicturesLoaded(main).Close();
        });
    }
}
