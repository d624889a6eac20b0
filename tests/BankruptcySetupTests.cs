/*
 * Tests the setup screen against a private copy of the data file, made for each test. Because the
 * constructor reopens the static Database on that copy, saves never touch the file beside the
 * program. The helpers open the screen as the host does and fetch its setup from CompList. They
 * also type a code and read the grid of the popup that the lookup opens.
 */
using System;
using System.IO;
using System.Linq;

using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Xunit;

namespace Welririx.Billing.Tests
{
    /// <summary>
    /// The bankruptcy setup screen, opened as the host opens it, on a copy of the data file.
    /// </summary>
    public class BankruptcySetupTests
    {
        /// <summary>
        /// GetTempFileName creates an empty file, which the copy below overwrites.
        /// </summary>
        private readonly string m_DataFile = Path.GetTempFileName();

        public BankruptcySetupTests()
        {
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Welririx.xml"), m_DataFile, true);
            // This replaces the static Data and the file that Save writes to.
            Database.Open(m_DataFile);
        }

        private static BankruptcySetupApplet OpenScreen()
        {
            BankruptcySetupApplet screen = new BankruptcySetupApplet();
            Assert.True(screen.Open().IsSuccess);
            return screen;
        }

        private static BankruptcySetup Setup(VisualApplet p_Screen)
        {
            return (BankruptcySetup)p_Screen.CompList.GetByID("BankruptcySetup");
        }

        private static GridState Lookup(BankruptcySetupApplet p_Screen, string p_Code)
        {
            ((EditBox)p_Screen.FindControl("ebDischargeAdjustmentType")).Text = p_Code;
            Assert.True(p_Screen.OnAdjustmentCodePopup().IsSuccess);
            return ((Grid)p_Screen.ChildApplet.FindControl("gdAdjustmentCode")).State;
        }

        private static void AssertSetup(BankruptcySetup p_Setup, int p_Key, string p_Code, int p_LineItemSetupKey)
        {
            Assert.Equal(p_Key, p_Setup.BankruptcySetupKey);
            Assert.Equal(p_Code, p_Setup.DischargeAdjustmentType.Code);
            Assert.Equal(p_LineItemSetupKey, p_Setup.DischargeAdjustmentType.LineItemSetupKey);
        }

        [Fact]
        public void OpeningTheScreenLoadsTheStoredSetup()
        {
            BankruptcySetupApplet screen = OpenScreen();

            Assert.IsType<BankruptcySetupPage>(screen.Page);
            Assert.Equal("Bankruptcy", screen.TabTitle);
            AssertSetup(Setup(screen), 1, "WO", 6);
        }

        [Fact]
        public void SavingAddsTheFirstSetupThenUpdatesIt()
        {
            // With the in-memory table empty, the loaded setup keeps key 0, so the first save must
            // add a row.
            Database.Data.Tables["BankruptcySetup"].Clear();
            BankruptcySetupApplet screen = OpenScreen();
            Assert.Equal(0, Setup(screen).BankruptcySetupKey);

            Setup(screen).DischargeAdjustmentType.Code = "BK";
            Assert.True(screen.OnSaveBankruptcySetup().IsSuccess);
            // Add takes the largest key of the empty table, 0, plus one.
            Assert.Equal(1, Setup(screen).BankruptcySetupKey);
            Setup(screen).DischargeAdjustmentType.Code = "BKD";
            Setup(screen).DischargeAdjustmentType.LineItemSetupKey = 3;
            // With key 1 set, this save rewrites that row rather than adding a second one, which
            // the row count below checks.
            Assert.True(screen.OnSaveBankruptcySetup().IsSuccess);

            // Rereading the file checks what Save wrote, not the rows in memory.
            Database.Open(m_DataFile);
            Assert.Equal(1, Database.Data.Tables["BankruptcySetup"].Rows.Count);
            AssertSetup(Setup(OpenScreen()), 1, "BKD", 3);
        }

        [Fact]
        public void TheLookupListsTheDischargeCodesThatStartWithTheTypedCode()
        {
            BankruptcySetupApplet screen = OpenScreen();
            GridState grid = Lookup(screen, "BK");

            Assert.Equal("BK", ((EditBox)screen.ChildApplet.FindControl("SearchEdit_ebAdjustmentCode")).Text);
            // BK, BK7 and BKD start with "BK"; WO does not.
            Assert.Equal(new[] { "BK", "BK7", "BKD" }, grid.Rows.Select(row => row.Data["Code"]));
            // Every code starts with the empty string, so all four rows are listed; this second
            // lookup replaces ChildApplet.
            Assert.Equal(new[] { "BK", "BK7", "BKD", "WO" }, Lookup(screen, "").Rows.Select(row => row.Data["Code"]));
        }

        [Fact]
        public void AnUnreadableCodeGivesTheValidationMessage()
        {
            BankruptcySetupApplet screen = OpenScreen();
            // The view is the page itself, so this takes the edit box out of the view that the
            // lookup reads.
            screen.Page.Controls.Remove(screen.FindControl("ebDischargeAdjustmentType"));

            Result result = screen.OnAdjustmentCodePopup();

            Assert.Equal(ResultSeverity.Validation, result.Severity);
            Assert.Equal(new[] { "Unable to read the discharge adjustment code." }, result.Messages);
            // No popup was opened, so ChildApplet stays null.
            Assert.Null(screen.ChildApplet);
        }

        [Fact]
        public void PickingACodeSetsItAndClosingWithNoneLeavesTheSetup()
        {
            BankruptcySetupApplet screen = OpenScreen();
            GridState grid = Lookup(screen, "BK");
            // A grid with no selected row leaves the setup as it was loaded.
            Assert.True(screen.ChildApplet.Close(grid).IsSuccess);
            AssertSetup(Setup(screen), 1, "WO", 6);

            grid = Lookup(screen, "BK");
            // Rows[2] is BKD, whose line item key is 3.
            grid.SelectedRows.Add(grid.Rows[2]);
            Assert.True(screen.ChildApplet.Close(grid).IsSuccess);
            AssertSetup(Setup(screen), 1, "BKD", 3);
        }
    }
}
