/*
 * Test bodies of the character selection and customisation panels: scrolling, buying with coins
 * or diamonds, selecting, trying on and wearing hats and hands, each kept after a restart.
 */
using System;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public static partial class Scenarios
    {
        /// <summary>
        /// Both panel paths begin with "Canvas/", the same way lines in the Show text do. Named,
        /// Session.Find and the Contains checks all build on these prefixes.
        /// </summary>
        private const string CharacterPanel = "Canvas/Character Selection Controller Panel";
        private const string CustomPanel = "Canvas/Character Customization Controller Panel";

        /// <summary>Swipes the named list by some pages (negative: back) and returns the screen.</summary>
        private static string Swipe(this Session session, string list, int pages)
        {
            // Each page is one "drag" of -100 to go forward or 100 to go back, followed by a
            // one-second wait. For example, pages -2 types "drag Characters 100" twice. With pages
            // 0 nothing is dragged, but the screen is still returned.
            for (int i = 0; i < Math.Abs(pages); i++) session.Type("drag " + list + (pages > 0 ? " -100" : " 100"), "wait 1");
            return session.Show();
        }

        private static string Named(string panel, string key)
        {
            // Builds the screen line of a panel's name label from whatever Text returns for the
            // key. For example, (CharacterPanel, "Character.Name.Chloe") gives the character panel
            // path plus /Name: and Chloe's text in quotes.
            return panel + "/Name: \"" + Text(key) + "\"";
        }

        private static HatId Hat(CharacterId character)
        {
            // Reads the hat stored in the save for that character, not the hat shown on any model.
            return SaveManager.Instance.GetCharacter(character).hatAccesory.hatId;
        }

        private static MovableAccessories Model(string holder)
        {
            // Takes the first MovableAccessories found on the object at that path or under it.
            return Session.Find(holder).GetComponentInChildren<MovableAccessories>();
        }

        public static void CharactersScrollBuyAndSelect()
        {
            Session session = Menu();
            // The money is given before the panel opens, so the coin purchase further down can
            // succeed.
            Assert.Contains(Named(CharacterPanel, "Character.Name.Blob"), session.Type("click Give Money", "click Characters", "wait 1", "show"));
            string chloe = session.Swipe("Characters", 1);
            Assert.Contains(Named(CharacterPanel, "Character.Name.Chloe"), chloe);
            Assert.Contains("Buy With Diamonds/Price: \"50\"", chloe);
            Assert.NotNull(Session.Find(CharacterPanel + "/Locked"));
            Assert.Contains(Named(CharacterPanel, "Character.Name.Blob"), session.Swipe("Characters", -1));

            // Three pages on from Blob reach LittleGirl. Buying her also makes her the used
            // character. The 700 coins left after a 300 hat in CustomiseTryOnBuyEquipAndReset show
            // that Give Money yields 1000, so the 500 left here means this purchase cost 500.
            session.Swipe("Characters", 3);
            session.Type("click Buy With Coins", "wait 1");
            Assert.Equal(CharacterId.LittleGirl, SaveManager.Instance.GetUsedCharacter());
            Assert.Equal(500, SaveManager.Instance.GetTotalCollectedCoins());
            Assert.NotNull(Session.Find(CharacterPanel + "/Using"));

            // A video character's popup says how to get it and offers only OK.
            session.Swipe("Characters", -1);
            // One page back from LittleGirl is Daddy, who is unlocked by video, so his button
            // opens the information popup rather than buying.
            string video = session.Type("click Unlock By Video", "wait 1", "show");
            // The title is the Locked format string filled with Daddy's name, then upper-cased to
            // match the screen text.
            Assert.Contains("Title: \"" + string.Format(Text("Popup.InformationPopup.Locked"), Text("Character.Name.Daddy")).ToUpper(), video);
            Assert.Contains("[Canvas/CharacterInformationPopup/OK]*", video);
            Assert.DoesNotContain("CharacterInformationPopup/Yes", video);
            session.Type("click OK", "wait 1");
            // Two pages back from Daddy return to Blob. Selecting Blob is the choice that
            // CharacterChoiceKeptAfterRestart expects to find.
            session.Swipe("Characters", -2);
            session.Type("click Select", "click Back", "wait 1");
        }

        public static void CharacterChoiceKeptAfterRestart()
        {
            Session session = Menu();
            // These asserts match the state CharactersScrollBuyAndSelect leaves behind: Blob
            // selected last and LittleGirl owned.
            Assert.Equal(CharacterId.Blob, Model(MainPanel + "/Character").thisCharacter);
            Assert.True(SaveManager.Instance.HasOwnedCharacter(CharacterId.LittleGirl));
            string shown = session.Type("click Characters", "wait 1", "show");
            Assert.Contains(Named(CharacterPanel, "Character.Name.Blob"), shown);
            // The closing bracket limits the match to the Select button's own path, not a longer
            // path that starts with Select.
            Assert.DoesNotContain(CharacterPanel + "/Select]", shown);
        }

        /// <summary>Too few coins or diamonds open the shortfall popup of that currency; the exact price buys.</summary>
        public static void BuyingNeedsThePriceInItsCurrency()
        {
            Session session = Menu();
            // 499 coins and 49 diamonds are each one short of LittleGirl's 500 and Chloe's 50.
            // That way each Buy first meets the shortfall popup.
            SaveManager.Instance.AddCoinsOutsideOfStage(499);
            SaveManager.Instance.AddDiamonds(49);
            session.Type("click Characters", "wait 1");
            session.Swipe("Characters", 1);
            Buy(session, "Diamond");
            Assert.True(SaveManager.Instance.HasOwnedCharacter(CharacterId.Chloe));
            // Two pages on from Chloe reach LittleGirl, the coin character.
            session.Swipe("Characters", 2);
            Buy(session, "Coin");
            Assert.True(SaveManager.Instance.HasOwnedCharacter(CharacterId.LittleGirl));
            // Chloe used up all 50 diamonds. Buy ends with 0 after adding one more, so
            // BaseballHat2's price is 30: 29 here plus that 1.
            SaveManager.Instance.AddDiamonds(29);
            session.Type("click Hats", "wait 1");
            // Two pages along the hat list pass None and BaseballHat1 and stop on BaseballHat2.
            session.Swipe("Hat List", 2);
            Buy(session, "Diamond");
            Assert.True(SaveManager.Instance.HasOwnedAccesory(HatId.BaseballHat2));
        }

        /// <summary>Buys with one coin or diamond too few (the shortfall popup), then with that one more, which leaves none.</summary>
        private static void Buy(Session session, string currency)
        {
            // Any currency other than "Coin" is treated as diamonds, both for the button and for
            // the top-up.
            string button = currency == "Coin" ? "click Buy With Coins" : "click Buy With Diamonds";
            string shown = session.Type(button, "wait 1", "show");
            // The message key is built from the currency, for example
            // Popup.Generic.NotEnoughMoney.CoinDescription, and upper-cased as the screen shows
            // it.
            Assert.Contains("Canvas/GenericPopup/Message: \"" + Text("Popup.Generic.NotEnoughMoney." + currency + "Description").ToUpper(), shown);
            session.Type("click GenericPopup/Close", "wait 1");
            if (currency == "Coin") SaveManager.Instance.AddCoinsOutsideOfStage(1);
            else SaveManager.Instance.AddDiamonds(1);
            session.Type(button, "wait 1");
            // A balance of zero proves the price equals the balance after the top-up. For example,
            // 499 + 1 coins buys the 500-coin character.
            Assert.Equal(0, currency == "Coin" ? SaveManager.Instance.GetTotalCollectedCoins() : SaveManager.Instance.GetDiamonds());
        }

        private static float Turn(Component model)
        {
            // Yaw in degrees, in the 0 to 360 range that eulerAngles returns.
            return model.transform.rotation.eulerAngles.y;
        }

        /// <summary>A held rotate button turns the shown character until it is let go, in both panels; a drag over the customisation model turns it too.</summary>
        public static void RotateControlsTurnTheCharacter()
        {
            Session session = Menu();
            session.Type("click Characters", "wait 1");
            // Single throws unless exactly one sample in the list is Blob.
            SampleCharacter blob = UnityEngine.Object.FindObjectsOfType<SampleCharacter>().Single(c => c.id == CharacterId.Blob);
            float start = Turn(blob);
            session.Type("hold Rotate Left", "wait 1");
            float held = Turn(blob);
            // Holding for one second must turn the model 85 to 95 degrees, so the rate is about 90
            // degrees per second.
            Assert.InRange(held - start, 85, 95);
            session.Type("release", "wait 1");
            // The precision of 0 means the two yaws, rounded to whole degrees, must be equal: the
            // turn stops on release.
            Assert.Equal(held, Turn(blob), 0);

            session.Type("click Hats", "wait 1");
            MovableAccessories model = Model(CustomPanel + "/Character");
            start = Turn(model);
            session.Type("hold Rotate Right", "wait 0.5", "release", "wait 1");
            float turned = Turn(model);
            // Rotate Right lowers the yaw. Adding 360 and taking % 360 handles the wrap past 0.
            // For example, start 10 and turned 320 gives (10 - 320 + 360) % 360 = 50. Half a
            // second at about 90 degrees per second lands in 45 to 55.
            Assert.InRange((start - turned + 360) % 360, 45, 55);
            session.Type("drag Rotate Area 50", "wait 1");
            // The drag turns the model the same way Rotate Right does, to a lower yaw.
            Assert.True(Turn(model) < turned);
        }

        public static void CustomiseTryOnBuyEquipAndReset()
        {
            Session session = Menu();
            // The hat list opens on None. One page on shows BaseballHat1 at 300 coins, worn only
            // as a try-on.
            string none = session.Type("click Give Money", "click Characters", "wait 1", "click Hats", "wait 1", "show");
            Assert.Contains(Named(CustomPanel, "Accessories.Hat.None"), none);
            string hat = session.Swipe("Hat List", 1);
            Assert.Contains(Named(CustomPanel, "Accessories.Hat.BaseballHat1"), hat);
            Assert.Contains("Buy With Coins/Price: \"300\"", hat);
            Assert.NotNull(Session.Find(CustomPanel + "/Trying On"));

            session.Type("click Buy With Coins", "wait 1");
            // 1000 given minus the 300 hat leaves 700. The purchase also equips the hat on Blob
            // and removes the Trying On marker.
            Assert.Equal(700, SaveManager.Instance.GetTotalCollectedCoins());
            Assert.Equal(HatId.BaseballHat1, Hat(CharacterId.Blob));
            Assert.Null(Session.Find(CustomPanel + "/Trying On"));

            session.Type("click Hand Tab", "wait 1");
            Assert.Contains(Named(CustomPanel, "Accessories.Hand.FingerFur"), session.Swipe("Hand List", 1));
            // handAccesorySelected is static and follows the hand currently shown, not the save.
            // Reset puts it back to None.
            Assert.Equal(HandId.FingerFur, MovableAccessories.handAccesorySelected);
            session.Type("click Reset", "wait 1");
            Assert.Equal(HandId.None, MovableAccessories.handAccesorySelected);
            MovableAccessories model = Model(CustomPanel + "/Character");
            // Reset leaves the bought hat on the model and only undoes the tried-on hand. The
            // checks use StartsWith on the instance names, so any suffix is allowed.
            Assert.StartsWith("BaseballHat1", model.headSpot.instancedObject.name);
            Assert.StartsWith("None", model.handLeftSpot.instancedObject.name);
        }

        /// <summary>An owned hat is worn as soon as the list stops on it; selecting the worn one again takes it off.</summary>
        public static void HatsEquippedAndTakenOffPerCharacter()
        {
            Session session = Menu();
            // Ownership is granted straight through SaveManager, so no coins or popups are
            // involved.
            SaveManager.Instance.AddOwnedCharacter(CharacterId.LittleGirl);
            SaveManager.Instance.AddOwnedAccesory(HatId.BaseballHat1);
            SaveManager.Instance.AddOwnedAccesory(HatId.BaseballHat3);
            session.Type("click Characters", "wait 1", "click Hats", "wait 1");
            // Stopping on an owned hat equips it at once, with no click. Deselect then takes it
            // off, which is checked after Back.
            session.Swipe("Hat List", 1);
            Assert.Equal(HatId.BaseballHat1, Hat(CharacterId.Blob));
            session.Type("click Deselect", "wait 1", "click Back", "wait 1");
            Assert.Equal(HatId.None, Hat(CharacterId.Blob));

            // Three pages on from Blob reach LittleGirl, who is selected before her hats open.
            session.Swipe("Characters", 3);
            session.Type("click Select", "click Hats", "wait 1");
            // Three pages pass None, BaseballHat1 and BaseballHat2 and stop on the owned
            // BaseballHat3, which she then wears.
            session.Swipe("Hat List", 3);
            session.Type("click Back", "wait 1", "click Back", "wait 1");
            Assert.Equal(HatId.BaseballHat3, Hat(CharacterId.LittleGirl));
        }

        public static void HatsKeptPerCharacterAfterRestart()
        {
            Menu();
            // Expects the state HatsEquippedAndTakenOffPerCharacter leaves: Blob without a hat,
            // and LittleGirl chosen and wearing BaseballHat3.
            Assert.Equal(HatId.None, Hat(CharacterId.Blob));
            MovableAccessories model = Model(MainPanel + "/Character");
            Assert.Equal(CharacterId.LittleGirl, model.thisCharacter);
            Assert.StartsWith("BaseballHat3", model.headSpot.instancedObject.name);
        }
    }
}
