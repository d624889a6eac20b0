// Stand-in of the Welririx web framework (the maker's, served by no registry) that hosts the
// applets: it opens an applet, loads its view from the markup, runs a search and closes an applet.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Web.UI;
using System.Web.UI.WebControls;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Security;
using Welririx.UI.Web.Events;

namespace Welririx.UI.Web
{
    /// <summary>An applet with a view: it keeps its components, view and state.</summary>
    public abstract class VisualApplet
    {
        public readonly ComponentList CompList = new ComponentList();
        protected readonly User CurrentUser = new User();

        private readonly Dictionary<string, object> m_State = new Dictionary<string, object>();
        private Control m_View;
        private AppletClosedHandler m_Callback;

        public Controls.Page Page { get; private set; }
        public string TabTitle { get; private set; }
        /// <summary>The applet that this one opened last.</summary>
        public VisualApplet ChildApplet { get; private set; }

        protected abstract string PageUrl { get; }
        protected string PagePath { get { return AppDomain.CurrentDomain.BaseDirectory; } }

        protected virtual Result SetDefaultValues() { return Result.Success; }
        public virtual Result InitView() { return SetViewPage(PageUrl); }
        protected virtual Result InitialLoad() { return Result.Success; }
        protected virtual void CleanUpStateSettings() { }

        /// <summary>
        /// Opens the applet as the host does: SetDefaultValues, the InitView that takes p_Args, InitialLoad.
        /// </summary>
        public Result Open(params object[] p_Args)
        {
            Result result = SetDefaultValues();
            if (result.IsSuccess)
            {
                result += (Result)GetType().GetMethod("InitView", Array.ConvertAll(p_Args, arg => arg.GetType())).Invoke(this, p_Args);
            }
            if (result.IsSuccess) result += InitialLoad();
            return result;
        }

        /// <summary>
        /// Closes the applet with what it returns: its state is cleaned up, then the opener's callback runs.
        /// </summary>
        public Result Close(params object[] p_Return)
        {
            CleanUpStateSettings();
            return m_Callback(p_Return);
        }

        protected Result CallChildApplet(string p_Name, AppletClosedHandler p_Callback, params object[] p_Args)
        {
            ChildApplet = (VisualApplet)NewComponent(p_Name, CurrentUser.UserInfo);
            ChildApplet.m_Callback = p_Callback;
            return ChildApplet.Open(p_Args);
        }

        /// <summary>Creates the class that the moniker names, in the applet's assembly.</summary>
        protected object NewComponent(string p_Moniker, UserInfo p_User)
        {
            return Activator.CreateInstance(GetType().Assembly.GetType(p_Moniker, true));
        }

        /// <summary>
        /// Loads the view from its markup: the class that Inherits names, with a control for each
        /// tag of Welririx.UI.Web.Controls that has an ID, set on the view's field of that name.
        /// </summary>
        protected Result SetViewPage(string p_Url)
        {
            Result result = Result.Success;
            string markup = File.ReadAllText(p_Url);
            m_View = (Control)NewComponent(Regex.Match(markup, "Inherits=\"([^\"]+)\"").Groups[1].Value, CurrentUser.UserInfo);
            foreach (Match tag in Regex.Matches(markup, "<\\w+:(\\w+)[^>]*\\sID=\"(\\w+)\""))
            {
                Control control = (Control)Activator.CreateInstance(Type.GetType("Welririx.UI.Web.Controls." + tag.Groups[1].Value, true));
                control.ID = tag.Groups[2].Value;
                m_View.Controls.Add(control);
                FieldInfo field = m_View.GetType().GetField(control.ID, BindingFlags.Instance | BindingFlags.NonPublic);
                if (field != null) field.SetValue(m_View, control);
            }
            Page = m_View as Controls.Page;
            if (Page == null)
            {
                Page = new Controls.Page();
                Page.Controls.Add(m_View);
            }
            return result;
        }

        protected Result SetViewTabTitle(string p_Title)
        {
            TabTitle = p_Title;
            return Result.Success;
        }

        protected bool ValidatePageControls()
        {
            Page.Validate();
            return Page.IsValid;
        }

        /// <summary>The applet has a view of its own, so a control's name needs no decoration.</summary>
        protected string GetDecoratedName(string p_Name) { return p_Name; }

        public Control FindControl(string p_ID) { return m_View.FindControl(p_ID); }

        /// <summary>The text of the first control whose decorated ID holds p_Part, else null.</summary>
        protected object GetControlValueContaining(string p_Part)
        {
            ITextControl control = m_View.Controls.OfType<ITextControl>().FirstOrDefault(
                text => GetDecoratedName(((Control)text).ID).Contains(p_Part));
            return control == null ? null : control.Text;
        }

        protected Result SetControlValue(string p_Name, string p_Value)
        {
            ((ITextControl)FindControl(GetDecoratedName(p_Name))).Text = p_Value;
            return Result.Success;
        }

        protected void SaveStateValue(string p_Key, object p_Value) { m_State[p_Key] = p_Value; }
        protected void ClearStateValue(string p_Key) { m_State.Remove(p_Key); }

        protected object GetStateValue(string p_Key)
        {
            object value;
            m_State.TryGetValue(p_Key, out value);
            return value;
        }

        protected Result OpenMessageBox(string p_Message, CmdShowMessageBox.MessageBoxType p_Type)
        {
            return Page.AddCommand(new CmdShowMessageBox(p_Message, p_Type));
        }
    }

    /// <summary>The rows that a grid shows, and those that the user selected.</summary>
    public class GridState
    {
        public readonly List<GridRow> Rows;
        public readonly List<GridRow> SelectedRows = new List<GridRow>();

        public GridState(IEnumerable<DataRow> p_Rows)
        {
            Rows = p_Rows.Select(row => new GridRow(row)).ToList();
        }

        public class GridRow
        {
            public readonly DataRow Data;

            public GridRow(DataRow p_Data) { Data = p_Data; }

            /// <summary>The row's cells: the row reads them by column.</summary>
            public GridRow Cells { get { return this; } }

            public GridCell GetByInternalColumnID(string p_ColumnID) { return new GridCell { Value = Data[p_ColumnID] }; }
        }

        public class GridCell
        {
            public object Value;
        }
    }

    /// <summary>A command for the browser: show the message at the control.</summary>
    public class CmdSetValidationMsg
    {
        public CmdSetValidationMsg(string p_ControlID, string p_Message) { }
    }

    /// <summary>A command for the browser: show the message in a box.</summary>
    public class CmdShowMessageBox
    {
        public enum MessageBoxType { Error }

        public CmdShowMessageBox(string p_Message, MessageBoxType p_Type) { }
    }
}

namespace Welririx.UI.Web.Events
{
    /// <summary>What an opener gets when the applet that it opened closes.</summary>
    public delegate Result AppletClosedHandler(params object[] p_Return);
}

namespace Welririx.UI.Web.Controls
{
    /// <summary>A view page; it keeps the commands for the browser.</summary>
    public class Page : System.Web.UI.Page
    {
        public readonly List<object> Commands = new List<object>();

        public Result AddCommand(object p_Command)
        {
            Commands.Add(p_Command);
            return Result.Success;
        }
    }

    public class EditBox : TextBox { }

    public class Grid : WebControl
    {
        public GridState State;
    }

    public class SearchGridLayout : WebControl { }

    public class NavigationBar : WebControl { }
}

namespace Welririx.Search
{
    /// <summary>Searches the collections in CompList and shows each in the Grid of its ID.</summary>
    public abstract class SearchApplet : Welririx.UI.Web.VisualApplet
    {
        private bool m_bSearchOnLoad;

        public Result InitView(bool p_bShowCriteria, bool p_bSearchOnLoad, string p_PageUrl)
        {
            m_bSearchOnLoad = p_bSearchOnLoad;
            return SetViewPage(p_PageUrl);
        }

        protected override Result InitialLoad()
        {
            Result result = base.InitialLoad();
            if (result.IsSuccess && m_bSearchOnLoad) result += PerformSearch(new DBOperativeCollection(), true);
            return result;
        }

        protected virtual Result PerformSearch(DBOperativeCollection p_Wheres, bool p_bSubstitute)
        {
            Result result = Result.Success;
            foreach (KeyValuePair<string, object> component in CompList)
            {
                IComponentCollection collection = (IComponentCollection)component.Value;
                result += collection.Load(p_Wheres);
                ((Welririx.UI.Web.Controls.Grid)FindControl(GetDecoratedName(component.Key))).State = new Welririx.UI.Web.GridState(collection.Rows);
            }
            return result;
        }
    }
}
