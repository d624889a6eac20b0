using System;
using System.Data;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.Billing
{
    /// <summary>An adjustment code: the Code and key of a LineItemSetup row.</summary>
    public class AdjustmentCode
    {
        public string Code { get; set; }
        public int LineItemSetupKey { get; set; }
    }

    /// <summary>
    /// The LineItemSetup rows (LineItemSetupKey, Code, Description, TypeIndicator, Designation)
    /// that a search's operatives select.
    /// </summary>
    public class AdjustmentCodeCollection : IComponentCollection
    {
        public DataRow[] Rows { get; private set; }

        public Result Load(DBOperativeCollection p_Wheres)
        {
            Result result = Result.Success;
            Rows = Database.Select("LineItemSetup", p_Wheres);
            return result;
        }
    }
}
