<%@ Page Language="C#" AutoEventWireup="true" Inherits="WEB_CLIENT_CC_WEB.WebForm1" %>
<html>
<body>
  <form id="form1" runat="server">
    <asp:TextBox ID="TextBox1" runat="server" />
    <asp:TextBox ID="TextBox2" runat="server" TextMode="Password" />
  </form>
</body>
</html>
