/*
 * Drives the purchase view, the age check, the promo icon and the save-failure message, checking
 * Output lines and the SaveManager unlock flag. DEVELOPMENT_BUILD, WWW_ROOT and
 * StoreSettings.answerPaid are process-wide, so each test sets what it needs before starting a
 * GameRun and Dispose clears them; xUnit calls Dispose after each test.
 */
using System;
using System.IO;
using Game.Core;
using Game.Manager;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // The purchase view is reached from the test menu of a development build; the promo from stubs/promo.
    public class PurchaseTests : IDisposable
    {
        private static GameRun OpenPurchaseView()
        {
            // The variable must be set before the GameRun starts; 40 frames later the test menu's
            // BtnReset opens the purchase view.
            Environment.SetEnvironmentVariable("DEVELOPMENT_BUILD", "1");
            GameRun game = new GameRun();
            game.Frames(40);
            game.Tap("MainTestView/BtnReset");
            game.Frames(5);
            return game;
        }

        private static void TypeYear(GameRun game, string year)
        {
            // Taps one key per digit, then OK.
            foreach (char c in year)
            {
                game.Tap("Key" + c);
            }
            game.Tap("BtnOK");
            game.Frames(5);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("DEVELOPMENT_BUILD", null);
            Environment.SetEnvironmentVariable("WWW_ROOT", null);
            StoreSettings.answerPaid = false;
        }

        [Fact]
        public void BuyPassesTheAgeCheckAndTheStoreAnswersUnpaid()
        {
            GameRun game = OpenPurchaseView();
            Assert.Contains("$2.99", game.Screen);
            game.Tap("BtnPurchase");
            // The 1990 year passes the age check and the store answers unpaid: failure logged,
            // IsUnlock false, button still shown; a new run on the same data stays locked.
            TypeYear(game, "1990");
            Assert.Contains("unlock all: purchase failed", game.Output);
            Assert.False(Singleton<SaveManager>.Instance.IsUnlock);
            Assert.Contains("PurchaseView/Block1/BtnPurchase ", game.Screen);

            game = new GameRun(game.dataFolder);
            Assert.False(Singleton<SaveManager>.Instance.IsUnlock);
        }

        [Fact]
        public void AgeCheckRefusesAChildAndAsksNoStore()
        {
            GameRun game = OpenPurchaseView();
            game.Tap("BtnPurchase");
            // A birth year ten years back is refused before any store call, so no "unlock all:"
            // line appears.
            TypeYear(game, (DateTime.Now.Year - 10).ToString());
            Assert.Contains("age check refused", game.Output);
            Assert.DoesNotContain("unlock all:", game.Output);
        }

        [Fact]
        public void RestoreFindsNothingAndCloseGoesBack()
        {
            GameRun game = OpenPurchaseView();
            game.Tap("BtnRestore");
            TypeYear(game, "1980");
            Assert.Contains("unlock all: nothing to restore", game.Output);
            game.Tap("PurchaseView/BtnClose");
            game.Frames(5);
            Assert.DoesNotContain("PurchaseView", game.Screen);
        }

        [Fact]
        public void PaidStoreShowsTheUnlockedLookWithNoButton()
        {
            // Set before the run so the store answers paid; the button then turns grey with
            // Custom/UIGrey and has no Button component.
            StoreSettings.answerPaid = true;
            GameRun game = OpenPurchaseView();
            game.Tap("BtnPurchase");
            TypeYear(game, "1990");
            Assert.True(Singleton<SaveManager>.Instance.IsUnlock);
            GameObject button = Host.Find("PurchaseView/Block1/BtnPurchase");
            Assert.Equal("Custom/UIGrey", button.GetComponent<Image>().material.name);
            Assert.Null(button.GetComponent<Button>());
        }

        [Fact]
        public void PromoIconListsTheAppsAndARowOpensItsLink()
        {
            // Points WWW_ROOT five folders up from the test output to stubs/promo, where the app
            // list is read.
            Environment.SetEnvironmentVariable("WWW_ROOT", Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../../stubs/promo")));
            GameRun game = new GameRun();
            game.Frames(40);
            game.Tap("BtnRecommend");
            game.Frames(5);
            Assert.Contains("\"Little Bakery\"", game.Screen);
            // The first row opens its link, logged as a "[url]" line.
            game.Tap("Viewport/Content/0");
            Assert.Contains("[url] https://promo.example/app/", game.Output);
            game.Tap("PromoView/Content/BtnClose");
            Assert.DoesNotContain("PromoView", game.Screen);
        }

        [Fact]
        public void WithoutThePromoServiceTheTitleHasNoIcon()
        {
            // Without WWW_ROOT the title has no BtnRecommend and logs no error.
            GameRun game = new GameRun();
            game.Frames(40);
            Assert.DoesNotContain("BtnRecommend", game.Screen);
            Assert.DoesNotContain("[error]", game.Output);
        }

        [Fact]
        public void FailedSaveOpensTheMessageAndConfirmClosesIt()
        {
            GameRun game = new GameRun();
            game.OpenPlace(1);
            // A folder named archive.dat in the data folder makes the save on Back fail, so
            // MessageView opens; BtnConfirm closes it.
            Directory.CreateDirectory(Path.Combine(game.dataFolder, "archive.dat"));
            Host.Back();
            game.Frames(60);
            Assert.Contains("MessageView/BG/BtnConfirm ", game.Screen);
            game.Tap("BtnConfirm");
            Assert.DoesNotContain("MessageView", game.Screen);
        }
    }
}
