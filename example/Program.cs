/*
 * Runs the setup screen once from the console, printing the outcome of each step as it goes. The
 * first argument is typed into the discharge adjustment box before the lookup popup is opened. The
 * popup's grid lists the matching codes. Closing the popup hands that grid back to the screen, so
 * a row selected in it reaches the setup before the save. Each step runs even when an earlier one
 * fails, because the results are printed and never checked.
 */
using System;

using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Billing.Example
{
    /// <summary>
    /// Does the host's part: opens the bankruptcy setup screen, looks up the code of the first
    /// argument, picks the row numbered by the second, saves, and opens the screen again.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] p_Args)
        {
            BankruptcySetupApplet screen = Open();
            ((EditBox)screen.FindControl("ebDischargeAdjustmentType")).Text = p_Args.Length > 0 ? p_Args[0] : "";
            Print("Lookup", screen.OnAdjustmentCodePopup());

            VisualApplet popup = screen.ChildApplet;
            Console.WriteLine("Search box: " + ((EditBox)popup.FindControl("SearchEdit_ebAdjustmentCode")).Text);
            GridState grid = ((Grid)popup.FindControl("gdAdjustmentCode")).State;
            int number = 0;
            foreach (GridState.GridRow row in grid.Rows)
            {
                Console.WriteLine("  {0}. {1} {2} (key {3})", ++number, row.Data["Code"], row.Data["Description"], row.Data["LineItemSetupKey"]);
            }
            // The second argument counts from 1, as the printed list does, so "2" selects Rows[1].
            if (p_Args.Length > 1) grid.SelectedRows.Add(grid.Rows[int.Parse(p_Args[1]) - 1]);

            // Close cleans up the popup and then passes the grid to the callback that the screen
            // gave when it opened the popup.
            Print("Close", popup.Close(grid));
            Print("Save", screen.OnSaveBankruptcySetup());
            // A new screen reads the setup again, so its printed line shows what the save stored.
            Open();
        }

        private static BankruptcySetupApplet Open()
        {
            BankruptcySetupApplet screen = new BankruptcySetupApplet();
            Print("Open", screen.Open());
            BankruptcySetup setup = (BankruptcySetup)screen.CompList.GetByID("BankruptcySetup");
            // A key of 0 means no setup row was stored.
            Console.WriteLine("{0}: setup {1}, discharge adjustment {2} (key {3})", screen.TabTitle,
                setup.BankruptcySetupKey, setup.DischargeAdjustmentType.Code, setup.DischargeAdjustmentType.LineItemSetupKey);
            return screen;
        }

        private static void Print(string p_Step, Result p_Result)
        {
            // Result.Success has no messages, so a clean step prints only its severity.
            Console.WriteLine("{0}: {1} {2}", p_Step, p_Result.Severity, string.Join(" ", p_Result.Messages));
        }
    }
}
