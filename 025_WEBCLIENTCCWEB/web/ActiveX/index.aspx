<%@ Page Language="C#" AutoEventWireup="true" Inherits="WEB_CLIENT_CC_WEB.ActiveX.index" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><title>Web Viewer</title></head>
<body>
  <a href="Live.aspx">Live</a> <a href="Search.aspx">Search</a> <a href="Setup.aspx">Setup</a>
</body>
</html>
