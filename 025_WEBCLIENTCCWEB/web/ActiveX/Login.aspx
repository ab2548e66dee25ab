<%@ Page Language="C#" AutoEventWireup="true" Inherits="WEB_CLIENT_CC_WEB.ActiveX.Login" %>
<html>
<body>
  <form id="form1" runat="server">
    <p>port=<%= PORT %>,ipaddress=<%= IPAddress %></p>
  </form>
</body>
</html>
