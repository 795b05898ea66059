/*
 * Checks LocalizationManager against the project's LLRuntimeStorage. The tests cover the language
 * list and which languages are allowed, translation in the current, a named or the base language,
 * fallbacks for unknown languages and keys, and system language detection. They also cover the
 * Localization and LocalizedStrings wrappers and the LLSheet and LLBook editing model. The manager
 * is used through static calls, so the constructor applies English before each test to keep a
 * language set by one test out of the next.
 */
using System.Globalization;
using System.Linq;
using System.Reflection;
using App.Data;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    // Resources/LLRuntimeStorage holds English (allowed, the base and default language) and German (not allowed).
    public class LocalizationTests
    {
        public LocalizationTests()
        {
            LocalizationManager.ApplyLanguage("English");
        }

        [Fact]
        public void StorageListsItsLanguagesAndTranslatesInTheCurrentOne()
        {
            Assert.Equal(new[] { "English", "German" }, LocalizationManager.GetLanguageCodes().OrderBy(l => l));
            Assert.True(LocalizationManager.IsAllowed("English"));
            Assert.False(LocalizationManager.IsAllowed("German"));

            LocalizationManager.SetLanguage(SystemLanguage.German);

            Assert.Equal("German", LocalizationManager.GetCurrentLanguage());
            Assert.Equal("Das Spiel wird gestartet...", LocalizationManager.Translate("interface.loader.text_game_starting"));
            Assert.True(LocalizationManager.HasKey("interface.loader.text_game_starting"));
            Assert.False(LocalizationManager.HasKey("no.such.key"));
            // A missing key comes back as the key wrapped in square brackets.
            Assert.Equal("[no.such.key]", LocalizationManager.Translate("no.such.key"));
        }

        [Fact]
        public void MissingLanguagesAndTextsFallBack()
        {
            // An unknown language is still reported as current, but its texts come from English.
            LocalizationManager.ApplyLanguage("Klingon");
            Assert.Equal("Klingon", LocalizationManager.GetCurrentLanguage());
            Assert.Equal("Starting the game...", LocalizationManager.Translate("interface.loader.text_game_starting"));

            LocalizationManager.ApplyLanguage("Unknown");
            // The test expects "Unknown" to give German texts, and a missing key still comes back
            // in brackets.
            Assert.Equal("Das Spiel wird gestartet...", LocalizationManager.Translate("interface.loader.text_game_starting"));
            Assert.Equal("[none]", LocalizationManager.Translate("none"));

            // TranslateIn reads one named language without changing the current one, and
            // TranslateBase reads English. A missing key or language gives the bracketed key.
            Assert.Equal("Lokal", LocalizationManager.TranslateIn("German", "interface.loader.text_cloud_saves_version_local"));
            Assert.Equal("[x]", LocalizationManager.TranslateIn("Klingon", "x"));
            Assert.Equal("Local", LocalizationManager.TranslateBase("interface.loader.text_cloud_saves_version_local"));
            Assert.Equal("[x]", LocalizationManager.TranslateBase("x"));
        }

        [Fact]
        public void SystemLanguageComesFromTheJavaLocale()
        {
            CultureInfo before = CultureInfo.CurrentUICulture;
            try
            {
                // The zh-CN UI culture maps to Chinese. Under the invariant culture, detection
                // falls back to PlayerLoop.SystemLanguage.
                CultureInfo.CurrentUICulture = new CultureInfo("zh-CN");
                Assert.Equal(SystemLanguage.Chinese, LocalizationManager.DetectSystemLanguage());
                CultureInfo.CurrentUICulture = CultureInfo.InvariantCulture;
                PlayerLoop.SystemLanguage = SystemLanguage.Korean;
                Assert.Equal(SystemLanguage.Korean, LocalizationManager.DetectSystemLanguage());
            }
            finally
            {
                // Both the culture and the loop's language are restored, so later tests are not
                // run under Chinese or Korean.
                CultureInfo.CurrentUICulture = before;
                PlayerLoop.SystemLanguage = SystemLanguage.English;
            }
        }

        [Fact]
        public void LocalizedStringsReadTheirKeysAndFillPlaceholders()
        {
            // The game's first language call comes before anything has loaded the storage.
            typeof(LocalizationManager).GetField("_storage", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // The call must work with the storage cleared, and it still leaves English current.
            Localization.SelectLanguage("English", true);
            Assert.Equal("English", LocalizationManager.GetCurrentLanguage());

            // With false, the German texts apply and placeholders are filled in order: "2" and
            // "5". With true, the English texts come back even though German was selected.
            Localization.SelectLanguage("German", false);
            Assert.Equal("Das Spiel wird gestartet...", LocalizedStrings.LoaderGameStartingText());
            Assert.Equal("Kontrollpunkte: 2 von 5", LocalizedStrings.CheckpointsHintText("2", "5"));

            Localization.SelectLanguage("German", true);
            Assert.Equal("Starting the game...", LocalizedStrings.LoaderGameStartingText());
            Assert.Equal("Achievement unlocked: First blood", LocalizedStrings.AchievementsPopupText("First blood"));
        }

        [Fact]
        public void SheetEditsKeepOneCellPerColumnInEveryRow()
        {
            LLSheet sheet = new LLSheet();
            sheet.AddColumn("English");
            LLRow row = sheet.AddRow();
            row.Cells[0].Text = "Hello";
            // Inserting at 0 puts German before English and gives the existing row a German cell,
            // keeping "Hello" under English.
            sheet.InsertColumn(0, "German");

            Assert.Equal(new[] { "German", "English" }, sheet.GetColumnNames());
            Assert.Equal("Hello", sheet.GetColumnByName("English").Cells[0].Text);
            Assert.Null(sheet.GetColumnByName("French"));

            ColumnData french = new ColumnData { Name = "French" };
            french.Cells.AddRange(new[] { new LLCell { Text = "Bonjour" }, new LLCell { Text = "Salut", Version = 2 } });
            // French brings two cells, so the sheet grows to two rows and every row has one cell
            // per column. GetRow past the end returns null.
            sheet.AddColumn(french);

            Assert.Equal(2, sheet.GetRowCount());
            Assert.All(sheet.GetRows(), r => Assert.Equal(3, r.Cells.Count));
            Assert.Equal(2, sheet.GetRow(1).Cells[2].Version);
            Assert.Null(sheet.GetRow(5));

            sheet.RemoveColumn("German");
            // Index 7 is clamped to the last row, 1.
            sheet.SetSelectedRowIndex(7);
            Assert.Equal(1, sheet.GetSelectedRowIndex());
            // With German gone, French is column 1; removing the first row leaves the "Salut" row
            // first.
            sheet.RemoveRow(sheet.GetRow(0));
            Assert.Equal("Salut", sheet.GetRow(0).Cells[1].Text);

            LLBook book = new LLBook();
            Assert.Null(book.GetActiveSheet());
            book.Sheets.Add(new LLSheet());
            book.Sheets.Add(sheet);
            book.SetActiveSheet(sheet);
            Assert.Same(sheet, book.GetActiveSheet());
            // Removing the active sheet from Sheets means GetActiveSheet no longer returns it.
            book.Sheets.RemoveAt(1);
            Assert.NotSame(sheet, book.GetActiveSheet());
        }
    }
}
