<%@ Control Language="C#" Inherits="Welririx.Billing.DischargeAdjustmentCodePopup" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<wx:SearchGridLayout ID="SearchGridLayout1" runat="server" />
<wx:EditBox ID="SearchEdit_ebAdjustmentCode" runat="server" />
<wx:EditBox ID="ebDescription" runat="server" />
<wx:Grid ID="gdAdjustmentCode" runat="server" />
