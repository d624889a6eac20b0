// Stand-in of the Welririx core framework (the maker's, served by no registry), with only the
// members that Billing calls; its database is a DataSet read from Welririx.xml beside the program.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Resources;

using Welririx.Core.Data;

namespace Welririx.Core
{
    public enum ResultSeverity { Success, Validation, Error }

    /// <summary>The outcome of a step: the worst severity and the messages of the steps it sums.</summary>
    public class Result
    {
        public static readonly Result Success = new Result(ResultSeverity.Success, new string[0]);

        public readonly ResultSeverity Severity;
        public readonly string[] Messages;

        private Result(ResultSeverity p_Severity, IEnumerable<string> p_Messages)
        {
            Severity = p_Severity;
            Messages = p_Messages.ToArray();
        }

        public Result(object p_Source, long p_Code, ResultSeverity p_Severity, string p_Message)
            : this(p_Severity, new[] { p_Message })
        {
        }

        public bool IsSuccess { get { return Severity == ResultSeverity.Success; } }

        public static Result operator +(Result p_Left, Result p_Right)
        {
            return new Result((ResultSeverity)Math.Max((int)p_Left.Severity, (int)p_Right.Severity),
                p_Left.Messages.Concat(p_Right.Messages));
        }
    }

    public static class NullDefault
    {
        public const string StringDefault = "";
    }

    public static class ServerApplication
    {
        public static readonly LocalStrings Strings = new LocalStrings();
    }

    /// <summary>The local strings of a source: the resource Strings of its namespace.</summary>
    public class LocalStrings
    {
        private static ResourceManager Of(object p_Source)
        {
            return new ResourceManager(p_Source.GetType().Namespace + ".Strings", p_Source.GetType().Assembly);
        }

        public string LoadLocalString(string p_ID, object p_Source, params object[] p_Args)
        {
            return string.Format(Of(p_Source).GetString(p_ID), p_Args);
        }

        /// <summary>An unknown id fails and leaves p_Text as it was.</summary>
        public Result LoadLocalString(ref string p_Text, object p_Source, string p_ID)
        {
            Result result = Result.Success;
            string text = Of(p_Source).GetString(p_ID);
            if (text == null)
            {
                result += new Result(this, 1, ResultSeverity.Error, "No local string " + p_ID);
            }
            else
            {
                p_Text = text;
            }
            return result;
        }
    }
}

namespace Welririx.Core.Util
{
    public static class Converter
    {
        public static string CastToString(object p_Value) { return Convert.ToString(p_Value); }
        public static int CastToInt(object p_Value) { return Convert.ToInt32(p_Value); }
    }
}

namespace Welririx.Core.Business
{
    /// <summary>The components of an applet by their IDs.</summary>
    public class ComponentList : Dictionary<string, object>
    {
        public void Add(object p_Component, string p_ID) { Add(p_ID, p_Component); }

        public object GetByID(string p_ID)
        {
            object component;
            TryGetValue(p_ID, out component);
            return component;
        }
    }

    /// <summary>A collection that a search loads with its operatives.</summary>
    public interface IComponentCollection
    {
        DataRow[] Rows { get; }
        Result Load(DBOperativeCollection p_Wheres);
    }
}

namespace Welririx.Core.Security
{
    /// <summary>The signed-in user. Sign-in is not rebuilt: a plain user.</summary>
    public class User
    {
        public readonly UserInfo UserInfo = new UserInfo();
    }

    public class UserInfo
    {
    }
}

namespace Welririx.Core.Data
{
    public enum ComparisonOperator { EqualTo, StartsWithOrEquals }

    public class DBOperativeCollection : List<IDOperativeByCommonID>
    {
    }

    /// <summary>A condition on the column of "Table.Column": it equals, or starts with, p_Value.</summary>
    public class IDOperativeByCommonID
    {
        private readonly string m_Column;
        private readonly ComparisonOperator m_Operator;
        private readonly string m_Value;

        public IDOperativeByCommonID(string p_Family, string p_TableColumn, ComparisonOperator p_Operator, object p_Value)
        {
            m_Column = p_TableColumn.Substring(p_TableColumn.IndexOf('.') + 1);
            m_Operator = p_Operator;
            m_Value = Convert.ToString(p_Value);
        }

        public bool Matches(DataRow p_Row)
        {
            string value = Convert.ToString(p_Row[m_Column]);
            return m_Operator == ComparisonOperator.EqualTo ? value == m_Value : value.StartsWith(m_Value);
        }
    }

    /// <summary>The database: a DataSet read from Welririx.xml beside the program.</summary>
    public static class Database
    {
        private static string m_FileName;

        public static DataSet Data { get; private set; }

        static Database()
        {
            Open(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Welririx.xml"));
        }

        /// <summary>Reads the data file; a test opens a copy of it.</summary>
        public static void Open(string p_FileName)
        {
            m_FileName = p_FileName;
            Data = new DataSet();
            Data.ReadXml(p_FileName);
        }

        /// <summary>The rows of the table that all the operatives select.</summary>
        public static DataRow[] Select(string p_Table, DBOperativeCollection p_Wheres)
        {
            return Data.Tables[p_Table].Rows.Cast<DataRow>().Where(row => p_Wheres.All(where => where.Matches(row))).ToArray();
        }

        /// <summary>Writes the data back, with its schema so that an empty table keeps its columns.</summary>
        public static void Save()
        {
            Data.WriteXml(m_FileName, XmlWriteMode.WriteSchema);
        }
    }
}
