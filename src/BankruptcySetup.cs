using System;
using System.Data;

using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Util;

namespace Welririx.Billing
{
    /// <summary>What identifies a bankruptcy setup.</summary>
    public interface IBankruptcySetupBase
    {
        int BankruptcySetupKey { get; }
    }

    /// <summary>The bankruptcy setup that the setup screen loads and saves.</summary>
    public interface IBankruptcySetup
    {
        AdjustmentCode DischargeAdjustmentType { get; }
        Result GetBankruptcySetup();
        Result Add();
        Result Update();
    }

    /// <summary>
    /// The bankruptcy setup, stored as a row of the BankruptcySetup table. Key 0 means none is stored.
    /// </summary>
    public class BankruptcySetup : IBankruptcySetupBase, IBankruptcySetup
    {
        private const string m_Table = "BankruptcySetup";
        private const string m_Key = "BankruptcySetupKey";

        public int BankruptcySetupKey { get; private set; }
        public AdjustmentCode DischargeAdjustmentType { get; } = new AdjustmentCode();

        /// <summary>Loads the stored setup, if there is one.</summary>
        public Result GetBankruptcySetup()
        {
            Result result = Result.Success;
            DataRow[] rows = Database.Select(m_Table, new DBOperativeCollection());
            if (rows.Length > 0)
            {
                BankruptcySetupKey = Converter.CastToInt(rows[0][m_Key]);
                DischargeAdjustmentType.Code = Converter.CastToString(rows[0]["Code"]);
                DischargeAdjustmentType.LineItemSetupKey = Converter.CastToInt(rows[0]["LineItemSetupKey"]);
            }
            return result;
        }

        /// <summary>Stores the setup as a new row under the next key, and keeps that key.</summary>
        public Result Add()
        {
            Result result = Result.Success;
            DataTable table = Database.Data.Tables[m_Table];
            int key = 0;
            foreach (DataRow row in table.Rows)
            {
                key = Math.Max(key, Converter.CastToInt(row[m_Key]));
            }
            BankruptcySetupKey = key + 1;
            table.Rows.Add(Write(table.NewRow()));
            Database.Save();
            return result;
        }

        /// <summary>Rewrites the row of the setup's key.</summary>
        public Result Update()
        {
            Result result = Result.Success;
            DBOperativeCollection wheres = new DBOperativeCollection();
            wheres.Add(new IDOperativeByCommonID("Billing", m_Table + "." + m_Key, ComparisonOperator.EqualTo, BankruptcySetupKey));
            foreach (DataRow row in Database.Select(m_Table, wheres))
            {
                Write(row);
            }
            Database.Save();
            return result;
        }

        private DataRow Write(DataRow p_Row)
        {
            p_Row[m_Key] = BankruptcySetupKey;
            p_Row["Code"] = DischargeAdjustmentType.Code;
            p_Row["LineItemSetupKey"] = DischargeAdjustmentType.LineItemSetupKey;
            return p_Row;
        }
    }
}
