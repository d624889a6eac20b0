<%@ Page Language="C#" Inherits="Welririx.Billing.BankruptcySetupPage" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<html>
<body>
  <form runat="server">
    <wx:NavigationBar ID="nbBankruptcySetupManager" runat="server" />
    <wx:EditBox ID="ebDischargeAdjustmentType" runat="server" />
  </form>
</body>
</html>
